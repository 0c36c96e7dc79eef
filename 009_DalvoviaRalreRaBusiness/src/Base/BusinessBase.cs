/*
 * Shared groundwork for business classes: filling information sets from requested fields, checking
 * current metadata against required values, building write and delete plugin engines from their
 * XML configuration, running validation rules against the current repository user, reading
 * streamed content chunk by chunk, and rejecting or stripping system fields. BusinessSystemClass
 * adds LOV field reconciliation and a delete that retries while the object is in use. Each delete
 * attempt runs in its own transaction. Inside it, the card is locked, validated, given to delete
 * plugins, has its children removed, is flagged and flushed, and only then is the scope completed.
 * Authorization.Current, ProjectConfiguration.Current and CallContext supply the user,
 * configuration and repository context for each call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Xml;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Components.Settings.Plugins;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Logging;
using System.Threading;
using IshValueType = Dalvovia.RalreRa.Configuration.IshValueType;
using ILogService = Dalvovia.Utilities.Logging.ILogService;

namespace Dalvovia.RalreRa.Business.Base
{
    public abstract class BusinessClass : IBusinessClass
    {
        /// <summary>
        /// One logger shared by every business class instance and subclass, created once when the
        /// type is initialized.
        /// </summary>
        protected static ILogService LogService { get; } = Dalvovia.Utilities.Logging.LogService.Create(null);
        /// <summary>
        /// Upper bound on attempts in Delete; the fifth ObjectInUse failure is logged and rethrown
        /// instead of retried.
        /// </summary>
        protected const int MaximumNumberOfRetryAttempts = 5;
        /// <summary>
        /// A single static factory serves all instances; CreateValidationContext asks it for a
        /// fresh context on every validation.
        /// </summary>
        private static readonly IValidationContextFactory ValidationContextFactory = new ValidationContextFactory();

        #region DataProperties

        /// <returns>Returns the IshTypeDefinition that is extended with extevents (IshField) specific to the business class.</returns>
        internal abstract IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging);

        /// <returns>Returns a list of system fields that are handled by the business class itself. Should be removed by the user from the request or things start to get corrupt.</returns>
        protected abstract List<string> InitializeSystemFields(crudMode crudMode);

        /// <summary>
        /// Read from Authorization.Current on every access, so it reflects whoever is authorized at
        /// that moment rather than a cached value.
        /// </summary>
        protected static string CurrentUserId
        {
            get { return Authorization.Current.UserId; }
        }

        /// <summary>
        /// Each access returns a new FieldValueFactory instance; nothing is shared between callers.
        /// </summary>
        protected static FieldValueFactory FieldValueFactory
        {
            get { return new FieldValueFactory(); }
        }

        /// <summary>
        /// Taken from CallContext on each access, so its User and UserContext are those of the
        /// current call; CreateValidationContext relies on both.
        /// </summary>
        protected IRepositoryContext RepositoryContext
        {
            get { return CallContext.RepositoryContext; }
        }

        #endregion DataProperties

        #region Populator methods

        /// <summary>
        /// Builds a FieldSet for the requested fields of the given type, then lets PopulatorService
        /// load those fields into the cards already held by the information set.
        /// </summary>
        protected void FillInformationSet(InformationSet informationSet, IshRequestedFields ishFields, ISHType ishType)
        {
            FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ishType, true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);
        }

        /// <summary>
        /// Reading FieldValue can throw InvalidValueLevelCardException; the catch adds object and
        /// card details to it and rethrows with the original stack trace preserved.
        /// </summary>
        protected static FieldValue GetFieldValue(IshField ishField, LevelCard levelCard, string objectName = null)
        {
            try
            {
                return ishField.FieldValue;
            }
            catch (InvalidValueLevelCardException invalidValueLevelCardException)
            {
                SetObjectInformation(invalidValueLevelCardException, levelCard, objectName);
                throw;
            }
        }

        /// <summary>
        /// An explicit objectName wins over levelCard.ObjectName for the "object" parameter. With a
        /// null levelCard only "object" can be set and the method returns early. The "cardid"
        /// parameter is added only for a positive CardId, so a card with id 0 gets element and type
        /// but no id.
        /// </summary>
        protected static void SetObjectInformation(InvalidValueLevelCardException invalidValueLevelCardException,
            LevelCard levelCard, string objectName = null)
        {
            if (!string.IsNullOrEmpty(objectName))
            {
                invalidValueLevelCardException.SetParameter("object", objectName);
            }
            else if (levelCard != null)
            {
                invalidValueLevelCardException.SetParameter("object", levelCard.ObjectName);
            }
            if (levelCard == null)
            {
                return;
            }
            invalidValueLevelCardException.SetParameter("cardelement", levelCard.Element);
            invalidValueLevelCardException.SetParameter("cardtype", levelCard.CardType.Element);
            if (levelCard.CardId > 0)
            {
                invalidValueLevelCardException.SetParameter("cardid", IshConverter.ToString(levelCard.CardId));
            }
        }

        /// <summary>
        /// The four typed overloads differ only in which level they take from the required fields.
        /// Each passes that level's list to the LevelCard overload below.
        /// </summary>
        protected virtual void ValidateCurrentMetadataIsAsRequired(NoneCard noneCard, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            ValidateCurrentMetadataIsAsRequired(noneCard, ISHLevel.None, ishRequiredCurrentFields[ISHLevel.None]);
        }

        protected virtual void ValidateCurrentMetadataIsAsRequired(LogicalCard logicalCard, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            ValidateCurrentMetadataIsAsRequired(logicalCard, ISHLevel.Logical, ishRequiredCurrentFields[ISHLevel.Logical]);
        }

        protected virtual void ValidateCurrentMetadataIsAsRequired(VersionCard versionCard, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            ValidateCurrentMetadataIsAsRequired(versionCard, ISHLevel.Version, ishRequiredCurrentFields[ISHLevel.Version]);
        }

        protected virtual void ValidateCurrentMetadataIsAsRequired(LanguageCard languageCard, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            ValidateCurrentMetadataIsAsRequired(languageCard, ISHLevel.Language, ishRequiredCurrentFields[ISHLevel.Language]);
        }

        /// <summary>
        /// Compares every required field with the card's current value, keyed by field element. The
        /// first mismatch throws InvalidCurrentMetadataException carrying the required value, the
        /// current value, and the field id, element and type. A required element absent from the
        /// card's values throws RalreRaInvalidOperationException. An empty list passes without
        /// checks.
        /// </summary>
        protected virtual void ValidateCurrentMetadataIsAsRequired(LevelCard levelCard, ISHLevel ishLevel, List<IshRequiredCurrentField> ishRequiredCurrentFields)
        {
            foreach (IshRequiredCurrentField ishRequiredCurrentField in ishRequiredCurrentFields)
            {
                string fieldElement = ishRequiredCurrentField.FieldDefinition.Element;
                FieldValue currentFieldValue;
                if (levelCard.FieldValues.TryGetValue(fieldElement, out currentFieldValue))
                {
                    // GetFieldValue is used here so that an unreadable required value is reported
                    // with this card's details attached.
                    if (!currentFieldValue.Equals(GetFieldValue(ishRequiredCurrentField, levelCard)))
                    {
                        var invalidCurrentMetadataException = new InvalidCurrentMetadataException(ishRequiredCurrentField.FieldValue.ToString(),
                            currentFieldValue.ToString(),
                            IshConverter.ToString(ishRequiredCurrentField.FieldDefinition.Id),
                            ishRequiredCurrentField.FieldDefinition.Element,
                            ishRequiredCurrentField.FieldDefinition.Type.ToString());
                        // RelatedInfo records the level and the requested field so the error can
                        // be traced back to the offending input.
                        invalidCurrentMetadataException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(ishLevel, ishRequiredCurrentField.FieldValue));
                        throw invalidCurrentMetadataException;
                    }
                }
                else
                {
                    throw new RalreRaInvalidOperationException("Required field " + fieldElement + " wasn't found in the collection of current fields.");
                }
            }
        }

        #endregion Populator methods

        #region Plugin methods

        /// <summary>
        /// Virtual so a subclass can supply a different configuration string;
        /// CreateWritePluginEngine parses whatever this returns.
        /// </summary>
        protected virtual string GetWritePluginConfiguration()
        {
            return WritePluginConfiguration.Get().ToString();
        }

        /// <summary>
        /// Virtual counterpart for deletes, consumed by CreateDeletePluginEngine.
        /// </summary>
        protected virtual string GetDeletePluginConfiguration()
        {
            return DeletePluginConfiguration.Get().ToString();
        }

        /// <summary>
        /// The configuration string must be well-formed XML; XmlDocument.LoadXml throws on anything
        /// else, before any engine is created.
        /// </summary>
        protected WritePluginEngine CreateWritePluginEngine()
        {
            XmlDocument configurationDocument = new XmlDocument();
            configurationDocument.LoadXml(GetWritePluginConfiguration());
            return new WritePluginEngine(configurationDocument);
        }

        /// <summary>
        /// Creates the engine and initializes its plugins against the context; the plugins' working
        /// set comes back through the out parameter for AppendPluginWorkingSetToFieldSet.
        /// </summary>
        protected WritePluginEngine CreateWritePluginEngine(PluginEngineMetadataContext context, out string workingSet)
        {
            var pluginEngine = CreateWritePluginEngine();
            pluginEngine.InitializePlugins(context, out workingSet);
            return pluginEngine;
        }

        /// <summary>
        /// Same sequence as the write engine but with the delete configuration; DeleteSystemCard
        /// calls this and later runs the returned engine.
        /// </summary>
        protected DeletePluginEngine CreateDeletePluginEngine(PluginEngineMetadataContext context, out string workingSet)
        {
            XmlDocument configurationDocument = new XmlDocument();
            configurationDocument.LoadXml(GetDeletePluginConfiguration());
            var deletePluginEngine = new DeletePluginEngine(configurationDocument);
            deletePluginEngine.InitializePlugins(context, out workingSet);
            return deletePluginEngine;
        }

        /// <summary>
        /// This method will use the provided <paramref name="pluginWorkingSet"/> which can contain IshFields and finally store those IshFields into the existing <paramref name="fieldSet"/>.
        /// </summary>
        /// <param name="fieldSet"></param>
        /// <param name="pluginWorkingSet"></param>
        /// <param name="cardTypes">Apply CardType filter during field selection</param>
        protected void AppendPluginWorkingSetToFieldSet(FieldSet fieldSet, string pluginWorkingSet, CardTypes cardTypes)
        {
            // The working-set string is turned into a requested-fields collection, and
            // FieldSetFactory appends only fields that match the given card types.
            IshRequestedFields ishFieldsCollection = new IshRequestedFields(pluginWorkingSet);
            FieldSetFactory.AppendToFieldSet(fieldSet, ishFieldsCollection, cardTypes);
        }

        #endregion Plugin methods

        /// <summary>
        /// offSet and size are both in and out values. size is first clamped to the bytes left,
        /// then replaced by the count actually read, and offSet is advanced to the stream's new
        /// position. Example: length 100, offSet 80, size 50 gives bytesLeft 20, so 20 bytes are
        /// read and offSet becomes 100. A following call then gets size 0 and an empty array.
        /// </summary>
        protected void GetNextChunk(IDatabaseStream databaseStream, ref long offSet, ref int size, out byte[] outBytes)
        {
            // A null stream wrapper or inner stream raises ObjectNotInitializedException naming
            // which of the two was missing.
            if (databaseStream == null)
            {
                throw new ObjectNotInitializedException("", "DatabaseStream");
            }
            if (databaseStream.Stream == null)
            {
                throw new ObjectNotInitializedException("", "DatabaseStream.Stream");
            }
            long bytesLeft = databaseStream.Stream.Length - offSet;
            if (size > bytesLeft)
            {
                size = (int)bytesLeft;
            }
            outBytes = new byte[size];
            // Position is set explicitly on every call, so chunks are read at offSet regardless of
            // where the stream was left.
            databaseStream.Stream.Position = offSet;
            size = databaseStream.Stream.Read(outBytes, 0, size);
            offSet = databaseStream.Stream.Position;
        }

        /// <summary>
        /// Each call builds a new context from the current repository user and user context, with
        /// the optional resource attached to it.
        /// </summary>
        protected IValidationContext CreateValidationContext(object resource = null, bool throwException = true)
        {
            return ValidationContextFactory.CreateContext(resource, RepositoryContext.User, RepositoryContext.UserContext, throwException, true);
        }

        /// <summary>
        /// The validation helpers below share one pattern: build the named rule with its arguments,
        /// then validate it against a new context for the given resource.
        /// </summary>
        protected void ValidateRequireUserNameValidationRule(object resource, string errorReason = "", params string[] excludePrivileges)
        {
            RequireUserNameValidationRule validationRule = new RequireUserNameValidationRule(errorReason, excludePrivileges);
            validationRule.Validate(CreateValidationContext(resource, true));
        }

        protected void ValidateRequirePrivilegeValidationRule(params string[] allowedPrivileges)
        {
            RequirePrivilegeValidationRule validationRule = new RequirePrivilegeValidationRule(allowedPrivileges);
            // No resource is passed, so this rule is checked against the user context alone.
            validationRule.Validate(CreateValidationContext());
        }

        protected void ValidateDenyUserNameValidationRule(string errorReason, object resource)
        {
            DenyUserNameValidationRule validationRule = new DenyUserNameValidationRule(errorReason);
            validationRule.Validate(CreateValidationContext(resource, true));
        }

        protected void ValidateDenyReadOnlyValidationRule(object resource)
        {
            DenyReadOnlyValidationRule validationRule = new DenyReadOnlyValidationRule();
            validationRule.Validate(CreateValidationContext(resource, true));
        }

        protected void ValidateRequireStatusTransitionValidationRule(object resource, params string[] excludePrivileges)
        {
            var validationRule = new RequireStatusTransitionValidationRule(excludePrivileges);
            validationRule.Validate(CreateValidationContext(resource));
        }

        protected void ValidateDenyReleasedValidationRule(object resource, params string[] excludePrivileges)
        {
            DenyReleasedValidationRule validationRule = new DenyReleasedValidationRule(excludePrivileges);
            validationRule.Validate(CreateValidationContext(resource, true));
        }

        /// <summary>
        /// Defaults to Required, so a caller already inside a transaction joins it instead of
        /// starting a new one.
        /// </summary>
        protected TransactionScope GetTransactionScope(TransactionScopeOption transactionScopeOption = TransactionScopeOption.Required)
        {
            return TransactionScopeFactory.Create(transactionScopeOption);
        }

        /// <summary>
        /// Same as above but with an explicit timeout passed through to TransactionScopeFactory.
        /// </summary>
        protected TransactionScope GetTransactionScope(TransactionScopeOption transactionScopeOption, TimeSpan transactionTimeOut)
        {
            return TransactionScopeFactory.Create(transactionScopeOption, transactionTimeOut);
        }

        /// <summary>
        /// Collects the Value of every role LOV entry of the current user into a UniqueStringList.
        /// </summary>
        protected static UniqueStringList GetUserRoleLabels()
        {
            LOVValues userRoleValues = Authorization.Current.UserRoles;
            UniqueStringList userRoleLabels = new UniqueStringList();
            foreach (LOVValue userRoleValue in userRoleValues)
            {
                userRoleLabels.Add(userRoleValue.Value);
            }
            return userRoleLabels;
        }

        /// <summary>
        /// This lookup and the three below delegate to ProjectConfiguration.Current with no caching
        /// or null handling of their own.
        /// </summary>
        protected LOVDefinition GetLovDefinition(string lovId)
        {
            return ProjectConfiguration.Current.GetLOVDefinition(lovId);
        }

        protected IFieldDefinition GetFieldDefinition(string fieldElement)
        {
            return ProjectConfiguration.Current.GetFieldDefinition(fieldElement);
        }

        protected FieldDefinitions GetFieldDefinitions(CardTypeElement cardType)
        {
            return ProjectConfiguration.Current.GetFieldDefinitions(cardType);
        }

        protected FieldDefinitions GetMinimalFieldDefinitions(CardTypeElement cardType)
        {
            return ProjectConfiguration.Current.GetMinimalFieldDefinitions(cardType);
        }

        #region System fields

        /// <summary>
        /// The three single-argument overloads check their collection as a read request.
        /// </summary>
        public void CheckSystemFields(IshRequestedFields ishRequestedFields)
        {
            CheckSystemFields(ishRequestedFields, crudMode.Read);
        }

        public void CheckSystemFields(IshFilterFields ishFilterFields)
        {
            CheckSystemFields(ishFilterFields, crudMode.Read);
        }

        public void CheckSystemFields(IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            CheckSystemFields(ishRequiredCurrentFields, crudMode.Read);
        }

        /// <summary>
        /// Gets the system-field list for the mode from the subclass, then throws
        /// ActionProtectedFieldException on the first requested field that appears in it. The mode
        /// is uppercased with the invariant culture, for example crudMode.Read becomes "READ".
        /// RelatedInfo records the field element and level.
        /// </summary>
        public void CheckSystemFields(IEnumerable<IIshField> ishFields, crudMode crudMode)
        {
            List<string> systemFields = InitializeSystemFields(crudMode);
            foreach (IIshField ishField in ishFields)
            {
                if (systemFields.Contains(ishField.Element))
                {
                    var actionProtectedFieldException = new ActionProtectedFieldException(ishField.Element, crudMode.ToString().ToUpper(CultureInfo.InvariantCulture), "");
                    actionProtectedFieldException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(ishField.Element, ishField.IshLevel, string.Empty));
                    throw actionProtectedFieldException;
                }
            }
        }

        /// <summary>
        /// Returns a new collection without the system fields of the given mode; the collection
        /// passed in is not modified.
        /// </summary>
        public IshFields FilterSystemFields(IshFields ishFields, crudMode crudMode)
        {
            List<string> systemFields = InitializeSystemFields(crudMode);
            IshFields filteredIshFields = new IshFields();
            foreach (IshField ishField in ishFields)
            {
                if (!systemFields.Contains(ishField.Element))
                {
                    filteredIshFields.Add(ishField);
                }
            }
            return filteredIshFields;
        }

        /// <summary>
        /// Same filtering for requested fields, always using the read-mode system field list.
        /// </summary>
        public IshRequestedFields FilterSystemFields(IshRequestedFields ishRequestedFields)
        {
            IshRequestedFields filteredFields = new IshRequestedFields();
            List<string> systemFields = InitializeSystemFields(crudMode.Read);
            foreach (IshRequestedField ishField in ishRequestedFields)
            {
                if (!systemFields.Contains(ishField.Element))
                {
                    filteredFields.Add(ishField);
                }
            }
            return filteredFields;
        }

        #endregion System fields

        #region Flush methods

        /// <summary>
        /// Writes the information set's pending changes through a new DepositorService.
        /// </summary>
        protected void Flush(InformationSet informationSet)
        {
            var depositorService = new DepositorService();
            depositorService.Flush(informationSet);
        }

        #endregion Flush methods
    }

    /// <summary>
    /// Adds LOV reconciliation and retrying, plugin-aware deletion on top of BusinessClass.
    /// </summary>
    public abstract class BusinessSystemClass : BusinessClass
    {
        #region LOV methods

        /// <summary>
        /// Looks for the field at the given level, and does nothing if it is absent. An
        /// element-typed value must equal the LOV value's Element, and an id-typed value must equal
        /// its Id as a string. Either mismatch throws FieldCannotBeSetException with ".EL" or ".ID"
        /// appended to the field element. A matching value is then removed from ishFields, so it is
        /// not processed again. Any other value type is handled by the private overload.
        /// </summary>
        protected void ProcessMatchingLovField(LOVValue matchingLovValue, IshFields ishFields, ISHLevel ishLevel, string fieldElement)
        {
            IshField ishFieldValueType;
            if (ishFields.TryGetValue(fieldElement, ishLevel, out ishFieldValueType))
            {
                switch (ishFieldValueType.IshValueType)
                {
                    case IshValueType.element:
                        {
                            if (ishFieldValueType.Value != matchingLovValue.Element)
                            {
                                var fieldCannotBeSetException = new FieldCannotBeSetException(fieldElement + ".EL");
                                // RelatedInfo for these mismatches is always recorded at
                                // ISHLevel.None, whatever level the field was looked up at.
                                fieldCannotBeSetException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(fieldElement, ISHLevel.None, ishFieldValueType.Value));
                                throw fieldCannotBeSetException;
                            }

                            ishFields.Remove(ishFieldValueType);
                            break;
                        }
                    case IshValueType.id:
                        {
                            if (ishFieldValueType.Value != matchingLovValue.Id.ToString())
                            {
                                var fieldCannotBeSetException = new FieldCannotBeSetException(fieldElement + ".ID");
                                fieldCannotBeSetException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(fieldElement, ISHLevel.None, ishFieldValueType.Value));
                                throw fieldCannotBeSetException;
                            }

                            ishFields.Remove(ishFieldValueType);
                            break;
                        }
                    default:
                        {
                            ProcessMatchingLovField(matchingLovValue, ishFields, ishFieldValueType);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// If the field's plain value differs from the LOV value, the field's value is copied into
        /// a NAME field at the same level. An existing NAME is replaced only when its value
        /// differs. The LOV field itself is always removed afterwards. Example: LOV value "Draft",
        /// field value "Review", NAME "Old" gives NAME "Review". With field value "Draft" NAME is
        /// untouched.
        /// </summary>
        private void ProcessMatchingLovField(LOVValue matchingLovValue, IshFields ishFields, IshField matchingLOVField)
        {
            string existingValue = matchingLOVField.Value;
            string newValue = matchingLovValue.Value;
            if (existingValue != newValue)
            {
                IshField ishFieldName;
                if (ishFields.TryGetValue("NAME", matchingLOVField.IshLevel, out ishFieldName))
                {
                    if (existingValue != ishFieldName.Value)
                    {
                        // Show overwriting of NAME only at debug level, because this is done often by GUI clients
                        LogService.Debug("The value '" + ishFieldName.Value + "' of field NAME is overwritten by the value '" + existingValue + "' specified on field " + matchingLOVField.Element + " " + ((matchingLOVField.IshValueType == IshValueType.value) ? "" : "(IshValueType:" + (matchingLOVField.IshValueType).ToStringFast() + ")") + ".");

                        // Remove and then add, rather than editing in place, so the new NAME is a
                        // plain value-typed field.
                        ishFields.Remove(ishFieldName);
                        ishFields.Add(new IshField("NAME", matchingLOVField.IshLevel, existingValue, IshValueType.value));
                    }
                }
                else
                {
                    ishFields.Add(new IshField("NAME", matchingLOVField.IshLevel, existingValue, IshValueType.value));
                }
            }
            ishFields.Remove(matchingLOVField);
        }

        #endregion LOV methods

        #region Delete methods

        /// <summary>
        /// Retries only when DeleteSystemCard fails with ObjectInUse; any other DalvoviaException
        /// is rethrown at once. Up to MaximumNumberOfRetryAttempts attempts are made, each in its
        /// own transaction. The final failure is logged as an error and rethrown.
        /// </summary>
        protected void Delete(LevelCard card, NoneContext noneContext = null)
        {
            int attempt = 1;
            while (true)
            {
                try
                {
                    LogService.Info<ISHType, string, int>("Deleting {IshType} '{Element}' [attempt:{Attempt}]", card.IshType, card.Element, attempt);
                    DeleteSystemCard(card, noneContext);
                    break; //the Delete succeeded
                }
                catch (DalvoviaException dalvoviaException)
                {
                    if (dalvoviaException.ResourceId != ExceptionConstants.ResourceIds.ObjectInUse)
                    {
                        throw;
                    }
                    if (attempt >= MaximumNumberOfRetryAttempts)
                    {
                        LogService.Error<ISHType, string, int>("Deleting {IshType} '{Element}' failed after {Attempt} attempts", card.IshType, card.Element, attempt);
                        LogService.ErrorException(dalvoviaException);
                        throw;
                    }
                    else
                    {
                        LogService.Warn("Deleting {IshType} '{Element}' failed [attempt:{Attempt}]: {ExceptionMessage}", card.IshType, card.Element, attempt, dalvoviaException.InvariantMessage);
                    }
                }
                // The wait is chosen by configuration between bounds of attempt and attempt + 2
                // seconds. For example, after the first failure the bounds are 1 and 3 seconds,
                // and after the fourth they are 4 and 6.
                TimeSpan sleepForDuration = ProjectConfiguration.Current.GetNextWaitTime(new TimeSpan(0, 0, attempt), new TimeSpan(0, 0, attempt + 2));
                attempt++;
                LogService.Info<ISHType, string, double, int>("Retrying delete of {IshType} '{Element}' after sleeping {WaitTime}ms [nextAttempt:{NextAttempt}]", card.IshType, card.Element, sleepForDuration.TotalMilliseconds, attempt);
                // Thread.Sleep blocks the calling thread for the whole wait; no transaction is
                // open at this point, since the previous scope has been disposed.
                System.Threading.Thread.Sleep(sleepForDuration);
            }
        }

        /// <summary>
        /// Use this method to perform some checks on foreign key constraints or other rules to prevent the database to break down during the DB delete.
        /// This is a last minute edge-condition check that performs a lot of custom queries which makes the deleteOperations slow.
        /// Consider implementing the same validation on the Filter call as well to help the user interface discover and render deleteOperations that
        /// will contain no problems during the delete physically.
        /// </summary>
        protected virtual void ValidateOnDeletion(LevelCard card, InformationSet informationSet)
        {
        }

        /// <summary>
        /// Hook called inside the delete transaction after validation and delete plugins and before
        /// the card is flagged; the default does nothing.
        /// </summary>
        protected virtual void DeleteChildObjects(LevelCard card, InformationSet informationSet)
        {
        }

        /// <summary>
        /// Everything runs in one Required transaction scope. An exception before scope.Complete
        /// disposes the scope without completing, so the flush, child deletions and plugin effects
        /// are rolled back together. Plugins run only when a NoneContext is supplied.
        /// </summary>
        private void DeleteSystemCard(LevelCard card, NoneContext context = null)
        {
            using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
            {
                InformationSet informationSet = new InformationSet();
                informationSet.Add(card);
                // The set is locked before ValidateOnDeletion and any plugin work are done on it.
                informationSet.Lock();
                ValidateOnDeletion(card, informationSet);
                if (context != null)
                {
                    FieldSet pluginFieldSet = new FieldSet();
                    CardTypes cardTypes = CardTypes.Get(card.CardType);
                    string pluginWorkingSet;

                    var deletePluginEngine = CreateDeletePluginEngine(context, out pluginWorkingSet);
                    // Plugin-requested fields are loaded into the information set before
                    // RunPlugins, so the plugins can read them; an empty working set skips this
                    // loading step.
                    if (!string.IsNullOrEmpty(pluginWorkingSet))
                    {
                        AppendPluginWorkingSetToFieldSet(pluginFieldSet, pluginWorkingSet, cardTypes);
                        PopulatorService populatorService = new PopulatorService();
                        populatorService.Fill(informationSet, pluginFieldSet);
                    }
                    deletePluginEngine.RunPlugins();
                }
                DeleteChildObjects(card, informationSet);
                // The card is flagged only after its children are handled, so this flush writes
                // the child deletions and the card's deletion together.
                card.FlagForDeletion();
                var depositorService = new DepositorService();
                depositorService.Flush(informationSet);
                // Queued event tasks are submitted only after the flush succeeded and before the
                // scope completes, so a failed flush submits nothing.
                context?.GetEventQueue().SubmitAddedTasks();
                scope.Complete();
            }
        }
        #endregion Delete methods
    }
}
