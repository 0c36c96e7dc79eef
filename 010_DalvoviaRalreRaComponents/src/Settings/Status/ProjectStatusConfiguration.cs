/*
 * Wraps the project status configuration XML, version 1.0, with the same user-role handling as the
 * annotation variant. IsUsed checks the base first and then, for user-role values, the initial
 * statuses and transitions, and SetValue passes renames of user roles on to both collections. Its
 * constructor is public, so an instance can be made without the Validate call that Create
 * performs. Get returns the instance from the configuration card and asks PopulatorService to fill
 * the FISHPROJECTSTATECONFG field when the card's field values lack it.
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
    public class ProjectStatusConfiguration : StatusConfiguration
    {
        private const string ExpectedVersion = "1.0";

        public ProjectStatusConfiguration(FieldValue fieldValue, IProjectConfiguration configuration)
            : base(XmlConfiguration.ConfigurationType.IshProjectStatusConfiguration, "DPROJECTSTATUS", fieldValue, ExpectedVersion, configuration)
        {
        }

        public override bool IsUsed(LovValue lovValue)
        {
            // Anything the base already reports as used stays used.
            if (base.IsUsed(lovValue))
            {
                return true;
            }

            // Values from lists other than user roles are decided by the base alone.
            if (lovValue.LovId != UserRoleLovDefinition.Id)
            {
                return false;
            }

            return InitialStatuses.IsUsed(UserRoleLovDefinition, lovValue) || StatusTransitions.IsUsed(UserRoleLovDefinition, lovValue);
        }

        public override void SetValue(LovValue lovValue)
        {
            base.SetValue(lovValue);

            if (lovValue.LovId != UserRoleLovDefinition.Id)
            {
                return;
            }

            // Both transitions and initial statuses are given the renamed role.
            StatusTransitions.SetValue(UserRoleLovDefinition, lovValue);
            InitialStatuses.SetValue(UserRoleLovDefinition, lovValue);
        }

        public override void Validate()
        {
            base.Validate();

            if (Validated)
            {
                return;
            }

            // Fetched once for the two role checks that follow.
            LOVValues lovValues = new LOVValueManagement().GetLOVValues(UserRoleLovDefinition.Id);

            ValidateUserRolesOnInitialStatuses(lovValues, true);
            ValidateUserRolesOnStatusTransitions(lovValues);
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshProjectStatusConfiguration;
        }

        public static ProjectStatusConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            ProjectStatusConfiguration projectStatusConfiguration = new ProjectStatusConfiguration(fieldValue, configuration);
            projectStatusConfiguration.Validate();
            return projectStatusConfiguration;
        }

        public static ProjectStatusConfiguration Get()
        {
            InformationSet metadata;
            var configurationCard = ConfigurationCard.Get(out metadata);

            // When the card already holds the field, no population step runs.
            if (configurationCard.FieldValues.ContainsKey("FISHPROJECTSTATECONFG"))
            {
                return configurationCard.ProjectStatusConfiguration;
            }

            FieldSet fieldSet = new FieldSet();
            // The field is requested as part of the CTCONFIGURATION card type.
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHPROJECTSTATECONFG", true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(metadata, fieldSet);
            return configurationCard.ProjectStatusConfiguration;
        }
    }
}
