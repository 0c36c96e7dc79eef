/*
 * Implements the business operations for output format objects: privilege checks, creating,
 * updating and deleting, reading metadata, searching, and describing which fields callers may
 * read, create or modify. Create, Update and Delete follow one pattern: log entry, set a block
 * timestamp, check the output-format privileges, work inside a TransactionScope, write through
 * DepositorService, then reset the timestamp and log exit in finally. Read paths load the card
 * with Components.OutputFormat.Get and then use PopulatorService to fill only the requested fields
 * into the card's InformationSet. Find and the public RetrieveMetadata build an
 * ObjectFilterResultSet with OutputFormatSelectorService and hand it to the private
 * RetrieveMetadata, which turns the resolved cards into IshObjectOutputFormat results.
 * InitializeSystemFields lists the fields excluded for each CRUD mode; both GetIshTypeDefinition
 * and the internal Get use that list.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.MetadataBindingObjects;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Components.Settings.Extension;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Works with RalreRa.OutputFormat.OutputFormat
    /// </summary>
    public class OutputFormat : BusinessSystemClass, IOutputFormat
    {
        /// <summary>
        /// Output formats are handled at the None level only: Get requests every field at this
        /// level, and the activity filters and type definition below also use ISHLevel.None.
        /// </summary>
        private const ISHLevel OutputFormatLevel = ISHLevel.None;

        #region AllowCreate

        /// use:
        /// IOutputFormat outputFormatBusiness = new Dalvovia.RalreRa.Business.OutputFormat();
        /// bool allowed = outputFormatBusiness.AllowCreate();
        /// <summary>
        /// AllowCreate will verify the current user privileges against action to perform.
        /// </summary>
        public bool AllowCreate(bool throwException = true)
        {
            // No object exists yet for a create, so the context is built without one; the
            // throwException flag is passed on to the context.
            var validationContext = this.CreateValidationContext(null, throwException);

            // This is the same privilege pair that Create, Update and Delete check through
            // ValidateRequirePrivilegeValidationRule, so AllowCreate gives the same answer a real
            // Create would.
            var requirePrivilegesRules = new RequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");

            return requirePrivilegesRules.Validate(validationContext);
        }
        #endregion

        #region AllowUpdate
        /// use:
        /// IOutputFormat outputFormatBusiness = new Dalvovia.RalreRa.Business.OutputFormat();
        /// bool allowed = outputFormatBusiness.AllowUpdate();
        /// <summary>
        /// AllowUpdate will verify the current user privileges and metadata modification status.
        /// </summary>
        public bool AllowUpdate(IshObjectOutputFormat ishObjectOutputFormat, bool throwException = true)
        {
            // The none-level card is the object the rules inspect, both for its read-only state
            // and for the privilege check.
            var none = ishObjectOutputFormat.NoneCard;
            var validationContext = this.CreateValidationContext(none, throwException);
            var requirePrivilegesRules = new RequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");
            // Both rules run through a single RuleValidator, listed with the read-only rule before
            // the privilege rule.
            var validator = new RuleValidator(new List<IValidationRule> { new DenyReadOnlyValidationRule(), requirePrivilegesRules });
            return validator.Validate(validationContext);
        }

        #endregion

        #region Create


        /// use:
        /// IOutputFormat outputFormatBusiness = new Dalvovia.RalreRa.Business.OutputFormat();
        /// string outputFormatElement = outputFormatBusiness.Create("XYZ-0001-aa", "5abcc8ce-7b32-46d3-86b5-d5015b509216", ishFields);
        /// <summary>
        /// Create will create the metadata of the initial version of the outputformat identified by the outputFormatName
        /// </summary>
        /// <param name="outputFormatName">Name of the RalreRa.OutputFormat - must be unique because of MatchingRules</param>
        /// <param name="edtOutput">Guid of the RalreRa.EDT</param>
        /// <param name="ishFields">Metadata fields for the initial version of the outputformat</param>
        /// <returns>Out: element of the outputformat on success</returns>
        public string Create(string outputFormatName, string edtOutput, IshFields ishFields)
        {
            var timerToken = LogService.MethodEnter();
            // The returned value is kept so the finally block can reset exactly this timestamp,
            // including when the create fails.
            string blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                // The privileges are checked before the transaction opens, so a denied caller
                // causes no database work.
                ValidateRequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");

                long itemCardId;
                string itemElement;

                // TransactionScopeOption.Required joins an ambient transaction if there is one,
                // and otherwise starts a new one.
                using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    // Retrieve the output EDT
                    Components.EDT edt = Components.EDT.Get(edtOutput);

                    // Create new outputformat Card
                    var newOutputFormat = new Components.OutputFormat(outputFormatName);

                    // Populate basic metadata from request
                    foreach (IshField ishField in ishFields)
                        newOutputFormat.SetFieldValue(GetFieldValue(ishField, (LevelCard)newOutputFormat, outputFormatName));

                    // Set EDT for the outputformat card            
                    newOutputFormat.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHOUTPUTEDT", edt.CardId));

                    // Add the card to an InformationSet
                    var informationSetCardsToCreate = new InformationSet();
                    // The DepositorService writes whole InformationSets, so the single new card is
                    // wrapped in one.
                    informationSetCardsToCreate.Add(newOutputFormat);

                    // Flush the new card from information set
                    var depositor = new DepositorService();
                    // The card's metadata, including FISHOUTPUTEDT, is set on the card before this
                    // Flush.
                    depositor.Flush(informationSetCardsToCreate);

                    // Without Complete, disposing the scope at the end of the using block rolls
                    // back the flush.
                    transactionScope.Complete();

                    // CardId and Element are read only after Flush, once the card has been
                    // deposited, and are then used for the log line and the return value.
                    itemCardId = newOutputFormat.CardId;
                    itemElement = newOutputFormat.Element;
                }
                LogService.Debug($"OutputFormat '{outputFormatName}' created [c:{itemCardId} ce:{itemElement}]");
                return itemElement;
            }
            catch (DalvoviaException dalvoviaException)
            {
                // Only the duplicate-object error is rewrapped, with the format name attached.
                // Every other DalvoviaException is rethrown unchanged after logging.
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.ObjectAlreadyExist)
                {
                    // The original exception is wrapped and the output format name is attached, so
                    // the error names the duplicate format.
                    var objectAlreadyExistException = new ObjectAlreadyExistException(dalvoviaException, outputFormatName);
                    LogService.ErrorException(exception: objectAlreadyExistException);
                    throw objectAlreadyExistException;
                }
                LogService.ErrorException(exception: dalvoviaException);
                // A bare throw keeps the original stack trace for every other DalvoviaException.
                throw;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                // This runs on success and on every failure path, so the timestamp set at entry
                // never stays behind.
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #region Update

        /// use:
        /// IOutputFormat outputFormatBusiness = new Dalvovia.RalreRa.Business.OutputFormat();
        /// outputFormatBusiness.Update("8feb8d44-ca84-4f9e-94a7-34412382c3c8", edtOutput, ishFields);
        /// <summary>
        /// Update will update the metadata of an existing Outputformat.
        /// </summary>
        /// <param name="outputFormatId">Guid of the Outputformat being modified</param> 
        /// <param name="edtOutput">Guid of the RalreRa.EDT</param> 
        /// <param name="ishFields">new metadata fields of the current version of the Outputformat</param>
        public void Update(string outputFormatId, string edtOutput, IshFields ishFields)
        {
            var timerToken = LogService.MethodEnter();
            string blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                // This set holds the existing cards. It is locked, filled with the changed fields
                // and flushed later in this method.
                InformationSet informationSet;
                //Retrieve outputformat from database
                Components.OutputFormat outputFormat = Components.OutputFormat.Get(outputFormatId, out informationSet);

                //Validate Code.
                ValidateRequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");
                // Unlike Create, the card is loaded before the privilege check and outside the
                // transaction; only the lock, the populate and the flush run inside the scope.
                using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    //lock existing 
                    informationSet.Lock();

                    //Set Out-Edt if needed
                    if (!string.IsNullOrEmpty(edtOutput))
                    {
                        Components.EDT newEdt = Components.EDT.Get(edtOutput);
                        // The EDT field is appended to the caller's ishFields collection at the
                        // card's level, so the field set generated next includes it. A null or
                        // empty edtOutput leaves the current EDT unchanged.
                        ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHOUTPUTEDT", newEdt.CardId), outputFormat.IshLevel));
                    }

                    // Handle matching list of values reevaluation
                    ProcessMatchingLovField(outputFormat.OutputFormatName.Value, ishFields, outputFormat.IshLevel, "FISHOUTPUTFORMATNAME");

                    //create fieldset from fields
                    var cardTypes = Configuration.Setup.CardTypeSetup.CardTypes.Get(outputFormat.CardType);
                    // This must follow the EDT append and the LOV processing, because the field
                    // set is generated from the current contents of ishFields.
                    FieldSet fieldSet = FieldSetFactory.Generate(ishFields, cardTypes);

                    //set Last Modification time if it hasn't been set yet 
                    if (!ishFields.Exists("MODIFIED-ON", outputFormat.IshLevel))
                    {
                        // MODIFIED-ON is added to the field set only when the caller did not
                        // supply it, so that the field is part of the populated set.
                        fieldSet.Add(cardTypes, "MODIFIED-ON");
                    }

                    // Merge partial InformationSet with fieldSet
                    PopulatorService populatorService = new PopulatorService();
                    // Filling first loads the current values of the affected fields, so the
                    // SetFieldValue calls below change populated fields.
                    populatorService.Fill(informationSet, fieldSet);

                    //apply modifications to cards
                    foreach (IshField ishField in ishFields)
                        outputFormat.SetFieldValue(GetFieldValue(ishField, outputFormat, null));

                    //save modifications
                    DepositorService depositorService = new DepositorService();
                    // The whole locked InformationSet is flushed, not just the single card.
                    depositorService.Flush(informationSet);

                    // Only a run that reaches this line commits; any exception before it leaves
                    // the scope to roll back when it is disposed.
                    transactionScope.Complete();
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #region Delete

        /// use:
        /// IOutputFormat outputFormatBusiness = new Dalvovia.RalreRa.Business.OutputFormat();
        /// outputFormatBusiness.Delete("8feb8d44-ca84-4f9e-94a7-34412382c3c8");
        /// <summary>
        /// Delete will logically delete an existing Outputformat by deactivating the Outputformat.
        /// </summary>
        /// <param name="outputFormatId">Guid of the Outputformat being modified</param>
        public void Delete(string outputFormatId)
        {
            var timerToken = LogService.MethodEnter();
            string blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                InformationSet informationSet;
                //retrieve outputformat from database
                Components.OutputFormat update = Components.OutputFormat.Get(outputFormatId, out informationSet);

                //validate code
                ValidateRequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");

                // The card is loaded first so that a missing id fails here, and then the loaded
                // card is handed to the Delete overload that takes a component.
                Delete(update);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #region GetOutputFormatName / GetOutputFormatId

        public string GetOutputFormatName(string outputFormatId)
        {
            try
            {
                // Here MethodEnter returns no token to keep, and MethodExit in finally is called
                // without one.
                LogService.MethodEnter(false);
                InformationSet usedInformationSet;
                //retrieve outputformat object out of database
                return Components.OutputFormat.Get(outputFormatId, out usedInformationSet).Name;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally { LogService.MethodExit(); }
        }
        public string GetOutputFormatId(string outputFormatName)
        {
            try
            {
                LogService.MethodEnter(false);
                InformationSet usedInformationSet;
                // The name is resolved in two steps. First the LOV value named outputFormatName is
                // looked up in the DOUTPUTFORMATNAME list, and its Element is used as the id for
                // Get. The loaded card's own Element is then returned.
                return Components.OutputFormat.Get(new Core.Management.LOVValueManagement().GetLOVValue(GetLovDefinition("DOUTPUTFORMATNAME").Id, outputFormatName).Element, out usedInformationSet).Element;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally { LogService.MethodExit(); }
        }
        #endregion

        #region GetIshObjectOutputFormat
        public IshObjectOutputFormat GetIshObjectOutputFormat(string outputFormatId)
        {
            string outputEDT;
            // An empty requested-field list is passed, so apart from the always-added
            // FISHOUTPUTEDT only what Get loads by itself is present. The EDT element is
            // discarded, and index 0 is the single object that GetMetadata adds.
            return (IshObjectOutputFormat)GetMetadata(outputFormatId, IshRequestedFields.Empty, out outputEDT, false)[0];
        }
        #endregion

        #region GetMetadata

        /// <summary>
        /// Returns a collection with exactly one object. outputEDT receives the Element of the
        /// card's output EDT, and actions are attached only when includeActions is true.
        /// </summary>
        public IshObjects GetMetadata(string outputFormatId, IshRequestedFields ishFields, out string outputEDT, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter(false);

                InformationSet informationSet;
                //retrieve OutputFormat object out of database            
                Components.OutputFormat outputFormat = Components.OutputFormat.Get(outputFormatId, out informationSet);

                //fill the information set for retrieving metadata
                FillInformationSet(ref informationSet, ishFields);

                //create return object
                var returnIshObject = new IshObjectOutputFormat(outputFormat);

                //set actions
                if (includeActions)
                    SetAvailableActions(returnIshObject);
                
                var returnOutputFormats = new IshObjects();
                returnOutputFormats.Add(returnIshObject);

                // This read works even for an empty field request, because FillInformationSet
                // always adds FISHOUTPUTEDT to the populated fields.
                outputEDT = outputFormat.OutputEDType.Value.Element;

                return returnOutputFormats;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally { LogService.MethodExit(); }
        }

        /// <summary>
        /// Requests every field defined for the output format card type, minus whatever
        /// FilterSystemFields removes, and also returns that request list to the caller.
        /// </summary>
        public IshObjects Get(string outputFormatId, out string outputEDT, out IshRequestedFields ishFieldsRequestedMetadata)
        {
            try
            {
                LogService.MethodEnter(false);

                // Retrieve 'safe' metadata fields for partial informationset
                ishFieldsRequestedMetadata = new IshRequestedFields();
                foreach (var fd in ProjectConfiguration.Current.GetFieldDefinitions(CardTypeElement.CTOUTPUTFORMAT))
                    ishFieldsRequestedMetadata.Add(new IshRequestedField(fd.Element, OutputFormatLevel));
                // The filtered list replaces the full one before it reaches GetMetadata, so both
                // the returned request list and the populated fields are the filtered set.
                ishFieldsRequestedMetadata = FilterSystemFields(ishFieldsRequestedMetadata);

                // Request common metadata
                return GetMetadata(outputFormatId, ishFieldsRequestedMetadata, out outputEDT, false);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally { LogService.MethodExit(); }
        }
        #endregion

        #region GetCoreOutputFormat
        /// <summary>
        /// The internal variant fills every output format field except the Read exclusions, which
        /// are FISHDITADLVRCLIENTSECRET, ED and READ-ACCESS. It returns the core card and gives
        /// back the filled definitions through fieldDefinitions.
        /// </summary>
        internal Components.OutputFormat Get(string outputFormatId, out FieldDefinitions fieldDefinitions)
        {
            try
            {
                LogService.MethodEnter(false);
                List<String> systemFields = InitializeSystemFields(crudMode.Read);

                // Retrieve those metadata fields for partial informationset
                fieldDefinitions = new FieldDefinitions();
                var partialFieldSet = new FieldSet();
                foreach (var fd in ProjectConfiguration.Current.GetFieldDefinitions(CardTypeElement.CTOUTPUTFORMAT))
                {
                    // Each definition not excluded is added both to the field set to populate and
                    // to the out list, so the two always hold the same fields.
                    if (!systemFields.Contains(fd.Element))
                    {
                        partialFieldSet.Add(CardTypeElement.CTOUTPUTFORMAT, fd);
                        fieldDefinitions.Add(fd);
                    }
                }

                InformationSet informationSet;
                //retrieve OutputFormat object out of database            
                Components.OutputFormat outputFormat = Components.OutputFormat.Get(outputFormatId, out informationSet);

                PopulatorService populatorService = new PopulatorService();
                // The set is populated after Get, so the returned card carries the partial fields
                // selected above.
                populatorService.Fill(informationSet, partialFieldSet);
                return outputFormat;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally { LogService.MethodExit(); }
        }
        #endregion

        #region Find

        /// <summary>
        /// Searches all output formats by metadata filter and, unless activityFilter is None, by
        /// the FISHOBJECTACTIVE flag as well.
        /// </summary>
        public IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter(false);

                // Get the filter field value objects for the find operation
                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var outputFormatSelectorService = new OutputFormatSelectorService();

                ObjectFilterResultSet filterResultSet;

                // ActiveFilter is special due to different level
                if (activityFilter != ActivityFilter.None)
                {
                    // The activity flag is filtered at ISHLevel.None, not at the metadata filter's
                    // level. This is why it is built separately and not through
                    // GenerateFilterFieldValues.
                    var activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, ISHLevel.None, filterFieldValues, "FISHOBJECTACTIVE");
                    // The activity filter is stored under key 1L in the filter value collection;
                    // with ActivityFilter.None no such entry is added.
                    filterFieldValues.Add(1L, activityFilterFieldValue);
                }

                // Filter produces the first result set, and Refine then narrows that same set with
                // the same filter values.
                outputFormatSelectorService.Filter(out filterResultSet, filterFieldValues);
                outputFormatSelectorService.Refine(ref filterResultSet, filterFieldValues);

                // Cards in the result set that cannot be populated are dropped by the shared
                // helper, so the count can be lower than the number of matches.
                return RetrieveMetadata(filterResultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally { LogService.MethodExit(); }
        }

        /// <summary>
        /// Same as Find, but restricted to the given ids. The activity filter value is always
        /// generated here, even for None, and goes to Filter together with the ids instead of into
        /// the metadata filter values.
        /// </summary>
        public IshObjects RetrieveMetadata(UniqueStringList outputFormatIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter(false);

                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, ISHLevel.None, filterFieldValues, "FISHOBJECTACTIVE");

                var outputFormatSelectorService = new OutputFormatSelectorService();
                ObjectFilterResultSet filterResultSet;
                outputFormatSelectorService.Filter(out filterResultSet, outputFormatIds, activityFilterFieldValue);
                outputFormatSelectorService.Refine(ref filterResultSet, filterFieldValues);

                return RetrieveMetadata(filterResultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally { LogService.MethodExit(); }
        }
        #endregion

        #region GetIshTypeDefinition

        /// <summary>
        /// For each field of the card type, reports whether it can be read, created or modified,
        /// whether it is minimal, and its metadata binding source. For example, FISHOUTPUTEDT is
        /// readable but neither creatable nor modifiable; NAME is readable and modifiable but not
        /// creatable; FISHDITADLVRCLIENTSECRET is creatable and modifiable but not readable.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            var timerToken = LogService.MethodEnter("ishType", ishType.ToStringFast());
            IshTypeDefinition returnIshTypeDefinition = new IshTypeDefinition(ishType);
            try
            {
                // ED and READ-ACCESS are skipped entirely, so they never appear in the type
                // definition.
                List<String> privateSystemFields = GetPrivateSystemFields();
                List<String> readSystemFields = InitializeSystemFields(crudMode.Read);
                List<String> createSystemFields = InitializeSystemFields(crudMode.Create);
                List<String> modifySystemFields = InitializeSystemFields(crudMode.Update);
                FieldDefinitions minimalFieldDefinitions = this.GetMinimalFieldDefinitions(CardTypeElement.CTOUTPUTFORMAT);

                foreach (var currentFieldDefinition in this.GetFieldDefinitions(CardTypeElement.CTOUTPUTFORMAT))
                {
                    if (!privateSystemFields.Contains(currentFieldDefinition.Element))
                    {
                        // A field is allowed in a mode exactly when it is absent from that mode's
                        // exclusion list from InitializeSystemFields.
                        bool canRead = !readSystemFields.Contains(currentFieldDefinition.Element);
                        bool canCreate = !createSystemFields.Contains(currentFieldDefinition.Element);
                        bool canModify = !modifySystemFields.Contains(currentFieldDefinition.Element);
                        bool fieldIsMinimal = minimalFieldDefinitions.Exists(currentFieldDefinition.Element);

                        MetadataBindingProperties metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, currentFieldDefinition, enableSmartTagging, ishType);
                        returnIshTypeDefinition.Add(new IshFieldDefinition(currentFieldDefinition, ISHLevel.None, canRead, canCreate, canModify, false, fieldIsMinimal, false, metadataBindingProperties.SourceRef));
                    }
                }
                return returnIshTypeDefinition;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #region GetPrivateSystemFields

        /// <summary>
        /// These two fields are excluded in every CRUD mode and are hidden from the type
        /// definition.
        /// </summary>
        private List<string> GetPrivateSystemFields()
        {
            return new List<string> { "ED", "READ-ACCESS" };
        }
        #endregion

        #region InitializeSystemFields

        /// <summary>
        /// Builds the list of fields excluded for a mode. Read gives FISHDITADLVRCLIENTSECRET, ED
        /// and READ-ACCESS. Create gives FISHOUTPUTFORMATNAME, NAME, FISHOBJECTACTIVE,
        /// FISHOUTPUTEDT, CREATED-ON, MODIFIED-ON, ED and READ-ACCESS. Update gives FISHOUTPUTEDT,
        /// CREATED-ON, MODIFIED-ON, ED and READ-ACCESS.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            List<string> returnFieldDefinitions = new List<string>();

            //fields not retrievable by Read
            if (crudMode == crudMode.Read)
            {
                returnFieldDefinitions.Add("FISHDITADLVRCLIENTSECRET");
            }

            //fields not creatable
            if (crudMode == crudMode.Create)
            {
                returnFieldDefinitions.Add("FISHOUTPUTFORMATNAME");
                returnFieldDefinitions.Add("NAME");
                returnFieldDefinitions.Add("FISHOBJECTACTIVE");
            }

            //fields not creatable / updatable
            if (crudMode != crudMode.Read)
            {
                // Any mode other than Read gets these three fields. FISHOUTPUTEDT is set by Create
                // and Update from their edtOutput argument, not from ishFields.
                returnFieldDefinitions.Add("FISHOUTPUTEDT");
                returnFieldDefinitions.Add("CREATED-ON");
                returnFieldDefinitions.Add("MODIFIED-ON");
            }
            // always exclude private system metadata regardless crud mode.
            foreach (String privateSystemField in GetPrivateSystemFields())
            {
                // The private fields are appended last, so every mode's list ends with ED and
                // READ-ACCESS.
                returnFieldDefinitions.Add(privateSystemField);
            }
            return returnFieldDefinitions;
        }
        #endregion

        #region Helper method(s)

        #region FillInformationSet
        /// <summary>Used by GetMetadata() and RetrieveMetadata()</summary>
        private void FillInformationSet(ref InformationSet informationSet, IshRequestedFields ishFields)
        {
            // The requested fields are turned into a field set for the output format type before
            // FISHOUTPUTEDT is added.
            FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHOutputFormat, true);

            // FISHOUTPUTEDT is always added, whatever the caller requested, because GetMetadata
            // reads OutputEDType after this fill.
            fieldSet.Add(CardTypeElement.CTOUTPUTFORMAT, "FISHOUTPUTEDT");

            PopulatorService populatorService = new PopulatorService();
            // The fill works in place on the caller's InformationSet.
            populatorService.Fill(informationSet, fieldSet);
        }
        #endregion

        ///<summary>Common RetrieveMetadata() to be used by Find() and RetrieveMetada()</summary>
        private IshObjects RetrieveMetadata(ObjectFilterResultSet objectFilterResultSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            //retrieve metadata from database
            var informationSet = new InformationSet();

            // A separate list keeps the cards in the order the filter returned them, because the
            // results are built from this list and not from the set.
            List<Components.OutputFormat> selectedOutputFormats = new List<Components.OutputFormat>();
            foreach (var selectedOutputFormatId in objectFilterResultSet)
            {
                // The cards are created from their none-level card ids only; their metadata
                // arrives with the fill below.
                var outputFormat = new Components.OutputFormat(selectedOutputFormatId.NoneCardId);
                selectedOutputFormats.Add(outputFormat);
                informationSet.Add(outputFormat);
            }

            //fill the information set for retrieving metadata    
            FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);

            IshObjects returnOutputFormats = new IshObjects();
            foreach (Components.OutputFormat outputFormat in selectedOutputFormats)
            {
                // informationSet can't resolve all objects due to security
                if (informationSet.LevelCards.ContainsKey(outputFormat.CardId))
                {
                    var ishObject = new IshObjectOutputFormat(outputFormat);
                    if (includeActions)
                        SetAvailableActions(ishObject);
                    returnOutputFormats.Add(ishObject);
                }
            }

            return returnOutputFormats;
        }

        private void SetAvailableActions(IshObjectNone ishObjectOutputFormat)
        {
            // The actions are computed from the none-level card. The false argument is passed to
            // GetActions unchanged.
            ishObjectOutputFormat.AvailableActions = ActionProvider.Value.GetActions(ishObjectOutputFormat.NoneCard, false);           
        }

        /// <summary>
        /// The provider is created on first use and then reused. Because this is an instance
        /// property, the configuration card is loaded at most once per OutputFormat object and only
        /// when actions are requested.
        /// </summary>
        private Lazy<IActionProvider> ActionProvider { get; } = new Lazy<IActionProvider>(() => {
            var configurationCard = Dalvovia.RalreRa.Components.Settings.ConfigurationCard.Get(out InformationSet configurationInformationSet);
            return new ActionProvider(
                new ActionFilter(
                    new Dalvovia.RalreRa.Business.Validation.ValidationContextFactory(),
                    new FeatureToggleHelper(configurationCard)
                ));
        });

        #endregion
    }
}
