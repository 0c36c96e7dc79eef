/*
 * Keeps, from a caller's list of candidate actions, only those whose validation rule accepts a
 * given resource for the current user. FilterActions builds one validation context from the
 * resource and from the repository context's user and user context. For each action it asks
 * GetRule for a rule, chosen first by the resource's runtime type and then by the action name, and
 * keeps the action when that rule's Validate returns true. Any pairing GetRule does not list falls
 * back to InvalidActionRule. Each rule object is created on first use and cached in a field, so
 * one ActionFilter reuses the same rule instances across calls.
 */
using System;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserGroup;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.OutputFormat;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserRole;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Core;
using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication;
using Dalvovia.RalreRa.Components.PublicationObjects;
using DocumentObject = Dalvovia.RalreRa.Components.ComponentObjects.Base.ComponentObject;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.User;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project;
using Dalvovia.RalreRa.Components.ProjectObjects;
using User = Dalvovia.RalreRa.Components.User;
using Dalvovia.RalreRa.Components.EventObjects;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.EventMonitor;

namespace Dalvovia.RalreRa.Business.Validation.Actions
{
    using Folder = Dalvovia.RalreRa.Components.FolderObjects.Folder;
    using User = Dalvovia.RalreRa.Components.User;
    using UserGroup = Dalvovia.RalreRa.Components.UserGroup;
    using UserRole = Dalvovia.RalreRa.Components.UserRole;
    using Project = Dalvovia.RalreRa.Components.ProjectObjects.Project;
    using PublicationOutput = Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutput;
    using OutputFormat = Dalvovia.RalreRa.Components.OutputFormat;
    /// <summary>
    /// Filters the possible actions according to the passed resource.
    /// </summary>
    public class ActionFilter : IActionFilter
    {
        /// <summary>
        /// Builds the IValidationContext that every rule in one FilterActions call is evaluated
        /// against.
        /// </summary>
        private readonly IValidationContextFactory _validationContextFactory;
        /// <summary>
        /// Source of the current user and user context. The object is captured once at
        /// construction, but its User and UserContext are read again on every FilterActions call.
        /// </summary>
        private readonly IRepositoryContext _repositoryContext;
        /// <summary>
        /// Passed only to the rules that take it in their constructors: the publication and project
        /// OpenDraftSpace and OpenReviewSpace rules, and ApplyTagsActionRule.
        /// </summary>
        private readonly IFeatureToggleHelper _featureToggleHelper;

        /// <summary>
        /// Reads the repository context from CallContext.RepositoryContext when the object is
        /// constructed, so the instance keeps using that context object for its whole lifetime.
        /// </summary>
        public ActionFilter(IValidationContextFactory validationContextFactory, IFeatureToggleHelper featureToggleHelper)
            : this(validationContextFactory, CallContext.RepositoryContext, featureToggleHelper)
        {
        }

        /// <summary>
        /// Lets the repository context be supplied directly instead of taken from CallContext.
        /// Being internal, it is reachable only from this assembly and its friend assemblies.
        /// </summary>
        internal ActionFilter(IValidationContextFactory validationContextFactory, IRepositoryContext repositoryContext, IFeatureToggleHelper featureToggleHelper)
        {
            // None of the three arguments is checked here. A null factory or repository context
            // only shows up later, when FilterActions calls CreateValidationContext.
            _validationContextFactory = validationContextFactory;
            _repositoryContext = repositoryContext;
            _featureToggleHelper = featureToggleHelper;
        }

        /// <summary>
        /// Returns a new list holding the subset of possibleActions whose rule validates, in their
        /// original order; the input list is not modified. For example, with Delete, Update and Foo
        /// on a Folder, Delete is judged by DeleteFolderActionRule, Update by
        /// UpdateFolderActionRule and Foo by InvalidActionRule. An empty input gives an empty
        /// result, and a duplicated action is evaluated and kept once per occurrence.
        /// </summary>
        public IList<IshAction> FilterActions(IList<IshAction> possibleActions, object resource)
        {
            // Both arguments are checked before any context is built, so a null argument fails
            // with ArgumentNullException and no rule runs.
            if (possibleActions == null)
            {
                throw new ArgumentNullException("possibleActions");
            }

            if (resource == null)
            {
                throw new ArgumentNullException("resource");
            }

            // A fresh list is created on every call, even when every action passes.
            var actionList = new List<IshAction>();
            // The context is built once and shared by all rules in this call, so the user and user
            // context are sampled once per call rather than once per action.
            IValidationContext validationContext = CreateValidationContext(resource);

            // Iterates in list order and evaluates every action with no early exit, so each rule's
            // Validate runs once per occurrence in the list.
            foreach (IshAction ishAction in possibleActions)
            {
                // The rule is looked up per action from the action's Name and the same resource.
                // Name must be non-null when the resource is a ComponentObject, because the
                // Restore check in GetRule calls Equals on it.
                if (GetRule(ishAction.Name, resource).Validate(validationContext))
                {
                    actionList.Add(ishAction);
                }
            }

            // May be empty when no action validates, but it is never null.
            return actionList;
        }

