/*
 * Supplies map defaults: provider keys, one fixed zoom, and the icon name of each element type.
 * Every Get...Image method reduces its element to an optional open or closed state, an alarm flag
 * and, through the passed field unit, a major-issue flag. It then hands these to Image, which
 * appends the suffixes in a fixed order. None of these methods dereferences a null element itself;
 * they read through ?. or an explicit null check, or ignore the element.
 */
namespace SYTAREX.Application
{
    /// <summary>
    /// Map (GIS) defaults of the elements.
    /// </summary>
    public static class GIS_BL
    {
        /// <summary>
        /// No map provider key ships with the program: a project without its own key
        /// (Project.GISWebProviderKey) gets an empty one.
        /// </summary>
        public const string DefaultGoogleMapsKey = "";
        public const string DefaultBaiduMapsKey = "";

        /// <summary>
        /// Street-level zoom (on the providers' 0 to 21 scale) at which an element type is shown
        /// when neither the element nor the user's parameters give one.
        /// </summary>
        public static double GetDefaultZoom(IccEntityType type)
        {
            // The type argument is not read, so every element type gets 15.
            return 15;
        }

        // Map icon names: the type's scheme prefix, then "_o"/"_c" for an open or closed state
        // where the type has one, "_a" in alarm, "_w" with a warning, and "_p" when the owning
        // field unit has a major issue (as the web views name their icons, e.g. "do_o_a_p").
        private static string Image(string prefix, bool? open, bool alarm, Domain.FieldUnit fu, bool warning = false)
        {
            // Suffix order is fixed, and a null open state adds no open or closed part. So a
            // failing analog input with no field unit gives "ai_a", and a fertilizer tank below
            // its minimum gives "ft_w".
            var image = prefix;
            if (open.HasValue)
                image += open.Value ? "_o" : "_c";
            if (alarm)
                image += "_a";
            if (warning)
                image += "_w";
            // The field unit is checked only when one is passed; methods that pass null never get
            // "_p".
            if (fu != null && FieldUnitBL.HasMajorIssue(fu))
                image += "_p";
            return image;
        }

        public static string GetAnalogInputImage(Domain.AI ai, Domain.FieldUnit fu)
        {
            // A null input reads as status 0, which is then passed to the failure checks.
            int status = ai?.StatusBits ?? 0;
            return Image("ai", null, AnalogInputBL.HasCommFail(status) || AnalogInputBL.HasHWProblems(status), fu);
        }

        public static string GetAnalogOutputImage(Domain.AO ao, Domain.FieldUnit fu)
        {
            int status = ao?.StatusBits ?? 0;
            return Image("ao", null, AnalogOutputBL.HasCommFail(status) || AnalogOutputBL.HasHWProblems(status), fu);
        }

        public static string GetDigitalInputImage(Domain.DI di, Domain.FieldUnit fu)
        {
            return Image("di", DigitalInputBL.IsStableOn(di?.StatusBits), DigitalInputBL.HasCommFail(di?.StatusBits) || DigitalInputBL.HasHWProblems(di?.StatusBits), fu);
        }

        public static string GetDigitalOutputImage(Domain.DOValve valve, Domain.FieldUnit fu)
        {
            return Image("do", DigitalOutputBL.IsOpen(valve?.StatusBits), DigitalOutputBL.HasCommFail(valve?.StatusBits) || DigitalOutputBL.HasHWProblems(valve?.StatusBits), fu);
        }

        public static string GetExternalFlagImage(Domain.ExternalFlag flag, Domain.FieldUnit fu)
        {
            // A null flag has its status taken as false, so it shows closed: "e_c".
            return Image("e", flag?.Status ?? false, false, fu);
        }

        public static string GetInternalFlagImage(Domain.DummyFlag flag, Domain.FieldUnit fu)
        {
            return Image("int", flag?.Status ?? false, false, fu);
        }

        public static string GetLogicFlagImage(Domain.LogicFlag flag, Domain.FieldUnit fu)
        {
            return Image("l", flag?.Status ?? false, false, fu);
        }

        public static string GetMeterImage(Domain.MeterDI meter, Domain.FieldUnit fu)
        {
            // Open means a flow above zero; a null meter, or a zero or negative flow, gives "_c".
            return Image("wm", (meter?.Flow ?? 0) > 0, MeterBL.HasCommFail(meter?.StatusBits) || MeterBL.HasHWProblems(meter?.StatusBits), fu);
        }

