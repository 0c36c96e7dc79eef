using System;
using System.IO;
using System.Transactions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using CardTypeSetup = Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Core
{
    ///<summary>
    /// Controls a document card, its action and data.
    ///</summary>
    public class DocumentCard
    {
        private Configuration.Database.DatabaseCommand _databaseCommand;

        /// <summary>
        /// Gets the CardId of the object
        /// </summary>
        public long CardId { get; private set; }

        /// <summary>
        /// Gets the ISHType of the card
        /// </summary>
        public ISHType IshType => CardType.IshType;

        /// <summary>
        /// Gets the ISHLevel of the Card
        /// </summary>
        public ISHLevel IshLevel => CardType.IshLevel;

        /// <summary>
        /// Collection of all fieldvalues for the card
        /// </summary>
        public FieldValues FieldValues { get; }

        /// <summary>
        /// Gets the card type (only defined in CardType DocumentCard)
        /// </summary>
        public CardTypeSetup.CardType CardType { get; }

        public CardTypeElement CardTypeElement => CardType.CardTypeElement;

        /// <summary>
        /// gets the id of the EDT
        /// </summary>
        public long? EDTId { get; private set; }

        /// <summary>
        /// Gets the size of the object
        /// </summary>
        public long Size { get; private set; }

        /// <summary>
        /// Gets the PageId of object
        /// </summary>
        public long PageId { get; private set; }

        /// <summary>
        /// Gets the element of the object
        /// </summary>
        public string Element { get; private set; }

        ///<summary>
        /// Gets the parent of this object
        ///</summary>
        public LevelCard ParentCard { get; }

        /// <summary>
        /// Reflects the current status of the card, after an commit the card status will be set to read
        /// </summary>
        public DocumentCardStatus Status { get; private set; }

        /// <summary>
        /// Gets the valid state of this card.
        /// e.g. If a card is created the card is not valid if it has a new CardId set to zero(0)
        /// </summary>
        public bool Validated { get; private set; }

        /// <summary>
        /// Gets the boolean value if references to this document card should be deleted when this card gets deleted.
        /// </summary>
        public bool CascadeDeleteReferences => ProjectConfiguration.Current.CascadeDeleteReferences(CardType.Element);

        #region Constructor

        ///<summary>
        /// Constructs a DocumentCard based on the element and cardId.
        ///</summary>
        ///<param name="parentCard">parent card from which this Image is included</param>
        ///<param name="cardId">The only valid identifier (Potentially no recurring like element names) for a card.</param>
        ///<param name="element">The current name of the document.</param>
        public DocumentCard(LevelCard parentCard, long cardId, string element)
        {
            // Each card gets its own database command, which is used for stream and rename
            // operations.
            _databaseCommand = ProjectConfiguration.Current.DatabaseConfiguration.GenerateDatabaseCommand();
            CardId = cardId;
            Element = element;
            // Every document card uses the ELECTRONIC DOCUMENT card type, whatever the element is.
            CardType = ProjectConfiguration.Current.GetCardType("ELECTRONIC DOCUMENT"); // We can only construct a Document from existing cards!
            PageId = 0;
            Size = 0;
            EDTId = null;
            ParentCard = parentCard;
            Validated = false;
            Status = DocumentCardStatus.Read;
            FieldValues = new FieldValues();

        }

        ///<summary>
        /// Constructs a DocumentCard based on the CardValue.
        ///</summary>
        ///<param name="parentCard">parent card from which this Image is included</param>
        ///<param name="cardValue">Valid CardValue minimally containing the CardId and Element</param>
        public DocumentCard(LevelCard parentCard, CardValue cardValue)
        {
            if (cardValue == null)
            {
                throw new RequiredParameterNotFoundException(nameof(cardValue));
            }
            _databaseCommand = ProjectConfiguration.Current.DatabaseConfiguration.GenerateDatabaseCommand();
            CardId = cardValue.Id;
            Element = cardValue.Element;
            CardType = ProjectConfiguration.Current.GetCardType("ELECTRONIC DOCUMENT"); // Hardcoded to ELECTRONIC DOCUMENT
            PageId = 0;
            Size = 0;
            EDTId = null;
            ParentCard = parentCard;
            Validated = false;
            Status = DocumentCardStatus.Read;
            FieldValues = new FieldValues();
        }

        /// <summary>
        /// Construct a 'new' DocumentCard.<br/>
        /// This card only has a generated element name and an (not yet) initialized cardid making it only valid to be inserted in the RalreRa database.
        /// </summary>
        /// <param name="parentCard">The parent folder where this document should be added to</param>
        /// <param name="edtId">The EDTId of the document</param>
        protected DocumentCard(LevelCard parentCard, long edtId)
        {
            _databaseCommand = ProjectConfiguration.Current.DatabaseConfiguration.GenerateDatabaseCommand();
            // This is a placeholder id that cannot be valid. Commit rejects any id of zero or
            // below, so InitializeCard must assign a real id first.
            CardId = -91919300;                                                                    // Temporarely not a valid card
            CardType = ProjectConfiguration.Current.GetCardType("ELECTRONIC DOCUMENT");            // Hardcoded to ELECTRONIC DOCUMENT
            // The element name is generated before the NAME field is set below, which copies this
            // name.
            Element = GenerateNewElementName();
            PageId = 0;
            Size = 0;
            EDTId = edtId;
            ParentCard = parentCard;
            Validated = false;
            Status = DocumentCardStatus.Create;
            // The initial SetFieldValue calls below do not change Status to Update because Status
            // is already Create. They still require that the parent is not read-only.
            FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
            FieldValues = new FieldValues();
            // add all the empty fields.
            foreach (var fieldDefinition in ProjectConfiguration.Current.GetFieldDefinitions("ELECTRONIC DOCUMENT"))
            {
                // Derived fields are left out of the collection entirely, so SetFieldValue on a
                // derived field would fail to find it.
                if (fieldDefinition.Type == FieldType.Derived) continue; // Don't add derived fields to avoid dead-lock condition when they're updated
                FieldValues.Add(fieldDefinition, fieldValueFactory.CreateFieldValue(fieldDefinition));
            }
            // However, do set the initial field values
            SetFieldValue(fieldValueFactory.CreateFieldValue("CREATED-ON", BlockTimeStampHelper.Get()));
            SetFieldValue(fieldValueFactory.CreateFieldValue("NAME", Element));
            SetFieldValue(fieldValueFactory.CreateFieldValue("EDT", edtId));
        }
        #endregion

        /// <summary>
        /// Gets a database stream on the page data of this card.
        /// </summary>
        /// <returns></returns>
        public Dalvovia.RalreRa.Configuration.Database.DatabaseStream GetStream()
        {
            var pageTableDefinition = ProjectConfiguration.Current.TableSetup["ALL_PAGES"];
            return _databaseCommand.CreateStream(
                                        pageTableDefinition
                                        , pageTableDefinition["PAGE_FILE"]
                                        , pageTableDefinition["PAGE_ID"]
                                        , PageId);
        }

        /// <summary>
        /// Stores the inputstream in the database
        /// </summary>
        /// <param name="inStream">Valid inputstream with the data.</param>
        public void SetStream(System.IO.Stream inStream)
        {
            // This overload uses the project-wide transaction timeout.
            SetStream(inStream, ProjectConfiguration.Current.TransactionTimeOut);
        }
        /// <summary>
        /// Stores the inputstream in the database with a given timeout for the stream when adding lob data DML using multiple calls.
        /// </summary>
        /// <param name="inStream">Valid inputstream with the data.</param>
        /// <param name="transactionTimeOut">The timeout value for the dml operations when adding lob stream dml using multiple calls.</param>
        public void SetStream(System.IO.Stream inStream, TimeSpan transactionTimeOut)
        {
            // The LOB write spans several calls, so an ambient transaction is required for it to
            // commit or roll back as a whole.
            if (System.Transactions.Transaction.Current == null)
            {
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("The 'SetStream' method is only implemented when a transaction is started!");
            }
            if (ParentCard.ReadOnly())
            {
                throw new ObjectIsReadOnlyException("object", ParentCard.Element, string.Empty, ParentCard.CardId.ToString(), ParentCard.Element, ParentCard.CardType.Element);
            }
            // The length is read before writing, so the stream must support Length. Size is only
            // updated after a successful write.
            long size = inStream.Length;

            var pageTableDefinition = ProjectConfiguration.Current.TableSetup["ALL_PAGES"];
            _databaseCommand.SetStream(
                                        pageTableDefinition
                                        , pageTableDefinition["PAGE_FILE"]
                                        , pageTableDefinition["PAGE_LENGTH"]
                                        , pageTableDefinition["PAGE_ID"]
                                        , PageId
                                        , inStream
                                        , transactionTimeOut);
            Size = size;
        }

        /// <summary>
        /// Renames a card with the provided name
        /// </summary>
        /// <exception cref="Dalvovia.Utilities.Common.Exceptions.NotImplementedException">An exception if the change is not executed in the context of a Transaction</exception>
        /// <param name="newElementName">The name of the element to modify in the database</param>
        public void Rename(string newElementName)
        {
            if (System.Transactions.Transaction.Current == null)
            {
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("The 'Rename' method is only implemented when a transaction is started!");
            }
            if (ParentCard.ReadOnly())
            {
                throw new ObjectIsReadOnlyException("object", ParentCard.Element, string.Empty, ParentCard.CardId.ToString(), ParentCard.Element, ParentCard.CardType.Element);
            }
            if (string.IsNullOrEmpty(newElementName))
            {
                throw new RequiredParameterNotFoundException(nameof(newElementName));
            }

            // Element and NAME change before the database rename. If the rename throws, the
            // in-memory card already carries the new name.
            Element = newElementName;
            FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
            SetFieldValue(fieldValueFactory.CreateFieldValue("NAME", Element));
            CardValue cardvalue = CardValueManagement.Create(CardTypeElement).GetCardValue(CardId);
            // This looks up the current card value by id to perform the rename.
            _databaseCommand.Rename(cardvalue, newElementName);
        }

        /// <summary>
        /// Switches the EDT of the current card to the provided EDTId
        /// </summary>
        /// <param name="edtId">The id of the EDT</param>
        /// <exception cref="Dalvovia.Utilities.Common.Exceptions.NotImplementedException">An exception if the change is not executed in the context of a Transaction</exception>
        public void SetEdt(long edtId)
        {
            if (System.Transactions.Transaction.Current == null)
            {
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("The 'SetEdt' method is only implemented when a transaction is started!");
            }
            // Unlike Rename and SetStream, this does not check whether the parent is read-only
            // here; SetFieldValue performs that check.
            EDTId = edtId;
            FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
            SetFieldValue(fieldValueFactory.CreateFieldValue("EDT", edtId));
        }

        /// <summary>
        /// Based on the way a card is modified the correct update action will be executed in the database after a commit.
        /// </summary>
        /// <returns>The action to execute.</returns>
        public DocumentCardAction Action()
        {
            switch (Status)
            {
                case DocumentCardStatus.Deleted:
                    // A card that was committed as deleted has no further action and must not be
                    // processed again.
                    throw new SystemFailureException("You cannot ask an action on a deleted card.");
                case DocumentCardStatus.Read:
                    return DocumentCardAction.NoAction;
                case DocumentCardStatus.FlaggedForDeletion:
                    return DocumentCardAction.Delete;
                default:
                    // Create and Update statuses are resolved by the field states. A Create card
                    // with no updated fields returns NoAction.
                    return CalculateDocumentCardAction();
            }
        }

        /// <summary>
        /// Update a field in the card
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <exception cref="ObjectIsReadOnlyException">The attempted update is on a readonly card (are you mutating a read-only repository?)</exception>
        /// <exception cref="SystemFailureException">You are performing an unsupported action (updating a card while 'Deleted/FlaggedForDeletion').</exception>
        public void SetFieldValue(FieldValue fieldValue)
        {
            if (ParentCard.ReadOnly())
            {
                throw new ObjectIsReadOnlyException("object", ParentCard.Element, string.Empty, ParentCard.CardId.ToString(), ParentCard.Element, ParentCard.CardType.Element);
            }
            if (Status == DocumentCardStatus.Deleted || Status == DocumentCardStatus.FlaggedForDeletion)
            {
                throw new SystemFailureException("You are not allowed to update a deleted card.");
            }
            // The indexer throws when the field is not part of the card, for example a derived
            // field on a new card.
            if (FieldValues[fieldValue.FieldDefinition.Element].Update(fieldValue) != FieldValueStatus.Valid)
            {
                // Only the first effective change on a read card stamps MODIFIED-ON. The recursive
                // call then sees Status Update and does not recurse again.
                if (Status == DocumentCardStatus.Read)
                {
                    Status = DocumentCardStatus.Update;
                    FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
                    SetFieldValue(fieldValueFactory.CreateFieldValue("MODIFIED-ON", BlockTimeStampHelper.Get()));
                }
            }
        }


        /// <summary>
        /// Flags the card for deletion.
        /// </summary>
        /// <exception cref="ObjectIsReadOnlyException">No mutations allowed, readonly</exception>
        /// <exception cref="SystemFailureException">The card was never created or was already deleted.</exception>
        public void FlagForDeletion()
        {
            if (ParentCard.ReadOnly())
            {
                throw new ObjectIsReadOnlyException("object", ParentCard.Element, string.Empty, ParentCard.CardId.ToString(), ParentCard.Element, ParentCard.CardType.Element);
            }
            switch (Status)
            {
                // A card that was never stored cannot be deleted. The caller should discard the
                // object instead.
                case DocumentCardStatus.Create:
                    throw new SystemFailureException("You cannot delete a card, that card was not yet created.");
                case DocumentCardStatus.Deleted:
                    throw new SystemFailureException("The card was already deleted.");
                default:
                    // Deletion from Read or Update both end up here, and any pending field updates
                    // are then ignored by Action.
                    Status = DocumentCardStatus.FlaggedForDeletion;
                    return;
            }
        }

        #region Dataprovider related functions
        internal void InitializeCard(long cardId, long pageId)
        {
            if (Status != DocumentCardStatus.Create)
            {
                throw new SystemFailureException("You are only allowed to set the CardId when the status is 'Create'");
            }
            // This guards against assigning the id twice, because a valid id is always positive.
            if (CardId > 0)
            {
                throw new SystemFailureException("You are only allowed to set the CardId when it is empty.");
            }
            CardId = cardId;
            PageId = pageId;
        }

        /// <summary>
        /// Commit the current state of the card.<br/>
        /// - If a card is deleted the card is marked as deleted (no subsequent operations can be performed)<br/>
        /// - If card is created/updated make sure that the CardId is properly initalized and all FieldValues are committed.
        /// </summary>
        public void Commit()
        {
            if (Status == DocumentCardStatus.FlaggedForDeletion)
            {
                Status = DocumentCardStatus.Deleted;
                Validated = false;
            }
            else if (Status == DocumentCardStatus.Create || Status == DocumentCardStatus.Update)
            {
                // A new card must have received its database id through InitializeCard before it
                // can be committed.
                if (CardId <= 0)
                {
                    throw new ObjectNotInitializedException("card", Element);
                }
                foreach (FieldValue fieldValue in FieldValues)
                {
                    // Field values must be committed before the card. A leftover Updated field
                    // means the store step was skipped.
                    if (fieldValue.Status == FieldValueStatus.Updated)
                    {
                        throw new SystemFailureException("Before committing the DocumentCard all FieldValues should be committed and valid.");
                    }
                }
                Status = DocumentCardStatus.Read;
                Validated = true;
            }
        }


        /// <summary>
        /// This sets the stored page, size and EDT without any status check, and marks the card
        /// validated.
        /// </summary>
        internal void Validate(long pageId, long size, long edtId)
        {
            PageId = pageId;
            Size = size;
            EDTId = edtId;
            Validated = true;
        }

        #endregion

        #region Private funcions

        protected string GenerateNewElementName()
        {
            return new ElementName("documentCard").ToString();
        }

        private DocumentCardAction CalculateDocumentCardAction()
        {
            var action = DocumentCardAction.NoAction;
            foreach (FieldValue fieldValue in FieldValues)
            {
                // Skip the binary fields, we use a seperate call to store them.
                if (fieldValue.FieldDefinition.Element == "IS_PAGE")
                {
                    continue;
                }

                switch (fieldValue.Status)
                {
                    case FieldValueStatus.Updated:
                        // The last updated field decides the action, and it depends only on the
                        // card status, so any updated field gives the same result.
                        if (Status == DocumentCardStatus.Create)
                        {
                            action = DocumentCardAction.Create;
                        }
                        else
                        {
                            action = DocumentCardAction.Update;
                        }
                        break;
                    case FieldValueStatus.InvalidValue:
                        throw new FieldValueException(ExceptionConstants.ResourceIds.InvalidValueLevelCard, this, fieldValue);
                    case FieldValueStatus.NotEnoughValues:
                        // A Min of 1 means a single required value is missing, which gets its own
                        // message; other minimums share a different one.
                        if (fieldValue.FieldDefinition.Min == 1)
                        {
                            throw new FieldValueException(ExceptionConstants.ResourceIds.MissingValueLevelCard, this, fieldValue);
                        }
                        else
                        {
                            throw new FieldValueException(ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard, this, fieldValue);
                        }
                    case FieldValueStatus.TooManyValues:
                        throw new FieldValueException(ExceptionConstants.ResourceIds.TooManyValuesLevelCard, this, fieldValue);
                }
            }
            return action;
        }

        #endregion
    }
}
