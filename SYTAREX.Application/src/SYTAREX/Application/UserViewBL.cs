using SYTAREX.Resources;
using SYTAREX.Domain;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    /// <summary>
    /// Provides a set of Business Logic rules associated with UserView
    /// </summary>
    public class UserViewBL
    {        
        /// <summary>
        /// This is an empty list of runtime property names.
        /// </summary>
        public static string[] RuntimeProperties = new string[0];
    }
}
