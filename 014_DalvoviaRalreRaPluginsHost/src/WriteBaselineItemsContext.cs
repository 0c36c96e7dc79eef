/*
 * Adds the engine's baseline item sets to be inserted, updated and deleted on top of the field
 * access of the write metadata context, so one object gives a plugin both.
 */
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Plugins.Host
{
    /// <summary>
    /// Context for baseline items plugins; the baseline items are read from the engine baseline
    /// items context.
    /// </summary>
    public class WriteBaselineItemsContext : WriteMetadataContext, IWriteBaselineItemsContext
    {
        private readonly IPluginEngineBaselineItemsContext _pluginEngineBaselineItemsContext;

        public WriteBaselineItemsContext(IPluginEngineWriteMetadataContext pluginEngineContext, IPluginEngineBaselineItemsContext pluginEngineBaselineItemsContext)
            : base(pluginEngineContext)
        {
            // The base constructor runs first, so a null engine write context fails before this
            // check on the baseline context.
            _pluginEngineBaselineItemsContext = pluginEngineBaselineItemsContext ?? throw new RequiredParameterNotFoundException(nameof(pluginEngineBaselineItemsContext));
        }

        /// <summary>
        /// Each property reads the engine context on every access and caches nothing.
        /// </summary>
        public bool HasBaselineItems => _pluginEngineBaselineItemsContext.HasBaselineItems;

        public IBaselineItems ToBeInserted => _pluginEngineBaselineItemsContext.ToBeInserted;

        public IBaselineItems ToBeUpdated => _pluginEngineBaselineItemsContext.ToBeUpdated;

        public IBaselineItems ToBeDeleted => _pluginEngineBaselineItemsContext.ToBeDeleted;
    }
}