        private IValidationContext CreateValidationContext(object resource)
        {
            // Passes the resource together with the repository context's current User and
            // UserContext. The two trailing false arguments are the same for every call made from
            // this class.
            return _validationContextFactory.CreateContext(resource, _repositoryContext.User, _repositoryContext.UserContext, false, false);
        }
        
        #region actionRules

        /// <summary>
        /// Every rule below follows the same pattern: a private backing field that starts null, and
        /// a getter that creates the rule on first access and stores it through ??. In sequential
        /// use each rule is therefore built once per ActionFilter instance, and later lookups
        /// return the same object.
        /// </summary>
        private IValidationRule _deleteFolderActionRule;

        private IValidationRule DeleteFolderActionRule
        {
            get { return _deleteFolderActionRule ?? (_deleteFolderActionRule = new DeleteFolderActionRule()); }
        }

        private IValidationRule _updateFolderActionRule;

        private IValidationRule UpdateFolderActionRule
        {
            get { return _updateFolderActionRule ?? (_updateFolderActionRule = new UpdateFolderActionRule()); }
        }

        private IValidationRule _addShortcutActionRule;

        private IValidationRule AddShortcutActionRule
        {
            get { return _addShortcutActionRule ?? (_addShortcutActionRule = new AddShortcutActionRule()); }
        }

        private IValidationRule _createFolderActionRule;

        private IValidationRule CreateFolderActionRule
        {
            get { return _createFolderActionRule ?? (_createFolderActionRule = new CreateFolderActionRule()); }
        }

        private IValidationRule _createObjectActionRule;

        private IValidationRule CreateObjectActionRule
        {
            // Used only for CreateObject on a Folder. Folder Create goes to CreateFolderActionRule
            // instead.
            get { return _createObjectActionRule ?? (_createObjectActionRule = new CreateObjectActionRule()); }
        }

        private IValidationRule _moveFolderActionRule;

        private IValidationRule MoveFolderActionRule
        {
            get { return _moveFolderActionRule ?? (_moveFolderActionRule = new MoveFolderActionRule()); }
        }

        private IValidationRule _moveObjectActionRule;

        private IValidationRule MoveObjectActionRule
        {
            get { return _moveObjectActionRule ?? (_moveObjectActionRule = new MoveObjectActionRule()); }
        }

        private IValidationRule _removeShortcutActionRule;

        private IValidationRule RemoveShortcutActionRule
        {
            get { return _removeShortcutActionRule ?? (_removeShortcutActionRule = new RemoveShortcutActionRule()); }
        }

        private IValidationRule _createUserGroupActionRule;

        private IValidationRule CreateUserGroupActionRule
        {
            get { return _createUserGroupActionRule ?? (_createUserGroupActionRule = new CreateUserGroupActionRule()); }
        }

        private IValidationRule _deleteUserGroupActionRule;

        private IValidationRule DeleteUserGroupActionRule
        {
            get { return _deleteUserGroupActionRule ?? (_deleteUserGroupActionRule = new DeleteUserGroupActionRule()); }
        }

        private IValidationRule _updateUserGroupActionRule;

        private IValidationRule UpdateUserGroupActionRule
        {
            get { return _updateUserGroupActionRule ?? (_updateUserGroupActionRule = new UpdateUserGroupActionRule()); }
        }

        private IValidationRule _createUserRoleActionRule;

        private IValidationRule CreateUserRoleActionRule
        {
            get { return _createUserRoleActionRule ?? (_createUserRoleActionRule = new CreateUserRoleActionRule()); }
        }

        private IValidationRule _deleteUserRoleActionRule;

        private IValidationRule DeleteUserRoleActionRule
        {
            get { return _deleteUserRoleActionRule ?? (_deleteUserRoleActionRule = new DeleteUserRoleActionRule()); }
        }

        private IValidationRule _updateUserRoleActionRule;

        private IValidationRule UpdateUserRoleActionRule
        {
            get { return _updateUserRoleActionRule ?? (_updateUserRoleActionRule = new UpdateUserRoleActionRule()); }
        }

