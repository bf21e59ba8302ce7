/*
 * Declares the column numbers for internal flags and three realtime property names; an instance
 * holds only the DummyFlag passed to its constructor.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Resources;
using System.Collections.Generic;
using System.ComponentModel;

namespace SYTAREX.Application
{
    public class InternalFlagBL
    {
        #region Columns
        /// <summary>
        /// Enumerator of all columns.
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// Column values jump from 5 to 20 and from 22 to 35, so they do not form a dense
            /// range.
            /// </summary>
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            IsBurst = 4,
            RecordHistory = 5,
            FullId = 20,
            Status = 21,
            LastSample = 22,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
        }
        #endregion        
        private DummyFlag dummyFlag;

        public InternalFlagBL(DummyFlag dummyFlag)
        {
            this.dummyFlag = dummyFlag;
        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "Status", "LastUpdate", "LastSample" };
    }
}
