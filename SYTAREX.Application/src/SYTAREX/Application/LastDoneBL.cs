/*
 * Declares only a one-member ElementType enumeration nested in LastDoneBL.
 */
namespace SYTAREX.Application
{
    public class LastDoneBL
    {
        #region ElementType enum

        public enum ElementType
        {
            MeterDailyAcc = 1
        }
        #endregion
    }
}
