using System;
using Dalvovia.RalreRa.Configuration.Database;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// Database settings shared by every command built for the configured database type.
    /// </summary>
    public interface IDatabaseConfiguration
    {
        BaseDatabaseType BaseDatabaseType { get; } 
        TimeSpan CommandTimeOut { get; }
        string SchemaName { get; }
        /// <summary>
        /// Number of rows sent together in one update batch.
        /// </summary>
        int UpdateBatchSize { get; }
        /// <summary>
        /// E.g. Oracle MERGE statement cannot use a synonym defined on a table,
        /// so we now require a schema qualified table name instead of a synonym like "[TABLENAME]" 
        /// haven't found a clean way to extend syntax for this sql dialect topic, 
        /// so I accept a string which i replace with ]
        /// Example usage: INSERT INTO [MYSCHEMA].[LOGO] (HEADER, MOTTO, PICTURE) VALUES ('Example', 'Sample motto', EMPTY_BLOB()) 
        /// </summary>
        string EscapeSyntax { get; } 
        /// <summary>
        /// Gives the connection string in a normalized form.
        /// </summary>
        string GetNormalizedConnectionString();
        /// <summary>
        /// Builds a database command from these settings.
        /// </summary>
        DatabaseCommand GenerateDatabaseCommand();
        /// <summary>
        /// The collate fragment added to queries so string comparisons follow the database's
        /// collation rules.
        /// </summary>
        string CollateSyntax { get; }
        /// <summary>
        /// https://dba.stackexchange.com/questions/223131/atomicity-in-locking-strategy
        /// </summary>
        TimeSpan LockTimeOut { get; set; }
    }
}
