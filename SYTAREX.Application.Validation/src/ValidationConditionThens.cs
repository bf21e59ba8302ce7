/*
 * Holds the collection of "then" actions of a condition. Adding or removing an action first
 * changes the shared modelList and then awaits CheckModules, so validation reflects the new
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationConditionThens : ValidationListBase<ValidationConditionThen>
    {
        #region Constructors
        public ValidationConditionThens(System.ComponentModel.Composition.Hosting.CompositionContainer container, ObservableCollection<Domain.ConditionThen> conditionThensList) : base(container, conditionThensList) { }
        #endregion //Constructors

        #region Public methods
        public async Task AddModel(Domain.ConditionThen conditionThen)
        {
            modelList.Add(conditionThen);
            await CheckModules();
        }
        public async Task RemoveModel(Domain.ConditionThen conditionThen)
        {
            // Removing an action that is not in the collection leaves it unchanged, but
            // CheckModules still runs.
            modelList.Remove(conditionThen);
            await CheckModules();
        }
        #endregion //Public methods
    }
}
