/*
 * Wraps the AI assistant configuration field value as an XmlConfiguration with version "1.0" and
 * the IshAIAssistantConfiguration schema from resources, and exposes it parsed as
 * AiAssistantXmlConfiguration. Create builds an instance and runs the base Validate before handing
 * it out. Get reads the configuration card and loads the FISHAIASSISTANTCONFG field on demand when
 * the card does not have it yet. IsUsed always reports false and the list-of-values hooks do
 * nothing.
 */
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Populator;

namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public class AiAssistantConfiguration : XmlConfiguration
    {
        private const string ExpectedVersion = "1.0";

        public AiAssistantXmlConfiguration XmlConfiguration { get; }
        public AiAssistantConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) :
            base(ConfigurationType.IshAIAssistantConfiguration, fieldValue, ExpectedVersion, configuration, xmlConfigTransform: null)
        {
            // Parsing happens in the constructor, before Create calls Validate, so empty or
            // malformed text throws here first.
            XmlConfiguration = new AiAssistantXmlConfiguration(this.ToString());
        }

        public override bool IsUsed(LovValue lovValue) => false;
        public override void AddValue(LovValue lovValue) { }
        public override void SetValue(LovValue lovValue) { }
        public override void RemoveValue(LovValue lovValue) { }

        protected override string GetSchema() => Resources.Schema_IshAIAssistantConfiguration;

        public static AiAssistantConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            var aiAssistantConfiguration = new AiAssistantConfiguration(fieldValue, configuration);
            aiAssistantConfiguration.Validate();
            return aiAssistantConfiguration;
        }

        public static AiAssistantConfiguration Get()
        {
            var configurationCard = ConfigurationCard.Get(out var informationSet);
            // When the field was not loaded with the card, it is added to a field set and filled
            // into the information set returned alongside the card before the property is read.
            if (configurationCard.FieldValues.ContainsKey("FISHAIASSISTANTCONFG"))
                return configurationCard.AiAssistantConfiguration;

            var fieldSet = new FieldSet();
            fieldSet.Add(Dalvovia.RalreRa.Configuration.CardTypeElement.CTCONFIGURATION, "FISHAIASSISTANTCONFG", true);
            new PopulatorService().Fill(informationSet, fieldSet);
            return configurationCard.AiAssistantConfiguration;
        }
    }
}
