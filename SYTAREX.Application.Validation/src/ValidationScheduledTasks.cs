/*
 * Checks scheduled tasks for duplicate names. GetListValidations registers a single "Name" check,
 * SetListValidationData loads the stored task names keyed by record id, and
 * GetValidationValueFromModel returns the name of the task being checked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// List validation for scheduled tasks
    /// </summary>
    public class ValidationScheduledTasks : ValidationListBase<ValidationScheduledTask>
    {
        public ValidationScheduledTasks(ObservableCollection<ScheduledTask> ScheduledTaskList)
            : base(ScheduledTaskList)
        { }
     
        public override void GetListValidations()
        {
            // The "Name" key must match the key used in GetValidationValueFromModel and
            // SetListValidationData.
            AddListValidation<string>("Name", new string[] { "Name" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var app = model as ScheduledTask;

            if (listKey == "Name")
            {
                return app.Name;
            }

            // "Name" is the only key registered, so any other key throws.
            throw new ArgumentOutOfRangeException("listKey");
        }

        /// <summary>
        /// Dictionary.Add throws if the loaded list repeats an id, and a stored task with a null
        /// name also throws.
        /// </summary>
        public override async Task SetListValidationData()
        {
            //load the data
            var dataList = await new ScheduledTaskSAL().GetValidationList();

            //dictionaries for data
            var nameValues = new Dictionary<int, object>();

            //fill dates
            foreach (NameAccessValidationList dl in dataList)
            {
                // Upper-cased and trimmed so duplicate names match regardless of case and
                // surrounding spaces.
                nameValues.Add(dl.Id, dl.Name.ToUpper().Trim());
            }

            //assign the dictionaries
            SetListValidationData("Name", nameValues);
        }
    }
}
