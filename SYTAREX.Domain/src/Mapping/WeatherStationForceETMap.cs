/*
 * Maps WeatherStationForceET to the WeatherStationForceETs table, keyed by Id, with same-named
 * columns. The required WeatherStationId foreign key attaches every row to one weather station,
 * whose WeatherStationForceETs collection is the inverse side.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class WeatherStationForceETMap : EntityTypeConfiguration<WeatherStationForceET>
    {
        public WeatherStationForceETMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("WeatherStationForceETs");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.WeatherStationId).HasColumnName("WeatherStationId");
            this.Property(t => t.Date).HasColumnName("Date");
            this.Property(t => t.Value).HasColumnName("Value");

            // Relationships
            this.HasRequired(t => t.WeatherStation)
                .WithMany(t => t.WeatherStationForceETs)
                .HasForeignKey(d => d.WeatherStationId);

            // Excluded from the model, so these members stay in memory and never reach the table.
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
