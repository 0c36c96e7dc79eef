using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.Settings.Plugins.Base
{
    /// <summary>Base class for all the plugin configurations</summary>
    public abstract class BasePluginConfiguration : XmlConfiguration
    {
        /// <summary>Expected name of the attribute indication the prefix</summary>
        public const string NameSpacePrefixAttributeName = "prefix";

        /// <summary>
        /// Built lazily on first access and then reused, so the document is parsed for features
        /// only once per instance.
        /// </summary>
        private FeatureReport _featureReport;
        /// <summary>Returns the <see cref="Dalvovia.Utilities.ConditionFilter.FeatureReport"/> containing all the features supported by version of the configuration</summary>
        public FeatureReport FeatureReport
        {
            get
            {
                // Not synchronised: two threads racing here may each build a report, and the last
                // assignment wins.
                if (_featureReport == null)
                    InitializeFeatureReport();

                return _featureReport;
            }
        }


        /// <summary>
        /// Internal so that only plugin configurations in this assembly can derive from it.
        /// </summary>
        internal BasePluginConfiguration(ConfigurationType configurationType, FieldValue fieldValue, string versionNumber, IProjectConfiguration configuration) : base(configurationType, fieldValue, versionNumber, configuration) { }

        #region External Configuration Implementation
        ///<inheritdoc />
        public override bool IsUsed(LovValue lovValue)
        {
            // Plugin configurations hold no list values, so no list value is ever reported as used
            // and the add, set and remove hooks below do nothing.
            return false;
        }

        ///<inheritdoc />
        public override void AddValue(LovValue lovValue)
        {
        }

        ///<inheritdoc />
        public override void SetValue(LovValue lovValue)
        {
        }

        ///<inheritdoc />
        public override void RemoveValue(LovValue lovValue)
        {
        }
        #endregion

        #region Additional Validation
        ///<inheritdoc />
        public override void Validate()
        {
            // The base validation runs first. A value loaded from storage counts as validated, so
            // the feature check runs only for new values.
            base.Validate(); // Inherited validation from the base class
            if (Validated)
                return;

            try
            {
                // Checks feature rules the XSD cannot express, which are supplied by the condition
                // filter's feature report.
                FeatureReport.Validate(); // Plugin specifique validation provided by the various featurereports not possible in the base schema
            }
            catch (ConditionFilterException e)
            {
                // The filter exception is converted so callers deal with one XML parse error type
                // that names the configuration.
                throw new XMLParseErrorException(Type.ToString(), e.Description);
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Retrieves the <see cref="XmlNamespaceManager"/>
        /// </summary>
        /// <returns>An <see cref="XmlNamespaceManager"/> with the defined namespace resolvers</returns>
        protected XmlNamespaceManager GetXmlNamespaceResolver()
        {
            // A fresh name table per call, so the returned manager is not shared between callers.
            XmlNamespaceManager namespaceResolver = new XmlNamespaceManager(new NameTable());

            // When there is no root or no namespaces element, an empty manager is returned rather
            // than null.
            XElement namespacesNode = Xml.Root?.Element("namespaces");
            if (namespacesNode == null)
                return namespaceResolver;

            foreach (var namespaceNode in namespacesNode.Elements("namespace"))
            {
                string prefix = namespaceNode.Attribute(NameSpacePrefixAttributeName)?.Value;
                // Prefix is mandatory; an empty prefix is allowed and is added as the default
                // namespace.
                if (prefix == null)
                    throw new RequiredParameterNotFoundException(NameSpacePrefixAttributeName);
                
                // The namespace uri is the element's text content.
                string nameSpace = namespaceNode.Value;
                // AddNamespace throws when the prefix is reserved, such as xml or xmlns, or when
                // the uri is invalid for it.
                namespaceResolver.AddNamespace(prefix, nameSpace);
            }

            return namespaceResolver;
        }
        #endregion

        #region private method
        /// <summary>
        /// Serialises the document and re-reads it with a plain XmlReader, because the condition
        /// filter consumes a reader rather than an XDocument.
        /// </summary>
        private void InitializeFeatureReport()
        {
            // DTDs are ignored, no external resolver is used, and no schema validation is done
            // here; comments, processing instructions and whitespace stay visible to the filter.
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                ConformanceLevel = ConformanceLevel.Auto,
                DtdProcessing    = DtdProcessing.Ignore,
                ValidationType   = ValidationType.None,
                XmlResolver      = null,
                IgnoreComments   = false,
                IgnoreProcessingInstructions = false,
                IgnoreWhitespace = false,
                CloseInput       = false
            };

            // Xml.ToString() indents the output, so whitespace seen by the filter follows the
            // serialisation rather than the stored text.
            using (var stringReader = new StringReader(Xml.ToString()))
            {
                // Assigned before the filter runs, so when the filter throws the field stays
                // non-null and the getter does not rebuild it.
                _featureReport = new FeatureReport();

                using (XmlReader xr = XmlReader.Create(stringReader, settings))
                {
                    // The reader is disposed before the string reader, and CloseInput false keeps
                    // the reader from closing the string reader itself.
                    ConditionFilter.ExtendFeatureReportWithDocument(_featureReport, xr);
                }
            }
        }
        #endregion
    }
}                
