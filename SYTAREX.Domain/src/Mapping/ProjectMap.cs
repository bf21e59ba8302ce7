/*
 * Configures how Entity Framework maps the Project entity onto the Projects table. It sets the Id
 * key, marks which properties may not be null, makes one column fixed-length, and gives an
 * explicit column name to each persisted property. Three properties are left out of the model. All
 * of this runs in the constructor, so the rules apply once an instance is added to a
 * DbModelBuilder's configurations before the model is built.
 */
using System.Data.Entity.ModelConfiguration;
using SYTAREX.Resources;

namespace SYTAREX.Domain.Mapping
{
    /// <summary>
    /// Deriving from EntityTypeConfiguration&lt;Project&gt; gives the constructor the fluent
    /// HasKey, Property, ToTable and Ignore methods, each scoped to Project.
    /// </summary>
    public class ProjectMap : EntityTypeConfiguration<Project>
    {
        /// <summary>
        /// These calls only record configuration and touch no database. Calling Property again on
        /// the same member returns that member's existing configuration, so the column-name calls
        /// further down add to the required and length settings rather than replacing them.
        /// </summary>
        public ProjectMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Name)
                .IsRequired();

            // DatabaseVersion is required and capped at 15 characters, so a 16-character value
            // fails validation at SaveChanges. If the provider maps it to a fixed-length type such
            // as nchar(15), a shorter value like "1.0" reads back padded with trailing spaces to
            // 15 characters.
            this.Property(t => t.DatabaseVersion)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(15);

            // The SMTP server group from here to SMTPServer_FromDisplayName is required.
            // SaveChanges validation rejects a Project with a null value, and a column created by
            // Code First is NOT NULL. SMTPServer_RequireAuthentication, SMTPServer_ServerPort and
            // SMTPServer_SSL get no such call, so their nullability follows their CLR types.
            this.Property(t => t.SMTPServer_ServerAddress)
                .IsRequired();

            this.Property(t => t.SMTPServer_Login)
                .IsRequired();

            this.Property(t => t.SMTPServer_Password)
                .IsRequired();

            this.Property(t => t.SMTPServer_FromMailAddress)
                .IsRequired();

            this.Property(t => t.SMTPServer_FromDisplayName)
                .IsRequired();

            // SMSModemPort is required on the same terms: a null value blocks saving the whole
            // Project.
            this.Property(t => t.SMSModemPort)
                .IsRequired();

            // The EmailClient group repeats the SMTP pattern. Address, login, password and both
            // From fields are required, while RequireAuthentication, ServerPort and SSL are left
            // to convention.
            this.Property(t => t.EmailClient_ServerAddress)
                .IsRequired();

            this.Property(t => t.EmailClient_Login)
                .IsRequired();

            this.Property(t => t.EmailClient_Password)
                .IsRequired();

            this.Property(t => t.EmailClient_FromMailAddress)
                .IsRequired();

            this.Property(t => t.EmailClient_FromDisplayName)
                .IsRequired();

