/*
 * Maps WeatherStationProposalET to the WeatherStationProposalETs table, keyed by Id, with
 * same-named columns. Each row belongs to one weather station through the required
 * WeatherStationId foreign key, exposed on the station as WeatherStationProposalETs.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class WeatherStationProposalETMap : EntityTypeConfiguration<WeatherStationProposalET>
    {
        public WeatherStationProposalETMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("WeatherStationProposalETs");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.WeatherStationId).HasColumnName("WeatherStationId");
            // Rows are identified by Id alone; nothing here makes station, Month and Week unique
            // together, so duplicate entries are possible.
            this.Property(t => t.Month).HasColumnName("Month");
            this.Property(t => t.Week).HasColumnName("Week");
            this.Property(t => t.Value).HasColumnName("Value");


            // Relationships
            this.HasRequired(t => t.WeatherStation)
                .WithMany(t => t.WeatherStationProposalETs)
                .HasForeignKey(d => d.WeatherStationId);

            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
