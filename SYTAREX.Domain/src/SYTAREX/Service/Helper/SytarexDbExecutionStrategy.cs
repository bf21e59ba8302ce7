using System.Linq;
using System.Data.SqlClient;
using System.Data.Entity.Infrastructure;

namespace SYTAREX.Service.Helper
{
    /// <summary>
    /// Entity Framework execution strategy that retries SQL work only on deadlock and timeout
    /// errors; every other exception fails at once.
    /// </summary>
    public class SytarexDbExecutionStrategy : DbExecutionStrategy
    {
        public SytarexDbExecutionStrategy() : base()
        { }

        public SytarexDbExecutionStrategy(int maxRetryCount, System.TimeSpan maxDelay) :
            base(maxRetryCount, maxDelay)
        { }

        /// <summary>
        /// Retry strategy for SQL errors. Catches deadlocks and timeout errors.
        /// </summary>
        /// <param name="ex">SQL exception</param>
        /// <returns>Value indicating whether to retry on the exception</returns>
        protected override bool ShouldRetryOn(System.Exception ex)
        {
            bool retry = false;
            if (ex is SqlException sqlException)
            {
                // 1205 is the SQL Server deadlock victim error; -2 is the client-side timeout
                // number SqlClient reports.
                int[] errorsToRetry = new int[] { 1205, -2 };
                // Retries if any error in the collection matches, not only the first one.
                if (sqlException.Errors.Cast<SqlError>().Any(x => errorsToRetry.Contains(x.Number)))
                {
                    retry = true;
                }
            }

            // Timeouts raised outside SqlClient as TimeoutException are retried too.
            if (ex is System.TimeoutException)
                retry = true;

            return retry;
        }
    }

}
