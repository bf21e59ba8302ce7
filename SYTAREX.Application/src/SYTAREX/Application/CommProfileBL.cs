/*
 * Wraps a communication profile and declares the column ids for its settings, grouped by tens into
 * retry, handshake and center timing areas, together with its runtime property names and a single
 * filter id.
 */
namespace SYTAREX.Application
{
    public class CommProfileBL
    {
        private SYTAREX.Domain.CommProfile commProfile;
        public CommProfileBL(SYTAREX.Domain.CommProfile commProfile)
        {
            this.commProfile = commProfile;
        }

        /// <summary>
        /// Empty, so CommonBL.GetPresetDataProperties treats every public property of CommProfile
        /// as preset data.
        /// </summary>
        public static string[] RuntimeProperties = {  };



        /// <summary>
        /// Ids leave gaps between groups, so a new setting can take a free number inside its group
        /// without shifting the others.
        /// </summary>
        public enum Columns 
        {
            None = 0,
            Name = 1,
            Description = 2,

            ImpactMaxOpenTime = 10,
            ImpactRetriesLevel = 11,
            ImpactRetries = 12,
            ImpactRetries_ResendDelay = 13,

            ScorpioRetriesLevel = 20,
            ScorpioRetries = 21,
            ScorpioRetries_ResendDelay = 22,
            ScorpioLinkRetries = 25,
            ScorpioLinkWaitAnswer = 26,
            ScorpioTODRespondTime = 27,
            ScorpioTODUpdateTime = 28,

            EventRetriesLevel = 30,
            EventRetries = 31,
            EventRetries_ResendDelay = 32,

            HandshakeCenter = 40,
            GroupHandshakeRemote = 41,
            HandshakeTimeoutCommOK = 42,
            HandshakeTimeoutCommFail = 43,
            HandshakeTime = 44,
            PingRate = 45,

            CenterMaxRetries = 50,
            GroupDelayBetweenRetries = 51,
            CenterMinTimeBetweenRetries = 52,
            CenterMinTimeWhenInCommFail = 53,
            CenterMinBetweenTransmitions = 54
        }
        public enum FilterId 
        {
            All = 0
        }
    }
}
