/*
 * Represents a project card typed CTPROJECT, with helpers to set its owning and read groups, add
 * assignee sub-cards and resolve its publications. Write access lives in FUSERGROUP as user group
 * card ids, and read access lives in READ-ACCESS. A project is read-only for the current user
 * unless that user has write access on the FUSERGROUP groups. While the card is being updated,
 * each field set through the public SetFieldValue also stamps FISHMODIFIEDBY with the current
 * user.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ProjectObjects
{
    public class Project : LevelCard
    {
        public Project(long cardId) : base(cardId, CardTypeElement.CTPROJECT)
        {
        }

        public Project(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, CardTypeElement.CTPROJECT, projectConfiguration)
        {
        }

        public Project() : base(new ElementName("Project").ToString(), CardTypeElement.CTPROJECT)
        {
            SetSystemFields();
        }

        public LOVFieldValue Status
        {
            get { return (LOVFieldValue)FieldValues["FISHPROJECTSTATUS"]; }
        }

        public PublicationObjectList Publications { get; set; }

        /// <summary>
        /// writeAccess names the owning groups and readAccess the groups allowed to read. Setting
        /// the read groups enforces the owner rules in SetReadAccess.
        /// </summary>
        public void SetSecurityFields(LOVValues writeAccess, LOVValues readAccess)
        {
            var factory = new FieldValueFactory((IProjectConfiguration)null);
            if (writeAccess.Count != 0)
            {
                var userGroupIds = new List<long>();
                // Each LOV value is resolved to its user group card. FUSERGROUP stores the card
                // ids, not the LOV values.
                foreach (LOVValue userGroupValue in writeAccess)
                {
                    UserGroup userGroup = Dalvovia.RalreRa.Components.UserGroup.Get(userGroupValue);
                    userGroupIds.Add(userGroup.CardId);
                }
                base.SetFieldValue(factory.CreateFieldValue(Configuration.GetFieldDefinition("FUSERGROUP"), userGroupIds, (LevelCard)null));
            }
            else if (LevelCardStatus == LevelCardStatus.Create)
            {
                base.SetFieldValue(factory.CreateFieldValue(Configuration.GetFieldDefinition("FUSERGROUP"), new List<long>(), (LevelCard)null));
            }
            var readAccessValue = (MultiLOVFieldValue)factory.CreateFieldValue(Configuration.GetFieldDefinition("READ-ACCESS"), readAccess, (LevelCard)null);
            // The check uses the passed writeAccess values, not the FUSERGROUP field that was just
            // written.
            SetReadAccess(writeAccess, readAccessValue);
        }

        public Assignee CreateNewAssignee(CardValue user)
        {
            var assignee = new Assignee(user);
            // The new assignee is added as a sub-card under FISHASSIGNEES of this project.
            AppendSubCard("FISHASSIGNEES", assignee);
            return assignee;
        }

        public static CardTypes GetCardTypes()
        {
            return CardTypes.Get(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTPROJECT));
        }

        public void SetPublications(PublicationInformationSet publicationInformationSet)
        {
            FieldValue publicationsFieldValue;
            FieldValues.TryGetValue("FISHPUBLICATIONS", out publicationsFieldValue);
            // Takes the card id of every publication version referenced in FISHPUBLICATIONS, in
            // field order.
            List<long> versionRefs = ((MultiCardFieldValue)publicationsFieldValue).Value.Select(cardValue => cardValue.Id).ToList();
            Publications = GetPublicationObjectList(versionRefs, publicationInformationSet.PublicationObjects);
        }

        public override bool ReadOnly()
        {
            var userGroups = (MultiCardFieldValue)FieldValues["FUSERGROUP"];
            // Read-only means the current authorization has no write access on any of the card's
            // FUSERGROUP groups as judged by HasWriteAccessOn.
            return !Authorization.Current.HasWriteAccessOn(userGroups);
        }

        /// <summary>
        /// SetSecurityFields and SetReadAccess call base.SetFieldValue directly, so they do not go
        /// through this stamping.
        /// </summary>
        public override void SetFieldValue(FieldValue fieldValue)
        {
            base.SetFieldValue(fieldValue);
            if (LevelCardStatus == LevelCardStatus.Update)
            {
                var factory = new FieldValueFactory((IProjectConfiguration)null);
                // Calls the base method so the modified-by stamp does not re-enter this override.
                base.SetFieldValue(factory.CreateFieldValue(Configuration.GetFieldDefinition("FISHMODIFIEDBY"), Authorization.Current.UserCardId, (LevelCard)null));
            }
        }

        private static PublicationObjectList GetPublicationObjectList(ICollection<long> versionRefs, PublicationObjectList publicationObjects)
        {
            var publicationObjectList = new PublicationObjectList();
            // Keeps the order of versionRefs and drops ids missing from the set. For example, refs
            // 5, 7, 9 against a set holding 5 and 9 give 5, 9.
            foreach (long versionRef in versionRefs)
            {
                PublicationObject publicationObject;
                if (publicationObjects.TryGetValue(versionRef, out publicationObject))
                {
                    publicationObjectList.Add(publicationObject);
                }
            }
            return publicationObjectList;
        }

        private void SetSystemFields()
        {
            SetFieldValue(new FieldValueFactory((IProjectConfiguration)null).CreateFieldValue("NAME", Element, (LevelCard)null));
        }

        /// <summary>
        /// With no owning groups, read access must be empty. With owning groups and a non-empty
        /// read list, every owning group must be in it. An empty read list is accepted in both
        /// cases.
        /// </summary>
        private void SetReadAccess(LOVValues ownedUserGroups, MultiLOVFieldValue readAccess)
        {
            if (ownedUserGroups.Count == 0)
            {
                if (!readAccess.IsEmpty(false))
                {
                    throw new SecurityRuleViolatedOnOwnerAccessException();
                }
            }
            else if (readAccess.Value.Count > 0)
            {
                foreach (LOVValue ownedUserGroup in ownedUserGroups)
                {
                    if (!readAccess.Contains(ownedUserGroup))
                    {
                        throw new SecurityRuleViolatedOnOwnerAccessException();
                    }
                }
            }
            base.SetFieldValue(readAccess);
        }
    }
}
