using System.Xml;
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
    /// Configuration for the delete plugin, stored in the FISHDELETEOBJPLUGINCFG field and checked
    /// against its own schema and expected version.
    /// </summary>
    public class DeletePluginConfiguration : BasePluginConfiguration
    {
        #region Constants
        ///<summary>The expected version of the configuration xml</summary>
        public const string ExpectedVersion = "1.0";
        #endregion

        #region Constructors
        ///<summary>Private constructor </summary>
        private DeletePluginConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshDeletePluginConfiguration, fieldValue, ExpectedVersion, configuration) { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Retrieves the <see cref="XmlNamespaceManager"/>
        /// </summary>
        /// <returns>An <see cref="XmlNamespaceManager"/> with the defined namespace resolvers</returns>
        public XmlNamespaceManager CreateXmlNamespaceResolver()
        {
            // Exposes the base resolver publicly so callers can evaluate XPath expressions that
            // use the prefixes declared in this configuration's namespaces element.
            return GetXmlNamespaceResolver();
        }
        #endregion

        #region protected methods
        ///<summary>Retrieve the XML schema for the IshDeletePluginConfiguration</summary>
        protected override string GetSchema()
        {
            return Resources.Schema_IshDeletePluginConfiguration;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Create the configuration from the provided FieldValue
        /// </summary>
        /// <param name="fieldValue">The FieldValue to initialize from when no connection is available to pull the current options</param>
        /// <param name="configuration">The RalreRa configuration, if null the current configuration will be used</param>
        /// <returns>A new, initialized <see cref="DeletePluginConfiguration"/></returns>
        public static DeletePluginConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null) 
        {
            // The constructor only builds the object; validation is a separate step so that a
            // configuration that fails schema or feature checks never reaches the caller.
            DeletePluginConfiguration configurationObject = new DeletePluginConfiguration(fieldValue, configuration);
            // Throws when the xml does not validate, so Create never returns an unchecked
            // instance.
            configurationObject.Validate();
            return configurationObject;
        }

        /// <summary>
        /// Retrieve the configuration contained in the database
        /// </summary>
        /// <returns>The initialized <see cref="DeletePluginConfiguration"/></returns>
        public static DeletePluginConfiguration Get()
        {
            // The card is fetched together with its information set, which is needed below to load
            // a field the card does not yet hold.
            ConfigurationCard configurationCard = ConfigurationCard.Get(out InformationSet information);

            // When the field is already present on the card, no database round trip is needed.
            if (configurationCard.FieldValues.ContainsKey("FISHDELETEOBJPLUGINCFG"))
                return configurationCard.DeletePluginConfiguration;

            FieldSet configurationPopulateFields = new Core.FieldSet();
            // Only this one field is requested, so the fill stays limited to the delete plugin
            // configuration.
            configurationPopulateFields.Add(CardTypeElement.CTCONFIGURATION, "FISHDELETEOBJPLUGINCFG");
            PopulatorService populator = new PopulatorService();
            populator.Fill(information, configurationPopulateFields);

            // After the fill the card holds the field, so the same property serves both paths.
            return configurationCard.DeletePluginConfiguration;
        }
        #endregion
    }
}
