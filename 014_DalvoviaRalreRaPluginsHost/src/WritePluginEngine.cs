/*
 * Runs the write plugins named in an XML configuration against an object being saved, in one of
 * three modes: metadata only, metadata with a BLOB, or metadata with baseline items. A caller
 * first calls one InitializePlugins overload, which stores the optional blob or baseline-items
 * context, evaluates conditions on the configuration, loads and initializes the plugins, and
 * returns the working set. The caller then calls RunPlugins, which picks the mode from whichever
 * context was stored. CreatePlugin branches on those same stored contexts to decide which plugin
 * interface to request from the factory, and every run path rethrows plugin failures as
 * ErrorRunningPluginException.
 */
using System;
using System.Xml;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public class WritePluginEngine : BasePluginEngine
    {
        /// <summary>
        /// Assigned by every InitializePlugins overload and read by RunPlugins and
        /// SubmitAddedTasks; null until the first initialization.
        /// </summary>
        private IPluginEngineWriteMetadataContext _engineContext;
        /// <summary>
        /// Set only by the blob overload; when non-null, RunPlugins takes the blob path ahead of
        /// the baseline-items path, even if the baseline-items field is also set.
        /// </summary>
        private IPluginEngineBlobContext _engineBlobContext;
        /// <summary>
        /// Set only by the baseline-items overload; RunPlugins consults it only when the blob
        /// context is null, and CreatePlugin only when the blob context is null or has no BLOB.
        /// </summary>
        private IPluginEngineBaselineItemsContext _engineBaselineItemsContext;

        /// <summary>
        /// The configuration document and the factory, which defaults to null, are passed to the
        /// base class unchanged.
        /// </summary>
        public WritePluginEngine(XmlDocument pluginXmlConfiguration, IPluginFactory pluginFactory = null) : 
            base(pluginXmlConfiguration, pluginFactory)
        { 
        }

        /// <summary>
        ///  Binds the plugin configuration and the plugin execution context
        /// </summary>
        /// <param name="engineContext">Plugin execution context</param>
        /// <param name="workingSet">Set of metadata fields requested by the plugin engine</param>
        public void InitializePlugins(IPluginEngineWriteMetadataContext engineContext, out string workingSet)
        {
            // Stores no blob or baseline-items context; all work and the working set come from
            // InitializePluginsInternal.
            InitializePluginsInternal(engineContext, out workingSet);
        }

        /// <summary>
        ///  Binds the plugin configuration and the plugin execution context
        /// </summary>
        /// <param name="engineContext">Plugin execution context</param>
        /// <param name="engineBlobContext">BLOB execution context</param>
        /// <param name="workingSet">Set of metadata fields requested by the plugin engine</param>
        public void InitializePlugins(IPluginEngineWriteMetadataContext engineContext, IPluginEngineBlobContext engineBlobContext, out string workingSet)
        {
            // A null blob context throws RequiredParameterNotFoundException here, before any field
            // or stage changes.
            CheckEngineBlobContext(engineBlobContext);
            // Stored before InitializePluginsInternal runs, so any CreatePlugin call from then on
            // takes the blob branch whenever HasBlob is true.
            _engineBlobContext = engineBlobContext;

            InitializePluginsInternal(engineContext, out workingSet);
        }

        /// <summary>
        ///  Binds the plugin configuration and the plugin execution context
        /// </summary>
        /// <param name="engineContext">Plugin execution context</param>
        /// <param name="engineBaselineItemsContext">Baseline Items execution context</param>
        /// <param name="workingSet">Set of metadata fields requested by the plugin engine</param>
        public void InitializePlugins(IPluginEngineWriteMetadataContext engineContext, IPluginEngineBaselineItemsContext engineBaselineItemsContext, out string workingSet)
        {
            // A null baseline-items context throws RequiredParameterNotFoundException here, before
            // any field or stage changes.
            CheckEngineBaselineItemsContext(engineBaselineItemsContext);
            // Stored before InitializePluginsInternal runs, so any CreatePlugin call from then on
            // can take the baseline-items branch when HasBaselineItems is true and no usable blob
            // context exists.
            _engineBaselineItemsContext = engineBaselineItemsContext;

            InitializePluginsInternal(engineContext, out workingSet);
        }

        /// <summary>
        /// Run configured plugins
        /// </summary>
        public void RunPlugins()
        {
            // The blob context takes precedence over the baseline-items context; with neither set,
            // only IWriteMetadataPlugin plugins can run without an exception.
            if (_engineBlobContext != null)
            {
                RunPlugins(_engineContext, _engineBlobContext);

                return;
            }

            if (_engineBaselineItemsContext != null)
            {
                RunPlugins(_engineContext, _engineBaselineItemsContext);

                return;
            }


            RunPlugins(_engineContext);
        }

        public void SubmitAddedTasks()
        {
            // Needs a prior InitializePlugins call, because _engineContext is assigned only there
            // and is null before it.
            _engineContext.SubmitAddedTasks();
        }

        /// <summary>
        /// Allows exactly eleven actions; every other CurrentAction value yields false.
        /// </summary>
        protected override bool IsActionAllowed(CurrentAction currentAction)
        {
            return currentAction.Equals(CurrentAction.Update)
                   || currentAction.Equals(CurrentAction.CheckIn)
                   || currentAction.Equals(CurrentAction.CheckOut)
                   || currentAction.Equals(CurrentAction.SetMetadata)
                   || currentAction.Equals(CurrentAction.UndoCheckOut)
                   || currentAction.Equals(CurrentAction.Create)
                   || currentAction.Equals(CurrentAction.Copy)
                   || currentAction.Equals(CurrentAction.Cleanup)
                   || currentAction.Equals(CurrentAction.Freeze)
                   || currentAction.Equals(CurrentAction.Unfreeze)
                   || currentAction.Equals(CurrentAction.CreateTranslation);
        }

        /// <summary>
        /// Chooses which plugin interface to request from the stored contexts, trying the richer
        /// interface first and falling back to IWriteMetadataPlugin. For example, with a blob
        /// context whose HasBlob is true, a handler that only exports IWriteMetadataPlugin misses
        /// the first TryCreatePlugin and is wrapped by the second. Each successful branch wraps the
        /// Lazy export so it can later be released through the same factory.
        /// </summary>
        protected override IPluginReleasableExport CreatePlugin(string name, string handler)
        {
            // A blob context whose HasBlob is false falls through to the baseline-items or
            // metadata-only branch.
            if (_engineBlobContext != null && _engineBlobContext.HasBlob)
            {
                var metadataAndBlobPluginExport = PluginFactory.TryCreatePlugin<IWriteMetadataAndBlobPlugin>(handler);

                if (metadataAndBlobPluginExport != null)
                {
                    return new WritePluginReleasableExport(PluginFactory, metadataAndBlobPluginExport);
                }

                var metadataPluginExport = PluginFactory.TryCreatePlugin<IWriteMetadataPlugin>(handler);

                if (metadataPluginExport != null)
                {
                    return new WritePluginReleasableExport(PluginFactory, metadataPluginExport);
                }

                // Reaching this line means the handler matched neither interface; unlike the last
                // branch, this branch never returns null.
                throw new PluginInitializationFailureException($"Cannot initialize plugin {name}. The plugin implementation with handler {handler} implementing IWriteMetadataAndBlobPlugin or IWriteMetadataPlugin was not found.");
            }
            else if (_engineBaselineItemsContext != null && _engineBaselineItemsContext.HasBaselineItems)
            {
                var metadataAndBaselineItemsPluginExport = PluginFactory.TryCreatePlugin<IWriteBaselineItemsPlugin>(handler);

                if (metadataAndBaselineItemsPluginExport != null)
                {
                    return new WritePluginReleasableExport(PluginFactory, metadataAndBaselineItemsPluginExport);
                }

                // Falls back to a metadata-only plugin, which the baseline-items RunPlugins later
                // runs with the plain WriteMetadataContext.
                var metadataPluginExport = PluginFactory.TryCreatePlugin<IWriteMetadataPlugin>(handler);

                if (metadataPluginExport != null)
                {
                    return new WritePluginReleasableExport(PluginFactory, metadataPluginExport);
                }

                throw new PluginInitializationFailureException($"Cannot initialize plugin {name}. The plugin implementation with handler {handler} implementing IWriteBaselineItemsPlugin or IWriteMetadataPlugin was not found.");
            }
            else
            {
                // Without a usable blob or baseline-items context, a metadata plugin is tried
                // first.
                var metadataPluginExport = PluginFactory.TryCreatePlugin<IWriteMetadataPlugin>(handler);

                if (metadataPluginExport != null)
                {
                    return new WritePluginReleasableExport(PluginFactory, metadataPluginExport);
                }

                // A handler that resolves only to a blob or baseline-items plugin yields null
                // rather than an exception; only a handler matching none of the three interfaces
                // throws.
                if (PluginFactory.TryCreatePlugin<IWriteMetadataAndBlobPlugin>(handler) != null)
                    return null;

                if (PluginFactory.TryCreatePlugin<IWriteBaselineItemsPlugin>(handler) != null)
                    return null;

                throw new PluginInitializationFailureException($"Cannot initialize plugin {name}. The plugin implementation with handler {handler} implementing IWriteMetadataPlugin was not found.");
            }
        }

        #region Private methods

        /// <summary>
        /// Reads the working set with the write-plugin field selector; within this class it is
        /// called only after every loaded plugin has initialized.
        /// </summary>
        private string GetWorkingSet()
        {
            return GetWorkingSet(Constants.WritePluginsWorkingSetFieldSelectorXPath);
        }

        private static void CheckEngineBlobContext(IPluginEngineBlobContext engineBlobContext)
        {
            if (engineBlobContext == null)
            {
                throw new RequiredParameterNotFoundException(nameof(engineBlobContext), "Plugin engine blob context is not specified.");
            }
        }

        private static void CheckEngineBaselineItemsContext(IPluginEngineBaselineItemsContext engineBaselineItemsContext)
        {
            if (engineBaselineItemsContext == null)
            {
                throw new RequiredParameterNotFoundException(nameof(engineBaselineItemsContext), "Plugin engine baseline items context is not specified.");
            }
        }

        /// <summary>
        /// The order is fixed: the context is stored and null-checked, the stage and action checks
        /// run, Stage becomes Initialized, and the configuration is condition-evaluated against the
        /// product definition before its write sequence is validated and plugins are loaded from
        /// it.
        /// </summary>
        private void InitializePluginsInternal(IPluginEngineWriteMetadataContext engineContext, out string workingSet)
        {
            // A null context throws before any stage check, after the calling overload has already
            // stored its optional context.
            _engineContext = engineContext ?? throw new RequiredParameterNotFoundException(nameof(engineContext));

            CheckInitialStage();
            CheckCurrentAction(engineContext.CurrentAction);

            // Stage becomes Initialized before loading and plugin initialization, so it stays
            // Initialized even if one of those later steps throws.
            Stage = PluginExecutionStage.Initialized;

            // Condition evaluation works on PluginXmlConfiguration with the context's product
            // definition; validation and loading then read from that same document.
            ConditionFilter.EvaluateDocument(engineContext.GetProductDefinition(), PluginXmlConfiguration, ConditionFilter.EvaluationMode.Default);
            ValidateFilteredConfiguration(Constants.WriteSequenceSelectorXPath);

            // When LoadPlugins returns false, the working set is the empty string and no plugin's
            // Initialize runs.
            if (!LoadPlugins(PluginContainers, Constants.WritePluginsSelectorXPath))
            {
                workingSet = string.Empty;

                return;
            }

            ValidatePlugins(PluginContainers);

            // Plugins initialize in container order; the first failure ends the loop, so later
            // plugins stay uninitialized, and the exception is rethrown as
            // PluginInitializationFailureException carrying the original exception and its
            // message.
            foreach (var pluginContainer in PluginContainers)
            {
                try
                {
                    // TimerEnd is skipped when Initialize throws, since the exception leaves the
                    // try block first.
                    var metric = LogService.TimerBegin($@"Initializing plugin '{pluginContainer.PluginName}'");
                    pluginContainer.Plugin.Initialize(pluginContainer.PluginConfiguration);
                    LogService.TimerEnd(metric, $@"Finished initializing plugin '{pluginContainer.PluginName}'");
                }
                catch (Exception exception)
                {
                    throw new PluginInitializationFailureException(exception, exception.Message);
                }
            }

            // Computed only once every loaded plugin has initialized without error.
            workingSet = GetWorkingSet();
        }

        /// <summary>
        /// Metadata-only run; IWriteMetadataPlugin is matched first, so an object that also
        /// implements a blob or baseline-items interface runs here as a metadata plugin.
        /// </summary>
        private void RunPlugins(IPluginEngineWriteMetadataContext engineContext)
        {
            CheckRunStage();

            // Set after CheckRunStage and before any plugin runs.
            Stage = PluginExecutionStage.Run;
            // One WriteMetadataContext instance is passed to every metadata plugin in the loop.
            var writeMetadataContext = new WriteMetadataContext(engineContext);

            foreach (var pluginContainer in PluginContainers)
            {
                switch (pluginContainer.Plugin)
                {
                    case IWriteMetadataPlugin writeMetadataPlugin:
                        RunPlugin(writeMetadataPlugin, pluginContainer.PluginName, writeMetadataContext);
                        break;

                    case IWriteMetadataAndBlobPlugin writeMetadataAndBlobPlugin:
                        // A plugin of an unsupported type throws when the loop reaches it, after
                        // any earlier plugins have already run.
                        throw new RalreRaInvalidOperationException($"Blob context is not specified for '{nameof(IWriteMetadataAndBlobPlugin)}' type plugin.");

                    case IWriteBaselineItemsPlugin writeBaselineItemsPlugin:
                        throw new RalreRaInvalidOperationException($"Baseline items context is not specified for '{nameof(IWriteBaselineItemsPlugin)}' type plugin.");

                    default:
                        throw new RalreRaInvalidOperationException($"Unknown type of write plugin.");
                }
            }
        }

        private void RunPlugins(IPluginEngineWriteMetadataContext engineContext, IPluginEngineBlobContext engineBlobContext)
        {
            CheckRunStage();
            CheckEngineBlobContext(engineBlobContext);

            Stage = PluginExecutionStage.Run;

            // With HasBlob true, at least one of ObjectStream and ObjectDocument must be set; with
            // HasBlob false, both may be null.
            if (engineBlobContext.HasBlob && engineBlobContext.ObjectStream == null && engineBlobContext.ObjectDocument== null)
            {
                throw new RalreRaInvalidOperationException("BLOB is not supplied");
            }

            var writeMetadataContext = new WriteMetadataContext(engineContext);
            // Both contexts are built before the loop: metadata-only plugins get the first, blob
            // plugins the second, which also carries a namespace resolver from
            // CreateXmlNamespaceResolver.
            var writeMetadataAndBlobContext = new WriteMetadataAndBlobContext(engineContext, engineBlobContext)
            {
                XmlNamespaceResolver = CreateXmlNamespaceResolver()
            };

            // contentType records which form the BLOB currently has in
            // writeMetadataAndBlobContext; a supplied ObjectDocument takes precedence over a
            // stream.
            var contentType = ObjectContentType.Stream;

            if (engineBlobContext.ObjectDocument != null)
            {
                contentType = ObjectContentType.XmlDocument;
            }

            foreach (var pluginContainer in PluginContainers)
            {
                switch (pluginContainer.Plugin)
                {
                    // This case precedes IWriteMetadataPlugin, so an object implementing both
                    // interfaces runs as a blob plugin.
                    case IWriteMetadataAndBlobPlugin writeMetadataAndBlobPlugin:
                        // Checked per blob plugin, so metadata plugins ahead of it in the sequence
                        // have already run when this throws.
                        if (!engineBlobContext.HasBlob)
                        {
                            throw new RalreRaInvalidOperationException("Plugin engine blob context does not supply BLOB");
                        }

                        // Converts only when a plugin wants a different form than the current one.
                        // Example: a supplied stream and three plugins wanting XmlDocument,
                        // XmlDocument and Stream: the first parses the stream into a document and
                        // clears the stream, the second reuses that document, and the third
                        // serializes it back to a stream.
                        switch (writeMetadataAndBlobPlugin.ObjectContentType)
                        {
                            case ObjectContentType.XmlDocument:
                            {
                                if (contentType == ObjectContentType.Stream)
                                {
                                    writeMetadataAndBlobContext.ObjectDocument = writeMetadataAndBlobContext.ObjectStream.ToXmlDocument();
                                    // Clearing the old stream leaves one current form, the one
                                    // contentType names.
                                    writeMetadataAndBlobContext.ObjectStream = null;
                                    contentType = ObjectContentType.XmlDocument;
                                }

                                break;
                            }

                            case ObjectContentType.Stream:
                            {
                                if (contentType == ObjectContentType.XmlDocument)
                                {
                                    writeMetadataAndBlobContext.ObjectStream = writeMetadataAndBlobContext.ObjectDocument.ToStream();
                                    // Clearing the old document leaves one current form, the one
                                    // contentType names.
                                    writeMetadataAndBlobContext.ObjectDocument = null;
                                    contentType = ObjectContentType.Stream;
                                }

                                break;
                            }

                            default:
                            {
                                // An unrecognized content type throws before the plugin runs.
                                throw new RalreRaInvalidOperationException($"ObjectContentType '{writeMetadataAndBlobPlugin.ObjectContentType}' is not supported.");
                            }
                        }

                        try
                        {
                            var metric = LogService.TimerBegin($@"Running plugin '{pluginContainer.PluginName}'");
                            writeMetadataAndBlobPlugin.Run(writeMetadataAndBlobContext);
                            LogService.TimerEnd(metric, $@"Finished running plugin '{pluginContainer.PluginName}'");
                        }
                        catch (Exception exception)
                        {
                            // Passes exception.ToString(), which includes the exception type and
                            // stack trace, whereas RunPlugin passes only the message.
                            throw new ErrorRunningPluginException(exception, pluginContainer.PluginName, exception.ToString());
                        }

                        break;

                    case IWriteMetadataPlugin writeMetadataPlugin:
                        RunPlugin(writeMetadataPlugin, pluginContainer.PluginName, writeMetadataContext);
                        break;

                    case IWriteBaselineItemsPlugin writeBaselineItemsPlugin:
                        throw new RalreRaInvalidOperationException($"Baseline items context is not specified for '{nameof(IWriteBaselineItemsPlugin)}' type plugin.");

                    default:
                        throw new RalreRaInvalidOperationException($"Unknown type of write plugin.");
                }
            }

            // Without a BLOB, nothing is written back to the caller's blob context.
            if (!engineBlobContext.HasBlob) return;

            // The caller always receives the result as ObjectStream: a document form is serialized
            // first.
            switch (contentType)
            {
                case ObjectContentType.XmlDocument:
                    engineBlobContext.ObjectStream = writeMetadataAndBlobContext.ObjectDocument.ToStream();
                    break;

                case ObjectContentType.Stream:
                    engineBlobContext.ObjectStream = writeMetadataAndBlobContext.ObjectStream;
                    break;

                default:
                    throw new RalreRaInvalidOperationException($"ObjectContentType '{contentType}' is not supported.");
            }
        }

        /// <summary>
        /// Baseline-items run: baseline-items plugins get the combined context, metadata plugins
        /// the plain one, and blob plugins throw.
        /// </summary>
        private void RunPlugins(IPluginEngineWriteMetadataContext engineContext, IPluginEngineBaselineItemsContext engineBaselineItemsContext)
        {
            CheckRunStage();
            CheckEngineBaselineItemsContext(engineBaselineItemsContext);

            Stage = PluginExecutionStage.Run;

            var writeMetadataContext = new WriteMetadataContext(engineContext);
            // Both contexts are built once and shared by all plugins of their kind in the loop.
            var writeBaselineItemsContext = new WriteBaselineItemsContext(engineContext, engineBaselineItemsContext);

            foreach (var pluginContainer in PluginContainers)
            {
                switch (pluginContainer.Plugin)
                {
                    // When the context has no baseline items, a blob plugin stops the run here
                    // with this message, before the baseline-items case is tested.
                    case IWriteMetadataAndBlobPlugin _ when !engineBaselineItemsContext.HasBaselineItems:
                        throw new RalreRaInvalidOperationException("No baseline items are specified on the context.");

                    // Baseline-items plugins run whether or not HasBaselineItems is true.
                    case IWriteBaselineItemsPlugin writeBaselineItemsPlugin:
                        try
                        {
                            var metric = LogService.TimerBegin($@"Running plugin '{pluginContainer.PluginName}'");
                            writeBaselineItemsPlugin.Run(writeBaselineItemsContext);
                            LogService.TimerEnd(metric, $@"Finished running plugin '{pluginContainer.PluginName}'");
                        }
                        catch (Exception exception)
                        {
                            // Passes exception.ToString(), which includes the exception type and
                            // stack trace, whereas RunPlugin passes only the message.
                            throw new ErrorRunningPluginException(exception, pluginContainer.PluginName, exception.ToString());
                        }

                        break;

                    case IWriteMetadataPlugin writeMetadataPlugin:
                        RunPlugin(writeMetadataPlugin, pluginContainer.PluginName, writeMetadataContext);
                        break;

                    case IWriteMetadataAndBlobPlugin writeMetadataAndBlobPlugin:
                        // Reached by a blob plugin only when HasBaselineItems is true, since the
                        // guarded case above catches the other case.
                        throw new RalreRaInvalidOperationException($"Blob context is not specified for '{nameof(IWriteMetadataAndBlobPlugin)}' type plugin.");

                    default:
                        throw new RalreRaInvalidOperationException($"Unknown type of write plugin.");
                }
            }
        }

        /// <summary>
        /// Shared runner for metadata plugins in all three modes. A failure is rethrown as
        /// ErrorRunningPluginException with the plugin name and only the exception message, and
        /// TimerEnd is skipped when the plugin throws.
        /// </summary>
        private static void RunPlugin(IWriteMetadataPlugin plugin, string pluginName, IWriteMetadataContext context)
        {
            try
            {
                var metric = LogService.TimerBegin($@"Running plugin '{pluginName}'");
                plugin.Run(context);
                LogService.TimerEnd(metric, $@"Finished running plugin '{pluginName}'");
            }
            catch (Exception exception)
            {
                throw new ErrorRunningPluginException(exception, pluginName, exception.Message);
            }
        }

        #endregion
    }
}
