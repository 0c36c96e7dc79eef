using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using ConfigurationSetup = Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Components.Factories;

namespace Dalvovia.RalreRa.Components.FolderObjects
{
    public partial class Folder
    {
        #region Properties
        /// <summary>
        /// Gets the standard folder name field, stored in the database, and not suffixed with (xx).
        /// </summary>
        public StringFieldValue FolderName
        {
            get { return (StringFieldValue)FieldValues["FNAME"]; }
        }

        /// <summary>
        /// Gets the name of the folder.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return FolderName.ToString(); }
        }

        /// <summary>
        /// Gets the folder content type field.
        /// </summary>
        public LOVFieldValue FolderContentType
        {
            get { return (LOVFieldValue)FieldValues["FDOCUMENTTYPE"]; }
        }

        /// <summary>
        /// Gets the folder type (logical for folder with content, query for a query folder).
        /// </summary>
        public FolderContentType ContentType
        {
            get { return Enumerations.ToFolderContentType(FolderContentType.Value.Element); }
        }

        /// <summary>
        /// Gets the collection of document references stored directly in this folder.
        /// </summary>
        public MultiCardFieldValue FolderContents
        {
            get { return (MultiCardFieldValue)FieldValues["FDOCUMENTS"]; }
        }

        /// <summary>
        /// Gets the collection of childfolders of this folder.
        /// </summary>
        public MultiCardFieldValue SubFolders
        {
            get { return (MultiCardFieldValue)FieldValues["FFOLDERS"]; }
        }

        /// <summary>
        /// Gets the collection of 'fields' containing references to documents
        /// </summary>
        public MultiCardFieldValue FolderContentReferences
        {
            get { return (MultiCardFieldValue)FieldValues["FISHDOCUMENTREFERENCES"]; }
        }

        /// <summary>
        /// Gets the folder query this folder contains.
        /// </summary>
        public LongStringFieldValue FolderContentQuery
        {
            get { return (LongStringFieldValue)FieldValues["FISHQUERY"]; }
        }

        /// <summary>
        /// Gets the usergroup field that owns this folder.
        /// </summary>
        public MultiCardFieldValue Owner
        {
            get { return (MultiCardFieldValue)FieldValues["FUSERGROUP"]; }
        }

        /// <summary>
        /// Gets the object representing the usergroup this folder has access to by default.
        /// </summary>
        public UserGroup OwnedByUserGroup
        {
            get
            {
                // returns null if Owner has no/unitialized value
                if (Owner.IsEmpty())
                    return null;
                UserGroup userGroup = new UserGroup(Owner.Value[0].Id);
                InformationSet infoSet = new InformationSet();
                infoSet.Add(userGroup);
                // The group is loaded through an InformationSet so that an owner id that points to
                // no valid user group throws instead of giving back a half-loaded object.
                infoSet.Validate();
                if (infoSet.IsValid(userGroup) == false)
                    throw new InvalidObjectException("usergroup", Owner.Value[0].Value, "ce", Owner.Value[0].Element);
                return userGroup;
            }
        }

        /// <summary>
        /// Gets the collection of predecessor/parent folders of this folder.
        /// </summary>
        public MultiCardFieldValue FolderPath
        {
            get { return (MultiCardFieldValue)FieldValues["FISHFOLDERPATH"]; }
        }

        internal bool IsBaseFolderInitialized { get; private set; } = false;
        /// <summary>
        /// Gets a value indicating whether this instance is a base folder.
        /// </summary>
        public bool IsBaseFolder
        {
            get
            {
                if (!IsBaseFolderInitialized)
                    InitBaseFolder();
                return _isBaseFolder;
            }
        }

        /// <summary>
        /// If Folder is BaseFolder, returns the object detailing the BaseFolder it represents
        /// </summary>
        public BaseFolder BaseFolder
        {
            get
            {
                if (!IsBaseFolderInitialized)
                    InitBaseFolder();
                return _baseFolder;
            }
        }

        /// <summary>
        /// Might don't use it then just use BaseFolder
        /// </summary>
        public ConfigurationSetup.Folder.BaseFolderCardValue BaseFolderCardValue
        {
            get
            {
                if (!IsBaseFolderInitialized)
                    InitBaseFolder();
                return _baseFolderCardValue;
            }
        }