        public static string GetVirtualMeterImage(Domain.VirtualMeter meter, Domain.FieldUnit fu)
        {
            return Image("vm", (meter?.Flow ?? 0) > 0, false, fu);
        }

        public static string GetSensorImage(Domain.SensorDI sensor, Domain.FieldUnit fu)
        {
            return Image("s", null, SensorBL.HasCommFail(sensor?.StatusBits) || SensorBL.HasHWProblems(sensor?.StatusBits), fu);
        }

        public static string GetVirtualAIImage(Domain.VirtualAI vai, Domain.FieldUnit fu)
        {
            return Image("vai", null, false, fu);
        }

        public static string GetFieldUnitImage(Domain.FieldUnit fu)
        {
            // The field unit's own major issue becomes the alarm suffix, and null is passed as fu,
            // so a troubled unit's icon is "fu_a" rather than carrying "_p".
            return Image("fu", null, fu != null && FieldUnitBL.HasMajorIssue(fu), null);
        }

        public static string GetVelvetroImage(Domain.Scorpio scorpio, Domain.FieldUnit fu)
        {
            return Image("int", null, ScorpioBL.HasCommFailure(scorpio?.Status ?? 0), fu);
        }

        public static string GetPiccoloXRImage(Domain.Piccolo piccolo, Domain.FieldUnit fu)
        {
            // Tested against the Scorpio CommFailure bit, as is the IRRInetMSlave status below.
            return Image("pxr", null, ((piccolo?.Status ?? 0) & (int)Domain.Scorpio.StatusBits.CommFailure) != 0, fu);
        }

        public static string GetIRRInetMSlaveImage(Domain.IRRInetMSlave slave, Domain.FieldUnit fu)
        {
            return Image("irr", null, ((slave?.Status ?? 0) & (int)Domain.Scorpio.StatusBits.CommFailure) != 0, fu);
        }

        public static string GetPIUImage(Domain.PIU piu, Domain.FieldUnit fu)
        {
            return Image("piu", null, ((piu?.Status ?? 0) & (int)Domain.PIU.StatusBits.CommFailure) != 0, fu);
        }

        public static string GetFertFarmImage(Domain.FertFarm farm, Domain.FieldUnit fu)
        {
            return Image("ff", null, false, fu);
        }

        public static string GetFertPumpImage(Domain.FertPump pump, Domain.FieldUnit fu)
        {
            int status = pump?.Status ?? 0;
            // The pump counts as open while its InUse bit is set; the alarm comes from
            // FertPumpBL.IsAlarm on the same status word.
            return Image("fp", (status & (int)Domain.FertPump.FertPumpStatuses.InUse) != 0, FertPumpBL.IsAlarm(status), fu);
        }

        public static string GetFertTankImage(Domain.FertTank tank, Domain.FieldUnit fu)
        {
            // The tank's shortage goes into the warning argument, not the alarm one, so a tank
            // below MinQuantity gains "_w"; a null tank gets no warning.
            return Image("ft", null, false, fu, tank != null && tank.CurrQuantity < tank.MinQuantity);
        }

        public static string GetFilterProgramImage(Domain.FilterProgram program, Domain.FieldUnit fu)
        {
            // Open means the program's Flushing bit is set.
            return Image("flt", ((program?.Status ?? 0) & (int)Domain.FilterProgram.StatusBits.Flushing) != 0, false, fu);
        }

        public static string GetMainLineImage(Domain.MainLine line, Domain.FieldUnit fu)
        {
            // Open only when Status equals Run exactly; any Alarm other than NoAlarm sets the
            // alarm suffix; a null line gives "ml_c".
            return Image("ml", line != null && line.Status == (int)Domain.MainLine.MainLineStatuses.Run,
                line != null && line.Alarm != (int)Domain.MainLine.MainLineAlarms.NoAlarm, fu);
        }

        public static string GetCalcValueImage(Domain.CalcValue value)
        {
            // A null value gives plain "cv" with no open or closed part; otherwise the value's
            // digital reading picks "_o" or "_c". No field unit is passed, so "_p" never appears.
            return Image("cv", value == null ? (bool?)null : CalcValueBL.GetDigitalValue(value.Value), false, null);
        }
    }
}
