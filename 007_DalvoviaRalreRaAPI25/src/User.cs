/*
 * Exposes user account operations (lookup, search, role checks, create, update, delete, passwords
 * and preferences) over XML strings and delegates each one to a single business user object
 * created in the constructor. Most methods follow the same order: record entry with a timer token,
 * call InitializeMethod, conform identifiers, validate the incoming XML against a schema, build
 * field collections, have the business user check system fields, and then make the business call.
 * ThrowOnException turns selected business exceptions into rights or read-only exceptions before
 * the outer catch wraps them. Results are serialized to XML and validated against an output schema
 * before they are returned. Each obsolete out-parameter overload just forwards to the overload
 * that returns a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Preferences;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;

namespace Dalvovia.RalreRa.API25 {
    /// <summary>
    /// API entry point for user accounts; every public method validates its input, delegates to the
    /// business user and wraps any failure in an RalreRaException after logging it.
    /// </summary>
    public class User : APIClass, API.Interfaces.API25.IUser25 {
        /// <summary>
        /// Assigned only by the constructors and reused by every later call on this instance, so
        /// all operations of one API object go through the same business user.
        /// </summary>
        private readonly Business.User _user;

        /// <summary>
        /// Chains to the bool constructor with true, so the base class sets up the call context
        /// itself.
        /// </summary>
        public User() : this(true) {
        }
        /// <summary>
        /// Passes false to the base and sets up the call context explicitly instead, after the
        /// login succeeds. The applicationName argument is not read here.
        /// </summary>
        public User(string applicationName, string userName, string passWord) : base(false) {
            var application = new Application();
            // Login and InitializeCallContext sit outside the try, so their exceptions reach the
            // caller as thrown, without the logging and wrapping applied to the business user
            // construction below.
            application.Login(userName, passWord, true);
            Contract.InitializeCallContext(null);
            // A failure while building the business user is logged and wrapped, so a caller only
            // has to catch RalreRaException for it.
            try {
                _user = new Business.User();
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }
        public User(bool initializeCallContext) : base(initializeCallContext) {
            try {
                _user = new Business.User();
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetMetadata(long userRef, string xmlRequestedMetadata, out string xmlObjectList) {
            // The whole body is a forward; tracing, validation, exception mapping and wrapping all
            // happen in the overload that returns a value.
            xmlObjectList = GetMetadata(userRef, xmlRequestedMetadata);
        }

        /// <summary>
        /// Looks up one user by numeric reference and returns the user object list XML.
        /// </summary>
        public string GetMetadata(long userRef, string xmlRequestedMetadata) {
            // Only userRef goes into the entry record; the XML argument is traced on its own line
            // because it can be long.
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userRef) }, new object[] { userRef }, true);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            // Runs before the try, so an exception from it escapes without the error logging and
            // wrapping in the catch below.
            InitializeMethod();
            try {
                // The conformed card id, not the raw userRef, is what reaches the business call.
                long cardId = NumericStandard.ConformCardId(nameof(userRef), userRef);
                // Validation takes the XML by ref and may replace the string; the replaced value
                // is what gets parsed and also what the catch logs.
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
                var ishFieldsRequestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                // Requested fields are checked by the business user before any data is fetched, so
                // a rejected field stops the call before the lookup.
                _user.CheckSystemFields(ishFieldsRequestedMetadata);
                // ThrowOnException runs the lookup and turns an InvalidUserForActionException into
                // an AdministratorRightRequiredException. The catch below then wraps that mapped
                // exception as well. The list is serialized with the same requested fields that
                // drove the lookup.
                string xmlReturnObjectList = ThrowOnException(
                    () => _user.GetMetadata(cardId, ishFieldsRequestedMetadata)
                    , (InvalidUserForActionException innerException) => new AdministratorRightRequiredException(innerException)
                ).ToString(ishFieldsRequestedMetadata);
                // The outgoing XML is checked against the user object list schema. A failure goes
                // through the same catch, so the caller gets an exception and no partial XML.
                Schema.Validate(SchemaId.ISHObjectsUser, "xmlObjectList", xmlReturnObjectList);
                return xmlReturnObjectList;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userRef), userRef);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetMetadata(string userId, string xmlRequestedMetadata, out string xmlObjectList) {
            xmlObjectList = GetMetadata(userId, xmlRequestedMetadata);
        }

        /// <summary>
        /// Same flow as the numeric overload, except that the user is identified by a string id.
        /// That id is conformed to an element name and then passed with a trailing false flag.
        /// </summary>
        public string GetMetadata(string userId, string xmlRequestedMetadata) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userId) }, new object[] { userId }, true);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try {
                string elementName = StringStandard.ConformElementName(nameof(userId), userId, false);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
                var ishFieldsRequestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _user.CheckSystemFields(ishFieldsRequestedMetadata);
                string xmlReturnObjectList = ThrowOnException(
                    () => _user.GetMetadata(elementName, ishFieldsRequestedMetadata, false)
                    , (InvalidUserForActionException innerException) => new AdministratorRightRequiredException(innerException)
                ).ToString(ishFieldsRequestedMetadata);
                Schema.Validate(SchemaId.ISHObjectsUser, "xmlObjectList", xmlReturnObjectList);
                return xmlReturnObjectList;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userId), userId);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetMyMetadata(string xmlRequestedMetadata, out string xmlObjectList) {
            xmlObjectList = GetMyMetadata(xmlRequestedMetadata);
        }

        /// <summary>
        /// Takes no user identifier. The business call receives only the requested fields, and
        /// there is no exception mapping, so any business exception is wrapped directly by the
        /// catch.
        /// </summary>
        public string GetMyMetadata(string xmlRequestedMetadata) {
            TimerToken timerToken = LogService.MethodEnter(true);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try {
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
                IshRequestedFields ishFieldsRequestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _user.CheckSystemFields(ishFieldsRequestedMetadata);
                // Serializes with the requested fields, as the other GetMetadata overloads do.
                string xmlReturnObjectList = _user.GetMyMetadata(ishFieldsRequestedMetadata).ToString(ishFieldsRequestedMetadata);
                Schema.Validate(SchemaId.ISHObjectsUser, "xmlObjectList", xmlReturnObjectList);
                return xmlReturnObjectList;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadata(List<string> userIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList) {
            xmlObjectList = RetrieveMetadata(userIds, activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Fetches several users by string id, optionally narrowed by an activity filter and a
        /// metadata filter.
        /// </summary>
        public string RetrieveMetadata(List<string> userIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userIds), nameof(activityFilter) }, new object[] { userIds, activityFilter }, true);
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try {
                // The id list is first parsed (the flags are passed as shown) and then conformed
                // to element names. The resulting UniqueStringList is what the business call
                // receives, not the caller's list.
                UniqueStringList elementNames = StringStandard.ConformElementName(nameof(userIds), StringParser.ParseStringList(nameof(userIds), userIds, false, true));
                // Filter XML and requested XML each go through their own schema, and both may be
                // replaced through ref before they are parsed below.
                Schema.Validate(SchemaId.ISHGeneralFilterFields, nameof(xmlMetadataFilter), ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
                var ishFieldsFilter = CreateIshFilterFields(xmlMetadataFilter);
                var ishFieldsRequestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                // Both the filter fields and the requested fields are checked, so a system field
                // in either one stops the call.
                _user.CheckSystemFields(ishFieldsFilter);
                _user.CheckSystemFields(ishFieldsRequestedMetadata);
                // ToCore converts the API activity filter to the form the business user takes; the
                // trailing false is passed as shown.
                string xmlReturnObjectList = _user.RetrieveMetadata(elementNames, activityFilter.ToCore(), ishFieldsFilter, ishFieldsRequestedMetadata, false).ToString(ishFieldsRequestedMetadata);
                Schema.Validate(SchemaId.ISHObjectsUser, "xmlObjectList", xmlReturnObjectList);
                return xmlReturnObjectList;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userIds), userIds);
                // The filter is logged through ToString, because ErrorVariables is given the text
                // form here and not the value itself.
                LogService.ErrorVariables(nameof(activityFilter), activityFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadata(List<long> userRefs, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList) {
            xmlObjectList = RetrieveMetadata(userRefs, activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Numeric counterpart of the string-id overload. References are parsed into a
        /// UniqueLongList without any element-name conforming, and the business call takes no
        /// trailing flag.
        /// </summary>
        public string RetrieveMetadata(List<long> userRefs, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userRefs), nameof(activityFilter) }, new object[] { userRefs, activityFilter }, true);
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try {
                // The parsed list, not the caller's List<long>, is what the business call
                // receives.
                UniqueLongList cardIds = StringParser.ParseLongList(nameof(userRefs), userRefs, false);
                Schema.Validate(SchemaId.ISHGeneralFilterFields, nameof(xmlMetadataFilter), ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
                var ishFieldsFilter = CreateIshFilterFields(xmlMetadataFilter);
                var ishFieldsRequestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _user.CheckSystemFields(ishFieldsFilter);
                _user.CheckSystemFields(ishFieldsRequestedMetadata);
                string xmlReturnObjectList = _user.RetrieveMetadata(cardIds, activityFilter.ToCore(), ishFieldsFilter, ishFieldsRequestedMetadata).ToString(ishFieldsRequestedMetadata);
                Schema.Validate(SchemaId.ISHObjectsUser, "xmlObjectList", xmlReturnObjectList);
                return xmlReturnObjectList;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userRefs), userRefs);
                LogService.ErrorVariables(nameof(activityFilter), activityFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        #region Find
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList) {
            xmlObjectList = Find(activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Searches all users with only the activity filter and the metadata filter; there is no id
        /// list to parse.
        /// </summary>
        public string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(activityFilter) }, new object[] { activityFilter }, true);
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try {
                Schema.Validate(SchemaId.ISHGeneralFilterFields, nameof(xmlMetadataFilter), ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
                var ishFieldsFilter = CreateIshFilterFields(xmlMetadataFilter);
                var ishFieldsRequestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _user.CheckSystemFields(ishFieldsFilter);
                _user.CheckSystemFields(ishFieldsRequestedMetadata);
                // Apart from the missing id list, the steps match RetrieveMetadata: validate both
                // XML strings, check both field sets, convert the filter, then serialize with the
                // requested fields.
                string xmlReturnObjectList = _user.Find(activityFilter.ToCore(), ishFieldsFilter, ishFieldsRequestedMetadata, false).ToString(ishFieldsRequestedMetadata);
                Schema.Validate(SchemaId.ISHObjectsUser, "xmlObjectList", xmlReturnObjectList);
                return xmlReturnObjectList;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(activityFilter), activityFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        /// <summary>
        /// Answers whether the current context's user has the given role. There is no exception
        /// mapping, so any failure is wrapped directly.
        /// </summary>
        public bool IsInRole(string userRoleId) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userRoleId) }, new object[] { userRoleId }, true);
            InitializeMethod();
            try {
                // Used only as a check: the conformed value is discarded, and the business user
                // receives the original userRoleId.
                StringStandard.ConformElementName(nameof(userRoleId), userRoleId, false);
                return _user.IsInRole(userRoleId);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userRoleId), userRoleId);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Creates a user from the given name and field XML and returns the string that the
        /// business Create produces.
        /// </summary>
        public string Create(string userName, string xmlMetadata) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userName) }, new object[] { userName }, true);
            // Redacts the trace. If the XML contains the exact, case-sensitive substring PASSWORD,
            // only its length is logged. For example, a 140-character payload with a PASSWORD
            // field is traced as xmlMetadata.length = 140. A null payload skips the check and is
            // traced as is.
            if (xmlMetadata != null && xmlMetadata.Contains("PASSWORD"))
                LogService.TraceVariables(nameof(xmlMetadata) + ".length", xmlMetadata.Length);
            else
                LogService.TraceVariables(nameof(xmlMetadata), xmlMetadata);
            InitializeMethod();
            try {
                // The name goes through the base ValidateName, not the element-name conforming
                // used for ids elsewhere.
                ValidateName(nameof(userName), userName, false);
                Schema.Validate(SchemaId.ISHGeneralFields, nameof(xmlMetadata), ref xmlMetadata, true);
                IshFields ishFields = CreateIshFields(xmlMetadata);
                // Create mode tells the system-field check that this is a new object, which can
                // allow or reject different fields than Update mode.
                _user.CheckSystemFields(ishFields, Business.crudMode.Create);
                // A user group is required on create. A missing field and an empty field both
                // throw RequiredParameterNotFoundException, with different messages, and the catch
                // wraps either one like any other failure.
                if (ishFields.TryGetValue("FUSERGROUP", ISHLevel.None, out IshField userGroupField)) {
                    if (userGroupField.FieldValue.IsEmpty(false)) {
                        throw new RequiredParameterNotFoundException("FUSERGROUP", "It was found as empty so we could not set up the default");
                    }
                } else {
                    throw new RequiredParameterNotFoundException("FUSERGROUP", "It was missing so we could not set up the default");
                }
                // Only NotEnoughPrivilegesException is turned into an
                // AdministratorRightRequiredException; any other business exception reaches the
                // catch unchanged.
                return ThrowOnException(
                    () => _user.Create(userName, ishFields)
                    , (NotEnoughPrivilegesException innerException) => new AdministratorRightRequiredException(innerException)
                 );
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userName), userName);
                // The same PASSWORD check as on entry, so the error log never holds the raw XML
                // when that substring is present.
                if (xmlMetadata != null && xmlMetadata.Contains("PASSWORD"))
                    LogService.ErrorVariables(nameof(xmlMetadata) + ".length", xmlMetadata.Length);
                else
                    LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Updates a user
        /// </summary>
        /// <param name="userId">The ID of the user to update.</param>
        /// <param name="xmlMetadata">The metadata fields to update.</param>
        public void Update(string userId, string xmlMetadata) {
            // The XML trace is redacted by the same PASSWORD substring check as in Create.
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userId) }, new object[] { userId }, true);
            if (xmlMetadata != null && xmlMetadata.Contains("PASSWORD"))
                LogService.TraceVariables(nameof(xmlMetadata) + ".length", xmlMetadata.Length);
            else
                LogService.TraceVariables(nameof(xmlMetadata), xmlMetadata);
            InitializeMethod();
            try {
                // As in IsInRole, the conformed value is discarded and the raw userId goes to the
                // business update.
                StringStandard.ConformElementName(nameof(userId), userId, false);
                Schema.Validate(SchemaId.ISHGeneralFields, nameof(xmlMetadata), ref xmlMetadata, false);
                IshFields ishFields = CreateIshFields(xmlMetadata);
                // Update mode is passed so the system-field check applies the rules for changing
                // an existing user.
                _user.CheckSystemFields(ishFields, Business.crudMode.Update);
                // The conform mode comes from the override at the end of the class, so changing
                // that override changes how NAME and USERNAME are conformed here.
                StringConformMode conformMode = this.GetNameStringConformMode();
                // Conforms the NAME and USERNAME values inside ishFields, so the business update
                // sees the conformed names, not the raw ones.
                StringStandard.Conform(nameof(xmlMetadata), ishFields, "NAME", ISHLevel.None, conformMode);
                StringStandard.Conform(nameof(xmlMetadata), ishFields, "USERNAME", ISHLevel.None, conformMode);
                // Unlike Create, a missing user group is accepted here. Only a group field that is
                // present and empty is rejected.
                if (ishFields.TryGetValue("FUSERGROUP", ISHLevel.None, out IshField userGroupField) && userGroupField.FieldValue.IsEmpty(false)) {
                    throw new RequiredParameterNotFoundException("FUSERGROUP", "It was found as empty so we could not setup the default");
                }
                // Two nested mappings. The inner one turns InvalidUserForActionException into a
                // read-only exception naming this user and the ISHUser type. The outer one turns
                // NotEnoughPrivilegesException into AdministratorRightRequiredException. The inner
                // result passes the outer mapping only as that type would.
                ThrowOnException(
                    () => ThrowOnException<InvalidUserForActionException>(
                        () => _user.Update(userId, ishFields)
                        , innerException => CreateObjectIsReadOnlyException(innerException, "user", userId, "ISHUser")
                    )
                    , (NotEnoughPrivilegesException innerException) => new AdministratorRightRequiredException(innerException)
                );
                return;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userId), userId);
                // The same PASSWORD redaction as on entry applies to the error log.
                if (xmlMetadata != null && xmlMetadata.Contains("PASSWORD"))
                    LogService.ErrorVariables(nameof(xmlMetadata) + ".length", xmlMetadata.Length);
                else
                    LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Deletes a user by id. Only the privilege exception is mapped; everything else is wrapped
        /// as is.
        /// </summary>
        public void Delete(string userId) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userId) }, new object[] { userId }, true);

            InitializeMethod();
            try {
                // The conformed value is discarded; the raw userId is passed to the business
                // delete.
                StringStandard.ConformElementName(nameof(userId), userId, false);
                ThrowOnException(
                    () => _user.Delete(userId)
                    , (NotEnoughPrivilegesException innerException) => new AdministratorRightRequiredException(innerException)
                );
                return;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userId), userId);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Changes the current context's password. The entry record takes no parameters, and the
        /// catch logs only the exception, so neither password is written to the log by this method.
        /// It also makes no InitializeMethod call.
        /// </summary>
        public void ChangePassword(string oldPassword, string newPassword) {
            TimerToken timerToken = LogService.MethodEnter(true);
            try {
                // Both values are replaced by their parsed form before the business call, so the
                // parser's result, not the raw argument, is what gets compared and stored.
                oldPassword = StringParser.ParseString(nameof(oldPassword), oldPassword, false, false);
                newPassword = StringParser.ParseString(nameof(newPassword), newPassword, false, false);
                _user.ChangePassword(oldPassword, newPassword);
                return;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Stores preference XML for a user. The XML is schema-checked through ref, so the
        /// validated, possibly replaced string is what builds IshPreferences.
        /// </summary>
        public void SetPreferences(string userId, string xmlPreferences) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userId) }, new object[] { userId }, true);
            LogService.TraceVariables(nameof(xmlPreferences), xmlPreferences);
            InitializeMethod();
            try {
                StringStandard.ConformElementName(nameof(userId), userId, false);
                Schema.Validate(SchemaId.ISHPreferences, nameof(xmlPreferences), ref xmlPreferences, false);
                var ishUserPreferences = new IshPreferences(xmlPreferences);
                // An InvalidUserForActionException, for example when setting another user's
                // preferences, becomes an AdministratorRightRequiredException before the catch
                // wraps it.
                ThrowOnException(
                    () => _user.SetPreferences(userId, ishUserPreferences)
                    , (InvalidUserForActionException innerException) => new AdministratorRightRequiredException(innerException)
                );
                return;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userId), userId);
                LogService.ErrorVariables(nameof(xmlPreferences), xmlPreferences);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Returns a user's preferences as XML. A null setNames is passed to the business call
        /// unchanged.
        /// </summary>
        public string RetrievePreferences(string userId, List<string> setNames = null) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userId), nameof(setNames) }, new object[] { userId, setNames }, true);
            InitializeMethod();
            try {
                StringStandard.ConformElementName(nameof(userId), userId, false);
                // ToString runs inside the lambda, so serialization errors also pass through the
                // mapping, which only changes InvalidUserForActionException.
                string xmlPreferences = ThrowOnException(
                    () => _user.RetrievePreferences(userId, setNames).ToString()
                    , (InvalidUserForActionException innerException) => new AdministratorRightRequiredException(innerException)
                );
                // The output is checked against the same preferences schema that SetPreferences
                // uses for input, so what this returns has that schema's shape.
                Schema.Validate(SchemaId.ISHPreferences, nameof(xmlPreferences), ref xmlPreferences, false);
                return xmlPreferences;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userId), userId);
                LogService.ErrorVariables(nameof(setNames), setNames);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Like RetrievePreferences, but narrows by optional set and item name filters, which are
        /// passed to the business user without parsing or validation here.
        /// </summary>
        public string FindPreferences(string userId, string setNameFilter = null, string itemNameFilter = null) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userId), nameof(setNameFilter), nameof(itemNameFilter) }, new object[] { userId, setNameFilter, itemNameFilter }, true);
            InitializeMethod();
            try {
                StringStandard.ConformElementName(nameof(userId), userId, false);
                string xmlPreferences = ThrowOnException(
                    () => _user.FindPreferences(userId, setNameFilter, itemNameFilter).ToString()
                    , (InvalidUserForActionException innerException) => new AdministratorRightRequiredException(innerException)
                );
                Schema.Validate(SchemaId.ISHPreferences, nameof(xmlPreferences), ref xmlPreferences, false);
                return xmlPreferences;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userId), userId);
                LogService.ErrorVariables(nameof(setNameFilter), setNameFilter);
                LogService.ErrorVariables(nameof(itemNameFilter), itemNameFilter);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Removes a preference set, or one item of it when itemName is given. A null itemName is
        /// passed through as is.
        /// </summary>
        public void DeletePreference(string userId, string setName, string itemName = null) {
            TimerToken timerToken = LogService.MethodEnter(new[] { nameof(userId), nameof(setName), nameof(itemName) }, new object[] { userId, setName, itemName }, true);
            InitializeMethod();
            try {
                StringStandard.ConformElementName(nameof(userId), userId, false);
                // setName is replaced by its parsed form before the call, while itemName is handed
                // on unparsed.
                setName = StringParser.ParseString(nameof(setName), setName, false, false);
                ThrowOnException(
                    () => _user.DeletePreference(userId, setName, itemName)
                    , (InvalidUserForActionException innerException) => new AdministratorRightRequiredException(innerException)
                );
                return;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(userId), userId);
                LogService.ErrorVariables(nameof(setName), setName);
                LogService.ErrorVariables(nameof(itemName), itemName);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Conform mode for the names of users, used above for NAME and USERNAME on update.
        /// </summary>
        protected override StringConformMode GetNameStringConformMode() {
            // Update reads this value for NAME and USERNAME, so a different mode here changes how
            // those fields are conformed before the business update.
            return StringConformMode.None;
        }
    }
}
