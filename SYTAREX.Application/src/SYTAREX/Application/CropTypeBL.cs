/*
 * Holds the identifiers the crop type screens work with: column numbers, filter numbers, preview
 * property choices and two user authority levels. It also turns an authority level into localized
 * text and keeps two collections of the same four property names. Every member is static or an
 * enum, so nothing here holds instance state.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application
{
    public class CropTypeBL
    {
        /// <summary>
        /// Enumerator of all columns.
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// Numbering is explicit and has gaps (4, 9, 10, 18 and 19 are not used), so the values
            /// do not follow declaration position, and an int cast to Columns can land on a value
            /// with no member.
            /// </summary>
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            FormattedCurrentFactor = 5,
            FormattedLastTimeFactorChanged = 6,
            KcText = 7,
            DepthText = 8,

            CropTypeUsersList = 11,
            CropTypeStations = 12,
            CropTypeStations_Name = 13,
            CropTypeStations_Description = 14,
            MinimumFactor = 15,
            MaximumFactor = 16,
            CurrentUserFactor = 17,

            CropTypeKc = 20,
            CropTypeDepth = 21,
            CropTypeUserFactors = 22
        }

        /// <summary>
        /// Enumerator of all available filters.
        /// </summary>
        public enum FilterId
        {
            Over100 = 1,
            Less100 = 2,
            Exactly100 = 3,
        }



        /// <summary>
        /// Enumerator of property preview values.
        /// </summary>
        public enum Properties
        {
            Flow = 0,
            Accumulation = 1
        }

        public enum UserAuthority
        {
            View = 0,
            Operate = 1
        }

        /// <summary>
        /// Only Operate gives the operate text; View and any other value, such as an int cast to
        /// UserAuthority that matches no member, fall through to the view-only text.
        /// </summary>
        public static string GetUserAuthorization(UserAuthority authority)
        {
            switch (authority)
            {
                case UserAuthority.Operate:
                    return SytarexDictionary.Operate;
                case UserAuthority.View:
                default:
                    return SytarexDictionary.ViewOnly;
            }
        }

        
        /// <summary>
        /// The list and the array below carry the same four names in the same order.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "Factor", "LastUpdate", "UpdateByUserId", "UpdatedByUserName" };
        public static string[] RuntimeProperties = new string[] { "Factor", "LastUpdate", "UpdateByUserId", "UpdatedByUserName" };
    }
}
