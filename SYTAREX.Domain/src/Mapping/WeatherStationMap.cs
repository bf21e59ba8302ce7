/*
 * Maps WeatherStation to the WeatherStations table, keyed by Id, with every property in a
 * same-named column and three string properties marked required. No relationships are configured
 * in this map: the ET, force ET, proposal ET, used ET and user maps each declare their link to a
 * weather station from the child side, and those declarations supply the collections on this
 * entity. Tracking and validation members are excluded as in the other maps.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class WeatherStationMap : EntityTypeConfiguration<WeatherStation>
    {
        public WeatherStationMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Name)
                .IsRequired();

            // Required makes these columns non-nullable, so saving a station whose Name,
            // Description or DriverDetails is null fails; no maximum length is set, so the
            // provider's unbounded string type applies.
            this.Property(t => t.Description)
                .IsRequired();

            this.Property(t => t.DriverDetails)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("WeatherStations");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Active).HasColumnName("Active");
            // Unlike DriverDetails, Driver carries no required rule here.
            this.Property(t => t.Driver).HasColumnName("Driver");
            this.Property(t => t.DriverDetails).HasColumnName("DriverDetails");
            this.Property(t => t.ConnectionTime).HasColumnName("ConnectionTime");
            this.Property(t => t.BaseET).HasColumnName("BaseET");
            this.Property(t => t.AccessId).HasColumnName("AccessId");
            this.Property(t => t.DepthUnit).HasColumnName("DepthUnit");
            this.Property(t => t.ETMaxUpDev).HasColumnName("ETMaxUpDev");
            this.Property(t => t.ETMaxDownDev).HasColumnName("ETMaxDownDev");
            this.Property(t => t.Status).HasColumnName("Status");
            this.Property(t => t.LastSample).HasColumnName("LastSample");
            this.Property(t => t.OperationMode).HasColumnName("OperationMode");
            this.Property(t => t.ETFinalizeTime).HasColumnName("ETFinalizeTime");
            this.Property(t => t.ETFinalizeDay).HasColumnName("ETFinalizeDay");
            this.Property(t => t.MaxMisETDays).HasColumnName("MaxMisETDays");
            // Mapped as an ordinary column; no row version or concurrency setting is applied in
            // this map.
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            this.Property(t => t.ETrFactor).HasColumnName("ETrFactor");
            this.Property(t => t.Latitude).HasColumnName("Latitude");
            this.Property(t => t.Longitude).HasColumnName("Longitude");
            this.Property(t => t.Zoom).HasColumnName("Zoom");

            // Excluded from the model, so no columns are created or read for these members.
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
