namespace Dalvovia.RalreRa.Components
{
    using Dalvovia.RalreRa.Components.Base;
    using Dalvovia.RalreRa.Configuration;
    using Dalvovia.RalreRa.Configuration.Factories;
    using Dalvovia.RalreRa.Configuration.Interfaces;
    using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
    using Dalvovia.RalreRa.Core;
    using Dalvovia.RalreRa.Core.FieldValueObjects;
    using Dalvovia.RalreRa.Core.Management;
    using Dalvovia.RalreRa.Core.Services.Selector;
    using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
    using Dalvovia.Utilities.Common;
    using Dalvovia.Utilities.Common.Exceptions;
    using Dalvovia.Utilities.Logging;

    /// <summary>
    /// User group cards are used for user rights. They can be used like roles and belong to at least one user.
    /// </summary>
    /// <example>
    /// Create a new user group
    /// <code lang="CS" title="Create a user group card." source="..\..\examples\UserGroup.cs" region="UserGroupAdd" />
    /// First read the user group, then delete after.
    /// <code lang="CS" title="Let Structure create an user group" source="..\..\examples\UserGroup.cs" region="UserGroupDeleteCard" />
    /// </example>
    public class UserGroup : SystemCard
    {
        /// <summary>
        /// The cast requires the user-group name field to be configured as a list-of-values field.
        /// </summary>
        public LOVFieldValue UserGroupName
        {
            get
            {
                return (LOVFieldValue)this.FieldValues[USERGROUPDictionary.FieldId.UserGroupName];
            }
        }

        /// <summary>
        /// Construct existing user group.
        /// </summary>
        /// <param name="cardId">Card id</param>
        /// <example>
        /// <code source="..\..\examples\UserGroup.cs" region="UserGroupGet"/>
        ///</example>
        public UserGroup(long cardId) : base(cardId, CardTypeElement.CTUSERGROUP, USERGROUPDictionary.FieldId.UserGroupName, CardTypeDictionary.FieldId.ObjectActive, projectConfiguration: null)
        {
        }

        /// <summary>
        /// Create new user group.
        /// </summary>
        /// <param name="userGroupName">User group name.</param>
        /// <example>
        /// Create a new user group.
        /// <code source="..\..\examples\UserGroup.cs" region="UserGroupAdd"/>
        ///</example>
        public UserGroup(string userGroupName) : base(Dalvovia.RalreRa.Components.Factories.ElementStandard.GenerateElementName(nameof(userGroupName), CardTypeDictionary.LovName.UserGroup, userGroupName), userGroupName, CardTypeElement.CTUSERGROUP, USERGROUPDictionary.FieldId.UserGroupName, CardTypeDictionary.FieldId.ObjectActive)
        {
        }

        /// <summary>
        /// Determine if a specific Card type is ReadOnly
        /// </summary>
        /// <returns>Boolean indication if the card type is ReadOnly</returns>
        /// <example>
        /// Indicate if the user group card is read only.
        /// <code source="..\..\examples\UserGroup.cs" region="UserGroupIsReadOnly"/>
        /// </example>
        public override bool ReadOnly()
        {
            return false;
        }

        /// <summary>
        /// Retrieve the LOV value associated with userGroupName (shorthand for g:usergroup)
        /// </summary>
        /// <returns>object attribues of catalog LOV definition DUSERGROUP</returns>
        /// <example>
        /// Retrieve the LOV value associated with userGroupName (shorthand for g:usergroup)
        /// <code source="..\..\examples\UserGroup.cs" region="UserGroupConvertToReadAccess"/>
        /// </example>
        public LOVValue ConvertToReadAccess()
        {
            return this.LovValue;
        }

