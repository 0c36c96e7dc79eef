/*
 * Runs the business operations for work assignments (projects) and their assignees: create, find,
 * read metadata, update and delete, plus the permission checks and the field-type definition that
 * say which fields each operation may read or accept. Most write methods follow one order: enter
 * the log, set a time-stamp block, check privileges, open a transaction scope, select the data
 * through ProjectSelector into a ProjectInformationSet, lock it, load the needed fields with
 * PopulatorService, validate, change field values, write with DepositorService and complete the
 * scope. Read methods select the same way, fill the requested fields, optionally attach
 * publication data, and turn each project or project-assignee pair into an IshObjectProject. The
 * only instance state is the lazily built action provider, which is used when actions are
 * requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Interfaces.Project;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.RalreRa.Core.Project.Selector;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Business.Plugins;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.Utilities.Names;
using MetadataBindingHelper = Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers.MetadataBindingHelper;
namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Exposing information sets that determine which Fields can be serviced with the used method.
    /// The term Create, Update, Read or Find describe the field set that can be returned or consumed and therfore related to the CRUD concept, where folowing mapping is applied: Find = Read, Read = Read, Create = Create and Update = Update. Following behavior is enforced for:
    ///     - Find: the complete metadata information (includes Read behavior).
    ///     - Read: the complete metadata information.
    ///     - Create: the metadata that can be sent along a Create request (does not include 'system' fields, where the value is set by the infrastructure eg. FishCreatedOn, FishCreatedBy, FishRevisionDate, FishModifiedOn, FishModifiedBy, ...). It includes all system fields that can be send along like access control fields, status etc.
    ///     - Update: the metadata that can be sent along an Update request, Update request has following behavior regarding the field set as includes all fields that are in Create set minus only writable system fields. Eg. access control fields are not in the Update information set because they can't (read only) be updated.
    /// All fields that can't be returned or consumed from an Information Set for the actual method are considered as 'system' fields in a broader way.
    /// 
    /// Situation can be provided which fields are part of information sets:
    /// +------------------+--------------+--------------+-------------+--------------+------------+-------+-----+
    /// |      Usage       |   Read-only  |  Permission  |   System    |    Standard  | Constant   | Find  | Read|
    /// +------------------+--------------+--------------+-------------+--------------+------------+-------+-----+
    /// | Read CR          |              |      Yes     |     Yes     |      Yes     |     Yes    |  Yes  |     |
    /// | Read Sub Object  |              |      Yes     |     Yes     |      Yes     |     Yes    |       | Yes |
    /// | Create/Set Trans |              |      Yes     |             |      Yes     |     Yes    |       |     | -----> Create
    /// | Create/Set Trans |              |      Yes     |     Yes     |              |            |       |     | -----> Update
    /// +------------------+--------------+--------------+-------------+--------------+------------+-------+-----+
    /// |   Find           |       Yes    |      Yes     |     Yes     |       Yes    |     Yes    |  Yes  |     |
    /// |   Read           |       Yes    |      Yes     |     Yes     |       Yes    |     Yes    |       | Yes |
    /// |   Create         |              |      Yes     |             |Not themselves|     Yes    |       |     | -----> Create
    /// |   Update         |              |      Yes     |      Not themselves      |     Yes    |       |     | -----> Update
    /// +------------------+--------------+--------------+-------------+--------------+------------+-------+-----+
    /// </summary>
    public class Project : BusinessClass, IProject
    {
        /// <summary>
        /// Creates a work assignment.
        /// </summary>
        /// <param name="ishFields">The metadata of the work assignment.</param>
        /// <param name="assignees">The users who will be assigned to the work assignment.</param>
        /// <param name="writeAccess">The write access groups to be assigned to the work assignment.</param>
        /// <param name="readAccess">The read access groups to be assigned to the work assignment.</param>
        /// <exception cref="XMLParseErrorException" >Thrown when wrong fieldlevel provided.</exception>
        /// <exception cref="NotEnoughValuesLevelCardException" >Thrown when publications not provided.</exception>
        /// <exception cref="TooManyValuesLevelCardException" >Thrown when too many values provided for the publications field.</exception>
        /// <exception cref="ObjectNotFoundException" >Thrown when the user/project does not exist.</exception>
        /// <exception cref="AmbiguousObjectException" >Thrown when more than one user/project found.</exception>
        /// <exception cref="UnknownActivityException" >Thrown when no activities are defined for the current transition.</exception>
        /// <exception cref="InvalidActivityConfigurationException" >Thrown when the transition is configured incorrectly.</exception>
        /// <exception cref="NotAuthorizedException" >Thrown when user does not have the privilege or old state is the same as the new state.</exception>
        /// <exception cref="PluginFailedException" >Thrown when a plugin fails.</exception>
        /// <returns>String with the name of the object.</returns>
        public string Create(IshFields ishFields, UniqueStringList assignees, IshLovValues writeAccess = null, IshLovValues readAccess = null)
        {
            // The token returned here is handed back to MethodExit in the finally block, so every
            // entry log has a matching exit even when the method throws.
            var logMethod = LogService.MethodEnter();

            // Starts a time-stamp block for the whole call; the returned value goes back to Reset
            // in the finally block, so the block is closed on both success and failure.
            var timeStamp = BlockTimeStampHelper.Set();
            try
            {
                // The privilege check runs before any parsing or transaction work; the caller
                // needs either the project management or the system administrator privilege.
                ValidateRequirePrivilegeValidationRule(LOVElements.ProjectManagementPrivilege, LOVElements.SystemAdministratorPrivilege);

                // With an empty assignee list the current user becomes the only assignee: for
                // example, no assignees given parses a one-entry list holding CurrentUserId.
                // Either way the names are parsed as user card values.
                CardValues assigneeCardValues = assignees.Count > 0 ? CardValueParser.ParseCardValueList(new ElementName(ISHType.ISHUser.ToString()).ToString(), assignees, new FieldPossibleMembers(CardTypeElement.USER, null), true, false, false) : CardValueParser.ParseCardValueList(new ElementName(ISHType.ISHUser.ToString()).ToString(), new UniqueStringList { CurrentUserId }, new FieldPossibleMembers(CardTypeElement.USER, null), true, false, false);

                // Complete is only reached at the end of the success path, so any exception inside
                // leaves the scope uncompleted and none of the writes below are committed.
                using (var txScope = GetTransactionScope())
                {
                    // Project metadata lives only on the language level; any field with another
                    // level throws XMLParseErrorException before anything is built.
                    ValidateLevel(ishFields, ISHLevel.Language);

                    // A fresh, unsaved project object; it gets its values from the input fields,
                    // defaults and plugins before it is flushed.
                    var project = new Components.ProjectObjects.Project();
                    var activityFilter = ActivityFilter.None;
                    // This first status check compares the status asked for in the input against
                    // the statuses reachable from the new project's starting state, before any
                    // value is applied.
                    var allowedStatuses = GetPossibleTargetStatuses(project, activityFilter);
                    ValidateStatusTransition(project, ishFields, allowedStatuses);

                    // The publications field is required; when it is absent the block is skipped
                    // and the method ends in the NotEnoughValuesLevelCardException after it.
                    if (ishFields.TryGetValue(FieldNames.FishPublications, ISHLevel.Language, out var publicationIshField))
                    {
                        var publications = (MultiCardFieldValue)publicationIshField.FieldValue;
                        // Exactly one publication is accepted: zero values throws here, and two or
                        // more throw in the next check.
                        if (publications.Count() == 0)
                        {
                            throw new NotEnoughValuesLevelCardException(publications.ToString(), publicationIshField.Element, string.Empty, string.Empty, publicationIshField.FieldValue.Count().ToString(CultureInfo.InvariantCulture), publicationIshField.FieldDefinition.Min.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, "CTPROJECT", publicationIshField.FieldDefinition.Id.ToString(CultureInfo.InvariantCulture), publicationIshField.FieldDefinition.Element, publicationIshField.FieldDefinition.Type.ToString(), "1");
                        }

                        if (publications.Count() > 1)
                        {
                            throw new TooManyValuesLevelCardException(publications.ToString(), publicationIshField.Element, string.Empty, string.Empty, publicationIshField.FieldValue.Count().ToString(CultureInfo.InvariantCulture), "1", string.Empty, string.Empty, string.Empty, "CTPROJECT", publicationIshField.FieldDefinition.Id.ToString(CultureInfo.InvariantCulture), publicationIshField.FieldDefinition.Element, publicationIshField.FieldDefinition.Type.ToString(), publicationIshField.FieldDefinition.Min.ToString(CultureInfo.InvariantCulture));
                        }

                        // Loads the single publication with its title, read access and version
                        // number; an id that resolves to no publication throws
                        // InvalidValueLevelCardException.
                        GetPublication(publications, out var publication);
                        // A publication version may back only one project, so this throws
                        // PublicationInUseException when any project already refers to it.
                        CheckPublicationVersionInUseByProject(publication);

                        // The TryGetValue results are not checked, so a value the publication does
                        // not have stays null in the lines that use it.
                        publication.Logical.FieldValues.TryGetValue(FieldNames.Title, out var publicationTitle);
                        FieldValue versionNumber;
                        publication.Version.FieldValues.TryGetValue(FieldNames.VersionNumber, out versionNumber);
                        publication.Version.FieldValues.TryGetValue(FieldNames.ReadAccess, out var publicationReadAccess);

                        // The same depositor writes the assignee cards first and the project at
                        // the end of this block.
                        var depositorService = new DepositorService();
                        // Assignees are stored before the project so that their card values exist
                        // and can be referenced by the project's assignees field.
                        var cardValues = AddAssignees(assigneeCardValues, depositorService);

                        // The project joins an information set so that the final Flush writes it.
                        var projectInformationSet = new ProjectInformationSet();
                        projectInformationSet.Add(project);

                        // Every input field is converted for the project and applied; the status
                        // in it was already checked above.
                        foreach (var ishField in ishFields)
                        {
                            project.SetFieldValue(GetFieldValue(ishField, project));
                        }

                        // Without a given title the project gets a default one: if the publication
                        // title and version number render as 'Manual' and '2', the title is
                        // 'Manual v.2'.
                        if (!ishFields.Exists(FieldNames.Title, ISHLevel.Language))
                        {
                            project.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.Title, string.Format("{0} v.{1}", publicationTitle, versionNumber), project));
                        }

                        // The publication's read access groups are the default for both sides of
                        // the project's security; an explicit writeAccess or readAccess argument
                        // replaces that default for its side only.
                        LOVValues publicationAccessValues = ((MultiLOVFieldValue)publicationReadAccess).Value;
                        project.SetSecurityFields(writeAccess == null ? publicationAccessValues : writeAccess.LovValues, readAccess == null ? publicationAccessValues : readAccess.LovValues);

                        // Set creator
                        project.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishProjectCreator, CurrentUserId, true, project));
                        // The counters start consistent: no approvals yet, and the total equals
                        // the number of stored assignees (for example 3 names give 3).
                        project.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishApprovedAssigneesCount, 0, project));
                        project.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishTotalAssigneesCount, cardValues.Count, project));
                        project.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishAssignees, cardValues, project));

                        // Plugins run after all values are set, so they see the complete project
                        // and may still change it before it is written.
                        var writePluginEngine = CreateWritePluginEngine(new ProjectContext(project, CurrentAction.Create), out var elementName);
                        writePluginEngine.RunPlugins();

                        // The second status check uses the overload without input fields, so it
                        // validates the status as it stands after the plugins ran.
                        activityFilter = ActivityFilter.None;
                        allowedStatuses = GetPossibleTargetStatuses(project, activityFilter);
                        ValidateStatusTransition(project, allowedStatuses);
                        // The project is written before the plugin tasks are submitted, so those
                        // tasks are only handed on once the project has been deposited.
                        depositorService.Flush(projectInformationSet);
                        writePluginEngine.SubmitAddedTasks();

                        txScope.Complete();
                        // The new project's element name is returned.
                        return project.Element;
                    }

                    // Reached only when the input had no publications field at all.
                    throw new NotEnoughValuesLevelCardException(string.Empty, FieldNames.FishPublications, string.Empty, string.Empty, string.Empty, "1", string.Empty, string.Empty, string.Empty, "CTPROJECT", string.Empty, string.Empty, string.Empty, "1");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown with throw; so the caller sees the original
                // exception and stack.
                LogService.ErrorException(ex);
                throw;

            }
            finally
            {
                // Runs on both paths so the time-stamp block never outlives the call.
                BlockTimeStampHelper.Reset(timeStamp);

                LogService.MethodExit(logMethod);
            }
        }

        /// <summary>
        /// Creates an assignee.
        /// </summary>
        /// <param name="projectId">The ID of the work assignment.</param>
        /// <param name="ishFields">The metadata of the assignee.</param>
        /// <returns>The resulting card id.</returns>
        public long CreateAssignee(string projectId, IshFields ishFields)
        {
            var logMethod = LogService.MethodEnter();
            var timeStamp = BlockTimeStampHelper.Set();
            try
            {
                // Same privilege pair as for creating a project: project management or system
                // administrator.
                ValidateRequirePrivilegeValidationRule(LOVElements.ProjectManagementPrivilege, LOVElements.SystemAdministratorPrivilege);

                // Assignee metadata lives only on the version level; a field at any other level
                // throws XMLParseErrorException.
                ValidateLevel(ishFields, ISHLevel.Version);

                // The assignee field must be present and non-empty; otherwise
                // NotEnoughValuesLevelCardException is thrown before a transaction is opened.
                if (!ishFields.TryGetValue(FieldNames.FishAssignee, ISHLevel.Version, out var assigneeIshField) || assigneeIshField.FieldValue.IsEmpty())
                {
                    throw new NotEnoughValuesLevelCardException(string.Empty, FieldNames.FishAssignee, string.Empty, string.Empty, string.Empty, "1", string.Empty, string.Empty, string.Empty, "CTPROJECTASSIGNEE", string.Empty, string.Empty, string.Empty, "1");
                }

                using (var txScope = GetTransactionScope())
                {
                    // GetProject throws ObjectNotFoundException unless exactly one project row
                    // matches at language level.
                    GetProject(projectId, ISHLevel.Language, out var projectInformationSet, out var project);
                    // The project is locked before it is validated and changed in this
                    // transaction.
                    projectInformationSet.Lock();

                    ValidateDenyReadOnlyValidationRule(project);

                    // Loads only what this method reads or changes: the total count and the
                    // assignee list, plus the modification and status fields added by
                    // AddAdditionalFieldsForUpdate.
                    var fieldSet = new FieldSet();
                    fieldSet.Add(project.CardTypeElement, FieldNames.FishTotalAssigneesCount, true);
                    fieldSet.Add(project.CardTypeElement, FieldNames.FishAssignees, true);
                    AddAdditionalFieldsForUpdate(fieldSet, project);

                    new PopulatorService().Fill(projectInformationSet, fieldSet);

                    // A released project does not take new assignees; the rule throws in that
                    // case.
                    var denyReleasedValidationRule = new DenyReleasedValidationRule();
                    denyReleasedValidationRule.Validate(CreateValidationContext(project));

                    // The assignee's element is parsed as a user card value, the same way the
                    // names are parsed in Create.
                    var assigneeCardValue = CardValueParser.ParseCardValue(new ElementName(ISHType.ISHUser.ToString()).ToString(), ((CardFieldValue)assigneeIshField.FieldValue).Value.Element, new FieldPossibleMembers(CardTypeElement.USER, null), true, false);

                    // A user may be assigned to a project only once; the stored data is queried
                    // and a match throws ObjectAlreadyExistException.
                    if (AssigneeExists(projectId, assigneeCardValue))
                    {
                        throw new ObjectAlreadyExistException(assigneeCardValue.Value);
                    }

                    // The assignee is created from the project and added to the same set, so one
                    // Flush writes both.
                    var assignee = project.CreateNewAssignee(assigneeCardValue);
                    projectInformationSet.Add(assignee);

                    foreach (var ishField in ishFields)
                    {
                        // The assignee field itself is skipped because it was already used to
                        // create the assignee.
                        if (ishField.Element != FieldNames.FishAssignee)
                        {
                            assignee.SetFieldValue(GetFieldValue(ishField, project));
                        }
                    }

                    // The stored total is raised by one, for example 3 becomes 4.
                    decimal? currentAssigneeCountValue = (project.FieldValues[FieldNames.FishTotalAssigneesCount] as NumberFieldValue)?.Value;
                    var assigneeCount = FieldValueFactory.CreateFieldValue(FieldNames.FishTotalAssigneesCount, currentAssigneeCountValue + 1, project);
                    project.SetFieldValue(assigneeCount);

                    // The first flush stores the new assignee; UpdateRelationFields then refreshes
                    // the project's relation fields with it in place, and the second flush writes
                    // those changes.
                    new DepositorService().Flush(projectInformationSet);

                    project.UpdateRelationFields();
                    new DepositorService().Flush(projectInformationSet);
                    txScope.Complete();

                    // The card id is the one the assignee received when it was stored.
                    return assignee.CardId;
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(timeStamp);
                LogService.MethodExit(logMethod);
            }
        }

        /// <summary>
        /// Finds a set of work assignments.
        /// </summary>
        /// <param name="ishFieldsMetadataFilter">Information set that determines with which fields you want to filter.</param>
        /// <param name="ishFieldsRequestedMetadata">Information set that determines which fields should be returned in the result.</param>
        /// <param name="includeActions">Determines if actions are retrieved.</param>
        /// <returns>IshObjects containing the information for the given search.</returns>
        /// <exception cref="XMLParseErrorException" >Thrown when wrong fieldlevel provided.</exception>
        /// <exception cref="InvalidDescriptorException" >Thrown when the Descriptor is invalid.</exception>
        /// <exception cref="InvalidConditionException" >Thrown when the conditions are incorrectly combined.</exception>
        public IshObjects Find(IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                // MethodEnter(false) returns no token here; MethodExit is called with null in the
                // finally block.
                LogService.MethodEnter(false);

                // Version level is used as soon as either the filter or the requested fields name
                // a version-level field; otherwise the search stays on language level.
                var requestedLevel = CalculateLevel(ishFieldsMetadataFilter, ishFieldsRequestedMetadata);
                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                // The selector returns the matching rows, which the information set turns into
                // project and assignee objects.
                var filterResultSet = new ProjectSelector(requestedLevel).Filter(filterFieldValues);

                var informationSet = new ProjectInformationSet();
                informationSet.Add(filterResultSet);
                // The set is validated before any metadata is loaded from it.
                informationSet.Validate();

                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Retrieves metadata for a set of work assignment.
        /// </summary>
        /// <param name="projectIds">The projects ids to retrieve metadata from.</param>
        /// <param name="ishFieldsMetadataFilter">Information set that determines with which fields you want to filter.</param>
        /// <param name="ishFieldsRequestedMetadata">Information set that determines which fields should be returned in the result.</param>
        /// <param name="includeActions">Determines if actions are retrieved.</param>
        /// <returns>IshObjects containing the information for the given search.</returns>
        public IshObjects RetrieveMetadata(UniqueStringList projectIds, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter(false);

                var requestedLevel = CalculateLevel(ishFieldsMetadataFilter, ishFieldsRequestedMetadata);
                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                // Same flow as Find, except that the selection is limited to the given project
                // ids.
                var filterResultSet = new ProjectSelector(requestedLevel).Filter(filterFieldValues, projectIds);

                var informationSet = new ProjectInformationSet();
                informationSet.Add(filterResultSet);
                informationSet.Validate();

                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Retrieves metadata for the given work assignment.
        /// </summary>
        /// <param name="projectId">The project id to retrieve metadata from.</param>
        /// <param name="ishFieldsRequestedMetadata">Information set that determines which fields should be returned in the result.</param>
        /// <param name="includeActions">Determines if actions are retrieved.</param>
        /// <returns>IshObjects containing the information about the work assignment if the project id is correct.</returns>
        /// <exception cref="ObjectNotFoundException">Thrown when no work assignment was found for the given project.</exception>
        public IshObjects GetMetadata(string projectId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter(false);

                // The level depends only on the requested fields, since there is no filter here.
                var requestedLevel = CalculateLevel(ishFieldsRequestedMetadata);
                // Throws ObjectNotFoundException when the id does not resolve to a project at the
                // computed level.
                GetProject(projectId, requestedLevel, out var informationSet, out var project);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Retrieves metadata for the given assignee.
        /// </summary>
        /// <param name="assigneeCardId">The assignee card id to retrieve metadata from.</param>
        /// <param name="ishFieldsRequestedMetadata">Information set that determines which fields should be returned in the result.</param>
        /// <param name="includeActions">Determines if actions are retrieved.</param>
        /// <returns>IshObjects containing the information about the assignee if the assignee id is correct.</returns>
        /// <exception cref="ObjectNotFoundException">Thrown when no assignee was found.</exception>
        public IshObjects GetMetadata(long assigneeCardId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter(false);

                // The assignee is always selected on version level together with its project; no
                // exactly-one match throws ObjectNotFoundException.
                GetAssignee(assigneeCardId, out var informationSet, out var projectAssigneeObject);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Allows to check if the user has rights to create a <see cref="Project"/>.
        /// </summary>
        /// <param name="throwException">If lateral issue is found issue exception</param>
        /// <returns>True if the action is allowed.</returns>
        public bool AllowCreate(bool throwException = true)
        {
            // No object is needed because only privileges are checked; throwException decides
            // whether a failure throws or returns false.
            var validationContext = CreateValidationContext(null, throwException);
            return new RequirePrivilegeValidationRule(LOVElements.ProjectManagementPrivilege, LOVElements.SystemAdministratorPrivilege).Validate(validationContext);
        }

        /// <summary>
        /// Allows to check if the user has rights to update a <see cref="Project"/>.
        /// </summary>
        /// <param name="ishObject">The IshObject to validate.</param>
        /// <param name="throwException">If lateral issue is found issue exception</param>
        /// <returns>True if the action is allowed.</returns>
        public bool AllowUpdate(BaseIshObject ishObject, bool throwException = true)
        {
            // The base object is cast with as, so the private overload receives it typed as a
            // project object.
            return AllowUpdate(ishObject as IshObjectProject, throwException);
        }

        /// <summary>
        /// Updates a project.
        /// </summary>
        /// <param name="projectId">The id of the Project.</param>
        /// <param name="ishFields">The metadata to update.</param>
        /// <param name="ishRequiredCurrentFields">The clear-metadata to update.</param>
        /// <exception cref="XMLParseErrorException" >Thrown when wrong fieldlevel provided.</exception>
        /// <exception cref="ObjectNotFoundException" >Thrown when the card doesn't exist.</exception>
        /// <exception cref="NotSupportedException" >Thrown when the card is a baseline.</exception>
        /// <exception cref="ObjectLockedException" >Thrown when the metadata are cloaked and the folder is checked out under a different user.</exception>
        /// <exception cref="FieldMissingException" >Thrown when metadata is not found on card.</exception>
        /// <exception cref="RequiredFieldMissingException" >Thrown when a required field is missing.</exception>
        /// <exception cref="NotAuthorizedException" >Thrown when user does not have the privilege or old state is the same as the new state.</exception>
        /// <exception cref="ObjectClosedException" >Thrown when the transition is not allowed because the assignment is closed.</exception>
        /// <exception cref="FeatureDisabledException" >Thrown when the downgrade of the language is not allowed because of the setting is disabled.</exception>
        /// <exception cref="FeatureDisabledException" >Thrown when the downgrade of the language is not allowed because publications are not complete for this language.</exception>
        public void Update(string projectId, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            LogService.MethodEnter(false);

            var timeStamp = BlockTimeStampHelper.Set();
            try
            {
                // Both the new values and the expected current values must be language-level
                // fields; this is checked before the transaction.
                ValidateLevel(ishFields, ISHLevel.Language);
                ValidateLevel(ishRequiredCurrentFields, ISHLevel.Language);
                ValidateRequirePrivilegeValidationRule(LOVElements.ProjectManagementPrivilege, LOVElements.SystemAdministratorPrivilege);

                using (var txScope = GetTransactionScope())
                {
                    // The project must match exactly one row at language level, and is then locked
                    // for the rest of the transaction.
                    GetProject(projectId, ISHLevel.Language, out var informationSet, out var project);

                    informationSet.Lock();

                    ValidateDenyReadOnlyValidationRule(project);

                    // The field set holds the fields to change, the fields whose current values
                    // are checked, and the modification and status fields, so one fill loads them
                    // all.
                    var cardTypes = informationSet.GetCardTypes();
                    var fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    AddAdditionalFieldsForUpdate(fieldSet, project);

                    // The plugin engine is created before the fill so that the fields its plugins
                    // work on are loaded in the same pass.
                    var writePluginEngine = CreateWritePluginEngine(new ProjectContext(project, CurrentAction.Update), out var elementName);
                    AppendPluginWorkingSetToFieldSet(fieldSet, elementName, cardTypes);

                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);

                    // The stored values must equal the caller's expected current values; a
                    // mismatch throws, so a project changed by someone else since it was read is
                    // not overwritten.
                    ValidateCurrentMetadataIsAsRequired(project, ISHLevel.Language, ishRequiredCurrentFields[ISHLevel.Language]);

                    // The requested status is validated against the project's current status
                    // before the new values replace it.
                    var allowedStatuses = GetPossibleTargetStatuses(project);
                    ValidateStatusTransition(project, ishFields, allowedStatuses);

                    foreach (var ishField in ishFields)
                    {
                        project.SetFieldValue(GetFieldValue(ishField, project));
                    }

                    // Plugins run after the input values are applied, so they work on the updated
                    // project.
                    writePluginEngine.RunPlugins();

                    // The allowed statuses are recomputed and the resulting status checked again,
                    // so a status changed by the input or by plugins must still be a permitted
                    // transition.
                    allowedStatuses = GetPossibleTargetStatuses(project);
                    ValidateStatusTransition(project, allowedStatuses);

                    var projectDepositorService = new DepositorService();
                    // The plugin tasks are submitted only after the project was written.
                    projectDepositorService.Flush(informationSet);
                    writePluginEngine.SubmitAddedTasks();

                    txScope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(timeStamp);
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Deletes a work assignment.
        /// </summary>
        /// <param name="projectId">The id of the work assignment.</param>
        /// <param name="ishRequiredCurrentFields">The current metadata of the work assignment.</param>
        public void Delete(string projectId, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            var logMethod = LogService.MethodEnter();
            var timeStamp = BlockTimeStampHelper.Set();
            try
            {
                ValidateRequirePrivilegeValidationRule(LOVElements.ProjectManagementPrivilege, LOVElements.SystemAdministratorPrivilege);

                using (var txScope = GetTransactionScope())
                {
                    // Unlike Update, the level check here runs inside the transaction scope; any
                    // non-language field still throws before the project is read.
                    ValidateLevel(ishRequiredCurrentFields, ISHLevel.Language);
                    GetProject(projectId, ISHLevel.Language, out var informationSet, out var project);
                    informationSet.Lock();

                    ValidateDenyReadOnlyValidationRule(project);

                    var fieldSet = new FieldSet();
                    var cardTypes = informationSet.GetCardTypes();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);

                    // The caller's expected current values must match the stored ones, or the
                    // delete is refused.
                    ValidateCurrentMetadataIsAsRequired(project, ISHLevel.Language, ishRequiredCurrentFields[ISHLevel.Language]);

                    // The project is only marked here; the flush that follows performs the
                    // deletion.
                    project.FlagForDeletion();
                    var depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    txScope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(timeStamp);
                LogService.MethodExit(logMethod);
            }
        }

        /// <summary>
        /// Updates the given assignee.
        /// </summary>
        /// <param name="assigneeCardId">The assignee card id.</param>
        /// <param name="ishFields">The metadata to update.</param>
        /// <param name="ishRequiredCurrentFields">The clear-metadata to update.</param>
        /// <exception cref="ObjectNotFoundException">Thrown when no assignee was found.</exception>
        public void UpdateAssignee(long assigneeCardId, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            LogService.MethodEnter(false);

            var timeStamp = BlockTimeStampHelper.Set();
            try
            {
                // Only version-level fields can be changed on an assignee; the expected current
                // fields are not level-checked here because they may cover both levels.
                ValidateLevel(ishFields, ISHLevel.Version);

                using (var txScope = GetTransactionScope())
                {
                    GetAssignee(assigneeCardId, out var informationSet, out var projectAssignee);
                    informationSet.Lock();

                    ValidateDenyReadOnlyValidationRule(projectAssignee);

                    var cardTypes = informationSet.GetCardTypes();
                    var fieldSet = new FieldSet();
                    // The project's status, approval count and modification fields and the
                    // assignee's sign-off fields are always loaded, because
                    // HandleUpdateAssigneeStatus may read or change them.
                    AddAdditionalUpdateFieldsForAssignee(fieldSet);
                    // The new values are matched against version-level card types only, while the
                    // expected current fields are matched against all card types.
                    var assigneeCardTypes = informationSet.GetCardTypes(ISHLevel.Version);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, assigneeCardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);

                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);

                    // Refuses changes to a released assignment; the two privilege elements are
                    // passed to the rule as arguments.
                    ValidateDenyReleasedValidationRule(projectAssignee, LOVElements.SystemAdministratorPrivilege, LOVElements.ProjectManagementPrivilege);
                    // The expected current values are checked on both cards: language-level ones
                    // on the project, version-level ones on the assignee.
                    ValidateCurrentMetadataIsAsRequired(projectAssignee.Project, ISHLevel.Language, ishRequiredCurrentFields[ISHLevel.Language]);
                    ValidateCurrentMetadataIsAsRequired(projectAssignee.Assignee, ISHLevel.Version, ishRequiredCurrentFields[ISHLevel.Version]);
                    ValidateRequireUserNameValidationRule(projectAssignee, string.Empty, LOVElements.SystemAdministratorPrivilege, LOVElements.ProjectManagementPrivilege);

                    // The input values are applied to the assignee card, not to the project.
                    foreach (var ishField in ishFields)
                    {
                        projectAssignee.Assignee.SetFieldValue(GetFieldValue(ishField, projectAssignee.Assignee));
                    }

                    // Counters and the sign-off date are derived after the new values are in
                    // place, since they depend on which fields changed.
                    HandleUpdateAssigneeStatus(projectAssignee);

                    var depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    txScope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(timeStamp);
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Deletes the given assignee.
        /// </summary>
        /// <param name="assigneeCardId">The assignee card id.</param>
        /// <param name="ishRequiredCurrentFields">The current metadata of the assignee.</param>
        /// <exception cref="ObjectNotFoundException">Thrown when no assignee was found.</exception>
        public void DeleteAssignee(long assigneeCardId, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            LogService.MethodEnter(false);

            var timeStamp = BlockTimeStampHelper.Set();
            try
            {
                ValidateLevel(ishRequiredCurrentFields, ISHLevel.Version);
                ValidateRequirePrivilegeValidationRule(LOVElements.ProjectManagementPrivilege, LOVElements.SystemAdministratorPrivilege);

                using (var txScope = GetTransactionScope())
                {
                    GetAssignee(assigneeCardId, out var informationSet, out var projectAssignee);
                    informationSet.Lock();

                    ValidateDenyReadOnlyValidationRule(projectAssignee);

                    var cardTypes = informationSet.GetCardTypes();
                    var fieldSet = new FieldSet();

                    // Loads the counts, the assignee list and the sign-off status, because all of
                    // them are read or changed when an assignee goes away.
                    fieldSet.Add(CardTypeElement.CTPROJECT, FieldNames.FishTotalAssigneesCount, true);
                    fieldSet.Add(CardTypeElement.CTPROJECT, FieldNames.FishApprovedAssigneesCount, true);
                    fieldSet.Add(CardTypeElement.CTPROJECT, FieldNames.FishAssignees, true);
                    fieldSet.Add(CardTypeElement.CTPROJECTASSIGNEE, FieldNames.FishSignoffStatus, true);

                    AddAdditionalFieldsForUpdate(fieldSet, projectAssignee.Project);

                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);

                    var assignee = projectAssignee.Assignee;
                    var project = projectAssignee.Project;

                    project.FieldValues.TryGetValue(FieldNames.FishAssignees, out var assignees);
                    // A project must keep at least one assignee: with a one-entry list the delete
                    // throws NotEnoughValuesException.
                    var assigneesToDelete = assignees.ToStringList();
                    if (assigneesToDelete.Count == 1)
                    {
                        throw new NotEnoughValuesException(new RalreRaInvalidOperationException($"The project '{project.Element}' has only one value {assignee.CardId} left in the field {FieldNames.FishAssignees}."), FieldNames.FishAssignees);
                    }

                    ValidateDenyReleasedValidationRule(projectAssignee);
                    // The expected current values are checked against the assignee card on both
                    // levels.
                    ValidateCurrentMetadataIsAsRequired(assignee, ISHLevel.Version, ishRequiredCurrentFields[ISHLevel.Version]);
                    ValidateCurrentMetadataIsAsRequired(assignee, ISHLevel.Language, ishRequiredCurrentFields[ISHLevel.Language]);

                    // The assignee is only marked; the total count drops by one, for example 4
                    // becomes 3.
                    assignee.FlagForDeletion();
                    decimal? assigneeCount = (project.FieldValues[FieldNames.FishTotalAssigneesCount] as NumberFieldValue)?.Value;
                    project.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishTotalAssigneesCount, assigneeCount - 1, project));

                    // Removing an assignee who had signed off as done also lowers the approved
                    // count, for example from 2 to 1.
                    var status = (assignee.FieldValues[FieldNames.FishSignoffStatus] as LOVFieldValue)?.Value;
                    if (status.Element == "VSIGNOFFSTATUSDONE")
                    {
                        decimal? approvedAssigneeCount = (project.FieldValues[FieldNames.FishApprovedAssigneesCount] as NumberFieldValue)?.Value;
                        project.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishApprovedAssigneesCount, approvedAssigneeCount - 1, project));
                    }

                    // One flush deletes the assignee and writes the new counters together.
                    var depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    txScope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(timeStamp);
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Builds a filter on the project publications field for this publication version and
        /// selects projects that use it. Any hit throws PublicationInUseException naming the first
        /// project found, with that project added as related info.
        /// </summary>
        internal static void CheckPublicationVersionInUseByProject(PublicationObject publicationObject)
        {
            var filterFieldValue = (CardFilterFieldValue)FilterFieldValueFactory.Generate(FieldNames.FishPublications, ISHLevel.Language, publicationObject.Version.CardValue);
            new ProjectSelectorService().GetProjects(out var outputCardRelationResultSet, filterFieldValue);
            if (outputCardRelationResultSet.Count > 0)
            {
                var cardValue = CardValueManagement.Create(CardValueType.LogicalObject).GetCardValue(outputCardRelationResultSet[0].CardId, false);
                var publicationInUseException = new PublicationInUseException(publicationObject.Logical.Id, publicationObject.Version.Version.Value, cardValue.Element);
                publicationInUseException.RelatedInfo.Add(new RelatedInfoLogical(cardValue.Element, ISHType.ISHProject.ToStringFast()));
                throw publicationInUseException;
            }
        }

        /// <summary>
        /// Describes the project type for both language and version level. Each field not in the
        /// private list is added with read, create and update flags that are true when the field is
        /// absent from the system list of that mode, and marked required when it is among the
        /// minimal field definitions. For example, FishAssignees is in the create and update lists
        /// but not the read list, so it is readable only.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            var logMethod = LogService.MethodEnter("ishType", ishType.ToStringFast());

            var ishTypeDefinition = new IshTypeDefinition(ishType);

            try
            {
                // The private fields are left out of the definition entirely, unlike other system
                // fields, which are listed with their flags turned off.
                var privateSystemFields = GetPrivateSystemFields();
                var systemFieldsRead = InitializeSystemFields(crudMode.Read);
                var systemFieldsCreate = InitializeSystemFields(crudMode.Create);
                var systemFieldsUpdate = InitializeSystemFields(crudMode.Update);

                foreach (var ishLevel in new ISHLevel[] { ISHLevel.Language, ISHLevel.Version })
                {
                    var cardTypeElement = ishType.ToCardTypeElement(ishLevel);
                    var minimalFieldDefinitions = GetMinimalFieldDefinitions(cardTypeElement);

                    foreach (var fieldDefinition in GetFieldDefinitions(cardTypeElement))
                    {
                        if (!privateSystemFields.Contains(fieldDefinition.Element))
                        {
                            var read = !systemFieldsRead.Contains(fieldDefinition.Element);
                            var create = !systemFieldsCreate.Contains(fieldDefinition.Element);
                            var update = !systemFieldsUpdate.Contains(fieldDefinition.Element);
                            var required = minimalFieldDefinitions.Exists(fieldDefinition.Element);

                            var metadata = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);

                            ishTypeDefinition.Add(new IshFieldDefinition(fieldDefinition, ishLevel, read, create, update, false, required, false, metadata.SourceRef));
                        }
                    }
                }

                return ishTypeDefinition;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(logMethod);
            }
        }

        /// <summary>
        /// Lists the fields that a mode does not return or accept. Read excludes only the private
        /// fields; Create also excludes the sign-off status and message; Update excludes the
        /// assignee and publications fields instead; both Create and Update exclude the counters,
        /// dates, name, creator and assignee list. So FishPublications can be sent on create but
        /// not on update, and FishSignoffStatus the other way round.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            var systemFields = new List<string>();

            if (crudMode == crudMode.Create)
            {
                systemFields.Add(FieldNames.FishSignoffStatus);
                systemFields.Add(FieldNames.FishSignoffMessage);
            }

            if (crudMode == crudMode.Update)
            {
                systemFields.Add(FieldNames.FishAssignee);
                systemFields.Add(FieldNames.FishPublications);
            }

            if (crudMode != crudMode.Read)
            {
                systemFields.Add(FieldNames.FishAssignees);
                systemFields.Add(FieldNames.FishSignoffDate);
                systemFields.Add(FieldNames.Name);
                systemFields.Add(FieldNames.CreatedOn);
                systemFields.Add(FieldNames.ModifiedOn);
                systemFields.Add(FieldNames.FishModifiedBy);
                systemFields.Add(FieldNames.FishApprovedAssigneesCount);
                systemFields.Add(FieldNames.FishTotalAssigneesCount);
                systemFields.Add(FieldNames.FishProjectCreator);
            }

            // The private fields appear in every mode's list.
            systemFields.AddRange(GetPrivateSystemFields());

            return systemFields;
        }

        /// <summary>
        /// Queries version-level rows of the given project whose assignee field holds this user;
        /// any row means the user is already assigned.
        /// </summary>
        private static bool AssigneeExists(string projectId, CardValue assignee)
        {
            var projectFilterFieldValues = new FilterFieldValues();

            // The key 1L only labels this single filter entry within the collection.
            projectFilterFieldValues.Add(1L, CoreFilterFieldValueFactory.GenerateCardFilter(FieldNames.FishAssignee, ISHLevel.Version, assignee));
            var filterResultSet = new ProjectSelector(ISHLevel.Version).Filter(projectFilterFieldValues, new UniqueStringList(projectId));

            return filterResultSet.Count > 0;
        }

        /// <summary>
        /// These fields are loaded for write operations so that the project's modification date,
        /// status and modifier are available when it is written.
        /// </summary>
        private static void AddAdditionalFieldsForUpdate(FieldSet fieldSet, Components.ProjectObjects.Project project)
        {
            fieldSet.Add(project.CardTypeElement, FieldNames.ModifiedOn, true);
            fieldSet.Add(project.CardTypeElement, FieldNames.FishProjectStatus, true);
            fieldSet.Add(project.CardTypeElement, FieldNames.FishModifiedBy, true);
        }

        /// <summary>
        /// Derives sign-off side effects after an assignee update. An updated sign-off message
        /// triggers the user-name rule. An updated status to done adds one approval and sets the
        /// sign-off date from the current time-stamp block; any other new status clears date and
        /// message and removes one approval only when the stored status was done. For example, done
        /// to another status takes 2 down to 1, while a change between two other statuses leaves
        /// the count as it is.
        /// </summary>
        private void HandleUpdateAssigneeStatus(ProjectAssigneeObject projectAssignee)
        {
            const int ONE = 1;

            var assignee = projectAssignee.Assignee;

            // Validate Signoff message
            var updatedSignoffMessage = false;
            // Only a message changed in this request counts; a loaded but unchanged message does
            // not trigger the rule.
            if (assignee.FieldValues.TryGetValue(FieldNames.FishSignoffMessage, out var fishSignoffMessage) && fishSignoffMessage.Status == FieldValueStatus.Updated)
            {
                ValidateRequireUserNameValidationRule(projectAssignee);
                updatedSignoffMessage = true;
            }

            // Update counters and signoff date
            if (!assignee.FieldValues.TryGetValue(FieldNames.FishSignoffStatus, out var signoffStatus) || signoffStatus.Status != FieldValueStatus.Updated)
            {
                return;
            }

            FieldValue currentApprovedAssigneeCount = projectAssignee.Project.FieldValues[FieldNames.FishApprovedAssigneesCount];
            decimal? approvedAssigneesCount = (currentApprovedAssigneeCount as NumberFieldValue)?.Value;
            if ((signoffStatus as LOVFieldValue)?.Value.Element == "VSIGNOFFSTATUSDONE")
            {
                // The user-name rule is run at most once, even when both the message and the
                // status changed.
                if (!updatedSignoffMessage)
                {
                    ValidateRequireUserNameValidationRule(projectAssignee);
                }

                approvedAssigneesCount += ONE;
                assignee.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishSignoffDate, (DateTime?)BlockTimeStampHelper.GetUTC(), assignee));
            }
            else
            {
                assignee.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishSignoffDate, (DateTime?)null, assignee));
                assignee.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.FishSignoffMessage, (string)null, assignee));
                // Only a withdrawn approval (the stored status was Done) takes one off.
                if ((signoffStatus as LOVFieldValue)?.OriginalValue?.Element == LOVElements.SignOffStatusDone)
                {
                    approvedAssigneesCount -= ONE;
                }
            }

            // The new count is written back to the project using the same field definition as the
            // loaded count.
            projectAssignee.Project.SetFieldValue(FieldValueFactory.CreateFieldValue(currentApprovedAssigneeCount.FieldDefinition, approvedAssigneesCount, assignee));
        }

        /// <summary>
        /// Loads the project fields that an assignee update may touch, and the assignee's
        /// modification date, sign-off date and sign-off message.
        /// </summary>
        private static void AddAdditionalUpdateFieldsForAssignee(FieldSet fieldSet)
        {
            fieldSet.Add(CardTypeElement.CTPROJECT, FieldNames.FishProjectStatus, true);
            fieldSet.Add(CardTypeElement.CTPROJECT, FieldNames.FishApprovedAssigneesCount, true);
            fieldSet.Add(CardTypeElement.CTPROJECT, FieldNames.ModifiedOn, true);
            fieldSet.Add(CardTypeElement.CTPROJECT, FieldNames.FishModifiedBy, true);

            fieldSet.Add(CardTypeElement.CTPROJECTASSIGNEE, FieldNames.ModifiedOn, true);
            fieldSet.Add(CardTypeElement.CTPROJECTASSIGNEE, FieldNames.FishSignoffDate, true);
            fieldSet.Add(CardTypeElement.CTPROJECTASSIGNEE, FieldNames.FishSignoffMessage, true);
        }

        /// <summary>
        /// Runs the read-only rule and the privilege rule together against the project;
        /// throwException decides whether a failure throws or returns false.
        /// </summary>
        private bool AllowUpdate(IshObjectProject ishObject, bool throwException = true)
        {
            var validationContext = CreateValidationContext(ishObject.Project, throwException);
            var ruleList = new List<IValidationRule>();
            ruleList.Add(new DenyReadOnlyValidationRule());
            ruleList.Add(new RequirePrivilegeValidationRule(LOVElements.ProjectManagementPrivilege, LOVElements.SystemAdministratorPrivilege));
            var ruleValidator = new RuleValidator(ruleList);

            return ruleValidator.Validate(validationContext);
        }

        private static void GetProject(string projectId, ISHLevel requestedLevel, out ProjectInformationSet informationSet, out Components.ProjectObjects.Project project)
        {
            var projectSelector = new ProjectSelector(requestedLevel);
            // The selector returns one row per project at language level, and rows that also carry
            // assignees at version level.
            var filterResultSet = projectSelector.GetProject(projectId);

            informationSet = new ProjectInformationSet();
            informationSet.Add(filterResultSet);
            // The set is built and validated before the count check, so the information set is
            // assigned even when the method then throws.
            informationSet.Validate();

            // At version level several rows may share one project, so at least one row is
            // required; at language level exactly one is. For example, zero rows, or two rows at
            // language level, throw ObjectNotFoundException.
            if (requestedLevel == ISHLevel.Version ? filterResultSet.Count < 1 : filterResultSet.Count != 1)
            {
                throw new ObjectNotFoundException("project", projectId, "object", projectId);
            }

            // The project is looked up by the project card id of the first row.
            project = informationSet.Projects[filterResultSet[0].ProjectCardId];
        }

        private static void GetAssignee(long assigneeCardId, out ProjectInformationSet informationSet, out ProjectAssigneeObject projectAssigneeObject)
        {
            var projectSelector = new ProjectSelector(ISHLevel.Version);
            var filterResultSet = projectSelector.GetAssignee(assigneeCardId);

            informationSet = new ProjectInformationSet();
            informationSet.Add(filterResultSet);
            informationSet.Validate();

            // Exactly one row must match the assignee card id, otherwise ObjectNotFoundException
            // is thrown.
            if (filterResultSet.Count != 1)
            {
                throw new ObjectNotFoundException("assignee", assigneeCardId.ToString(CultureInfo.InvariantCulture), "object", assigneeCardId.ToString(CultureInfo.InvariantCulture));
            }

            // The pair is looked up by the assignee card id of the single row.
            projectAssigneeObject = informationSet.ProjectAssigneeObject[filterResultSet[0].AssigneeCardId];
        }

        private IshObjects GetMetadata(ProjectInformationSet informationSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            // Requested fields are mapped onto the card types present in the set.
            var fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), true);
            if (includeActions)
            {
                // Actions depend on the project status, so that field is loaded whenever actions
                // are requested.
                AddValidationFields(fieldSet, informationSet);
            }

            var populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            // Without a request for publications the objects are built right away and projects are
            // not filtered by publication.
            if (!ishFieldsRequestedMetadata.TryGetValue(FieldNames.FishPublications, ISHLevel.Language, out var requestedField))
            {
                return GenerateIshObjects(informationSet, includeActions, false);
            }

            // The publication ids of all projects are collected into one unique list, so each
            // publication version is selected and filled only once, however many projects share
            // it.
            var outputRepositorySelectorService = new PublicationOutputSelectorService(ISHLevel.Version);
            var fieldSetPublication = new FieldSet();
            fieldSetPublication.Add(CardTypeElement.CTPUBLICATION, FieldNames.Title, true);
            fieldSetPublication.Add(CardTypeElement.CTPUBLICATIONV, FieldNames.VersionNumber, true);

            if (includeActions)
            {
                // Source languages are loaded only when actions are requested.
                fieldSetPublication.Add(CardTypeElement.CTPUBLICATIONV, FieldNames.FishPubSourceLanguages, true);
            }

            var populatorServicePublication = new PopulatorService();
            var uniqueCardIds = new UniqueLongList();

            foreach (var project in informationSet.Projects)
            {
                project.Value.FieldValues.TryGetValue(FieldNames.FishPublications, out var fieldValue);
                var cards = ((MultiCardFieldValue)fieldValue).Value.Select(x => x.Id);

                uniqueCardIds.AddRange(cards);
            }

            outputRepositorySelectorService.Filter(out var publicationOutputCardSet, uniqueCardIds, ISHLevel.Version);
            var publicationSet = InformationSetFactory.GeneratePublicationInformationSet(publicationOutputCardSet);

            populatorServicePublication.Fill(publicationSet, fieldSetPublication);

            foreach (var project in informationSet.Projects)
            {
                // Each project picks its own publications out of the shared set.
                project.Value.SetPublications(publicationSet);
            }

            // With includePublications true, projects that ended up without any publication are
            // left out of the result.
            return GenerateIshObjects(informationSet, includeActions, true);
        }

        private static void AddValidationFields(FieldSet fieldSet, ProjectInformationSet informationSet)
        {
            var cardTypes = informationSet.GetCardTypes(ISHLevel.Language);
            foreach (var cardType in cardTypes)
            {
                fieldSet.Add(cardType.CardTypeElement, FieldNames.FishProjectStatus, true);
            }
        }

        private IshObjects GenerateIshObjects(ProjectInformationSet informationSet, bool includeActions, bool includePublications)
        {
            var ishObjects = new IshObjects();
            GenerateIshObjects(informationSet, ishObjects, includeActions, includePublications);

            return ishObjects;
        }

        private void GenerateIshObjects(ProjectInformationSet informationSet, IshObjects ishObjects, bool includeActions, bool includePublications)
        {
            var logTimerToken = LogService.TimerBegin(string.Empty);

            // An empty set yields an empty result, not an error.
            if (!informationSet.IsEmpty())
            {
                var projectCardIds = new UniqueLongList();

                // Each project-assignee pair becomes one object, so a project with two assignees
                // yields two objects; the project's card id is recorded to avoid a second entry
                // below.
                foreach (var projectAssignee in informationSet.ProjectAssigneeObject)
                {
                    var fromProjectAssigneeObject = projectAssignee.Value;

                    if (includePublications && fromProjectAssigneeObject.Project.Publications.Count == 0)
                    {
                        continue;
                    }

                    var newObject = new IshObjectProject(fromProjectAssigneeObject);

                    if (includeActions)
                    {
                        // The action provider is created on first use and then reused for this
                        // instance.
                        newObject.AvailableActions = ActionProvider.Value.GetActions(fromProjectAssigneeObject);
                    }

                    ishObjects.Add(newObject);
                    projectCardIds.Add(fromProjectAssigneeObject.Project.CardId);
                }

                // The cards that are not assignees.
                var projectsWithoutAssigneesFilter = informationSet.Projects.Where(item => !projectCardIds.Contains(item.Key)).Select(item => item.Value);
                foreach (var project in projectsWithoutAssigneesFilter)
                {
                    if (includePublications && project.Publications.Count == 0)
                    {
                        continue;
                    }

                    var newObject = new IshObjectProject(project);
                    // Actions are set to null explicitly when not requested.
                    newObject.AvailableActions = includeActions ? ActionProvider.Value.GetActions(project) : null;

                    ishObjects.Add(newObject);
                }
            }

            LogService.TimerEnd(logTimerToken);
        }

        private static ISHLevel CalculateLevel(IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
        {
            // Version level wins if either argument contains a version-level field.
            return ishFieldsRequestedMetadata.HasLevel(ISHLevel.Version) || ishFieldsMetadataFilter.HasLevel(ISHLevel.Version) ? ISHLevel.Version : ISHLevel.Language;
        }

        private static ISHLevel CalculateLevel(IshRequestedFields ishFieldsRequestedMetadata)
        {
            return ishFieldsRequestedMetadata.HasLevel(ISHLevel.Version) ? ISHLevel.Version : ISHLevel.Language;
        }

        /// <summary>
        /// Creates one assignee object per card value, writes them all with the given depositor,
        /// and then resolves their element names back to card values in the same order. The
        /// depositor is the one Create uses, so this runs inside Create's transaction.
        /// </summary>
        private static CardValues AddAssignees(CardValues cardValues, DepositorService depositor)
        {
            var informationSetAssignees = new ProjectInformationSet();
            var elementNames = new List<string>();
            foreach (var cardValue in cardValues)
            {
                var assignee = new Assignee(cardValue);
                elementNames.Add(assignee.Element);
                informationSetAssignees.Add(assignee);
            }

            depositor.Flush(informationSetAssignees);

            return GetAssigneesCardValues(elementNames);
        }

        private static List<string> GetPrivateSystemFields()
        {
            // These two fields never appear in the type definition and are part of every mode's
            // system list.
            return new List<string>() { FieldNames.ReadAccess, "FUSERGROUP" };
        }

        /// <summary>
        /// Throws on the first field whose level differs from the allowed one; an empty collection
        /// passes.
        /// </summary>
        private static void ValidateLevel<T>(IEnumerable<T> ishFields, ISHLevel ishLevel) where T : IshField
        {
            foreach (var ishField in ishFields)
            {
                if (ishField.IshLevel != ishLevel)
                {
                    throw new XMLParseErrorException("ishField", $"Level '{ishField.IshLevel}' is not supported. Only field level '{ishLevel}' is allowed.");
                }
            }
        }

        private static CardValues GetAssigneesCardValues(List<string> elements)
        {
            var cardValueManagement = CardValueManagement.Create(CardValueType.LogicalObject);
            // Card values are fetched one by one in the order of the element names.
            var cardValues = new CardValues(false);
            foreach (var element in elements)
            {
                cardValues.Add(cardValueManagement.GetCardValue(element));
            }

            return cardValues;
        }

        /// <summary>
        /// Uses only the first card value; Create has already ensured that there is exactly one.
        /// The publication version is selected, locked and filled with title, read access and
        /// version number. An id that resolves to no publication throws
        /// InvalidValueLevelCardException.
        /// </summary>
        private static void GetPublication(MultiCardFieldValue publications, out PublicationObject publicationObject)
        {
            var cardValue = publications.Value.First();
            var outputCardIdSet = new UniqueLongList() { cardValue.Id };

            var service = new PublicationOutputSelectorService(ISHLevel.Version);
            service.Filter(out var publicationsOutputSet, outputCardIdSet, ISHLevel.Version);

            var publicationsInformationSet = InformationSetFactory.GeneratePublicationInformationSet(publicationsOutputSet);
            publicationsInformationSet.Lock();

            var publicationFieldSet = new FieldSet();
            publicationFieldSet.Add(CardTypeElement.CTPUBLICATION, FieldNames.Title, true);
            publicationFieldSet.Add(CardTypeElement.CTPUBLICATIONV, FieldNames.ReadAccess, true);
            publicationFieldSet.Add(CardTypeElement.CTPUBLICATIONV, FieldNames.VersionNumber, true);

            var populatorService = new PopulatorService();
            populatorService.Fill(publicationsInformationSet, publicationFieldSet);

            if (publicationsInformationSet.PublicationObjects.Values.Count > 0)
            {
                publicationObject = publicationsInformationSet.PublicationObjects.Values.First();
                return;
            }

            throw new InvalidValueLevelCardException(cardValue.Element, publications.FieldDefinition.Name, string.Empty, string.Empty, cardValue.Id.ToString(CultureInfo.InvariantCulture), cardValue.Element, cardValue.CardTypeId.ToString(CultureInfo.InvariantCulture), string.Empty, publications.FieldDefinition.Element, publications.FieldDefinition.Type.ToString(), publications.FieldDefinition.Min.ToString(CultureInfo.InvariantCulture), "1");
        }

        private static Lov GetPossibleTargetStatuses(Components.ProjectObjects.Project project, ActivityFilter activityFilter = ActivityFilter.None)
        {
            // The reachable statuses depend on the project's current state, the user's role labels
            // and the activity filter.
            return WorkflowEngine.Create(TargetStatus.Project).GetPossibleTargetStatuses(project, GetUserRoleLabels(), activityFilter);
        }

        private static void ValidateStatusTransition(Components.ProjectObjects.Project project, Lov allowedStatuses)
        {
            // Nothing is checked when the status is empty or was not changed in this request.
            var oldValue = project.Status;
            if (oldValue.IsEmpty() || !oldValue.IsUpdated())
            {
                return;
            }

            // A changed status must be one of the allowed target statuses, otherwise
            // InvalidStatusTransitionException is thrown.
            if (!allowedStatuses.Values.ContainsKey(oldValue.Value.Id))
            {
                throw new InvalidStatusTransitionException(project.ObjectName);
            }
        }

        private static void ValidateStatusTransition(Components.ProjectObjects.Project project, IshFields ishFields, Lov allowedStatuses)
        {
            // Nothing is checked when the input carries no status field, carries an empty one, or
            // asks for the status the project already has.
            if (!ishFields.TryGetValue(FieldNames.FishProjectStatus, ISHLevel.Language, out var ishField))
            {
                return;
            }

            var assigneeProjectStatus = (LOVFieldValue)ishField.FieldValue;

            if (assigneeProjectStatus.IsEmpty() || project.Status == assigneeProjectStatus)
            {
                return;
            }

            // Any other requested status must be among the allowed targets, otherwise
            // InvalidStatusTransitionException is thrown.
            if (!allowedStatuses.Values.ContainsKey(assigneeProjectStatus.Value.Id))
            {
                throw new InvalidStatusTransitionException(project.ObjectName);
            }
        }

        /// <summary>
        /// Built on first access only, so the configuration card is read once per Project instance
        /// and only when actions are requested.
        /// </summary>
        private Lazy<IActionProvider> ActionProvider { get; } = new Lazy<IActionProvider>(() =>
        {
            var configuration = ConfigurationCard.Get(out _);
            return new ActionProvider(new ActionFilter(new ValidationContextFactory(), new FeatureToggleHelper(configuration)));
        });
    }
}
