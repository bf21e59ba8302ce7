/*
 * Configures how Entity Framework 6 stores the SubSystemSummary entity: one row per summary in the
 * SubSystemsSummary table, keyed on Id, with each listed property bound to a column of the same
 * name. The constructor only records configuration, which EF applies when the model is built after
 * this instance is registered with a model builder. Three properties are excluded at the end, so
 * they are never read from or written to the table.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    /// <summary>
    /// Deriving from EntityTypeConfiguration&lt;SubSystemSummary&gt; lets every call below pick its
    /// property with a lambda on the entity, so a property rename that breaks a selector shows up
    /// as a compile error rather than at run time.
    /// </summary>
    public class SubSystemSummaryMap : EntityTypeConfiguration<SubSystemSummary>
    {
        /// <summary>
        /// The key is declared through an anonymous type with one member, which EF treats the same
        /// as HasKey(t =&gt; t.Id); adding a second member would make a composite key ordered by
        /// member order. ToTable is needed because EF6's pluralizing convention would otherwise
        /// derive a table name from the class name instead of using SubSystemsSummary.
        /// </summary>
        public SubSystemSummaryMap()
        {
            //PRIMARY KEY
            this.HasKey(t => new { t.Id });

            //TABLE NAME AND COLUMNS
            this.ToTable("SubSystemsSummary");
            // Each HasColumnName here repeats the property name, which EF would choose by
            // convention anyway; stating it keeps the same column after a property rename as long
            // as the string is left unchanged. No type, length or required settings are given, so
            // column types and nullability follow the CLR property types.
            this.Property(t => t.Id).HasColumnName("Id");
            // This map configures no relationship, so within this class SubSystemId is only a
            // scalar column and not a navigation to another entity.
            this.Property(t => t.SubSystemId).HasColumnName("SubSystemId");
            this.Property(t => t.SubSystemType).HasColumnName("SubSystemType");
            this.Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            // From here on the columns come in groups that share a name prefix (FertPumps,
            // Filters, MainLines, Programs, Valves and so on), and most groups include a Total
            // column; EF maps each column on its own and enforces no link between a group's other
            // columns and its Total.
            this.Property(t => t.FertPumpsAlarm).HasColumnName("FertPumpsAlarm");
            this.Property(t => t.FertPumpsStopped).HasColumnName("FertPumpsStopped");
            this.Property(t => t.FertPumpsPaused).HasColumnName("FertPumpsPaused");
            this.Property(t => t.FertPumpsInUse).HasColumnName("FertPumpsInUse");
            this.Property(t => t.FertPumpsManualOpen).HasColumnName("FertPumpsManualOpen");
            this.Property(t => t.FertPumpsProgramOpen).HasColumnName("FertPumpsProgramOpen");
            this.Property(t => t.FertPumpsTotal).HasColumnName("FertPumpsTotal");
            this.Property(t => t.FiltersFlushing).HasColumnName("FiltersFlushing");
            this.Property(t => t.FiltersManualOpen).HasColumnName("FiltersManualOpen");
            this.Property(t => t.FiltersProgramOpen).HasColumnName("FiltersProgramOpen");
            this.Property(t => t.FiltersTotal).HasColumnName("FiltersTotal");
            this.Property(t => t.MainLinesHWFailure).HasColumnName("MainLinesHWFailure");
            this.Property(t => t.MainLinesCommFailure).HasColumnName("MainLinesCommFailure");
            this.Property(t => t.MainLinesAlarm).HasColumnName("MainLinesAlarm");
            this.Property(t => t.MainLinesFailure).HasColumnName("MainLinesFailure");
            this.Property(t => t.MainLinesManualOpen).HasColumnName("MainLinesManualOpen");
            this.Property(t => t.MainLinesProgramOpen).HasColumnName("MainLinesProgramOpen");
            this.Property(t => t.MainLinesRun).HasColumnName("MainLinesRun");
            this.Property(t => t.MainLinesTotal).HasColumnName("MainLinesTotal");
            this.Property(t => t.ProgramsAlarm).HasColumnName("ProgramsAlarm");
            this.Property(t => t.ProgramsInProgram).HasColumnName("ProgramsInProgram");
            this.Property(t => t.ProgramsNotActive).HasColumnName("ProgramsNotActive");
            this.Property(t => t.ProgramsStop).HasColumnName("ProgramsStop");
            this.Property(t => t.ProgramsTotal).HasColumnName("ProgramsTotal");
            this.Property(t => t.ProgramsUnitDisabled).HasColumnName("ProgramsUnitDisabled");
            this.Property(t => t.ProgramsWaiting).HasColumnName("ProgramsWaiting");
            this.Property(t => t.ProgramsWaitToRelease).HasColumnName("ProgramsWaitToRelease");
            this.Property(t => t.ProgramsWatering).HasColumnName("ProgramsWatering");
            this.Property(t => t.ProgramsHasRemaining).HasColumnName("ProgramsHasRemaining");
            this.Property(t => t.ValvesCommFailure).HasColumnName("ValvesCommFailure");
            this.Property(t => t.ValvesHWFailure).HasColumnName("ValvesHWFailure");
            this.Property(t => t.ValvesManualOpen).HasColumnName("ValvesManualOpen");
            this.Property(t => t.ValvesProgramOpen).HasColumnName("ValvesProgramOpen");
            this.Property(t => t.ValvesTotal).HasColumnName("ValvesTotal");
            this.Property(t => t.FieldUnitsCommFailure).HasColumnName("FieldUnitsCommFailure");
            this.Property(t => t.FieldUnitsHWFailure).HasColumnName("FieldUnitsHWFailure");
            this.Property(t => t.RemoteUnitsCommFailure).HasColumnName("RemoteUnitsCommFailure");
            this.Property(t => t.RemoteUnitsHWFailure).HasColumnName("RemoteUnitsHWFailure");
            // Each field unit group (Ace, M, XL, XM, Edge) has Total, CommFail, HWFail and Warn
            // columns, while the remote, SrcDec, SrcDecAdapter and SCComm groups have only Total,
            // CommFail and HWFail. A new group needs a property on the entity and, to pin its
            // column name, a line here. A public property with no line here is still mapped by
            // convention to a same-named column.
            this.Property(t => t.FieldUnitAceTotal).HasColumnName("FieldUnitAceTotal");
            this.Property(t => t.FieldUnitAceCommFail).HasColumnName("FieldUnitAceCommFail");
            this.Property(t => t.FieldUnitAceHWFail).HasColumnName("FieldUnitAceHWFail");
            this.Property(t => t.FieldUnitAceWarn).HasColumnName("FieldUnitAceWarn");
            this.Property(t => t.FieldUnitMTotal).HasColumnName("FieldUnitMTotal");
            this.Property(t => t.FieldUnitMCommFail).HasColumnName("FieldUnitMCommFail");
            this.Property(t => t.FieldUnitMHWFail).HasColumnName("FieldUnitMHWFail");
            this.Property(t => t.FieldUnitMWarn).HasColumnName("FieldUnitMWarn");
            this.Property(t => t.FieldUnitXLTotal).HasColumnName("FieldUnitXLTotal");
            this.Property(t => t.FieldUnitXLCommFail).HasColumnName("FieldUnitXLCommFail");
            this.Property(t => t.FieldUnitXLHWFail).HasColumnName("FieldUnitXLHWFail");
            this.Property(t => t.FieldUnitXLWarn).HasColumnName("FieldUnitXLWarn");
            this.Property(t => t.FieldUnitXMTotal).HasColumnName("FieldUnitXMTotal");
            this.Property(t => t.FieldUnitXMCommFail).HasColumnName("FieldUnitXMCommFail");
            this.Property(t => t.FieldUnitXMHWFail).HasColumnName("FieldUnitXMHWFail");
            this.Property(t => t.FieldUnitXMWarn).HasColumnName("FieldUnitXMWarn");
            this.Property(t => t.FieldUnitEdgeTotal).HasColumnName("FieldUnitEdgeTotal");
            this.Property(t => t.FieldUnitEdgeCommFail).HasColumnName("FieldUnitEdgeCommFail");
            this.Property(t => t.FieldUnitEdgeHWFail).HasColumnName("FieldUnitEdgeHWFail");
            this.Property(t => t.FieldUnitEdgeWarn).HasColumnName("FieldUnitEdgeWarn");
            this.Property(t => t.RemoteXRTotal).HasColumnName("RemoteXRTotal");
            this.Property(t => t.RemoteXRCommFail).HasColumnName("RemoteXRCommFail");
            this.Property(t => t.RemoteXRHWFail).HasColumnName("RemoteXRHWFail");
            this.Property(t => t.RemotePIUTotal).HasColumnName("RemotePIUTotal");
            this.Property(t => t.RemotePIUCommFail).HasColumnName("RemotePIUCommFail");
            this.Property(t => t.RemotePIUHWFail).HasColumnName("RemotePIUHWFail");
            this.Property(t => t.RemoteMSlaveTotal).HasColumnName("RemoteMSlaveTotal");
            this.Property(t => t.RemoteMSlaveCommFail).HasColumnName("RemoteMSlaveCommFail");
            this.Property(t => t.RemoteMSlaveHWFail).HasColumnName("RemoteMSlaveHWFail");
            this.Property(t => t.RemoteScorpioTotal).HasColumnName("RemoteScorpioTotal");
            this.Property(t => t.RemoteScorpioCommFail).HasColumnName("RemoteScorpioCommFail");
            this.Property(t => t.RemoteScorpioHWFail).HasColumnName("RemoteScorpioHWFail");
            this.Property(t => t.SrcDecTotal).HasColumnName("SrcDecTotal");
            this.Property(t => t.SrcDecCommFail).HasColumnName("SrcDecCommFail");
            this.Property(t => t.SrcDecHWFail).HasColumnName("SrcDecHWFail");
            this.Property(t => t.SrcDecAdapterTotal).HasColumnName("SrcDecAdapterTotal");
            this.Property(t => t.SrcDecAdapterCommFail).HasColumnName("SrcDecAdapterCommFail");
            this.Property(t => t.SrcDecAdapterHWFail).HasColumnName("SrcDecAdapterHWFail");
            this.Property(t => t.SCCommTotal).HasColumnName("SCCommTotal");
            this.Property(t => t.SCCommCommFail).HasColumnName("SCCommCommFail");
            this.Property(t => t.SCCommHWFail).HasColumnName("SCCommHWFail");
            // The Acc and AccFert columns come as Year, Month, Week and Day sets. The alarm-level
            // columns give a Max and a Min for the same four periods. Their order here does not
            // matter, since EF matches columns by name.
            this.Property(t => t.AccYear).HasColumnName("AccYear");
            this.Property(t => t.AccMonth).HasColumnName("AccMonth");
            this.Property(t => t.AccWeek).HasColumnName("AccWeek");
            this.Property(t => t.AccDay).HasColumnName("AccDay");
            this.Property(t => t.AccFertYear).HasColumnName("AccFertYear");
            this.Property(t => t.AccFertMonth).HasColumnName("AccFertMonth");
            this.Property(t => t.AccFertWeek).HasColumnName("AccFertWeek");
            this.Property(t => t.AccFertDay).HasColumnName("AccFertDay");
            this.Property(t => t.MaxMonthAlarmLevelReported).HasColumnName("MaxMonthAlarmLevelReported");
            this.Property(t => t.MaxWeekAlarmLevelReported).HasColumnName("MaxWeekAlarmLevelReported");
            this.Property(t => t.MaxDayAlarmLevelReported).HasColumnName("MaxDayAlarmLevelReported");
            this.Property(t => t.MaxYearAlarmLevelReported).HasColumnName("MaxYearAlarmLevelReported");
            this.Property(t => t.MinDayAlarmLevelReported).HasColumnName("MinDayAlarmLevelReported");
            this.Property(t => t.MinWeekAlarmLevelReported).HasColumnName("MinWeekAlarmLevelReported");
            this.Property(t => t.MinMonthAlarmLevelReported).HasColumnName("MinMonthAlarmLevelReported");
            this.Property(t => t.MinYearAlarmLevelReported).HasColumnName("MinYearAlarmLevelReported");

            // Ignore removes these properties from the model, so EF expects no columns for them
            // and leaves them out of queries and saves. Deleting one of these lines would bind
            // that property, if its type is mappable, to a same-named column, and queries would
            // fail if the table has none.
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
