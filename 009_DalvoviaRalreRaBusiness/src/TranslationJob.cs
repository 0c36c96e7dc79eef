/*
 * Business-layer entry points for translation jobs: they read and search job cards, create, update
 * and soft-delete them, and keep their child rows (containers, workflows, items and external jobs)
 * in separate tables keyed by the job's CardId. Each public method brackets its work with
 * LogService MethodEnter/MethodExit and logs, then rethrows, any exception. Write methods check
 * privileges, load the job with its InformationSet, lock it inside a required TransactionScope,
 * populate only the fields they need, validate them, set new values and flush through
 * DepositorService before completing the scope. Status changes into or out of sending or rollback
 * also claim or release one send lease held on the configuration card.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.IshTranslationJob;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Components.TranslationJobObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.TranslationJobItem.Selector;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Connect.SolrLucene;
using Dalvovia.Utilities.Logging.Tokens;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.Utilities.Names;
using Enumerations = Dalvovia.RalreRa.Configuration.Enumerations;
namespace Dalvovia.RalreRa.Business
{
  /// <summary>
  /// Declares no instance fields, and each call builds its own selector, populator, depositor and
  /// table objects, so calls share nothing through an instance. Validation helpers, GetFieldValue,
  /// GetTransactionScope and the field-definition helpers are called here but declared elsewhere.
  /// </summary>
  public class TranslationJob : BusinessClass
  {
    #region Fields
    /// <summary>
    /// Level passed with every Exists lookup and indexer lookup on ishFields; job fields are
    /// addressed at ISHLevel.None, the same level GetIshTypeDefinition gives each field definition
    /// it builds.
    /// </summary>
    private const ISHLevel TranslationJobLevel = ISHLevel.None;
    /// <summary>
    /// Create compares this value with DalvoviaException.ResourceId and rethrows a match as
    /// ObjectAlreadyExistException carrying the job's Element.
    /// </summary>
    private const int ColumnValueAlreadyExistsResourceId = -108;
    #endregion
    #region Public
    /// <summary>
    /// Returns a collection holding exactly one wrapped job when the load succeeds; an unknown id
    /// ends in whatever exception Get raises, which is logged and rethrown.
    /// </summary>
    public IshObjects GetMetadata(string translationJobId, IshRequestedFields ishFieldsRequestedMetadata)
    {
      // The token is closed in the finally block, so exit and timing are logged on success and on
      // failure alike; every public method follows this pattern.
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Load biz class TranslationJob 
        InformationSet informationSet;
        var translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        // Get supplies the job and the InformationSet it belongs to; only the requested fields are
        // loaded here, before the job is wrapped for the caller.
        FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);

        IshObjects ishObjects = new IshObjects();
        ishObjects.Add(new IshObjectTranslationJob(translationJob));
        return ishObjects;
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        // A bare throw rethrows the same exception with its original stack trace after it has been
        // logged.
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Selection starts from the given id list and is then narrowed by the metadata filter; loading
    /// of the requested fields is left to the private overload.
    /// </summary>
    public IshObjects RetrieveMetadata(UniqueStringList translationJobIds, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Conversion to recognized objects
        FilterFieldValues filterFieldsLevelMetadata = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);

        // Selector logic
        TranslationJobSelectorService translationJobSelectorService = new TranslationJobSelectorService();
        ObjectFilterResultSet objectFilterResultSet;
        // Filter fills the result set from the ids; Refine then receives that same set by ref
        // together with the converted metadata filter.
        translationJobSelectorService.Filter(out objectFilterResultSet, translationJobIds);
        translationJobSelectorService.Refine(ref objectFilterResultSet, filterFieldsLevelMetadata);

        // The private overload turns each result entry into a job, fills all of them in one
        // populate pass and wraps them in result order.
        return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata);
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Unlike RetrieveMetadata, the initial selection comes from the metadata filter itself rather
    /// than an id list, and the same filter values go to Refine afterwards.
    /// </summary>
    public IshObjects Find(IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Conversion to recognized objects
        FilterFieldValues filterFieldsLevelMetadata = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);

        // Selector logic
        TranslationJobSelectorService translationJobSelectorService = new TranslationJobSelectorService();
        ObjectFilterResultSet objectFilterResultSet;
        translationJobSelectorService.Filter(out objectFilterResultSet, filterFieldsLevelMetadata);
        translationJobSelectorService.Refine(ref objectFilterResultSet, filterFieldsLevelMetadata);

        return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata);
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Returns the job's metadata the same way GetMetadata does, plus its container and workflow
    /// rows through the two out parameters. When an exception escapes, the caller receives neither
    /// out value.
    /// </summary>
    public IshObjects GetTranslationJob(string translationJobId, IshRequestedFields ishFieldsRequestedMetadata, out IshTranslationJobContainers containers, out IshTranslationJobWorkflows workflows)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Load biz class TranslationJob 
        InformationSet informationSet;
        var translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);

        IshObjects ishObjects = new IshObjects();
        ishObjects.Add(new IshObjectTranslationJob(translationJob));

        // Containers and workflows are read from their own tables by the job's CardId, not through
        // the InformationSet filled above.
        containers = RetrieveContainers(translationJob);
        workflows = RetrieveWorkflows(translationJob);
        return ishObjects;
      }
      catch (Exception ex)
      {
        LogService.ErrorException(ex);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// The job is loaded only so its CardId and Element can be used; none of its fields are
    /// populated. The requested item fields set both the selected columns and the shape of each
    /// returned item.
    /// </summary>
    public IshTranslationJobItems RetrieveTranslationJobItems(string translationJobId, IshTranslationJobItemFields ishFieldsRequestedMetadata)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        InformationSet informationSet;
        var translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        // With no item collection passed, RetrieveItems applies only the CardId filter, so every
        // item of the job is returned.
        return RetrieveItems(translationJob, ishFieldsRequestedMetadata);
      }
      catch (Exception ex)
      {
        LogService.ErrorException(ex);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Like RetrieveTranslationJobItems, only the job's CardId and Element are used, to select its
    /// external-job rows and stamp the result.
    /// </summary>
    public IshTranslationJobExternalJobs RetrieveExternalTranslationJobs(string translationJobId)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        InformationSet informationSet;
        var translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        return RetrieveExternalJobs(translationJob);
      }
      catch (Exception ex)
      {
        LogService.ErrorException(ex);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Needs no job id: the selector works directly on the item ids and on the LOV values taken
    /// from itemStatusFilter, and its out list is returned unchanged.
    /// </summary>
    public List<long> FilterItemsUsingTopicsUsedByOtherItems(UniqueLongList itemIds, IshLovValues itemStatusFilter)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        var selector = new TranslationJobItemSelector();
        List<long> filteredItems;
        selector.FilterItemsUsingTopicsUsedByOtherItems(out filteredItems, itemIds, itemStatusFilter.LovValues);

        return filteredItems;
      }
      catch (Exception ex)
      {
        LogService.ErrorException(ex);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Returns the Element of the new job. Privilege and write-access checks run first; then,
    /// inside one transaction, the job is built from ishFields, its access lists are set, it is
    /// flushed, and its container and workflow rows are written.
    /// </summary>
    public string Create(IshLovValues writeAccess, IshLovValues readAccess, IshFields ishFields, IshTranslationJobContainers containers, IshTranslationJobWorkflows workflows)
    {
      // Declared outside the try block so the DalvoviaException handler can still read Element; it
      // stays null if the failure comes before construction.
      Components.TranslationJobObjects.TranslationJob translationJob = null;
      TimerToken methodToken = LogService.MethodEnter();
      // The finally block hands this token back to Reset, pairing every Set with a Reset even when
      // an exception escapes.
      string originalTimeStampToken = BlockTimeStampHelper.Set();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        // An empty writeAccess list passes; otherwise the current user must belong to at least one
        // listed group, or UserCannotCreateObjectException is thrown.
        ValidateWriteAccess(writeAccess);
        // With TransactionScopeOption.Required the scope joins an ambient transaction or starts a
        // new one; if Complete is not reached, disposing the scope rolls back the job and all
        // child rows written below.
        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Create initial biz class TranslationJob
          translationJob = new Components.TranslationJobObjects.TranslationJob();

          // Only validate correct default value when the user passes it in
          if (ishFields.Exists(FieldNames.TranslationJobStatus, TranslationJobLevel))
          {
            // Runs before any caller value is set on the job, so a rejected status throws before
            // anything is written.
            ValidateStatusTransition(translationJob, ishFields);
          }

          // Put fields in biz class TranslationJob
          foreach (IshField ishField in ishFields)
          {
            // Each incoming field is converted by GetFieldValue against this job and set in the
            // order the caller supplied.
            translationJob.SetFieldValue(GetFieldValue(ishField, translationJob));
          }
          // Only the LOV values of the two access collections are passed; an empty writeAccess
          // list, which ValidateWriteAccess accepted, is passed through as it is.
          translationJob.SetStandardFields(writeAccess.LovValues, readAccess.LovValues);

          // Setup and depositing biz class TranslationJob
          InformationSet informationSet = new InformationSet();
          informationSet.Add(translationJob);
          DepositorService depositorService = new DepositorService();
          // Child rows are written only after the job is flushed, and each of them takes the job's
          // CardId as its key.
          depositorService.Flush(informationSet);
          CreateContainers(translationJob, containers);
          CreateWorkflows(translationJob, workflows);
          // Everything above, including the container and workflow rows, becomes durable only once
          // this line is reached.
          transactionScope.Complete();
        }
        // Logged after the scope has been disposed, so the message appears only for a completed
        // creation.
        LogService.Debug("TranslationJob created [c:" + translationJob.CardId + " ce:" + translationJob.Element + "]");
        return translationJob.Element;
      }
      catch (DalvoviaException ee)
      {
        // Only this one resource id is converted; any other DalvoviaException is logged and
        // rethrown unchanged.
        if ((int)ee.ResourceId == ColumnValueAlreadyExistsResourceId)
        {
          // The null-conditional and coalesce give an empty name when the job object was never
          // built or has no Element.
          var exception = new ObjectAlreadyExistException(ee, translationJob?.Element ?? String.Empty);
          LogService.ErrorException(exception);
          throw exception;
        }
        LogService.ErrorException(ee);
        throw;
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        // Restores the helper through the token from Set, whether creation succeeded or failed.
        BlockTimeStampHelper.Reset(originalTimeStampToken);
        LogService.MethodExit(methodToken);
      }
    }

    //Acquire a Lease on a translationjob
    //load data in a translationjob object
    //set lease to global container
    public void Update(string translationJobId, IshLovValues writeAccess, IshLovValues readAccess, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, IshTranslationJobContainers containers, IshTranslationJobWorkflows workflows)
    {
      // Unlike SetMetadata, this path also stamps ModifiedOn, replaces the access lists and
      // rewrites the container and workflow rows.
      TimerToken methodToken = LogService.MethodEnter();
      string originalTimeStampToken = BlockTimeStampHelper.Set();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        ValidateWriteAccess(writeAccess);
        InformationSet informationSet;
        // The job is loaded and checked against the read-only rule before the transaction opens;
        // the lock and the field loading happen inside it.
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);
        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock the values
          informationSet.Lock();

          CardTypes cardTypes = CardTypes.Get(translationJob.CardType);
          FieldSet fieldSet = new FieldSet();
          // Retrieve current current modified on and modified by for concurrency reasons and since they are not part of the Metadata, they should be read-only and thus are mandatory in case they are not passed
          fieldSet.Add(CardTypeElement.CTTRANSJOB, FieldNames.ModifiedOn, true);
          // UserGroups and ReadAccess are the fields GetPrivateSystemFields hides from the type
          // definition, so they are added here explicitly rather than through ishFields.
          fieldSet.Add(CardTypeElement.CTTRANSJOB, FieldNames.UserGroups, true);
          fieldSet.Add(CardTypeElement.CTTRANSJOB, FieldNames.ReadAccess, true);
          // When not part of the ishFields, required metadata is added to the fieldset, they are mandatory in FIELDS but not passed
          if (!ishFields.Exists(FieldNames.TranslationJobStatus, TranslationJobLevel))
          {
            // The stored status is loaded when the caller does not send one, because
            // SetTranslationJobLeases reads Status later in this method.
            fieldSet.Add(cardTypes, FieldNames.TranslationJobStatus, true);
          }
          if (!ishFields.Exists("FISHLEASEDBY", TranslationJobLevel))
          {
            // FISHLEASEDBY is loaded when not posted, because SetTranslationJobLeases reads it
            // from the job's FieldValues.
            fieldSet.Add(cardTypes, "FISHLEASEDBY", true);
          }
          if (ishFields.Exists("FISHLEASEDBY", TranslationJobLevel) && !ishFields.Exists("FISHLEASEDON", TranslationJobLevel))
          {
            // Covers the case where the caller posts FISHLEASEDBY without FISHLEASEDON: the stored
            // FISHLEASEDON value is then loaded as well.
            fieldSet.Add(cardTypes, "FISHLEASEDON", true);
          }
          // Append MetadataFields to FieldSet
          FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
          FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
          // Load the current values
          PopulatorService populatorService = new PopulatorService();
          // Runs after the lock, so the values checked and overwritten below are read inside the
          // transaction.
          populatorService.Fill(informationSet, fieldSet);

          // Only validate required current fields
          ValidateCurrentMetadataIsAsRequired(translationJob, ishRequiredCurrentFields);
          // Only validate correct default value when the user passes it in
          if (ishFields.Exists(FieldNames.TranslationJobStatus, TranslationJobLevel))
          {
            ValidateStatusTransition(translationJob, ishFields);
          }

          // Metadata
          translationJob.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.ModifiedOn, BlockTimeStampHelper.GetUTC()));
          foreach (IshField ishField in ishFields)
          {
            translationJob.SetFieldValue(GetFieldValue(ishField, translationJob));
          }
          // Replaces both access lists with the LOV values passed in.
          translationJob.SetStandardFields(writeAccess.LovValues, readAccess.LovValues);

          // Set/replace all the lease properties on configuration level
          this.SetTranslationJobLeases(translationJob);

          // Update storage biz class TranslationJob
          DepositorService depositorService = new DepositorService();
          // The job is flushed here; any change to the configuration card was already flushed
          // inside SetTranslationJobLeases, within the same transaction scope.
          depositorService.Flush(informationSet);
          // Update containers
          CreateContainers(translationJob, containers);
          CreateWorkflows(translationJob, workflows);
          transactionScope.Complete();
        }
        LogService.Debug("TranslationJob updated [c:" + translationJob.CardId + " ce:" + translationJob.Element + "]");
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        BlockTimeStampHelper.Reset(originalTimeStampToken);
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Inserts new item rows for the job after checking the required current fields; existing items
    /// are neither read nor removed.
    /// </summary>
    public void CreateTranslationJobItems(string translationJobId, IshRequiredCurrentFields ishRequiredCurrentFields, IshTranslationJobItems items)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);

        // The job's set is locked inside the transaction before the required fields are loaded, so
        // the check and the inserts happen under that lock.
        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock the values
          informationSet.Lock();

          // Deposit items
          LoadTranslationJobAndValidateFieldsAreAsRequired(translationJob, informationSet, ishRequiredCurrentFields);
          // Each item is stamped with the job's CardId before insertion, whatever CardId it
          // carried.
          CreateItems(translationJob, items);
          transactionScope.Complete();
        }
        LogService.Debug("TranslationJobItem created [c:" + translationJob.CardId + " ce:" + translationJob.Element + "]");
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Changes only the items whose ObjectIds appear in items; every other stored item of the job
    /// is left as it is.
    /// </summary>
    public void UpdateTranslationJobItems(string translationJobId, IshRequiredCurrentFields ishRequiredCurrentFields, IshTranslationJobItems items)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);
        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock the values
          informationSet.Lock();

          // Update items
          LoadTranslationJobAndValidateFieldsAreAsRequired(translationJob, informationSet, ishRequiredCurrentFields);
          // Each posted item is merged into its stored row, and that stored row is what gets
          // written.
          UpdateItems(translationJob, items);
          transactionScope.Complete();
        }
        LogService.Debug("TranslationJobItem updated [c:" + translationJob.CardId + " ce:" + translationJob.Element + "]");
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Removes every item row of the job; no item list is taken, so there is no partial delete.
    /// </summary>
    public void DeleteTranslationJobItems(string translationJobId, IshRequiredCurrentFields ishRequiredCurrentFields)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);
        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock the values
          informationSet.Lock();

          // Delete items
          LoadTranslationJobAndValidateFieldsAreAsRequired(translationJob, informationSet, ishRequiredCurrentFields);
          // Runs after the required-field check, so a stale caller view stops the delete before
          // any row is removed.
          DeleteItems(translationJob);

          transactionScope.Complete();
        }
        LogService.Debug("TranslationJobItems deleted [c:" + translationJob.CardId + " ce:" + translationJob.Element + "]");
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Adds external-job rows to the job under the same lock and required-field check as the item
    /// methods.
    /// </summary>
    public void CreateExternalTranslationJobs(string translationJobId, IshRequiredCurrentFields ishRequiredCurrentFields, IshTranslationJobExternalJobs jobs)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);

        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock the values
          informationSet.Lock();

          // Deposit items
          LoadTranslationJobAndValidateFieldsAreAsRequired(translationJob, informationSet, ishRequiredCurrentFields);
          // Each job row is stamped with the translation job's CardId before insertion.
          CreateExternalJobs(translationJob, jobs);
          transactionScope.Complete();
        }
        LogService.Debug("ExternalTranslationJobs created [c:" + translationJob.CardId + " ce:" + translationJob.Element + "]");
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Removes every external-job row stored under the job's CardId.
    /// </summary>
    public void DeleteExternalTranslationJobs(string translationJobId, IshRequiredCurrentFields ishRequiredCurrentFields)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);
        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock values
          informationSet.Lock();

          // Deposit items
          LoadTranslationJobAndValidateFieldsAreAsRequired(translationJob, informationSet, ishRequiredCurrentFields);
          DeleteExternalJobs(translationJob);

          transactionScope.Complete();
        }
        LogService.Debug("ExternalTranslationJobs deleted [c:" + translationJob.CardId + " ce:" + translationJob.Element + "]");
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// Soft-deletes the job: only its status is loaded, the status rule is checked, and the job is
    /// flagged and flushed. Child tables are not touched here.
    /// </summary>
    public void Delete(string translationJobId)
    {
      TimerToken methodToken = LogService.MethodEnter();
      string originalTimeStampToken = BlockTimeStampHelper.Set();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);
        // Status is the only field loaded for the delete, since the rule checked next works on the
        // job's state.
        IshRequestedFields ishRequestedFields = new IshRequestedFields
                                                {
                                                  new IshRequestedField(FieldNames.TranslationJobStatus, TranslationJobLevel)
                                                };


        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock
          informationSet.Lock();

          // Load data (required as we can only soft delete when the state is allowed to do so)
          FillInformationSet(informationSet, ishRequestedFields, ISHType.ISHTranslationJob);

          ValidateUserHasRightsAndStatusIsAllowed(translationJob);

          // Only flags the job; the delete reaches storage when the set is flushed next.
          translationJob.FlagForDeletion();

          // Update storage
          DepositorService depositorService = new DepositorService();
          depositorService.Flush(informationSet);

          transactionScope.Complete();
        }
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        BlockTimeStampHelper.Reset(originalTimeStampToken);
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// A narrower update than Update: ModifiedOn is not stamped here, and access lists, containers
    /// and workflows are left alone. Lease handling and the status and required-field checks match
    /// Update.
    /// </summary>
    public void SetMetadata(string translationJobId, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
    {
      TimerToken methodToken = LogService.MethodEnter();
      string originalTimeStampToken = BlockTimeStampHelper.Set();
      try
      {
        // Validation logic
        ValidateRequirePrivilegeValidationRule(LOVElements.TranslationManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        ValidateDenyReadOnlyValidationRule(translationJob);
        using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
        {
          // Lock
          informationSet.Lock();

          // Load required data
          CardTypes cardTypes = CardTypes.Get(translationJob.CardType);
          // The field set starts from the posted fields; required current fields are appended,
          // then the fields that the checks and the lease logic read.
          FieldSet fieldSet = FieldSetFactory.Generate(ishFields, cardTypes);
          FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
          // The stored ModifiedOn is loaded when not posted; the other Exists checks below follow
          // the same rules as in Update.
          if (!ishFields.Exists(FieldNames.ModifiedOn, TranslationJobLevel))
          {
            fieldSet.Add(cardTypes, FieldNames.ModifiedOn, true);
          }
          if (!ishFields.Exists(FieldNames.TranslationJobStatus, TranslationJobLevel))
          {
            fieldSet.Add(cardTypes, FieldNames.TranslationJobStatus, true);
          }
          if (!ishFields.Exists("FISHLEASEDBY", TranslationJobLevel))
          {
            fieldSet.Add(cardTypes, "FISHLEASEDBY", true);
          }
          if (ishFields.Exists("FISHLEASEDBY", TranslationJobLevel) && !ishFields.Exists("FISHLEASEDON", TranslationJobLevel))
          {
            fieldSet.Add(cardTypes, "FISHLEASEDON", true);
          }

          PopulatorService populatorService = new PopulatorService();
          populatorService.Fill(informationSet, fieldSet);

          // Don't validate the new fields, only the required once
          ValidateCurrentMetadataIsAsRequired(translationJob, ishRequiredCurrentFields);
          // Only validate correct default value when the user passes it in
          if (ishFields.Exists(FieldNames.TranslationJobStatus, TranslationJobLevel))
          {
            ValidateStatusTransition(translationJob, ishFields);
          }

          // Set value
          foreach (IshField ishField in ishFields)
          {
            translationJob.SetFieldValue(GetFieldValue(ishField, translationJob));
          }

          // Set/replace all the lease properties on configuration level
          this.SetTranslationJobLeases(translationJob);

          // Update storage
          DepositorService depositorService = new DepositorService();
          depositorService.Flush(informationSet);

          transactionScope.Complete();
        }
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        BlockTimeStampHelper.Reset(originalTimeStampToken);
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// This method will get all avaialable workflow statuses for the translation job of the given Id
    /// </summary>
    /// <param name="translationJobId"></param>
    /// <param name="activityFilter">The optional value that allows to determine which activities should be taken into account.
    /// The term 'activity' here refers to some arbitrary action(command) that a TranslationJob can take.</param>
    /// <returns>Translation job statuses</returns>
    public IshLovs GetPossibleTargetStatuses(string translationJobId, ActivityFilter activityFilter = ActivityFilter.None)
    {
      TimerToken methodToken = LogService.MethodEnter();
      try
      {
        // Load data (required as we can only provide action when the state is known)
        InformationSet informationSet;
        Components.TranslationJobObjects.TranslationJob translationJob = Components.TranslationJobObjects.TranslationJob.Get(translationJobId, out informationSet);
        FieldSet fieldSet = new FieldSet();
        // Only the status field is loaded, since that is what the workflow engine uses to work out
        // the next statuses.
        fieldSet.Add(translationJob.CardTypeElement, FieldNames.TranslationJobStatus, true);
        PopulatorService populatorService = new PopulatorService();
        populatorService.Fill(informationSet, fieldSet);

        // Calls the private static overload, which asks the workflow engine with the current
        // user's role labels.
        var result = GetPossibleTargetStatuses(translationJob, activityFilter);
        return new IshLovs(result);
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }
    #endregion

    #region Internal
    /// <summary>
    /// Lists each CTTRANSJOB field except the two private ones, with flags derived from the
    /// system-field lists. Example: Name is in the Create and Update lists, so it comes out
    /// readable but neither creatable nor updatable; a field in the minimal definitions is marked
    /// required.
    /// </summary>
    internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
    {
      TimerToken methodToken = LogService.MethodEnter("ishType", Enumerations.ToStringFast(ishType));
      IshTypeDefinition ishTypeDefinition = new IshTypeDefinition(ishType);
      try
      {
        List<string> privateSystemFields = this.GetPrivateSystemFields();
        // With crudMode.Read the list holds only the two private fields, which the loop already
        // skips, so every listed field comes out readable.
        List<string> readOnlySystemFields = this.InitializeSystemFields(crudMode.Read);
        List<string> createOnlySystemFields = this.InitializeSystemFields(crudMode.Create);
        List<string> updateOnlySystemFields = this.InitializeSystemFields(crudMode.Update);
        FieldDefinitions requiredFieldDefinitions = this.GetMinimalFieldDefinitions(CardTypeElement.CTTRANSJOB);
        foreach (IFieldDefinition fieldDefinition in this.GetFieldDefinitions(CardTypeElement.CTTRANSJOB))
        {
          if (!privateSystemFields.Contains(fieldDefinition.Element))
          {
            bool readable = !readOnlySystemFields.Contains(fieldDefinition.Element);
            bool creatable = !createOnlySystemFields.Contains(fieldDefinition.Element);
            bool updatable = !updateOnlySystemFields.Contains(fieldDefinition.Element);
            bool required = requiredFieldDefinitions.Exists(fieldDefinition.Element);
            // The binding properties are looked up for each field, and only their SourceRef is
            // passed on to the field definition.
            MetadataBindingProperties metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);
            ishTypeDefinition.Add(new IshFieldDefinition(fieldDefinition, ISHLevel.None, readable, creatable, updatable, false, required, false, metadataBindingProperties.SourceRef));
          }
        }
        return ishTypeDefinition;
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        throw;
      }
      finally
      {
        LogService.MethodExit(methodToken);
      }
    }

    /// <summary>
    /// ReadAccess and UserGroups; GetIshTypeDefinition leaves them out, and InitializeSystemFields
    /// adds them to every mode's list.
    /// </summary>
    private List<string> GetPrivateSystemFields()
    {
      return new List<string>
      {
        FieldNames.ReadAccess,
        FieldNames.UserGroups
      };
    }

    /// <summary>
    /// For Read the list holds only the two private fields. For Create or Update it holds
    /// CreatedOn, ModifiedOn, Name and FISHLEASEDON followed by them, six entries in all.
    /// </summary>
    protected override List<string> InitializeSystemFields(crudMode crudMode)
    {
      List<string> systemFields = new List<string>();
      if (crudMode != crudMode.Read)
      {
        systemFields.Add(FieldNames.CreatedOn);
        systemFields.Add(FieldNames.ModifiedOn);
        systemFields.Add(FieldNames.Name);
        systemFields.Add("FISHLEASEDON");
      }
      foreach (string privateSystemField in this.GetPrivateSystemFields())
      {
        systemFields.Add(privateSystemField);
      }
      return systemFields;
    }

    /// <summary>
    /// Builds a validator with a single RequireReleasedValidationRule and runs it against a context
    /// made from the job; a failing rule ends the delete before the job is flagged.
    /// </summary>
    private void ValidateUserHasRightsAndStatusIsAllowed(Components.TranslationJobObjects.TranslationJob translationJob)
    {
      IValidationContext validationContext;
      var rules = new List<IValidationRule>();
      rules.Add(new RequireReleasedValidationRule(LOVElements.SystemAdministratorPrivilege, LOVElements.SystemAdministratorPrivilege));
      var validator = new RuleValidator(rules);
      validationContext = CreateValidationContext(translationJob);
      validator.Validate(validationContext);
    }

    /// <summary>
    /// Builds one job per result entry from its NoneCardId and places them all in one
    /// InformationSet, so a single Fill loads the requested fields for all of them. The output
    /// order follows the result set.
    /// </summary>
    private IshObjects RetrieveMetadata(ObjectFilterResultSet objectFilterResultSet, IshRequestedFields ishFieldsRequestedMetadata)
    {
      InformationSet informationSet = new InformationSet();
      List<Components.TranslationJobObjects.TranslationJob> selectedTranslationJobs = new List<Components.TranslationJobObjects.TranslationJob>();
      foreach (ObjectFilterResultSetEntry objectFilterResultSetEntry in objectFilterResultSet)
      {
        Components.TranslationJobObjects.TranslationJob translationJob = new Components.TranslationJobObjects.TranslationJob(objectFilterResultSetEntry.NoneCardId);
        selectedTranslationJobs.Add(translationJob);
        // Building a defacto informationset for later use
        informationSet.Add(translationJob);
      }
      // Populating after every job has been added lets one call fill the whole set instead of one
      // call per job.
      FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);
      IshObjects ishObjects = new IshObjects();
      foreach (Components.TranslationJobObjects.TranslationJob selectedTranslationJob in selectedTranslationJobs)
      {
        ishObjects.Add(new IshObjectTranslationJob(selectedTranslationJob));
      }
      return ishObjects;
    }

    /// <summary>
    /// Builds the field set for ISHType.ISHTranslationJob from the requested fields and loads those
    /// values into every object in the set.
    /// </summary>
    private void FillInformationSet(ref InformationSet informationSet, IshRequestedFields ishFields)
    {
      FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHTranslationJob, true);
      PopulatorService populatorService = new PopulatorService();
      populatorService.Fill(informationSet, fieldSet);
    }

    /// <summary>
    /// Defines the four container columns selected by RetrieveContainers; TranslationJobContainer
    /// is built from rows that hold only these.
    /// </summary>
    private TableFieldValues GenerateContainerRequestedMetadata()
    {
      TableFieldValues requestedMetadata = new TableFieldValues();
      AppendMetadataField(requestedMetadata, TableNames.TranslationJobContainerTable, TableNames.ColumnNameCardId);
      AppendMetadataField(requestedMetadata, TableNames.TranslationJobContainerTable, TableNames.ColumnNameLogicalId);
      AppendMetadataField(requestedMetadata, TableNames.TranslationJobContainerTable, TableNames.ColumnNameVersionNumber);
      AppendMetadataField(requestedMetadata, TableNames.TranslationJobContainerTable, TableNames.TranslationJobContainerColumnNameContainerType);
      return requestedMetadata;
    }

    /// <summary>
    /// Three workflow columns: the owning CardId, the workflow reference and "LNG".
    /// </summary>
    private TableFieldValues GenerateWorkflowRequestedMetadata()
    {
      TableFieldValues requestedMetadata = new TableFieldValues();
      AppendMetadataField(requestedMetadata, TableNames.TranslationJobWorkflowTable, TableNames.ColumnNameCardId);
      AppendMetadataField(requestedMetadata, TableNames.TranslationJobWorkflowTable, TableNames.TranslationJobWorkflowColumnNameWorkflowRef);
      AppendMetadataField(requestedMetadata, TableNames.TranslationJobWorkflowTable, "LNG");
      return requestedMetadata;
    }

    /// <summary>
    /// Fourteen item columns, which UpdateItems uses to load the complete stored row before merging
    /// a posted item into it.
    /// </summary>
    private IshTranslationJobItemFields GenerateItemRequestedMetadata()
    {
      // ISH_TRANSJOBITEM object
      IshTranslationJobItemFields requestedMetadata = new IshTranslationJobItemFields();
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.ColumnNameCardId, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.ColumnNameLogicalId, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.ColumnNameVersionNumber, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameTargetLanguage, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.ColumnNameResolution, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.ColumnNameIshType, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField("TYPE", string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameEdt, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameExternalJobId, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameExternalRef, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameStatus, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameAttempts, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameError, string.Empty, IshValueType.value));
      requestedMetadata.Add(new IshTranslationJobItemField(TableNames.TranslationJobItemColumnNameExternalStatus, string.Empty, IshValueType.value));
      return requestedMetadata;
    }

    /// <summary>
    /// Two columns: the owning CardId and the external job reference.
    /// </summary>
    private TableFieldValues GenerateExternalJobRequestedMetadata()
    {
      // ISH_EXTERNALTRANSJOB object
      TableFieldValues requestedMetadata = new TableFieldValues();
      AppendMetadataField(requestedMetadata, TableNames.ExternalTranslationJobTable, TableNames.ColumnNameCardId);
      AppendMetadataField(requestedMetadata, TableNames.ExternalTranslationJobTable, TableNames.ExternalTranslationJobColumnNameExternalJobRef);
      return requestedMetadata;
    }

    /// <summary>
    /// Replace-all write: every container row with the job's CardId is deleted, then each passed
    /// container is inserted. The passed components are changed in place, because their CardId is
    /// overwritten.
    /// </summary>
    private void CreateContainers(Components.TranslationJobObjects.TranslationJob translationJob, IshTranslationJobContainers containers)
    {
      // Storage ISH_TRANSJOBCONTAINER object
      NumberTableFieldValue filterElementValue = new NumberTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(TableNames.TranslationJobContainerTable, TableNames.ColumnNameCardId), translationJob.CardId);
      TableDepositor tableDepositor = new TableDepositor();
      tableDepositor.Delete(TranslationJobContainer.ContainerTableDefinition, new List<TableFieldValue> { filterElementValue });
      foreach (IshTranslationJobContainer container in containers)
      {
        container.Component.CardId = translationJob.CardId;
        tableDepositor.Insert(container.Component);
      }
    }

    /// <summary>
    /// Same delete-then-insert pattern as CreateContainers, applied to the workflow table
    /// definition.
    /// </summary>
    private void CreateWorkflows(Components.TranslationJobObjects.TranslationJob translationJob, IshTranslationJobWorkflows workflows)
    {
      // Storage ISH_TRANSJOBWORKFLOW object
      NumberTableFieldValue filterElementValue = new NumberTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(TableNames.TranslationJobContainerTable, TableNames.ColumnNameCardId), translationJob.CardId);
      TableDepositor tableDepositor = new TableDepositor();
      tableDepositor.Delete(TranslationJobWorkflow.WorkflowTableDefinition, new List<TableFieldValue> { filterElementValue });
      foreach (IshTranslationJobWorkflow workflow in workflows)
      {
        workflow.Component.CardId = translationJob.CardId;
        tableDepositor.Insert(workflow.Component);
      }
    }

    /// <summary>
    /// Insert only; nothing is deleted first, so calling it twice with the same items writes them
    /// twice through the depositor.
    /// </summary>
    private void CreateItems(Components.TranslationJobObjects.TranslationJob translationJob, IshTranslationJobItems items)
    {
      // Storage ISH_TRANSJOBITEM object
      TableDepositor tableDepositor = new TableDepositor();
      foreach (IshTranslationJobItem item in items)
      {
        item.Component.CardId = translationJob.CardId;
        tableDepositor.Insert(item.Component);
      }
    }

    /// <summary>
    /// Deletes every row of the item table definition matching the job's CardId.
    /// </summary>
    private void DeleteItems(Components.TranslationJobObjects.TranslationJob translationJob)
    {
      // Storage ISH_TRANSJOBITEM object
      NumberTableFieldValue filterElementValue = new NumberTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(TableNames.TranslationJobContainerTable, TableNames.ColumnNameCardId), translationJob.CardId);
      TableDepositor tableDepositor = new TableDepositor();
      tableDepositor.Delete(TranslationJobItem.ItemTableDefinition, new List<TableFieldValue> { filterElementValue });
    }

    /// <summary>
    /// Loads the stored rows for just the posted ObjectIds, merges each posted item into its stored
    /// counterpart through InnerItem.Update, and writes the merged stored row. The stored row is
    /// looked up by the posted item's ObjectId.
    /// </summary>
    private void UpdateItems(Components.TranslationJobObjects.TranslationJob translationJob, IshTranslationJobItems items)
    {
      // Recpy ISH_TRANSJOBITEM object
      IshTranslationJobItems storageItems = this.RetrieveItems(translationJob, GenerateItemRequestedMetadata(), items);
      TableDepositor tableDepositor = new TableDepositor();
      foreach (IshTranslationJobItem item in items)
      {
        // Store
        // Recpy ISH_TRANSJOBITEM object
        IshTranslationJobItem storageItem = storageItems[item.ObjectId];
        storageItem.InnerItem.Update(item.InnerItem);
        tableDepositor.Update(storageItem.InnerItem);
      }
    }

    /// <summary>
    /// Insert only, with each job row taking the translation job's CardId.
    /// </summary>
    private void CreateExternalJobs(Components.TranslationJobObjects.TranslationJob translationJob, IshTranslationJobExternalJobs jobs)
    {
      // Storage ISH_EXTERNALTRANSJOB object
      TableDepositor tableDepositor = new TableDepositor();
      foreach (IshTranslationJobExternalJob job in jobs)
      {
        job.Component.CardId = translationJob.CardId;
        tableDepositor.Insert(job.Component);
      }
    }

    /// <summary>
    /// Filters on the external-job table's own CardId column and deletes every matching row.
    /// </summary>
    private void DeleteExternalJobs(Components.TranslationJobObjects.TranslationJob translationJob)
    {
      // Storage ISH_EXTERNALTRANSJOB object
      NumberTableFieldValue filterElementValue = new NumberTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(TableNames.ExternalTranslationJobTable, TableNames.ColumnNameCardId), translationJob.CardId);
      TableDepositor tableDepositor = new TableDepositor();
      tableDepositor.Delete(TranslationJobExternalJob.ExternalTranslationJobTableDefinition, new List<TableFieldValue> { filterElementValue });
    }

    /// <summary>
    /// Selects container rows whose CardId equals the job's and tags the collection with the job's
    /// Element; an empty collection means none are stored.
    /// </summary>
    private IshTranslationJobContainers RetrieveContainers(Components.TranslationJobObjects.TranslationJob translationJob)
    {
      IshTranslationJobContainers containers = new IshTranslationJobContainers();
      TableSelector tableSelector = new TableSelector();
      ColumnDefinition translationJobIdColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableNames.TranslationJobContainerTable, TableNames.ColumnNameCardId);
      FilterTableFieldValues filterTableFieldValues = new FilterTableFieldValues();
      filterTableFieldValues.Add(new NumberFilterTableFieldValue(translationJobIdColumnDefinition, new UniqueStringList { translationJob.CardId.ToString() }, FilterFieldValueOperator.Equal));
      IEnumerable<FilterResultSetEntry> filterResultSetEntries = tableSelector.Retrieve(TranslationJobContainer.ContainerTableDefinition, filterTableFieldValues, GenerateContainerRequestedMetadata());
      foreach (FilterResultSetEntry entry in filterResultSetEntries)
      {
        IshTranslationJobContainer container = new IshTranslationJobContainer(new TranslationJobContainer(entry));
        containers.Add(container);
      }
      containers.TranslationJobId = translationJob.Element;
      return containers;
    }

    /// <summary>
    /// Same selection as RetrieveContainers, against the workflow table with the workflow columns.
    /// </summary>
    private IshTranslationJobWorkflows RetrieveWorkflows(Components.TranslationJobObjects.TranslationJob translationJob)
    {
      IshTranslationJobWorkflows workflows = new IshTranslationJobWorkflows();
      TableSelector tableSelector = new TableSelector();
      ColumnDefinition translationJobIdColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableNames.TranslationJobWorkflowTable, TableNames.ColumnNameCardId);
      FilterTableFieldValues filterTableFieldValues = new FilterTableFieldValues();
      filterTableFieldValues.Add(new NumberFilterTableFieldValue(translationJobIdColumnDefinition, new UniqueStringList { translationJob.CardId.ToString() }, FilterFieldValueOperator.Equal));
      IEnumerable<FilterResultSetEntry> filterResultSetEntries = tableSelector.Retrieve(TranslationJobWorkflow.WorkflowTableDefinition, filterTableFieldValues, GenerateWorkflowRequestedMetadata());
      foreach (FilterResultSetEntry entry in filterResultSetEntries)
      {
        // Build up ResultSet object
        IshTranslationJobWorkflow workflow = new IshTranslationJobWorkflow(new TranslationJobWorkflow(entry));
        workflows.Add(workflow);
      }
      workflows.TranslationJobId = translationJob.Element;
      return workflows;
    }

    /// <summary>
    /// Always filters on the job's CardId; when translationJobItems is given, an In filter on the
    /// item-id column is added. Example: items with ObjectIds 7 and 9 add an In filter over "7" and
    /// "9" next to the CardId filter.
    /// </summary>
    private IshTranslationJobItems RetrieveItems(Components.TranslationJobObjects.TranslationJob translationJob, IshTranslationJobItemFields ishFieldsRequestedMetadata, IshTranslationJobItems translationJobItems = null)
    {
      IshTranslationJobItems retrievedTranslationJobItems = new IshTranslationJobItems();
      TableSelector tableSelector = new TableSelector();

      // Append container.card_id filter
      FilterTableFieldValues filterTableFieldValues = new FilterTableFieldValues();
      ColumnDefinition translationJobIdColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableNames.TranslationJobItemTable, TableNames.ColumnNameCardId);
      NumberFilterTableFieldValue filterById = new NumberFilterTableFieldValue(translationJobIdColumnDefinition, new UniqueStringList { translationJob.CardId.ToString() }, FilterFieldValueOperator.Equal);
      filterTableFieldValues.Add(filterById);

      // Append items.objectid filter
      if (translationJobItems != null)
      {
        // Generate filter on translation job items.objectid filter
        ColumnDefinition itemIdColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableNames.TranslationJobItemTable, TableNames.TranslationJobItemColumnNameItemId);
        List<string> itemIds = new List<string>();
        foreach (IshTranslationJobItem ishTranslationJobItem in translationJobItems)
        {
          itemIds.Add(ishTranslationJobItem.ObjectId.ToString());
        }
        // UniqueStringList is built from the collected ids, and FilterFieldValueOperator.In
        // matches any of them.
        NumberFilterTableFieldValue filterItemById = new NumberFilterTableFieldValue(itemIdColumnDefinition, new UniqueStringList(itemIds), FilterFieldValueOperator.In);
        // Append to filter on translation job items.container.card_id filter
        filterTableFieldValues.Add(filterItemById);
      }

      // The selected columns come from the caller's field list, and the same list is handed to
      // each IshTranslationJobItem.
      IEnumerable<FilterResultSetEntry> filterResultSetEntries = tableSelector.Retrieve(TranslationJobItem.ItemTableDefinition, filterTableFieldValues, CoreTableFieldValueFactory.GenerateFieldValues(ishFieldsRequestedMetadata));
      foreach (FilterResultSetEntry entry in filterResultSetEntries)
      {
        // Build up ResultSet object
        IshTranslationJobItem retrievedTranslationJobItem = new IshTranslationJobItem(new TranslationJobItem(entry), ishFieldsRequestedMetadata);
        retrievedTranslationJobItems.Add(retrievedTranslationJobItem);
      }
      retrievedTranslationJobItems.TranslationJobId = translationJob.Element;
      return retrievedTranslationJobItems;
    }

    /// <summary>
    /// Selects the external-job rows for the job's CardId and tags the collection with the job's
    /// Element.
    /// </summary>
    private IshTranslationJobExternalJobs RetrieveExternalJobs(Components.TranslationJobObjects.TranslationJob translationJob)
    {
      IshTranslationJobExternalJobs jobs = new IshTranslationJobExternalJobs();
      TableSelector tableSelector = new TableSelector();
      ColumnDefinition translationJobIdColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableNames.ExternalTranslationJobTable, TableNames.ColumnNameCardId);
      FilterTableFieldValues filterTableFieldValues = new FilterTableFieldValues();
      filterTableFieldValues.Add(new NumberFilterTableFieldValue(translationJobIdColumnDefinition, new UniqueStringList { translationJob.CardId.ToString() }, FilterFieldValueOperator.Equal));
      IEnumerable<FilterResultSetEntry> filterResultSetEntries = tableSelector.Retrieve(TranslationJobExternalJob.ExternalTranslationJobTableDefinition, filterTableFieldValues, GenerateExternalJobRequestedMetadata());
      foreach (FilterResultSetEntry entry in filterResultSetEntries)
      {
        // Build up ResultSet object
        IshTranslationJobExternalJob container = new IshTranslationJobExternalJob(new TranslationJobExternalJob(entry));
        jobs.Add(container);
      }
      jobs.TranslationJobId = translationJob.Element;
      return jobs;
    }
    #endregion

    #region Private
    /// <summary>
    /// Example: writeAccess [A, B] with the user in groups [B, C] passes at B; the user in [C]
    /// alone throws; an empty writeAccess returns at once.
    /// </summary>
    private void ValidateWriteAccess(IshLovValues writeAccess)
    {
      if (writeAccess.Count == 0)
      {
        // We don't have to check the status yet because that has already been validated
        return;
      }
      IUserContext userContext = CallContext.RepositoryContext.UserContext;
      // Group elements are compared as strings against the Element of each writeAccess value.
      List<string> userUserGroups = userContext.UserGroups.ToStringList(IshValueType.element, true);
      foreach (LOVValue lovValue in writeAccess.LovValues)
      {
        if (userUserGroups.Contains(lovValue.Element))
        {
          return;
        }
      }
      // Only the first writeAccess value is named in the exception, even when several groups were
      // given.
      throw new UserCannotCreateObjectException(userContext.UserName, string.Join(", ", userUserGroups), writeAccess[0].Value, "", "", "CTTRANSJOB");
    }

    private void AppendMetadataField(TableFieldValues requestedMetadata, string tableName, string columnName)
    {
      // Resolves the column definition from the current project configuration and adds a requested
      // value for it.
      requestedMetadata.Add(TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(tableName, columnName)));
    }

    /// <summary>
    /// The workflow engine gets the job, the user's role labels and the activity filter, and
    /// returns the reachable statuses as a Lov.
    /// </summary>
    private static Lov GetPossibleTargetStatuses(Components.TranslationJobObjects.TranslationJob translationJob, ActivityFilter activityFilter)
    {
      return WorkflowEngine.Create(TargetStatus.TranslationJob).GetPossibleTargetStatuses(translationJob, GetUserRoleLabels(), activityFilter);
    }

    private void ValidateStatusTransition(Components.TranslationJobObjects.TranslationJob translationJob, IshFields ishFields)
    {
      // The as cast yields null when the posted value is not an LOVFieldValue; that case can never
      // match below and ends in InvalidStatusTransitionException.
      LOVFieldValue statusFieldValue = ishFields[FieldNames.TranslationJobStatus, TranslationJobLevel].FieldValue as LOVFieldValue;
      if (translationJob.Status == statusFieldValue)
      {
        // Status is the same and hence we need no re-validation
        return;
      }

      // Example: stored status X, posted Y. The call passes only when Y's Value equals one of the
      // statuses the engine lists as reachable from X.
      foreach (var possibleStatus in GetPossibleTargetStatuses(translationJob, ActivityFilter.None).Values)
      {
        if (statusFieldValue != null && statusFieldValue.Value.Equals(possibleStatus))
          return;
      }
      throw new InvalidStatusTransitionException(translationJob.ObjectName);
    }

    /// <summary>
    /// Loads just the required current fields into the locked set, then checks them; the item and
    /// external-job writers call it before they touch any rows.
    /// </summary>
    private void LoadTranslationJobAndValidateFieldsAreAsRequired(Components.TranslationJobObjects.TranslationJob translationJob, InformationSet informationSet, IshRequiredCurrentFields ishRequiredCurrentFields)
    {
      // Load required data
      CardTypes cardTypes = CardTypes.Get(translationJob.CardType);
      FieldSet fieldSet = FieldSetFactory.Generate(ishRequiredCurrentFields, cardTypes);
      PopulatorService populatorService = new PopulatorService();
      populatorService.Fill(informationSet, fieldSet);
      ValidateCurrentMetadataIsAsRequired(translationJob, ishRequiredCurrentFields);
    }

    /// <summary>
    /// Sets all lease properties on configuration level
    /// It will throw LeaseNotAvailalableException when the translation jobs at this moment can't be sent out by the dedicated service account or when the translation jobs are in a process of rolling back the topics after a cancel operation.
    /// </summary>
    /// <param name="translationJob"></param>
    private void SetTranslationJobLeases(Components.TranslationJobObjects.TranslationJob translationJob)
    {
      // Each flag needs Status.IsUpdated, so a status that is unchanged or not posted never
      // touches the lease.
      bool toSending = translationJob.Status.IsUpdated() && translationJob.Status.Value.Element == "VTRANSJOBSTATUSSENDING";

      bool toRollback = translationJob.Status.IsUpdated() && (translationJob.Status.Value.Element == "VTRANSJOBSTATUSITEMSROLLBACK" || translationJob.Status.Value.Element == "VTRANSJOBSTATUSJOBROLLBACK");

      bool fromSending = translationJob.Status.IsUpdated() && translationJob.Status.OriginalValue.Element == "VTRANSJOBSTATUSSENDING";

      bool fromRollback = translationJob.Status.IsUpdated() && (translationJob.Status.OriginalValue.Element == "VTRANSJOBSTATUSITEMSROLLBACK" || translationJob.Status.OriginalValue.Element == "VTRANSJOBSTATUSJOBROLLBACK");

      // A status change that neither enters nor leaves a sending or rollback status leaves the
      // configuration card alone.
      if (!toSending && !fromSending && !toRollback && !fromRollback)
      {
        return;
      }

      // The configuration card is locked before its leases are read, so claiming or releasing the
      // lease takes place under that lock.
      ConfigurationCard configurationCard = ConfigurationCard.Get(out var infoSet);
      infoSet.Lock();
      FieldSet fieldSet = new FieldSet();
      fieldSet.Add(ConfigurationCard.GetCardTypes(), FieldNames.ModifiedOn, true);
      fieldSet.Add(ConfigurationCard.GetCardTypes(), "FISHTRANSJOBLEASES", true);

      PopulatorService populatorService = new PopulatorService();
      populatorService.Fill(infoSet, fieldSet);
      // Expects the leases XML to contain ishtransjobleases/sendlease; an empty value means no one
      // holds the lease.
      string currentLease = configurationCard.TranslationJobLeases.Xml.Element("ishtransjobleases").Element("sendlease").Value;
      string postedLease = translationJob.FieldValues["FISHLEASEDBY"].ToString();

      // The claim branch wins when both kinds of flag hold. Example: SENDING to JOBROLLBACK sets
      // toRollback and fromSending, so the lease is claimed again rather than released.
      if (toSending || toRollback)
      {
        //to
        if (currentLease == "")
        {
          configurationCard.TranslationJobLeases.Xml.Element("ishtransjobleases").Element("sendlease").Value = postedLease;
          configurationCard.SetTranslationJobLeases(configurationCard.TranslationJobLeases);
        }
        else
        {
          throw new LeaseNotAvailableException("Only one service is allowed to send out translation jobs or roll back topics", "CTCONFIGURATION", "FISHTRANSJOBLEASES", "sendlease", currentLease);
        }
      }
      else if (fromSending || fromRollback)
      {
        //from => same behaviour for rollback
        string currentOriginalLease = ((StringFieldValue)translationJob.FieldValues["FISHLEASEDBY"]).OriginalValue;
        // Example: stored lease "S1" with original FISHLEASEDBY "S1" is cleared; with "S2" it
        // throws; when both are empty the lease is cleared as well.
        if ((string.IsNullOrEmpty(currentLease) && string.IsNullOrEmpty(currentOriginalLease)) || currentLease == currentOriginalLease)
        {
          configurationCard.TranslationJobLeases.Xml.Element("ishtransjobleases").Element("sendlease").Value = "";
          configurationCard.SetTranslationJobLeases(configurationCard.TranslationJobLeases);
        }
        else
        {
          throw new LeaseNotAvailableException("Another service is sending out translation jobs or rolling back topics", "CTCONFIGURATION", "FISHTRANSJOBLEASES", "sendlease", currentLease);
        }
      }
      // Both callers run this inside their own TransactionScope, so this flush of the
      // configuration card is part of that scope.
      DepositorService depositor = new DepositorService();
      depositor.Flush(infoSet);
    }
    #endregion
  }
}