        private IValidationRule _createOutputFormatActionRule;

        private IValidationRule CreateOutputFormatActionRule
        {
            get { return _createOutputFormatActionRule ?? (_createOutputFormatActionRule = new CreateOutputFormatActionRule()); }
        }

        private IValidationRule _deleteOutputFormatActionRule;

        private IValidationRule DeleteOutputFormatActionRule
        {
            get { return _deleteOutputFormatActionRule ?? (_deleteOutputFormatActionRule = new DeleteOutputFormatActionRule()); }
        }

        private IValidationRule _updateOutputFormatActionRule;

        private IValidationRule UpdateOutputFormatActionRule
        {
            get { return _updateOutputFormatActionRule ?? (_updateOutputFormatActionRule = new UpdateOutputFormatActionRule()); }
        }

        private IValidationRule _updatePublicationActionRule;

        private IValidationRule UpdatePublicationActionRule
        {
            get { return _updatePublicationActionRule ?? (_updatePublicationActionRule = new UpdatePublicationActionRule()); }
        }

        private IValidationRule _deletePublicationActionRule;

        private IValidationRule DeletePublicationActionRule
        {
            get { return _deletePublicationActionRule ?? (_deletePublicationActionRule = new DeletePublicationActionRule()); }
        }

        private IValidationRule _deleteLanguagePublicationActionRule;

        private IValidationRule DeleteLanguagePublicationActionRule
        {
            get { return _deleteLanguagePublicationActionRule ?? (_deleteLanguagePublicationActionRule = new DeletePublicationLanguageActionRule()); }
        }

        private IValidationRule _deleteVersionPublicationActionRule;

        private IValidationRule DeleteVersionPublicationActionRule
        {
            get { return _deleteVersionPublicationActionRule ?? (_deleteVersionPublicationActionRule = new DeletePublicationVersionActionRule()); }
        }

        private IValidationRule _deletePartialPublicationActionRule;

        private IValidationRule DeletePartialPublicationActionRule
        {
            // Returned only from the shared publication switch. Delete reaches that switch only
            // for a PublicationLogical, because outputs and PublicationObject handle Delete in
            // their own branches.
            get { return _deletePartialPublicationActionRule ?? (_deletePartialPublicationActionRule = new DeletePartialPublicationActionRule()); }
        }

        private IValidationRule _deletePartialVersionPublicationActionRule;

        private IValidationRule DeletePartialVersionPublicationActionRule
        {
            // Serves both Delete and DeleteVersion on a PublicationObject.
            get { return _deletePartialVersionPublicationActionRule ?? (_deletePartialVersionPublicationActionRule = new DeletePartialPublicationVersionActionRule()); }
        }

        private IValidationRule _createVersionPublicationActionRule;

        private IValidationRule CreateVersionPublicationActionRule
        {
            // Shared by the output branch and the PublicationObject branch for CreateVersion.
            get { return _createVersionPublicationActionRule ?? (_createVersionPublicationActionRule = new CreatePublicationVersionActionRule()); }
        }

        private IValidationRule _createLanguagePublicationActionRule;

        private IValidationRule CreateLanguagePublicationActionRule
        {
            get { return _createLanguagePublicationActionRule ?? (_createLanguagePublicationActionRule = new CreatePublicationLanguageActionRule()); }
        }

        private IValidationRule _publishActionRule;

        private IValidationRule PublishActionRule
        {
            get { return _publishActionRule ?? (_publishActionRule = new PublishActionRule()); }
        }

        private IValidationRule _unpublishActionRule;

        private IValidationRule UnpublishActionRule
        {
            get { return _unpublishActionRule ?? (_unpublishActionRule = new UnpublishActionRule()); }
        }

        private IValidationRule _cancelPublishActionRule;

        private IValidationRule CancelPublishActionRule
        {
            get { return _cancelPublishActionRule ?? (_cancelPublishActionRule = new CancelPublishActionRule()); }
        }

        private IValidationRule _releasePublicationActionRule;

        private IValidationRule ReleasePublicationActionRule
        {
            // Used only for Release on PublicationOutput or PublicationOutputObject resources.
            get { return _releasePublicationActionRule ?? (_releasePublicationActionRule = new ReleasePublicationActionRule()); }
        }

        private IValidationRule _deleteDocumentObjectActionRule;

        private IValidationRule DeleteDocumentObjectActionRule
        {
            get { return _deleteDocumentObjectActionRule ?? (_deleteDocumentObjectActionRule = new DeleteDocumentObjectActionRule()); }
        }

        private IValidationRule _deleteLanguageDocumentObjectActionRule;

