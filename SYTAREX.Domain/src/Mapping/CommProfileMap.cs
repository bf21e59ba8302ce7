/*
 * Maps CommProfile entities to the CommProfiles table, requiring Name (at most 50 characters) and
 * Description, and giving each stored setting an explicit column name. CommRetry rows point back
 * to a profile through CommProfileId, but that one-to-many link is configured in CommRetryMap, not
 * here.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class CommProfileMap : EntityTypeConfiguration<CommProfile>
    {
        public CommProfileMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Description must be non-null but has no length limit set, so it keeps EF's default
            // length while Name is capped at 50.
            Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            ToTable("CommProfiles");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            // This mapping puts no range or length rules on the retry, timeout and handshake
            // settings, so the stored values are whatever the entity holds.
            Property(t => t.ScorpioLinkRetries).HasColumnName("ScorpioLinkRetries");
            Property(t => t.ScorpioLinkWaitAnswer).HasColumnName("ScorpioLinkWaitAnswer");
            Property(t => t.ScorpioTODRespondTime).HasColumnName("ScorpioTODRespondTime");
            Property(t => t.ScorpioTODUpdateTime).HasColumnName("ScorpioTODUpdateTime");
            Property(t => t.ImpactMaxOpenTime).HasColumnName("ImpactMaxOpenTime");
            Property(t => t.HandshakeCenter).HasColumnName("HandshakeCenter");
            Property(t => t.HandshakeTimeoutCommOK).HasColumnName("HandshakeTimeoutCommOK");
            Property(t => t.HandshakeTimeoutCommFail).HasColumnName("HandshakeTimeoutCommFail");
            Property(t => t.HandshakeTime).HasColumnName("HandshakeTime");
            Property(t => t.ImpactRetriesLevel).HasColumnName("ImpactRetriesLevel");
            Property(t => t.ScorpioRetriesLevel).HasColumnName("ScorpioRetriesLevel");
            Property(t => t.EventRetriesLevel).HasColumnName("EventRetriesLevel");
            Property(t => t.AutoInsert).HasColumnName("AutoInsert");
            Property(t => t.CenterMaxRetries).HasColumnName("CenterMaxRetries");
            Property(t => t.CenterMinTimeBetweenRetries).HasColumnName("CenterMinTimeBetweenRetries");
            Property(t => t.CenterMinTimeWhenInCommFail).HasColumnName("CenterMinTimeWhenInCommFail");
            Property(t => t.CenterMinBetweenTransmitions).HasColumnName("CenterMinBetweenTransmitions");
            Property(t => t.PingRate).HasColumnName("PingRate");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignore
            Ignore(t => t.Validation);
            // Ignored members stay in memory only and are left out of every insert, update and
            // query.
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);
        }
    }
}
