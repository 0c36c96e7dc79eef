/*
 * Resolves TableDefinition objects either by table name through the indexer, or by an
 * event-monitor or background-task level.
 */
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// Model for the TableConfiguration.xml file
    /// </summary>
    public interface ITableSetup
    {
        TableDefinition this[string table] { get; }

        TableDefinition GetTableDefinition(ISHEventMonitorLevel level);
        TableDefinition GetTableDefinition(ISHBackgroundTaskLevel level);
    }
}
