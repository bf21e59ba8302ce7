namespace SYTAREX.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class SYTAREXEntities1 : DbContext
    {
        /// <summary>
        /// Opens the database through the connection string named SYTAREXEntities1 in the
        /// application configuration.
        /// </summary>
        public SYTAREXEntities1()
            : base("name=SYTAREXEntities1")
        {
        }
    
        /// <summary>
        /// Throwing here means this context can only run from the model and mappings supplied by
        /// that connection string, never from code-first conventions.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    }
}
