using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query and save request for analog inputs. One contract serves many modes chosen by the
    /// Just*, Select* and Include* flags.
    /// </summary>
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class AIRequest : RequestBase
    {
        /// <summary>
        /// DataContractSerializer does not run constructors on deserialization, so this default
        /// only applies to objects built in code. A deserialized request without the member gets 0,
        /// not 99.
        /// </summary>
        public AIRequest()
            : base()
        {
            // 99 lies outside any small enum range, so it can act as a "no filter" marker; clients
            // that need a real type must overwrite it.
            this.SelectPhysicalConnectionType = 99;
        }
        [DataMember()]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// Zero is the default for an int, so 0 cannot be told apart from "not set".
        /// </summary>
        [DataMember()]
        public int SelectById { get; set; }

        [DataMember()]
        public List<AI> DataList { get; set; }

        [DataMember()]
        public bool JustLookup { get; set; }

        [DataMember()]
        public bool JustInternalNumber { get; set; }

        [DataMember()]
        public bool JustValidationList { get; set; }

        [DataMember()]
        public int SelectFieldUnitId { get; set; }

        [DataMember()]
        public string SelectName { get; set; }

        [DataMember()]
        public int SelectModuleId { get; set; }

        [DataMember()]
        public bool GetModuleData { get; set; }

        [DataMember()]
        public bool GetValidationData { get; set; }

        /// <summary>
        /// This property should only be used by the client when saving data, because it's the field the validation list uses for
        /// business rule validations...
        /// </summary>
        [DataMember()]
        public int SelectInternalNum { get; set; }

        /// <summary>
        /// This property has the purpose to centralize all editions in the database from the data that the file have...
        /// That means that the data of the parameter "DataList" are ignored...
        /// So, if this property is true, there's no need of send the whole data list, because it will be mapped directly from the field...
        /// </summary>
        [DataMember()]
        public bool UpdateFromField { get; set; }

        /// <summary>
        /// Plural ids for bulk selects; null and empty are distinct states on the wire.
        /// </summary>
        [DataMember()]
        public List<int> SelectByIds { get; set; }

        [DataMember()]
        public int SelectDomainId { get; set; }

        [DataMember()]
        public bool IncludeProjectData { get; set; }

        [DataMember()]
        public List<int> SelectFieldUnitIds { get; set; }

        /// <summary>
        /// The misspelled name is the wire name; correcting it breaks existing clients.
        /// </summary>
        [DataMember()]
        public bool IncludeLooupElements { get; set; }
        [DataMember()]
        public bool JustFree { get; set; }
        [DataMember()]
        public bool IncludeIOPreview { get; set; }
        /// <summary>
        /// byte, so valid values are 0 to 255; the constructor default of 99 fits this range.
        /// </summary>
        [DataMember()]
        public byte SelectPhysicalConnectionType { get; set; }

        [DataMember()]
        public int AccessId { get; set; }

        [DataMember()]
        public bool GetElementsCount { get; set; }

        [DataMember()]
        public bool SampleWithCOS { get; set; }

        /// <summary>
        /// Filters and sort order are sent as int codes whose meaning is set on the server.
        /// </summary>
        [DataMember()]
        public List<int> Filters { get; set; }

        [DataMember()]
        public List<int> SortFields { get; set; }

    }



    /// <summary>
    /// Response for analog inputs. It matches AOResponse and adds TotalDataLoggers and
    /// SrcDecs_Lookup.
    /// </summary>
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class AIResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public static class DataKey
        {
            public const int AiList = 0;
            public const int LookupDataList = 1;
            public const int ValidationList = 2;
            public const int FieldList = 3;
            public const int GroupsHeaders = 4;
            public const int SearchStrings = 5;
            public const int FieldUnitsInUploadDownload = 6;
            public const int IOChannelValidationList = 7;
            public const int Scorpios_Lookup = 8;
            public const int Piccolos_Lookup = 9;
            public const int IRRInetMSlaves_Lookup = 10;
            public const int LocalModules_Lookup = 11;
            public const int SrcDecs_Lookup = 12;
        }

        [DataMember()]
        public List<AI> AIs { get; set; }

        /// <summary>
        /// This property carry a Dictionary with Zip files if any lookup data is heavy...
        /// </summary>
        [DataMember()]
        public Dictionary<int, byte[]> ZipData { get; set; }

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

        /// <summary>
        /// Only filled in when the request asks for counts, otherwise 0.
        /// </summary>
        [DataMember()]
        public int TotalDataLoggers { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOChannelValidationList> IOChannelValidationList { get; set; }

        [DataMember()]
        public List<SYTAREX.Domain.DataClass.IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember()]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember()]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> SrcDecs_Lookup { get; set; }
    }
}
