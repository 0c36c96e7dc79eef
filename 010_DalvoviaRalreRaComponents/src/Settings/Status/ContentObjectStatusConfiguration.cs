/*
 * Wraps the content object status configuration XML, version 3.0, and keeps its initial statuses
 * in step with the user-role list. Unlike the annotation, project and publication output variants,
 * it also reacts when user roles are added or removed, creating or dropping an initial-status
 * entry per role. Its Validate fills in an entry for each known role that lacks one. IsUsed,
 * however, counts a user role as used only through the status transitions. Create validates the
 * new instance; Get returns the one held by the configuration card.
 */
using System.Collections.Generic;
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
    public class ContentObjectStatusConfiguration : StatusConfiguration
    {
        /// <summary>
        /// Passed to the base constructor as the expected version, and public so other code can
        /// read it.
        /// </summary>
        public const string ExpectedVersion = "3.0";

        private ContentObjectStatusConfiguration(FieldValue fieldValue, IProjectConfiguration configuration)
            : base(XmlConfiguration.ConfigurationType.IshContentObjectStatusConfiguration, "DSTATUS", fieldValue, ExpectedVersion, configuration)
        {
        }

        public override bool IsUsed(LovValue lovValue)
        {
            if (base.IsUsed(lovValue))
            {
                return true;
            }

            // Initial-status entries are not consulted, so a role counts as used only when a
            // transition mentions it.
            return lovValue.LovId == UserRoleLovDefinition.Id && StatusTransitions.IsUsed(UserRoleLovDefinition, lovValue);
        }

        public override void AddValue(LovValue lovValue)
        {
            base.AddValue(lovValue);

            if (lovValue.LovId == UserRoleLovDefinition.Id)
            {
                // A new user role gets an empty initial-status entry; InitialStatuses.AddValue
                // skips roles that already have one.
                InitialStatuses.AddValue(UserRoleLovDefinition, lovValue);
            }
        }

        public override void SetValue(LovValue lovValue)
        {
            base.SetValue(lovValue);

            if (lovValue.LovId != UserRoleLovDefinition.Id)
            {
                return;
            }

            StatusTransitions.SetValue(UserRoleLovDefinition, lovValue);
            // A rename moves the role's initial-status entry to the new name, and the transitions
            // follow it too.
            InitialStatuses.SetValue(UserRoleLovDefinition, lovValue);
        }

        public override void RemoveValue(LovValue lovValue)
        {
            base.RemoveValue(lovValue);

            if (lovValue.LovId == UserRoleLovDefinition.Id)
            {
                // Removing a role also drops its initial-status entry and detaches that element
                // from the XML.
                InitialStatuses.RemoveValue(UserRoleLovDefinition, lovValue);
            }
        }

        public override void Validate()
        {
            base.Validate();

            if (Validated)
            {
                return;
            }

            LOVValues lovValues = new LOVValueManagement().GetLOVValues(UserRoleLovDefinition.Id);

            // The flag is false here, where the other status configurations pass true; roles with
            // no entry are then added in the loop below.
            ValidateUserRolesOnInitialStatuses(lovValues, false);
            // UsedUserRoles returns a fresh list, so this snapshot does not grow as entries are
            // added in the loop.
            List<string> usedUserRoles = InitialStatuses.UsedUserRoles;
            foreach (LOVValue lovValue in lovValues)
            {
                // Example: with roles Author and Reviewer in the list and only Author in the XML,
                // Reviewer gets a new empty InitialStates element.
                if (!usedUserRoles.Contains(lovValue.Value))
                {
                    InitialStatuses.AddValue(UserRoleLovDefinition, new LovValue(lovValue));
                }
            }
            ValidateUserRolesOnStatusTransitions(lovValues);
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshContentObjectStatusConfiguration;
        }

        public static ContentObjectStatusConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            ContentObjectStatusConfiguration contentObjectStatusConfiguration = new ContentObjectStatusConfiguration(fieldValue, configuration);
            contentObjectStatusConfiguration.Validate();
            return contentObjectStatusConfiguration;
        }

        public static ContentObjectStatusConfiguration Get()
        {
            InformationSet metadata;
            var configurationCard = ConfigurationCard.Get(out metadata);

            // The populator runs only when the card's field values lack this key.
            if (configurationCard.FieldValues.ContainsKey("FSTATECONFIGURATION"))
            {
                return configurationCard.ContentObjectStatusConfiguration;
            }

            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FSTATECONFIGURATION", true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(metadata, fieldSet);
            return configurationCard.ContentObjectStatusConfiguration;
        }
    }
}
