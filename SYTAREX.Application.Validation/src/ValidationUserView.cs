/*
 * Validates user views. ValidationUserView checks only the view's name. ValidationUserViews
 * registers no list keys but can still return an upper-cased Name value for a model when asked
 * with the "Name" key.
 */
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationUserViews : ValidationListBase<ValidationUserView>
    {
        #region Constructors
        public ValidationUserViews(System.ComponentModel.Composition.Hosting.CompositionContainer container, System.Collections.ObjectModel.ObservableCollection <Domain.View> userViewsList) : base(container, userViewsList) { }
        #endregion

        public override void GetListValidations()
        {
            return;
        }

        public override object GetValidationValueFromModel(Domain.IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var v = model as Domain.View;

            switch (listKey)
            {
                case "Name":
                    // The name is upper-cased so names that differ only in case give equal values;
                    // any key other than "Name" throws ArgumentOutOfRangeException.
                    return v.Name.ToUpper();
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }
    }

    public class ValidationUserView : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var lay = Model as Domain.View;
            // CheckName is called without the second argument that the other validators pass as
            // true.
            await CheckName(lay.Name);
        }

        public override void SetPropertiesToMonitor()
        {
            return;
        }
    }
}
