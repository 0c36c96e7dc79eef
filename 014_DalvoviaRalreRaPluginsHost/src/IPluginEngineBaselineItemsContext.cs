/*
 * Exposes baseline items to insert, update and delete, plus a flag that WritePluginEngine checks
 * before using them.
 */
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public interface IPluginEngineBaselineItemsContext
    {
        bool HasBaselineItems { get; }

        IBaselineItems ToBeInserted { get; }

        IBaselineItems ToBeUpdated { get; }

        IBaselineItems ToBeDeleted { get; }
    }
}