        private IValidationRule DeleteLanguageDocumentObjectActionRule
        {
            get { return _deleteLanguageDocumentObjectActionRule ?? (_deleteLanguageDocumentObjectActionRule = new DeleteDocumentObjectLanguageActionRule()); }
        }

        private IValidationRule _deleteVersionDocumentObjectActionRule;

        private IValidationRule DeleteVersionDocumentObjectActionRule
        {
            get { return _deleteVersionDocumentObjectActionRule ?? (_deleteVersionDocumentObjectActionRule = new DeleteDocumentObjectVersionActionRule()); }
        }

        private IValidationRule _deletePartialVersionDocumentObjectActionRule;

        private IValidationRule DeletePartialVersionDocumentObjectActionRule
        {
            // Serves both Delete and DeleteVersion on a ComponentVersionObject.
            get { return _deletePartialVersionDocumentObjectActionRule ?? (_deletePartialVersionDocumentObjectActionRule = new DeletePartialDocumentObjectVersionActionRule()); }
        }

        private IValidationRule _deletePartialDocumentObjectActionRule;

        private IValidationRule DeletePartialDocumentObjectActionRule
        {
            // Reached for Delete only when the component resource is neither a ComponentObject nor
            // a ComponentVersionObject, since those two return their own Delete rules before the
            // shared switch.
            get { return _deletePartialDocumentObjectActionRule ?? (_deletePartialDocumentObjectActionRule = new DeletePartialDocumentObjectActionRule()); }
        }

        private IValidationRule _uploadDocumentObjectActionRule;

        private IValidationRule UploadDocumentObjectActionRule
        {
            get { return _uploadDocumentObjectActionRule ?? (_uploadDocumentObjectActionRule = new UploadDocumentObjectActionRule()); }
        }

        private IValidationRule _updateDocumentObjectActionRule;

        private IValidationRule UpdateDocumentObjectActionRule
        {
            get { return _updateDocumentObjectActionRule ?? (_updateDocumentObjectActionRule = new UpdateDocumentObjectActionRule()); }
        }

        private IValidationRule _createVersionDocumentObjectActionRule;

        private IValidationRule CreateVersionDocumentObjectActionRule
        {
            // Used only for CreateVersion on a ComponentObject. Other component types get
            // InvalidActionRule for that name.
            get { return _createVersionDocumentObjectActionRule ?? (_createVersionDocumentObjectActionRule = new CreateDocumentObjectVersionActionRule()); }
        }

        private IValidationRule _createLanguageDocumentObjectActionRule;

        private IValidationRule CreateLanguageDocumentObjectActionRule
        {
            get { return _createLanguageDocumentObjectActionRule ?? (_createLanguageDocumentObjectActionRule = new CreateDocumentObjectLanguageActionRule()); }
        }

        private IValidationRule _createUserActionRule;

        private IValidationRule CreateUserActionRule
        {
            get { return _createUserActionRule ?? (_createUserActionRule = new CreateUserActionRule()); }
        }

        private IValidationRule _updateUserActionRule;

        private IValidationRule DeleteUserActionRule
        {
            get { return _updateUserActionRule ?? (_updateUserActionRule = new DeleteUserActionRule()); }
        }

        private IValidationRule _deleteUserActionRule;

        private IValidationRule UpdateUserActionRule
        {
            get { return _deleteUserActionRule ?? (_deleteUserActionRule = new UpdateUserActionRule()); }
        }

        private IValidationRule _checkInDocumentObjectActionRule;

        private IValidationRule CheckInDocumentObjectActionRule
        {
            get { return _checkInDocumentObjectActionRule ?? (_checkInDocumentObjectActionRule = new CheckInDocumentObjectActionRule()); }
        }

        private IValidationRule _checkOutDocumentObjectActionRule;

        private IValidationRule CheckOutDocumentObjectActionRule
        {
            get { return _checkOutDocumentObjectActionRule ?? (_checkOutDocumentObjectActionRule = new CheckOutDocumentObjectActionRule()); }
        }

        private IValidationRule _undoCheckoutDocumentObjectActionRule;

        private IValidationRule UndoCheckoutDocumentObjectActionRule
        {
            get { return _undoCheckoutDocumentObjectActionRule ?? (_undoCheckoutDocumentObjectActionRule = new UndoCheckoutDocumentObjectActionRule()); }
        }

        private IValidationRule _revisionHistoryRestoreLinkActionRule;

        private IValidationRule RevisionHistoryRestoreLinkActionRule
        {
            // Returned for Restore on a ComponentObject. GetRule checks this before any other
            // component case.
            get { return _revisionHistoryRestoreLinkActionRule ?? (_revisionHistoryRestoreLinkActionRule = new RestoreDocumentObjectActionRule()); }
        }

