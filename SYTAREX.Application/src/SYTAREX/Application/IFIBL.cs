/*
 * Declares an exception type with no message or data, and a holder of shared tables: a numbered
 * column enum and three string lists of property names. The lists are public static fields, so
 * every user reads and changes the same instances.
 */
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    internal class FaultException : Exception
    {
        /// <summary>
        /// Takes no arguments and passes none to the base, so the exception carries only the base
        /// type's default message.
        /// </summary>
        public FaultException()
        {
        }
    }

    public class IFIBL
    {
        /// <summary>
        /// Values after an explicit assignment count on from it, so SystemAddress=5 makes
        /// ScorpioSystemAddress 6 and Password 7; the numbers 4, 8 and 18 have no member.
        /// </summary>
        public enum Columns
        {
            None,
            Name,
            Description,
            AccessId,
            SystemAddress = 5,
            ScorpioSystemAddress,
            Password,
            CommPort = 9,
            BaudRate,
            DisplayStatus,
            IPCommActive,
            SerialCommActive,
            EditDriverData,
            DriverIniFile,
            MiniSessionRetries,
            MiniSessionTimeout,
            NetConfigFile = 19,
            IPGroup,
            SerialGroup,
            NetworkingGroup
        }

        public static List<string> RealtimeDatabaseProperties = new List<string>()
        {
            "Error",
            "ErrorDetail",
            "Status",
            "SerialCommActive",
            "IPCommActive"
        };

        public static List<string> OnlineInformProperties = new List<string>()
        {
            "ChannelInUsed",
            "ChannelsStatus",
            "LocalSiteId",
            "FieldUnitsInUploadOrDownloadChanges"
        };

        /// <summary>
        /// Holds all five realtime database names plus the online inform names except LocalSiteId,
        /// eight entries in all, written out as its own literal so a change to either list does not
        /// reach it.
        /// </summary>
        public static string[] RuntimeProperties = new[]
        {
            "Error",
            "ErrorDetail",
            "Status",
            "SerialCommActive",
            "IPCommActive",
            "ChannelInUsed",
            "ChannelsStatus",
            "FieldUnitsInUploadOrDownloadChanges"
        };
    }
}
