/*
 * Decides whether a fertilizer tank is below its minimum quantity, for both the domain entity and
 * its lookup data. It also declares the property names, column ids, status values and filter id
 * for tanks.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class FertTankBL
    {
        /// <summary>
        /// A tank without a positive MinQuantity is never reported low. Otherwise the test is
        /// strict: with MinQuantity 100, a CurrQuantity of 99 is low and 100 is not.
        /// </summary>
        public static bool IsLowLevel(SYTAREX.Domain.FertTank ft)
        {
            if (ft == null)
                return false;

            if (ft.MinQuantity <= 0)
                return false;

            return (ft.CurrQuantity < ft.MinQuantity);
        }

        /// <summary>
        /// Same rule, applied to lookup data.
        /// </summary>
        public static bool IsLowLevel(SYTAREX.Service.Interfaces.DataEntities.FertTankLookupData ft)
        {
            if (ft == null)
                return false;

            if (ft.MinQuantity <= 0)
                return false;

            return (ft.CurrQuantity < ft.MinQuantity);
        }

        #region Data Access

        public static List<string> RealtimeDatabaseProperties = new List<string> { "PendingRequest", "CurrQuantity" };

        public static string[] RuntimeProperties = { "PendingRequest", "CurrQuantity" };

        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            FieldUnitId = 4,
            Quantity = 5,
            MinQuantity = 6,
            Location = 7,
            LastFillDate = 8,
            FertTypeId = 9,
            FertPumpId = 10,
            FullId = 20,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }

        public enum Statuses
        {
            NoAlarm = 0,
            InAlarm = 1
        }

        public enum FilterId
        {
            LowLevel = 1
        }

        #endregion Data Access
    }
}
