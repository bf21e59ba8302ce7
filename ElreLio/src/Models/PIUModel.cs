/*
 * Builds a view model for an I/O module from either a PIU record or an IOModuleLookupData row.
 * Each source's status is reduced to one int and passed through shared helpers that produce the
 * image key, status text and detailed status, all three computed once in the constructor.
 * FailureStr, by contrast, reads the field unit on every access. Permissions are not set on
 * construction: after assigning User, callers run PrepareAllData, which fills CanOperate and
 * CanEdit from one cached access level. BuildPiccoloes then appends links for child modules whose
 * OwnerId matches the PIU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application;
using ElreLio.AppLogic;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Text;
using SYTAREX.Common;

namespace ElreLio.Models
{
    /// <summary>
    /// WIRELESS IO MODULE
    /// </summary>
    public class PIUModel : IEntity
    {
        private int utcOffset;

        /// <summary>
        /// A null PIU yields an empty model with Id 0 and an empty Name; every other member,
        /// including FieldUnit and the UTC offset, keeps its default.
        /// </summary>
        public PIUModel(PIU piu, FieldUnit fu, int utcOffset)
        {
            if (piu == null)
            {
                this.Id = 0;
                this.Name = string.Empty;
                return;
            }
            this.utcOffset = utcOffset;
            this.FieldUnit = fu;
            this.Name = piu.Name;
            this.Desc = piu.Description;
            this.Id = piu.Id;
            this.Address = piu.Address;
            // LastUpdate is the sortable form and LastUpdateStr the display form. LastSample and
            // its string form are never set here and stay null.
            this.LastUpdate = ElreLioUtils.GetSortedDatetime(piu.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(piu.LastUpdate, this.utcOffset);
            this.StatusText = this.GetStatusText(piu);
            this.StatusImage = this.GetImage(piu);
            this.DetailedStatus = this.GetDetailedStatus(piu);
            this.Longitude = piu.Longitude;
            this.Latitude = piu.Latitude;
        }

        public PIUModel(IOModuleLookupData piu, FieldUnit fu, int utcOffset)
        {
            if (piu == null)
            {
                this.Id = 0;
                this.Name = string.Empty;
                return;
            }
            this.utcOffset = utcOffset;
            this.FieldUnit = fu;
            this.Name = piu.Name;
            this.Desc = piu.Description;
            this.Id = piu.Id;
            // Lookup rows carry a slot index rather than an address, and that index is stored in
            // Address.
            this.Address = (int)piu.SlotIndex;
            this.LastUpdate = ElreLioUtils.GetSortedDatetime(piu.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(piu.LastUpdate, this.utcOffset);
            this.StatusText = this.GetStatusText(piu);
            this.StatusImage = this.GetImage(piu);
            this.DetailedStatus = this.GetDetailedStatus(piu);
            this.Longitude = piu.Longitude;
            this.Latitude = piu.Latitude;
        }

        private string GetImage(PIU piu)
        {
            // A PIU with no status is treated as 0, which renders as closed with no failures.
            int status = piu.Status.GetValueOrDefault();
            return this.GetImage(status);
        }

        private string GetImage(IOModuleLookupData piu)
        {
        
            return this.GetImage(piu.Status);
        }

        /// <summary>
        /// The key is "piu_", then "o" if the open-output bit is set or "c" otherwise, then "_a" if
        /// any of the three failure bits is set, then "_p" for a major field-unit issue. For
        /// example, an open module with an element hardware failure gives "piu_o_a".
        /// </summary>
        private string GetImage(int status)
        {
           
            StringBuilder sb = new StringBuilder();
            sb.Append("piu_");

            if ((status & (int)PIU.StatusBits.HasDOOpen) != 0) sb.Append("o");
            else sb.Append("c");

            if ((status & (int)PIU.StatusBits.CommFailure) != 0
                || (status & (int)PIU.StatusBits.HasElementCommFailure) != 0
                || (status & (int)PIU.StatusBits.HasElementHardwareFailure) != 0) //hardware
            {           
                sb.Append("_a");
            }          

            // Relies on FieldUnit being set already; both constructors assign it before computing
            // the image.
            if (FieldUnitBL.HasMajorIssue(FieldUnit))
                sb.Append("_p");

            return sb.ToString();
        }

        private string GetStatusText(PIU piu)
        {
            int status = piu.Status.GetValueOrDefault();
            return this.GetStatusText(status);
        }
        private string GetStatusText(IOModuleLookupData piu)
        {

            int status = piu.Status;
            return this.GetStatusText(status);
        }

        /// <summary>
        /// Returns one message, checked in priority order: module comm failure, then element
        /// hardware failure, then element comm failure. With none of these bits set, the text is
        /// empty.
        /// </summary>
        private string GetStatusText(int status)
        {

            if ((status & (int)PIU.StatusBits.CommFailure) != 0)
                return IccDictionary.CommFail;
            if (((status & (int)PIU.StatusBits.HasElementHardwareFailure) != 0))
                return IccDictionary.FieldUnitStatus_HasHardwareFailElement;
          
            if (((status & (int)PIU.StatusBits.HasElementCommFailure ) != 0))
                return IccDictionary.FieldUnitStatus_HasCommFailElement;

            return string.Empty;
        }

        /// <summary>
        /// User must be set before this call. IsCanOperate runs first and caches the access level,
        /// so IsCanEdit reuses it without a second lookup.
        /// </summary>
        internal void PrepareAllData(PIU piu)
        {
            this.CanOperate = IsCanOperate(piu);
            this.CanEdit = IsCanEdit(piu);
        }

        private bool IsCanOperate(PIU piu)
        {
            if (this.authority != null)
                return this.authority >= (int)Role.AccessType.Operate;

            // A null PIU denies access without caching anything, so a later call with a real PIU
            // still performs the lookup.
            if (piu == null)
                return false;

            // Checked under the hardware definition authority against the field unit, with the
            // field unit id also passed as the element id.
            Role.AccessType access = this.User.GetUserAuthority(Role.Authorities.HWDefAccess, piu.FieldUnitId, 0, IccEntityType.None, IccEntityType.LocalModule, piu.FieldUnitId);
            this.authority = (int)access;
            if (access >= Role.AccessType.Operate)
                return true;

            return false;
        }

        private bool IsCanEdit(PIU piu)
        {
            if (this.authority != null)
                return this.authority >= (int)Role.AccessType.EditAll;

            if (piu == null)
                return false;

            Role.AccessType access = this.User.GetUserAuthority(Role.Authorities.HWDefAccess, piu.FieldUnitId, 0, IccEntityType.None, IccEntityType.LocalModule, piu.FieldUnitId);
            this.authority = (int)access;
            if (access >= Role.AccessType.EditAll)
                return true;

            return false;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string StatusImage { get; set; }
        public bool IsAlarm { get; set; }
        public string FailureStr { get { return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit)); } }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }
        public int AccessId { get; set; }

        public int Address { get; set; }
        /// <summary>
        /// Access level shared by IsCanOperate and IsCanEdit; once it is set, later checks ignore
        /// the PIU argument.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate { get; set; }
        public bool CanEdit { get; set; }

        public string DownloadStage { get; set; }
        public string UploadStage { get; set; }

        public UserModel User { get; set; }

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.PIU, Latitude, Longitude, null);
        }

        public string BaseClass { get { return "piu"; } }
        public bool CanSample { get { return this.CanOperate; } }
        public int EntityType { get { return Convert.ToInt32(IccEntityType.PIU); } }

        public string ModuleType { get; set; }

        public string DetailedStatus { get; set; }

        private string GetDetailedStatus(PIU piu)
        {
            // The cast to uint keeps the bit pattern, so the mask test gives the same result for
            // negative values.
            uint status = (uint)piu.Status.GetValueOrDefault();

            return this.GetDetailedStatus(status);
        }

        private string GetDetailedStatus(IOModuleLookupData piu)
        {
            uint status = (uint)piu.Status; 

            return this.GetDetailedStatus(status);
        }
        /// <summary>
        /// Only the comm failure bit is examined; any other status, including 0, reports StatusOK.
        /// </summary>
        private string GetDetailedStatus(uint status)
        {
            string statuscode = string.Empty;

            if ((status & (uint)PIU.StatusBits.CommFailure) > 0)
            {
                statuscode = IccDictionary.PiuDef_Failure_CommFailure;
            }

            if (string.IsNullOrEmpty(statuscode))
                return SytarexDictionary.StatusOK;

            return statuscode;
        }

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// Links accumulate across calls because Piccoloes is never cleared. piu is dereferenced
        /// only when the list has entries.
        /// </summary>
        internal void BuildPiccoloes(PIU piu, List<IOModuleLookupData> piccoloes)
        {
            if (piccoloes != null)
            {
                foreach (IOModuleLookupData piccolo in piccoloes)
                {
                    if (piccolo.OwnerId == piu.Id)
                    {
                        // Each matching child is wrapped with this module's field unit and offset,
                        // and only its link is kept.
                        PiccoloXRModel piccoModel = new PiccoloXRModel(piccolo, this.FieldUnit, this.utcOffset);
                        this.Piccoloes.Add(piccoModel.GetEntityLink());
                    }
                }
            }
        }

        /// <summary>
        /// Initialised empty so BuildPiccoloes can append without a null check; it stays empty if
        /// BuildPiccoloes is never called.
        /// </summary>
        public List<ElementLinkModel> Piccoloes = new List<ElementLinkModel>();

        public bool CanSetLocation { get { return this.CanEdit; } }
        
    }


}
