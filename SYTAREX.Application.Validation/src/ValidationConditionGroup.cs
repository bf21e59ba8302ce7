/*
 * Validates condition groups the same way conditions are validated. ValidationConditionGroups
 * reads the group list from ConditionGroupSAL and stores upper-cased names and non-zero access
 * ids, keyed by group Id. ValidationConditionGroup checks a group's name and then asks the owning
 * list whether the name is unique. GetValidationValueFromModel must return values shaped like the
 * stored ones (upper-cased names) for comparisons to match.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationConditionGroups : ValidationListBase <ValidationConditionGroup>
    {
        #region Constructors
        public ValidationConditionGroups(System.ComponentModel.Composition.Hosting.CompositionContainer container, System.Collections.ObjectModel.ObservableCollection<Domain.ConditionGroup> conditionGroupsList): base(container, conditionGroupsList) { }
        #endregion //Constructors

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new string[] { "Name" });
            // Only these two keys are handled below; any other key throws
            // ArgumentOutOfRangeException.
            AddListValidation<int>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(Domain.IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var cg = model as Domain.ConditionGroup;

            switch (listKey)
            {
                case "Name":
                    // Upper-casing matches the stored names, so names that differ only in case
                    // compare equal.
                    return cg.Name.ToUpper();
                case "AccessId":
                    return cg.AccessId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public async override Task SetListValidationData()
        {
            ConditionGroupSAL conditionGroupSAL = new ConditionGroupSAL();
            var condGVList = await conditionGroupSAL.GetValidationList();

            Dictionary<int, object> dicNames = new Dictionary<int, object>();
            Dictionary<int, object> dicIDs = new Dictionary<int, object>();

            foreach (var condition in condGVList)
            {
                // Two groups with the same Id would make Dictionary.Add throw ArgumentException.
                dicNames.Add(condition.Id, condition.Name.ToUpper());
                // Groups with AccessId 0 are skipped here, so that value is never recorded as in
                // use.
                if (condition.AccessId != 0)
                {
                    dicIDs.Add(condition.Id, condition.AccessId);
                }
            }

            SetListValidationData("Name", dicNames);
            SetListValidationData("AccessId", dicIDs);
        }
    }
    public class ValidationConditionGroup : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var cg = Model as Domain.ConditionGroup;
            await CheckName(cg.Name, true);
            // With no owning list only CheckName runs.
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