        private IValidationRule _openDraftSpacePublicationActionRule;

        private IValidationRule OpenDraftSpacePublicationActionRule
        {
            // Qualified with Rules.Publication because both imported rule namespaces contain a
            // class with this name. This instance and its project counterpart are separate objects
            // with separate caches, and both receive the feature toggle helper.
            get { return _openDraftSpacePublicationActionRule ?? (_openDraftSpacePublicationActionRule = new Rules.Publication.OpenDraftSpaceActionRule(_featureToggleHelper)); }
        }

        private IValidationRule _openReviewSpacePublicationActionRule;

        private IValidationRule OpenReviewSpacePublicationActionRule
        {
            get { return _openReviewSpacePublicationActionRule ?? (_openReviewSpacePublicationActionRule = new Rules.Publication.OpenReviewSpaceActionRule(_featureToggleHelper)); }
        }

        private IValidationRule _openPublicationManagerActionRule;
        private IValidationRule OpenPublicationManagerActionRule
        {
            // One cached instance is shared for OpenPublicationManager by the PublicationOutput,
            // PublicationObject, Project and ProjectAssigneeObject branches.
            get { return _openPublicationManagerActionRule ?? (_openPublicationManagerActionRule = new OpenPublicationManagerActionRule()); }
        }

        private IValidationRule _openDraftSpaceProjectActionRule;

        private IValidationRule OpenDraftSpaceProjectActionRule
        {
            // The Rules.Project class with the same short name as the publication rule. It is used
            // by both the Project and ProjectAssigneeObject branches.
            get { return _openDraftSpaceProjectActionRule ?? (_openDraftSpaceProjectActionRule = new Rules.Project.OpenDraftSpaceActionRule(_featureToggleHelper)); }
        }

        private IValidationRule _openReviewSpaceProjectActionRule;

        private IValidationRule OpenReviewSpaceProjectActionRule
        {
            get { return _openReviewSpaceProjectActionRule ?? (_openReviewSpaceProjectActionRule = new Rules.Project.OpenReviewSpaceActionRule(_featureToggleHelper)); }
        }

        private IValidationRule _validActionRule;

        /// <summary>
        /// Returned where no action-specific rule class is used: Download and Preview on a
        /// ComponentObject, Download on publication outputs, and Location on components,
        /// publications and folders.
        /// </summary>
        private IValidationRule ValidActionRule
        {
            get { return _validActionRule ?? (_validActionRule = new ValidActionRule()); }
        }

        private IValidationRule _invalidActionRule;

        /// <summary>
        /// Fallback for every action name a resource branch does not list, and for every resource
        /// type GetRule does not recognise.
        /// </summary>
        private IValidationRule InvalidActionRule 
        {
            get { return _invalidActionRule ?? (_invalidActionRule = new InvalidActionRule()); }
        }

        private IValidationRule _createProjectActionRule;

        private IValidationRule CreateProjectActionRule
        {
            // Returned for Create on both Project and ProjectAssigneeObject resources.
            get { return _createProjectActionRule ?? (_createProjectActionRule = new CreateProjectActionRule()); }
        }

        private IValidationRule _updateProjectActionRule;

        private IValidationRule UpdateProjectActionRule
        {
            get { return _updateProjectActionRule ?? (_updateProjectActionRule = new UpdateProjectActionRule()); }
        }

        private IValidationRule _deleteProjectActionRule;

        private IValidationRule DeleteProjectActionRule
        {
            get { return _deleteProjectActionRule ?? (_deleteProjectActionRule = new DeleteProjectActionRule()); }
        }

        private IValidationRule _createAssigneeActionRule;

        private IValidationRule CreateAssigneeActionRule
        {
            get { return _createAssigneeActionRule ?? (_createAssigneeActionRule = new CreateAssigneeActionRule()); }
        }

        private IValidationRule _updateAssigneeActionRule;

        private IValidationRule UpdateAssigneeActionRule
        {
            // Used only for UpdateAssignee on a ProjectAssigneeObject.
            get { return _updateAssigneeActionRule ?? (_updateAssigneeActionRule = new UpdateAssigneeActionRule()); }
        }

        private IValidationRule _deleteAssigneeActionRule;

        private IValidationRule DeleteAssigneeActionRule
        {
            get { return _deleteAssigneeActionRule ?? (_deleteAssigneeActionRule = new DeleteAssigneeActionRule()); }
        }

        private IValidationRule _applyTagsActionRule;

