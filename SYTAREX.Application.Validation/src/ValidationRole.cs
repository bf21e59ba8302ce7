using SYTAREX.Domain;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// A role is checked for a unique name and a valid access ID.
    /// </summary>
    public class ValidationRole : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var validationItem = (Role)Model;
            await CheckName(validationItem.Name, true);
            await CheckAccessID(validationItem.AccessId);
        }

        /// <summary>
        /// sets all the properties to monitor for changes in model
        /// </summary>
        public override void SetPropertiesToMonitor()
        {
        }
    }
}
