/*
 * Maps WeatherStationUser to the WeatherStationUsers table, keyed by Id, with same-named columns.
 * Each row belongs to one weather station through the required WeatherStationId foreign key,
 * listed on the station as WeatherStationUsers.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class WeatherStationUserMap : EntityTypeConfiguration<WeatherStationUser>
    {
        public WeatherStationUserMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("WeatherStationUsers");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.WeatherStationId).HasColumnName("WeatherStationId");
            // UserId is a plain column; this map configures no relationship to a user entity, so
            // it adds no foreign key for it.
            this.Property(t => t.UserId).HasColumnName("UserId");
            this.Property(t => t.Authority).HasColumnName("Authority");
            this.Property(t => t.Value).HasColumnName("Value");

            // Relationships
            this.HasRequired(t => t.WeatherStation)
                .WithMany(t => t.WeatherStationUsers)
                .HasForeignKey(d => d.WeatherStationId);

            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
