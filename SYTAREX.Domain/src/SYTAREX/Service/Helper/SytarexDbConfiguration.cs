/*
 * Registers a SqlClient execution-strategy factory that EF calls each time it needs a strategy: it
 * returns the retrying SytarexDbExecutionStrategy normally, or the non-retrying
 * DefaultExecutionStrategy while SuspendExecutionStrategy is true.
 */
using System.Runtime.Remoting.Messaging;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;

namespace SYTAREX.Service.Helper
{
    public class SytarexDbConfiguration : DbConfiguration
    {
        public SytarexDbConfiguration()
        {
            SetExecutionStrategy("System.Data.SqlClient", () =>
            {
                return SuspendExecutionStrategy
                    ? (IDbExecutionStrategy)new DefaultExecutionStrategy()
                    : new SytarexDbExecutionStrategy();
            });
        }

        /// <summary>
        /// Returns or sets a value to suspend retries.
        /// </summary>
        /// <value>
        /// Value to suspend retries.
        /// </value>
        public static bool SuspendExecutionStrategy
        {
            // The flag is kept in the logical call context, so it follows the current flow, async
            // continuations included; if it was never set, it reads as false.
            get => CallContext.LogicalGetData("SuspendExecutionStrategy") as bool? ?? false;
            set => CallContext.LogicalSetData("SuspendExecutionStrategy", value);
        }
    }
}
