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
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Dalvovia.RalreRa.Components.Settings.Plugins
{
    /// <summary>
    /// Configuration for the write plugin, stored in FISHWRITEOBJPLUGINCFG. Its expected version is
    /// 2.0, unlike the 1.0 of the delete and publish plugins.
    /// </summary>
    public class WritePluginConfiguration : BasePluginConfiguration
    {
        #region Constants
        ///<summary>The expected version of the configuration xml</summary>
        public const string ExpectedVersion = "2.0";
        #endregion

        #region Constructors
        ///<summary>Private constructor </summary>
        private WritePluginConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshWritePluginConfiguration, fieldValue, ExpectedVersion, configuration) { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Retrieves the <see cref="XmlNamespaceManager"/>
        /// </summary>
        /// <returns>An <see cref="XmlNamespaceManager"/> with the defined namespace resolvers</returns>
        public XmlNamespaceManager CreateXmlNamespaceResolver()
        {
            // Exposes the namespace prefixes declared in this configuration so callers can
            // evaluate prefixed XPath against documents they process.
            return GetXmlNamespaceResolver();
        }
        #endregion

        #region protected methods
        ///<summary>Retrieve the XML schema for the WritePluginConfiguration</summary>
        protected override string GetSchema()
        {
            // The schema must match ExpectedVersion 2.0; changing one without the other makes
            // every stored configuration fail validation.
            return Resources.Schema_IshWritePluginConfiguration;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Create the configuration from the provided FieldValue
        /// </summary>
        /// <param name="fieldValue">The FieldValue to initialize from when no connection is available to pull the current options</param>
        /// <param name="configuration">The RalreRa configuration, if null the current configuration will be used</param>
        /// <returns>A new, initialized <see cref="WritePluginConfiguration"/></returns>
        public static WritePluginConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            // Construction and validation are split so that the object exists before its
            // validation runs.
            WritePluginConfiguration configurationObject = new WritePluginConfiguration(fieldValue, configuration);
            // Validation errors surface here as exceptions rather than as a half-usable object.
            configurationObject.Validate();
            return configurationObject;
        }

        /// <summary>
        /// Retrieve the configuration contained in the database
        /// </summary>
        /// <returns>The initialized <see cref="WritePluginConfiguration"/></returns>
        public static WritePluginConfiguration Get()
        {
            // Loads the card and the information set that the populator needs for a missing field.
            ConfigurationCard configurationCard = ConfigurationCard.Get(out InformationSet information);

            // Fill only when the card lacks the field, avoiding a database query on every call.
            if (!configurationCard.FieldValues.ContainsKey("FISHWRITEOBJPLUGINCFG"))
            {
                FieldSet configurationPopulateFields = new FieldSet();
                configurationPopulateFields.Add(CardTypeElement.CTCONFIGURATION, "FISHWRITEOBJPLUGINCFG");
                PopulatorService populator = new PopulatorService();
                populator.Fill(information, configurationPopulateFields);
            }

            // Same property on both paths; after a fill the card holds the new value.
            return configurationCard.WritePluginConfiguration;
        }
        #endregion
    }
}
