/*
 * Response contract that returns a Project together with the server version, printer names, and a
 * file content string with its size. It also carries license feature flags and trial values, a
 * system id, a time stamp, int-keyed byte payloads and a last-done date.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ProjectResponse
    {
        [DataMember]
        public SYTAREX.Domain.Project Project { get; set; }
        [DataMember]
        public string ServerVersion { get; set; }
        [DataMember]
        public List<string> Printers { get; set; }

        [DataMember]
        public bool LicenseInTrial { get; set; }

        [DataMember]
        public bool LicenseHasWebSite { get; set; }

        [DataMember]
        public bool LicenseHasWebService { get; set; }

        [DataMember]
        public bool LicenseHasAdvReport { get; set; }

        [DataMember]
        public string FileContent { get; set; }

        /// <summary>
        /// FileSize is an int carried alongside FileContent; nothing here checks that it matches
        /// the string's length.
        /// </summary>
        [DataMember]
        public int FileSize { get; set; }

        [DataMember]
        public bool LicenseInDemoTime { get; set; }

        [DataMember]
        public bool LicenseHasOPC { get; set; }

        [DataMember]
        public int SystemId { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        /// <summary>
        /// Non-nullable, so when not set it serializes as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime LastDoneDate { get; set; }

        //+++ 29-06-2016
        [DataMember]
        public int LicenseNewIRRIV { get; set; }

        [DataMember]
        public int TrialDays { get; set; }

        [DataMember]
        public bool LicenseHasWaterDistribution { get; set; }
        //--- 29-06-2016
    }

}
