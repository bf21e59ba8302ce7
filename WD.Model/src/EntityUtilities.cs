/*
 * Lists the numeric entity-type codes and gives a display name for some of them. Each enum member
 * has an explicit number, and other code compares stored integers against these numbers. For
 * example, FullInfo checks a main line's owner type against WDConsumerPoint. EntityUtilities
 * returns a localized AppResources string for a handful of types and the bare number for every
 * other type.
 */
namespace WD.Model {
	/// <summary>
	/// The numbers are fixed on purpose, so renumbering a member would change what stored integers
	/// mean. Gaps such as 15 to 19 are never assigned, and casting an undefined number still gives
	/// a value that the translation shows as digits.
	/// </summary>
	public enum IccEntityTypes {
		None = 0,
		DigitalInput = 1,
		DigitalOutput = 2,
		AnalogInput = 3,
		AnalogOutput = 4,
		MeterDI = 5,
		SensorDI = 6,
		VirtualMeter = 7,
		VirtualAI = 8,
		DummyFlag = 9,
		ExternalFlag = 10,
		LogicFlag = 11,
		VirtualMeterInOut = 12,
		VirtualAIInOut = 13,
		DataLogger = 14,
		Scorpio = 20,
		PiccoloXR = 21,
		IRRInetMSlave = 22,
		Impact = 23,
		PIU = 24,
		IRRInetMSlaveMdlc = 25,
		FertFarm = 26,
		FilterProgram = 27,
		FilterProgramValve = 28,
		MainLine = 29,
		FertPump = 30,
		PiccoloXRSecondary = 31,
		LogicFlagExpression = 32,
		LogicFlagVariable = 33,
		LocalModule = 40,
		UserTable = 41,
		FieldUnit = 50,
		FieldUnitType = 51,
		CommProfile = 100,
		ParameterProfile = 101,
		SampleProgram = 102,
		SampleProfile = 103,
		MeterDataLogger = 150,
		SensorDataLogger = 151,
		AnalogInputDataLogger = 152,
		VirtualMeterDataLogger = 153,
		VirtualAIDataLogger = 154,
		MeterDigitalInput = 160,
		SensorDigitalInput = 161,
		VirtualMeterMeter = 162,
		MeterAnalogInput = 163,
		IrrigationGroup = 170,
		IrrigationProgram = 171,
		IrrigationProgramOutputs = 172,
		IrrigationProgramFertPumps = 173,
		CropType = 180,
		OperationalDomain = 181,
		WeatherStation = 182,
		NetProtect = 183,
		UserBalanceFactor = 184,
		CalcValueDigital = 185,
		CalcValueAnalog = 186,
		ScheduledTask = 187,
		FieldUnitSummary = 190,
		DomainSummary = 191,
		UserSummary = 192,
		User = 200,
		Role = 201,
		UserRoleDomain = 202,
		Domain = 203,
		DomainItem = 204,
		SubSystemSummary = 206,
		EventType = 210,
		EventGroup = 211,
		EventLog = 212,
		ConditionGroup = 215,
		Condition = 216,
		UserView = 218,
		ReportDefinition = 220,
		EmailMessage = 222,
		SMSMessage = 223,
		Map = 225,
		FlowSource = 226,
		ExpFlowArea = 227,
		ExpFlowGroup = 228,
		PredefinedChart = 230,
		Chart_DI = 231,
		Chart_DO = 232,
		Chart_AI = 233,
		Chart_AO = 234,
		Chart_Meter = 235,
		Chart_Sensor = 236,
		Chart_VirtualMeter = 237,
		Chart_VirtualAI = 238,
		Chart_IntFlag = 239,
		Chart_ExtFlag = 240,
		Chart_LogicFlag = 241,
		Chart_CVD = 242,
		Chart_CVA = 243,
		License = 254,
		/// <summary>
		/// These WD codes sit between 110 and 122 numerically even though they are listed after
		/// License. Declaration order has no effect on their values.
		/// </summary>
		WDWaterSource = 110,
		WDDistNode = 111,
		WDConsumerPoint = 112,
		WDWaterAssoc = 113,
		WDWaterAssocWaterType = 114,
		WDWaterAssocUser = 115,
		WDWaterType = 116,
		WDWaterTypePrice = 117,
		WDQuota = 118,
		WDTicket = 119,
		WDTicketNote = 120,
		WDRequest = 121,
		WDWaterAssocTechnician = 122,
		All = 255
	}

	public class EntityUtilities {
		/// <summary>
		/// Only the cases listed below have a translated name. A switch on the enum keeps the
		/// lookup in one place, so adding a name means adding a case here.
		/// </summary>
		public static string GetEntityTypeTranslation(IccEntityTypes entityType) {
			switch (entityType) {
				case IccEntityTypes.DataLogger:
					return AppResources.DataLogger;
				case IccEntityTypes.DigitalInput:
					return AppResources.DigitalInput;
				case IccEntityTypes.DigitalOutput:
					return AppResources.DigitalOutput;
				case IccEntityTypes.FieldUnit:
					return AppResources.FieldUnit;
				case IccEntityTypes.FieldUnitType:
					return AppResources.FieldUnitType;
				case IccEntityTypes.Impact:
					return AppResources.Impact;
				case IccEntityTypes.LocalModule:
					return AppResources.LocalModule;
				case IccEntityTypes.MainLine:
					return AppResources.MainLine;
				case IccEntityTypes.MeterDI:
					return AppResources.MeterDI;
				case IccEntityTypes.PiccoloXR:
					return AppResources.PiccoloXR;
				case IccEntityTypes.PIU:
					return AppResources.PIU;
				case IccEntityTypes.Scorpio:
					return AppResources.Scorpio;
				case IccEntityTypes.SensorDI:
					return AppResources.SensorAI;
				case IccEntityTypes.SensorDigitalInput:
					return AppResources.SensorDigitalInput;
				case IccEntityTypes.VirtualAI:
					return AppResources.VirtualAI;
				case IccEntityTypes.VirtualMeter:
					return AppResources.VirtualMeter;
				case IccEntityTypes.IrrigationGroup:
					return AppResources.IrrigationGroup;
				case IccEntityTypes.IrrigationProgram:
					return AppResources.IrrigationProgram;
				// Every unlisted type, including None, All and all WD types, falls back to its
				// decimal code. For example, WDConsumerPoint gives "112" and All gives "255".
				default:
					return ((int)entityType).ToString();
			}
		}
	}
}
