/*
 * Validates a list of projects. GetListValidations registers no keys. GetValidationValueFromModel
 * still answers the Name and AccessId keys, throwing for any other key.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
namespace SYTAREX.Application.Validation
{
    public class ValidationProjects : ValidationListBase<ValidationProject>
    {
        public ValidationProjects(ObservableCollection<SYTAREX.Domain.Project> projsList)
			: base(projsList)
		{ }
		public override void GetListValidations()
        {
		}
        public override object GetValidationValueFromModel(SYTAREX.Domain.IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var proj = model as SYTAREX.Domain.Project;
            switch (listKey)
            {
                case "Name":
                    {
                        // Trim runs before ToUpper, so " Farm " becomes "FARM".
                        return proj.Name.Trim().ToUpper();
                    }
                case "AccessId":
                    {
                        // Every project reports access ID 0, so projects never differ on this key.
                        return 0;
                    }
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }
    }
}
