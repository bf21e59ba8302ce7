/*
 * Gives ScheduledTask entities their initial state. The instance SetDefault, used by
 * CreateScheduledTask, awaits the validation list for the next unused auto name. The static
 * SetDefault sets the same fields without a list and leaves Name empty, so it works where no
 * validation list or factory instance exists. Both stamp Created with the current UTC time and
 * assign the task to the current user.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ScheduledTaskFactory
    {
        #region Properties

        public DefaultsId DefaultId
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods (3)

        public async Task<ScheduledTask> CreateScheduledTask(ValidationScheduledTasks validationList)
        {
            var retVal = new ScheduledTask();

            await this.SetDefault(retVal, validationList);

            return retVal;
        }

        public  async Task SetDefault(ScheduledTask scheduledTask, ValidationScheduledTasks validationList)
        {

            // The name is the only awaited step, so all other fields are written after the lookup
            // completes.
            scheduledTask.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.ScheduledTaskAutoNameStart);
            scheduledTask.Description = string.Empty;
            scheduledTask.Enabled = true;
            scheduledTask.Action = string.Empty;
            scheduledTask.AutoAction = false;
            scheduledTask.EntityId = 0;
            scheduledTask.EntityType = 0;
            scheduledTask.Schedule = string.Empty;
            scheduledTask.Created = DateTime.UtcNow;
            scheduledTask.LastRunTime = null;
            scheduledTask.NextRunTime = null;
            scheduledTask.Schedule = string.Empty;
            scheduledTask.Status = 0;
            // UserBL.CurrentUserId is read at the moment of the call, so the task belongs to
            // whoever is current when the defaults are applied.
            scheduledTask.UserId = UserBL.CurrentUserId;
        }

        public static void SetDefault(ScheduledTask scheduledTask)
        {
            
                // Static counterpart of the async SetDefault: it sets the same values, but Name is
                // the empty string rather than a generated one.
                scheduledTask.Name = string.Empty;
            scheduledTask.Description = string.Empty;
            scheduledTask.Enabled = true;
            scheduledTask.Action = string.Empty;
            scheduledTask.AutoAction = false;
            scheduledTask.EntityId = 0;
            scheduledTask.EntityType = 0;
            scheduledTask.Schedule = string.Empty;
            scheduledTask.Created = DateTime.UtcNow;
            scheduledTask.LastRunTime = null;
            scheduledTask.NextRunTime = null;
            scheduledTask.Schedule = string.Empty;
            scheduledTask.Status = 0;
            scheduledTask.UserId = UserBL.CurrentUserId;
        }

        #endregion Methods
    }
}
