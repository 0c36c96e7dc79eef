/*
 * Handles the publication output status configuration XML, supplying its own schema resource and
 * expected version 1.0. Its user-role handling matches the project variant: base checks first,
 * then the initial statuses and the transitions for values of the user-role list. Create builds
 * the instance through a private constructor and validates it. Get reads it from the configuration
 * card, populating the FISHPUBSTATECONFIG field first when the card does not have it.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Components.Settings.Status.Base;


namespace Dalvovia.RalreRa.Components.Settings.Status
{
    public class PublicationOutputStatusConfiguration : StatusConfiguration
    {
        /// <summary>
        /// Public, so callers can read the version this configuration expects.
        /// </summary>
        public const string ExpectedVersion = "1.0";

        private PublicationOutputStatusConfiguration(FieldValue fieldValue, IProjectConfiguration configuration)
            : base(XmlConfiguration.ConfigurationType.IshPublicationOutputStatusConfiguration, "DPUBSTATUS", fieldValue, ExpectedVersion, configuration)
        {
        }

        public override bool IsUsed(LovValue lovValue)
        {
            // A value the base setting already uses is reported without further checks.
            if (base.IsUsed(lovValue))
            {
                return true;
            }

            if (lovValue.LovId != UserRoleLovDefinition.Id)
            {
                return false;
            }

            // Only user-role values reach here; either an initial status for the role or a
            // transition naming it makes it used.
            return InitialStatuses.IsUsed(UserRoleLovDefinition, lovValue) || StatusTransitions.IsUsed(UserRoleLovDefinition, lovValue);
        }

        /// <summary>
        /// Only user role renames are handled here, in the transitions and the initial statuses;
        /// other list values are left to the base setting.
        /// </summary>
        public override void SetValue(LovValue lovValue)
        {
            // The base runs first, for every list, before the user-role filter below.
            base.SetValue(lovValue);

            if (lovValue.LovId != UserRoleLovDefinition.Id)
            {
                return;
            }

            StatusTransitions.SetValue(UserRoleLovDefinition, lovValue);
            InitialStatuses.SetValue(UserRoleLovDefinition, lovValue);
        }

        public override void Validate()
        {
            base.Validate();

            // Stops after the base pass when the Validated flag is set, skipping the role checks.
            if (Validated)
            {
                return;
            }

            LOVValues lovValues = new LOVValueManagement().GetLOVValues(UserRoleLovDefinition.Id);

            // Passes true, as the annotation and project variants do; content objects pass false.
            ValidateUserRolesOnInitialStatuses(lovValues, true);
            ValidateUserRolesOnStatusTransitions(lovValues);
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshPublicationOutputStatusConfiguration;
        }

        public static PublicationOutputStatusConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            PublicationOutputStatusConfiguration publicationOutputStatusConfiguration = new PublicationOutputStatusConfiguration(fieldValue, configuration);
            publicationOutputStatusConfiguration.Validate();
            return publicationOutputStatusConfiguration;
        }

        public static PublicationOutputStatusConfiguration Get()
        {
            InformationSet metadata;
            var configurationCard = ConfigurationCard.Get(out metadata);

            // The card field values are checked first; the populator runs only when this key is
            // missing.
            if (configurationCard.FieldValues.ContainsKey("FISHPUBSTATECONFIG"))
            {
                return configurationCard.PublicationOutputStatusConfiguration;
            }

            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHPUBSTATECONFIG", true);

            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(metadata, fieldSet);
            return configurationCard.PublicationOutputStatusConfiguration;
        }
    }
}
