using System;
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Management;

namespace Dalvovia.RalreRa.Components.FolderObjects
{
    /// <summary>
    /// Holds folders in three disjoint dictionaries keyed by card id: Folders (validated),
    /// _foldersToValidate (pending) and _invalidFolders. A folder lives in at most one of them at a
    /// time.
    /// </summary>
    public class FolderInformationSet :
        InformationSet, IEnumerable<Folder>
    {
        public Dictionary<long, Folder> Folders { get; }

        private readonly Dictionary<long, Folder> _foldersToValidate;
        private readonly Dictionary<long, Folder> _invalidFolders;

        public FolderInformationSet() : base()
        {
            this.Folders = new Dictionary<long, Folder>();
            this._foldersToValidate = new Dictionary<long, Folder>();
            this._invalidFolders = new Dictionary<long, Folder>();
        }

        /// <override></override>
        public override void Validate()
        {
            // Nothing pending means nothing to do, so repeated calls after everything is sorted
            // skip the base validation entirely.
            if (this._foldersToValidate.Count > 0 || this.LevelCardsToValidate.Count > 0)
            {
                // The base validation must run first because it fills LevelCards and
                // InvalidLevelCards, which the two loops below use to sort the pending folders.
                base.Validate();
                foreach (LevelCard levelCard in this.LevelCards)
                {
                    long folderCardId = levelCard.CardId;
                    // Only pending folders move, so a card already in Folders is not added twice
                    // and Add cannot throw on a duplicate key.
                    if (this._foldersToValidate.TryGetValue(folderCardId, out Folder folder))
                    {
                        this.Folders.Add(folderCardId, folder);
                        this._foldersToValidate.Remove(folderCardId);
                    }
                }
                foreach (LevelCard invalidLevelCard in this.InvalidLevelCards)
                {
                    long invalidFolderCardId = invalidLevelCard.CardId;
                    // A pending folder whose card the base validation did not place in either list
                    // stays pending until a later Validate call.
                    if (this._foldersToValidate.TryGetValue(invalidFolderCardId, out Folder invalidFolder))
                    {
                        this._invalidFolders.Add(invalidFolderCardId, invalidFolder);
                        this._foldersToValidate.Remove(invalidFolderCardId);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the base folder of every validated folder that is not yet initialised. The
        /// system base folder is tried first, and favourites are looked up in one batch only for
        /// the folders that are still unresolved.
        /// </summary>
        public void FillBaseFolders()
        {
            CardValues notInitializedFolders = new CardValues(false);
            List<Folder> notInitializedFolderCard = new List<Folder>();
            foreach (KeyValuePair<long, Folder> cardEntry in Folders)
            {
                Folder folder = cardEntry.Value;
                if (folder.IsBaseFolderInitialized == false)
                {
                    if (!folder.InitSystemBaseFolder())
                    {
                        notInitializedFolderCard.Add(folder);
                        notInitializedFolders.Add(folder.CardValue);
                    }
                }
            }
            // When every folder resolved through the system base folder, the favourites query is
            // skipped.
            if (notInitializedFolderCard.Count == 0)
            {
                return;
            }

            // One parent query covers all unresolved folders, so the cost stays at a single round
            // trip however many folders are missing a base folder.
            CardFilterFieldValue parentCardFilterFieldValue = (CardFilterFieldValue)FilterFieldValueFactory.Generate("FISHFAVORITES", ISHLevel.None, notInitializedFolders, FilterFieldValueOperator.Equal);
            FolderSelectorService folderSelectorService = new FolderSelectorService();
            CardRelationFilterResultSet parentFolderCardRelations = null;
            folderSelectorService.GetParents(out parentFolderCardRelations, parentCardFilterFieldValue);
            Dictionary<long, long> foldersThatHaveBaseFolders = new Dictionary<long, long>(); // foldercardid,basefoldercardid
            // Add throws on a duplicate key, so this step relies on each folder coming back with
            // at most one favourites parent.
            foreach (CardRelationFilterResultSetEntry parentFolderCardRelation in parentFolderCardRelations)
            {
                foldersThatHaveBaseFolders.Add(parentFolderCardRelation.FilteredValue, parentFolderCardRelation.CardId);
            }
            // The base folder cards are fetched in one call. UniqueLongList is used because
            // several folders may share the same base folder id.
            CardValues baseFolders = (CardValueManagement.Create(CardValueType.Other)).GetCardValues(new UniqueLongList(foldersThatHaveBaseFolders.Values));
            // Every unresolved folder ends up initialised, either from a favourites parent or
            // explicitly with no base folder, so the next call does not query it again.
            foreach (Folder folder in notInitializedFolderCard)
            {
                if (foldersThatHaveBaseFolders.TryGetValue(folder.CardId, out long baseFolderCardId))
                {
                    folder.InitFavoritesBaseFolder(baseFolders.Get(baseFolderCardId));
                }
                else
                {
                    folder.InitNoBaseFolder();
                }
            }
        }
        /// <summary>
        /// Adds folder to the information set. Can have multiple folders stored for a component.
        /// </summary>
        /// <param name="folderCardId">Card identifier of the folder itself</param>
        public Folder Add(long folderCardId)
        {
            Folder folder;
            // The lookup order (validated, then pending) means callers always get the same
            // instance for a card id, so links built on the returned folder stay shared.
            if (this.Folders.TryGetValue(folderCardId, out folder))
            {
                // Already updated
                return folder;
            }
            if (this._foldersToValidate.TryGetValue(folderCardId, out folder))
            {
                // We haven't anything for you yet, but we already know there is folder information get coming for you
                return folder;
            }
            // If you weren't already present, we have to add you
            folder = new Folder(folderCardId);
            // The folder is registered in the base set as well, so the base Validate checks its
            // level card. It then waits in the pending dictionary until Validate sorts it.
            base.Add(folder); // base collection is bypassed within the loop, hence the explicit base.Add() here
            this._foldersToValidate.Add(folderCardId, folder);
            return folder;
        }

        /// <summary>
        /// Adds folder to the information set. Can have multiple folders stored for a component.
        /// </summary>
        public Folder Add(Folder folder)
        {
            Folder folderToUse;
            // If a folder with this card id is already known, the existing instance is returned
            // and the passed-in object is discarded.
            if (this.Folders.TryGetValue(folder.CardId, out folderToUse))
            {
                // Already updated
                return folderToUse;
            }
            if (this._foldersToValidate.TryGetValue(folder.CardId, out folderToUse))
            {
                // We haven't anything for you yet, but we already know there is folder information get coming for you
                return folderToUse;
            }
            base.Add(folder); // base collection is bypassed within the loop, hence the explicit base.Add() here
            this._foldersToValidate.Add(folder.CardId, folder);
            return folder;
        }
        /// <summary>
        /// Remove a specific folder from the information set.
        /// </summary>
        public void Remove(Folder folder)
        {
            long folderCardId = folder.CardId;
            // The card is removed from the base set first, and then from whichever of the three
            // dictionaries holds it. Because the dictionaries are disjoint, at most one branch
            // applies.
            base.Remove(folderCardId);// base collection is bypassed within this method, hence the explicit base.Remove() here
            if (this.Folders.ContainsKey(folderCardId))
            {
                this.Folders.Remove(folderCardId);
            }
            else if (this._foldersToValidate.ContainsKey(folderCardId))
            {
                this._foldersToValidate.Remove(folderCardId);
            }
            else if (this._invalidFolders.ContainsKey(folderCardId))
            {
                this._invalidFolders.Remove(folderCardId);
            }
        }

        // This method should not be called for this object.
        public override void Add(LevelCard levelCard)
        {
            // Folders must go through Add(long) or Add(Folder) so that they are tracked in the
            // folder dictionaries. A bare level card would bypass that tracking.
            throw new NotImplementedException("Add:LevelCard");
        }

        /// <summary>
        /// Merge with provided informationSet containing Folders, based on their CardId.
        /// </summary>
        /// <param name="informationSet">Folder information to merge with</param>
        public void Merge(FolderInformationSet informationSet)
        {
            if (informationSet.IsEmpty() == false)
            {
                base.Merge(informationSet); // merges LevelCards etc.

                //merge in folders
                foreach (Folder folder in informationSet)
                {
                    // The existing validated folder wins over an incoming folder with the same
                    // card id. An incoming folder replaces a pending entry and is treated as
                    // already validated.
                    if (!this.Folders.ContainsKey(folder.CardId))
                    {
                        if (this._foldersToValidate.ContainsKey(folder.CardId))
                        {
                            this._foldersToValidate.Remove(folder.CardId);
                        }
                        this.Folders.Add(folder.CardId, folder);
                    }
                }
            }
        }

        /// <summary>
        /// This hides the base enumerator, so foreach over this type yields only validated folders
        /// and never pending or invalid ones.
        /// </summary>
        public new IEnumerator<Folder> GetEnumerator()
        {
            return new DictionaryEnumerator<long, Folder>(this.Folders);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
