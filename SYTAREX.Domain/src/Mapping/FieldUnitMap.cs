/*
 * Tells Entity Framework 6, through its fluent configuration API, how the FieldUnit entity is
 * stored. The constructor sets the primary key, required and length facets on a few text
 * properties, the table name, a column name for each persisted property, and the properties left
 * out of the model. Facets and column names for the same property are set in separate calls; EF6
 * hands back the same property configuration each time, so the settings add up rather than replace
 * each other.
 */
using SYTAREX.Domain;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;


namespace SYTAREX.Domain.Mapping
{
    /// <summary>
    /// Built once when the model is created; every setting is applied in the constructor, so none
    /// of it changes at run time.
    /// </summary>
    public class FieldUnitMap : EntityTypeConfiguration<FieldUnit>
    {
        // Primary Key
        public FieldUnitMap()
        {

			// Id alone is the key, so two rows can never share an Id, and EF tracks each FieldUnit
			// instance by this value.
			this.HasKey(t => t.Id);


			// Required gives a NOT NULL column and a validation error on SaveChanges when Name is
			// null; a value longer than 50 characters also fails validation before anything
			// reaches the database.
			this.Property(t => t.Name)
              .IsRequired()
              .HasMaxLength(50);

            // InstallBy, CellNetwork and SimNumber are capped at 50 but not marked required, so
            // null is allowed for each of them.
            this.Property(t => t.InstallBy)
              .HasMaxLength(50);

            this.Property(t => t.CellNetwork)
              .HasMaxLength(50);

            this.Property(t => t.SimNumber)
              .HasMaxLength(50);

            
            // Pins the table name, so the entity maps to FieldUnits whatever EF's naming
            // conventions would otherwise choose.
            this.ToTable("FieldUnits");

			
			// Each column name here matches its property name, which is what EF would use anyway;
			// writing the name out keeps the column fixed if the C# property is later renamed.
			this.Property(t => t.Id)
              .HasColumnName("Id");

			this.Property(t => t.Name)
              .HasColumnName("Name");

			this.Property(t => t.Description)
              .HasColumnName("Description");

			this.Property(t => t.Address)
              .HasColumnName("Address");

			this.Property(t => t.Link)
              .HasColumnName("Link");

			this.Property(t => t.AccessId)
              .HasColumnName("AccessId");

			this.Property(t => t.PIULink)
              .HasColumnName("PIULink");

			this.Property(t => t.SCCommLink)
              .HasColumnName("SCCommLink");

			this.Property(t => t.SCCommStatus)
              .HasColumnName("SCCommStatus");

			this.Property(t => t.SCCommMembersStatus)
              .HasColumnName("SCCommMembersStatus");

			this.Property(t => t.CommProfileId)
              .HasColumnName("CommProfileId");

			this.Property(t => t.FUParametersProfileId)
              .HasColumnName("FUParametersProfileId");

			this.Property(t => t.AlarmOutput)
              .HasColumnName("AlarmOutput");

			this.Property(t => t.FieldUnitTypeId)
              .HasColumnName("FieldUnitTypeId");

			this.Property(t => t.SystemVersion)
              .HasColumnName("SystemVersion");

			this.Property(t => t.ApplicationVersion)
              .HasColumnName("ApplicationVersion");

			this.Property(t => t.CDataVersion)
              .HasColumnName("CDataVersion");

			this.Property(t => t.FieldUnitTime)
              .HasColumnName("FieldUnitTime");

			this.Property(t => t.WeekNumber)
              .HasColumnName("WeekNumber");

			this.Property(t => t.LastUpdate)
              .HasColumnName("LastUpdate");

			this.Property(t => t.LastSample)
              .HasColumnName("LastSample");

			this.Property(t => t.CRC1)
              .HasColumnName("CRC1");

			this.Property(t => t.CRC2)
              .HasColumnName("CRC2");

			this.Property(t => t.CRC3)
              .HasColumnName("CRC3");

			this.Property(t => t.CRC4)
              .HasColumnName("CRC4");

			this.Property(t => t.CRC5)
              .HasColumnName("CRC5");

			this.Property(t => t.CRC6)
              .HasColumnName("CRC6");

			this.Property(t => t.CRC7)
              .HasColumnName("CRC7");

			this.Property(t => t.CRC8)
              .HasColumnName("CRC8");

			this.Property(t => t.CRC9)
              .HasColumnName("CRC9");

			this.Property(t => t.CRC10)
              .HasColumnName("CRC10");

			this.Property(t => t.Status)
              .HasColumnName("Status");

			this.Property(t => t.DownloadStage)
              .HasColumnName("DownloadStage");

			this.Property(t => t.UploadStage)
              .HasColumnName("UploadStage");

			this.Property(t => t.SampleProfileId)
              .HasColumnName("SampleProfileId");

			this.Property(t => t.SuspendCommunication)
              .HasColumnName("SuspendCommunication");

			this.Property(t => t.FullDownloadOrUploadRequire)
              .HasColumnName("FullDownloadOrUploadRequire");

			this.Property(t => t.LogicNotEquel)
              .HasColumnName("LogicNotEquel");

			this.Property(t => t.PauseIrrigation)
              .HasColumnName("PauseIrrigation");

			this.Property(t => t.SampleTimeDateTime)
              .HasColumnName("SampleTimeDateTime");

			this.Property(t => t.AcOverCurrent)
              .HasColumnName("AcOverCurrent");

			this.Property(t => t.Battery1Status)
              .HasColumnName("Battery1Status");

			this.Property(t => t.Battery2Status)
              .HasColumnName("Battery2Status");

			this.Property(t => t.CommFailureSince)
              .HasColumnName("CommFailureSince");

			this.Property(t => t.ACFailure)
              .HasColumnName("ACFailure");

			this.Property(t => t.PendingRequest)
              .HasColumnName("PendingRequest");

			this.Property(t => t.HasManualOpenValve)
              .HasColumnName("HasManualOpenValve");

			this.Property(t => t.HasProgramOpenValve)
              .HasColumnName("HasProgramOpenValve");

			this.Property(t => t.HasCommFail)
              .HasColumnName("HasCommFail");

			this.Property(t => t.HasHardwareFail)
              .HasColumnName("HasHardwareFail");

			this.Property(t => t.HasProgramAlarm)
              .HasColumnName("HasProgramAlarm");

			this.Property(t => t.HasMainLineAlarm)
              .HasColumnName("HasMainLineAlarm");

			this.Property(t => t.HasStopLine)
              .HasColumnName("HasStopLine");

			this.Property(t => t.LastReportMeterLogDate)
              .HasColumnName("LastReportMeterLogDate");

			this.Property(t => t.OperationalDomainId)
              .HasColumnName("OperationalDomainId");

			this.Property(t => t.TimeStamp)
              .HasColumnName("TimeStamp");

			this.Property(t => t.ScorpioSystemAddress)
              .HasColumnName("ScorpioSystemAddress");

			this.Property(t => t.Latitude)
              .HasColumnName("Latitude");

			this.Property(t => t.Longitude)
              .HasColumnName("Longitude");

			this.Property(t => t.Zoom)
              .HasColumnName("Zoom");

			this.Property(t => t.SupportIrriv)
              .HasColumnName("SupportIrriv");

			this.Property(t => t.MaxYearAlarmLevel)
              .HasColumnName("MaxYearAlarmLevel");

			this.Property(t => t.MinYearAlarmLevel)
              .HasColumnName("MinYearAlarmLevel");

			this.Property(t => t.MaxMonthAlarmLevel)
              .HasColumnName("MaxMonthAlarmLevel");

			this.Property(t => t.MinMonthAlarmLevel)
              .HasColumnName("MinMonthAlarmLevel");

			this.Property(t => t.MaxWeekAlarmLevel)
              .HasColumnName("MaxWeekAlarmLevel");

			this.Property(t => t.MinWeekAlarmLevel)
              .HasColumnName("MinWeekAlarmLevel");

			this.Property(t => t.MaxDayAlarmLevel)
              .HasColumnName("MaxDayAlarmLevel");

			this.Property(t => t.MinDayAlarmLevel)
              .HasColumnName("MinDayAlarmLevel");

			this.Property(t => t.FirstReportTable)
              .HasColumnName("FirstReportTable");

			this.Property(t => t.ReportTablesCount)
              .HasColumnName("ReportTablesCount");

			this.Property(t => t.TimeZoneId)
              .HasColumnName("TimeZoneId");

			this.Property(t => t.EnergySource)
              .HasColumnName("EnergySource");

			this.Property(t => t.ForceEnterInstallationData)
              .HasColumnName("ForceEnterInstallationData");

			// This second call on InstallBy adds only the column name; the 50-character limit set
			// near the top still applies. CellNetwork and SimNumber below work the same way.
			this.Property(t => t.InstallBy)
              .HasColumnName("InstallBy");

			this.Property(t => t.InstallDate)
              .HasColumnName("InstallDate");

			this.Property(t => t.Note)
              .HasColumnName("Note");

			this.Property(t => t.CellNetwork)
              .HasColumnName("CellNetwork");

			this.Property(t => t.SimNumber)
              .HasColumnName("SimNumber");


			// Validation, TrackingState and ModifiedProperties are left out of the model. They get
			// no column and are never loaded or saved. Without these calls EF would try to map
			// them as columns or as related entities.
			this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
