/*
 * Folder business operations: creating, updating, renaming, moving and deleting folders, reading
 * folder metadata, contents and locations, managing shortcut references in reference folders, and
 * moving logical objects between folders. Write operations mostly follow one order: set a block
 * timestamp, check the folder with a DenyReadOnly rule under the caller's rights, switch to
 * OverrideSecurity where needed, open a transaction scope, lock the information sets, fill the
 * needed fields with PopulatorService, change field values, flush with DepositorService and
 * complete the scope. The finally blocks reset the timestamp and close the log scope. Read paths
 * fill fields on information sets and wrap the folders in IshFolder objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Annotation.Selector;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    ///     The folder entity.
    /// </summary>
    public class Folder : BusinessClass, IFolder
    {
        /// <summary>
        /// Return the parent folder card id
        /// </summary>
        /// <param name="logicalCard">logicalCard which is the Child of the folder returned</param>
        /// <returns>Card Id of the Parent folder</returns>
        public long GetParentFolderId(LogicalCard logicalCard)
        {
            // Looks up the folder that holds the logical card through its folder relation and
            // returns the first folder's card id. MoveObject uses this to find an object's current
            // folder. The error is logged and rethrown.
            try
            {
                LogService.MethodEnter(createTimer: false);
                CardRelationFilterResultSet folders;
                new FolderSelectorService().GetParentFolder(out folders, logicalCard);
                // A null or empty relation result means the object is in no folder, which is an
                // error here rather than a zero result.
                if (folders == null || folders.Count == 0)
                {
                    throw new SystemFailureException($"No parent folder found for logical object '{logicalCard.Id}'");
                }
                // Only the first relation is used; any further folders in the result are ignored.
                return folders[0].CardId;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        ///     Create a new empty folder.
        /// </summary>
        public long Create(long parentFolderRef, string folderName, IshLovValue ownedBy, IshLovValues readAccess,
            IshLovValue folderContentType)
        {
            // Content-folder path: no query is passed, so CreateFolder logs the content type,
            // applies the favorites content-type check and creates the subfolder with that type.
            return CreateFolder(parentFolderRef, folderName, ownedBy.LovValue, readAccess.LovValues, folderContentType.LovValue,
                null);
        }

        /// <summary>
        ///     Create a new query folder.
        /// </summary>
        public long Create(long parentFolderRef, string folderName, IshLovValue ownedBy, IshLovValues readAccess,
            IshFolderQuery ishFolderQuery)
        {
            // Query-folder path: the content type is passed as null, so CreateFolder skips the
            // favorites content-type switch and validates the query instead.
            return CreateFolder(parentFolderRef, folderName, ownedBy.LovValue, readAccess.LovValues, null, ishFolderQuery);
        }

        /// <summary>
        ///     Update the specified folder.
        /// </summary>
        public void Update(long folderRef, string newFolderName, IshLovValues readAccess)
        {
            // Without a query, FISHQUERY is neither loaded nor changed by UpdateFolder.
            UpdateFolder(folderRef, newFolderName, readAccess.LovValues, null);
        }

        /// <summary>
        ///     Update the specified folder.
        /// </summary>
        public void Update(long folderRef, string newFolderName, IshLovValues readAccess, IshFolderQuery ishFolderQuery)
        {
            // With a query, UpdateFolder also loads FISHQUERY and requires the folder to be a
            // query folder.
            UpdateFolder(folderRef, newFolderName, readAccess.LovValues, ishFolderQuery);
        }

        /// <summary>
        ///     Rename the specified folder.
        /// </summary>
        public void Rename(long folderRef, string newFolderName)
        {
            // The timer token and the block stamp are released in the finally block, so every exit
            // path, including a thrown validation error, resets the timestamp.
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                // The read-only check runs on a folder loaded with the caller's own rights, before
                // OverrideSecurity. A caller who may not change the folder is stopped here, before
                // any lock is taken.
                RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());

                Components.FolderObjects.Folder configurationFolder = Components.FolderObjects.Folder.Get(folderRef, out var folderInformationSet);
                IValidationContext configurationFolderValidationContext =
                    CreateValidationContext(configurationFolder, true);
                alwaysDenyValidator.Validate(configurationFolderValidationContext);

                // Everything inside this block runs with security overridden. The folder is loaded
                // again so that the copy that gets written is not limited by the caller's view.
                using (new OverrideSecurity())
                {
                    //Manage folder
                    Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var securityInformationSet);

                    Components.FolderObjects.Folder parentFolder = null;
                    // For non-base folders and the EditorTemplate base folder, this adds the
                    // parent to the same information set. The parent is then locked and filled
                    // together with the folder. Other base folders leave parentFolder null.
                    AddParentFolder(folder, securityInformationSet, ref parentFolder);

                    using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                    {
                        // The lock is taken inside the transaction scope, so it covers the reads
                        // and the flush that follow.
                        securityInformationSet.Lock();

                        // FFOLDERS is loaded here because ValidateDuplicateFolder reads the
                        // parent's subfolder list. FNAME is loaded so the new name can be set as a
                        // change.
                        FieldSet folderName = new FieldSet();
                        folderName.Add(CardTypeElement.CTDOCMAP, "FNAME", true);
                        folderName.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);
                        folderName.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);
                        folderName.Add(CardTypeElement.CTDOCMAP, "MODIFIED-ON", true);

                        PopulatorService popService = new PopulatorService();
                        popService.Fill(securityInformationSet, folderName);

                        // Base folders without a parent skip the duplicate-name check, because
                        // they have no siblings in a parent folder.
                        if (parentFolder != null)
                        {
                            // The renamed folder's own card id is excluded, so renaming "Specs" to
                            // "SPECS" is not reported as a duplicate of itself.
                            ValidateDuplicateFolder(parentFolder, newFolderName, folder.CardId);
                        }

                        ValidateFolderInFavoritesFolder(folder);

                        // Only FNAME is changed. The other filled fields are loaded so the flushed
                        // set carries their current values.
                        folder.SetFieldValue(
                            FieldValueFactory.CreateFieldValue("FNAME", newFolderName, folder));

                        DepositorService depositorService = new DepositorService();
                        depositorService.Flush(securityInformationSet);

                        // If any earlier step throws, the scope is disposed without Complete and
                        // the transaction is rolled back.
                        scope.Complete();
                    }
                }
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        ///     Move the specified folder.
        /// </summary>
        public void Move(long folderRef, long toFolderRef)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());

                // Both folders are first built directly from their references and validated in one
                // information set. This lets an unknown reference be reported separately for the
                // source and for the target.
                Components.FolderObjects.Folder folder = new Components.FolderObjects.Folder(folderRef);
                IValidationContext context = CreateValidationContext(folder, true);

                Components.FolderObjects.Folder toFolder = new Components.FolderObjects.Folder(toFolderRef);
                IValidationContext toFolderContext = CreateValidationContext(toFolder, true);

                InformationSet validateFolderInformationSet = new InformationSet();
                validateFolderInformationSet.Add(folder);
                validateFolderInformationSet.Add(toFolder);
                validateFolderInformationSet.Validate();

                // IsValid is checked per folder after one Validate call on the shared set. The
                // exception names whichever reference failed.
                if (!validateFolderInformationSet.IsValid(folder))
                {
                    throw new InvalidObjectException("folder", string.Empty, "FolderRef", IshConverter.ToString(folderRef));
                }

                if (!validateFolderInformationSet.IsValid(toFolder))
                {
                    throw new InvalidObjectException("toFolderRef", string.Empty, "ToFolderRef", IshConverter.ToString(toFolderRef));
                }

                // Moving a folder onto itself is rejected before any rights check or lock.
                if (folder.CardId == toFolder.CardId)
                {
                    throw new CannotBeMovedToItSelfException();
                }

                // Base folders cannot be moved, except the EditorTemplate base folder.
                if (folder.IsBaseFolder && folder.BaseFolder != BaseFolder.EditorTemplate)
                {
                    throw new CannotMoveBaseFolderException(folder.FolderName.ToString(), IshConverter.ToString(folder.BaseFolderCardValue.Id), folder.BaseFolderCardValue.Element);
                }

                // Both the source and the target must pass the read-only rule under the caller's
                // rights before security is overridden.
                alwaysDenyValidator.Validate(context);
                alwaysDenyValidator.Validate(toFolderContext);

                using (new OverrideSecurity())
                {
                    // The folders are loaded again under OverrideSecurity; these copies are the
                    // ones locked, changed and flushed.
                    Components.FolderObjects.Folder sourceFolder = new Components.FolderObjects.Folder(folderRef);
                    Components.FolderObjects.Folder destinationFolder = new Components.FolderObjects.Folder(toFolderRef);

                    InformationSet informationSet = new InformationSet();
                    informationSet.Add(sourceFolder);
                    informationSet.Add(destinationFolder);

                    informationSet.Validate();

                    using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                    {
                        informationSet.Lock();

                        InformationSet parentInformationSet = new InformationSet();
                        // The current parent is read after the lock. It is added only to its own
                        // set at first, because it is locked only when a real move happens.
                        Components.FolderObjects.Folder parentFolder = sourceFolder.GetParentFolder();
                        parentInformationSet.Add(parentFolder);

                        parentInformationSet.Validate();

                        // If the destination is already the parent, nothing is written. The scope
                        // still completes and the call returns without error.
                        if (destinationFolder.CardId != parentFolder.CardId)
                        {
                            parentInformationSet.Lock();
                            informationSet.Merge(parentInformationSet);

                            PopulatorService popService = new PopulatorService();
                            // FISHFOLDERPATH is filled first for the source, destination and
                            // parent. The favorites check and the path rewrite further down read
                            // the folders' paths.
                            FieldSet isffp = new FieldSet();
                            isffp.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);
                            popService.Fill(informationSet, isffp);

                            CardValue favoritesCardValue;
                            // A folder outside the favorites tree cannot be moved into it. Moves
                            // within favorites, or out of it, are not blocked by this check.
                            if (destinationFolder.IsInFavoritesFolder(out favoritesCardValue) &&
                                    !sourceFolder.IsInFavoritesFolder(out _))
                            {
                                throw new CannotMoveFolderToFavoritesException(favoritesCardValue.Value);
                            }

                            // Owner group, read access and subfolder lists are needed for the
                            // read-access check below and for walking the subtree.
                            FieldSet securityFields = new FieldSet();
                            securityFields.Add(CardTypeElement.CTDOCMAP, "FUSERGROUP", true);
                            securityFields.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
                            securityFields.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);

                            popService.Fill(informationSet, securityFields);

                            // The moved folder's read access must be a subset of the destination's
                            // read access. For example, destination {A,B} and source {A} pass,
                            // source {C} throws, and an empty destination list accepts any source.
                            if (!NoConflictingReadAccessWithParentFolder(destinationFolder.ReadAccess.Value,
                                    sourceFolder.ReadAccess.Value))
                            {
                                throw new SecurityRuleViolatedInParentFolderException();
                            }

                            // The destination must not already contain a subfolder with the same
                            // name, compared case-insensitively. The source's own card id is
                            // excluded.
                            ValidateDuplicateFolder(destinationFolder, sourceFolder.Name, sourceFolder.CardId);

                            FieldSet isf = new FieldSet();
                            isf.Add(CardTypeElement.CTDOCMAP, "FUSERGROUP", true);
                            isf.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
                            isf.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);

                            // The subtree under the source is walked breadth-first, one level per
                            // pass of the while loop. All descendants are collected into one set
                            // for locking and flushing.
                            InformationSet subFolderFoldersIS = new InformationSet();
                            List<Components.FolderObjects.Folder> subFoldersIS = sourceFolder.GetSubFolders();
                            if (subFoldersIS.Count > 0)
                            {
                                while (subFoldersIS.Count > 0)
                                {
                                    InformationSet nextLevelSubFoldersInformationSet = new InformationSet();
                                    List<Components.FolderObjects.Folder> nextLevelSubFoldersIS = new List<Components.FolderObjects.Folder>();
                                    foreach (Components.FolderObjects.Folder subFolder in subFoldersIS)
                                    {
                                        // If the destination turns up anywhere in the source's
                                        // subtree, the move would put a folder inside its own
                                        // descendant, so it is rejected.
                                        if (subFolder.CardId == destinationFolder.CardId)
                                        {
                                            throw new CannotMoveToItsChildrenException();
                                        }

                                        nextLevelSubFoldersInformationSet.Add(subFolder);
                                    }

                                    // Security fields and FFOLDERS are filled for the whole level
                                    // at once, before the per-folder checks and before
                                    // GetSubFolders reads the next level.
                                    popService.Fill(nextLevelSubFoldersInformationSet, isf);

                                    foreach (Components.FolderObjects.Folder subFolder in subFoldersIS)
                                    {
                                        // Even under OverrideSecurity, the caller must be able to
                                        // read and write every descendant. The first folder that
                                        // fails throws, naming the source and the failing
                                        // subfolder.
                                        if (!Authorization.Current.HasReadAccess(subFolder.ReadAccess))
                                        {
                                            throw new MissingReadAccessOnSourceFolderException(
                                                IshConverter.ToString(sourceFolder.CardId), IshConverter.ToString(subFolder.CardId));
                                        }
                                        if (!Authorization.Current.HasWriteAccessOn(subFolder.Owner))
                                        {
                                            throw new MissingWriteAccessOnSourceFolderException(
                                                IshConverter.ToString(sourceFolder.CardId), IshConverter.ToString(subFolder.CardId));
                                        }

                                        // The children found here become the next level. The loop
                                        // ends when a level has no children.
                                        foreach (Components.FolderObjects.Folder nextLevelSubFolderIS in subFolder
                                                     .GetSubFolders())
                                        {
                                            nextLevelSubFoldersIS.Add(nextLevelSubFolderIS);
                                        }
                                    }

                                    // Each level's set is merged into one collected set, which is
                                    // locked once after the walk and joined to the main set for
                                    // the flush.
                                    subFolderFoldersIS.Merge(nextLevelSubFoldersInformationSet);
                                    subFoldersIS = nextLevelSubFoldersIS;
                                }

                                subFolderFoldersIS.Lock();
                                informationSet.Merge(subFolderFoldersIS);
                            }

                            // MODIFIED-ON and FNAME are loaded on every folder in the merged set,
                            // including descendants, before the paths are rewritten.
                            FieldSet MODIFIEDON = new FieldSet();
                            MODIFIEDON.Add(CardTypeElement.CTDOCMAP, "FNAME", true);
                            MODIFIEDON.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);
                            MODIFIEDON.Add(CardTypeElement.CTDOCMAP, "MODIFIED-ON", true);

                            popService.Fill(informationSet, MODIFIEDON);

                            // The new path is written for the source and, recursively, for each of
                            // its descendants, starting from the destination's path.
                            RecursiveSetFolderPath(destinationFolder, sourceFolder);

                            // The subfolder link is removed from the old parent and added to the
                            // destination in memory. The single flush below writes both sides
                            // together with the new paths.
                            parentFolder.RemoveSubFolder(sourceFolder);
                            destinationFolder.AddSubFolder(sourceFolder);

                            DepositorService depositorService = new DepositorService();
                            depositorService.Flush(informationSet);
                        }

                        scope.Complete();
                    }
                }
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        ///     Delete the specified non empty folder.
        /// </summary>
        public void Delete(long folderRef)
        {
            // Non-recursive delete: the folder must have no subfolders and no contents, or
            // FolderNotEmptyException is thrown.
            LogService.MethodEnter(createTimer: false);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());

                // The folder is loaded and checked with the caller's rights. Base folders are then
                // rejected before any transaction starts.
                Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var securityInformationSet);
                IValidationContext context = CreateValidationContext(folder, true);
                alwaysDenyValidator.Validate(context);
                if (folder.IsBaseFolder)
                {
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException(
                        "Deleting a base folder is not supported.");
                }

                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    securityInformationSet.Lock();

                    // The parent is locked with the folder, although this method writes no parent
                    // fields itself.
                    InformationSet parentInformationSet = new InformationSet();
                    Components.FolderObjects.Folder parentFolder = folder.GetParentFolder();
                    parentInformationSet.Add(parentFolder);

                    parentInformationSet.Validate();

                    parentInformationSet.Lock();

                    // This is to trigger the modification on the folder. 
                    // This will trigger Solr notification for re-indexing. 
                    FieldSet isff = new FieldSet();
                    isff.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);

                    PopulatorService popService = new PopulatorService();
                    popService.Fill(securityInformationSet, isff);

                    // The favorites check runs on the folder after FISHFOLDERPATH has been filled.
                    ValidateFolderInFavoritesFolder(folder);

                    // The emptiness check runs with security overridden, so subfolders or objects
                    // the caller cannot see still count and still block the delete.
                    using (new OverrideSecurity())
                    {
                        Components.FolderObjects.Folder folderWithContent =
                            Components.FolderObjects.Folder.Get(folderRef, out var folderWithContentInformationSet);

                        FieldSet contents = new FieldSet();
                        contents.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTS", true);
                        contents.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);

                        popService.Fill(folderWithContentInformationSet, contents);

                        // IsEmpty(false) is checked on both FFOLDERS and FDOCUMENTS. Either one
                        // not being empty stops the delete with the same exception.
                        if (!folderWithContent.SubFolders.IsEmpty(false))
                        {
                            throw new FolderNotEmptyException();
                        }

                        if (!folderWithContent.FolderContents.IsEmpty(false))
                        {
                            throw new FolderNotEmptyException();
                        }
                    }

                    // Only the folder itself is flagged. The flush of its set performs the delete
                    // inside the transaction.
                    folder.FlagForDeletion();

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(securityInformationSet);
                    scope.Complete();
                }
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit();
            }
        }

        /// <summary>
        ///     Deletes a folder recursively on the server.
        /// </summary>
        /// <param name="folderRef">Folder reference.</param>
        internal void DeleteRecursive(long folderRef)
        {
            // Recursive delete of a folder and all its subfolders. Subfolders may exist, but no
            // folder in the tree may hold documents. The read-only check uses the caller's rights;
            // the rest runs under OverrideSecurity.
            try
            {
                LogService.MethodEnter(createTimer: false);
                RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());

                Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var securityInformationSet);
                IValidationContext context = CreateValidationContext(folder, true);
                alwaysDenyValidator.Validate(context);

                using (new OverrideSecurity())
                {
                    Components.FolderObjects.Folder rootFolder =
                        Components.FolderObjects.Folder.Get(folderRef, out var rootFolderInformationSet);

                    using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                    {
                        // The root is locked first. The set is locked again after the walk so that
                        // the subfolders merged into it are locked as well.
                        rootFolderInformationSet.Lock();

                        // Get all subFolders and store in list.
                        List<Components.FolderObjects.Folder> foldersToBeDeletedUnion = new List<Components.FolderObjects.Folder>()
                            { rootFolder };
                        // After this call, rootFolderInformationSet holds the root and every
                        // descendant, with FFOLDERS filled on each level.
                        RetrieveSubFoldersRecursive(foldersToBeDeletedUnion, rootFolderInformationSet);

                        rootFolderInformationSet.Lock();

                        List<Components.FolderObjects.Folder> foldersWithFDocument =
                            new List<Components.FolderObjects.Folder>();

                        // Each folder in the tree is checked. One read-only folder aborts the
                        // whole delete, so nothing in the tree is flagged.
                        foreach (Components.FolderObjects.Folder folderWithContent in rootFolderInformationSet)
                        {
                            if (folderWithContent.ReadOnly())
                            {
                                // In that case the subfolder is not locked
                                throw new FolderNotEmptyException();
                            }

                            string contentTypeElement = folderWithContent.FolderContentType.Value.Element;
                            // Can exclude empty, reference and metadataquery folders because they cannot have contents
                            if (contentTypeElement == "VDOCTYPENONE" ||
                                contentTypeElement == "VDOCTYPEQUERY" ||
                                contentTypeElement == "VDOCTYPEREFERENCE") continue;
                            
                            foldersWithFDocument.Add(folderWithContent);
                        }

                        // FDOCUMENTS is filled once for the whole set, but only folders whose
                        // content type can hold documents are checked for contents.
                        if (foldersWithFDocument.Count > 0)
                        {
                            FieldSet fDocumentsOnly = new FieldSet();
                            fDocumentsOnly.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTS", true);

                            PopulatorService popService = new PopulatorService();
                            popService.Fill(rootFolderInformationSet, fDocumentsOnly);
                            foreach (Components.FolderObjects.Folder folderWithContent in foldersWithFDocument)
                            {
                                if (!folderWithContent.FolderContents.IsEmpty(false))
                                {
                                    throw new FolderNotEmptyException();
                                }
                            }
                        }

                        // Every folder collected in the set, root and descendants, is flagged and
                        // written in one flush, so the tree is deleted as a unit or not at all.
                        foreach (Components.FolderObjects.Folder folderToBeDeleted in rootFolderInformationSet)
                        {
                            folderToBeDeleted.FlagForDeletion();
                        }

                        DepositorService depositorService = new DepositorService();
                        depositorService.Flush(rootFolderInformationSet);
                        scope.Complete();
                    }
                }
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        ///     Returns the specified folder.
        /// </summary>
        public IshObjects GetContents(long folderRef)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                // Components and publications are collected in separate information sets and
                // appended to the same result: components first, then publications.
                IshObjects ishObjects = new IshObjects();
                ComponentInformationSet componentInformationSet = new ComponentInformationSet();
                PublicationInformationSet publicationInformationSet = new PublicationInformationSet();

                Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var contentInformationSet);

                // All content fields are filled up front whatever the folder type, so each branch
                // of the switch finds its source already loaded.
                FieldSet contentsFieldSet = new FieldSet();
                contentsFieldSet.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTTYPE", true);
                contentsFieldSet.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTS", true);
                contentsFieldSet.Add(CardTypeElement.CTDOCMAP, "FISHDOCUMENTREFERENCES", true);
                contentsFieldSet.Add(CardTypeElement.CTDOCMAP, "FISHQUERY", true);

                PopulatorService popService = new PopulatorService();
                popService.Fill(contentInformationSet, contentsFieldSet);

                switch (folder.ContentType)
                {
                    // Reference folders return the objects linked through FISHDOCUMENTREFERENCES.
                    case FolderContentType.DocumentReferences:
                        InformationSetFactory.GenerateInformationSets(folder.FolderContentReferences,
                            ref componentInformationSet, ref publicationInformationSet);
                        break;

                    // Query folders store their query as a string. It is parsed back into an
                    // IshFolderQuery and run on each call, so the contents reflect the repository
                    // at call time.
                    case FolderContentType.Query:
                        IshFolderQuery ishFolderQuery = new IshFolderQuery(folder.FolderContentQuery.ToString());
                        InformationSetFactory.GenerateInformationSets(ExecuteQueryFolder(ishFolderQuery),
                            ref componentInformationSet, ref publicationInformationSet);
                        break;

                    // Content folders return the objects held in FDOCUMENTS.
                    case FolderContentType.Modules:
                    case FolderContentType.Publications:
                    case FolderContentType.Libraries:
                    case FolderContentType.Illustrations:
                    case FolderContentType.MasterDocuments:
                    case FolderContentType.Templates:
                        InformationSetFactory.GenerateInformationSets(folder.FolderContents,
                            ref componentInformationSet,
                            ref publicationInformationSet);
                        break;

                    // An empty folder yields an empty IshObjects. The two empty sets are still
                    // validated and converted below.
                    case FolderContentType.None:
                        break;

                    default:
                        throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown FolderContentType");
                }

                // Each set is validated before conversion. The factory appends to the same
                // ishObjects through the ref parameter.
                componentInformationSet.Validate();
                IshObjectFactory.GenerateIshObjects(componentInformationSet, ref ishObjects);

                publicationInformationSet.Validate();
                IshObjectFactory.GenerateIshObjects(publicationInformationSet, ref ishObjects);

                return ishObjects;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Resolves a folder path below a base folder without throwing for a missing folder. It
        /// returns false with folderRef 0 when a segment is not found or the lookup raises a
        /// DalvoviaException.
        /// </summary>
        public bool Exists(BaseFolder baseFolder, List<string> folderPath, out long folderRef)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                return GetFolderId(baseFolder, folderPath, throwException: false, out folderRef);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public IIshFolder GetMetadata(BaseFolder baseFolder, List<string> folderPath,
            IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);

                // throwException is true, so a missing path segment surfaces as
                // InvalidObjectException instead of a false return.
                GetFolderId(baseFolder, folderPath, throwException: true, out long folderCardRef);

                return GetMetadata(folderCardRef, ishFields);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public IIshFolder GetMetadata(BaseFolder baseFolder, IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);

                // The base folder's card id is resolved first, then the card-id overload loads the
                // requested fields.
                long baseFolderCardId = GetBaseFolder(baseFolder).CardId;

                return GetMetadata(baseFolderCardId, ishFields);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public IIshFolder GetMetadata(long folderRef, IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);

                // Folder.Get returns the folder together with its information set. The requested
                // fields are filled on that set before wrapping.
                Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var folderInformationSet);

                // Requested fields that are not linked to the folder type make the factory throw,
                // because throwOnUnlinkedField is true.
                FieldSet folderFieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHFolder, throwOnUnlinkedField: true);
                PopulatorService populator = new PopulatorService();
                populator.Fill(folderInformationSet, folderFieldSet);

                return new IshFolder(folder);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public IIshFolder GetMetadata(List<string> folderPath, IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                // A null or empty path cannot name even a base folder, so it is rejected as
                // invalid input.
                if (folderPath == null || folderPath.Count == 0)
                {
                    throw new InvalidInputParametersException(nameof(folderPath),
                        "Invalid parameter folderPath, the parameter can not be empty.");
                }

                // The first element must be the display name of a base folder. ConvertToBaseFolder
                // compares it exactly with the data, system, editor template and favorites folder
                // names.
                string baseFolder = folderPath.First();
                BaseFolder currBaseFolder = ConvertToBaseFolder(baseFolder);

                // A one-element path returns the base folder itself. Longer paths resolve the rest
                // below it; for example, a path of a base folder name followed by "A" and "B"
                // looks up A under that base folder, then B under A.
                return folderPath.Count == 1
                    ? GetMetadata(currBaseFolder, ishFields)
                    : GetMetadata(currBaseFolder, folderPath.Skip(1).ToList(), ishFields);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Loads many folders in one information set and one fill. Base-folder information and
        /// available actions are added only on request.
        /// </summary>
        public IshFolders RetrieveMetadata(UniqueLongList folderRefs, IshRequestedFields ishFieldsRequestedMetadata,
            bool includeActions = false, bool includeBaseFolder = false, IIshFolder ishParentFolder = null)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);

                // Each reference is added to one set, so the populator fills all folders in a
                // single call.
                FolderInformationSet folderInformationSet = new FolderInformationSet();
                foreach (long folderRef in folderRefs)
                {
                    folderInformationSet.Add(folderRef);
                }

                FieldSet fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHFolder, throwOnUnlinkedField: true);
                PopulatorService populator = new PopulatorService();
                populator.Fill(folderInformationSet, fieldSet);

                // FillBaseFolders runs after the field fill and only when includeBaseFolder is
                // true.
                if (includeBaseFolder)
                {
                    folderInformationSet.FillBaseFolders();
                }

                IshFolders ishFolders = IshFoldersFactory.Generate(folderInformationSet);
                // Actions are computed after the IshFolders are generated. They depend on whether
                // a parent folder was passed, which SetAvailableActions handles.
                if (includeActions)
                {
                    SetAvailableActions(ishFolders, ishParentFolder);
                }

                return ishFolders;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public IIshFolder GetSubFolders(BaseFolder baseFolder, IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);

                // Same as the card-id overload, starting at the resolved base folder.
                long folderCardRef = GetBaseFolder(baseFolder).CardId;

                return GetSubFolders(folderCardRef, ishFields);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public IIshFolder GetSubFolders(long folderRef, IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);

                FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHFolder, throwOnUnlinkedField: true);

                PopulatorService popService = new PopulatorService();

                Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var folderInformationSet);
                folderInformationSet.Add(folder);

                // FFOLDERS must be filled before GetSubFolders can list the children.
                FieldSet FFOLDERS = new FieldSet();
                FFOLDERS.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);
                popService.Fill(folderInformationSet, FFOLDERS);

                // The children are added to the folder's own set, so the next fill loads the
                // requested fields on the folder and all direct subfolders in one call.
                foreach (Components.FolderObjects.Folder subFolder in folder.GetSubFolders())
                {
                    folderInformationSet.Add(subFolder);
                }

                popService.Fill(folderInformationSet, fieldSet);

                return new IshFolder(folder);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public void FolderLocation(long folderRef, out BaseFolder baseFolder, out List<string> folderPath,
            out List<long> folderRefs, bool includeBaseInPaths = false)
        {
            try
            {
                // The out lists start empty, so they are assigned even if GetFolderLocation throws
                // for an invalid reference.
                LogService.MethodEnter(createTimer: false);
                folderPath = new List<string>();
                folderRefs = new List<long>();

                // GetFolderLocation is throwing exception for invalid folderRef.
                List<IIshFolder> ishFolders = GetFolderLocation(folderRef, new IshRequestedFields());
                // GetFolderLocation returns the chain root-first, so element 0 is the base folder.
                baseFolder = ishFolders[0].BaseFolder;

                if (includeBaseInPaths)
                {
                    folderPath.Add(ishFolders[0].Name);
                    folderRefs.Add(ishFolders[0].FolderCardId);
                }

                for (int i = 1; i < ishFolders.Count; i++)
                {
                    IIshFolder ishFolder = ishFolders[i];
                    folderPath.Add(ishFolder.Name);
                    folderRefs.Add(ishFolder.FolderCardId);
                }

                // Example: a chain [Base, A, B] with includeBaseInPaths false gives count 2 and
                // startIndex 1, so the arrays hold the titles and ids of A and B. With true, they
                // hold all three. For a base folder alone with false, count is 0 and both lists
                // end up empty.
                int count = includeBaseInPaths ? ishFolders.Count : ishFolders.Count - 1;
                int startIndex = includeBaseInPaths ? 0 : 1;
                string[] folderName = new string[count];
                long[] folderCardId = new long[count];

                // The arrays are filled with ObjectTitle and card id from startIndex on, shifted
                // so that index 0 is the first folder kept.
                for (int i = startIndex; i < ishFolders.Count; i++)
                {
                    folderCardId[i - startIndex] = ishFolders[i].FolderCardId;
                    folderName[i - startIndex] = ishFolders[i].ObjectTitle;
                }

                // The returned lists are built from the arrays above.
                folderPath = new List<string>(folderName);
                folderRefs = new List<long>(folderCardId);
                return;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public IList<IIshFolder> GetLocation(long folderRef, IshRequestedFields ishFields)
        {
            return GetFolderLocation(folderRef, ishFields);
        }

        /// <summary>
        /// Builds the chain of folders from the base folder down to the requested folder, each
        /// wrapped as an IshFolder with the requested fields plus FISHFOLDERPATH.
        /// </summary>
        private List<IIshFolder> GetFolderLocation(long folderRef, IshRequestedFields ishFields)
        {
            FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHFolder, throwOnUnlinkedField: true);
            // FISHFOLDERPATH is always added, because ExpandUp needs it to find the ancestors,
            // whatever fields the caller requested.
            fieldSet.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);

            FolderInformationSet folderInformationSet = new FolderInformationSet();

            Components.FolderObjects.Folder folder = folderInformationSet.Add(folderRef);

            // The requested folder is the first entry. Ancestors are inserted in front of it
            // below.
            List<IIshFolder> listFolders = new List<IIshFolder>() { new IshFolder(folder) };

            PopulatorService popService = new PopulatorService();
            popService.Fill(folderInformationSet, fieldSet);

            // A base folder other than EditorTemplate is its own location, so the one-element list
            // is returned.
            if (folder.IsBaseFolder && (folder.BaseFolder != BaseFolder.EditorTemplate))
            {
                return listFolders;
            }

            if (!folderInformationSet.IsValid(folder))
            {
                throw new InvalidObjectException("folder", string.Empty, "FolderRef",
                    IshConverter.ToString(folderRef));
            }

            // ExpandUp adds the ancestors to the same information set; the set is validated once
            // afterwards.
            folder.ExpandUp(folderInformationSet);

            folderInformationSet.Validate();

            Components.FolderObjects.Folder cf = folder;

            // Walking the Parent links and inserting at index 0 puts the list in root-first order.
            // For C under B under base A, the list goes from [C] to [B, C] to [A, B, C].
            while (cf.Parent != null)
            {
                cf = cf.Parent;
                listFolders.Insert(0, new IshFolder(cf));
            }
            // The top of the chain must be a base folder; otherwise the location is incomplete and
            // an InvalidOperationException is thrown.
            if (!listFolders[0].IsBaseFolder)
            {
                throw new System.InvalidOperationException($"listFolders[0] with CardId[{listFolders[0].FolderCardId}] does not contain a baseFolder");
            }

            return listFolders;
        }
        /// <summary>
        ///     Gets the location of the specified folders.
        /// </summary>
        /// <param name="folderRefs">Folder for which location is requested.</param>
        /// <param name="ishFields">Requested fields for the specified folder.</param>
        /// <returns>The location of the specified folders.</returns>
        public IshFolders GetLocations(UniqueLongList folderRefs, IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                // As in GetFolderLocation, FISHFOLDERPATH is always loaded so ExpandUp can find
                // each folder's ancestors.
                FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHFolder, throwOnUnlinkedField: true);
                fieldSet.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);

                FolderInformationSet folderInformationSet = new FolderInformationSet();
                List<Components.FolderObjects.Folder> folderList = new List<Components.FolderObjects.Folder>();

                foreach (long folderRef in folderRefs)
                {
                    folderInformationSet.Add(folderRef);

                    Components.FolderObjects.Folder folder = folderInformationSet.Add(folderRef);
                    folderList.Add(folder);
                }

                PopulatorService popService = new PopulatorService();
                popService.Fill(folderInformationSet, fieldSet);
                // Every folder is expanded into the same information set, which is validated once
                // after all expansions.
                foreach (Components.FolderObjects.Folder folder in folderList)
                {
                    folder.ExpandUp(folderInformationSet);
                }

                folderInformationSet.Validate();

                // The result is built from the folder list, so it follows the order of folderRefs.
                return IshFoldersFactory.Generate(folderList);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc />
        public void AddShortCut(long toFolderRef, string logicalId)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();


            try
            {
                // The target folder must pass the read-only rule and must be a reference folder;
                // otherwise InvalidFolderTypeException is thrown.
                GetInformationSet(toFolderRef, out var folder, out var informationSet);

                CardTypes cardTypes = null;
                // A card-type list starting as null makes GetLogicalCard look up the document and
                // publication card types for this single call.
                GetLogicalCard(logicalId, ref cardTypes, out var objectInformationSet, out var logicalCard);
                AddOrRemoveShortcut(folder, logicalCard, informationSet, objectInformationSet, true);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public LogObject AddShortCuts(long folderRef, List<string> logicalIds)
        {
            LogObject logObject = new LogObject();
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                // The folder is checked once for the whole batch. Any failure here throws, and no
                // id is processed.
                GetInformationSet(folderRef, out var folder, out var informationSet);

                // Shared across the loop through the ref parameter, so the card types are looked
                // up on the first id and reused for the rest.
                CardTypes cardTypes = null;

                // Each id is added in its own RequiresNew transaction, so ids that succeed stay
                // added even when later ids fail.
                foreach (string logicalId in logicalIds)
                {
                    LogicalCard logicalCard = null;
                    try
                    {
                        GetLogicalCard(logicalId, ref cardTypes, out var objectInformationSet, out logicalCard);
                        AddOrRemoveShortcut(folder, logicalCard, informationSet, objectInformationSet, true);
                    }
                    catch (DalvoviaException e)
                    {
                        // Add found LogicalCard to RelatedInfo to make it possible
                        // to find LogicalCardId in log.
                        if (logicalCard != null)
                        {
                            e.RelatedInfo.Add(new RelatedInfoLogical(logicalId,
                                logicalCard.IshType.ToStringFast()));
                        }

                        // A DalvoviaException for one id is recorded as an error entry and the
                        // loop goes on. Other exception types leave the loop and are rethrown by
                        // the outer catch.
                        logObject.Add(new LogEntry(LogType.error, e));
                    }
                }

                return logObject;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void RemoveShortCut(long toFolderRef, string logicalId)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                // Same checks as AddShortCut; AddOrRemoveShortcut is called with add set to false.
                GetInformationSet(toFolderRef, out var folder, out var informationSet);

                CardTypes cardTypes = null;
                GetLogicalCard(logicalId, ref cardTypes, out var objectInformationSet, out var logicalCard);
                AddOrRemoveShortcut(folder, logicalCard, informationSet, objectInformationSet, false);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public LogObject RemoveShortCuts(long folderRef, List<string> logicalIds)
        {
            LogObject logObject = new LogObject();
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                // Batch removal mirrors AddShortCuts: one folder check, shared card types, one
                // transaction per id and per-id error entries.
                GetInformationSet(folderRef, out var folder, out var informationSet);

                CardTypes cardTypes = null;
                foreach (string logicalId in logicalIds)
                {
                    LogicalCard logicalCard = null;
                    try
                    {
                        GetLogicalCard(logicalId, ref cardTypes, out var objectInformationSet, out logicalCard);
                        AddOrRemoveShortcut(folder, logicalCard, informationSet, objectInformationSet, false);
                    }
                    catch (DalvoviaException e)
                    {
                        // Add found LogicalCard to RelatedInfo to make it possible
                        // to find LogicalCardId in log.
                        if (logicalCard != null)
                        {
                            e.RelatedInfo.Add(new RelatedInfoLogical(logicalId,
                                logicalCard.IshType.ToStringFast()));
                        }

                        logObject.Add(new LogEntry(LogType.error, e));
                    }
                }

                return logObject;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public LogObject MoveObjects(long toFolderRef, List<string> logicalIds, long fromFolderRef)
        {
            LogObject logObject = new LogObject();
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                // The target folder is checked once under the caller's rights before any object is
                // moved.
                RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());
                Components.FolderObjects.Folder toFolder = Components.FolderObjects.Folder.Get(toFolderRef, out var toFolderInformationSet);
                IValidationContext toFolderContext = CreateValidationContext(toFolder, true);
                alwaysDenyValidator.Validate(toFolderContext);

                Components.FolderObjects.Folder fromFolder = null;
                // A positive fromFolderRef names the folder the objects are expected to be in;
                // that folder must also pass the read-only rule. Zero or less skips this, and each
                // object's current folder is used as found.
                if (fromFolderRef > 0)
                {
                    Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(fromFolderRef, out var fromInformationSet);
                    IValidationContext fromContext = CreateValidationContext(folder, true);
                    alwaysDenyValidator.Validate(fromContext);
                    fromFolder = folder;
                }

                // Each object is moved in its own RequiresNew transaction inside MoveObject, so
                // earlier moves stay committed when a later one fails.
                foreach (string logicalId in logicalIds)
                {
                    try
                    {
                        MoveObject(logicalId, toFolderInformationSet, toFolder, fromFolder);
                    }
                    catch (DalvoviaException e)
                    {
                        // Only DalvoviaException is turned into an error entry. Any other
                        // exception ends the batch through the outer catch.
                        logObject.Add(new LogEntry(LogType.error, e));
                    }
                }

                return logObject;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void MoveObject(long toFolderRef, string logicalId)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());
                Components.FolderObjects.Folder toFolder = Components.FolderObjects.Folder.Get(toFolderRef, out var toFolderInformationSet);
                IValidationContext toFolderContext = CreateValidationContext(toFolder, true);
                alwaysDenyValidator.Validate(toFolderContext);

                // No expected source folder is passed, so the object moves from whatever folder
                // currently holds it.
                MoveObject(logicalId, toFolderInformationSet, toFolder);
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }


        #region validation metadata methods

        /// <summary>
        ///     Gets IshTypeDefinition (fields) as derived from the validation rules for a given ishType
        /// </summary>
        /// <param name="ishType">ishTypeto retrieve fields for</param>
        /// <param name="metadataBindings">MetadataBindings settings</param>
        /// <param name="enableSmartTagging">signal of whether to use source references to enable smart tagging experience</param>
        /// <returns>structure containing all fields, action and values</returns>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings,
            bool enableSmartTagging)
        {
            TimerToken timerToken = LogService.MethodEnter(nameof(ishType), ishType.ToStringFast(), createTimer: true);
            IshTypeDefinition ishTypeDefinition = new IshTypeDefinition(ishType);
            try
            {
                // The three private fields are left out of the type definition entirely by the
                // continue below.
                List<string> privateSystemFields = GetPrivateSystemFields();
                // In read mode the list holds only the private fields; create and update modes add
                // the system fields such as FNAME, READ-ACCESS and MODIFIED-ON.
                List<string> systemReadOnlyFields = InitializeSystemFields(crudMode.Read);
                List<string> systemInDataFields = InitializeSystemFields(crudMode.Create);
                List<string> systemOutDataFields = InitializeSystemFields(crudMode.Update);

                // Minimal field definitions decide which fields are marked descriptive.
                FieldDefinitions minimalFieldDefinitions = GetMinimalFieldDefinitions(CardTypeElement.CTDOCMAP);
                foreach (Configuration.Interfaces.IFieldDefinition fieldDefinition in GetFieldDefinitions(CardTypeElement.CTDOCMAP))
                {
                    if (privateSystemFields.Contains(fieldDefinition.Element))
                        continue;

                    // Each flag is true when the field is absent from that mode's list. Because
                    // private fields are skipped, every remaining field gets allowOnRead true.
                    // FNAME, for example, ends up readable but with allowOnCreate and
                    // allowOnUpdate false.
                    bool isReadOnly = !systemReadOnlyFields.Contains(fieldDefinition.Element);
                    bool isInDataOnly = !systemInDataFields.Contains(fieldDefinition.Element);
                    bool isOutDataOnly = !systemOutDataFields.Contains(fieldDefinition.Element);
                    bool isMinimalMetadata = minimalFieldDefinitions.Exists(fieldDefinition.Element);
                    MetadataBindingProperties metadataBindingProperties =
                        MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);
                    // The two security fields are the only ones flagged isBasic; the other fields
                    // use the constructor's default for that argument.
                    if (fieldDefinition.Element == "READ-ACCESS" || fieldDefinition.Element == "FUSERGROUP")
                    {
                        //AIBU will allow null security values to be sent; but server doesn't accept these
                        ishTypeDefinition.Add(new IshFieldDefinition(
                            fieldDefinition: fieldDefinition,
                            level: ISHLevel.None,
                            allowOnRead: isReadOnly,
                            allowOnCreate: isInDataOnly,
                            allowOnUpdate: isOutDataOnly,
                            allowOnSearch: false,
                            isDescriptive: isMinimalMetadata,
                            isBasic: true,
                            allowOnSmartTagging: false,
                            metadataBindingSourceRef: metadataBindingProperties.SourceRef));
                    }
                    else
                    {
                        ishTypeDefinition.Add(new IshFieldDefinition(
                            fieldDefinition: fieldDefinition,
                            level: ISHLevel.None,
                            allowOnRead: isReadOnly,
                            allowOnCreate: isInDataOnly,
                            allowOnUpdate: isOutDataOnly,
                            allowOnSearch: false,
                            isDescriptive: isMinimalMetadata,
                            allowOnSmartTagging: false,
                            metadataBindingSourceRef: metadataBindingProperties.SourceRef));
                    }
                }
                return ishTypeDefinition;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Relation fields FFOLDERS, FDOCUMENTS and FISHDOCUMENTREFERENCES. They are hidden from
        /// the type definition and included in every system-field list.
        /// </summary>
        private List<string> GetPrivateSystemFields()
        {
            return new List<string>
            {
                "FFOLDERS",
                "FDOCUMENTS",
                "FISHDOCUMENTREFERENCES"
            };
        }

        /// <summary>
        /// Builds the system-field list for a CRUD mode. Read mode returns only the private fields;
        /// create, update and any other mode also include the folder's system fields.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            List<string> result = new List<string>();

            if (crudMode != crudMode.Read)
            {
                result.Add("FNAME");
                result.Add("FUSERGROUP");
                result.Add("FDOCUMENTTYPE");
                result.Add("FISHQUERY");
                result.Add("FISHFOLDERPATH");
                result.Add("NAME");
                result.Add("CREATED-ON");
                result.Add("MODIFIED-ON");
                result.Add("READ-ACCESS");
                result.Add("FUSERGROUP");
            }

            foreach (string privateSystemField in GetPrivateSystemFields())
            {
                result.Add(privateSystemField);
            }

            return result;
        }

        #endregion

        #region Managing shortcuts

        private void GetLogicalCard(string logicalId, ref CardTypes cardTypes, out InformationSet objectInformationSet,
            out LogicalCard logicalCard)
        {
            // The card types are looked up once and then reused through the ref parameter for
            // every id in a batch. The publication card type is added because shortcuts may
            // also point to publications.
            if (cardTypes == null || cardTypes.Count == 0L)
            {
                cardTypes = DocumentObject.GetCardTypes(false);
                cardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTPUBLICATION));
            }

            // An id that cannot be resolved to a logical card of these types throws
            // InvalidObjectException, and no transaction is opened.
            if (!LogicalCard.TryGetLogicalCard(logicalId, cardTypes, out objectInformationSet, out logicalCard))
            {
                throw new InvalidObjectException("logical object", logicalId, "ce", logicalId);
            }
        }


        /// <summary>
        ///     Adds or removes the shortcut from the folder.
        /// </summary>
        /// <param name="folder">Folder.</param>
        /// <param name="logicalCard">LogicalCard to be added or removed.</param>
        /// <param name="folderInformationSet">InformationSet of the folder.</param>
        /// <param name="objectInformationSet">The information set from which the logicalCard was taken.</param>
        /// <param name="add">
        ///     <para>False: remove shortcut</para>
        ///     <para>True: add shortcut</para>
        /// </param>
        private void AddOrRemoveShortcut(Components.FolderObjects.Folder folder, LogicalCard logicalCard,
            FolderInformationSet folderInformationSet, InformationSet objectInformationSet, bool add)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);

            try
            {
                // RequiresNew runs each shortcut change in its own transaction, separate from any
                // ambient one. A batch therefore commits id by id.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.RequiresNew))
                {
                    // The object's set and the folder's set are both locked before the folder's
                    // references are read.
                    objectInformationSet.Lock();
                    folderInformationSet.Lock();

                    FieldSet isfdref = new FieldSet();
                    isfdref.Add(CardTypeElement.CTDOCMAP, "FISHDOCUMENTREFERENCES", true);
                    isfdref.Add(CardTypeElement.CTDOCMAP, "MODIFIED-ON", true);

                    PopulatorService popService = new PopulatorService();
                    popService.Fill(folderInformationSet, isfdref);

                    // The current references are read once, before any write. If the field is not
                    // a MultiCardFieldValue, as gives null: an add then proceeds and a remove does
                    // nothing.
                    MultiCardFieldValue fishdocumentreferences =
                        folder.FieldValues["FISHDOCUMENTREFERENCES"] as MultiCardFieldValue;

                    DepositorService depositorService = new DepositorService();
                    Configuration.Interfaces.IFieldDefinition documentReferencesField =
                        ProjectConfiguration.Current.GetFieldDefinition("FISHDOCUMENTREFERENCES");

                    // MODIFIED-ON is set and flushed before the reference change. The folder's
                    // modification is therefore stored even when the add or remove itself turns
                    // out to be a no-op.
                    folder.SetFieldValue(FieldValueFactory.CreateFieldValue("MODIFIED-ON", BlockTimeStampHelper.Get(),
                        folder));

                    depositorService.Flush(folderInformationSet);

                    if (add)
                    {
                        // The reference is appended only when the object's card id is not already
                        // present, so adding the same object twice leaves one reference.
                        if (fishdocumentreferences == null ||
                            !fishdocumentreferences.Value.ContainsKey(logicalCard.CardId))
                        {
                            CardValue addValue = new CardValue(logicalCard.CardId, logicalCard.Element,
                                logicalCard.Element, logicalCard.Element,
                                logicalCard.CardType.Id);
                            // AppendValue changes the one field on the one folder id instead of
                            // rewriting the whole FISHDOCUMENTREFERENCES value.
                            depositorService.AppendValue(folderInformationSet, new UniqueLongList(folder.CardId),
                                documentReferencesField, addValue);
                        }
                    }
                    else
                    {
                        // Removal happens only when the reference is present; removing an object
                        // that is not referenced changes nothing but MODIFIED-ON.
                        if (fishdocumentreferences != null &&
                            fishdocumentreferences.Value.ContainsKey(logicalCard.CardId))
                        {
                            CardValue removeValue = new CardValue(logicalCard.CardId, logicalCard.Element,
                                logicalCard.Element, logicalCard.Element,
                                logicalCard.CardType.Id);
                            depositorService.RemoveValue(folderInformationSet, new UniqueLongList(folder.CardId),
                                documentReferencesField, removeValue);
                        }
                    }

                    scope.Complete();
                }
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        ///     Validates if the user has write access to the folder.
        /// </summary>
        /// <param name="parentFolderRef"></param>
        private void ValidateParentFolder(long parentFolderRef)
        {
            // Checks the parent under the caller's rights. FUSERGROUP is filled first, so the
            // owner group is loaded when the read-only rule runs.
            RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());
            Components.FolderObjects.Folder parentFolder = Components.FolderObjects.Folder.Get(parentFolderRef, out var parentInformationSet);
            IValidationContext parentFolderContext = CreateValidationContext(parentFolder, true);
            FieldSet fuh = new FieldSet();
            fuh.Add(CardTypeElement.CTDOCMAP, "FUSERGROUP", true);
            PopulatorService p = new PopulatorService();
            p.Fill(parentInformationSet, fuh);
            alwaysDenyValidator.Validate(parentFolderContext);
        }


        /// <summary>
        ///     Creates a new folder below the folder defined by the parentFolderRef
        /// </summary>
        /// <param name="parentFolderRef">card id of the parent folder.</param>
        /// <param name="folderName">Folder name of the new folder.</param>
        /// <param name="ownedBy">ID of the owner usergroup.</param>
        /// <param name="readAccess">IDs of the usergroups that have read access already.</param>
        /// <param name="folderContentType">Contents type of the folder</param>
        /// <param name="ishFolderQuery">Query information (optional)</param>
        /// <returns>The card id of the created folder.</returns>
        private long CreateFolder(long parentFolderRef, string folderName, LOVValue ownedBy, LOVValues readAccess,
            LOVValue folderContentType, IshFolderQuery ishFolderQuery)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();
            long newFolderRef;

            try
            {
                // A query folder's query is validated before the parent is touched, so an invalid
                // query fails without opening a transaction.
                if (ishFolderQuery != null)
                {
                    LogService.Info(
                        $"in parentFolderRef[{parentFolderRef.ToString()}] folderName[{folderName}] folderContentType[VDOCTYPEQUERY]");
                    ValidateQueryFolder(ishFolderQuery);
                }
                else
                {
                    LogService.Info(
                        $"in parentFolderRef[{parentFolderRef.ToString()}] folderName[{folderName}] folderContentType[{folderContentType.Element}]");
                }

                // The caller must be able to change the parent. The rest of the creation runs
                // under OverrideSecurity.
                ValidateParentFolder(parentFolderRef);
                using (new OverrideSecurity())
                {
                    Components.FolderObjects.Folder parentFolder = Components.FolderObjects.Folder.Get(parentFolderRef, out var parentIS);
                    using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                    {
                        // The parent is locked before its fields are read, so the duplicate and
                        // read-access checks see the state that is written.
                        parentIS.Lock();

                        FieldSet fieldSet = new FieldSet();
                        fieldSet.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTTYPE", true);
                        fieldSet.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
                        fieldSet.Add(CardTypeElement.CTDOCMAP, "MODIFIED-ON", true);
                        fieldSet.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);
                        fieldSet.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);

                        PopulatorService popService = new PopulatorService();
                        popService.Fill(parentIS, fieldSet);

                        // Query folders pass a null content type, so this favorites restriction
                        // applies only to content-type folders.
                        if (folderContentType != null)
                        {
                            if (parentFolder.IsInFavoritesFolder(out CardValue cardValue))
                            {
                                // Inside the favorites tree, only query, reference and empty
                                // folders may be created. Any other content type throws with the
                                // favorites folder's value.
                                switch (folderContentType.Element)
                                {
                                    case "VDOCTYPEQUERY":
                                    case "VDOCTYPEREFERENCE":
                                    case "VDOCTYPENONE":
                                        break;
                                    default:
                                        throw new CannotCreateContentFolderInFavoritesException(folderName,
                                            folderContentType.ToString(), cardValue.Value);
                                }
                            }
                        }

                        // The new folder's read access must be a subset of the parent's. For
                        // example, parent {A,B} accepts {B}; an empty list is rejected when the
                        // parent's list is not empty.
                        if (!NoConflictingReadAccessWithParentFolder(parentFolder.ReadAccess.Value, readAccess))
                        {
                            throw new SecurityRuleViolatedInParentFolderException();
                        }

                        // Card id 0 is passed as the current folder, so the name is compared
                        // against the parent's existing subfolders.
                        ValidateDuplicateFolder(parentFolder, folderName, 0);

                        Components.FolderObjects.Folder newFolder;
                        // The overload used depends on whether a query was given: the query
                        // string, or the content type.
                        if (ishFolderQuery != null)
                        {
                            newFolder = parentFolder.CreateSubFolder(folderName, ownedBy, readAccess,
                                ishFolderQuery.ToString());
                        }
                        else
                        {
                            newFolder = parentFolder.CreateSubFolder(folderName, ownedBy, readAccess,
                                folderContentType);
                        }

                        // The new folder joins the parent's information set, so one flush writes
                        // the folder and the parent together.
                        parentIS.Add(newFolder);

                        DepositorService depositorService = new DepositorService();
                        depositorService.Flush(parentIS);

                        // capture the new folder id for the return value.
                        newFolderRef = newFolder.CardId;
                        // The parent's relation fields are refreshed after the new folder has been
                        // flushed, and the second flush stores that refresh in the same
                        // transaction.
                        parentFolder.UpdateRelationFields();
                        depositorService.Flush(parentIS);
                        scope.Complete();
                    }
                }
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }

            return newFolderRef;
        }

        /// <summary>
        ///     Recursively sets the folder path to children
        /// </summary>
        /// <param name="parentFolder">Source parent folder.</param>
        /// <param name="folder">Folder for which to recursively set new path.</param>
        private void RecursiveSetFolderPath(Components.FolderObjects.Folder parentFolder, Components.FolderObjects.Folder folder)
        {
            // The new path is the parent's path with the parent itself appended. If destination D
            // has path [Root, P], the moved folder gets [Root, P, D] and its child gets [Root, P,
            // D, moved].
            CardValues cardValues = new CardValues(parentFolder.FolderPath.Value)
                { parentFolder.CardValue };

            folder.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHFOLDERPATH",
                cardValues, folder));

            // Subfolders are visited depth-first, each one passing itself as the parent of its
            // children.
            List<Components.FolderObjects.Folder> childFolders = folder.GetSubFolders();
            foreach (Components.FolderObjects.Folder childFolder in childFolders)
                RecursiveSetFolderPath(folder, childFolder);
        }

        /// <summary>
        ///     evaluates the parent folder for the passed folder.
        /// </summary>
        /// <param name="folder">Folder</param>
        /// <param name="informationSet">Information with XML data of the folder</param>
        /// <param name="parentFolder">Parent folder.</param>
        private void AddParentFolder(Components.FolderObjects.Folder folder, FolderInformationSet informationSet,
            ref Components.FolderObjects.Folder parentFolder)
        {
            // Non-base folders always have a parent, which is added to the folder's set so it is
            // locked and filled with it.
            if (!folder.IsBaseFolder)
            {
                parentFolder = folder.GetParentFolder();
                informationSet.Add(parentFolder);

                return;
            }

            // The EditorTemplate base folder also has a parent; other base folders leave
            // parentFolder unchanged, which is null for the callers here.
            if (folder.BaseFolder == BaseFolder.EditorTemplate)
            {
                parentFolder = folder.GetParentFolder();
                informationSet.Add(parentFolder);
            }
        }

        /// <summary>
        ///     Updates the specified folder.
        /// </summary>
        /// <param name="folderRef">Folder reference</param>
        /// <param name="newFolderName">Name of the folder icon.</param>
        /// <param name="readAccess">LovValues representing the read access.</param>
        /// <param name="ishFolderQuery">Only for metadata query containers, the filters.</param>
        private void UpdateFolder(long folderRef, string newFolderName, LOVValues readAccess, IshFolderQuery ishFolderQuery)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockStamp = BlockTimeStampHelper.Set();

            try
            {
                // The whole update runs under the caller's rights. Only the duplicate-name and
                // subfolder read-access checks switch to OverrideSecurity internally.
                RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());

                Components.FolderObjects.Folder updatedFolder = Components.FolderObjects.Folder.Get(folderRef, out var folderInformationSet);
                IValidationContext updatedFolderContext = CreateValidationContext(updatedFolder, true);
                alwaysDenyValidator.Validate(updatedFolderContext);

                Components.FolderObjects.Folder parentFolder = null;
                // The parent is added before the lock, so the parent is locked along with the
                // folder and its read access is loaded for the check below.
                AddParentFolder(updatedFolder, folderInformationSet, ref parentFolder);

                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    folderInformationSet.Lock();

                    FieldSet fieldSet = new FieldSet();
                    // An empty new name means the name is kept: FNAME is neither loaded nor set.
                    if (newFolderName != string.Empty)
                        fieldSet.Add(CardTypeElement.CTDOCMAP, "FNAME", true);
                    fieldSet.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTTYPE", true);
                    fieldSet.Add(CardTypeElement.CTDOCMAP, "FUSERGROUP", true);
                    fieldSet.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
                    fieldSet.Add(CardTypeElement.CTDOCMAP, "FISHFOLDERPATH", true);

                    // FISHQUERY is loaded only when a query is being written.
                    if (ishFolderQuery != null)
                    {
                        fieldSet.Add(CardTypeElement.CTDOCMAP, "FISHQUERY", true);
                    }

                    fieldSet.Add(CardTypeElement.CTDOCMAP, "MODIFIED-ON", true);

                    PopulatorService popService = new PopulatorService();
                    popService.Fill(folderInformationSet, fieldSet);

                    ValidateFolderInFavoritesFolder(updatedFolder);

                    //Folder name is updated 
                    if (newFolderName != string.Empty)
                    {
                        FieldValue folderNameField =
                            FieldValueFactory.CreateFieldValue("FNAME", newFolderName, updatedFolder);
                        updatedFolder.SetFieldValue(folderNameField);

                        // Check for duplicate foldername only if there is parent folder and the foldername got updated. 
                        if (updatedFolder.FolderName.Status == FieldValueStatus.Updated && parentFolder != null)
                        {
                            // The card-id overload reloads the parent's subfolder list under
                            // OverrideSecurity, because FFOLDERS is not filled on this parent
                            // here.
                            ValidateDuplicateFolder(parentFolder.CardId, newFolderName, updatedFolder.CardId);
                        }
                    }

                    // Folder query is updated
                    if (ishFolderQuery != null)
                    {
                        // Only query folders accept a query; any other content type throws
                        // InvalidFieldForTypeException naming that content type.
                        if (updatedFolder.ContentType != FolderContentType.Query)
                        {
                            throw new InvalidFieldForTypeException("FISHQUERY",
                                updatedFolder.FolderContentType.Value.Element);
                        }

                        ValidateQueryFolder(ishFolderQuery);
                        updatedFolder.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHQUERY",
                            ishFolderQuery.ToString(), updatedFolder));
                    }

                    // Folder read access is updated
                    FieldValue newReadAccess =
                        FieldValueFactory.CreateFieldValue("READ-ACCESS", readAccess, updatedFolder);

                    // Read access is always set from the argument, so callers must pass the
                    // current value to keep it. The cascade below runs only when the field reports
                    // Updated status after this call.
                    updatedFolder.SetFieldValue(newReadAccess);

                    if (updatedFolder.FieldValues["READ-ACCESS"].Status == FieldValueStatus.Updated)
                    {
                        if (parentFolder != null)
                        {
                            // As on create, the new read access must stay within the parent's read
                            // access. Base folders without a parent skip this.
                            if (!NoConflictingReadAccessWithParentFolder(parentFolder.ReadAccess.Value, readAccess))
                            {
                                throw new SecurityRuleViolatedInParentFolderException();
                            }
                        }

                        // Each direct subfolder's read access must stay within the new value, or
                        // SecurityRuleViolatedInSubFoldersException is thrown.
                        ValidateReadAccessSubFolders(updatedFolder.CardId, readAccess);

                        FieldSet fieldSetFolderContent = new FieldSet();
                        fieldSetFolderContent.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTS", true);
                        popService.Fill(folderInformationSet, fieldSetFolderContent);
                        MultiCardFieldValue folderContentsField =
                            (MultiCardFieldValue)updatedFolder.FieldValues["FDOCUMENTS"];
                        // When the folder holds objects, the new read access is pushed down to
                        // every logical, version and language card of those objects and to their
                        // annotations.
                        if (!folderContentsField.IsEmpty(false))
                        {
                            // The returned set holds the logical cards plus their version and
                            // language cards, already locked at the logical level.
                            InformationSet folderContentsInformationSet = ExpandLogicalObjects(folderContentsField);

                            FieldSet objectSecurityFields = new FieldSet();
                            objectSecurityFields.Add(folderContentsInformationSet.GetCardTypes(), "READ-ACCESS", true);
                            objectSecurityFields.Add(folderContentsInformationSet.GetCardTypes(), "MODIFIED-ON", true);

                            popService.Fill(folderContentsInformationSet, objectSecurityFields);

                            // The same READ-ACCESS value object is set on every level card.
                            foreach (LevelCard lc in folderContentsInformationSet.LevelCards)
                            {
                                lc.SetFieldValue(newReadAccess);
                            }

                            // Annotations of the contained objects are locked, then given the new
                            // read access and matching user groups.
                            AnnotationInformationSet annotationInformationSet =
                                GetAnnotationInformationSet(folderContentsField);
                            annotationInformationSet.Lock();
                            annotationInformationSet = SetAnnotationsSecurityFieldValues(annotationInformationSet,
                                popService, readAccess);

                            // after changing the work in progress content we want to save it again
                            folderInformationSet.Merge(folderContentsInformationSet);
                            folderInformationSet.Merge(annotationInformationSet);
                        }
                    }

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(folderInformationSet);
                    scope.Complete();
                }
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        ///     Validates if the specified folder already exists in the parent folder.
        /// </summary>
        /// <param name="parentFolderRef">Card id of parent folder.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <param name="currentFolderRef">Card id of the current folder, can be 0 for new folders.</param>
        private void ValidateDuplicateFolder(long parentFolderRef, string folderName, long currentFolderRef)
        {
            // Loads the parent by card id under OverrideSecurity with FFOLDERS filled, then runs
            // the folder-based check, so hidden siblings also count as duplicates.
            using (new OverrideSecurity())
            {
                PopulatorService popService = new PopulatorService();

                // Fetch subfolders
                Components.FolderObjects.Folder parentFolder =
                    Components.FolderObjects.Folder.Get(parentFolderRef, out var folderInformationSet);

                FieldSet FFOLDERS = new FieldSet();
                FFOLDERS.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);
                popService.Fill(folderInformationSet, FFOLDERS);

                ValidateDuplicateFolder(parentFolder, folderName, currentFolderRef);
            }
        }

        /// <summary>
        /// Throws FolderAlreadyExistsException when another subfolder of parentFolder has the same
        /// name, ignoring case. The parent's FFOLDERS must already be filled by the caller.
        /// </summary>
        private void ValidateDuplicateFolder(Components.FolderObjects.Folder parentFolder, string folderName,
            long currentFolderRef)
        {
            PopulatorService popService = new PopulatorService();
            FolderInformationSet informationSet = new FolderInformationSet();
            // No subfolder list, or an empty one, means there is nothing to clash with.
            if (!parentFolder.TryGetSubFolders(out List<Components.FolderObjects.Folder> subFolders))
                return;
            if (subFolders.Count <= 0)
                return;

            // All siblings' names are filled in one populator call before comparing.
            foreach (Components.FolderObjects.Folder subFolder in subFolders)
            {
                informationSet.Add(subFolder);
            }

            FieldSet folderNames = new FieldSet();
            folderNames.Add(CardTypeElement.CTDOCMAP, "FNAME", true);
            popService.Fill(informationSet, folderNames);

            foreach (Components.FolderObjects.Folder subFolder in subFolders)
            {
                // Comparison is ordinal and ignores case, so "Specs" and "SPECS" clash. The folder
                // being renamed or moved is skipped by its card id.
                if (subFolder.CardId != currentFolderRef &&
                    subFolder.FolderName.ToString().Equals(folderName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new FolderAlreadyExistsException();
                }
            }
        }

        /// <summary>
        ///     Replaces all logical cards in the logicalCardList by logical cards and sub cards
        /// </summary>
        /// <param name="logicalCardList">List of logical cards</param>
        /// <returns>
        ///     InformationSet containing the LogicalCards and subsequent security TypeCards ready for combined
        ///     populator
        /// </returns>
        private InformationSet ExpandLogicalObjects(MultiCardFieldValue logicalCardList)
        {
            // The result is built level by level: logical cards, then their version cards through
            // DOC-VERSION-MULTI-LNG, then language cards through LNG-VERSION.
            InformationSet folderContentsInformationSet = new InformationSet();

            // An empty list returns an empty set, with no lock and no populator calls.
            if (logicalCardList.IsEmpty(false))
            {
                return folderContentsInformationSet;
            }

            PopulatorService populatorService = new PopulatorService();

            CardTypes logicalCardTypes = new CardTypes();

            // Card types are resolved once per card type id and cached in logicalCardTypes, which
            // is also the field set's type list below.
            foreach (CardValue logicalCard in logicalCardList.Value)
            {
                CardType logicalCardType;
                if (!logicalCardTypes.TryGetValue(logicalCard.CardTypeId, out logicalCardType))
                {
                    logicalCardType = ProjectConfiguration.Current.GetCardType(logicalCard.CardTypeId);
                    logicalCardTypes.Add(logicalCardType);
                }

                folderContentsInformationSet.Add(new LogicalCard(logicalCard.Id, logicalCardType.IshType));
            }

            // Only the logical cards are locked. The version and language sets are merged in later
            // without their own lock call.
            folderContentsInformationSet.Lock();

            FieldSet isdv = new FieldSet();
            isdv.Add(logicalCardTypes, "DOC-VERSION-MULTI-LNG", true);
            populatorService.Fill(folderContentsInformationSet, isdv);

            // Retrieving version cards
            CardTypes versionCardTypes = new CardTypes();

            InformationSet versionCardsInformationSet = new InformationSet();
            // Every version card listed on each logical card is collected, with its card type
            // resolved once per type id.
            foreach (LevelCard localisationCard in folderContentsInformationSet.LevelCards)
            {
                foreach (CardValue versionCard in ((MultiCardFieldValue)localisationCard.FieldValues [
                             "DOC-VERSION-MULTI-LNG"]).Value)
                {
                    CardType versionCardType;
                    if (!versionCardTypes.TryGetValue(versionCard.CardTypeId, out versionCardType))
                    {
                        versionCardType = ProjectConfiguration.Current.GetCardType(versionCard.CardTypeId);
                        versionCardTypes.Add(versionCardType);
                    }

                    versionCardsInformationSet.Add(new VersionCard(versionCard.Id, versionCardType.IshType));
                }
            }

            // When no versions are found, it is no error, just return what we got
            if (versionCardTypes.Count == 0L)
            {
                return folderContentsInformationSet;
            }

            // LNG-VERSION is filled on the version cards to reach their language cards.
            isdv = new FieldSet();
            isdv.Add(versionCardTypes, "LNG-VERSION", true);
            populatorService.Fill(versionCardsInformationSet, isdv);

            // Retrieving language cards
            CardTypes languageCardTypes = new CardTypes();

            InformationSet languageCardsInformationSet = new InformationSet();
            foreach (LevelCard versionCard in versionCardsInformationSet.LevelCards)
            {
                foreach (CardValue languageCard in ((MultiCardFieldValue)versionCard.FieldValues["LNG-VERSION"]).Value)
                {
                    CardType languageCardType;
                    if (!languageCardTypes.TryGetValue(languageCard.CardTypeId, out languageCardType))
                    {
                        languageCardType = ProjectConfiguration.Current.GetCardType(languageCard.CardTypeId);
                        languageCardTypes.Add(languageCardType);
                    }

                    languageCardsInformationSet.Add(new LanguageCard(languageCard.Id, languageCardType.IshType));
                }
            }

            // Only the language set is validated here; the logical and version sets were filled
            // through the populator.
            languageCardsInformationSet.Validate();

            // The merged set holds all three levels, so one populator call and one flush can cover
            // every card of the objects.
            folderContentsInformationSet.Merge(versionCardsInformationSet);
            folderContentsInformationSet.Merge(languageCardsInformationSet);

            return folderContentsInformationSet;
        }

        /// <summary>
        ///     Recursively collects all subfolders within the folder defined by the folderRef
        /// </summary>
        /// <param name="folders">List of folders.</param>
        /// <param name="folderInformationSet">FolderInformationSet containing the folders in the list.</param>
        private void RetrieveSubFoldersRecursive(List<Components.FolderObjects.Folder> folders,
            FolderInformationSet folderInformationSet)
        {
            // Collects one folder level into the given set, fills FFOLDERS, gathers all children
            // and recurses on them with a fresh set. The fresh set is merged back, so the
            // top-level set ends up holding the whole tree.
            if (folders.Count <= 0)
                return;
            // Folders already in the set are not added again; the root passed in by
            // DeleteRecursive is one such folder.
            foreach (Components.FolderObjects.Folder folder in folders)
            {
                if (!folderInformationSet.Folders.ContainsKey(folder.CardId))
                {
                    folderInformationSet.Add(folder);
                }
            }

            FieldSet ffolders = new FieldSet();
            ffolders.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);
            PopulatorService popService = new PopulatorService();
            popService.Fill(folderInformationSet, ffolders);
            List<Components.FolderObjects.Folder> childFolders = new List<Components.FolderObjects.Folder>();
            // Children of every folder on this level form the next level. For root → {A, B} and A
            // → {A1}, the levels are [root], [A, B], [A1].
            foreach (Components.FolderObjects.Folder folder in folders)
            {
                foreach (Components.FolderObjects.Folder childFolder in folder.GetSubFolders())
                {
                    childFolders.Add(childFolder);
                }
            }

            // Recursion stops at a level with no children.
            if (childFolders.Count > 0)
            {
                FolderInformationSet childFolderInformationSet = new FolderInformationSet();
                // Recursive children
                RetrieveSubFoldersRecursive(childFolders, childFolderInformationSet);
                folderInformationSet.Merge(childFolderInformationSet);
            }
        }

        /// <summary>
        ///     Sets the available actions for the configured ishFolders
        /// </summary>
        private void SetAvailableActions(IshFolders ishFolders, IIshFolder ishParentFolder)
        {
            // With a parent folder, actions are computed against that parent; without one, the
            // overload taking false is used for every folder.
            if (ishParentFolder != null)
            {
                foreach (IIshFolder ishFolder in ishFolders)
                {
                    ishFolder.AvailableActions = ActionProvider.Value.GetActions(ishFolder.Folder, ishParentFolder);
                }
            }
            else
            {
                foreach (IIshFolder ishFolder in ishFolders)
                {
                    ishFolder.AvailableActions = ActionProvider.Value.GetActions(ishFolder.Folder, false);
                }
            }
        }
        /// <summary>
        /// Built on first use per Folder instance. The configuration card is read at that moment,
        /// not when the Folder is constructed.
        /// </summary>
        private Lazy<IActionProvider> ActionProvider { get; } =
            new Lazy<IActionProvider>(() =>
            {
                return new ActionProvider(new ActionFilter(new ValidationContextFactory(),
                    new FeatureToggleHelper(Components.Settings.ConfigurationCard.Get(out _))));
            });

        /// <summary>
        ///     Checks if the subfolders have read access value conflicts with newReadAccess.
        /// </summary>
        /// <param name="folderRef">Folder reference.</param>
        /// <param name="newReadAccess">New read access.</param>
        private void ValidateReadAccessSubFolders(long folderRef, LOVValues newReadAccess)
        {
            // Under OverrideSecurity, so subfolders the caller cannot see are also checked against
            // the new read access.
            using (new OverrideSecurity())
            {
                PopulatorService popService = new PopulatorService();

                //Fetch subfolders
                Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var folderInformationSet);
                FieldSet FFOLDERS = new FieldSet();
                FFOLDERS.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);
                popService.Fill(folderInformationSet, FFOLDERS);

                FolderInformationSet subFolderInformationSet = new FolderInformationSet();
                List<Components.FolderObjects.Folder> subFolders;

                // Only direct subfolders are read. A folder without a subfolder list passes.
                if (folder.TryGetSubFolders(out subFolders))
                {
                    foreach (Components.FolderObjects.Folder subFolder in subFolders)
                    {
                        subFolderInformationSet.Add(subFolder);
                    }

                    FieldSet READACCESS = new FieldSet();
                    READACCESS.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
                    popService.Fill(subFolderInformationSet, READACCESS);

                    foreach (Components.FolderObjects.Folder subFolder in subFolders)
                    {
                        // Arguments are new value first, subfolder second: each subfolder's groups
                        // must be within the new read access. New {A} with a subfolder at {A,B}
                        // fails.
                        if (!NoConflictingReadAccessWithParentFolder(newReadAccess, subFolder.ReadAccess.Value))
                        {
                            throw new SecurityRuleViolatedInSubFoldersException();
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Checks if the readAccess has read access values which conflict with the readAccess values of the parent folder.
        /// </summary>
        /// <param name="parentReadAccess">Read access of the parent folder.</param>
        /// <param name="readAccess">Read access.</param>
        /// <returns>
        ///     <para>True: No conflict detected.</para>
        ///     <para>False: Conflict detected.</para>
        /// </returns>
        private bool NoConflictingReadAccessWithParentFolder(LOVValues parentReadAccess, LOVValues readAccess)
        {
            // Returns true when every group in readAccess is in parentReadAccess. An empty parent
            // list accepts anything; an empty readAccess under a non-empty parent is a conflict.
            bool noConflictDetected = true;

            // An empty parent list puts no limit on the child, so the loops are skipped and true
            // is returned.
            if (parentReadAccess.Count > 0)
            {
                if (readAccess.Count == 0)
                    noConflictDetected = false;
                else
                {
                    // The first group missing from the parent ends the loop with a conflict.
                    // Parent {A,B} and child {B,C} fail on C.
                    foreach (LOVValue lov in readAccess)
                    {
                        if (!parentReadAccess.ContainsKey(lov.Id))
                        {
                            noConflictDetected = false;
                            break;
                        }
                    }
                }
            }

            return noConflictDetected;
        }

        /// <summary>
        ///     Executes the query specified in the IshFolder object. The query is not parsed, it is literaly used to populate the
        ///     folder.
        /// </summary>
        /// <param name="ishFolderQuery">Query string stored in IshFolder object.</param>
        /// <returns> Returns an array of logical cards.</returns>
        private ObjectFilterResultSet ExecuteQueryFolder(IshFolderQuery ishFolderQuery)
        {
            // The stored filter fields are turned into core filter values once and used for both
            // selector calls.
            FilterFieldValues filterFields = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFolderQuery.IshFilterFields);
            DocumentObjectSelectorService objectSelectorService =
                new DocumentObjectSelectorService(Configuration.ISHLevel.Logical);

            // Selection runs at the logical level over the card types named in the query.
            objectSelectorService.Filter(out ObjectFilterResultSet objectFilterResultSet, ishFolderQuery.CardTypes, filterFields);
            // Refine is applied to the filtered result with the same filter values before it is
            // returned.
            objectSelectorService.Refine(objectFilterResultSet, filterFields);
            return objectFilterResultSet;
        }

        /// <summary>
        ///     Checks if a query folder has fields that are applicable to logical objects.
        /// </summary>
        /// <param name="ishFolderQuery">Object that contains information about the filter.</param>
        private void ValidateQueryFolder(IshFolderQuery ishFolderQuery)
        {
            // Every filter field must exist in the project configuration and be defined on at
            // least one of the query's card types.
            foreach (IshFilterField ishFilterField in ishFolderQuery.IshFilterFields)
            {
                string field = ishFilterField.FieldDefinition.Element;

                // GetFieldDefinition signals an unknown field with InvalidObjectException, which
                // is reported as a query-folder error naming the field.
                try
                {
                    ProjectConfiguration.Current.GetFieldDefinition(field);
                }
                catch (InvalidObjectException)
                {
                    throw new QueryFolderWithoutQueryException("The field '" + field + "' does not exist. ");
                }

                // The field passes as soon as one card type of the query defines it.
                bool fieldDefinitionOnLogicalLevel = false;
                // Get cardtypes on iShFolderQuery.
                foreach (CardType element in ishFolderQuery.CardTypes)
                {
                    FieldDefinitions fdf =
                        ProjectConfiguration.Current.GetFieldDefinitions(element.CardTypeElement);
                    if (fdf.Exists(field))
                    {
                        fieldDefinitionOnLogicalLevel = true;
                        break;
                    }
                }

                if (!fieldDefinitionOnLogicalLevel)
                {
                    throw new QueryFolderWithoutQueryException("The field '" + field +
                                                               "' is not defined on level 'logical'");
                }
            }

            // Building the filter values is tried once, only to catch value errors. A
            // DalvoviaException is wrapped with the current user's error description.
            try
            {
                CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFolderQuery.IshFilterFields);
            }
            catch (DalvoviaException e)
            {
                throw new QueryFolderWithoutQueryException(e,
                    Authorization.Current.GetErrorDescription(e));
            }
        }

        /// <summary>
        ///     Determines the folder type of the base folder.
        /// </summary>
        /// <param name="baseFolder">Baser folder instance.</param>
        /// <returns>Folder object of the base folder.</returns>
        private static Components.FolderObjects.Folder GetBaseFolder(BaseFolder baseFolder)
        {
            // Maps each BaseFolder value to its folder. A value outside the four cases throws
            // NotImplementedException.
            switch (baseFolder)
            {
                case BaseFolder.Data:
                    return Components.FolderObjects.Folder.GetDataFolder();
                case BaseFolder.System:
                    return Components.FolderObjects.Folder.GetSystemFolder();
                case BaseFolder.Favorites:
                    return Components.FolderObjects.Folder.GetFavoritesFolder();
                case BaseFolder.EditorTemplate:
                    return Components.FolderObjects.Folder.GetEditorTemplateFolder();
                default:
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown BaseFolder");
            }
        }

        /// <summary>
        ///     Checks whether the folder lies within the favorites folder.
        /// </summary>
        /// <param name="folder">Folder.</param>
        private static void ValidateFolderInFavoritesFolder(Components.FolderObjects.Folder folder)
        {
            folder.IsInFavoritesFolder(out CardValue cardValue);
        }

        /// <summary>
        ///     Retrieves the card id of the specified folder.
        /// </summary>
        /// <param name="baseFolder">Base folder <see cref="Components.FolderObjects.Folder" />.</param>
        /// <param name="folderPath">Relative path of the folder.</param>
        /// <param name="throwException">
        ///     <para>
        ///         True: method will throw exception to indicate that the
        ///         folder does not exists
        ///     </para>
        ///     <para>False: method will return false to indicate that the folder does not exists.</para>
        /// </param>
        /// <param name="folderRef">Card id of the folder.</param>
        private bool GetFolderId(BaseFolder baseFolder, List<string> folderPath, bool throwException, out long folderRef)
        {
            // Needs to be here to enable logging of find by path.
            folderRef = 0;
            // Holds the segment being resolved, so the catch block can log which folder name
            // failed.
            string folderName = string.Empty;
            try
            {
                LogService.MethodEnter(createTimer: false);
                // Resolution starts at the base folder's card id. An empty path therefore returns
                // the base folder itself with true.
                folderRef = GetBaseFolder(baseFolder).CardId;

                foreach (string relativeFolderName in folderPath)
                {
                    folderName = relativeFolderName;
                    // Empty segments are skipped, so ["A", "", "B"] resolves A and then B.
                    if (relativeFolderName == string.Empty)
                    {
                        continue;
                    }

                    // Each segment is looked up among the current folder's direct subfolders, and
                    // the match becomes the start of the next step.
                    if (!GetSubFolderRef(folderRef, relativeFolderName, out long subFolderRef))
                    {
                        LogService.ErrorException(message:null,
                            new InvalidObjectException("folder", relativeFolderName, "name", relativeFolderName));

                        // The missing folder is logged in both modes; only throwException decides
                        // between throwing and returning false with folderRef 0.
                        if (throwException)
                        {
                            throw new InvalidObjectException("folder", relativeFolderName, "name",
                                relativeFolderName);
                        }
                        else
                        {
                            folderRef = 0;
                            return false;
                        }
                    }

                    folderRef = subFolderRef;
                }

                return true;
            }
            catch (DalvoviaException e)
            {
                // DalvoviaExceptions raised while resolving are logged with the failing segment
                // name and rethrown only when throwException is true. Otherwise the method returns
                // false with folderRef 0.
                LogService.ErrorException("Folder name is " + folderName, e);

                if (throwException)
                {
                    throw;
                }

                folderRef = 0;
                return false;
            }
            catch (Exception e)
            {
                LogService.ErrorException(message:null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        ///     Returns card id of the folder found by its name on traversal depth 1.
        /// </summary>
        /// <param name="folderRef">Card id of the root folder.</param>
        /// <param name="subFolderName">Name of the subfolder</param>
        /// <param name="subFolderRef">Card id of the subfolder.</param>
        private bool GetSubFolderRef(long folderRef, string subFolderName, out long subFolderRef)
        {
            // Looks up a direct subfolder by name: FFOLDERS is filled on the parent, then FNAME on
            // all its subfolders in one call.
            PopulatorService popService = new PopulatorService();

            Components.FolderObjects.Folder folder = Components.FolderObjects.Folder.Get(folderRef, out var fieldInformationSet1);

            FieldSet fieldSet1 = new FieldSet();
            fieldSet1.Add(CardTypeElement.CTDOCMAP, "FFOLDERS", true);
            popService.Fill(fieldInformationSet1, fieldSet1);

            InformationSet informationSet = new InformationSet();
            foreach (Components.FolderObjects.Folder sub in folder.GetSubFolders())
            {
                informationSet.Add(sub);
            }

            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTDOCMAP, "FNAME", true);

            popService.Fill(informationSet, fieldSet);
            subFolderRef = 0;
            // Names are compared upper-cased with the invariant culture, so "specs" matches
            // "Specs". The first matching subfolder wins.
            foreach (Components.FolderObjects.Folder subFolder in folder.GetSubFolders())
            {
                if (subFolder.Name.ToUpper(CultureInfo.InvariantCulture) ==
                    subFolderName.ToUpper(CultureInfo.InvariantCulture))
                {
                    subFolderRef = subFolder.CardId;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Gets all annotation card of all logical cards in the multicards field.
        /// </summary>
        /// <param name="logicalCardValues">Field value of the field instance of ISHFolder.</param>
        /// <returns>AnnotationInformationSet containing all annotation for all logical objects.</returns>
        private AnnotationInformationSet GetAnnotationInformationSet(MultiCardFieldValue logicalCardValues)
        {
            // Selects annotations and their replies for the given logical cards and returns them
            // in a validated set.
            AnnotationSelector annotationSelector =
                new AnnotationSelector(Configuration.ISHLevel.Reply, Configuration.ISHLevel.Annotation);

            AnnotationInformationSet annotationInformationSet = new AnnotationInformationSet();
            annotationInformationSet.Add(annotationSelector.Filter(logicalCardValues));
            annotationInformationSet.Validate();

            return annotationInformationSet;
        }

        /// <summary>
        ///     Sets the security fields in the annotations.
        /// </summary>
        /// <param name="annotationInformationSet">Annotation information set.</param>
        /// <param name="populatorService">Populator service.</param>
        /// <param name="readAccessValues">Read access values.</param>
        /// <returns>Returns annotation information set with security field, already validated.</returns>
        private AnnotationInformationSet SetAnnotationsSecurityFieldValues(
            AnnotationInformationSet annotationInformationSet, PopulatorService populatorService,
            LOVValues readAccessValues)
        {
            // An empty set is returned without any populator call.
            if (annotationInformationSet.IsEmpty())
            {
                return annotationInformationSet;
            }

            CardTypes cardTypes = annotationInformationSet.GetCardTypes();

            // Prepare the field values for the annotation 
            List<string> usergroups = new List<string>();
            // The user-group value is built from each read-access entry's Element, so annotations
            // get the same groups as their read access.
            foreach (LOVValue lov in readAccessValues)
            {
                usergroups.Add(lov.Element);
            }

            // The two field values are created once and set on every annotation card below.
            FieldValue readAccessField = FieldValueFactory.CreateFieldValue("READ-ACCESS", readAccessValues, null);

            FieldValue userGroupField = FieldValueFactory.CreateFieldValue("FUSERGROUP", usergroups, true);

            // Load the annotation information
            FieldSet fieldSetSecurity = new FieldSet();
            fieldSetSecurity.Add(cardTypes, "READ-ACCESS", true);
            fieldSetSecurity.Add(cardTypes, "FUSERGROUP", true);
            fieldSetSecurity.Add(cardTypes, "MODIFIED-ON", true);

            // The security fields and MODIFIED-ON are filled first, so the new values are set over
            // loaded ones.
            populatorService.Fill(annotationInformationSet, fieldSetSecurity);

            foreach (LevelCard securityLevelCard in annotationInformationSet.LevelCards)
            {
                securityLevelCard.SetFieldValue(readAccessField);
                securityLevelCard.SetFieldValue(userGroupField);
            }

            return annotationInformationSet;
        }

        /// <summary>
        ///     Get information set based on information of the folder 
        /// </summary>
        /// <param name="toFolderRef"></param>
        /// <param name="folder"></param>
        /// <param name="informationSet"></param>
        private void GetInformationSet(long toFolderRef, out Components.FolderObjects.Folder folder, out FolderInformationSet informationSet)
        {
            // Shared entry check for shortcut operations: the folder must pass the read-only rule
            // under the caller's rights and must be a reference folder.
            RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());

            folder = Components.FolderObjects.Folder.Get(toFolderRef, out informationSet);
            IValidationContext folderContext = CreateValidationContext(folder, true);
            alwaysDenyValidator.Validate(folderContext);

            // Any content type other than VDOCTYPEREFERENCE is rejected, so shortcuts can only be
            // managed in reference folders.
            if (folder.FolderContentType.Value.Element != "VDOCTYPEREFERENCE")
            {
                throw new InvalidFolderTypeException();
            }
        }

        /// <summary>
        ///     MoveObject on object level
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="toFolderInformationSet"></param>
        /// <param name="toFolder"></param>
        /// <param name="fromFolder"></param>
        private void MoveObject(string logicalId, FolderInformationSet toFolderInformationSet, Components.FolderObjects.Folder toFolder, Components.FolderObjects.Folder fromFolder = null)
        {
            // A fresh card-type list per call, so in MoveObjects each id looks up the card types
            // again.
            CardTypes cardTypes = null;
            // Moving requires equal rights on both folders, checked against the move-object and
            // system-administrator privileges.
            RuleValidator moveValidator = new RuleValidator(new RequireEqualRightsValidationRule(new[] { "VPRIVILEGEMOVEOBJECT", "VPRIVILEGESYSTEMADMINISTRATOR" }));
            RuleValidator alwaysDenyValidator = new RuleValidator(new DenyReadOnlyValidationRule());

            // Resolved outside the try block, so an unknown id throws InvalidObjectException
            // without the RelatedInfo added in the catch below.
            GetLogicalCard(logicalId, ref cardTypes, out var objectInformationSet, out var logicalCard);

            try
            {
                // RequiresNew gives each object its own transaction, which commits even if the
                // caller's batch fails later.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.RequiresNew))
                {
                    objectInformationSet.Lock();
                    toFolderInformationSet.Lock();

                    // The current folder comes from the object's folder relation, not from the
                    // fromFolder argument. It is locked and must pass the read-only rule.
                    Components.FolderObjects.Folder fromFolderWithSecurityApplied =
                        Components.FolderObjects.Folder.Get(GetParentFolderId(logicalCard), out var fromInformationSet);
                    fromInformationSet.Lock();

                    IValidationContext fromContext = CreateValidationContext(fromFolderWithSecurityApplied, true);
                    alwaysDenyValidator.Validate(fromContext);

                    // Check if this is as expected when overridden with WSAPI.
                    if (fromFolder != null && fromFolder.CardId != fromFolderWithSecurityApplied.CardId)
                    {
                        throw new InvalidCurrentFolderException(IshConverter.ToString(fromFolder.CardId),
                            IshConverter.ToString(fromFolderWithSecurityApplied.CardId));
                    }

                    // When the object is already in the target folder, nothing is written and the
                    // scope completes.
                    if (fromFolderWithSecurityApplied.CardId != toFolder.CardId)
                    {
                        // Owner group, read access, content type and MODIFIED-ON are filled on
                        // both folders, for the type check, the rights check and the security
                        // comparison.
                        FieldSet isfusergroup = new FieldSet();
                        isfusergroup.Add(CardTypeElement.CTDOCMAP, "FUSERGROUP", true);
                        isfusergroup.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
                        isfusergroup.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTTYPE", true);
                        isfusergroup.Add(CardTypeElement.CTDOCMAP, "MODIFIED-ON", true);

                        PopulatorService popService = new PopulatorService();
                        popService.Fill(toFolderInformationSet, isfusergroup);
                        popService.Fill(fromInformationSet, isfusergroup);

                        // Objects can only move between folders of the same content type; for
                        // example, from an illustrations folder to a modules folder fails.
                        if (fromFolderWithSecurityApplied.FolderContentType != toFolder.FolderContentType)
                        {
                            throw new InvalidFolderTypeException();
                        }

                        RequireEqualRightsResource resource =
                            new RequireEqualRightsResource(fromFolderWithSecurityApplied, toFolder);
                        IValidationContext rightsContext = CreateValidationContext(resource, true);
                        moveValidator.Validate(rightsContext);

                        // Security is pushed to the object only when the folders' owner group or
                        // read access compare unequal.
                        bool reflectChanges =
                            fromFolderWithSecurityApplied.UserGroup !=
                            toFolder.UserGroup
                            ||
                            fromFolderWithSecurityApplied.ReadAccess !=
                            toFolder.ReadAccess;

                        Configuration.Interfaces.IFieldDefinition documentFields =
                            ProjectConfiguration.Current.GetFieldDefinition("FDOCUMENTS");
                        CardValue cardValue = new CardValue(logicalCard.CardId, logicalCard.Element,
                            logicalCard.Element, logicalCard.Element,
                            logicalCard.CardType.Id);

                        // Stays empty when no security change is needed; the folder sets are still
                        // merged into it for the first flush.
                        InformationSet contentCascadeInformationSet = new InformationSet();
                        // The single object is expanded to its version and language cards. Each
                        // card and each annotation gets the target folder's owner group and read
                        // access.
                        if (reflectChanges)
                        {
                            MultiCardFieldValue contentMultiCardFieldValue =
                                (MultiCardFieldValue)FieldValueFactory.CreateFieldValue(documentFields,
                                    cardValue);
                            InformationSet contentInformationSet =
                                ExpandLogicalObjects(contentMultiCardFieldValue);
                            FieldSet contentFields = new FieldSet();
                            contentFields.Add(contentInformationSet.GetCardTypes(), "FUSERGROUP", true);
                            contentFields.Add(contentInformationSet.GetCardTypes(), "READ-ACCESS", true);
                            contentFields.Add(contentInformationSet.GetCardTypes(), "MODIFIED-ON", true);

                            popService.Fill(contentInformationSet, contentFields);
                            foreach (LevelCard contentCard in contentInformationSet.LevelCards)
                            {
                                contentCard.SetFieldValue(toFolder.UserGroup);
                                contentCard.SetFieldValue(toFolder.ReadAccess);
                            }

                            AnnotationInformationSet annotationInformationSet =
                                GetAnnotationInformationSet(contentMultiCardFieldValue);
                            annotationInformationSet.Lock();
                            annotationInformationSet = SetAnnotationsSecurityFieldValues(annotationInformationSet,
                                popService, toFolder.ReadAccess.Value);
                            contentCascadeInformationSet.Merge(contentInformationSet);
                            contentCascadeInformationSet.Merge(annotationInformationSet);
                        }

                        // Both folders get a new MODIFIED-ON from the block timestamp, so each is
                        // marked as changed by this move.
                        fromFolderWithSecurityApplied.SetFieldValue(
                            FieldValueFactory.CreateFieldValue("MODIFIED-ON", BlockTimeStampHelper.Get(),
                                fromFolderWithSecurityApplied));
                        toFolder.SetFieldValue(FieldValueFactory.CreateFieldValue("MODIFIED-ON",
                            BlockTimeStampHelper.Get(), toFolder));

                        // The first flush writes the folder timestamps and any cascaded security.
                        // The FDOCUMENTS link itself is changed only by the RemoveValue and
                        // AppendValue calls after it.
                        contentCascadeInformationSet.Merge(fromInformationSet);
                        contentCascadeInformationSet.Merge(toFolderInformationSet);
                        // First flush to handle crash scenario compensation
                        // In crash scenario both logical objects will become member of the new folder
                        DepositorService depositorService = new DepositorService();
                        depositorService.Flush(contentCascadeInformationSet);

                        // Second flush now do the single link fields
                        depositorService.RemoveValue(fromInformationSet, new UniqueLongList(fromFolderWithSecurityApplied.CardId),
                            documentFields, cardValue);
                        depositorService.AppendValue(toFolderInformationSet, new UniqueLongList(toFolder.CardId),
                            documentFields, cardValue);
                    }

                    scope.Complete();
                }
            }
            catch (DalvoviaException ex)
            {
                // The logical id and type are attached to the exception before rethrowing, so
                // MoveObjects' error entry identifies the object.
                if (logicalCard != null)
                {
                    ex.RelatedInfo.Add(new RelatedInfoLogical(logicalId, logicalCard.IshType.ToStringFast()));
                }
                throw;
            }
        }


        /// <summary>
        /// Maps a display name to a BaseFolder by comparing it, case-sensitively, with the data,
        /// system and editor template folder card values in that order, then with the current
        /// user's favorites folder. An unmatched name throws InvalidObjectException.
        /// </summary>
        private BaseFolder ConvertToBaseFolder(string folderName)
        {
            CardValueManagement cardValueManagement = CardValueManagement.Create(CardValueType.Other);
            // GetCardValue is read for each base folder card in turn. The first exact match
            // decides, so two base folders with the same name resolve to the earlier one.
            if (cardValueManagement.GetCardValue(ProjectConfiguration.Current.FolderSetup.BaseFolderCard.Id, false).Value == folderName)
            {
                return BaseFolder.Data;
            }
            if (cardValueManagement.GetCardValue(ProjectConfiguration.Current.FolderSetup.SystemFolderCard.Id, false).Value == folderName)
            {
                return BaseFolder.System;
            }
            if (cardValueManagement.GetCardValue(ProjectConfiguration.Current.FolderSetup.EditorTemplateFolderCard.Id, false).Value == folderName)
            {
                return BaseFolder.EditorTemplate;
            }
            // The favorites folder is per user, so it is read from the current authorization
            // rather than from the folder setup.
            Authorization.Current.TryGetFavoritesFolder(out CardValue favoritesCardValue);
            if (favoritesCardValue.Value == folderName)
            {
                return BaseFolder.Favorites;
            }
            throw new InvalidObjectException("folder", folderName, "name", folderName);
        }

        #endregion private methods
    }
}
