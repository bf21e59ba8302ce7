/*
 * Validates a DummyFlag by running the base class name check, then the access-id check, then the
 * location check. Each asynchronous check is awaited before the next one starts.
 */
namespace SYTAREX.Application.Validation
{
    using SYTAREX.Application;
    using SYTAREX.Application.IODef;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.Resources;
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.Threading.Tasks;

    public class ValidationDummyFlag : ValidationBase
    {
        public enum ValidationProperty
        {
            Name,
            AccessId,
            Latitude,
            Longitude,
            Zoom
        }

        public override async Task CheckValidity()
        {
            // Model must hold a DummyFlag. Any other type makes the cast yield null, and reading
            // Name on the next line then throws a NullReferenceException.
            var flag = Model as DummyFlag;
            // If Id = 0, check name validity and format
            await CheckName(flag.Name, true);
            await CheckAccessID(flag.AccessId);
            ValidateGISData(flag.Latitude, flag.Longitude,flag.Zoom);
        }
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            Enum.TryParse(property, out prop);
            return string.Empty;
        }
    }
}
