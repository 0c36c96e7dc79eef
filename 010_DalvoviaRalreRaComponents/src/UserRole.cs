namespace Dalvovia.RalreRa.Components
{
    using Dalvovia.RalreRa.Components.Base;
    using Dalvovia.RalreRa.Components.Factories;
    using Dalvovia.RalreRa.Configuration;
    using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
    using Dalvovia.RalreRa.Core;
    using Dalvovia.RalreRa.Core.FieldValueObjects;
    using Dalvovia.RalreRa.Core.Services.Selector;
    using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
    using Dalvovia.Utilities.Common.Exceptions;
    using Dalvovia.Utilities.Logging;

    /// <summary>
    /// User role card identified by its role-name LOV value with an ObjectActive flag; always
    /// editable.
    /// </summary>
    public class UserRole : SystemCard
    {
        public LOVFieldValue UserRoleName
        {
            get
            {
                return (LOVFieldValue)this.FieldValues[USERROLEDictionary.FieldId.UserRoleName];
            }
        }

        /// <summary>
        /// Construct existing user role.
        /// </summary>
        /// <param name="cardId">Card id</param>
        ///
        public UserRole(long cardId)
            : base(cardId, CardTypeElement.CTUSERROLE, USERROLEDictionary.FieldId.UserRoleName, CardTypeDictionary.FieldId.ObjectActive)
        {
        }

        /// <summary>
        /// Create new UserRole.
        /// <para>Currently no methods are available to let a UserRole card <strong>inherit</strong> another UserRole.</para>
        /// </summary>
        /// <param name="userRoleName">User UserRole name.</param>
        ///
        public UserRole(string userRoleName)
            : base(ElementStandard.GenerateElementName(nameof(userRoleName), CardTypeDictionary.LovName.UserRole, userRoleName), userRoleName, CardTypeElement.CTUSERROLE, USERROLEDictionary.FieldId.UserRoleName, CardTypeDictionary.FieldId.ObjectActive)
        { }

        /// <summary>
        /// Determine if a specific Card type is ReadOnly
        /// </summary>
        /// <returns>Boolean indication if the card type is ReadOnly</returns>
        public override bool ReadOnly()
        {
            return false;
        }

        #region Static Methods
        /// <summary>
        /// Get one userrole card using the user role id of the user role
        /// </summary>
        /// <param name="userRoleId">Element external id of the userrole</param>
        /// <param name="informationSet">Information set indicating any errors about the requested objects</param>
        /// <returns>Component userrole</returns>
        public static UserRole Get(string userRoleId, out InformationSet informationSet)
        {
            informationSet = new InformationSet();

            ObjectFilterResultSet cardResultSet;
            UserRoleSelectorService selector = new UserRoleSelectorService();

            // The selector resolves the external id; zero matches or a card that fails validation
            // both raise InvalidObjectException.
            selector.Filter(out cardResultSet, userRoleId);
            if (cardResultSet.Count == 0)
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.UserRole, userRoleId, CatalogDictionary.Attribute.ExternalRef, userRoleId);
            }

            // Only the first match is used if more than one card shares the id.
            UserRole userRole = new UserRole(cardResultSet[0].NoneCardId);
            informationSet.Add(userRole);
            informationSet.Validate();

            if (!informationSet.IsValid(userRole))
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.UserRole, userRoleId, CatalogDictionary.Attribute.ExternalRef, userRoleId);
            }

            return userRole;
        }
        #endregion // #Static Methods
    }
}
