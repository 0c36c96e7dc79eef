namespace Dalvovia.RalreRa.Components
{
    using System;
    using System.Collections.Generic;
    using Dalvovia.RalreRa.Components.Factories;
    using Dalvovia.RalreRa.Components.FolderObjects;
    using Dalvovia.RalreRa.Components.LovObjects;
    using Dalvovia.RalreRa.Configuration;
    using Dalvovia.RalreRa.Configuration.Interfaces;
    using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
    using Dalvovia.RalreRa.Configuration.Setup.LOV;
    using Dalvovia.RalreRa.Core;
    using Dalvovia.RalreRa.Core.Factories;
    using Dalvovia.RalreRa.Core.FieldValueObjects;
    using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
    using Dalvovia.RalreRa.Core.Helpers;
    using Dalvovia.RalreRa.Core.Identity;
    using Dalvovia.RalreRa.Core.Management;
    using Dalvovia.RalreRa.Core.Services.Selector;
    using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
    using Dalvovia.Utilities.Common;
    using Dalvovia.Utilities.Common.Exceptions;
    using Dalvovia.Utilities.Logging;
    using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

    /// <summary>
    /// Users component is used to Add, Delete,Update and Commit user cards.
    /// </summary>
    /// <example>
    /// Create a new internal user
    /// <code lang="CS" title="Create a new internal user" source="..\..\examples\User.cs" region="UserCreateInternalUser" />
    /// Create a new external user. To create an external user we do not commit against the AddAPI, but we flush the data to the object database and to the document database.
    /// <code lang="CS" title="Create a new external user" source="..\..\examples\User.cs" region="UserCreateExternalUser" />
    /// Update an existing user. 
    /// <code lang="CS" title="Update an existing user" source="..\..\examples\User.cs" region="UserUpdateCard" />
    /// Delete an existing user. Note that deleting a user also means that the user is removed from the database and is flagged as historical data.
    /// <code lang="CS" title="Delete an existing user " source="..\..\examples\User.cs" region="UserDeleteCard" />
    /// </example>
    public class User : UserCard
    {
        /// <summary>
        /// Lazily built from the user-name LOV definition and this card's element; the new-user
        /// constructor sets it eagerly instead, so both paths share one cached instance per card.
        /// </summary>
        public LovValue LovValue
        {
            get
            {
                return _lovValue ?? (_lovValue = LovValueFactory.GenerateLovValue(_lovDefinition, Element, true));
            }
        }

        /// <summary>
        /// The cast assumes the ExternalId field definition is multi-valued string; a different
        /// configured type throws InvalidCastException here.
        /// </summary>
        public MultiStringFieldValue ExternalIds
        {
            get { return (MultiStringFieldValue)FieldValues[USERDictionary.FieldId.ExternalId]; }
        }

        public LOVFieldValue Locked
        {
            get
            {
                return (LOVFieldValue)FieldValues[USERDictionary.FieldId.Locked];
            }
        }

        /// <summary>
        /// Construct existing user.
        /// </summary>
        /// <param name="cardId">Card id</param>
        /// <example>
        /// Get user component
        /// <code source="..\..\examples\User.cs" region="UserGet" />
        /// </example>
        public User(long cardId) : base(cardId)
        {
            // Only these two constructors load the LOV definition; the constructor taking a
            // project configuration leaves it null, so LovValue and anything touching the user
            // name fail on such an instance.
            _lovDefinition = ProjectConfiguration.Current.GetLOVDefinition(CatalogDictionary.ObjectName.UserName);
        }

        public User(UserCard userCard) : base(userCard)
        {
            _lovDefinition = ProjectConfiguration.Current.GetLOVDefinition(CatalogDictionary.ObjectName.UserName);
        }

        /// <summary>
        /// Construct existing user.
        /// </summary>
        /// <param name="cardId">Card id</param>
        /// <param name="projectConfiguration">Get user from different project</param>
        /// <example>
        /// Get user from project configuration
        /// <code source="..\..\examples\User.cs" region="UserGetFromProjectConfig" />
        /// </example>
        public User(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, CardTypeElement.USER, projectConfiguration)
        {
        }

        /// <summary>
        /// New-user constructor: requires an ambient transaction because the LOV value is flushed
        /// before the card itself is committed, and both must succeed or roll back together.
        /// </summary>
        public User(string userName, LOVFieldValue userType) : base(Dalvovia.RalreRa.Components.Factories.ElementStandard.GenerateElementName(nameof(userName), CardTypeDictionary.LovName.User, userName)) //begin for new instance
        {
            if (System.Transactions.Transaction.Current == null)
            {
                throw new NotImplementedException("Creating the User is only implemented when a transaction was already started!");
            }
            _lovDefinition = ProjectConfiguration.Current.GetLOVDefinition(CatalogDictionary.ObjectName.UserName);

            // set required field LOVFieldValue UserName
            _lovValue = LovValueFactory.GenerateLovValue(_lovDefinition, Element, userName, string.Empty);
            // The flush must come before LovUserName is set, otherwise the card would point at a
            // LOV entry the AddApi cannot yet see.
            _lovValue.Flush(); // You can flush multiple times. This flush is required to make the LOV available to the AddApi.

            /*
                USERDictionary.FieldId.LovUserName
                // Mandatory field that cannot contain a name that already exists in the database for another Card. This field cannot be translated.
                // So there must not be a localized field for the current language in the project, so you need to remove the localized field from the LOV Source Table
            */
            FieldValueFactory fieldValueFactory = new FieldValueFactory();
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.LovUserName, _lovValue));

            /*
                USERDictionary.FieldId.Name
                // Contains the login name of the user
                // Mandatory field that cannot contain a name that already exists in the database for another user. This field can be translated.
            */
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.Name, userName));

            /*
                USERDictionary.FieldId.ObjectActive
                // Indicates if the object is still in use, set the value to true at creation time, represents: Is the user enabled?
                // Mandatory field
            */
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(CardTypeDictionary.FieldId.ObjectActive, CatalogDictionary.FieldValue.True, true));

            /*
                USERDictionary.FieldId.UserDisabled
                // Mandatory field, should be filled in at creation time.
                // When it is set to True will prevent someone logging in with this user.
            */
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.UserDisabled, "FALSE", true));

            /*
                USERDictionary.FieldId.Locked
                // Mandatory field, should be filled in at creation time.
                // Field to indicate when a user is locked from logging in.
            */
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.Locked, "FALSE", true));

            /*
                USERDictionary.FieldId.FailedLoginAttempts
                // Mandatory field, should be filled in at creation time.
                // Field that indicates how many failed attempt a user had to login.
            */
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.FailedLoginAttempts, 0));

            // Goes through this class's override, which falls to the default case for the user
            // type, so the type is on the card before the Internal check below reads it.
            SetFieldValue(userType);

            // by default we set the External Id to the UserName when creating a new internal user (required field)
            if (userType.Value.Element == UserTypesDictionary.LovName.Internal)
            {
                // An internal user must carry its login name among its external ids;
                // CheckExternalId rejects the card at validation time otherwise.
                base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.ExternalId, userName));
            }
        } //end for new instance

        /// <summary>
        /// With these methods you can change the password of a user. 
        /// </summary>
        /// <example>
        /// Setting password when creating a user
        /// <code source="..\..\examples\User.cs" region="UserCreateInternalUser" />
        /// Change the password of an existing user
        /// <code source="..\..\examples\User.cs" region="UserChangeExistingPassword" />
        /// </example>
        public void SetPassword(string oldPassword, string newPassword)
        {
            // Note there no authentication processing(Directory/Salt/AddOnAuthentication) done there even if it was enabled! Just sets the password pro-actively

            ValidateAndSetPassword(newPassword, oldPassword);
        }

        /// <summary>
        /// Adds a Favorites Folder for the User
        /// Note:  Only supported during card creation. 
        /// </summary>
        /// <param name="favoritesFolder">The favorites folder root folder</param>
        /// <example>
        /// Add favorite folder 
        /// <code source="..\..\examples\User.cs" region="UserAddFavoritesFolder" />
        /// </example>
        public void AddFavoritesFolder(FavoritesFolder favoritesFolder)
        {
            // Only a card still in New status accepts a favorites root folder; an existing user
            // throws even if the field is empty.
            if (this.LevelCardStatus != LevelCardStatus.Create)
            {
                throw new NotImplementedException("The Favorites Folder can only be add during creation");
            }
            var fieldValueFactory = new FieldValueFactory();
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.FavoritesRootFolder, favoritesFolder.CardValue));
        }

        /// <summary>
        /// Typed FieldValues
        /// </summary>
        /// <param name="fieldValue">Typed FieldValues</param>
        /// <example>
        /// Reset password back to empty string
        /// <code source="..\..\examples\User.cs" region="UserResetOldPassword" />
        /// </example>
        public override void SetFieldValue(FieldValue fieldValue)
        {
            // Several user fields carry side effects, so callers are routed through dedicated
            // paths instead of a plain field write.
            switch (fieldValue.FieldDefinition.Element)
            {
                case USERDictionary.FieldId.FavoritesRootFolder:
                    {
                        throw new NotImplementedException("Use the AddFavoritesFolder() method to add a Favorites Folder");
                    }
                case USERDictionary.FieldId.Password:
                    {
                        // The incoming value is treated as plain text and hashed with the stored
                        // salt; no old password is checked on this path.
                        ValidateAndSetPassword(fieldValue.ToString());
                        return;
                    }
                case USERDictionary.FieldId.ExternalId:
                    {
                        MultiStringFieldValue newExternalIds = (MultiStringFieldValue)fieldValue;
                        // Validation runs before the length check and the write, so an empty list
                        // or a list missing the login name of an internal user is never stored.
                        CheckExternalId(newExternalIds);
                        SetExternalIds(newExternalIds);
                        return;
                    }
                case USERDictionary.FieldId.Name:
                    {
                        // Renaming changes the LOV record as well as the card, so it is refused
                        // outside a transaction to keep both consistent.
                        if (System.Transactions.Transaction.Current == null)
                        {
                            throw new NotImplementedException("Updating the UserName is only implemented when a transaction was already started!");
                        }
                        string name = fieldValue.ToString();

                        // The old name is kept so the matching external id can be swapped for the
                        // new name below.
                        string oldUserName = this.LovValue.Value;
                        try
                        {
                            // The LOV setter rejects values such as a name already used by another
                            // card; that failure is rethrown as an invalid value for the field.
                            this.LovValue.Value = name;
                        }
                        catch (Exception ex)
                        {
                            throw new InvalidValueException(fieldValue.ToString(), ex.Message);
                        }

                        if (this.IsInternalUser())
                        {
                            MultiStringFieldValue externalNames = this.ExternalIds;

                            List<string> newExternalNames = new List<string>();
                            bool isExistingExternalName = false;
                            // Every external id equal to the old name, ignoring case, is replaced
                            // in place; others keep their order. Example: old "jdoe", ids
                            // ["JDoe","x"], new "jsmith" gives ["jsmith","x"].
                            foreach (string externalId in externalNames)
                            {
                                if (externalId.Equals(oldUserName, StringComparison.OrdinalIgnoreCase))
                                {
                                    newExternalNames.Add(name);
                                    isExistingExternalName = true;
                                    continue;
                                }
                                newExternalNames.Add(externalId);
                            }
                            // For external user the externalId can be anything, for internal user the external name should at least contain the full login name, not only the prefix before the "@"
                            if (isExistingExternalName == false && newExternalNames.Exists(x => x.Equals(name, StringComparison.OrdinalIgnoreCase)) == false)
                            {
                                newExternalNames.Add(name);
                            }
                            base.SetFieldValue(new FieldValueFactory().CreateFieldValue(USERDictionary.FieldId.ExternalId, newExternalNames));
                        }
                        // The Name field is written last, after the LOV and external ids, so a
                        // failure above leaves the name unchanged.
                        base.SetFieldValue(fieldValue);
                        break;
                    }
                case CardTypeDictionary.FieldId.ObjectActive:
                    {
                        if (System.Transactions.Transaction.Current == null)
                        {
                            throw new NotImplementedException("Updating the ObjectActive field is only implemented when a transaction was already started!");
                        }
                        try
                        {
                            // The LOV active flag follows the field: only the True list value
                            // enables it, any other value disables it.
                            this.LovValue.IsActive = ((LOVFieldValue)fieldValue).Value.Element == CatalogDictionary.FieldValue.True;
                        }
                        catch (Exception ex)
                        {
                            throw new InvalidValueException(fieldValue.ToString(), ex.Message);
                        }
                        // the above operation will not fire any type of change event since the LOVValue it independent from the card values, hence the below set field value.
                        base.SetFieldValue(fieldValue);
                        break;
                    }
                case USERDictionary.FieldId.CardGroup:
                    {
                        // This logic expands the definition of an external group(which can be nested), into a flattened list of associated direct user groups.
                        FieldValue directUserGroup = new FieldValueFactory().CreateFieldValue(USERDictionary.FieldId.UserGroup, Dalvovia.RalreRa.Components.UserGroup.GetLovValues(((MultiCardFieldValue)fieldValue).Value));
                        base.SetFieldValue(directUserGroup);
                        base.SetFieldValue(fieldValue); //Note: setting this after the direct user groups, because those are more important
                        return;
                    }
                case USERDictionary.FieldId.Locked:
                    {
                        // The incoming value is ignored: any write to Locked always unlocks the
                        // user and resets the lock fields.
                        UnlockUser();
                        return;
                    }
                default:
                    {
                        base.SetFieldValue(fieldValue);
                        return;
                    }
            }
        }

        /// <summary>
        /// Check if the external ID is correctly filled.
        /// This method allows you to check an updated user card before committing
        /// </summary>
        /// <example>
        /// Check if the externalId is valid. For internal users this is the userName.
        /// <code source="..\..\examples\User.cs" region="UserCheckExternalIdOfInternalUser" />
        /// Check if the externalId is valid. For external users this is the userName.
        /// <code source="..\..\examples\User.cs" region="UserCheckExternalIdOfExternalUser" />
        /// </example>
        public void CheckExternalId()
        {
            CheckExternalId(ExternalIds);
        }

        /// <summary>
        /// <para>Flag a user card for deletion</para>
        /// </summary>
        /// <example>
        /// Flag the user a deletion with the appropriate user group
        /// <code source="..\..\examples\User.cs" region="UserDeleteCard" />
        /// </example>
        public override void FlagForDeletion()
        {
            // The LOV record is flagged first so the next Commit flushes its removal along with
            // the card deletion.
            this.LovValue.FlagForDeletion();

            base.FlagForDeletion();
        }

        /// <summary>
        /// Will commit user card updates in the database.
        /// </summary>
        /// <example>
        /// With this method you can change commit your changes:<br />
        /// - <code source="..\..\examples\User.cs" region="UserCreateInternalUser" />
        /// - <code source="..\..\examples\User.cs" region="UserUpdateCard" />
        /// - <code source="..\..\examples\User.cs" region="UserDeleteCard" />
        /// </example>
        public override void Commit()
        {
            // Only changed and deleted users touch the LOV; new users already flushed theirs in
            // the constructor, and other states go straight to the base commit.
            switch (LevelCardStatus)
            {
                case LevelCardStatus.Update:
                    {
                        if (System.Transactions.Transaction.Current == null)
                        {
                            throw new NotImplementedException("Updating the user is only implemented when a transaction was already started!");
                        }
                        // For removing a login the USERNAME is blanked out, so we need to remove the corresponding record in the lov via the compare
                        LovValue.Flush();

                        break;
                    }
                case LevelCardStatus.FlaggedForDeletion:
                    {
                        if (System.Transactions.Transaction.Current == null)
                        {
                            throw new NotImplementedException("Deleting the user is only implemented when a transaction was already started!");
                        }

                        LovValue.Flush();
                        break;
                    }
            }

            base.Commit();
        }


        private readonly LOVDefinition _lovDefinition;
        private LovValue _lovValue;

        #region Methods
        private void ValidateAndSetPassword(string newUnencryptedPassword, string oldUnencryptedPassword = "")
        {
            FieldValueFactory fieldValueFactory = new FieldValueFactory();

            // Note there no authentication processing(Directory/Salt/AddOnAuthentication) done there even if it was enabled! Just sets the password pro-actively
            string salt = FieldValues[USERDictionary.FieldId.PasswordSalt].ToString();
            // A user without a salt gets one generated and stored before hashing, so the first
            // password set also fixes the salt.
            if (string.IsNullOrEmpty(salt))
            {
                salt = DalvoviaPasswordHelper.GenerateRandomSalt();
                base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.PasswordSalt, salt));
            }
            DalvoviaPassword dalvoviaPassword = InitializeDalvoviaPassword(salt);

            // If the old password is not empty, check if the old password is the correct current password
            if (oldUnencryptedPassword != "" && !dalvoviaPassword.EqualsToPassword(oldUnencryptedPassword))
            {
                throw new AccessDeniedException();
            }

            var newPassword = new DalvoviaPassword(dalvoviaPassword, newUnencryptedPassword);
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.Password, newPassword.ToString()));
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.PasswordModifiedOn, newPassword.PasswordModifiedOn));
            // The history is copied into a new list so the stored field does not share the
            // password object's collection.
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.PasswordHistory, new List<string>(newPassword.PasswordHistory.List.ToArray())));

            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.FailedLoginAttempts, newPassword.FailedAttemptsCount));
            // Setting a new password clears an existing lock, including LockedSince and the
            // failed-attempt counter.
            if (newPassword.UserIsLocked)
            {
                UnlockUser();
            }
        }


        private void CheckExternalId(MultiStringFieldValue externalIds)
        {
            // Empty external ids are refused for every user type; only internal users also need
            // the login name among them.
            if (externalIds.IsEmpty(false))
            {
                throw new MissingValueLevelCardException(USERDictionary.FieldId.ExternalId, Name, "The ExternalId cannot be empty", string.Empty, string.Empty,
                    CardTypeElement.USER.ToString(), IshConverter.ToString(externalIds.FieldDefinition.Id), externalIds.FieldDefinition.Element, externalIds.FieldDefinition.Type.ToString(),
                    IshConverter.ToString(externalIds.FieldDefinition.Min), IshConverter.ToString(externalIds.FieldDefinition.Max));
            }

            if (IsInternalUser())
            {
                CheckExternalIdContainsUserName(externalIds);
            }
        }

        private void CheckExternalIdContainsUserName(MultiStringFieldValue externalIds)
        {
            bool isExistingExternalName = false;

            // Compared with the Name field as it stands on the card, so a rename must set Name
            // before this check passes.
            string currentUserName = this.FieldValues[USERDictionary.FieldId.Name].ToString();

            foreach (string externalId in externalIds.Value)
            {
                if (externalId.Equals(currentUserName, StringComparison.OrdinalIgnoreCase))
                {
                    isExistingExternalName = true;
                    continue;
                }
            }
            if (isExistingExternalName == false)
            {
                throw new InvalidValueLevelCardException(externalIds.ToString(), externalIds.FieldDefinition.Element, Name, "FISHEXTERNALID must contain the user name for an internal user.",
                    IshConverter.ToString(CardId), base.Element, CardType.ToString(),
                    IshConverter.ToString(externalIds.FieldDefinition.Id), externalIds.FieldDefinition.Element, externalIds.FieldDefinition.Type.ToString(),
                    IshConverter.ToString(externalIds.FieldDefinition.Min), IshConverter.ToString(externalIds.FieldDefinition.Max));
            }
        }

        private void SetExternalIds(MultiStringFieldValue fieldValue)
        {
            foreach (string externalId in fieldValue.Value)
            {
                // Each id is limited to 255 characters; one longer id rejects the whole list and
                // nothing is stored.
                if (externalId.Length > 255L)
                {
                    throw new ObjectTooLongException("ExternalId", externalId, IshConverter.ToString(255L));
                }
            }
            base.SetFieldValue(fieldValue);
        }


        private void UnlockUser()
        {
            FieldValueFactory fieldValueFactory = new FieldValueFactory();

            // All three writes go to the base to avoid the Locked case above, which would call
            // this method again without end.
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.Locked, "FALSE", true));
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.LockedSince, (DateTime?)null));
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(USERDictionary.FieldId.FailedLoginAttempts, 0));
        }
        #endregion // #Methods
        #region Static Methods

        /// <summary>
        /// Get an existing user card
        /// </summary>
        /// <param name="userRef">User Reference</param>
        /// <returns></returns>
        /// <example>
        /// Get users
        /// <code source="..\..\examples\User.cs" region="UserGet" />
        /// </example>
        public static User Get(long userRef)
        {
            Dalvovia.RalreRa.Core.InformationSet informationSet;
            return Get(userRef, out informationSet);
        }

        /// <summary>
        /// Get user
        /// </summary>
        /// <param name="userRef">The card id</param>
        /// <param name="informationSet">Information set indicating any errors about the requested objects</param>
        /// <returns>Component user</returns>
        /// <example>
        /// Get users with information set
        /// <code source="..\..\examples\User.cs" region="UserGetWithInformationSet" />
        /// </example>
        public static User Get(long userRef, out InformationSet informationSet)
        {
            informationSet = new InformationSet();

            string cardId = IshConverter.ToString(userRef);
            // Using selector also so ready for full team support
            ObjectFilterResultSet cardResultSet;
            UserSelectorService selector = new UserSelectorService();
            // Lookup by card id goes through the selector, so a missing id or one the selector
            // filters out ends in InvalidObjectException.
            selector.Filter(out cardResultSet, userRef);
            if (cardResultSet.Count == 0)
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.User, cardId, CatalogDictionary.Attribute.TridionRef, cardId);
            }

            // Only the first match is used; the id lookup is expected to return at most one card.
            User user = new User(cardResultSet[0].NoneCardId);
            informationSet.Add(user);
            informationSet.Validate();

            // The card is also refused when its validation reports errors, not only when it is
            // missing.
            if (!informationSet.IsValid(user))
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.User, cardId, CatalogDictionary.Attribute.TridionRef, cardId);
            }

            return user;
        }

        /// <summary>
        /// Get one user card using the user id of the user
        /// </summary>
        /// <param name="userId">Element external id of the user</param>
        /// <param name="informationSet">Information set indicating any errors about the requested objects</param>
        /// <returns>Component user</returns>
        /// <example>
        /// Get user with given externalid (external) and the information set indicating any errors about the requested objects
        /// <code source="..\..\examples\User.cs" region="UserGetOne" />
        /// </example>
        public static User Get(string userId, out InformationSet informationSet)
        {
            informationSet = new InformationSet();

            ObjectFilterResultSet cardResultSet;
            UserSelectorService selector = new UserSelectorService();

            selector.Filter(out cardResultSet, userId);
            if (cardResultSet.Count == 0)
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.User, userId, CatalogDictionary.Attribute.ExternalRef, userId);
            }

            User user = new User(cardResultSet[0].NoneCardId);
            informationSet.Add(user);
            informationSet.Validate();

            if (!informationSet.IsValid(user))
            {
                throw new InvalidObjectException(CardTypeDictionary.CardName.User, userId, CatalogDictionary.Attribute.ExternalRef, userId);
            }

            return user;
        }

        /// <summary>
        /// Get an existing user card
        /// </summary>
        /// <param name="informationSet">An InformationSet</param>
        /// <returns></returns>
        /// <remarks>
        /// If the connection is not authenticated the cardValue of the current user from CAE is used.
        /// If using the connect to AD the superadmin will be very likely the CAE user for an unauthenticated connection.
        /// </remarks>
        /// <example>
        /// Get current user
        /// <code source="..\..\examples\User.cs" region="UserGetCurrentUser" />
        /// </example>
        public static User Get(out Dalvovia.RalreRa.Core.InformationSet informationSet)
        {
            informationSet = new Dalvovia.RalreRa.Core.InformationSet();
            string cardIdValue;

            // Unauthenticated sessions go through the selector lookup, while authenticated ones
            // load the card directly by its id.
            long userCardId = Authorization.Current.UserCardId;
            cardIdValue = IshConverter.ToString(userCardId);
            if (Authorization.Current.IsAuthenticated == false)
            {
                //superadmin when unauthenticated
                return User.Get(userCardId, out informationSet);
            }
            else
            {
                User user = new User(userCardId);
                informationSet.Add(user);
                informationSet.Validate();

                if (!informationSet.IsValid(user))
                {
                    throw new InvalidObjectException(CardTypeDictionary.CardName.User, cardIdValue, CatalogDictionary.Attribute.TridionRef, cardIdValue);
                }

                return user;
            }
        }

        /// <summary>
        /// Create a CardValue for the given User card
        /// </summary>
        /// <param name="userRef">Card id for the User card, e.g. AddAPI notify value</param>
        /// <returns>Element, CardLabel and card id of the requested card</returns>
        /// <example>
        /// Get the card value for a user
        /// <code source="..\..\examples\User.cs" region="UserGetCardValue" />
        /// </example>
        public static CardValue GetCardValue(long userRef)
        {
            try
            {
                CardValueManagement cardValueManagement = CardValueManagement.Create(CardValueType.Other);
                return cardValueManagement.GetCardValue(userRef, false);
            }
            catch (Exception)
            {
                string userId = IshConverter.ToString(userRef);
                throw new InvalidObjectException(CardTypeDictionary.CardName.User, userId, CatalogDictionary.Attribute.TridionRef, userId);
            }
        }

        /// <summary>
        /// Get the cardtypes with fieldtypes for the User card
        /// </summary>
        /// <returns>Returns the CardTypes of the user card</returns>
        /// <example>
        /// Get the available cardtypes for a user including the fieldtypes.
        /// <code source="..\..\examples\User.cs" region="UserGetCardTypes" />
        /// </example>
        public static CardTypes GetCardTypes()
        {
            return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.USER);
        }
        #endregion // #Static Methods
    }
}
