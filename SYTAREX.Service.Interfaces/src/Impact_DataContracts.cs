using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Service.Interfaces
{
    #region Impact Class
    /// <summary>
    /// Clase para el requerimiento de los impactos
    /// </summary>
    [Serializable]
    [DataContract]
    public class ImpactRequest : RequestBase
    {
        /// <summary>
        /// id del proyecto al que pertenecen los datos
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }
        /// <summary>
        /// para seleccionar los datos de un impacto especifico
        /// </summary>
        [DataMember]
        public Int32 SelectById { get; set; }
        /// <summary>
        /// lista de elementos Impacto para insertar o actualizar
        /// </summary>
        [DataMember]
        public List<Impact> DataList { get; set; }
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
        /// para seleccionar los Impactos de un fieldunit especifico
        /// </summary>
        [DataMember]
        public Int32 SelectFieldUnitId { get; set; }
        /// <summary>
        /// para seleccionar por el nombre del Impacto
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }
        /// <summary>
        /// para seleccionar por el numero interno del Impacto
        /// </summary>
        [DataMember]
        public int SelectInternalNum { get; set; }
        /// <summary>
        /// Only getting the validationlist
        /// </summary>
        [DataMember]
        public Boolean JustValidationList { get; set; }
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
        /// Especifica el tipo de Impacto que se quiere selecionar
        /// </summary>
        [DataMember]
        public Boolean JustUsingBy { get; set; }
        /// <summary>
        /// determina si incluir informacion de agentes y usuarios
        /// </summary>
        [DataMember]
        public Boolean IncludeProjectData { get; set; }
        /// <summary>
        /// selecciona por el domainid
        /// </summary>
        [DataMember]
        public Int32 SelectDomainId { get; set; }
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
    /// Clase de respuesta despues de operar con Impactos
    /// </summary>
    [Serializable]
    [DataContract]
    public class ImpactResponse
    {
        /// <summary>
        /// Listado de Impactos que se han solicitado
        /// </summary>
        [DataMember]
        public List<Impact> Impacts { get; set; }
        /// <summary>
        /// lista de Impactos que bien puede ser solo la lista de la nomenclaturadel impacto o de valor-Impacto
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> LookupDataList { get; set; }
        /// <summary>
        /// listado de validaciones para todos los campos de los datos solicitados
        /// </summary>
        [DataMember]
        public List<IntValidationList> InternalNumbers { get; set; }
        /// <summary>
        /// listado de nombres y direcciones medidoss en la BD
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.NameAddrValidationList> ValidationList { get; set; }
        /// <summary>
        /// Marca de tiempo de la consulta
        /// </summary>
        [DataMember]
        public Int64 TimeStamp { get; set; }
        /// <summary>
        /// lista de Impacto para conocer el nombre asociado a los Impactos que esten haciendo uso de la UR
        /// </summary>
        [DataMember]
        public List<LookupData> IOLookupDataList { get; set; }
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
        /// informacion para los lookups de las URs
        /// </summary>
        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }
        /// <summary>
        /// informacion para los lookups de los routers
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> Routers_Lookup { get; set; }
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
        /// Search strings keyed by an Int32, sent alongside the impacts. The key space is not
        /// defined in this class, so keep it in step with whatever builds and reads these entries.
        /// The entries can be used to filter and sort the list without unpacking ZipData. Null and
        /// empty are both possible, because nothing here initialises the dictionary.
        /// </summary>
        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }
        /// <summary>
        /// datos binarios de resultado de comprimir la lista de impactos
        /// </summary>
        [DataMember]
        public Dictionary<Int32, Byte[]> ZipData { get; set; }
    }
    #endregion
}
