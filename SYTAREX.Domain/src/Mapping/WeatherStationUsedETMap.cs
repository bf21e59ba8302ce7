/*
 * Maps WeatherStationUsedET to the WeatherStationUsedETs table, keyed by Id, with same-named
 * columns. The required WeatherStationId foreign key ties each row to one weather station, whose
 * WeatherStationUsedETs collection is the inverse side.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class WeatherStationUsedETMap : EntityTypeConfiguration<WeatherStationUsedET>
    {
        public WeatherStationUsedETMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("WeatherStationUsedETs");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.WeatherStationId).HasColumnName("WeatherStationId");
            this.Property(t => t.Date).HasColumnName("Date");
            this.Property(t => t.Value).HasColumnName("Value");

            // Relationships
            this.HasRequired(t => t.WeatherStation)
                .WithMany(t => t.WeatherStationUsedETs)
                .HasForeignKey(d => d.WeatherStationId);

            // Excluded from the model, so these members never become columns.
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
