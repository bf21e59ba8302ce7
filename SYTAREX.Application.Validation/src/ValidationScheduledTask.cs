/*
 * Checks a scheduled task's name, but only when the task is enabled and not automatic. Any other
 * task passes with no checks at all.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;

namespace SYTAREX.Application.Validation
{
    public class ValidationScheduledTask : ValidationBase
    {
        #region Public Methods

        public async override Task CheckValidity()
        {
            var mList = ValidationList as ValidationScheduledTasks;
            ScheduledTask task = Model as ScheduledTask;

            if (task.AutoAction)
                return;
                
            if (!task.Enabled)
                return;

            await CheckName(task.Name, true);

        }

        #endregion

    }
}
