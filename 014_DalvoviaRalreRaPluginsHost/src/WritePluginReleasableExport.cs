/*
 * Ties a created write plugin to the factory export it came from, so that disposing the wrapper
 * releases that export. Each public constructor takes one of three Lazy export types, reads its
 * Value at once to fill Plugin, and keeps the export in the matching field. Dispose then releases
 * whichever export is set through the stored factory.
 */
using System;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    class WritePluginReleasableExport : IPluginReleasableExport
    {
        private readonly IPluginFactory _pluginFactory;
        /// <summary>
        /// Each public constructor sets exactly one of these three fields; the other two stay null.
        /// </summary>
        private readonly Lazy<IWriteMetadataPlugin> _metadataPluginExport;
        private readonly Lazy<IWriteMetadataAndBlobPlugin> _metadataAndBlobPluginExport;
        private readonly Lazy<IWriteBaselineItemsPlugin> _metadataAndBaselineItemsPluginExport;

        /// <summary>
        /// Every public constructor chains here, so a null factory throws ArgumentNullException
        /// before the export argument is checked.
        /// </summary>
        private WritePluginReleasableExport(IPluginFactory pluginFactory)
        {
            _pluginFactory = pluginFactory ?? throw new ArgumentNullException(nameof(pluginFactory));
        }

        public WritePluginReleasableExport(IPluginFactory pluginFactory, Lazy<IWriteMetadataPlugin> metadataPluginExport) : this(pluginFactory)
        {
            _metadataPluginExport = metadataPluginExport ?? throw new ArgumentNullException(nameof(metadataPluginExport));
            // Reading Value inside the constructor creates the plugin instance when the wrapper is
            // built, not when Plugin is first read.
            Plugin = metadataPluginExport.Value;
        }

        public WritePluginReleasableExport(IPluginFactory pluginFactory, Lazy<IWriteMetadataAndBlobPlugin> metadataAndBlobPluginExport) : this(pluginFactory)
        {
            _metadataAndBlobPluginExport = metadataAndBlobPluginExport ?? throw new ArgumentNullException(nameof(metadataAndBlobPluginExport));
            Plugin = metadataAndBlobPluginExport.Value;
        }

        public WritePluginReleasableExport(IPluginFactory pluginFactory, Lazy<IWriteBaselineItemsPlugin> metadataAndBaselineItemsPluginExport) : this(pluginFactory)
        {
            _metadataAndBaselineItemsPluginExport = metadataAndBaselineItemsPluginExport ?? throw new ArgumentNullException(nameof(metadataAndBaselineItemsPluginExport));
            Plugin = metadataAndBaselineItemsPluginExport.Value;
        }

        public IPlugin Plugin { get; }
        
        /// <summary>
        /// Releases only the non-null export, through the factory given at construction.
        /// </summary>
        public void Dispose()
        {
            if (_metadataPluginExport != null)
            {
                _pluginFactory.Release(_metadataPluginExport);
            }
            if (_metadataAndBlobPluginExport != null)
            {
                _pluginFactory.Release(_metadataAndBlobPluginExport);
            }
            if (_metadataAndBaselineItemsPluginExport != null)
            {
                _pluginFactory.Release(_metadataAndBaselineItemsPluginExport);
            }
        }
    }
}
