using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query and save request for digital inputs, with the same mode flags as AIRequest.
    /// </summary>
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class DIRequest : RequestBase
    {
        /// <summary>
        /// As in AIRequest, 99 is set only when the object is built in code, never on
        /// deserialization.
        /// </summary>
        public DIRequest()
            : base()
        {
            this.SelectPhysicalConnectionType = 99;
        }
        [DataMember()]
        public ulong SubscriberId { get; set; }

        [DataMember()]
        public int SelectById { get; set; }

        [DataMember()]
        public List<DI> DataList { get; set; }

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

        /// <summary>
        /// This property only is valid when the JustLookup is true, but you're sending the parameter to 
        /// get only digital inputs that are supported by the part...
        /// </summary>
        [DataMember()]
        public int SelectModuleId { get; set; }

        /// <summary>
        /// This property tells you that you want to get data about the module of the properties...
        /// </summary>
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

        [DataMember()]
        public List<int> SelectByIds { get; set; }

        [DataMember()]
        public int SelectDomainId { get; set; }

        [DataMember()]
        public bool IncludeProjectData { get; set; }

        [DataMember()]
        public bool JustFree { get; set; }

        [DataMember()]
        public List<int> SelectFieldUnitIds { get; set; }

        /// <summary>
        /// The spelling must stay as it is, because it is the wire name shared with clients.
        /// </summary>
        [DataMember()]
        public bool IncludeLooupElements { get; set; }

        /// <summary>
        /// byte, range 0 to 255; 99 is the constructor default.
        /// </summary>
        [DataMember()]
        public byte SelectPhysicalConnectionType { get; set; }

        [DataMember()]
        public bool GetElementsCount { get; set; }
        [DataMember()]
        public bool IncludeIOPreview { get; set; }


        [DataMember()]
        public int AccessId { get; set; }

        [DataMember()]
        public bool SampleWithCOS { get; set; }

        [DataMember()]
        public List<int> Filters { get; set; }

        [DataMember()]
        public List<int> SortFields { get; set; }

    }



    /// <summary>
    /// Response for digital inputs. Lookups use DigitalInputLookupData, not the sensor lookups used
    /// for analog channels.
    /// </summary>
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class DIResponse
    {
        [DataMember()]
        public Dictionary<int, byte[]> ZipData { get; set; }

        [DataMember()]
        public List<DI> DIs { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.DigitalInputLookupData> LookupDataList { get; set; }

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

        /// <summary>
        /// Counts are filled in only when counts are requested, otherwise 0.
        /// </summary>
        [DataMember()]
        public int TotalMeters { get; set; }

        [DataMember()]
        public int TotalSensors { get; set; }

        [DataMember()]
        public string PhysicalConnectionPreview { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOChannelValidationList> IOChannelValidationList { get; set; }

        [DataMember()]
        public List<SYTAREX.Domain.DataClass.IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember()]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember()]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// This property was created because the GET from requests (read all DIs or one DI, doens't need the validation list,
        /// But if you're requesting a brand new module or updating channels from the Manage I/O Readings, you're going to need 
        /// to write on the field...
        /// So, you need this validation list, but apparently only for report table...
        /// </summary>
        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOChannelValidationList> ReportTableValidationList { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> SrcDecs_Lookup { get; set; }
    }

}
