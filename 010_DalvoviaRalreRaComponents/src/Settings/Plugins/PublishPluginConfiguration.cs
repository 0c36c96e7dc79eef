using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Components.Settings.Plugins.Base;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
namespace Dalvovia.RalreRa.Components.Settings.Plugins
{
    /// <summary>
    /// Configuration for the publish plugin. Besides schema and feature checks, it requires unique
    /// plugin definition names and that every plugin reference points to a defined plugin.
    /// </summary>
    public class PublishPluginConfiguration : BasePluginConfiguration
    {
        #region Constants
        ///<summary>The expected version of the configuration xml</summary>
        public const string ExpectedVersion = "1.0";
        #endregion

        #region Constructors
        ///<summary>Private constructor </summary>
        private PublishPluginConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshPublishPluginConfiguration, fieldValue, ExpectedVersion, configuration) { }
        #endregion

        #region Protected methods
        ///<summary>Retrieve the XML schema for the IshPublishPluginConfiguration</summary>
        protected override string GetSchema()
        {
            return Resources.Schema_IshPublishPluginConfiguration;
        }
        #endregion

        #region Factory Methods
        /// <inheritdoc />
        public override void Validate()
        {
            // Schema validation runs first, so the name and ref attributes read below are
            // guaranteed to exist.
            base.Validate(); // Inherited validation from the base class

            // Additional validation for plugin definitions
            List<string> definedPluginNames = new List<string>();
            // Names are collected in document order; the first repeat fails, for example
            // definitions A, B, A fail on the second A.
            foreach (var addedPluginNameNode in (Xml as XContainer).XPathSelectElements("/ralreRaPublishPluginConfig/publish/plugindefinitions/plugindefinition"))
            {
                // Xml is very liberal, after schema-validation no checks on existance are necessary
                string addedPluginName = addedPluginNameNode.Attribute("name").Value;

                // A list is scanned here, which is linear per lookup; it is adequate for the small
                // number of definitions a configuration holds.
                if (definedPluginNames.Contains(addedPluginName))
                    throw new XMLParseErrorException(Type.ToString(), "Duplicate plugin definition " + addedPluginName);

                // Only unique names reach the list, so it doubles as the lookup set for the
                // reference check.
                definedPluginNames.Add(addedPluginName);
            }

            // References anywhere in the document are checked, not just under plugindefinitions,
            // and they run after all definitions are collected, so a reference may appear before
            // its definition.
            foreach (var pluginReferenceNode in (Xml as XContainer).XPathSelectElements("//pluginreference"))
            {
                //Missing plugin references
                string referencedPlugin = pluginReferenceNode.Attribute("ref").Value;
                // Name comparison is ordinal and case sensitive, so a reference to "a" does not
                // match a definition named "A".
                if (!definedPluginNames.Contains(referencedPlugin))
                    throw new XMLParseErrorException(Type.ToString(), "Missing plugin definition " + referencedPlugin);
            }
        }
        /// <summary>
        /// Create the configuration from the provided FieldValue
        /// </summary>
        /// <param name="fieldValue">The FieldValue to initialize from when no connection is available to pull the current options</param>
        /// <param name="configuration">The RalreRa configuration, if null the current configuration will be used</param>
        /// <returns>A new, initialized <see cref="PublishPluginConfiguration"/></returns>
        public static PublishPluginConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            // Create always validates, including the duplicate and missing plugin checks above.
            PublishPluginConfiguration configurationObject = new PublishPluginConfiguration(fieldValue, configuration);
            configurationObject.Validate();
            return configurationObject;
        }

        /// <summary>
        /// Retrieve the configuration contained in the database
        /// </summary>
        /// <returns>The initialized <see cref="PublishPluginConfiguration"/></returns>
        public static PublishPluginConfiguration Get()
        {
            // The information set returned here is what the populator fills when the field is
            // missing.
            ConfigurationCard configurationCard = ConfigurationCard.Get(out InformationSet information);

            // The field is loaded only when missing; either way the property below is read from
            // the same card.
            if (!configurationCard.FieldValues.ContainsKey("FISHPUBLISHPLUGINCONFIG"))
            {
                FieldSet configurationPopulateFields = new FieldSet();
                configurationPopulateFields.Add(CardTypeElement.CTCONFIGURATION, "FISHPUBLISHPLUGINCONFIG");
                PopulatorService populator = new PopulatorService();
                populator.Fill(information, configurationPopulateFields);
            }

            // Reads the configuration from the card, whether it was already present or just
            // filled.
            return configurationCard.PublishPluginConfiguration;
        }
        #endregion
    }
}
