/*
 * Wraps the translation configuration field value, parses its xml into a
 * TranslationXmlConfiguration, and checks it against the project's lists of values. IsUsed and
 * SetValue let list-of-values management ask whether a language, resolution or status is
 * referenced, and rename references in place. SetValue clears Validated so the next Validate
 * rechecks. Validate resolves the DLANGUAGE, DRESOLUTION, DSTATUS and DUSERGROUP lists, then runs
 * the language path, resolution, status and metadata checks in turn. The first invalid reference
 * stops validation with an XMLParseErrorException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Components.Settings.Status;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// Represents the ITranslationConfiguration object located on the levelcard. It is the container of the raw configuration information.
    /// </summary>
    public class TranslationConfiguration : XmlConfiguration
    {
        /// <summary>
        /// Passed to the base class as the configuration version this code expects.
        /// </summary>
        public const string ExpectedVersion = "2.1";

        public TranslationXmlConfiguration XmlConfiguration { get; }

        /// <summary>
        /// Private, so outside code obtains instances through Create, which validates immediately,
        /// or through Get.
        /// </summary>
        private TranslationConfiguration(FieldValue fieldValue, IProjectConfiguration configuration)
            : base(ConfigurationType.IshTranslationConfiguration, 
                  fieldValue, 
                  ExpectedVersion, 
                  configuration)
        {
            // Parses the base class's string form of the field value. Every later check and change
            // goes through this parsed tree.
            XmlConfiguration = new TranslationXmlConfiguration(ToString());
        }

        public override bool IsUsed(LovValue lovValue)
        {
            // IsUsed resolves the definition through the base class. SetValue uses
            // ProjectConfiguration.Current instead.
            LOVDefinition lovDefinition = GetLOVDefinition(lovValue.LovId);
            if (XmlConfiguration.Parameters.IsUsed(lovDefinition, lovValue)) return true;
            if (XmlConfiguration.LanguagePaths.IsUsed(lovDefinition, lovValue)) return true;
            if (lovDefinition.Element.Equals("DSTATUS", StringComparison.OrdinalIgnoreCase))
            {
                // When at least one translationstatuses group exists, only the statuses those
                // groups reference count as used.
                if (XmlConfiguration.TranslationStatusesGroups.Any())
                {
                    if (XmlConfiguration.TranslationStatusesGroups.Any(x => x.IsUsed(lovDefinition, lovValue)))
                        return true;
                }
                else
                {
                    // With no translationstatuses groups, these five status element names are
                    // treated as in use. For example, a configuration without such groups reports
                    // VSTATUSTRANSLATED as used.
                    if (new List<string>
                        {
                            "VSTATUSTOBETRANSLATED",
                            "VSTATUSINTRANSLATION",
                            "VSTATUSTRANSLATIONINREVIEW",
                            "VSTATUSTRANSLATED",
                            "VSTATUSTRANSLATIONREJECTED"
                        }.Any(elem => elem == lovValue.Element))
                        return true;
                }
            }
            return false;
        }

        public override void AddValue(LovValue lovValue)
        {
        }

        public override void SetValue(LovValue lovValue)
        {
            // Renames matching resolution and language references directly in the parsed xml.
            // Statuses are not rewritten here.
            LOVDefinition lovDefinition = ProjectConfiguration.Current.GetLOVDefinition(lovValue.LovId);
            XmlConfiguration.Parameters.SetValue(lovDefinition, lovValue);
            XmlConfiguration.LanguagePaths.SetValue(lovDefinition, lovValue);
            // Forces the next Validate call to recheck the renamed references instead of returning
            // early.
            Validated = false; 
        }

        public override void RemoveValue(LovValue lovValue)
        {
        }

        public override void Validate()
        {
            base.Validate();

            // Only the base check runs when the configuration is already marked validated.
            if (Validated)
                return;

            LOVValueManagement lovValueManagement = new LOVValueManagement();

            LOVValues languages =
                lovValueManagement.GetLOVValues(GetLOVDefinition("DLANGUAGE").Id);

            // The language values are gathered once and reused by both the language path check and
            // the metadata check.
            UniqueStringList languageStrings = new UniqueStringList();
            foreach (LOVValue language in languages)
            {
                languageStrings.Add(language.Value);
            }
            ValidateGenerationScheme(languageStrings);

            LOVValues resolutions = lovValueManagement.GetLOVValues(GetLOVDefinition("DRESOLUTION").Id);
            ValidateParameters(resolutions);

            LOVValues statuses = lovValueManagement.GetLOVValues(GetLOVDefinition("DSTATUS").Id);
            ValidateTranslationStatuses(statuses);

            LOVValues userGroups = lovValueManagement.GetLOVValues(GetLOVDefinition("DUSERGROUP").Id);
            ValidateMetadataConfigurations(userGroups, languageStrings);
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshTranslationConfiguration;
        }

        private void ValidateGenerationScheme(UniqueStringList languages)
        {
            foreach (LanguagePath languagePath in
                XmlConfiguration.LanguagePaths.LanguagePathList)
            {
                // Both ends of every language path must be an existing DLANGUAGE value, compared
                // by value text. The From language is checked before the To language.
                if (!(languages.Contains(languagePath.From)))
                    throw new XMLParseErrorException(Type.ToString(),
                        "from language '" + languagePath.From + "' is invalid");
                if (!(languages.Contains(languagePath.To)))
                    throw new XMLParseErrorException(Type.ToString(),
                        "to language '" + languagePath.To + "' is invalid");
            }
        }

        private void ValidateParameters(LOVValues resolutions)
        {
            foreach (Parameter parameter in XmlConfiguration.Parameters)
            {
                foreach (Resolution resolution in parameter.Resolutions)
                {
                    // The flag passed to TryGetValue is true only for element-type resolutions,
                    // matching the distinction IsUsed makes between element and value.
                    if (!(resolutions.TryGetValue(resolution.Value, (resolution.IshValueType == "element"), out _)))
                        throw new XMLParseErrorException(Type.ToString(),
                            "resolution '" + resolution.Value + "' is invalid");
                }
            }
        }

        private void ValidateTranslationStatuses(LOVValues statuses)
        {
            ContentObjectStatusConfiguration statusConfiguration = ContentObjectStatusConfiguration.Get();

            foreach (TranslationStatuses translationStatuses in XmlConfiguration.TranslationStatusesGroups)
            {
                foreach (TranslationStatus translationStatus in translationStatuses)
                {
                    LOVValue lovValue;
                    // A status reference must name an existing DSTATUS value. The flag true is
                    // passed here, and the error message asks for the status's element name.
                    if (!statuses.TryGetValue(translationStatus.Reference, true, out lovValue))
                        throw new XMLParseErrorException(Type.ToString(),
                            "Status of type '" + translationStatus.Type + "' with reference '" + translationStatus.Reference + "' is invalid. Use element name of an existing status.");
                    // An automatic status must also be one of the initial statuses of the content
                    // object status configuration, compared without regard to case.
                    if (translationStatus.TranslationStatusType == TranslationStatusType.Automatic)
                    {
                        var isInitialStatus = false;
                        foreach (var initial in statusConfiguration.InitialStatuses)
                        {
                            // The inner break leaves only the key loop, so this check also stops
                            // the outer loop once a match is found.
                            if (isInitialStatus) break;
                            foreach (var statusReference in initial.Statuses.Keys)
                            {
                                if (translationStatus.Reference.Equals(statusReference, StringComparison.OrdinalIgnoreCase))
                                {
                                    isInitialStatus = true;
                                    break;
                                }
                            }
                        }
                        if (!isInitialStatus)
                            throw new XMLParseErrorException(Type.ToString(),
                                "Status of type '" + translationStatus.Type + "' with reference '" + translationStatus.Reference + "' is invalid. Status is not configured as initial.");
                    }
                }
            }
        }

        private void ValidateMetadataConfigurations(LOVValues userGroups, UniqueStringList languages)
        {
            foreach (TranslationIshFields translationIshFields in XmlConfiguration.TranslationObject.CopyFromSource.IshFields)
            {
                foreach (TranslationIshField translationIshField in translationIshFields.Fields)
                {
                    try
                    {
                        // Each ishfield name under copyfromsource must resolve to a field
                        // definition. A ConfigurationException is turned into a parse error that
                        // carries its description.
                        this.GetFieldDefinition(translationIshField.Name);
                    }
                    catch (ConfigurationException exc)
                    {
                        throw new XMLParseErrorException(Type.ToString(), Authorization.Current.GetErrorDescription(exc));
                    }
                }
            }

            // Validate condition expressions
            try
            {
                // Checks the condition expressions collected from the xml by the feature report. A
                // ConditionFilterException becomes a parse error with its description.
                XmlConfiguration.FeatureReport.Validate();
            }
            catch (ConditionFilterException exc)
            {
                throw new XMLParseErrorException(Type.ToString(), exc.Description);
            }
        }

        public static TranslationConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            TranslationConfiguration output = new TranslationConfiguration(fieldValue, configuration);
            // Validation runs before returning, so Create either returns a checked configuration
            // or throws.
            output.Validate();
            return output;
        }

        public static TranslationConfiguration Get()
        {
            ConfigurationCard card = ConfigurationCard.Get(out InformationSet informationSet);
            // When the configuration card already holds the FTRANSLATIONCONFIGURATION field value,
            // its configuration is returned directly.
            if (card.FieldValues.ContainsKey("FTRANSLATIONCONFIGURATION"))
            {
                return card.TranslationConfiguration;
            }

            FieldSet fieldSet = new FieldSet
            {
                {CardTypeElement.CTCONFIGURATION, "FTRANSLATIONCONFIGURATION", true}
            };
            PopulatorService populatorService = new PopulatorService();
            // Loads the missing field into the information set the card was read from, then reads
            // the card's configuration again.
            populatorService.Fill(informationSet, fieldSet);

            return card.TranslationConfiguration;
        }
    }
}
