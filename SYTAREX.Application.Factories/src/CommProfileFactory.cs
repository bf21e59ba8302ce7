/*
 * Creates communication profiles and their retry tables. FillDefault is where both create methods
 * get their defaults: it blanks the name and description, sets the timing values, and rebuilds
 * CommRetries as three blocks of 20 entries, one block per retry type. CopyFromOther replaces a
 * target's timings and retry list with fresh copies of the source's.
 */
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class CommProfileFactory
    {

        /// <summary>
        /// Builds the read-only default profile that is inserted automatically. Name and
        /// Description are set after FillDefault because FillDefault blanks them. AutoInsert
        /// survives because FillDefault never touches it.
        /// </summary>
        public CommProfile CreateAutoInsertRecords()
        {
            var commProfile = new CommProfile();
            commProfile.AutoInsert = true;
            FillDefault(commProfile);
            commProfile.Name = IccDictionary.Default;
            commProfile.Description = IccDictionary.AutoAddedReadonly;
            return commProfile;
        }

        public CommProfile CreateCommProfile()
        {
            var commProfile = new CommProfile();
            FillDefault(commProfile);
            return commProfile;
        }

        /// <summary>
        /// The target's retry list is emptied and then refilled with new CommRetry objects that
        /// point back at target. The source's retries stay attached to the source, so no retry
        /// object belongs to two profiles.
        /// </summary>
        public void CopyFromOther(CommProfile source, CommProfile target)
        {
            target.CenterMaxRetries = source.CenterMaxRetries;
            target.CenterMinBetweenTransmitions = source.CenterMinBetweenTransmitions;
            target.CenterMinTimeBetweenRetries = source.CenterMinTimeBetweenRetries;
            target.CenterMinTimeWhenInCommFail = source.CenterMinTimeWhenInCommFail;
            // Removes entries from the front until the list is empty; an already empty list skips
            // the loop.
            while (target.CommRetries.Count > 0)
            {
                target.CommRetries.RemoveAt(0);
            }
            foreach (var retryOther in source.CommRetries)
            {
                target.CommRetries.Add(new CommRetry() { CommProfile = target, Index = retryOther.Index, ResendDelay = retryOther.ResendDelay,Type = retryOther.Type});
            }
            target.EventRetriesLevel = source.EventRetriesLevel;
            target.HandshakeCenter = source.HandshakeCenter;
            target.HandshakeTime = source.HandshakeTime;
            target.HandshakeTimeoutCommFail = source.HandshakeTimeoutCommFail;
            target.HandshakeTimeoutCommOK = source.HandshakeTimeoutCommOK;
            target.ImpactMaxOpenTime = source.ImpactMaxOpenTime;
            target.ImpactRetriesLevel = source.ImpactRetriesLevel;
            target.PingRate = source.PingRate;
            target.ScorpioLinkRetries = source.ScorpioLinkRetries;
            target.ScorpioLinkWaitAnswer = source.ScorpioLinkWaitAnswer;
            target.ScorpioRetriesLevel = source.ScorpioRetriesLevel;
            target.ScorpioTODRespondTime = source.ScorpioTODRespondTime;
            target.ScorpioTODUpdateTime = source.ScorpioTODUpdateTime;
        }

        /// <summary>
        /// Overwrites every field it lists, so calling it on an existing profile discards that
        /// profile's settings and retries.
        /// </summary>
        public void FillDefault(CommProfile commProfile)
        {
            commProfile.Name = string.Empty;
            commProfile.Description = string.Empty;
            commProfile.HandshakeCenter = 4;
            commProfile.HandshakeTime = 0;
            // 60 * 60 is 3600, which is one hour on the seconds scale used by the comments below.
            commProfile.HandshakeTimeoutCommFail = 60 * 60;
            // 60 * 60 * 6 is 21600, or six hours in seconds.
            commProfile.HandshakeTimeoutCommOK = 60 * 60 * 6;
            // 60 * 60 * 4 is 14400, or four hours in seconds.
            commProfile.ImpactMaxOpenTime = 60 * 60 * 4;
            commProfile.ScorpioTODRespondTime = 0;
            commProfile.ScorpioTODUpdateTime = 0;
            // 10 * 60 is 600, or ten minutes in seconds.
            commProfile.ScorpioLinkWaitAnswer = 10 * 60;
            commProfile.ScorpioLinkRetries = 3;
            commProfile.EventRetriesLevel = 5;
            commProfile.ImpactRetriesLevel = 1;
            commProfile.ScorpioRetriesLevel = 5;

            commProfile.CenterMaxRetries = 3;
            commProfile.CenterMinTimeBetweenRetries = 60; // 1m
            commProfile.CenterMinTimeWhenInCommFail = 0;
            commProfile.CenterMinBetweenTransmitions = 10; // 10s
            commProfile.PingRate = 120; // 2m

            // Clearing first keeps repeated calls from stacking retries. Afterwards the list holds
            // 60 entries in this order: Type 1, then Type 2, then Type 3, each block with Index 1
            // to 20.
            commProfile.CommRetries.Clear();
            FillDefaultImpactRetries(commProfile);
            FillDefaultScorpioRetries(commProfile);
            FillDefaultEventRetries(commProfile);
        }

        /// <summary>
        /// Adds the Type 3 block: Index 1 to 20, each entry with ResendDelay 60 and a back link to
        /// the profile.
        /// </summary>
        private void FillDefaultEventRetries(CommProfile commProfile)
        {
            for (int i = 1; i <= 20; i++)
            {
                var retryEvent = new CommRetry();
                retryEvent.Type = 3;

                retryEvent.ResendDelay = 60;

                retryEvent.Index = i;
                retryEvent.CommProfile = commProfile;
                commProfile.CommRetries.Add(retryEvent);
            }
        }

        private void FillDefaultScorpioRetries(CommProfile commProfile)
        {
            for (int i = 1; i <= 20; i++)
            {
                var retryScorpio = new CommRetry();
                retryScorpio.Type = 2;
                // Every case sets 60, so all 20 Type 2 entries get the same delay.
                switch (i)
                {
                    case 1:
                        retryScorpio.ResendDelay = 60;
                        break;
                    case 2:
                        retryScorpio.ResendDelay = 60;
                        break;
                    case 3:
                        retryScorpio.ResendDelay = 60;
                        break;
                    case 4:
                        retryScorpio.ResendDelay = 60;
                        break;
                    default:
                        retryScorpio.ResendDelay = 60;
                        break;
                }

                retryScorpio.Index = i;
                retryScorpio.CommProfile = commProfile;
                commProfile.CommRetries.Add(retryScorpio);
            }
        }

        /// <summary>
        /// Adds the Type 1 block: Index 1 to 20, each entry with ResendDelay 60 and a back link to
        /// the profile.
        /// </summary>
        private void FillDefaultImpactRetries(CommProfile commProfile)
        {
            for (int i = 1; i <= 20; i++)
            {
                var retryImpact = new CommRetry();
                retryImpact.Type = 1;

                retryImpact.ResendDelay = 60;

                retryImpact.Index = i;
                retryImpact.CommProfile = commProfile;
                commProfile.CommRetries.Add(retryImpact);
            }
        }
    }
}
