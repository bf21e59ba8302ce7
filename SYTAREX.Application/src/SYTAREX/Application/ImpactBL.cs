using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    /// <summary>
    /// Class ImpactBL.
    /// </summary>
    public class ImpactBL
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImpactBL"/> class.
        /// </summary>
        public ImpactBL()
        {
        }

        /// <summary>
        /// The rt properties
        /// </summary>
        public static List<String> RealtimeDatabaseProperties = new List<String>() { "Address", "LastSample", "LastUpdate", "Status" };

        /// <summary>
        /// Propriedades que devem ser sincronizadas durante o realtime
        /// </summary>
        public static String[] RuntimeProperties = new String[] { "LastSample", "LastUpdate", "Status" };

        /// <summary>
        /// Enum Columns
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// The none
            /// </summary>
            None = 0,
            /// <summary>
            /// The name
            /// </summary>
            Name = 1,
            /// <summary>
            /// The description
            /// </summary>
            Description = 2,
            /// <summary>
            /// The address
            /// </summary>
            Address = 4,
            /// <summary>
            /// The router identifier
            /// </summary>
            RouterId = 5,
            /// <summary>
            /// The last update
            /// </summary>
            LastUpdate = 9
        }
    }
}
