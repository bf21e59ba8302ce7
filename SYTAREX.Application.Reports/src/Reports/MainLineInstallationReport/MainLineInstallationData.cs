/*
 * Holds the main line installation report in four tables: one Data table keyed by main line, plus
 * Controllers, FieldUnits and EnergySources lookup tables. A Data row copies the Id of its field
 * unit row and energy source row. It also carries one controller type and id pair, which together
 * match the two-column key of the Controllers table. Data is keyed by MainLineId alone, while
 * Controllers needs both type and id to find a row. Each typed Add method forwards its values to
 * AddRow in the order of the row's properties.
 */
using System;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.MainLineInstallationReport
{
    /// <summary>
    /// Data of the main line installation report: per main line its controllers, field unit, energy
    /// source, position and number of valves.
    /// </summary>
    public class MainLineInstallationData : DataSet
    {
        /// <summary>
        /// The tables are created by the property initializers before this body runs. The order of
        /// the Add calls sets their order in the Tables collection.
        /// </summary>
        public MainLineInstallationData()
        {
            DataSetName = "MainLineInstallationData";
            Tables.Add(Data);
            Tables.Add(Controllers);
            Tables.Add(FieldUnits);
            Tables.Add(EnergySources);
        }

        public DataDataTable Data { get; } = new DataDataTable();

        public ControllersDataTable Controllers { get; } = new ControllersDataTable();

        public FieldUnitsDataTable FieldUnits { get; } = new FieldUnitsDataTable();

        public EnergySourcesDataTable EnergySources { get; } = new EnergySourcesDataTable();

        public class DataDataTable : ReportDataTable<DataRecordRow>
        {
            /// <summary>
            /// MainLineId is the only key column, so FindByMainLineId needs just the main line id.
            /// </summary>
            public DataDataTable() : base("Data", b => new DataRecordRow(b), "MainLineId")
            {
            }

            /// <summary>
            /// fieldUnitRow and energySourceRow are read with a plain .Id, unlike the ?.Id used by
            /// the event log table. If either is null, NullReferenceException is thrown and no row
            /// is added. The energySource string and the energySourceRow id are both kept, in
            /// separate columns.
            /// </summary>
            public DataRecordRow AddDataRow(int mainLineId, string installationDate, string installedBy, string energySource, string mainLineName, string mainLineDescription, int controllerType, int controllerId, double latitude, double longitude, int numberOfValves, FieldUnitsRow fieldUnitRow, string controllerNote, EnergySourcesRow energySourceRow, string controllerName, string controllerTypeName, string controllerAddress)
            {
                return AddRow(mainLineId, installationDate, installedBy, energySource, mainLineName, mainLineDescription, controllerType, controllerId, latitude, longitude, numberOfValves, fieldUnitRow.Id, controllerNote, energySourceRow.Id, controllerName, controllerTypeName, controllerAddress);
            }

            /// <summary>
            /// The single argument matches the single key column named in the constructor.
            /// </summary>
            public DataRecordRow FindByMainLineId(int mainLineId)
            {
                return Find(mainLineId);
            }
        }

        public class DataRecordRow : ReportDataRow
        {
            internal DataRecordRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int MainLineId { get => Get<int>(); set => Set(value); }
            public string InstallationDate { get => Get<string>(); set => Set(value); }
            public string InstalledBy { get => Get<string>(); set => Set(value); }
            public string EnergySource { get => Get<string>(); set => Set(value); }
            public string MainLineName { get => Get<string>(); set => Set(value); }
            public string MainLineDescription { get => Get<string>(); set => Set(value); }
            public int ControllerType { get => Get<int>(); set => Set(value); }
            public int ControllerId { get => Get<int>(); set => Set(value); }
            public double Latitude { get => Get<double>(); set => Set(value); }
            public double Longitude { get => Get<double>(); set => Set(value); }
            public int NumberOfValves { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// FieldUnitId and EnergySourceId hold ids only, and the rows they point to are read
            /// back through FieldUnits.FindById and EnergySources.FindById.
            /// </summary>
            public int FieldUnitId { get => Get<int>(); set => Set(value); }
            public string ControllerNote { get => Get<string>(); set => Set(value); }
            public int EnergySourceId { get => Get<int>(); set => Set(value); }
            public string ControllerName { get => Get<string>(); set => Set(value); }
            public string ControllerTypeName { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// ControllerAddress is a string here, while ControllersRow.Address is an int, so
            /// copying one into the other needs a conversion.
            /// </summary>
            public string ControllerAddress { get => Get<string>(); set => Set(value); }
        }

        public class ControllersDataTable : ReportDataTable<ControllersRow>
        {
            /// <summary>
            /// Two key columns mean that rows with the same id but different types get different
            /// keys. For example, type 1 id 5 and type 2 id 5 are separate rows.
            /// </summary>
            public ControllersDataTable() : base("Controllers", b => new ControllersRow(b), "ControllerType", "ControllerId")
            {
            }

            /// <summary>
            /// The arguments follow the ControllersRow property order. energySourceId is stored as
            /// a plain id that EnergySources.FindById resolves.
            /// </summary>
            public ControllersRow AddControllersRow(int controllerType, int controllerId, int energySourceId, string installDate, string installBy, string note, string name, int address, string typeName, string cellNetwork, string simNumber)
            {
                return AddRow(controllerType, controllerId, energySourceId, installDate, installBy, note, name, address, typeName, cellNetwork, simNumber);
            }

            /// <summary>
            /// The arguments follow the key order given to the base constructor: type first, then
            /// id.
            /// </summary>
            public ControllersRow FindByControllerTypeControllerId(int controllerType, int controllerId)
            {
                return Find(controllerType, controllerId);
            }
        }

        public class ControllersRow : ReportDataRow
        {
            internal ControllersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ControllerType { get => Get<int>(); set => Set(value); }
            public int ControllerId { get => Get<int>(); set => Set(value); }
            public int EnergySourceId { get => Get<int>(); set => Set(value); }
            public string InstallDate { get => Get<string>(); set => Set(value); }
            public string InstallBy { get => Get<string>(); set => Set(value); }
            public string Note { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public int Address { get => Get<int>(); set => Set(value); }
            public string TypeName { get => Get<string>(); set => Set(value); }
            public string CellNetwork { get => Get<string>(); set => Set(value); }
            public string SimNumber { get => Get<string>(); set => Set(value); }
        }

        public class FieldUnitsDataTable : ReportDataTable<FieldUnitsRow>
        {
            /// <summary>
            /// This table is separate from the FieldUnitsDataTable nested in EventLogsDataSet,
            /// although both are keyed by Id and hold the same three columns.
            /// </summary>
            public FieldUnitsDataTable() : base("FieldUnits", b => new FieldUnitsRow(b), "Id")
            {
            }

            public FieldUnitsRow AddFieldUnitsRow(int id, string name, string description)
            {
                return AddRow(id, name, description);
            }

            public FieldUnitsRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class FieldUnitsRow : ReportDataRow
        {
            internal FieldUnitsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public class EnergySourcesDataTable : ReportDataTable<EnergySourcesRow>
        {
            /// <summary>
            /// Energy sources carry only an id and a name, and a Data row refers to one through
            /// EnergySourceId.
            /// </summary>
            public EnergySourcesDataTable() : base("EnergySources", b => new EnergySourcesRow(b), "Id")
            {
            }

            public EnergySourcesRow AddEnergySourcesRow(int id, string name)
            {
                return AddRow(id, name);
            }

            public EnergySourcesRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class EnergySourcesRow : ReportDataRow
        {
            internal EnergySourcesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
        }
    }
}
