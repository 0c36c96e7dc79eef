/*
 * Represents a user card and checks login passwords against it. ValidatePassword opens its own
 * transaction and locks the card. It loads the password, salt, history, lockout and user-type
 * fields, builds a DalvoviaPassword from them, and compares the attempt. It then writes the
 * updated failure count, lock or last-login fields and commits them before it reports a mismatch
 * or an expired password. Password rules come from project configuration, with an exempt list that
 * switches most rules off for named accounts.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    public class UserCard : NoneCard
    {
        private DalvoviaPasswordSettings _dalvoviaPasswordSettings;
        /// <summary>
        /// These getters cast entries of FieldValues by name, so each field must already be loaded
        /// with the expected type, or the getter fails.
        /// </summary>
        public LOVFieldValue UserName => (LOVFieldValue)FieldValues["USERNAME"];
        public string Name => UserName.Value.Value;
        internal MultiCardFieldValue UserGroupFieldValue => (MultiCardFieldValue)FieldValues["FUSERGROUP"];
        internal MultiLOVFieldValue RightsFieldValue => (MultiLOVFieldValue)FieldValues["RIGHTS"];
        internal LOVFieldValue UserLanguageFieldValue => (LOVFieldValue)FieldValues["FISHUSERLANGUAGE"];
        internal MultiLOVFieldValue UserRolesFieldValue => (MultiLOVFieldValue)FieldValues["FISHUSERROLES"];
        public DalvoviaPasswordSettings DalvoviaPasswordSettings
        {
            get
            {
                // Built on first read and then cached for this card, so later changes to
                // configuration or to the user name are not seen. Reading it needs USERNAME
                // loaded, because Name decides exemption.
                if (_dalvoviaPasswordSettings == null)
                {
                    IDalvoviaPasswordSettings configurationSettings = Configuration.DalvoviaPasswordSettings;
                    if (configurationSettings.IsExemptAccount(Name))
                    {
                        // For exempt accounts only the exempt list and the lockout threshold are
                        // kept. The empty pattern and the zeros in the maximum-age,
                        // history-capacity and minimum-length positions switch off the complexity,
                        // expiry, reuse and length checks in DalvoviaPassword and
                        // DalvoviaPasswordHistory.
                        _dalvoviaPasswordSettings = new DalvoviaPasswordSettings(configurationSettings.ExemptAccountList,
                                                                                configurationSettings.TriesBeforeLockout,
                                                                                "",
                                                                                0,
                                                                                0,
                                                                                0);
                    }
                    else
                    {
                        _dalvoviaPasswordSettings = new DalvoviaPasswordSettings(configurationSettings.ExemptAccountList,
                                                                                configurationSettings.TriesBeforeLockout,
                                                                                configurationSettings.PasswordComplexityPattern,
                                                                                configurationSettings.MaximumPasswordAge,
                                                                                configurationSettings.PasswordHistoryCapacity,
                                                                                configurationSettings.MinimumPasswordLength);
                    }
                }
                return _dalvoviaPasswordSettings;
            }
        }

        public UserCard(long cardId)
            : base(cardId, ISHType.ISHUser)
        {
            // Each constructor marks the card as a system card type.
            SystemCardType = true;
        }
        protected UserCard(UserCard userCard)
            : base(userCard)
        {
            SystemCardType = true;
        }
        protected UserCard(string element)
            : base(element, CardTypeElement.USER, null)
        {
            SystemCardType = true;
        }
        public UserCard(long cardId, CardTypeElement cardType, IProjectConfiguration projectConfiguration)
            : base(cardId, cardType, projectConfiguration)
        {
            SystemCardType = true;
        }

        public override bool ReadOnly()
        {
            return false;
        }

        public override string GetNameField()
        {
            return "USERNAME";
        }

        /// <summary>
        /// Checks a login attempt inside a new transaction of its own, and commits the recorded
        /// attempt before it reports a mismatch. Exceptions thrown inside the scope, for external
        /// or locked users, leave the scope uncompleted, so nothing is committed in those cases.
        /// </summary>
        internal void ValidatePassword(string unEncryptedPassword, bool ignorePasswordExpiration)
        {
            const int PASSWORD_FAIL_COUNT = 1;

            bool passwordMatches;
            DalvoviaPassword dalvoviaPassword;
            InformationSet informationSet = new InformationSet();
            informationSet.Add(this);
            informationSet.Validate();
            using (var transactionScope = TransactionScopeFactory.Create(TransactionScopeOption.RequiresNew))
            {
                informationSet.Lock();
                // Lists every field that this method and InitializeDalvoviaPassword read or write.
                // Those members cast the entries, so removing one here breaks them.
                FieldSet fieldSet = new FieldSet();
                fieldSet.Add(CardTypeElement, "PASSWORD", true);
                fieldSet.Add(CardTypeElement, "MODIFIED-ON", true);
                fieldSet.Add(CardTypeElement, "FISHPASSWORDSALT", true);
                fieldSet.Add(CardTypeElement, "FISHPASSWORDHISTORY", true);
                fieldSet.Add(CardTypeElement, "FISHPASSWORDMODIFIEDON", true);
                fieldSet.Add(CardTypeElement, "FISHFAILEDATTEMPTS", true);
                fieldSet.Add(CardTypeElement, "FISHLOCKED", true);
                fieldSet.Add(CardTypeElement, "FISHLOCKEDSINCE", true);
                fieldSet.Add(CardTypeElement, "FISHLASTLOGINON", true);
                fieldSet.Add(CardTypeElement, "FISHUSERTYPE", true);
                PopulatorService populatorService = new PopulatorService();
                populatorService.Fill(informationSet, fieldSet);

                if (((LOVFieldValue)FieldValues["FISHUSERTYPE"]).Value.Element == "VUSERTYPEEXTERNAL")
                {
                    // Since we no longer allow external users to authenticate, we'll throw this exception if the type of the user is "External user"
                    throw new AccessDeniedException();
                }

                string passwordSaltFieldValue = FieldValues["FISHPASSWORDSALT"].ToString();
                dalvoviaPassword = InitializeDalvoviaPassword(passwordSaltFieldValue);
                // A locked user is rejected before the password is compared, so neither the
                // counter nor the last-login time changes while the card stays locked.
                if (dalvoviaPassword.UserIsLocked)
                {
                    throw new AccessDeniedPasswordLockException();
                }

                passwordMatches = dalvoviaPassword.EqualsToPassword(unEncryptedPassword);
                FieldValueFactory fieldValueFactory = new FieldValueFactory(null);

                if (passwordMatches == false)
                {
                    // A stored count of null is treated as zero.
                    decimal? failedAttemptsValue = (dalvoviaPassword.FailedAttemptsCount ?? 0) + PASSWORD_FAIL_COUNT;
                    SetFieldValue(fieldValueFactory.CreateFieldValue("FISHFAILEDATTEMPTS", failedAttemptsValue, this));

                    long triesBeforeLockout = DalvoviaPasswordSettings.TriesBeforeLockout;
                    // Attempts are being tracked.
                    if (triesBeforeLockout > 0)
                    {
                        // Example: with TriesBeforeLockout 3 and a stored count of 2, the new
                        // count 3 reaches the limit and the card is locked with a UTC timestamp.
                        // With a limit of zero or less, this method only counts failures.
                        if (failedAttemptsValue >= triesBeforeLockout)
                        {
                            SetFieldValue(fieldValueFactory.CreateFieldValue("FISHLOCKED", "TRUE", true, this));
                            SetFieldValue(fieldValueFactory.CreateFieldValue("FISHLOCKEDSINCE", DateTime.UtcNow, this));
                        }
                    }
                }
                else
                {
                    // A match records the UTC login time and resets the counter to zero, so a
                    // lockout needs failures in a row with no successful login between them.
                    SetFieldValue(fieldValueFactory.CreateFieldValue("FISHLASTLOGINON", DateTime.UtcNow, this));
                    SetFieldValue(fieldValueFactory.CreateFieldValue("FISHFAILEDATTEMPTS", 0, this));
                }

                DepositorService depositorService = new DepositorService();
                // Flush writes the changed fields and Complete commits them, including a failed
                // attempt, before the mismatch exception below.
                depositorService.Flush(informationSet);

                transactionScope.Complete();
            }
            // The mismatch is reported only after the commit, so the raised failure count and any
            // lock are kept.
            if (passwordMatches == false)
            {
                throw new AccessDeniedException();
            }

            // Expiry is checked only after a matching password, and is skipped for exempt accounts
            // or when the caller asks to ignore it. A correct but expired password therefore still
            // has its login time and counter reset before AccessDeniedPasswordAgedOutException is
            // thrown.
            if (DalvoviaPasswordSettings.IsExemptAccount(Name) == false && ignorePasswordExpiration == false && dalvoviaPassword.IsPasswordExpired())
            {
                throw new AccessDeniedPasswordAgedOutException();
            }
        }

        /// <summary>
        ///  Verifies whether the user logging in is a specific user type
        /// </summary>
        /// <param name="userTypeId">The short name of the user type</param>
        /// <returns>true if the user type matches, otherwise false</returns>
        public virtual bool IsUserType(string userTypeId)
        {
            // Makes an exact, case-sensitive comparison with the LOV element of FISHUSERTYPE,
            // which must already be loaded.
            return ((LOVFieldValue)FieldValues["FISHUSERTYPE"]).Value.Element == userTypeId;
        }

        /// <summary>
        ///  Verifies whether a user is an internal type
        /// </summary>
        /// <returns>true if the user is an internal, otherwise false</returns>
        public bool IsInternalUser()
        {
            return IsUserType("VUSERTYPEINTERNAL");
        }

        /// <summary>
        /// The history is copied into a new queue, a missing counter or date stays null, and the
        /// card counts as locked only when the FISHLOCKED element is exactly TRUE, the value
        /// written on lockout.
        /// </summary>
        protected DalvoviaPassword InitializeDalvoviaPassword(string passwordSalt)
        {
            string passwordFieldValue = FieldValues["PASSWORD"].ToString();
            Queue<string> passwordHistoryFieldValue = new Queue<string>(((MultiStringFieldValue)FieldValues["FISHPASSWORDHISTORY"]).Value);
            DateTime? passwordModifiedOn = ((DateFieldValue)FieldValues["FISHPASSWORDMODIFIEDON"]).Value;
            decimal? failedAttempts = ((NumberFieldValue)FieldValues["FISHFAILEDATTEMPTS"]).Value;
            bool userIsLocked = ((LOVFieldValue)FieldValues["FISHLOCKED"]).Value.Element == "TRUE";

            return new DalvoviaPassword(DalvoviaPasswordSettings, passwordFieldValue, passwordSalt, passwordHistoryFieldValue, passwordModifiedOn, failedAttempts, userIsLocked);
        }
    }//end class
}//end
