/*
 * Base for engines that load, validate, initialize and run plugins described by an XML
 * configuration document. A subclass turns each configured handler into a plugin through
 * CreatePlugin and limits the accepted operations through IsActionAllowed. The base supplies XPath
 * helpers that load plugin elements into PluginContainers, check that they use NonShared creation,
 * and collect working-set fields. Stage is the shared lifecycle state: CheckInitialStage guards
 * initialization, CheckRunStage guards a single run, and Dispose ends the lifecycle and disposes
 * the loaded containers. The expected order is initialize, run once, then dispose.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.ConditionFilter;
using ILogService = Dalvovia.Utilities.Logging.ILogService;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public abstract class BasePluginEngine: IDisposable
    {
        #region Fields
        /// <summary>
        /// Holds the plugins that subclasses load through LoadPlugins; Dispose disposes these
        /// containers in list order.
        /// </summary>
        protected readonly List<PluginContainer> PluginContainers = new List<PluginContainer>();
        protected readonly IPluginFactory PluginFactory;
        /// <summary>
        /// Static, so one log service is shared by all engine instances.
        /// </summary>
        protected static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);
        /// <summary>
        /// Required, because the constructor throws if it is null; subclasses hand this same
        /// document to the condition filter before selecting from it.
        /// </summary>
        protected readonly XmlDocument PluginXmlConfiguration;
        /// <summary>
        /// Starts at its default value and is moved forward by subclasses; the Check methods
        /// compare stages by order, treating anything above Initialized as already run.
        /// </summary>
        protected PluginExecutionStage Stage;
        #endregion

        protected BasePluginEngine(XmlDocument pluginXmlConfiguration, IPluginFactory pluginFactory = null)
        {
            this.PluginXmlConfiguration = pluginXmlConfiguration ?? throw new RequiredParameterNotFoundException(nameof(pluginXmlConfiguration));
            // Falls back to a new PluginFactory when no factory is supplied.
            this.PluginFactory = pluginFactory ?? new PluginFactory();
        }


        #region IDisposable
        public void Dispose()
        {
            // A second Dispose call throws instead of returning quietly.
            if (this.Stage == PluginExecutionStage.Disposed)
            {
                throw new RalreRaInvalidOperationException("Plugin engine is disposed.");
            }
            // Set before any container is disposed, so even if one throws, later Check calls
            // report the engine as disposed.
            this.Stage = PluginExecutionStage.Disposed;

            foreach (PluginContainer pluginContainer in PluginContainers)
            {
                try
                {
                    pluginContainer.Dispose();
                }
                catch (Exception ex)
                {
                    // The first failing container stops the loop, and its error is wrapped with
                    // the plugin name.
                    throw new PluginDisposalFailureException(ex, pluginContainer.PluginName, ex.Message);
                }
            }
        }
        #endregion

        /// <summary>
        /// At most one node may match xPath after filtering: zero matches only log a message, while
        /// two or more (for example, two surviving delete elements) throw.
        /// </summary>
        protected void ValidateFilteredConfiguration(string xPath)
        {
            XmlNodeList writeSequenceNodeList = this.PluginXmlConfiguration.SelectNodes(xPath);
            if (writeSequenceNodeList == null || writeSequenceNodeList.Count == 0)
            {
                LogService.Info($"There are no elements left in the plugin configuration after conditional publishing. All the plugins were filtered out.");
                return;
            }

            if (writeSequenceNodeList.Count > 1)
            {
                throw new PluginHostFailureException("More than 1 element matches the condition. Check that plugin configuration has conditions that make only 1 element is applicable in the context of the current operation.");
            }
        }

        protected bool LoadPlugins(List<PluginContainer> pluginContainers, string xpath)
        {
            XmlNodeList pluginNodes = PluginXmlConfiguration.SelectNodes(xpath);
            if (pluginNodes == null || pluginNodes.Count == 0)
            {
                return false;
            }

            // Plugin elements are visited in document order, which becomes the order of
            // initialization and running.
            foreach (XmlElement node in pluginNodes)
            {
                string pluginName = node.GetAttribute(Constants.PluginNameAttributeName);
                string pluginHandler = node.GetAttribute(Constants.PluginHandlerAttributeName);

                // A missing or blank handler attribute fails the whole load, since CreatePlugin
                // would have nothing to resolve.
                if (String.IsNullOrWhiteSpace(pluginHandler))
                {
                    throw new PluginInitializationFailureException($"Cannot initialize plugin {pluginName}. Handler is not specified in the plugin configuration.");
                }

                // prepare plugin configuration
                PluginConfiguration pluginConfiguration = new PluginConfiguration();
                // Relative selector, evaluated against this plugin element only.
                XmlNodeList pluginParameterNodes = node.SelectNodes(Constants.PluginParametersSelectorXPath);
                if (pluginParameterNodes != null)
                {
                    foreach (XmlElement pluginParameterNode in pluginParameterNodes)
                    {
                        // Each parameter's raw inner XML becomes its value; a repeated parameter
                        // name makes the dictionary Add throw.
                        pluginConfiguration.Parameters.Add(
                            pluginParameterNode.GetAttribute(Constants.PluginParameterNameAttributeName),
                            pluginParameterNode.InnerXml);
                    }
                }

                // create plugin
                var export = this.CreatePlugin(pluginName, pluginHandler);
                // A null export is skipped without error, and the method still returns true.
                if (export != null)
                {
                    // The plugin instance takes its name from the configuration, and
                    // PluginContainer.PluginName later reads it back.
                    export.Plugin.Name = pluginName;
                    pluginContainers.Add(new PluginContainer(export, pluginConfiguration));                    
                }
            }

            return true;
        }

        /// <summary>
        /// Each plugin type must itself declare PartCreationPolicy with NonShared, because
        /// inherited attributes are not searched; a missing attribute and any other policy both
        /// throw.
        /// </summary>
        protected static void ValidatePlugins(IList<PluginContainer> pluginContainers)
        {
            foreach (PluginContainer pluginContainer in pluginContainers)
            {
                var type = pluginContainer.Plugin.GetType();
                // Do not allow Singleton creation policy to be used by plugins
                var creationPolicyAttribute = type.GetCustomAttribute(typeof(PartCreationPolicyAttribute), false);
                if (creationPolicyAttribute == null)
                {
                    throw new PluginInitializationFailureException(
                        string.Format("Type '{0}' discovered for plugin '{1}' does not use NonShared creation policy. Use PartCreationPolicy attribute.",
                        type, pluginContainer.PluginName));
                }
                if (((PartCreationPolicyAttribute)creationPolicyAttribute).CreationPolicy != CreationPolicy.NonShared)
                {
                    throw new PluginInitializationFailureException(
                        string.Format("Type '{0}' discovered for plugin '{1}' does not use NonShared creation policy. Use PartCreationPolicy attribute.",
                        type, pluginContainer.PluginName));
                }
            }
        }
        /// <summary>
        /// Builds a namespace manager from the configuration's namespace elements, taking the
        /// prefix from the prefix attribute and the URI from the element text.
        /// </summary>
        protected XmlNamespaceManager CreateXmlNamespaceResolver()
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
            XmlNodeList namespaces = PluginXmlConfiguration.SelectNodes(Constants.NameSpaceSelectorXPath);

            if (namespaces == null)
                return manager;

            foreach (XmlElement namespaceNode in namespaces)
            {
                string prefix = namespaceNode.GetAttribute(Constants.NameSpacePrefixAttributeName);
                string uri = namespaceNode.InnerText;

                manager.AddNamespace(prefix, uri);
            }

            return manager;
        }

        /// <summary>
        /// Throws when the subclass's IsActionAllowed rejects the action.
        /// </summary>
        protected void CheckCurrentAction(CurrentAction currentAction)
        {
            if (!IsActionAllowed(currentAction))
            {
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException($"Current action {currentAction} is not supported");
            }
        }

        /// <summary>
        /// Passes only when Stage is exactly Initialized, which allows a single run after
        /// initialization.
        /// </summary>
        protected void CheckRunStage()
        {
            if (this.Stage == PluginExecutionStage.Disposed)
            {
                throw new RalreRaInvalidOperationException("Plugin engine is disposed.");
            }
            if (this.Stage < PluginExecutionStage.Initialized)
            {
                throw new RalreRaInvalidOperationException("Plugin engine was not initialized.");
            }
            if (this.Stage > PluginExecutionStage.Initialized)
            {
                throw new RalreRaInvalidOperationException("Plugin engine has already run the plugins.");
            }
        }

        /// <summary>
        /// Passes only while Stage is not above NotInitialized, so initialization can happen once.
        /// </summary>
        protected void CheckInitialStage()
        {
            if (this.Stage == PluginExecutionStage.Disposed)
            {
                throw new RalreRaInvalidOperationException("Plugin engine is disposed.");
            }
            if (this.Stage > PluginExecutionStage.NotInitialized)
            {
                throw new RalreRaInvalidOperationException("Plugin engine was already initialized.");
            }
        }

        /// <summary>
        /// Concatenates the outer XML of every node matching xPath inside one ishfields root. Two
        /// matching ishfield elements give those two elements wrapped in ishfields, and no match
        /// gives an empty ishfields element. Duplicate fields from several plugins are kept as they
        /// are.
        /// </summary>
        protected string GetWorkingSet(string xPath)
        {
            StringBuilder ishfields = new StringBuilder("<ishfields>");
            XmlNodeList fields = this.PluginXmlConfiguration.SelectNodes(xPath);
            if (fields != null)
            {
                foreach (XmlElement node in fields)
                {
                    ishfields.Append(node.OuterXml);
                }
            }
            ishfields.Append("</ishfields>");
            return ishfields.ToString();
        }

        /// <summary>
        /// Returns the export wrapping a plugin for the handler, or null to make LoadPlugins skip
        /// it.
        /// </summary>
        protected abstract IPluginReleasableExport CreatePlugin(string name, string handler);

        /// <summary>
        /// Decides which actions CheckCurrentAction accepts.
        /// </summary>
        protected abstract bool IsActionAllowed(CurrentAction currentAction);
    }
}
