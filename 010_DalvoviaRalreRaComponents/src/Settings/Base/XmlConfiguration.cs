/*
 * Shared base for configuration documents stored as XML text in field values. The constructor
 * parses the text and then branches on whether the field already held a stored value: new text is
 * schema-checked against the subclass's GetSchema resource, while stored text with a different
 * version is handed to an optional transform. Validate later fills in an empty version or rejects
 * a different one, and subclasses extend it after calling the base. IsUpdated compares the current
 * serialization with the original text, so callers can tell whether anything needs saving.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.Settings.Base
{
    public abstract class XmlConfiguration
    {
        /// <summary>
        /// Each member's name becomes the configuration name in exception messages through
        /// Type.ToString().
        /// </summary>
        protected internal enum ConfigurationType
        {
            IshContentObjectStatusConfiguration,
            IshPublicationOutputStatusConfiguration,
            IshTranslationConfiguration,
            IshWritePluginConfiguration,
            IshDeletePluginConfiguration,
            IshChangeTrackerConfiguration,
            IshInboxConfiguration,
            IshTranslationJobStatusConfiguration,
            IshBackgroundTaskConfiguration,
            IshExtensionConfiguration,
            IshTranslationJobLeases,
            IshPublishPluginConfiguration,
            IshCollectiveSpacesConfiguration,
            IshAnnotationStatusConfiguration,
            IshReportConfiguration,
            IshProjectStatusConfiguration,
            IshAIAssistantConfiguration,
            IshTaxonomiesConfiguration,
            IshMetricsConfiguration
        }

        private const string VersionAttributeName = "version";

        private readonly IProjectConfiguration _configuration;
        private readonly string _requiredVersionNumber;

        protected IProjectConfiguration Configuration
        {
            // Falls back to ProjectConfiguration.Current when no configuration was passed,
            // resolved again on each access.
            get { return _configuration ?? ProjectConfiguration.Current; }
        }

        protected ConfigurationType Type { get; }
        protected string OriginalValue { get; }
        protected bool Validated { get; set; }
        
        /// <summary>
        /// Reads the version attribute on the root element; a missing attribute or root gives an
        /// empty string. The setter is used only by Validate to fill in a missing version.
        /// </summary>
        public string Version
        {
            get
            {
                XAttribute versionAttribute = Xml.Root?.Attribute(VersionAttributeName);
                if (versionAttribute != null)
                {
                    return versionAttribute.Value;
                }

                return string.Empty;
            }
            private set => Xml.Root?.SetAttributeValue(VersionAttributeName, value);
        }

        public XDocument Xml { get; }

        internal
            XmlConfiguration(ConfigurationType configurationType, FieldValue fieldValue, string versionNumber,
                IProjectConfiguration configuration, IXmlConfigurationTransform xmlConfigTransform = null)
        {
            _configuration = configuration;
            Type = configurationType;
            OriginalValue = fieldValue.ToString();
            // Validated means the field value carried an original value; it turns Validate into a
            // no-op and decides which branch below runs.
            Validated = fieldValue.HasOriginalValue;
            _requiredVersionNumber = versionNumber;
            try
            {
                Xml = XDocument.Parse(OriginalValue);
            }
            catch (System.Exception ex)
            {
                // Any parse failure is rethrown as XMLParseErrorException carrying the
                // configuration type name.
                throw new XMLParseErrorException(Type.ToString(), ex.Message);
            }

            if (!Validated)
            {
                // New text is schema-validated right away and never transformed; the first schema
                // error throws out of the constructor.
                SchemaValidation();
                return;
            }

            // Stored text with a different version, for example 2.0 when 3.0 is required, is
            // offered to the transform; if TryTransform returns false or throws, the parsed
            // document is kept as it is.
            if (Version != versionNumber)
            {
                try
                {
                    // Attempt to transform configuration to correct version
                    if (xmlConfigTransform != null &&
                        xmlConfigTransform.TryTransform(Xml, out XDocument transformedDocument))
                    {
                        Xml = transformedDocument;
                    }
                }
                catch
                {
                    // Transformation failed. Do nothing
                }
            }
        }

        /// <summary>
        /// Any change made through Xml, including a version fill-in or a transform, makes this
        /// return true, because it compares serialized text with OriginalValue.
        /// </summary>
        public bool IsUpdated()
        {
            return ToString() != OriginalValue;
        }

        public override string ToString()
        {
            return Xml.ToString();
        }

        public abstract bool IsUsed(LovValue lovValue);

        public abstract void AddValue(LovValue lovValue);

        public abstract void SetValue(LovValue lovValue);

        public abstract void RemoveValue(LovValue lovValue);

        public virtual void Validate()
        {
            // Stored configurations are not checked again; subclasses that set Validated to false
            // after an edit make the next call check again.
            if (Validated)
            {
                return;
            }

            string version = Version;
            // With 3.0 required, a missing version attribute becomes version="3.0", version 3.0
            // passes, and version 2.0 throws.
            if (string.IsNullOrEmpty(version))
            {
                Version = _requiredVersionNumber;
            }
            else if (version != _requiredVersionNumber)
            {
                throw new XMLParseErrorException(Type.ToString(), $"The version '{version}' differs with the expected version '{_requiredVersionNumber}'");
            }
        }

        protected abstract string GetSchema();

        #region Get LOV definition

        protected LOVDefinition GetLOVDefinition(long lovId)
        {
            return Configuration.GetLOVDefinition(lovId);
        }

        protected LOVDefinition GetLOVDefinition(string lovElement)
        {
            return Configuration.GetLOVDefinition(lovElement);
        }

        protected IFieldDefinition GetFieldDefinition(string fieldElement)
        {
            return Configuration.GetFieldDefinition(fieldElement);
        }

        protected void CheckUsedConditionNamesAreAllowed(List<string> allowedConditionNames)
        {
            var featureReport = new FeatureReport();
            ConditionFilter.ExtendFeatureReportWithDocument(featureReport, Xml.CreateReader());
            // ConditionFilter collects condition names from the whole document; the first name not
            // in the allowed list throws, with the allowed names in the message.
            foreach (string conditionName in featureReport.ConditionNames.Where(conditionName => !allowedConditionNames.Contains(conditionName)))
            {
                throw new Dalvovia.Utilities.Common.Exceptions.InvalidConditionNameException(conditionName,
                    $"Only the following condition names are allowed: {string.Join(", ", allowedConditionNames)}");
            }
        }

        #endregion

        #region Validation methods

        private void SchemaValidation()
        {
            var xmlSchemaSet = new IshXmlSchemaSet(new IshXmlSchema(GetSchema()));

            // IgnoreComments skips comments, AllowXmlAttributes permits xml: attributes, and
            // ProcessIdentityConstraints enforces the schema's key and uniqueness constraints.
            var settings = new XmlReaderSettings
            {
                IgnoreComments = true,
                ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.AllowXmlAttributes | System.Xml.Schema.XmlSchemaValidationFlags.ProcessIdentityConstraints,
                ValidationType = ValidationType.Schema
            };
            settings.ValidationEventHandler += ValidationCallback;
            settings.Schemas = xmlSchemaSet;
            settings.CloseInput = true;

            // Validates the serialized current Xml, not OriginalValue.
            using (XmlReader reader = XmlReader.Create(new StringReader(ToString()), settings))
            {
                while (reader.Read())
                {   // Read document (triggers for every not in-memory-loaded element the handler)
                }
            }
        }

        private void ValidationCallback(object sender, System.Xml.Schema.ValidationEventArgs args)
        {
            // Throws on the first validation event, so reading stops at the first schema
            // violation.
            throw new SchemaValidationFailureException(Type.ToString(), "", args.Message);
        }

        #endregion
    }
}
