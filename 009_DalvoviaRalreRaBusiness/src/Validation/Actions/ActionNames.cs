using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions
{
    /// <summary>
    /// To get away with hardcoding actions inside the business layer, a constants class has been incepted
    /// </summary>
    static internal class ActionNames
    {
        /// <summary>
        /// <code>IshAction</code> to addshortcut
        /// </summary>
        internal const string AddShortcutActionName = "AddShortcut";
        /// <summary>
        /// <code>IshAction</code> to checkin
        /// </summary>
        internal const string CheckInActionName = "CheckIn";
        /// <summary>
        /// <code>IshAction</code> to checkout
        /// </summary>
        internal const string CheckOutActionName = "CheckOut";
        /// <summary>
        /// <code>IshAction</code> to Create folder or object
        /// </summary>
        internal const string CreateActionName = "Create";
        /// <summary>
        /// <code>IshAction</code> to CreateObject
        /// </summary>
        internal const string CreateObjectActionName = "CreateObject";
        /// <summary>
        /// <code>IshAction</code> to Delete folder or object
        /// </summary>
        internal const string DeleteActionName = "Delete";
        /// <summary>
        /// <code>IshAction</code> to DeleteLanguage for Folders
        /// </summary>
        internal const string DeleteLanguageActionName = "DeleteLanguage";
        /// <summary>
        /// <code>IshAction</code> to DeleteVersion
        /// </summary>
        internal const string DeleteVersionActionName = "DeleteVersion";
        /// <summary>
        /// <code>IshAction</code> to download blob
        /// </summary>
        internal const string DownloadActionName = "Download";
        /// <summary>
        /// <code>IshAction</code> to get logicalid list of a folder
        /// </summary>
        internal const string GetLocationActionName = "Location";
        /// <summary>
        /// <code>IshAction</code> to get contents of a folder
        /// </summary>
        internal const string ItemsActionName = "Items";
        /// <summary>
        /// <code>IshAction</code> to move folder
        /// </summary>
        internal const string MoveFolderActionName = "MoveFolder";
        /// <summary>
        /// <code>IshAction</code> to move object
        /// </summary>
        internal const string MoveObjectActionName = "MoveObject";
        /// <summary>
        /// <code>IshAction</code> to open the envelope view on objet
        /// </summary>
        internal const string OpenDraftSpaceActionName = "OpenDraftSpace";
        /// <summary>
        /// <code>IshAction</code> to create a reviewspace
        /// </summary>
        internal const string OpenReviewSpaceActionName = "OpenReviewSpace";
        /// <summary>
        /// <code>IshAction</code> to ReadFolder or GetId for actions on Ids
        /// </summary>
        internal const string ReadActionName = "Read";
        /// <summary>
        /// <code>IshAction</code> to removeshortcut
        /// </summary>
        internal const string RemoveShortcutActionName = "RemoveShortcut";
        /// <summary>
        /// <code>IshAction</code> to undocheckout
        /// </summary>
        internal const string UndoCheckoutActionName = "UndoCheckout";
        /// <summary>
        /// <code>IshAction</code> to update folder or object, metadata as well as blob
        /// </summary>
        internal const string UpdateActionName = "Update";
        /// <summary>
        /// <code>IshAction</code> to upload blob to staging
        /// </summary>
        internal const string UploadActionName = "Upload";
        /// <summary>
        /// <code>IshAction</code> to preview blob to staging
        /// </summary>
        internal const string PreviewActionName = "Preview";
        /// <summary>
        /// <code>IshAction</code> to restore deleted object
        /// </summary>
        internal const string RestoreActionName = "Restore";
        /// <summary>
        /// <code>IshAction</code> to publish an Outputformat or Publication
        /// </summary>
        internal const string PublishActionName = "Publish";
        /// <summary>
        /// <code>IshAction</code> to unpublish an Outputformat or Publication
        /// </summary>
        internal const string UnpublishActionName = "Unpublish";
        /// <summary>
        /// <code>IshAction</code> to cancel the publish of an Outputformat or Publication
        /// </summary>
        internal const string CancelPublishActionName = "CancelPublish";
        /// <summary>
        /// <code>IshAction</code> to release an Outputformat or Publication intended for other system consuming
        /// </summary>
        internal const string ReleasePublicationActionName = "Release";
        /// <summary>
        /// <code>IshAction</code> to createversion
        /// </summary>
        internal const string CreateVersionActionName = "CreateVersion";
        /// <summary>
        /// <code>IshAction</code> to createtranslation
        /// </summary>
        internal const string CreateLanguageActionName = "CreateLanguage";
        /// <summary>
        /// <code>IshAction</code> to createassignee
        /// </summary>
        internal const string CreateAssigneeActionName = "CreateAssignee";
        /// <summary>
        /// <code>IshAction</code> to updateassignee
        /// </summary>
        internal const string UpdateAssigneeActionName = "UpdateAssignee";
        /// <summary>
        /// <code>IshAction</code> to deleteassignee
        /// </summary>
        internal const string DeleteAssigneeActionName = "DeleteAssignee";
        /// <summary>
        /// <code>IshAction</code> to applytags
        /// </summary>
        internal const string ApplyTagsActionName = "ApplyTags";
        /// <summary>
        /// <code>IshAction</code> to OpenPublicationManager
        /// </summary>
        internal const string OpenPublicationManagerActionName = "OpenPublicationManager";
    }
}