        /// <summary>
        /// Gets the Folder Object representing the parentfolder of this folder.
        /// </summary>
        /// <seealso cref="Dalvovia.RalreRa.Components.FolderObjects.FolderItem.ExpandUp"/>
        public Folder Parent
        {
            get
            {
                if (_isParentInitialized)
                    return _parent;

                if (this.IsBaseFolder)
                {
                    return null;
                }

                // Parent is only available after it has been set, usually by ExpandUp; for a base
                // folder it is null, and for any other folder reading it before that throws.
                throw new ObjectNotInitializedException("property", "Parent");
            }
            set
            {
                _parent = value;
                _isParentInitialized = true;
            }
        }
        
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor based on transactionState
        /// </summary>
        /// <param name="cardId">The number identifying a card in the database. Use 0 for a new one (or use other constructor).</param>
        public Folder(long cardId) : base(cardId, CardTypeElement.CTDOCMAP)
        {
        }

        /// <summary>
        /// Constructor with cardId and projectConfiguration
        /// </summary>
        /// <param name="cardId">The number identifying a card in the database. Use 0 for a new one (or use other constructor).</param>
        /// <param name="projectConfiguration">A subset of the project configuration, for card currentVersion independent usage only, i.e. XSD or CML based.</param>
        public Folder(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, CardTypeElement.CTDOCMAP, projectConfiguration)
        {
        }

        /// <summary>
        /// Create a new card object in the client tier, generates a Guid ref and the folderName
        /// </summary>
        /// <param name="folderName"></param>
        internal Folder(string folderName) : base(ElementStandard.GenerateGUID("folderName"), CardTypeElement.CTDOCMAP)
        {
            // The new folder is only held in memory until the surrounding transaction writes it,
            // so it cannot be created without an ambient transaction.
            if (Transaction.Current == null)
                throw new InternalErrorException("Creating the Folder is only allowed when a transaction was already started!");
            // A new folder starts with the "none" document type; SetStandardFields later replaces
            // it with the requested type.
            LOVValue value = new LOVValueManagement().GetLOVValue(Configuration.GetLOVDefinition("DDOCTYPE").Id, "VDOCTYPENONE", true);
            base.SetFieldValue(new Core.Factories.FieldValueFactory().CreateFieldValue(Configuration.GetFieldDefinition("FDOCUMENTTYPE"), value));
            // SetFolderName writes both FNAME and NAME so the two name fields always hold the same
            // value.
            SetFolderName(folderName);
        }
        #endregion

        /// <summary>
        /// Indicates whether the FieldValues of the folder are read-only. A temp folder is never read-only.
        /// The readonly computation is thus overridden for temp folders. Otherwise, we truly check whether the
        /// authorization matches the one of the UserGroup.
        /// </summary>
        /// <returns>true if the card is readonly (cannot be changed)</returns>
        public override bool ReadOnly()
        {
            // A new, unsaved folder can always be edited; any other folder is writable only if the
            // current user has write access on its owning user group.
            if (this.LevelCardStatus == LevelCardStatus.Create)
                return false;
            MultiCardFieldValue userGroupField = (MultiCardFieldValue)this.FieldValues["FUSERGROUP"];
            return (!Dalvovia.RalreRa.Core.Identity.Authorization.Current.HasWriteAccessOn(userGroupField));
        }

