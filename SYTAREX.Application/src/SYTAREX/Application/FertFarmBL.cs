/*
 * Defines the column and filter numbers for the fert farm screens and the property names kept in a
 * realtime list and a runtime array.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace SYTAREX.Application
{
    public class FertFarmBL
    {
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            InternalNumber = 4,
            FullId = 10,
            Status = 11,
            UseByMainLines = 31,
            UseByFertPumps = 32,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }

        public enum FilterId
        {
            InUse = 1,
            Free = 2
        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "PendingRequest" };
        /// <summary>
        /// The array repeats PendingRequest from the list above and adds Fertilize and
        /// FertPumpsAlarms, so the two sets differ.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "PendingRequest", "Fertilize", "FertPumpsAlarms" };
    }
}
