/*
 * Validates one fertilizer farm by running the base name and access id checks, then checking its
 * GIS latitude, longitude and zoom.
 */
using SYTAREX.Domain;
using System.Threading.Tasks;
using IccDict = SYTAREX.Resources.IccDictionary;
namespace SYTAREX.Application.Validation
{
    public class ValidationFertFarm : ValidationBase
    {

        #region Constructor

        public ValidationFertFarm()
        {
        }

        #endregion

        public override async Task CheckValidity()
        {
            // Model is cast with as, so a non-FertFarm model gives null and the name access
            // throws.
            FertFarm entity = Model as FertFarm;

            await CheckName(entity.Name, true);
            await CheckAccessID(entity.AccessId);

            ValidateGISData(entity.Latitude, entity.Longitude, entity.Zoom);
        }
    }

}
