/*
 * Plain data class describing one stored data connection. It holds settings for file sources (file
 * name, worksheet, delimiter, text qualifier, first-row titles) and SQL Server sources (integrated
 * flag, user, password, server, database). It also holds the table, view or SQL to read, and a dsn
 * value. Most value fields are nullable and may be unset.
 */
using System;

namespace ExcelDBTools
{
    public partial class dataConnections
    {
        public string action { get; set; }
        public string connectionType { get; set; }
        public string userid { get; set; }
        public Nullable<System.DateTime> dateAdded { get; set; }
        public string description { get; set; }
        public string fileName { get; set; }
        public Nullable<bool> doesFirstRowContainTitles { get; set; }
        public string worksheet { get; set; }
        public string delimiter { get; set; }
        public string textQualifier { get; set; }
        public Nullable<bool> sqlServerIntegrated { get; set; }
        public string sqlServerUserId { get; set; }
        public string password { get; set; }
        public string server { get; set; }
        public string dbname { get; set; }
        public string tableViewSql { get; set; }
        public string tableName { get; set; }
        public string viewName { get; set; }
        public string sql { get; set; }
        /// <summary>
        /// Left and right qualifiers are separate strings, so they can differ.
        /// </summary>
        public string tableQualifierLeft { get; set; }
        public string tableQualifierRight { get; set; }
        public string dsn { get; set; }
        public Nullable<bool> systemGenerated { get; set; }
        /// <summary>
        /// connectionId is the only non-nullable field here and defaults to 0.
        /// </summary>
        public int connectionId { get; set; }
        /// <summary>
        /// Stored as a nullable short, so values above 32767 cannot be held.
        /// </summary>
        public Nullable<short> timeout { get; set; }
    }
}
