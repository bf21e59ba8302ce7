/*
 * Builds reference data and validates condition records. ValidationConditions loads upper-cased
 * names and non-zero access ids from ConditionSAL, keyed by record Id, and returns the matching
 * value from a model for each key. ValidationCondition checks one condition's name and asks the
 * list whether that name is unique. The keys registered in GetListValidations, the cases in
 * GetValidationValueFromModel and the keys given to SetListValidationData must stay the same.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationConditions : ValidationListBase<ValidationCondition>
    {
        #region Constructors
        public ValidationConditions(System.ComponentModel.Composition.Hosting.CompositionContainer container, System.Collections.ObjectModel.ObservableCollection<Domain.Condition> conditionsList) : base(container, conditionsList) { }
        #endregion //Constructors

        public override void GetListValidations()
        {
            // "Name" and "AccessId" are the only keys handled; any other key reaching
            // GetValidationValueFromModel throws ArgumentOutOfRangeException.
            AddListValidation<string>("Name", new string[] { "Name" });
            AddListValidation<int>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(Domain.IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var condition = model as Domain.Condition;

            switch (listKey)
            {
                case "Name":
                    // The value is upper-cased like the reference names, so "Pump A" and "PUMP A"
                    // give the same value.
                    return condition.Name.ToUpper();
                case "AccessId":
                    return condition.AccessId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public async override Task SetListValidationData()
        {
            ConditionSAL conditionSAL = new ConditionSAL();
            var condVList = await conditionSAL.GetValidationList();

            Dictionary<int, object> dicNames = new Dictionary<int, object>();
            Dictionary<int, object> dicIDs = new Dictionary<int, object>();
            
            foreach (var condition in condVList)
            {
                // Dictionary.Add throws ArgumentException if the service returns two records with
                // the same Id.
                dicNames.Add(condition.Id, condition.Name.ToUpper());
                // An AccessId of 0 is left out of the reference data, so zero never counts as
                // taken.
                if (condition.AccessId != 0)
                {
                    dicIDs.Add(condition.Id, condition.AccessId);
                }
            }

            SetListValidationData("Name", dicNames);
            SetListValidationData("AccessId", dicIDs);
        }
    }
    public class ValidationCondition : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var condition = Model as Domain.Condition;
            await CheckName(condition.Name, true);
            // Uniqueness is asked only when the validator belongs to a list; otherwise only the
            // name check runs.
            if (ValidationList != null)
            {
                await ValidationList.IsUnique(Model, "Name");
            }
        }

        public override void SetPropertiesToMonitor()
        {
            return;
        }
    }
}
