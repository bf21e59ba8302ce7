namespace SYTAREX.Domain.Database
{
    using System.Data.Entity;

    using System.Data.Entity.Infrastructure;

    /// <summary>
    /// Database context bound to the connection string named SYTAREXEntities.
    /// </summary>
    public class SYTAREXEntities : DbContext
    {
        public SYTAREXEntities(bool trackingChanges = false)
            : base("name=SYTAREXEntities")
        {
            // With lazy loading off, navigation properties stay empty unless the query loads them
            // explicitly, for example with Include.
            this.Configuration.LazyLoadingEnabled = false;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }

    }
}
