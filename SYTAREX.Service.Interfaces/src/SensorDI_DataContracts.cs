using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Service.Interfaces
{
    #region SensorDI Class
    /// <summary>
    /// Clase para el requerimiento de los SensorDIs
    /// </summary>
    [Serializable]
    [DataContract]
    public class SensorDIRequest : RequestBase
    {
        /// <summary>
        /// The constructor exists only to give SelectPhysicalConnectionType a non-zero default for
        /// requests built in code. DataContractSerializer does not run constructors when it
        /// deserializes. A message that omits the member therefore arrives with the Byte default of
        /// 0, not 99.
        /// </summary>
        public SensorDIRequest()
        {
            // 99 is the default physical connection type filter when a caller does not set one. A
            // Byte holds 0 to 255, so 99 is in range. Any other value the service treats as "no
            // filter" must match this literal in the request classes below.
            this.SelectPhysicalConnectionType = 99;
        }
        /// <summary>
        /// id del proyecto al que pertenecen los datos
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }
        /// <summary>
        /// para seleccionar los datos de un SensorDI especifico
        /// </summary>
        [DataMember]
        public Int32 SelectById { get; set; }
        /// <summary>
        /// lista de elementos SensorDI para insertar o actualizar
        /// </summary>
        [DataMember]
        public List<SensorDI> DataList { get; set; }
        /// <summary>
        /// Just select data for LookUps
        /// </summary>
        [DataMember]
        public Boolean JustLookup { get; set; }
        /// <summary>
        /// para seleccionar los SensorDIs de un fieldunit especifico
        /// </summary>
        [DataMember]
        public Int32 SelectFieldUnitId { get; set; }
        /// <summary>
        /// para seleccionar por el nombre del SensorDI
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }
        /// <summary>
        /// para seleccionar un modulo espeecifico
        /// </summary>
        [DataMember]
        public Int32 SelectModuleId { get; set; }
        /// <summary>
        /// lo geting por el id del modulo seleccionado o todos
        /// </summary>
        [DataMember]
        public Boolean GetModuleData { get; set; }
        /// <summary>
        /// Internal number of a meter to select by. An Int32 that is never set stays 0. The service
        /// decides whether 0 means "not set".
        /// </summary>
        [DataMember]
        public Int32 SelectMeterInternalNum { get; set; }
        /// <summary>
        /// Internal number of a digital input to select by. It has the same default of 0 as the
        /// meter filter above, and it is independent of SelectById.
        /// </summary>
        [DataMember]
        public Int32 SelectDigitalInputInternalNum { get; set; }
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
        /// Flag that asks only for the digital input internal numbers in use, in the same way as
        /// JustInternalNumber on the other requests. It defaults to false.
        /// </summary>
        [DataMember]
        public Boolean JustDigitalInputInternalNumber { get; set; }
        /// <summary>
        /// Flag that asks only for the meter internal numbers in use. It sits next to
        /// JustDigitalInputInternalNumber, so a caller may set both. What happens when both are set
        /// depends on the service.
        /// </summary>
        [DataMember]
        public Boolean JustMeterInternalNumber { get; set; }
        /// <summary>
        /// para seleccionar en base a varios ids
        /// </summary>
        [DataMember]
        public List<Int32> SelectByIds { get; set; }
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
        /// determina si incluir informacion de los lookups de Elementos
        /// </summary>
        [DataMember]
        public Boolean IncludeLookupElements { get; set; }
        /// <summary>
        /// solo seleccionar aquellos SensorDIs que pertenezcan a estas unidades de campo
        /// </summary>
        [DataMember]
        public List<Int32> SelectFieldUnitIds { get; set; }
        /// <summary>
        /// para seleccionar en base al tipo de conexion fisica
        /// </summary>
        [DataMember]
        public Byte SelectPhysicalConnectionType { get; set; }
        /// <summary>
        /// usar para obtener el numero total de elementos acorde a by fieldunit type
        /// </summary>
        [DataMember]
        public Boolean GetElementsCount { get; set; }
        /// <summary>
        /// usar para obtener la informacion detallada de la conexion fisica
        /// </summary>
        [DataMember]
        public Boolean IncludeIOPreview { get; set; }
        /// <summary>
        /// usar para consultar la informacion de los reportes
        /// </summary>
        [DataMember]
        public Int32 AccessId { get; set; }
        /// <summary>
        /// usar para definir que los sensores tambien se muestrean por cambio de valor
        /// (por defecto solo se muestrean en base al intervalo de tiempo)
        /// </summary>
        [DataMember]
        public Boolean SampleWithCOS { get; set; }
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
    /// Clase de respuesta despues de operar con SensorDIs
    /// </summary>
    [Serializable]
    [DataContract]
    public class SensorDIResponse
    {
        /// <summary>
        /// Listado de SensorDIs que se han solicitado
        /// </summary>
        [DataMember]
        public List<SensorDI> SensorDIs { get; set; }
        /// <summary>
        /// lista de SensorDIs que bien puede ser solo la lista de la nomenclatura del SensorDI o de valor-SensorDI
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.SensorLookupData> LookupDataList { get; set; }
        /// <summary>
        /// listado de validaciones para todos los campos de los datos solicitados
        /// </summary>
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        /// <summary>
        /// listado de nombres y direcciones medidoss en la BD
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.NameAccessValidationList> ValidationList { get; set; }
        /// <summary>
        /// Marca de tiempo de la consulta
        /// </summary>
        [DataMember]
        public Int64 TimeStamp { get; set; }
        /// <summary>
        /// Informacion del proyecto
        /// </summary>
        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// Una lista de todos los scorpios del proyecto que no esten en uso para recibir nuevas conexiones
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> Scorpios_Lookup { get; set; }
        /// <summary>
        /// Una lista de todos los piccolos del proyecto que no esten en uso para recibir nuevas conexiones
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> Piccolos_Lookup { get; set; }
        /// <summary>
        /// Una lista de todos los IRRONETM slaves y en caso de extensiones retorna el principal
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> IRRInetMSlaves_Lookup { get; set; }
        /// <summary>
        /// Una lista de todos los modulos locales del proyecto
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> LocalModules_Lookup { get; set; }

        /// <summary>
        /// Count of digital inputs. It is filled when GetElementsCount is requested and otherwise
        /// stays 0. A 0 therefore cannot tell "none" from "not counted".
        /// </summary>
        [DataMember]
        public Int32 TotalDIs { get; set; }
        /// <summary>
        /// Count of virtual meters. It is filled under the same condition as TotalDIs and has the
        /// same 0 default.
        /// </summary>
        [DataMember]
        public Int32 TotalVirtualMeters { get; set; }
        /// <summary>
        /// Count of meters. It has the same 0 default as the other totals, so read it only when
        /// counts were asked for.
        /// </summary>
        [DataMember]
        public Int32 TotalMeters { get; set; }
        /// <summary>
        /// Text preview of the physical connection, returned for IncludeIOPreview. It is a plain
        /// string, so it is null when no preview was produced.
        /// </summary>
        [DataMember]
        public string PhysicalConnectionPreview { get; set; }

        /// <summary>
        /// Count of data loggers. As with the other totals, 0 is also the value sent when no count
        /// was computed.
        /// </summary>
        [DataMember]
        public Int32 TotalDataLoggers { get; set; }
        /// <summary>
        /// devolver todos los sensoresdi agrupados por modulo y con sus canales ocupados
        /// para una prevision de conexion en el plan de conexiones fisicas
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOChannelValidationList> IOChannelValidationList { get; set; }
        /// <summary>
        /// informacion para saber que campos se pueden enviar a actualizar a las unidades de campo
        /// </summary>
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        /// <summary>
        /// Informacion de los grupos a los que pertenecen los datos
        /// </summary>
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        /// <summary>
        /// cadenas indexadas de busqueda para aplicar filtrado y ordenamiento
        /// </summary>
        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }
        /// <summary>
        /// datos binarios de resultado de comprimir la lista de SensorDIs
        /// </summary>
        [DataMember]
        public Dictionary<Int32, Byte[]> ZipData { get; set; }
        /// <summary>
        /// devolver todos los sensores con sus canales ocupados agrupados por data logger
        /// para una prevision de conexiones en el reporte de conexiones fisicas
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOChannelValidationList> ReportTableValidationList { get; set; }
    }
    #endregion
    #region MeterDI Class
    /// <summary>
    /// Clase para el requerimiento de los MeterDIs
    /// </summary>
    [Serializable]
    [DataContract]
    public class MeterDIRequest : RequestBase
    {
        /// <summary>
        /// The constructor sets the same 99 connection-type default as SensorDIRequest.
        /// DataContractSerializer skips constructors on deserialization, so a wire message without
        /// this member still yields 0 on the receiving side.
        /// </summary>
        public MeterDIRequest()
        {
            // The same literal 99 as in the other request classes. Keep them equal so that all
            // element types share one "no connection type selected" default.
            this.SelectPhysicalConnectionType = 99;
        }
        /// <summary>
        /// id del proyecto al que pertenecen los datos
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }
        /// <summary>
        /// para seleccionar los datos de un MeterDI especifico
        /// </summary>
        [DataMember]
        public Int32 SelectById { get; set; }
        /// <summary>
        /// lista de elementos MeterDI para insertar o actualizar
        /// </summary>
        [DataMember]
        public List<MeterDI> DataList { get; set; }
        /// <summary>
        /// Just select data for LookUps
        /// </summary>
        [DataMember]
        public Boolean JustLookup { get; set; }
        /// <summary>
        /// para seleccionar los MeterDIs de un fieldunit especifico
        /// </summary>
        [DataMember]
        public Int32 SelectFieldUnitId { get; set; }
        /// <summary>
        /// para seleccionar por el nombre del MeterDI
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }
        /// <summary>
        /// para seleccionar un modulo espeecifico
        /// </summary>
        [DataMember]
        public Int32 SelectModuleId { get; set; }
        /// <summary>
        /// lo geting por el id del modulo seleccionado o todos
        /// </summary>
        [DataMember]
        public Boolean GetModuleData { get; set; }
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
        /// Internal number of a meter to select by. An Int32 that is not set stays 0.
        /// </summary>
        [DataMember]
        public Int32 SelectMeterInternalNum { get; set; }
        /// <summary>
        /// Internal number of a digital input to select by. It defaults to 0 when not set.
        /// </summary>
        [DataMember]
        public Int32 SelectDigitalInputInternalNum { get; set; }
        /// <summary>
        /// Flag that asks only for the digital input internal numbers in use.
        /// </summary>
        [DataMember]
        public Boolean JustDigitalInputInternalNumber { get; set; }
        /// <summary>
        /// Flag that asks only for the analog input internal numbers in use. Only MeterDIRequest
        /// has it, not SensorDIRequest.
        /// </summary>
        [DataMember]
        public Boolean JustAnalogInputInternalNumber { get; set; }
        /// <summary>
        /// Flag that asks only for the meter internal numbers in use. It can be combined with the
        /// two flags above, and the service decides the precedence.
        /// </summary>
        [DataMember]
        public Boolean JustMeterInternalNumber { get; set; }
        /// <summary>
        /// para seleccionar en base a varios ids
        /// </summary>
        [DataMember]
        public List<Int32> SelectByIds { get; set; }
        /// <summary>
        /// Owner entity type to select meters by. An enum member that is not set arrives as its 0
        /// value, which must be one the service expects as a default.
        /// </summary>
        [DataMember]
        public IccEntityType SelectOwnerType { get; set; }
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
        /// determina si incluir informacion de los lookups de Elementos
        /// </summary>
        [DataMember]
        public Boolean IncludeLookupElements { get; set; }
        /// <summary>
        /// solo seleccionar aquellos MeterDIs que esten libres
        /// </summary>
        [DataMember]
        public Boolean JustFree { get; set; }
        /// <summary>
        /// solo seleccionar aquellos MeterDIs que pertenezcan a estas unidades de campo
        /// UGLY: CODIGO UTILIZADO PARA MOSTRAR LOS INGRESOS Y EGRESOS DE LA CENTRAL DE UNA UNIDAD DE CAMPO DE TIPO BANCO
        /// </summary>
        [DataMember]
        public List<Int32> SelectFieldUnitIds { get; set; }
        /// <summary>
        /// para seleccionar en base al tipo de conexion fisica
        /// </summary>
        [DataMember]
        public Byte SelectPhysicalConnectionType { get; set; }
        /// <summary>
        /// usar para obtener el numero total de elementos acorde a by fieldunit type
        /// </summary>
        [DataMember]
        public Boolean GetElementsCount { get; set; }
        /// <summary>
        /// usar para obtener la informacion detallada de la conexion fisica
        /// </summary>
        [DataMember]
        public Boolean IncludeIOPreview { get; set; }
        /// <summary>
        /// usar para consultar la informacion de los reportes
        /// </summary>
        [DataMember]
        public Int32 AccessId { get; set; }
        /// <summary>
        /// usar para definir que los sensores tambien se muestrean por cambio de valor
        /// (por defecto solo se muestrean en base al intervalo de tiempo)
        /// </summary>
        [DataMember]
        public Boolean SampleWithCOS { get; set; }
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
        /// <summary>
        /// para establecer un rango mayor de fecha de actualizacion o insercion
        /// </summary>
        [DataMember]
        public DateTime UpdateDate { get; set; }
    }
    
    /// <summary>
    /// Clase de respuesta despues de operar con MeterDIs
    /// </summary>
    [Serializable]
    [DataContract]
    public class MeterDIResponse
    {
        /// <summary>
        /// Listado de MeterDIs que se han solicitado
        /// </summary>
        [DataMember]
        public List<MeterDI> MeterDIs { get; set; }
        /// <summary>
        /// lista de MeterDIs que bien puede ser solo la lista de la nomenclatura del MeterDI o de valor-MeterDI
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.MeterLookupData> LookupDataList { get; set; }
        /// <summary>
        /// listado de validaciones para todos los campos de los datos solicitados
        /// </summary>
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        /// <summary>
        /// listado de nombres y direcciones medidoss en la BD
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.NameAccessValidationList> ValidationList { get; set; }
        /// <summary>
        /// Marca de tiempo de la consulta
        /// </summary>
        [DataMember]
        public Int64 TimeStamp { get; set; }
        /// <summary>
        /// Informacion del proyecto
        /// </summary>
        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// Una lista de todos los scorpios del proyecto que no esten en uso para recibir nuevas conexiones
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> Scorpios_Lookup { get; set; }
        /// <summary>
        /// Una lista de todos los piccolos del proyecto que no esten en uso para recibir nuevas conexiones
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> Piccolos_Lookup { get; set; }
        /// <summary>
        /// Una lista de todos los IRRONETM slaves y en caso de extensiones retorna el principal
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> IRRInetMSlaves_Lookup { get; set; }
        /// <summary>
        /// Una lista de todos los modulos locales del proyecto
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> LocalModules_Lookup { get; set; }
        /// <summary>
        /// usar para las fuentes decentralizadas
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOModuleLookupData> SrcDecs_Lookup { get; set; }
        /// <summary>
        /// Count of digital inputs. It is filled when GetElementsCount is set and otherwise left at
        /// 0.
        /// </summary>
        [DataMember]
        public Int32 TotalDIs { get; set; }
        /// <summary>
        /// Count of virtual meters. It has the same 0 default when counts were not requested.
        /// </summary>
        [DataMember]
        public Int32 TotalVirtualMeters { get; set; }
        /// <summary>
        /// Count of sensors. It plays the role that TotalMeters plays in SensorDIResponse.
        /// </summary>
        [DataMember]
        public Int32 TotalSensors { get; set; }
        /// <summary>
        /// Text preview of the physical connection for IncludeIOPreview. It is null when no preview
        /// is produced.
        /// </summary>
        [DataMember]
        public string PhysicalConnectionPreview { get; set; }
        /// <summary>
        /// informacion de las lineas principales
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.MainLineLookupData> MainLines_Lookup { get; set; }
        /// <summary>
        /// informacion de las bombas de fertilizantes
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.FertPumpLookupData> FertPumps_Lookup { get; set; }
        /// <summary>
        /// informacion de los programas de riego
        /// </summary>
        [DataMember]
        public List<IrrigationProgram> IrrigationPrograms { get; set; }
        /// <summary>
        /// Count of data loggers. It is 0 both when there are none and when no count was requested.
        /// </summary>
        [DataMember]
        public Int32 TotalDataLoggers { get; set; }
        /// <summary>
        /// devolver todos los metersdi agrupados por modulo y con sus canales ocupados
        /// para una prevision de conexion en el plan de conexiones fisicas
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOChannelValidationList> IOChannelValidationList { get; set; }
        /// <summary>
        /// devolver todos los metersdi con sus canales ocupados agrupados por data logger
        /// para una prevision de conexiones en el reporte de conexiones fisicas
        /// </summary>
        [DataMember]
        public List<Service.Interfaces.DataEntities.IOChannelValidationList> ReportTableValidationList { get; set; }
        /// <summary>
        /// informacion para saber que campos se pueden enviar a actualizar a las unidades de campo
        /// </summary>
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        /// <summary>
        /// Informacion de los grupos a los que pertenecen los datos
        /// </summary>
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        /// <summary>
        /// cadenas indexadas de busqueda para aplicar filtrado y ordenamiento
        /// </summary>
        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }
        /// <summary>
        /// datos binarios de resultado de comprimir la lista de MeterDIs
        /// </summary>
        [DataMember]
        public Dictionary<Int32, Byte[]> ZipData { get; set; }
    }
    #endregion
    #region AO Class
    /// <summary>
    /// Clase para el requerimiento de los AOs
    /// </summary>
    [Serializable]
    [DataContract]
    public class AORequest : RequestBase
    {
        /// <summary>
        /// The constructor gives SelectPhysicalConnectionType the shared default of 99 for requests
        /// created in code. Deserialized instances do not run it and get 0 instead.
        /// </summary>
        public AORequest()
        {
            // The same 99 default as SensorDIRequest and MeterDIRequest.
            this.SelectPhysicalConnectionType = 99;
        }
        /// <summary>
        /// id del proyecto al que pertenecen los datos
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }
        /// <summary>
        /// para seleccionar los datos de un AO especifico
        /// </summary>
        [DataMember]
        public Int32 SelectById { get; set; }
        /// <summary>
        /// lista de elementos AO para insertar o actualizar
        /// </summary>
        [DataMember]
        public List<AO> DataList { get; set; }
        /// <summary>
        /// Just select data for LookUps
        /// </summary>
        [DataMember]
        public Boolean JustLookup { get; set; }
        /// <summary>
        /// Flag that asks only for the analog output internal numbers in use. It defaults to false.
        /// </summary>
        [DataMember]
        public Boolean JustInternalNumber { get; set; }
        /// <summary>
        /// Flag that asks only for the validation list, as on the other requests. It is independent
        /// of GetValidationData, which asks for range validation data.
        /// </summary>
        [DataMember]
        public Boolean JustValidationList { get; set; }
        /// <summary>
        /// para seleccionar los AOs de un fieldunit especifico
        /// </summary>
        [DataMember]
        public Int32 SelectFieldUnitId { get; set; }
        /// <summary>
        /// para seleccionar por el nombre del AO
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }
        /// <summary>
        /// para seleccionar un modulo espeecifico
        /// </summary>
        [DataMember]
        public Int32 SelectModuleId { get; set; }
        /// <summary>
        /// lo geting por el id del modulo seleccionado o todos
        /// </summary>
        [DataMember]
        public Boolean GetModuleData { get; set; }
        /// <summary>
        /// para solicitar los datos de validacion de los rangos
        /// </summary>
        [DataMember]
        public Boolean GetValidationData { get; set; }
        /// <summary>
        /// para seleccionar por elemento para las validaciones dinamicas
        /// </summary>
        [DataMember]
        public Int32 SelectInternalNum { get; set; }
        /// <summary>
        /// Analizar en detalle que campos se estan actualizando
        /// </summary>
        [DataMember]
        public Boolean UpdateFromField { get; set; }
        /// <summary>
        /// un valor arbitrario para la validacion
        /// </summary>
        [DataMember]
        public float Value { get; set; }
        /// <summary>
        /// para seleccionar en base a varios ids
        /// </summary>
        [DataMember]
        public List<Int32> SelectByIds { get; set; }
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
        /// determina si incluir informacion de los lookups de Elementos
        /// </summary>
        [DataMember]
        public Boolean IncludeLookupElements { get; set; }
        /// <summary>
        /// solo seleccionar aquellos AOs que pertenezcan a estas unidades de campo
        /// </summary>
        [DataMember]
        public List<Int32> SelectFieldUnitIds { get; set; }
        /// <summary>
        /// para seleccionar en base al tipo de conexion fisica
        /// </summary>
        [DataMember]
        public Byte SelectPhysicalConnectionType { get; set; }
        /// <summary>
        /// usar para obtener la informacion detallada de la conexion fisica
        /// </summary>
        [DataMember]
        public Boolean IncludeIOPreview { get; set; }
        /// <summary>
        /// usar para consultar la informacion de los reportes
        /// </summary>
        [DataMember]
        public Int32 AccessId { get; set; }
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
    #endregion
}