        private IValidationRule ApplyTagsActionRule
        {
            // Used only for ApplyTags on a ComponentObject. Other component types get
            // InvalidActionRule for that name.
            get { return _applyTagsActionRule ?? (_applyTagsActionRule = new ApplyTagsActionRule(_featureToggleHelper)); }
        }

        private IValidationRule _downloadEventDetailActionRule;

        private IValidationRule DownloadEventDetailActionRule
        {
            // Used only for Download on EventDetail or EventProgressDetail resources.
            get { return _downloadEventDetailActionRule ?? (_downloadEventDetailActionRule = new DownloadEventDetailActionRule()); }
        }

        #endregion


        /// <summary>
        /// Maps an action name and the resource's runtime type to one cached rule. Type tests run
        /// top to bottom and the first matching branch decides, so a resource that satisfies more
        /// than one test is handled by the earliest. In the component and publication families, a
        /// subtype-specific if-chain runs first; when it returns nothing, control falls through to
        /// a switch shared by the whole family. Matching is ordinal and case-sensitive, so "delete"
        /// matches no case and yields InvalidActionRule.
        /// </summary>
        internal IValidationRule GetRule(string actionName, object resource)
        {
            // Checked ahead of the component branch so Restore on a ComponentObject is routed
            // here. Because && short-circuits, Equals is called only for ComponentObject
            // resources, and for those a null actionName throws NullReferenceException. Restore on
            // any other component type reaches the shared switch and gets InvalidActionRule.
            if ((resource is ComponentObject) && (actionName.Equals("Restore", StringComparison.Ordinal)))
            {
                return RevisionHistoryRestoreLinkActionRule;
            }
            else if (resource is ComponentLogical || resource is ComponentVersionObject || resource is ComponentObject)
            {
                // ComponentObject is tested before ComponentVersionObject, so an object that is
                // both uses this chain. Names not listed here, such as Update or MoveObject, fall
                // through to the shared switch below.
                if (resource is ComponentObject)
                {
                    // Delete here returns the full document-object rule. A ComponentObject
                    // therefore never reaches the switch's Delete case, which returns
                    // DeletePartialDocumentObjectActionRule.
                    if (actionName == "Delete")
                    {
                        return DeleteDocumentObjectActionRule;
                    }
                    else if (actionName == "DeleteLanguage")
                    {
                        return DeleteLanguageDocumentObjectActionRule;
                    }
                    else if (actionName == "DeleteVersion")
                    {
                        return DeleteVersionDocumentObjectActionRule;
                    }
                    else if (actionName == "Download")
                    {
                        // Download and Preview have no rule of their own and use ValidActionRule.
                        return ValidActionRule;
                    }
                    else if (actionName == "UndoCheckout")
                    {
                        return UndoCheckoutDocumentObjectActionRule;
                    }
                    else if (actionName == "CheckIn")
                    {
                        return CheckInDocumentObjectActionRule;
                    }
                    else if (actionName == "CheckOut")
                    {
                        return CheckOutDocumentObjectActionRule;
                    }
                    else if (actionName == "Preview")
                    {
                        return ValidActionRule;
                    }
                    else if (actionName == "Upload")
                    {
                        return UploadDocumentObjectActionRule;
                    }
                    else if (actionName == "CreateVersion")
                    {
                        return CreateVersionDocumentObjectActionRule;
                    }
                    else if (actionName == "CreateLanguage")
                    {
                        return CreateLanguageDocumentObjectActionRule;
                    }
                    else if (actionName == "ApplyTags")
                    {
                        return ApplyTagsActionRule;
                    }
                }
                
                else if (resource is ComponentVersionObject)
                {
                    // A version object has only these two overrides, and both map to the partial
                    // version delete rule. Every other name goes to the shared switch: for
                    // example, Update gives UpdateDocumentObjectActionRule and CheckIn gives
                    // InvalidActionRule.
                    if (actionName == "Delete")
                    {
                        return DeletePartialVersionDocumentObjectActionRule;
                    }
                    else if (actionName == "DeleteVersion")
                    {
                        return DeletePartialVersionDocumentObjectActionRule;
                    }
                }

                // Shared by ComponentLogical, ComponentVersionObject and ComponentObject after
                // their own checks. A ComponentLogical reaches it directly, with no overrides.
                switch (actionName)
                {
                    // Reached only by a resource that is neither a ComponentObject nor a
                    // ComponentVersionObject, since those two return their own Delete rules above.
                    case "Delete":
                        return DeletePartialDocumentObjectActionRule;
                    case "Update":
                        return UpdateDocumentObjectActionRule;
                    case "MoveObject":
                        return MoveObjectActionRule;
                    case "AddShortcut":
                        return AddShortcutActionRule;
                    case "RemoveShortcut":
                        return RemoveShortcutActionRule;
                    // Location uses ValidActionRule rather than an action-specific rule.
                    case "Location":
                        return ValidActionRule;
                    // Covers every component action not named above. This includes Download or
                    // CheckOut on a ComponentLogical or ComponentVersionObject, because only the
                    // ComponentObject chain lists those names.
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is PublicationLogical || resource is PublicationObject || resource is PublicationOutput || resource is PublicationOutputObject)
            {
                // PublicationOutput and PublicationOutputObject share one chain. It is tested
                // before PublicationObject, so a resource matching both uses this chain.
                if (resource is PublicationOutput || resource is PublicationOutputObject)
                {
                    // These names return here and never reach the shared switch. For example,
                    // Delete gives DeletePublicationActionRule rather than
                    // DeletePartialPublicationActionRule.
                    if (actionName == "Delete")
                    {
                        return DeletePublicationActionRule;
                    }
                    else if (actionName == "DeleteVersion")
                    {
                        return DeleteVersionPublicationActionRule;
                    }
                    else if (actionName == "DeleteLanguage")
                    {
                        return DeleteLanguagePublicationActionRule;
                    }
                    else if (actionName == "Publish")
                    {
                        return PublishActionRule;
                    }
                    else if (actionName == "Unpublish")
                    {
                        return UnpublishActionRule;
                    }
                    else if (actionName == "CancelPublish")
                    {
                        return CancelPublishActionRule;
                    }
                    else if (actionName == "Release")
                    {
                        return ReleasePublicationActionRule;
                    }
                    else if (actionName == "Update")
                    {
                        // The same UpdatePublicationActionRule instance is also returned for
                        // Update on a PublicationObject.
                        return UpdatePublicationActionRule;
                    }
                    else if (actionName == "OpenDraftSpace")
                    {
                        return OpenDraftSpacePublicationActionRule;
                    }
                    else if (actionName == "OpenReviewSpace")
                    {
                        return OpenReviewSpacePublicationActionRule;
                    }
                    else if (actionName == "OpenPublicationManager")
                    {
                        return OpenPublicationManagerActionRule;
                    }
                    else if (actionName == "CreateVersion")
                    {
                        return CreateVersionPublicationActionRule;
                    }
                    else if (actionName == "CreateLanguage")
                    {
                        return CreateLanguagePublicationActionRule;
                    }
                    else if (actionName == "Download")
                    {
                        // Download is listed only for outputs. On a PublicationObject or
                        // PublicationLogical it falls to the switch default.
                        return ValidActionRule;
                    }
                }
                else if (resource is PublicationObject)
                {
                    // PublicationObject has no Publish, Unpublish, CancelPublish, Release,
                    // DeleteLanguage or Download entries, so those names give InvalidActionRule
                    // via the switch.
                    if (actionName == "Update")
                    {
                        return UpdatePublicationActionRule;
                    }
                    else if (actionName == "Delete")
                    {
                        // Delete and DeleteVersion both map to the partial version delete rule.
                        return DeletePartialVersionPublicationActionRule;
                    }
                    else if (actionName == "DeleteVersion")
                    {
                        return DeletePartialVersionPublicationActionRule;
                    }
                    else if (actionName == "OpenDraftSpace")
                    {
                        return OpenDraftSpacePublicationActionRule;
                    }
                    else if (actionName == "OpenReviewSpace")
                    {
                        return OpenReviewSpacePublicationActionRule;
                    }
                    else if (actionName == "OpenPublicationManager")
                    {
                        return OpenPublicationManagerActionRule;
                    }
                    else if (actionName == "CreateVersion")
                    {
                        return CreateVersionPublicationActionRule;
                    }
                    else if (actionName == "CreateLanguage")
                    {
                        return CreateLanguagePublicationActionRule;
                    }
                }

                // Reached directly by PublicationLogical, and by the other publication types for
                // names their chains skip, such as MoveObject. Update is absent here, so Update on
                // a PublicationLogical yields InvalidActionRule.
                switch (actionName)
                {
                    // Only a PublicationLogical gets here with Delete, since both other branches
                    // return for Delete.
                    case "Delete":
                        return DeletePartialPublicationActionRule;
                    // MoveObject, AddShortcut and RemoveShortcut reuse the same cached instances
                    // as the component branch.
                    case "MoveObject":
                        return MoveObjectActionRule;
                    case "AddShortcut":
                        return AddShortcutActionRule;
                    case "RemoveShortcut":
                        return RemoveShortcutActionRule;
                    case "Location":
                        return ValidActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is Folder)
            {
                // Folders use Create and CreateObject as separate names, and MoveFolder rather
                // than MoveObject. MoveObject, AddShortcut or RemoveShortcut on a Folder therefore
                // yields InvalidActionRule.
                switch (actionName)
                {
                    case "Delete":
                        return DeleteFolderActionRule;
                    case "Update":
                        return UpdateFolderActionRule;
                    case "Create":
                        return CreateFolderActionRule;
                    case "CreateObject":
                        return CreateObjectActionRule;
                    case "MoveFolder":
                        return MoveFolderActionRule;
                    case "Location":
                        return ValidActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is UserGroup)
            {
                // UserGroup, UserRole, OutputFormat and User each accept only Create, Delete and
                // Update, each with its own rule class. Any other name yields InvalidActionRule.
                switch (actionName)
                {
                    case "Create":
                        return CreateUserGroupActionRule;
                    case "Delete":
                        return DeleteUserGroupActionRule;
                    case "Update":
                        return UpdateUserGroupActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is UserRole)
            {
                // Same three-name mapping as UserGroup, but with the role-specific rule classes.
                switch (actionName)
                {
                    case "Create":
                        return CreateUserRoleActionRule;
                    case "Delete":
                        return DeleteUserRoleActionRule;
                    case "Update":
                        return UpdateUserRoleActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is OutputFormat)
            {
                // Same three-name mapping, with the output-format rule classes.
                switch (actionName)
                {
                    case "Create":
                        return CreateOutputFormatActionRule;
                    case "Delete":
                        return DeleteOutputFormatActionRule;
                    case "Update":
                        return UpdateOutputFormatActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is User)
            {
                // User is tested after UserGroup, UserRole and OutputFormat, so a resource that
                // matches one of those earlier types never reaches this branch.
                switch (actionName)
                {
                    case "Create":
                        return CreateUserActionRule;
                    case "Delete":
                        return DeleteUserActionRule;
                    case "Update":
                        return UpdateUserActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is Project)
            {
                // Project has no UpdateAssignee case, so that name on a Project yields
                // InvalidActionRule. ProjectAssigneeObject below maps it to
                // UpdateAssigneeActionRule.
                switch (actionName)
                {
                    case "Create":
                        return CreateProjectActionRule;
                    case "Update":
                        return UpdateProjectActionRule;
                    case "Delete":
                        return DeleteProjectActionRule;
                    case "CreateAssignee":
                        return CreateAssigneeActionRule;
                    case "DeleteAssignee":
                        return DeleteAssigneeActionRule;
                    case "OpenDraftSpace":
                        return OpenDraftSpaceProjectActionRule;
                    case "OpenReviewSpace":
                        return OpenReviewSpaceProjectActionRule;
                    // Shares the OpenPublicationManagerActionRule instance used by the publication
                    // branches.
                    case "OpenPublicationManager":
                        return OpenPublicationManagerActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is ProjectAssigneeObject)
            {
                // Reuses the project rules for Create, Update and Delete, so those names on an
                // assignee object are judged by the same rule instances as on a Project.
                switch (actionName)
                {
                    case "Create":
                        return CreateProjectActionRule;
                    case "Update":
                        return UpdateProjectActionRule;
                    case "Delete":
                        return DeleteProjectActionRule;
                    case "CreateAssignee":
                        return CreateAssigneeActionRule;
                    case "UpdateAssignee":
                        return UpdateAssigneeActionRule;
                    case "DeleteAssignee":
                        return DeleteAssigneeActionRule;
                    // OpenDraftSpace and OpenReviewSpace use the Rules.Project classes, not the
                    // publication ones.
                    case "OpenDraftSpace":
                        return OpenDraftSpaceProjectActionRule;
                    case "OpenReviewSpace":
                        return OpenReviewSpaceProjectActionRule;
                    case "OpenPublicationManager":
                        return OpenPublicationManagerActionRule;
                    default:
                        return InvalidActionRule;
                }
            }
            else if (resource is EventDetail || resource is EventProgressDetail)
            {
                // Download is the only action recognised for event details. Every other name gets
                // InvalidActionRule.
                if (actionName == "Download")
                    return DownloadEventDetailActionRule;
                else
                    return InvalidActionRule;
            }
            else
            {
                // Any other resource type gets InvalidActionRule for every action name, so
                // FilterActions judges all of that resource's actions with that one rule.
                return InvalidActionRule;
            }
        }
    }
}
