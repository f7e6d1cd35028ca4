/*
 * Entity Framework context for a database-first model on the SQL Server Compact 4.0 provider, with
 * one DbSet per mapped table. Its mapping comes from the embedded DraleTra.csdl, .ssdl and .msl
 * resources. Callers either pass a provider connection string or rely on the named
 * DraleTraEntities entry in configuration.
 */
using System.Data.Entity;
using RalroRo;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace ExcelDBTools
{
    public class DraleTraEntities : DbContext
    {
        public DraleTraEntities(string connectionString)
            : this(connectionString, true)
        {
        }

        /// <summary>
        /// As above; contextOwnsConnection says whether the context owns and disposes the
        /// ObjectContext.
        /// </summary>
        public DraleTraEntities(string connectionString, bool contextOwnsConnection)
            : base(new System.Data.Entity.Core.Objects.ObjectContext(@"metadata=res://*/DraleTra.csdl|
                                   res://*/DraleTra.ssdl|
                                   res://*/DraleTra.msl;
                          provider=System.Data.SqlServerCe.4.0;"), contextOwnsConnection)
        {
            // The metadata string given to ObjectContext holds no provider connection string, so
            // the caller's string is set on the underlying connection after construction.
            base.Database.Connection.ConnectionString = connectionString;
        }

        public DraleTraEntities()
            : base("name=DraleTraEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here keeps the context from building its model by code-first conventions,
            // so the model must come from the mapped metadata.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<connectionTypes> connectionTypes { get; set; }
        public virtual DbSet<dataConnections> dataConnections { get; set; }
        public virtual DbSet<dataTypes> dataTypes { get; set; }
        public virtual DbSet<dbVersion> dbVersion { get; set; }
        public virtual DbSet<errorTbl> errorTbl { get; set; }
        public virtual DbSet<functionTypes> functionTypes { get; set; }
        public virtual DbSet<paramTypes> paramTypes { get; set; }
        public virtual DbSet<sqlDtl> sqlDtl { get; set; }
        public virtual DbSet<sqlHdr> sqlHdr { get; set; }
        public virtual DbSet<sqlTableNames> sqlTableNames { get; set; }
    }
}
