/*
 * Describes one destination for a scheduled report (save to a folder, email or printer) and the
 * output file format, and builds short display strings for it. GetPreview turns FileType and
 * TargetType into a localized sentence, taking extra arguments from Data1 and Data2.
 * GetUsersPreview resolves the stored user ids through a lookup dictionary passed in by the
 * caller.
 */
using SYTAREX.Application;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContract]
    public class TimingDestDef
    {
        public enum TargetTypes { SaveAs = 1, SendToEmail = 2, SendToPrinter = 3 };
        public enum FileTypes { PDF = 1, Excel = 2, Word = 3, PNG = 10 };

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public TargetTypes TargetType { get; set; }

        [DataMember]
        public FileTypes FileType { get; set; }

        /// <summary>
        /// Ids of recipients, resolved to names only in GetUsersPreview.
        /// </summary>
        [DataMember]
        public List<int> Users { get; set; }

        /// <summary>
        /// The meaning of Data1 depends on TargetType. GetPreview uses it as the folder part of the
        /// path for SaveAs and as the format argument for SendToPrinter.
        /// </summary>
        [DataMember]
        public string Data1 { get; set; }

        [DataMember]
        public string Data2 { get; set; }

        [DataMember]
        public string Data3 { get; set; }

        public TimingDestDef()
        {
            TargetType = TargetTypes.SendToEmail;
            FileType = FileTypes.PDF;
            Data1 = string.Empty;
            Data2 = string.Empty;
            Data3 = string.Empty;
            Id = 0;
            Users = new List<int>();
        }

        /// <summary>
        /// Builds the destination text in two steps: the file type label first, then the target
        /// template that may embed it. PNG, or any unlisted FileType, leaves typePreview empty, and
        /// an unlisted TargetType returns an empty string.
        /// </summary>
        public string GetPreview()
        {
            string destPreview = string.Empty;
            string typePreview = string.Empty;

            switch (FileType)
            {
                case FileTypes.Excel:
                    typePreview = SytarexDictionary.Reports_FileType_Excel;
                    break;
                case FileTypes.PDF:
                    typePreview = SytarexDictionary.Reports_FileType_PDF;
                    break;
                case FileTypes.Word:
                    typePreview = SytarexDictionary.Reports_FileType_Word;
                    break;
            }

            switch (TargetType)
            {
                case TargetTypes.SaveAs:
                    // The path is built as "[" + WorkingFolder + "]\" + Data1. For example, a
                    // folder label W and Data1 "reports" give "[W]\reports". Data2 is passed as a
                    // separate argument.
                    destPreview = string.Format(IccDictionary.ReportView_TimeDestPreviewSaveAs, typePreview, "[" + SytarexDictionary.WorkingFolder + "]" + "\\" + Data1, Data2);
                    break;
                case TargetTypes.SendToEmail:
                    destPreview = string.Format(IccDictionary.ReportView_TimeDestPreviewEmail, typePreview);
                    break;
                case TargetTypes.SendToPrinter:
                    // The printer text uses only Data1; the file type plays no part here.
                    destPreview = string.Format(IccDictionary.ReportView_TimeDestPreviewPrinter, Data1);
                    break;
            }

            return destPreview;
        }

        /// <summary>
        /// Joins the names of the listed users with ", ". Ids not found in users are skipped. The
        /// separator is added only when something has already been written, so skipped ids leave no
        /// stray commas. For example, Users [3, 5, 9] with only 3 and 9 in the dictionary gives "N3
        /// D3, N9 D9". A duplicate id appears twice, and users must not be null.
        /// </summary>
        public string GetUsersPreview(Dictionary<int, LookupData> users)
        {
            if (Users == null || Users.Count == 0)
            {
                return string.Empty;
            }

            var preview = string.Empty;

            foreach (var id in Users)
            {
                if (users.ContainsKey(id))
                {
                    if (!string.IsNullOrEmpty(preview))
                    {
                        preview += ", ";
                    }
                    var user = users[id];
                    preview += user.Name + " " + user.Description;
                }
            }

            return preview;
        }
    }
}
