/*
 * Validates a GIS parameter: a null or non-GISParam model gives no errors, an unset Zoom is
 * accepted, and a set Zoom must lie in 0 to 21 inclusive.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationGISs : ValidationListBase<ValidationGIS>
    {
        #region Constructors
        public ValidationGISs(System.ComponentModel.Composition.Hosting.CompositionContainer container, ObservableCollection<Domain.GISParam> gissList) : base(container, gissList) { }
        #endregion //Constructors

        /// <summary>
        /// No list-level validations are registered for GIS parameters.
        /// </summary>
        public override void GetListValidations()
        {
            return;
        }
       }
    public class ValidationGIS : ValidationBase
    {
        public override async Task CheckValidity()
        {

            var gis = Model as Domain.GISParam;
            if (gis == null)
            {
                return;
            }
            if (gis.Zoom != null)
            {
                // Example: Zoom 21 passes, while 22 and -1 each get a range error.
                if (gis.Zoom < 0 || gis.Zoom > 21)
                {
                    SetErrorValidation("Zoom", string.Format(Resources.SytarexDictionary.Messages_ErrorRange, 0, 21));
                }
            }
        }


        public override void SetPropertiesToMonitor()
        {
            return;
        }
    }
}
