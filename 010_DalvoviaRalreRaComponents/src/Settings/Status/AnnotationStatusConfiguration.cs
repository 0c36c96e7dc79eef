/*
 * Wraps the annotation status configuration XML as a StatusConfiguration and adds user-role
 * handling on top of the base list-value logic. IsUsed and SetValue first defer to the base. Then,
 * only for values from the user-role list, they consult or update both the initial statuses and
 * the status transitions. Instances come from Create, which always runs Validate before returning,
 * or from Get, which reads the instance held by the configuration card.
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
    public class AnnotationStatusConfiguration : StatusConfiguration
    {
        /// <summary>
        /// Passed to the base constructor as the version this configuration expects.
        /// </summary>
        private const string ExpectedVersion = "1.0";

        private AnnotationStatusConfiguration(FieldValue fieldValue, IProjectConfiguration configuration)
            : base(XmlConfiguration.ConfigurationType.IshAnnotationStatusConfiguration, "DANNOTATIONSTATUS", fieldValue, ExpectedVersion, configuration)
        {
        }

        public override bool IsUsed(LovValue lovValue)
        {
            // A value the base check already reports as used wins; only user-role values are
            // looked at further.
            if (base.IsUsed(lovValue))
            {
                return true;
            }

            if (lovValue.LovId != UserRoleLovDefinition.Id)
            {
                return false;
            }

            // A user role counts as used when either an initial-status entry or a transition
            // refers to it.
            return InitialStatuses.IsUsed(UserRoleLovDefinition, lovValue) || StatusTransitions.IsUsed(UserRoleLovDefinition, lovValue);
        }

        public override void SetValue(LovValue lovValue)
        {
            base.SetValue(lovValue);

            if (lovValue.LovId != UserRoleLovDefinition.Id)
            {
                return;
            }

            // Both collections are updated so they refer to the renamed role.
            StatusTransitions.SetValue(UserRoleLovDefinition, lovValue);
            InitialStatuses.SetValue(UserRoleLovDefinition, lovValue);
        }

        public override void Validate()
        {
            base.Validate();

            // Nothing more is checked when the Validated flag is set after the base pass.
            if (Validated)
            {
                return;
            }

            // The current user-role list values are read once and shared by both role checks
            // below.
            LOVValues lovValues = new LOVValueManagement().GetLOVValues(UserRoleLovDefinition.Id);

            ValidateUserRolesOnInitialStatuses(lovValues, true);
            ValidateUserRolesOnStatusTransitions(lovValues);
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshAnnotationStatusConfiguration;
        }


        public static AnnotationStatusConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            AnnotationStatusConfiguration annotationStatusConfiguration = new AnnotationStatusConfiguration(fieldValue, configuration);
            annotationStatusConfiguration.Validate();
            return annotationStatusConfiguration;
        }


        public static AnnotationStatusConfiguration Get()
        {
            InformationSet metadata;
            // Get yields both the card and its metadata; the metadata is needed only if the field
            // has to be populated below.
            var configurationCard = ConfigurationCard.Get(out metadata);

            if (configurationCard.FieldValues.ContainsKey("FISHANNOTATIONSTATECONFG"))
            {
                return configurationCard.AnnotationStatusConfiguration;
            }

            FieldSet fieldSet = new FieldSet();
            // When the card's field values lack this key, the field is requested for the
            // CTCONFIGURATION card type and PopulatorService fills it into the metadata before the
            // property is read.
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHANNOTATIONSTATECONFG", true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(metadata, fieldSet);
            return configurationCard.AnnotationStatusConfiguration;
        }
    }
}
