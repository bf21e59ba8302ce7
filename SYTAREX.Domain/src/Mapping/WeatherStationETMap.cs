/*
 * Maps WeatherStationET to the WeatherStationETs table, keyed by Id, with same-named columns. Each
 * row belongs to exactly one weather station through the required WeatherStationId foreign key,
 * and the station's WeatherStationETs collection is the other side of that link.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class WeatherStationETMap : EntityTypeConfiguration<WeatherStationET>
    {
        public WeatherStationETMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("WeatherStationETs");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.WeatherStationId).HasColumnName("WeatherStationId");
            this.Property(t => t.Date).HasColumnName("Date");
            this.Property(t => t.ET).HasColumnName("ET");
            this.Property(t => t.PP).HasColumnName("PP");

            // Relationships
            this.HasRequired(t => t.WeatherStation)
                .WithMany(t => t.WeatherStationETs)
                .HasForeignKey(d => d.WeatherStationId);

            // Tracking and validation members are excluded, so they never become columns.
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
