using System.Data.Entity;
using System.Data.Entity.Migrations;

namespace SYTAREX.Domain.Migrations
{
    /// <summary>
    /// Migrations settings for SytarexContext.
    /// </summary>
    internal sealed class Configuration : DbMigrationsConfiguration<SytarexContext>
    {
        public Configuration()
        {
            // Schema changes in the mapping classes are applied without explicit migration files,
            // and with the next line a column can be dropped together with its data.
            AutomaticMigrationsEnabled = true;
            // Enable "Migration Data Loss" when there is column which has data and it is deleted 
            AutomaticMigrationDataLossAllowed = true;
        }

        /// <summary>
        /// Nothing is seeded; tables start empty after a migration.
        /// </summary>
        protected override void Seed(SytarexContext context)
        {
        }
    }
}