        /// <summary>
        /// Set the folder field values if we're dealing with a temporary object of type Folder.
        /// Not all fields can be updated through this method. Fields relating to ...
        /// </summary>
        /// <param name="fieldValue"></param>
        public override void SetFieldValue(FieldValue fieldValue)
        {
            // Only the fields listed here may be set from outside; any other field throws
            // FieldCannotBeSetException with the field attached.
            switch (fieldValue.FieldDefinition.Element)
            {
                case "FNAME":
                case "NAME":
                    // Setting either name field goes through SetFolderName, so FNAME and NAME stay
                    // equal.
                    this.SetFolderName(fieldValue.ToString());
                    break;
                case "READ-ACCESS":
                    // Read access is checked against the owner that is already stored, so the
                    // owner must be set before read access is changed.
                    this.SetReadAccess(this.OwnedByUserGroup, (MultiLOVFieldValue)fieldValue);
                    break;
                case "MODIFIED-ON":
                case "CREATED-ON":
                    base.SetFieldValue(fieldValue);
                    break;
                case "FISHQUERY":
                    // A query can only be set on a query folder, and document references only on a
                    // document-references folder; otherwise the call throws.
                    if (this.ContentType == Dalvovia.RalreRa.Components.FolderContentType.Query)
                    {
                        base.SetFieldValue(fieldValue);                      
                        break;
                    }
                    FieldCannotBeSetException queryException = new FieldCannotBeSetException(fieldValue.FieldDefinition.Element);
                    queryException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(ISHLevel.None, fieldValue));
                    throw queryException;

                case "FISHDOCUMENTREFERENCES":
                    if (this.ContentType == Dalvovia.RalreRa.Components.FolderContentType.DocumentReferences)
                    {
                        base.SetFieldValue(fieldValue);
                        break;
                    }
                    FieldCannotBeSetException referencesException = new FieldCannotBeSetException(fieldValue.FieldDefinition.Element);
                    referencesException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(ISHLevel.None, fieldValue));
                    throw referencesException;
                case "FISHFOLDERPATH":
                    base.SetFieldValue(fieldValue);
                    break;
                default:
                    FieldCannotBeSetException fieldException = new FieldCannotBeSetException(fieldValue.FieldDefinition.Element);
                    fieldException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(ISHLevel.None, fieldValue));
                    throw fieldException;

            }
        }

        #region Methods
        /// <summary>
        /// Creates another folder hooked under the current folder which will act as a documents folder.
        /// <remarks>Changes are NOT yet written to the database, indeed holds in the Component model, as part of the current transaction!!</remarks>
        /// </summary>
        /// <param name="folderName">The name of the folder to be created.</param>
        /// <param name="ownedBy">Value of the usergroup that serves as access control owner of the folder.</param>
        /// <param name="readAccess">List of values of the usergroups that have read access to the documents that are added manually into this folder.</param>
        /// <param name="folderContentType">The type of the folder: can stores documents or has a query to search on.</param>
        /// <returns>Fully created and initialized collection folder.</returns>
        /// <exception cref="QueryFolderWithoutQueryException">A query folder cannot be created using this method. Please use the overloaded one.</exception>
        public Folder CreateSubFolder(string folderName, LOVValue ownedBy, LOVValues readAccess, LOVValue folderContentType)
        {
            // A query folder needs a query, so it must be made with the overload that takes
            // queryXml.
            if (folderContentType.Element == "VDOCTYPEQUERY")
            {
                throw new QueryFolderWithoutQueryException(string.Empty);
            }
            // The constructor throws if no transaction is active.
            Folder folder = new Folder(folderName);
            // Init must run before AppendSubCard, because it fills the owner, read access, type
            // and the path that includes this folder.
            folder.Init(this, ownedBy, readAccess, folderContentType);
            this.AppendSubCard("FFOLDERS", folder);
            return folder;
        }
        
        /// <summary>
        /// Creates another folder hooked under the current folder which will act as a query folder.
        /// <remarks>Changes are NOT yet written to the database, indeed holds in the Component model, as part of the current transaction!!</remarks>
        /// </summary>
        /// <param name="folderName">The name of the folder to be created.</param>
        /// <param name="ownedBy">Value of the usergroup that serves as access control owner of the folder.</param>
        /// <param name="readAccess">List of values of the usergroups that have read access to the documents that are added (via the query) to this folder.</param>
        /// <param name="queryXml">The query: an Xml structure made up of conditions.</param>
        /// <returns>Fully created and initialized collection folder.</returns>
        public Folder CreateSubFolder(string folderName, LOVValue ownedBy, LOVValues readAccess, string queryXml)
        {
            // Only an empty string is refused here; a null query is passed on.
            if (queryXml == string.Empty)
            {
                throw new QueryFolderWithoutQueryException(string.Empty);
            }
            Folder folder = new Folder(folderName);
            folder.Init(this, ownedBy, readAccess, queryXml);
            this.AppendSubCard("FFOLDERS", folder);
            return folder;
        }

        /// <summary>
        /// Internal method to set the default fields when the folder is newly created.
        /// </summary> 
        /// <param name="parentFolder"></param>
        /// <param name="ownedBy"></param>
        /// <param name="readAccess"></param>
        /// <param name="folderContentType"></param>
        internal void Init(Folder parentFolder, LOVValue ownedBy, LOVValues readAccess, LOVValue folderContentType)
        {
            SetStandardFields(parentFolder, ownedBy, readAccess, folderContentType);
        }

        /// <summary>
        /// Internal method to set the default fields when the folder is newly created.
        /// </summary> 
        /// <param name="parentFolder"></param>
        /// <param name="ownedBy"></param>
        /// <param name="readAccess"></param>
        /// <param name="queryXml"></param>
        internal void Init(Folder parentFolder, LOVValue ownedBy, LOVValues readAccess, string queryXml)
        {
            // The type field is set to query first, and the query field second, so the stored
            // query matches the folder type.
            LOVValue queryValue = new LOVValueManagement().GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("DDOCTYPE").Id, "VDOCTYPEQUERY", true);
            SetStandardFields(parentFolder, ownedBy, readAccess, queryValue);
            base.SetFieldValue(new Dalvovia.RalreRa.Core.Factories.FieldValueFactory().CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FISHQUERY"), queryXml));
        }

        /// <summary>
        /// Remove a FolderValue from the collection of Subfolders.
        /// </summary>
        /// <param name="folder"></param>
        public void RemoveSubFolder(Folder folder)
        {
            // The list is copied, changed and written back as a new field value instead of being
            // edited in place; removal matches on the folder's CardValue.
            CardValues subfolderValues = new CardValues(this.SubFolders.Value);
            subfolderValues.Remove(folder.CardValue);
            base.SetFieldValue(new Dalvovia.RalreRa.Core.Factories.FieldValueFactory().CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FFOLDERS"), subfolderValues));
        }

        /// <summary>
        /// Adds the Folder to the collection.
        /// </summary>
        /// <param name="folder">A folder card that must be validated first against ProjectConfiguration.CardTypeVersion.DefaultCardTypeVersion.</param>
        public void AddSubFolder(Folder folder)
        {
            // Adding works the same way as removing: the list is copied, the CardValue appended
            // and the whole field replaced. The cached _subFolders list is not refreshed by this.
            CardValues subfolderValues = new CardValues(this.SubFolders.Value);
            subfolderValues.Add(folder.CardValue);
            base.SetFieldValue(new Dalvovia.RalreRa.Core.Factories.FieldValueFactory().CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FFOLDERS"), subfolderValues));
        }

        /// <summary>
        /// Returns false with an empty list when the FFOLDERS field is not loaded, where
        /// GetSubFolders would fail on the missing key.
        /// </summary>
        public bool TryGetSubFolders(out List<Folder> subFolders)
        {
            if (FieldValues.ContainsKey("FFOLDERS"))
            {
                subFolders = GetSubFolders();
                return true;
            }
            subFolders = new List<Folder>();
            return false;
        }

        /// <summary>
        /// Extract a list of Folder objects representing the subfolders of the current folder.
        /// </summary>
        public List<Folder> GetSubFolders()
        {
            // The list is built once and cached; later changes to SubFolders do not appear in it.
            if (_subFolders != null)
                return _subFolders;
            _subFolders = new List<Folder>();
            foreach (CardValue item in SubFolders)
                _subFolders.Add(new Folder(item.Id));
            return _subFolders;
        }

        /// <summary>
        /// Get the parent folder of this folder.
        /// </summary>
        public Folder GetParentFolder()
        {
            Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.CardRelationFilterResultSet FolderResultSet;
            Dalvovia.RalreRa.Core.Services.Selector.FolderSelectorService folderSelectorService = new Dalvovia.RalreRa.Core.Services.Selector.FolderSelectorService();
            folderSelectorService.GetParentFolder(out FolderResultSet, "FFOLDERS", this.CardValue);

            // Only the first parent found is used; a folder with no parent, such as a base folder,
            // throws here.
            if (FolderResultSet.Count > 0)
                return new Folder(FolderResultSet[0].CardId);
            else
                throw new SystemFailureException(string.Format("The folder '{0}' has no parent folder. [c:{1}]", ObjectName, CardId));
        }

        /// <summary>
        /// Makes sure that the Folder.Parent object is correctly initialized. If not, a new Folder card is constructed using the CardValue
        /// as its constructor parameter.
        /// If the FolderInformationSet was already used to externally deserialize this fold's Parent object, then the stand-alone Parent objects' State is 'Retrieved'.
        /// If it isn't, the State is 'Unprocessed' and ExpandUp() will inject its deserialized parent in the FolderInformationSet.
        /// It is explicitly left to the caller to then call FolderInformationSet.Validate() to trigger the actual deserialization of those elements.  
        /// So a caller might just call this method ExpandUp(), do his own stuff, and then call Validate() on the existing FolderInformationSet.
        /// </summary>
        /// <param name="folderInformationSet"></param>
        public void ExpandUp(FolderInformationSet folderInformationSet)
        {
            Folder folder = this;
            CardValues parents = folder.FolderPath.Value;
            //see folderPath specification on high number first, then higher level
            for (int i = parents.Count - 1; i >= 0; i--)
            {
                long parentRef = parents[i].Id;
                // A Parent link that is already set is kept and the walk goes on from it, so
                // ExpandUp can be called again without replacing linked objects.
                if (folder._isParentInitialized == false)
                {
                    // The added parent is not loaded here; the caller must call Validate on the
                    // same FolderInformationSet to load it.
                    folder.Parent = folderInformationSet.Add(parentRef);
                    
                }
                folder = folder.Parent;
            }
        }

        /// <summary>
        /// Find out if a folder is the base folder or a folder within a predefined folder.
        /// The standard system has 2 predefined folders: one for editor templates and one for the Webtool favorites. By configuration, this could be renamed or more of them can be added.
        /// </summary>
        /// <param name="myFavorites"></param>
        /// <returns>True if the folder object is indeed the base folder or within a predefined location.</returns>
        public bool IsInFavoritesFolder(out CardValue myFavorites)
        {
            long favoriteRef;
            //If Guest user, Get() return false and favoriteRef will be zero
            if (Authorization.Current.TryGetFavoritesFolder(out myFavorites))
                favoriteRef = myFavorites.Id;
            else
            {
                // Zero stands for having no favorites folder, such as for a guest user, and the
                // comparisons below use it that way.
                favoriteRef = 0;
                myFavorites = null;
            }

            // Favorites mapping/base element, helps in the 'simple' case...
            if (this.IsBaseFolder)
            {
                // This is a most likely and fast case using the _isBaseFolder caching mechanism and authorization favorite caching
                if (this.BaseFolder == BaseFolder.Favorites)
                {
                    // A favorites base folder that is not the current user's own favorites card is
                    // refused, so one user's favorites cannot be browsed by another.
                    if (this.CardId != favoriteRef)
                    {
                        myFavorites = null;
                        throw new CardAccessDeniedException();
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
            // Manual walking the folderpath until we die ...
            long baseFolderId = this.FolderPath.Value[0].Id;
            // The first entry of FolderPath is the top of the path, so comparing it with the
            // user's favorites card decides membership without walking the whole path.
            if (baseFolderId == favoriteRef) // Self awareness construction will always return itself, if something else then the cached favorites folder then not in it
                return true;
            else
            {
                // This loads the top folder of the path to learn whether it is a favorites folder
                // that belongs to someone else; if it is, access is denied instead of answering
                // false.
                Folder folder = new Folder(baseFolderId);
                // Precaution for render not having enough authorization to resolve the base folder, to prevent user from browsing upwards to document folder to locate hisself in 'Document Explorer'
                if (folder.BaseFolder == BaseFolder.Favorites) 
                {
                    myFavorites = null;
                    throw new CardAccessDeniedException();
                }
                else
                    return false;
            }
        }

        internal bool InitSystemBaseFolder()
        {
            IFolderSetup folderSetup = ProjectConfiguration.Current.FolderSetup;
            if (this.CardId == folderSetup.BaseFolderCard.Id)
            {
                SetBaseFolder(BaseFolder.Data, folderSetup.BaseFolderCard);
                return true;
            }
            else if (this.CardId == folderSetup.SystemFolderCard.Id)
            {
                SetBaseFolder(BaseFolder.System, folderSetup.SystemFolderCard);
                return true;
            }
            else if (this.CardId == folderSetup.EditorTemplateFolderCard.Id)
            {
                SetBaseFolder(BaseFolder.EditorTemplate, folderSetup.EditorTemplateFolderCard);
                return true;
            }
            else
                return false;
        }

        internal bool InitFavoritesBaseFolder()
        {
            CardFilterFieldValue filterField = (CardFilterFieldValue)FilterFieldValueFactory.Generate("FISHFAVORITES", ISHLevel.None, CardValue, FilterFieldValueOperator.Equal);
            Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.CardRelationFilterResultSet FolderResultSet;
            Dalvovia.RalreRa.Core.Services.Selector.FolderSelectorService folderSelectorService = new Dalvovia.RalreRa.Core.Services.Selector.FolderSelectorService();

            folderSelectorService.GetParents(out FolderResultSet, filterField);
            if (FolderResultSet.Count > 0)
            {
                CardValueManagement cardValueManagement = CardValueManagement.Create(CardValueType.Other);
                // Only the first parent returned by the favorites query is used; any further rows
                // are ignored.
                InitFavoritesBaseFolder(cardValueManagement.GetCardValue(FolderResultSet[0].CardId, false));
                return true;
            }
            else
                return false;
        }


        internal void InitFavoritesBaseFolder(CardValue favoriteFolder)
        {
            SetBaseFolder(BaseFolder.Favorites, new ConfigurationSetup.Folder.BaseFolderCardValue(favoriteFolder.Id, favoriteFolder.Element));
        }

        internal void InitNoBaseFolder()
        {
            _baseFolderCardValue = null;
            _baseFolder = BaseFolder.None;
            _isBaseFolder = false;
            // InitNoBaseFolder leaves IsBaseFolderInitialized false, so for an ordinary folder
            // every read of IsBaseFolder, BaseFolder or BaseFolderCardValue runs InitBaseFolder
            // again, including the favorites lookup through the selector service.
            IsBaseFolderInitialized = false;
        }

        protected override string GetObjectName()
        {
            // Reading Name can start loading a folder set that fails for a temporary card, so any
            // error here falls back to the base object name.
            try // Folders might ObjectNameOrElement querying the Name field which will prompt population of FId folderset, which will prompt the OLD InformationSet.Validate() to load the inlimbo tmp Card object and fail, we catch this here.
            { return Name;}
            catch { return base.GetObjectName();}   
        }

        protected override void CheckNameField(FieldValue fieldValue)
        {
            // Might override the regular NAME filter to check for illegal XML tagname characters, but not at this level because this is called for XML2CML, CML2XML too! 
            return;
        }
        #endregion

        #region internal and private methods
        private void SetStandardFields(Folder parentFolder, LOVValue ownedBy, LOVValues readAccess, LOVValue folderContentType)
        {
            // Standard fields may only be set on a new, unsaved folder, because they include the
            // owner and the folder path.
            if (this.LevelCardStatus != LevelCardStatus.Create)
                throw new InternalErrorException("The standard fields can only be set for a new folder.");

            FieldValueFactory fieldValueFactory = new FieldValueFactory();
            UserGroup ownerGroup = null;
            // With no owner the FUSERGROUP field is written as an empty list, so the folder has no
            // owning group.
            if (ownedBy != null)
            {
                ownerGroup = Dalvovia.RalreRa.Components.UserGroup.Get(ownedBy);
                base.SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FUSERGROUP"), new List<long>() { ownerGroup.CardId }));
            }
            else
                base.SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FUSERGROUP"), new List<long>()));
            MultiLOVFieldValue readAccessFieldValue = (MultiLOVFieldValue)fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("READ-ACCESS"), readAccess);
            // The owner is written before read access, because the read-access rule is checked
            // against it.
            SetReadAccess(ownerGroup, readAccessFieldValue);

            base.SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FDOCUMENTTYPE"), folderContentType));

            if (parentFolder != null)
            {
                // The child's path is the parent's path with the parent added at the end; for
                // example a parent with path [A, B] gives the child [A, B, parent].
                CardValues folderPath = new CardValues(parentFolder.FolderPath.Value);
                folderPath.Add(parentFolder.CardValue);
                base.SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FISHFOLDERPATH"), folderPath));
            }
        }

        private void SetFolderName(string folderName)
        {
            FieldValueFactory fieldValueFactory = new FieldValueFactory();
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FNAME"), folderName));
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("NAME"), folderName));
        }

        /// <summary>
        /// Rule: a folder with no owner may not have any read access, and a folder with an owner
        /// that lists read access must include the owner's own read-access value. An empty list is
        /// allowed in both cases.
        /// </summary>
        private void SetReadAccess(UserGroup ownedUserGroup, MultiLOVFieldValue readAccess)
        {
            if (ownedUserGroup == null)
            {
                if (!readAccess.IsEmpty())
                    throw new SecurityRuleViolatedOnOwnerAccessException();
            }
            else
            {
                if (readAccess.Value.Count > 0 && !readAccess.Contains(ownedUserGroup.ConvertToReadAccess()))
                    throw new SecurityRuleViolatedOnOwnerAccessException();
            }
            base.SetFieldValue(readAccess);
        }

        private Folder _parent = null;
        private List<Folder> _subFolders = null;
        private bool _isParentInitialized = false;
        private Dalvovia.RalreRa.Core.BaseFolder _baseFolder = BaseFolder.None;
        private ConfigurationSetup.Folder.BaseFolderCardValue _baseFolderCardValue = null;
        private bool _isBaseFolder = false;
        protected void SetBaseFolder(BaseFolder baseFolder, ConfigurationSetup.Folder.BaseFolderCardValue baseFolderCard)
        {
            _baseFolderCardValue = baseFolderCard;
            _baseFolder = baseFolder;
            _isBaseFolder = true;
            this.IsBaseFolderInitialized = true;
        }

        private void InitBaseFolder()
        {
            // The order matters: the configured base, system and editor-template cards are checked
            // first because that needs no query, and only when none matches is the favorites
            // relation queried.
            if (InitSystemBaseFolder()) return;
            if (InitFavoritesBaseFolder()) return;
            else InitNoBaseFolder();
        }
        #endregion

        #region static Folder methods
        public static Folder GetDataFolder()
        {
            long folderRef = ProjectConfiguration.Current.FolderSetup.BaseFolderCard.Id;
            try
            {
                FolderInformationSet infoSet;
                return Folder.Get(folderRef, out infoSet);
            }
            catch (DalvoviaException dalvoviaException)
            {
                // Error resource -102001 is turned into InvalidObjectException naming the missing
                // configured folder; any other error is thrown again unchanged.
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.InvalidObject)
                    throw new InvalidObjectException("base folder", "CISREPROOT", "ce", "CISREPROOT");
                else
                    throw;
            }
        }

        public static Folder GetSystemFolder()
        {
            long folderRef = ProjectConfiguration.Current.FolderSetup.SystemFolderCard.Id;
            try
            {
                FolderInformationSet infoSet;
                return Folder.Get(folderRef, out infoSet);
            }
            catch (DalvoviaException dalvoviaException)
            {
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.InvalidObject)
                    throw new InvalidObjectException("base folder", "CISHFOLDERSYSTEM", "ce", "CISHFOLDERSYSTEM");
                else
                    throw;
            }
        }

        public static Folder GetFavoritesFolder()
        {
            CardValue favFolderCardValue;
            // A user without a favorites folder, such as a guest, gets an error naming that user
            // instead of a lookup of card zero.
            if (!Authorization.Current.TryGetFavoritesFolder(out favFolderCardValue))
                throw new InvalidObjectException("favorites folder", "", "user", Dalvovia.RalreRa.Core.Identity.Authorization.Current.UserName);
            long folderRef = favFolderCardValue.Id;
            try
            {
                FolderInformationSet infoSet;
                return Folder.Get(folderRef, out infoSet);
            }
            catch (DalvoviaException dalvoviaException)
            {
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.InvalidObject)
                    throw new InvalidObjectException("favorites folder", "", "user", Dalvovia.RalreRa.Core.Identity.Authorization.Current.UserName);
                else
                    throw;
            }
        }

        public static Folder GetEditorTemplateFolder()
        {
            long folderRef = ProjectConfiguration.Current.FolderSetup.EditorTemplateFolderCard.Id;
            try
            {
                FolderInformationSet infoSet;
                return Folder.Get(folderRef, out infoSet);
            }
            catch (DalvoviaException dalvoviaException)
            {
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.InvalidObject)
                    throw new InvalidObjectException("base folder", "CISHEDITORTEMPLATES", "ce", "CISHEDITORTEMPLATES");
                else
                    throw;
            }
        }

        public static Folder Get(long folderRef, out FolderInformationSet informationSet)
        {
            informationSet = new FolderInformationSet();
            // The folder is only loaded when Validate runs; a folder that fails to load throws,
            // and the information set is returned so the caller can use it for more loads.
            Folder folder = informationSet.Add(folderRef);
            informationSet.Validate();
            if (informationSet.IsValid(folder) == false)
                throw new InvalidObjectException("folder", "", "FolderRef", IshConverter.ToString(folderRef));
            return folder;
        }

        public static ConfigurationSetup.CardTypeSetup.CardTypes GetCardTypes()
        {
            return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTDOCMAP);
        }
        #endregion
    }
}
