using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.EventObjects;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;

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
    /// ActionProvider provides a list of IshActions grouped by object level.
    /// </summary>
    public class ActionProvider : IActionProvider
    {
        private readonly IActionFilter _actionFilter;

        #region Id level base actions
        /// <summary>
        /// Base object level actions on the version level.
        /// </summary>
        private static readonly IList<IshAction> DocumentObjectLogicalLevelBaseActions = new List<IshAction>
            {
                new IshAction("Update"),
                new IshAction("Delete"),
                new IshAction("Location")
            };
        #endregion
        #region Version Level base actions
        /// <summary>
        /// The version level holds all three logical-level actions plus DeleteVersion, so it has
        /// four entries. The copy constructor runs at type initialization, which means
        /// DocumentObjectLogicalLevelBaseActions must stay declared above this field.
        /// </summary>
        private static readonly IList<IshAction> DocumentObjectVersionLevelBaseActions = new List<IshAction>(DocumentObjectLogicalLevelBaseActions) { new IshAction("DeleteVersion") };

        /// <summary>
        /// A new list is built on each call because the ApplyTags entry depends on the object
        /// passed in. The shared static lists are never modified here.
        /// </summary>
        private static IList<IshAction> GetDocumentObjectLanguageLevelBaseActions(ComponentObject componentLanguage)
        {
            // The language level adds eight actions to the four version-level ones, giving twelve
            // actions, or thirteen for a master document.
            var baseL = new List<IshAction>(DocumentObjectVersionLevelBaseActions)
                {
                    new IshAction("DeleteLanguage"),
                    new IshAction("Download"),
                    new IshAction("Upload"),
                    new IshAction("CheckIn"),
                    new IshAction("CheckOut"),
                    new IshAction("UndoCheckout"),
                    new IshAction("CreateVersion"),
                    new IshAction("CreateLanguage")
                };
            // This dereferences componentLanguage without a null check, so callers must pass a
            // non-null object.
            if (componentLanguage.IshType == ISHType.ISHMasterDoc)
            {
                baseL.Add(new IshAction("ApplyTags"));
            }
            return baseL;
        }
        #endregion
        #region Publications base actions
        private static readonly IList<IshAction> PublicationLogicalLevelBaseActions = new List<IshAction>
            {
                new IshAction("Update"),
                new IshAction("Delete"),
                new IshAction("Location"),
            };
        /// <summary>
        /// This list extends the logical-level publication list, so it has 3 + 6 = 9 entries. It
        /// must stay declared after PublicationLogicalLevelBaseActions because static initializers
        /// run in textual order.
        /// </summary>
        private static readonly IList<IshAction> PublicationVersionLevelBaseActions = new List<IshAction>(PublicationLogicalLevelBaseActions)
            {
                new IshAction("DeleteVersion"),
                new IshAction("CreateVersion"),
                new IshAction("CreateLanguage"),
                new IshAction("OpenDraftSpace"),
                new IshAction("OpenReviewSpace"),
                new IshAction("OpenPublicationManager"),
            };
        /// <summary>
        /// This list extends the version-level list, so it has 9 + 6 = 15 entries. It depends on
        /// PublicationVersionLevelBaseActions being initialized first.
        /// </summary>
        private static readonly IList<IshAction> PublicationLanguageLevelBaseActions = new List<IshAction>(PublicationVersionLevelBaseActions)
            {
                new IshAction("DeleteLanguage"),
                new IshAction("Download"),
                new IshAction("Publish"),
                new IshAction("Unpublish"),
                new IshAction("CancelPublish"),
                new IshAction("Release"),
            };
        #endregion
        #region Folder level base actions
        private static readonly IList<IshAction> FolderBaseActions = new List<IshAction>
            {
                new IshAction("Create"),
                new IshAction("Update"),
                new IshAction("Location"),
            };
        #endregion

        #region User level base actions
        private static readonly IList<IshAction> UserBaseActions = new List<IshAction>
            {
                new IshAction("Create"),
                new IshAction("Update"),
                new IshAction("Delete")
            };

        private static readonly IList<IshAction> UserGroupBaseActions = new List<IshAction>
            {
                new IshAction("Create"),
                new IshAction("Update"),
                new IshAction("Delete")
            };

        private static readonly IList<IshAction> UserRoleBaseActions = new List<IshAction>
            {
                new IshAction("Create"),
                new IshAction("Update"),
                new IshAction("Delete")
            };
        #endregion
        #region OutputFormat base action
        private static readonly IList<IshAction> OutputFormatBaseActions = new List<IshAction>
            {
                new IshAction("Create"),
                new IshAction("Update"),
                new IshAction("Delete")
            };
        #endregion
        #region Revision History Item Base action
        private static readonly IList<IshAction> RevisionHistoryItemBaseActions = new List<IshAction>
                {
                    new IshAction("Download"),
                    new IshAction("Preview"),
                    new IshAction("Restore")
                };
        #endregion
        #region Project Level Base Actions
        private static readonly IList<IshAction> ProjectBaseActions = new List<IshAction>
            {
                new IshAction("Create"),
                new IshAction("Update"),
                new IshAction("Delete"),
                new IshAction("CreateAssignee"),
                new IshAction("OpenDraftSpace"),
                new IshAction("OpenReviewSpace"),
                new IshAction("OpenPublicationManager"),
            };

        private static readonly IList<IshAction> ProjectAssigneeObjectBaseActions = new List<IshAction>
            {
                new IshAction("Create"),
                new IshAction("Update"),
                new IshAction("Delete"),
                new IshAction("CreateAssignee"),
                new IshAction("UpdateAssignee"),
                new IshAction("DeleteAssignee"),
                new IshAction("OpenDraftSpace"),
                new IshAction("OpenReviewSpace"),
                new IshAction("OpenPublicationManager"),
            };
        #endregion
        #region Event Detail Base Actions
        private static readonly IList<IshAction> EventDetailBaseActions = new List<IshAction>
            {
                new IshAction("Download"),
            };
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionProvider"/> class.
        /// </summary>
        /// <param name="actionFilter">The filter to use when filtering actions.</param>
        public ActionProvider(IActionFilter actionFilter)
        {
            _actionFilter = actionFilter;
        }

        /// <summary>
        /// Provides a list of actions for content based on the given object.
        /// </summary>
        /// <param name="componentObject">The current object state.</param>
        /// <param name="includeRevisionActions">Boolean flag to control whether revision actions should be included.</param>
        public IList<IshAction> GetActions(object componentObject, bool includeRevisionActions = false)
        {
            // Order matters here. The revision check must come before the general ComponentObject
            // branch, otherwise revision requests would receive document actions.
            if (componentObject is ComponentObject && includeRevisionActions)
                return GetRevisionHistoryItemActions(componentObject);
            else if (componentObject is ComponentObject || componentObject is ComponentVersionObject || componentObject is ComponentLogical)
                return GetDocumentObjectActions(componentObject);
            else if (componentObject is Folder)
                return GetFolderActions((Folder)componentObject, null);
            else if (componentObject is User)
                return GetUserActions((User)componentObject);
            else if (componentObject is UserGroup)
                return GetUserGroupActions((UserGroup)componentObject);
            else if (componentObject is UserRole)
                return GetUserRoleActions((UserRole)componentObject);
            else if (componentObject is OutputFormat)
                return GetOutputFormatActions((OutputFormat)componentObject);
            else if (componentObject is PublicationOutput || componentObject is PublicationObject || componentObject is PublicationOutputObject || componentObject is PublicationLogical)
                return GetPublicationActions(componentObject);
            else if (componentObject is Project)
                return GetProjectActions((Project)componentObject);
            else if (componentObject is ProjectAssigneeObject)
                return GetProjectAssigneeObjectActions((ProjectAssigneeObject)componentObject);
            else if (componentObject is EventProgress)
                return new List<IshAction>();
            else if (componentObject is EventDetail || componentObject is EventProgressDetail)
                return GetEventDetailActions(componentObject);
            else
                return new List<IshAction>();
        }

        /// <summary>
        /// Provides a list of actions for content in a parent folder based on the given object.
        /// </summary>
        /// <param name="componentObject">The current object state.</param>
        /// <param name="ishParentFolder">The parent folder of the current object.</param>
        public IList<IshAction> GetActions(object componentObject, IIshFolder ishParentFolder)
        {
            // Only documents, folders and publications have in-folder actions; every other type
            // gets an empty list, even when a parent folder is given.
            if (componentObject is ComponentObject || componentObject is ComponentVersionObject || componentObject is ComponentLogical)
                return GetDocumentObjectInFolderActions(ishParentFolder, componentObject);
            else if (componentObject is Folder)
                return GetFolderActions((Folder)componentObject, ishParentFolder);
            else if (componentObject is PublicationOutput || componentObject is PublicationObject || componentObject is PublicationOutputObject || componentObject is PublicationLogical)
                return GetPublicationInFolderActions(ishParentFolder, componentObject);
            else
                return new List<IshAction>();
        }

        #region Private methods

        /// <summary>
        /// Get a list of document related actions for a given document.
        /// </summary>
        /// <param name="documentObject">The current object state.</param>
        private IList<IshAction> GetDocumentObjectActions(object documentObject)
        {
            // The base lists are shared static instances, so the filter is expected to return its
            // result without modifying the input list.
            return _actionFilter.FilterActions(GetDocumentObjectBaseActions(documentObject), documentObject);
        }

        /// <summary>
        /// Get the base list of document actions for a given document.
        /// </summary>
        /// <remarks>The list doesn't contain any actions that need to be validated. For the general actions list, always use GetDocumentObjectActions() instead!</remarks>
        /// <param name="documentObject">The current object state.</param>
        private static IList<IshAction> GetDocumentObjectBaseActions(object documentObject)
        {
            // ComponentObject is tested first because it gets the widest set. Any type other than
            // the two tested here falls through to the logical-level list.
            if (documentObject is ComponentObject)
                return GetDocumentObjectLanguageLevelBaseActions((ComponentObject)documentObject);
            if (documentObject is ComponentVersionObject)
                return DocumentObjectVersionLevelBaseActions;
            else
                return DocumentObjectLogicalLevelBaseActions;
        }

        /// <summary>
        /// Get a list of document related actions for a given document in a given folder.
        /// </summary>
        private IList<IshAction> GetDocumentObjectInFolderActions(IIshFolder ishParentFolder, object documentObject)
        {
            // The in-folder actions are appended to a copy, so the shared static base lists are
            // left unchanged.
            var actions = AddInFolderActions(GetDocumentObjectBaseActions(documentObject), ishParentFolder);
            return _actionFilter.FilterActions(actions, documentObject);
        }

        /// <summary>
        /// This returns a fresh List copy so the callers can add entries to it without changing
        /// FolderBaseActions.
        /// </summary>
        private static IList<IshAction> GetFolderBaseActions(Folder folder)
        {
            var baseActions = new List<IshAction>(FolderBaseActions);

            // Only folders under the project base folder can be deleted.
            if (folder.BaseFolder == BaseFolder.ISHProject)
            {
                baseActions.Add(new IshAction("Delete"));
            }

            // Any content type not listed below throws. A new FolderContentType value must
            // therefore be added to one of these case groups.
            switch (folder.ContentType)
            {
                case FolderContentType.Illustrations:
                case FolderContentType.Libraries:
                case FolderContentType.MasterDocuments:
                case FolderContentType.Modules:
                case FolderContentType.Templates:
                    baseActions.Add(new IshAction("CreateObject"));
                    break;
                case FolderContentType.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(folder), folder.ContentType, FormattableString.Invariant($"Unknown {nameof(FolderContentType)} '{folder.ContentType}' was requested."));
            }

            return baseActions;
        }

        /// <summary>
        /// Get a list of folder related actions for a given folder.
        /// </summary>
        private IList<IshAction> GetFolderActions(Folder folder, IIshFolder ishParentFolder)
        {
            var baseActions = GetFolderBaseActions(folder);

            // Move is only offered when a parent folder is known and the folder lies under the
            // project base folder.
            if (ishParentFolder != null && folder.BaseFolder == BaseFolder.ISHProject)
            {
                baseActions.Add(new IshAction("MoveFolder"));
            }

            return _actionFilter.FilterActions(baseActions, folder);
        }

        /// <summary>
        /// Get a list of event detail related actions for a given event detail.
        /// </summary>
        /// <param name="eventDetail">The current event detail.</param>
        private IList<IshAction> GetEventDetailActions(object eventDetail)
        {
            return _actionFilter.FilterActions(EventDetailBaseActions, eventDetail);
        }

        /// <summary>
        /// Get a list of publication related actions for a given publication.
        /// </summary>
        /// <param name="publication">The current publication.</param>
        private IList<IshAction> GetPublicationActions(object publication)
        {
            return _actionFilter.FilterActions(GetPublicationBaseActions(publication), publication);
        }

        /// <summary>
        /// Get the base list of publication actions for a given publication.
        /// </summary>
        /// <remarks>The list doesn't contain any actions that need to be validated.  For the general actions list, always use GetPublicationActions() instead!</remarks>
        /// <param name="publication">The current publication.</param>
        private static IList<IshAction> GetPublicationBaseActions(object publication)
        {
            // Both output types map to the language level. PublicationObject maps to the version
            // level, and anything else maps to the logical level.
            if (publication is PublicationOutputObject || publication is PublicationOutput)
                return PublicationLanguageLevelBaseActions;
            else if (publication is PublicationObject)
                return PublicationVersionLevelBaseActions;
            else
                return PublicationLogicalLevelBaseActions;
        }

        /// <summary>
        /// Get a list of publication related actions for a given publication in a given folder.
        /// </summary>
        private IList<IshAction> GetPublicationInFolderActions(IIshFolder ishParentFolder, object ishPublication)
        {
            IList<IshAction> actions = AddInFolderActions(GetPublicationBaseActions(ishPublication), ishParentFolder);
            return _actionFilter.FilterActions(actions, ishPublication);
        }

        /// <summary>
        /// Append document related actions.
        /// </summary>
        private static IList<IshAction> AddInFolderActions(IList<IshAction> actions, IIshFolder ishParentFolder)
        {
            var list = new List<IshAction>(actions);
            // No in-folder actions are added for baseline or read-only parents, or when there is
            // no parent at all. In those cases the base actions are returned unchanged as a copy.
            if (ishParentFolder != null && ishParentFolder.FolderType != IshFolderType.ISHBaseline && !ishParentFolder.IsReadOnly)
            {
                // Search folders only hold shortcuts, so only removal is offered there instead of
                // move or add.
                if (ishParentFolder.FolderType == IshFolderType.ISHQuery)
                {
                    list.Add(new IshAction("RemoveShortcut"));
                }
                else
                {
                    list.Add(new IshAction("MoveObject"));
                    list.Add(new IshAction("AddShortcut"));
                }
            }
            return list;
        }

        /// <summary>
        /// Get a list of user related actions for a given user.
        /// </summary>
        private IList<IshAction> GetUserActions(User user)
        {
            return _actionFilter.FilterActions(UserBaseActions, user);
        }

        /// <summary>
        /// Get a list of user group related actions for a given user group.
        /// </summary>
        private IList<IshAction> GetUserGroupActions(UserGroup userGroup)
        {
            return _actionFilter.FilterActions(UserGroupBaseActions, userGroup);
        }

        /// <summary>
        /// Get a list of user role related actions for a given user role.
        /// </summary>
        /// <param name="userRole">The current user role.</param>
        private IList<IshAction> GetUserRoleActions(UserRole userRole)
        {
            return _actionFilter.FilterActions(UserRoleBaseActions, userRole);
        }

        /// <summary>
        /// Get a list of output format related actions for a given output format.
        /// </summary>
        private IList<IshAction> GetOutputFormatActions(OutputFormat outputFormat)
        {
            return _actionFilter.FilterActions(OutputFormatBaseActions, outputFormat);
        }

        ///<summary>
        ///Get a list of revision history related actions for a given revision history item.
        ///</summary>
        ///<param name="revisionHistoryItem">The current request revision history item.</param>
        private IList<IshAction> GetRevisionHistoryItemActions(object revisionHistoryItem)
        {
            return _actionFilter.FilterActions(RevisionHistoryItemBaseActions, revisionHistoryItem);
        }

        /// <summary>
        /// Get a list of project related actions for a given project
        /// </summary>
        private IList<IshAction> GetProjectActions(Project project)
        {
            return _actionFilter.FilterActions(ProjectBaseActions, project);
        }

        /// <summary>
        /// Get a list of project assignee related actions for a given project assignee
        /// </summary>
        private IList<IshAction> GetProjectAssigneeObjectActions(ProjectAssigneeObject projectAssigneeObject)
        {
            return _actionFilter.FilterActions(ProjectAssigneeObjectBaseActions, projectAssigneeObject);
        }
        #endregion
    }
}