            // SMS_SMSC is the last required member. Every other mapped property, Description
            // included, gets no IsRequired call, so its nullability follows the convention for its
            // type.
            this.Property(t => t.SMS_SMSC)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("Projects");
            // Each column name equals its property name, which Code First would also pick by
            // convention. Stating them pins the columns, so renaming a property does not rename
            // its column; any new name must match the existing Projects table.
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.WeekNumberDate).HasColumnName("WeekNumberDate");
            this.Property(t => t.WeekNumber).HasColumnName("WeekNumber");
            // This name is added to the IsRequired, IsFixedLength and HasMaxLength settings above;
            // it does not reset them.
            this.Property(t => t.DatabaseVersion).HasColumnName("DatabaseVersion");
            this.Property(t => t.Longitude).HasColumnName("Longitude");
            this.Property(t => t.Latitude).HasColumnName("Latitude");
            this.Property(t => t.Zoom).HasColumnName("Zoom");
            this.Property(t => t.LabelZoom).HasColumnName("LabelZoom");
            this.Property(t => t.SMTPServer_ServerAddress).HasColumnName("SMTPServer_ServerAddress");
            this.Property(t => t.SMTPServer_RequireAuthentication).HasColumnName("SMTPServer_RequireAuthentication");
            this.Property(t => t.SMTPServer_Login).HasColumnName("SMTPServer_Login");
            this.Property(t => t.SMTPServer_Password).HasColumnName("SMTPServer_Password");
            this.Property(t => t.SMTPServer_ServerPort).HasColumnName("SMTPServer_ServerPort");
            this.Property(t => t.SMTPServer_SSL).HasColumnName("SMTPServer_SSL");
            this.Property(t => t.SMTPServer_FromMailAddress).HasColumnName("SMTPServer_FromMailAddress");
            this.Property(t => t.SMTPServer_FromDisplayName).HasColumnName("SMTPServer_FromDisplayName");
            this.Property(t => t.SMSModemPort).HasColumnName("SMSModemPort");
            this.Property(t => t.DelayBetweenSMS).HasColumnName("DelayBetweenSMS");
            this.Property(t => t.UseMailSMS).HasColumnName("UseMailSMS");
            this.Property(t => t.UseModemSMS).HasColumnName("UseModemSMS");
            this.Property(t => t.SystemType).HasColumnName("SystemType");
            this.Property(t => t.GMTOffset).HasColumnName("GMTOffset");
            this.Property(t => t.AutoDaylightSaving).HasColumnName("AutoDaylightSaving");
            this.Property(t => t.IsDayLightSaving).HasColumnName("IsDayLightSaving");
            this.Property(t => t.EmailClient_ServerAddress).HasColumnName("EmailClient_ServerAddress");
            this.Property(t => t.EmailClient_RequireAuthentication).HasColumnName("EmailClient_RequireAuthentication");
            this.Property(t => t.EmailClient_Login).HasColumnName("EmailClient_Login");
            this.Property(t => t.EmailClient_Password).HasColumnName("EmailClient_Password");
            this.Property(t => t.EmailClient_ServerPort).HasColumnName("EmailClient_ServerPort");
            this.Property(t => t.EmailClient_SSL).HasColumnName("EmailClient_SSL");
            this.Property(t => t.EmailClient_FromMailAddress).HasColumnName("EmailClient_FromMailAddress");
            this.Property(t => t.EmailClient_FromDisplayName).HasColumnName("EmailClient_FromDisplayName");
            this.Property(t => t.SMS_SMSC).HasColumnName("SMS_SMSC");
            this.Property(t => t.WaterFlowUnit).HasColumnName("WaterFlowUnit");
            this.Property(t => t.WaterQuantityUnit).HasColumnName("WaterQuantityUnit");
            this.Property(t => t.FertFlowUnit).HasColumnName("FertFlowUnit");
            this.Property(t => t.FertQuantityUnit).HasColumnName("FertQuantityUnit");
            this.Property(t => t.DepthUnit).HasColumnName("DepthUnit");
            this.Property(t => t.ProgramUpdateTime).HasColumnName("ProgramUpdateTime");
            this.Property(t => t.LastTimeForTodayUpdate).HasColumnName("LastTimeForTodayUpdate");
            this.Property(t => t.GroundAreaUnit).HasColumnName("GroundAreaUnit");
            this.Property(t => t.WaterFlowDecimalPlaces).HasColumnName("WaterFlowDecimalPlaces");
            this.Property(t => t.WaterVolumeDecimalPlaces).HasColumnName("WaterVolumeDecimalPlaces");
            this.Property(t => t.FertFlowDecimalPlaces).HasColumnName("FertFlowDecimalPlaces");
            this.Property(t => t.FertVolumeDecimalPlaces).HasColumnName("FertVolumeDecimalPlaces");
            this.Property(t => t.GroundAreaDecimalPlaces).HasColumnName("GroundAreaDecimalPlaces");
            this.Property(t => t.UpdateClockDOW).HasColumnName("UpdateClockDOW");
            this.Property(t => t.UpdateClockHour).HasColumnName("UpdateClockHour");
            this.Property(t => t.NamingConvention).HasColumnName("NamingConvention");
            // TimeStamp is mapped as an ordinary column; nothing here marks it as a row version or
            // concurrency token.
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            this.Property(t => t.DepthDecimalPlaces).HasColumnName("DepthDecimalPlaces");
            this.Property(t => t.DefaultTimeForManualOpen).HasColumnName("DefaultTimeForManualOpen");
            this.Property(t => t.StopLineDefault).HasColumnName("StopLineDefault");
            this.Property(t => t.GISProvider).HasColumnName("GISProvider");
            this.Property(t => t.GISProviderKey).HasColumnName("GISProviderKey");
            this.Property(t => t.GISWebProvider).HasColumnName("GISWebProvider");
            this.Property(t => t.GISWebProviderKey).HasColumnName("GISWebProviderKey");
            this.Property(t => t.OneWeekIrrigation).HasColumnName("OneWeekIrrigation");
            this.Property(t => t.PasswordPolicy).HasColumnName("PasswordPolicy");
            this.Property(t => t.DoubleAuth).HasColumnName("DoubleAuth");
            this.Property(t => t.DoubleAuthReplace).HasColumnName("DoubleAuthReplace");
            this.Property(t => t.WebSite).HasColumnName("WebSite");

            // Ignores
            this.Ignore(t => t.Validation);
            // The Ignore calls (Validation just above, plus TrackingState and ModifiedProperties)
            // keep these properties out of the model. Without them, Code First conventions would
            // try to map them to columns or types in Projects.
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