        #region Static Methods
        /// <summary>
        /// Get existing user group card.
        /// </summary>
        /// <param name="userGroupName">User group card lov.</param>
        /// <returns>UserGroup component.</returns>
        /// <example>
        /// Get the user group card.
        /// <code source="..\..\examples\UserGroup.cs" region="UserGroupGet"/>
        /// </example>
        public static UserGroup Get(LOVValue userGroupName)
        {
            // The final argument is passed as true; a name with no matching user-group card fails
            // in this lookup before validation runs.
            CardValue cardValue = CardValueManagement.Create(CardValueType.Other).GetCardValue(userGroupName.Element,
                new FieldPossibleMembers(CardTypeElement.CTUSERGROUP), true);
            UserGroup userGroup = new UserGroup(cardValue.Id);

            InformationSet informationSet = new InformationSet();
            informationSet.Add(userGroup);
            informationSet.Validate();
            if (!informationSet.IsValid(userGroup))
            {
                throw new InvalidObjectException("usergroup", userGroupName.Value, CatalogDictionary.Attribute.Element, userGroupName.Element);
            }
            return userGroup;
        }

        /// <summary>
        /// Get one usergroup card using the user group id of the user group
        /// </summary>
        /// <param name="userGroupId">Element external id of the usergroup</param>
        /// <param name="informationSet">Information set indicating any errors about the requested objects</param>
        /// <returns>Component usergroup</returns>
        /// <example>
        /// Get user group with given externalid (external) and the information set indicating any errors about the requested objects
        /// <code source="..\..\examples\UserGroup.cs" region="UserGroupGetOne"/>
        /// </example>
        public static UserGroup Get(string userGroupId, out InformationSet informationSet)
        {
            informationSet = new InformationSet();

            ObjectFilterResultSet cardResultSet;
            UserGroupSelectorService selector = new UserGroupSelectorService();

            selector.Filter(out cardResultSet, userGroupId);
            if (cardResultSet.Count == 0)
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.UserGroup, userGroupId, CatalogDictionary.Attribute.ExternalRef, userGroupId);
            }

            UserGroup userGroup = new UserGroup(cardResultSet[0].NoneCardId);
            informationSet.Add(userGroup);
            informationSet.Validate();

            if (!informationSet.IsValid(userGroup))
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.UserGroup, userGroupId, CatalogDictionary.Attribute.ExternalRef, userGroupId);
            }

            return userGroup;
        }

        /// <summary>
        /// Returns the corresponding LOVValues of the given external card values
        /// </summary>
        /// <param name="userGroups">The external userGroups(can be of superTeam)</param>
        /// <returns>The LOVValues of the given userGroup card values</returns>
        /// <example>
        /// Get the LOV values of the given external user groups<br />
        /// <code source="..\..\examples\UserGroup.cs" region="UserGroupGetLovValues" />
        /// </example>
        public static LOVValues GetLovValues(CardValues userGroups)
        {
            //Get the LOVDefinition associated with this UserGroup card.
            long userGroupLovDefinitionId = ProjectConfiguration.Current.GetLOVDefinition(CatalogDictionary.ObjectName.UserGroup).Id;

            //Create LOVValues collection that contains all LOV Values for this LOVDefinition.
            LOVValueManagement LOVValueManagement = new LOVValueManagement();
            // All user-group LOV values are loaded once, so each lookup in the loop below is in
            // memory rather than a query.
            LOVValues definedLOVValues = LOVValueManagement.GetLOVValues(userGroupLovDefinitionId);

            //Loop through each passed cardValue and to find the corresponding LOV.
            LOVValues correspondingLovValues = new LOVValues();
            LOVValue correspondingLovValue;
            foreach (CardValue userGroup in userGroups)
            {
                // Matched on the element of the card value; one unknown group aborts the whole
                // conversion with no partial result.
                if (definedLOVValues.TryGetValue(userGroup.Element, out correspondingLovValue) == false)
                {
                    throw new InvalidObjectException("UserGroupName", userGroup.Value, CatalogDictionary.Attribute.ExternalRef, userGroup.Element);
                }

                correspondingLovValues.Add(correspondingLovValue);
            }

            return correspondingLovValues;
        }
        #endregion // #Static Methods
    }
}
