/*
 * Runs the delete-action plugins declared in the delete section of the configuration. A caller
 * first calls InitializePlugins with the engine context, which checks the stage and action,
 * filters the configuration by the product definition, loads and initializes the plugins, and
 * returns their working-set fields. The caller then calls RunPlugins once, then SubmitAddedTasks,
 * and finally Dispose. The context given at initialization is stored and reused by the later
 * calls.
 */
using System;
using System.Xml;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using System.ComponentModel.Composition;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public class DeletePluginEngine : BasePluginEngine
    {
        #region Private fields
        /// <summary>
        /// Stored by InitializePlugins and read by RunPlugins and SubmitAddedTasks.
        /// </summary>
        private IPluginEngineReadMetadataContext _engineContext;
        #endregion

        public DeletePluginEngine(XmlDocument pluginXmlConfiguration, IPluginFactory pluginFactory = null) : base(pluginXmlConfiguration, pluginFactory)
        {

        }

        public void InitializePlugins(IPluginEngineReadMetadataContext engineContext, out string workingSet)
        {
            InitializePluginsInternal(engineContext, out workingSet);
        }

        /// <summary>
        /// Before initialization, the stage check throws before the stored context is used.
        /// </summary>
        public void RunPlugins()
        {
            RunPlugins(_engineContext);
        }

        /// <summary>
        /// Has no stage check and depends on InitializePlugins having stored the context.
        /// </summary>
        public void SubmitAddedTasks()
        {
            _engineContext.SubmitAddedTasks();
        }

        // BasePluginEngine methods overrides
        protected override IPluginReleasableExport CreatePlugin(string name, string handler)
        {
            // The handler is the lookup key; a found export is wrapped so that disposing its
            // container releases it to the factory.
            var metadataPluginExport = this.PluginFactory.TryCreatePlugin<IDeleteMetadataPlugin>(handler);
            if (metadataPluginExport != null)
            {
                return new DeletePluginReleasableExport(this.PluginFactory, metadataPluginExport);
            }
            // Never returns null: a missing handler fails initialization instead of being skipped.
            throw new PluginInitializationFailureException($"Cannot initialize plugin {name}. The plugin implementation with handler {handler} implementing IDeleteMetadataPlugin was not found.");
        }

        protected override bool IsActionAllowed(CurrentAction currentAction)
        {
            // Only Delete is accepted; any other action throws from CheckCurrentAction.
            return currentAction.Equals(CurrentAction.Delete);
        }

        // functionality specific methods
        private void RunPlugins(IPluginEngineReadMetadataContext engineContext)
        {
            CheckRunStage();

            // Stage moves to Run before any plugin runs, so a run that fails part way cannot be
            // repeated.
            Stage = PluginExecutionStage.Run;

            // Metadata-specific context. Note that it does not expose the current document
            DeleteMetadataContext context = new DeleteMetadataContext(engineContext);

            // run metadata plugins
            foreach (PluginContainer clientPluginContainer in PluginContainers)
            {
                // Only containers holding an IDeleteMetadataPlugin are run; others are skipped.
                IDeleteMetadataPlugin metadataPlugin = clientPluginContainer.Plugin as IDeleteMetadataPlugin;
                if (metadataPlugin != null)
                {
                    RunPlugin(metadataPlugin, clientPluginContainer.PluginName, context);
                }
            }
        }
        private void InitializePluginsInternal(IPluginEngineReadMetadataContext engineContext, out string workingSet)
        {
            this._engineContext = engineContext ?? throw new RequiredParameterNotFoundException(nameof(engineContext));
            CheckInitialStage();
            CheckCurrentAction(engineContext.CurrentAction);

            // Set before filtering and loading, so a failure below still leaves the engine marked
            // initialized, and a retry throws.
            Stage = PluginExecutionStage.Initialized;

            // Conditional publishing: Filter configuration file
            ConditionFilter.EvaluateDocument(_engineContext.GetProductDefinition(), this.PluginXmlConfiguration, ConditionFilter.EvaluationMode.Default);

            // Verify Conditional Publishing filtering did not cause an empty or ambiguous execution. 
            ValidateFilteredConfiguration(Constants.DeleteSequenceSelectorXPath);

            // When no plugin elements remain, including when filtering removed them all, the
            // working set is empty and a later run does nothing.
            if (!LoadPlugins(PluginContainers, Constants.DeletePluginsSelectorXPath))
            {
                workingSet = String.Empty;
                return;
            }
            // NonShared policy is checked for every plugin before any is initialized.
            ValidatePlugins(PluginContainers);

            // initialize client plugins
            foreach (PluginContainer clientPluginContainer in PluginContainers)
            {
                try
                {
                    TimerToken initializingPluginTimer = LogService.TimerBegin("Initializing plugin '" + clientPluginContainer.PluginName + "'");
                    // Plugins are initialized in configuration order; the first exception stops
                    // the loop and is rethrown as an initialization failure, leaving later plugins
                    // uninitialized.
                    clientPluginContainer.Plugin.Initialize(clientPluginContainer.PluginConfiguration);
                    LogService.TimerEnd(initializingPluginTimer, "Finished initializing plugin '" + clientPluginContainer.PluginName + "'");
                }
                catch (Exception ex)
                {
                    throw new PluginInitializationFailureException(ex, ex.Message);
                }
            }

            // Holds the ishfield elements from all delete plugins' working sets, wrapped in one
            // ishfields root.
            workingSet = GetWorkingSet();
        }

        private string GetWorkingSet()
        {
            return GetWorkingSet(Constants.DeletePluginsWorkingSetFieldSelectorXPath);
        }

        /// <summary>
        /// Times one plugin's run; on failure the timer is not ended and the error is wrapped with
        /// the plugin name.
        /// </summary>
        private static void RunPlugin(IDeleteMetadataPlugin plugin, string pluginName, IDeleteMetadataContext context)
        {
            try
            {
                TimerToken runningPluginTimer = LogService.TimerBegin("Running plugin '" + pluginName + "'");
                plugin.Run(context);
                LogService.TimerEnd(runningPluginTimer, "Finished running plugin '" + pluginName + "'");
            }
            catch (Exception ex)
            {
                throw new ErrorRunningPluginException(ex, pluginName, ex.Message);
            }
        }
    }

    /// <summary>
    /// Ties a delete plugin instance to the factory that created it, so disposal releases that
    /// export.
    /// </summary>
    internal class DeletePluginReleasableExport : IPluginReleasableExport
    {
        private readonly IPluginFactory _pluginFactory;
        private readonly Lazy<IDeleteMetadataPlugin> _metadataPluginExport;

        private DeletePluginReleasableExport(IPluginFactory pluginFactory)
        {
            _pluginFactory = pluginFactory ?? throw new ArgumentNullException(nameof(pluginFactory));
        }

        public DeletePluginReleasableExport(IPluginFactory pluginFactory, Lazy<IDeleteMetadataPlugin> metadataPluginExport)
            : this(pluginFactory)
        {
            _metadataPluginExport = metadataPluginExport ?? throw new ArgumentNullException(nameof(metadataPluginExport));
            // Reading Value here creates the plugin immediately, not on first use.
            Plugin = metadataPluginExport.Value;
        }
        
        // DeletePluginReleasableExport class methods
        public void Dispose()
        {
            if (_metadataPluginExport != null)
            {
                _pluginFactory.Release(_metadataPluginExport);
            }
        }

        // DeletePluginReleasableExport class properties
        public IPlugin Plugin { get; }
    }
}
