// Replacement for SQL Server Compact 4.0 (System.Data.SqlServerCe), which is not served: the
// settings database is a SQLite file. The work is Mono.Data.Sqlite's (Mono's own assembly over the
// system libsqlite3), behind a thin connection, command and transaction that take the file from
// the connection string themselves (Mono's parser splits a path at a comma, as in
// "Seltevan,LLC"). Entity Framework's provider manifest and SQL generation come from
// System.Data.SQLite.EF6, whose commands are handed on as these commands.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() { return new SqlCeConnection(); }
        public override DbCommand CreateCommand() { return new SqlCeCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new SqliteConnectionStringBuilder(); }
    }

    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private static readonly DbProviderServices sqlite = (DbProviderServices)typeof(System.Data.SQLite.EF6.SQLiteProviderFactory).Assembly
            .GetType("System.Data.SQLite.EF6.SQLiteProviderServices")
            .GetField("Instance", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// A fixed token, the SQLite manifest's date-format token, for every connection, unlike SQL
        /// Server Compact's provider.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) { return "ISO8601"; }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return sqlite.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new SqlCeCommandDefinition(sqlite.CreateCommandDefinition(providerManifest, commandTree).CreateCommand());
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // Only checks that the file exists; the store items are not looked at.
            return File.Exists(((SqlCeConnection)connection).DataSource);
        }

        private sealed class SqlCeCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommand prototype;

            public SqlCeCommandDefinition(DbCommand prototype) { this.prototype = prototype; }

            /// <summary>The SQLite command's text and parameters on a Mono.Data.Sqlite command.</summary>
            public override DbCommand CreateCommand()
            {
                // last_rows_affected() in the generated SQL is swapped for SQLite's built-in
                // changes(), the number of rows changed by the last statement.
                var command = new SqlCeCommand { CommandText = prototype.CommandText.Replace("last_rows_affected()", "changes()") };
                command.CommandType = prototype.CommandType;
                foreach (DbParameter p in prototype.Parameters)
                {
                    // Only the name, type, direction and value are copied; the size, precision and
                    // scale of the generated parameters are dropped.
                    command.Parameters.Add(new SqliteParameter(p.ParameterName, p.DbType) { Direction = p.Direction, Value = p.Value });
                }
                return command;
            }
        }
    }

    public sealed class SqlCeConnection : DbConnection
    {
        private string connectionString = "";
        private string dataSource = "";
        internal readonly SqliteConnection sqlite = new SqliteConnection();

        public SqlCeConnection() { sqlite.StateChange += (sender, e) => OnStateChange(e); }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        /// <summary>"Data Source" names the file; the other keys of SQL Server Compact are ignored.</summary>
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                object file;
                new DbConnectionStringBuilder { ConnectionString = connectionString }.TryGetValue("Data Source", out file);
                // Without a Data Source key the file is "", because Convert.ToString gives that
                // for null.
                dataSource = Convert.ToString(file);
            }
        }

        public override string DataSource { get { return dataSource; } }
        /// <summary>
        /// Always "main", SQLite's name for the opened file.
        /// </summary>
        public override string Database { get { return "main"; } }
        public override string ServerVersion { get { return sqlite.ServerVersion; } }
        public override ConnectionState State { get { return sqlite.State; } }
        protected override DbProviderFactory DbProviderFactory { get { return SqlCeProviderFactory.Instance; } }

        /// <summary>
        /// A folder whose name holds a comma is reached through a symbolic link in the temporary
        /// folder, since Mono.Data.Sqlite cannot take such a path.
        /// </summary>
        public override void Open()
        {
            string file = dataSource;
            if (file.Contains(","))
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(file));
                // The link is named from the folder's hash code and the user name, and it is made
                // only when no folder or link by that name exists; an existing one is reused as it
                // stands.
                string link = Path.Combine(Path.GetTempPath(), "sqlce-" + ((uint)folder.GetHashCode()).ToString() + "-" + Environment.UserName);
                if (!Directory.Exists(link)) { symlink(folder, link); }
                file = Path.Combine(link, Path.GetFileName(file));
            }
            sqlite.ConnectionString = "Data Source=" + file;
            sqlite.Open();
        }

        public override void Close() { sqlite.Close(); }
        public override void ChangeDatabase(string databaseName) { sqlite.ChangeDatabase(databaseName); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return new SqlCeTransaction(this, sqlite.BeginTransaction(isolationLevel)); }
        protected override DbCommand CreateDbCommand() { return new SqlCeCommand { Connection = this }; }
        protected override void Dispose(bool disposing) { if (disposing) { sqlite.Dispose(); } base.Dispose(disposing); }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection connection;
        internal readonly SqliteTransaction sqlite;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction sqlite) { this.connection = connection; this.sqlite = sqlite; }

        public override IsolationLevel IsolationLevel { get { return sqlite.IsolationLevel; } }
        protected override DbConnection DbConnection { get { return connection; } }
        public override void Commit() { sqlite.Commit(); }
        public override void Rollback() { sqlite.Rollback(); }
        protected override void Dispose(bool disposing) { if (disposing) { sqlite.Dispose(); } base.Dispose(disposing); }
    }

    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand sqlite = new SqliteCommand();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public override string CommandText { get { return sqlite.CommandText; } set { sqlite.CommandText = value; } }
        public override int CommandTimeout { get { return sqlite.CommandTimeout; } set { sqlite.CommandTimeout = value; } }
        public override CommandType CommandType { get { return sqlite.CommandType; } set { sqlite.CommandType = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return sqlite.UpdatedRowSource; } set { sqlite.UpdatedRowSource = value; } }
        public override bool DesignTimeVisible { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return sqlite.Parameters; } }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SqlCeConnection)value; sqlite.Connection = connection == null ? null : connection.sqlite; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = (SqlCeTransaction)value; sqlite.Transaction = transaction == null ? null : transaction.sqlite; }
        }

        public override void Cancel() { sqlite.Cancel(); }
        public override void Prepare() { sqlite.Prepare(); }
        protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return sqlite.ExecuteReader(behavior); }
        public override int ExecuteNonQuery() { return sqlite.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return sqlite.ExecuteScalar(); }
    }
}
