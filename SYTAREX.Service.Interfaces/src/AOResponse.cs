/*
 * Declares the reply contract for analog-output queries. Every property is a [DataMember], so the
 * DataContract serializer sends each one. There is no constructor, so each list, dictionary and
 * Project stays null until the service fills it. The members match AIResponse except that
 * TotalDataLoggers and SrcDecs_Lookup are absent, and there is no nested key class for ZipData.
 */
using SYTAREX.Domain;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class AOResponse
    {
        [DataMember()]
        public List<AO> AOs { get; set; }

        /// <summary>
        /// This property carry a Dictionary with Zip files if any lookup data is heavy...
        /// </summary>
        [DataMember()]
        public Dictionary<int, byte[]> ZipData { get; set; }

        /// <summary>
        /// Holds sensor lookup rows, the same element type AIResponse uses here, where DIResponse
        /// uses digital-input lookups instead.
        /// </summary>
        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> LookupDataList { get; set; }

        [DataMember()]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.NameAccessValidationList> ValidationList { get; set; }

        [DataMember()]
        public long TimeStamp { get; set; }

        [DataMember()]
        public SYTAREX.Domain.Project Project { get; set; }

        /// <summary>
        /// The four IOModuleLookupData lists share one element type, so only the property that
        /// holds them tells them apart.
        /// </summary>
        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> Scorpios_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> Piccolos_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> IRRInetMSlaves_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> LocalModules_Lookup { get; set; }

        [DataMember()]
        public string PhysicalConnectionPreview { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOChannelValidationList> IOChannelValidationList { get; set; }

        [DataMember()]
        public List<SYTAREX.Domain.DataClass.IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember()]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// Nothing here creates this dictionary, so a consumer must check it for null before
        /// reading, as with ZipData.
        /// </summary>
        [DataMember()]
        public Dictionary<int, string> SearchStrings { get; set; }
    }
}
