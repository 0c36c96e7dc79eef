/*
 * Wraps the translation job leases XML directly as an XmlConfiguration, with no status or
 * list-of-values logic: it reports no list value as used and ignores adds, renames and removals.
 * It only supplies its schema and expected version 1.0 to the base. Create validates each new
 * instance. Get returns the one from the configuration card, first asking PopulatorService to fill
 * the FISHTRANSJOBLEASES field for the card metadata when the card's field values do not contain
 * it.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Core.Services.Populator;

namespace Dalvovia.RalreRa.Components.Settings.TranslationJob
{
    public class TranslationJobLeases:XmlConfiguration
    {
        public const string ExpectedVersion = "1.0";
        private TranslationJobLeases(FieldValue fieldValue, IProjectConfiguration configuration)
            : base(Settings.Base.XmlConfiguration.ConfigurationType.IshTranslationJobLeases, fieldValue, ExpectedVersion, configuration)
        {
        }

        public override bool IsUsed(LovValue lovValue)
        {
            // Always false, so no list value is ever reported as referenced here.
            return false;
        }

        public override void AddValue(LovValue lovValue)
        {

        }

        public override void SetValue(LovValue lovValue)
        {

        }

        public override void RemoveValue(LovValue lovValue)
        {

        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshTranslationJobLeases;
        }

        public static TranslationJobLeases Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            TranslationJobLeases translationJobLeases = new TranslationJobLeases(fieldValue, configuration);
            // Callers of Create always get an instance that has been through Validate.
            translationJobLeases.Validate();
            return translationJobLeases;
        }

        public static TranslationJobLeases Get()
        {                        
            InformationSet metadata;
            ConfigurationCard configurationCard = ConfigurationCard.Get(out metadata);
            if (configurationCard.FieldValues.ContainsKey("FISHTRANSJOBLEASES"))
            {
                return configurationCard.TranslationJobLeases;
            }

            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHTRANSJOBLEASES", true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(metadata, fieldSet);        
            return configurationCard.TranslationJobLeases;
        }
    }
}
