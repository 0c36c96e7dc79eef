using System.Linq;
using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Metrics
{
    /// <summary>
    /// Configuration for metrics, stored in FISHMETRICSCONFIGURATION. Beyond the schema it has no
    /// extra rules and does not depend on any list values.
    /// </summary>
    public class MetricsConfiguration : XmlConfiguration
    {
        #region Constants
        ///<summary>The expected version of the configuration xml</summary>
        public const string ExpectedVersion = "1.0";
        #endregion

        #region Constructors
        ///<summary>Constructor </summary>
        public MetricsConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshMetricsConfiguration, fieldValue, ExpectedVersion, configuration) { }
        #endregion

        #region External Configuration Implementation
        ///<inheritdoc />
        public override bool IsUsed(LovValue lovValue)
        {
            // Metrics settings do not reference list values, so deleting or renaming a value never
            // affects this configuration.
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

        #region Protected methods
        ///<summary>Retrieve the XML schema for the IshMetricsConfiguration</summary>
        protected override string GetSchema()
        {
            // The schema resource must match ExpectedVersion; the base class checks both.
            return Resources.Schema_IshMetricsConfiguration;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Create the configuration from the provided FieldValue
        /// </summary>
        /// <param name="fieldValue">The FieldValue to initialize from when no connection is available to pull the current options</param>
        /// <param name="configuration">The RalreRa configuration, if null the current configuration will be used</param>
        /// <returns>A new, initialized <see cref="MetricsConfiguration"/></returns>
        public static MetricsConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            // The constructor is public here, but Create is the way to obtain an instance that has
            // already been validated.
            MetricsConfiguration configurationObject = new MetricsConfiguration(fieldValue, configuration);
            // Throws on schema or version mismatch, before the instance is handed out.
            configurationObject.Validate();
            return configurationObject;
        }

        /// <summary>
        /// Retrieve the configuration contained in the database
        /// </summary>
        /// <returns>The initialized <see cref="MetricsConfiguration"/></returns>
        public static MetricsConfiguration Get()
        {
            // Loads the card and the information set used to fill a missing field.
            ConfigurationCard configurationCard = ConfigurationCard.Get(out InformationSet information);

            // Present on the card already, so no fill is needed.
            if (configurationCard.FieldValues.ContainsKey("FISHMETRICSCONFIGURATION"))
                return configurationCard.MetricsConfiguration;

            FieldSet configurationPopulateFields = new FieldSet();
            // Requests only the metrics field.
            configurationPopulateFields.Add(CardTypeElement.CTCONFIGURATION, "FISHMETRICSCONFIGURATION");
            PopulatorService populator = new PopulatorService();
            populator.Fill(information, configurationPopulateFields);

            // After the fill the card's property reflects the loaded field.
            return configurationCard.MetricsConfiguration;
        }
        #endregion
    }
}
