using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Service.Interfaces
{
    #region FieldUnitModule Class
    /// <summary>
    /// Clase para el requerimiento de los FieldUnitModules
    /// </summary>
    [Serializable]
    [DataContract]
    public class FieldUnitModuleRequest : RequestBase
    {
        /// <summary>
        /// id del proyecto al que pertenecen los datos
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }
        /// <summary>
        /// para seleccionar los datos de un FieldUnitModule especifico
        /// </summary>
        [DataMember]
        public Int32 SelectById { get; set; }
        /// <summary>
        /// lista de elementos FieldUnitModule para insertar o actualizar
        /// </summary>
        [DataMember]
        public List<IOModuleLocal> DataList { get; set; }
        /// <summary>
        /// Just select data for LookUps
        /// </summary>
        [DataMember]
        public Boolean JustLookup { get; set; }
        /// <summary>
        /// Select intnum that are in use
        /// </summary>
        [DataMember]
        public Boolean JustInternalNumber { get; set; }
        /// <summary>
        /// para seleccionar los FieldUnitModules de un fieldunit especifico
        /// </summary>
        [DataMember]
        public Int32 SelectFieldUnitId { get; set; }

        /// <summary>
        /// para seleccionar el RackIndex
        /// </summary>
        [DataMember]
        public Int32 SelectRackIndex { get; set; }
        /// <summary>
        /// para seleccionar por el nombre del piccolo
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }
        /// <summary>
        /// para seleccionar por el numero interno del FieldUnitModule
        /// </summary>
        [DataMember]
        public int SelectInternalNum { get; set; }
        /// <summary>
        /// Analizar en detalle que campos se estan actualizando
        /// </summary>
        [DataMember]
        public Boolean UpdateFromField { get; set; }
        /// <summary>
        /// para seleccionar en base a varios ids
        /// </summary>
        [DataMember]
        public List<Int32> SelectByIds { get; set; }
        /// <summary>
        /// Especifica la seleccion de FieldUnitModules que no esten en uso
        /// </summary>
        [DataMember]
        public Boolean JustUsingBy { get; set; }
        /// <summary>
        /// selecciona por el domainid
        /// </summary>
        [DataMember]
        public Int32 SelectDomainId { get; set; }
        /// <summary>
        /// determina si incluir informacion de agentes y usuarios
        /// </summary>
        [DataMember]
        public Boolean IncludeProjectData { get; set; }
        /// <summary>
        /// determina si filtrar por el tipo de modulo local
        /// </summary>
        [DataMember]
        public Boolean FilterEmptyModuleType { get; set; }
        /// <summary>
        /// determina si incluir informacion de los lookups de Elementos
        /// </summary>
        [DataMember]
        public Boolean IncludeElementsLookups { get; set; }
        /// <summary>
        /// lista de id con validationmask para aplicar filtros a la consulta
        /// </summary>
        [DataMember]
        public List<Int32> Filters { get; set; }
        /// <summary>
        /// lista de id con validationmask para aplicar orden ascendente a la consulta
        /// </summary>
        [DataMember]
        public List<Int32> SortFields { get; set; }
    }
    
    /// <summary>
    /// Clase de respuesta despues de operar con FieldUnitModules
    /// </summary>
    [Serializable]
    [DataContract]
    public class FieldUnitModuleResponse
    {
        /// <summary>
        /// Listado de FieldUnitModules que se han solicitado
        /// </summary>
        [DataMember]
        public List<IOModuleLocal> FieldUnitModules { get; set; }
        /// <summary>
        /// lista de FieldUnitModules que bien puede ser solo la lista de la nomenclatura 
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> LookupDataList { get; set; }
        /// <summary>
        /// listado de validaciones para todos los campos de los datos solicitados
        /// </summary>
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        /// <summary>
        /// Marca de tiempo de la consulta
        /// </summary>
        [DataMember]
        public Int64 TimeStamp { get; set; }
        /// <summary>
        /// tipo de Unidad de campo
        /// </summary>
        [DataMember]
        public SlotType FieldUnitType { get; set; }
        /// <summary>
        /// Informacion del proyecto
        /// </summary>
        [DataMember]
        public Project Project { get; set; }
        /// <summary>
        /// informacion para los lookups de las DOs
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.DigitalOutputLookupData> DO_Lookup { get; set; }
        /// <summary>
        /// informacion para los lookups de las DIs
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.DigitalInputLookupData> DI_Lookup { get; set; }
        /// <summary>
        /// informacion para los lookups de los meters
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.MeterLookupData> Meter_Lookup { get; set; }
        /// <summary>
        /// informacion para los lookups de los sensores
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.SensorLookupData> Sensor_Lookup { get; set; }
        /// <summary>
        /// informacion para los lookups de los inputs analogos
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.SensorLookupData> AI_Lookup { get; set; }
        /// <summary>
        /// informacion para los lookups de los output analogos
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.SensorLookupData> AO_Lookup { get; set; }
        /// <summary>
        /// informacion para los lookups de las URs
        /// </summary>
        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }
        /// <summary>
        /// informacion para saber que campos se pueden enviar a actualizar a las unidades de campo
        /// </summary>
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        /// <summary>
        /// Lista de los grupos a los que pertenecen los datos
        /// </summary>
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        /// <summary>
        /// Indexed search strings for the returned modules, keyed by Int32, as in the other
        /// responses. Nothing in this class creates the dictionary, so it stays null unless the
        /// service fills it. Readers must check for null before reading it.
        /// </summary>
        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }
        /// <summary>
        /// datos binarios de resultado de comprimir la lista de FieldUnitModules
        /// </summary>
        [DataMember]
        public Dictionary<Int32, Byte[]> ZipData { get; set; }
    }
    #endregion    
}
