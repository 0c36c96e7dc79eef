using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Components.Factories;

namespace Dalvovia.RalreRa.Components.TranslationJobObjects
{
    /// <summary>TranslationJob object</summary>
    public class TranslationJob : NoneCard
    {
        #region Constructors
        /// <summary>
        /// Get existing object
        /// </summary>
        /// <param name="cardId"></param>
        public TranslationJob(long cardId) : base(cardId, CardTypeElement.CTTRANSJOB)
        {
        }

        /// <summary>
        /// Get existing object using a specific configuration
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="projectConfiguration"></param>
        public TranslationJob(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, CardTypeElement.CTTRANSJOB, projectConfiguration)
        {
        }

        /// <summary>
        /// Create new translation job
        /// </summary>
        public TranslationJob() : base(ElementStandard.GenerateGUID("translationJobName"), CardTypeElement.CTTRANSJOB, null)
        {
        }
        #endregion constructors

        #region Properties

        /// <summary>The TranslationJob stringobjectname</summary>
        public StringFieldValue TranslationJobName
        {
            get { return (StringFieldValue)this.FieldValues["FNAME"]; }
        }

        /// <summary>The TranslationJob stringobjectname</summary>
        public string Name
        {
            get { return TranslationJobName.ToString(); }
        }

        /// <summary>The TranslationJob status</summary>
        public LOVFieldValue Status
        {
            get { return (LOVFieldValue)this.FieldValues["FISHTRANSJOBSTATUS"]; }
        }
        #endregion properties

        #region Public Static Methods
        /// <summary>
        /// Retrieves a TranslationJob based on on the TranslationJobId supplied
        /// </summary>
        /// <param name="translationJobId">The TranslationJobId of the TranslationJob being retrieved</param>
        /// <returns>Result TranslationJob</returns>
        /// <exception cref="InvalidObjectException">Thrown whenever the requested TranslationJob does not exist</exception>
        public static TranslationJob Get(string translationJobId)
        {
            InformationSet informationSet;
            return Get(translationJobId, out informationSet);
        }

        /// <summary>
        /// Retrieves a TranslationJob based on on the TranslationJobId supplied
        /// </summary>
        /// <param name="translationJobId">The TranslationJobId of the TranslationJob being retrieved</param>
        /// <param name="informationSet">Pass back all relevant the read information</param>
        /// <returns>Result TranslationJob</returns>
        /// <exception cref="InvalidObjectException">Thrown whenever the requested TranslationJob does not exist</exception>
        public static TranslationJob Get(string translationJobId, out InformationSet informationSet)
        {
            informationSet = new InformationSet();
            ObjectFilterResultSet objectFilterResultSet;
            (new Core.Services.Selector.TranslationJobSelectorService()).Filter(out objectFilterResultSet, translationJobId);
            // A job that is missing or not visible to the filter raises the same exception as one
            // that fails validation.
            if (objectFilterResultSet.Count == 0)
            {
                throw new InvalidObjectException("TranslationJob", translationJobId, "ce", translationJobId);
            }
            else
            {
                TranslationJob translationJob = new TranslationJob(objectFilterResultSet[0].NoneCardId);
                informationSet.Add(translationJob);
                // The job is validated within the information set before it is returned, so a job
                // that exists but is invalid is also reported as not found.
                informationSet.Validate();
                if (!(informationSet.IsValid(translationJob)))
                {
                    throw new InvalidObjectException("TranslationJob", translationJobId, "ce", translationJobId);
                }

                return translationJob;
            }
        }

        /// <summary>
        /// returns a cardtype instance representing the cardtype and all metadata information
        /// </summary>
        public static CardTypes GetCardTypes()
        {
            return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTTRANSJOB);
        }
        #endregion public methods

        #region Public Methods
        // overrides
        /// <summary>
        /// Sets the value of a field that is identified by its field id in the current card type
        /// Remarks: performs name-checking
        /// </summary>
        /// <param name="fieldValue">The field's value</param>
        public override void SetFieldValue(FieldValue fieldValue)
        {
            switch (fieldValue.FieldDefinition.Element)
            {
                // FNAME and NAME are kept equal: setting either one writes the same string into
                // both fields.
                case "FNAME":
                case "NAME":
                    SetTranslationJobName(fieldValue.ToString());
                    break;
                // security beneath here
                case "FISHLEASEDBY":
                    // The lease owner is stored first, then the lease time is stamped with the
                    // current UTC time, so every lease change also refreshes FISHLEASEDON.
                    base.SetFieldValue(fieldValue); //def
                    SetTranslationJobLeasedOn();
                    break;
                default:
                    base.SetFieldValue(fieldValue); //def
                    break;
            }
        }

        /// <summary>
        /// Sets only the standard fields of a translationjob. Cannot be done through SetFieldValue because this uses
        /// trigger to force ReadAccess to include WriteAccess
        /// 
        /// </summary>
        /// <param name="writeAccess">UserGroups can write to Translationjob</param>
        /// <param name="readAccess">UserGroup can read from this Translationjob</param>
        public void SetStandardFields(LOVValues writeAccess, LOVValues readAccess)
        {
            FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
            // An empty write list leaves FUSERGROUP untouched on an existing job, but a new job
            // gets an explicit empty list so the field is always present.
            if (writeAccess.Count != 0)
            {
                // Set values
                List<long> userGroupCardIds = new List<long>();
                foreach (LOVValue value in writeAccess)
                {
                    // Each LOV value is resolved to its user group card, because FUSERGROUP stores
                    // card ids rather than LOV values.
                    UserGroup userGroup = Dalvovia.RalreRa.Components.UserGroup.Get(value);
                    userGroupCardIds.Add(userGroup.CardId);
                }

                // Store write access
                base.SetFieldValue(fieldValueFactory.CreateFieldValue(base.Configuration.GetFieldDefinition("FUSERGROUP"), userGroupCardIds));
            }
            else if (this.LevelCardStatus == LevelCardStatus.Create)
            {
                base.SetFieldValue(fieldValueFactory.CreateFieldValue(base.Configuration.GetFieldDefinition("FUSERGROUP"), new List<long>()));
            }

            // Store read access (must be called after so it can be checked against FUSERGROUP)
            MultiLOVFieldValue readAccessFieldValue = (MultiLOVFieldValue)fieldValueFactory.CreateFieldValue(base.Configuration.GetFieldDefinition("READ-ACCESS"), readAccess);
            // Read access is stored after FUSERGROUP so it can be checked against the write
            // groups; every write group must then appear in a non-empty read list, or
            // SetReadAccess throws.
            this.SetReadAccess(writeAccess, readAccessFieldValue);
        }

        #endregion Public Methods

        #region Protected Methods
        // method overrides
        /// <summary>
        /// Use the translationjob name, otherwise tag it invalid
        /// </summary>
        protected override string GetObjectName()
        {
            // When reading the name throws, for example because FNAME is absent, the base object
            // name is used so that naming never fails.
            try { return Name; }
            catch { return base.GetObjectName(); }
        }
        #endregion Protected Methods

        #region private Methods
        //setting business rule support
        private void SetTranslationJobName(string translationJobName)
        {
            FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(base.Configuration.GetFieldDefinition("FNAME"), translationJobName));
            base.SetFieldValue(fieldValueFactory.CreateFieldValue(base.Configuration.GetFieldDefinition("NAME"), translationJobName));
        }
        #endregion private Methods

        #region Security

        /// <summary>
        /// returns true whenever there is no writeaccess
        /// </summary>
        public override bool ReadOnly()
        {
            MultiCardFieldValue value = (MultiCardFieldValue)FieldValues["FUSERGROUP"];
            // A job counts as read-only whenever the current user has no write access through the
            // FUSERGROUP groups.
            return !Authorization.Current.HasWriteAccessOn(value);
        }

        // security support
        private void SetTranslationJobLeasedOn()
        {
            base.SetFieldValue(
                new FieldValueFactory(null).CreateFieldValue(
                    base.Configuration.GetFieldDefinition("FISHLEASEDON"),
                    DateTime.UtcNow
                    )
                );
        }
        private void SetReadAccess(LOVValues ownedUserGroups, MultiLOVFieldValue readAccess)
        {
            // Check value against possible write access
            if (ownedUserGroups.Count == 0)
            {
                // With no write groups, any read value at all is rejected: an empty write list
                // means read access must be empty too.
                if (!readAccess.IsEmpty(false))
                {
                    throw new SecurityRuleViolatedOnOwnerAccessException();
                }
            }
            else
            {
                // An empty read list is accepted even when write groups exist, so read access is
                // left open rather than forced to include the owners.
                if (readAccess.Value.Count > 0) // Only if there's an actual value
                {
                    foreach (LOVValue lovValue in ownedUserGroups)
                    {
                        // Each owning group must appear in the read list. For example, write {A,
                        // B} with read {A} throws, while read {A, B, C} passes.
                        if (!(readAccess.Contains(lovValue)))
                        {
                            throw new SecurityRuleViolatedOnOwnerAccessException();
                        }
                    }
                }
            }
            // The field is only stored after every check has passed, so a rejected value never
            // reaches the card.
            base.SetFieldValue(readAccess);
        }
        #endregion security
        #region CheckName
        protected override void CheckNameField(FieldValue fieldValue)
        {
            // Removed checkname, not a real reference
        }
        #endregion
    }

    /// <summary>
    /// Table row for TranslationJobContainer, not an instance. Attributes describe the expected layout of the row.
    /// </summary>
    public class TranslationJobContainer : TableRow, IIdentifiable
    {
        #region Static properties
        /// <summary>
        /// This table definition is static for user convenience.
        /// </summary>
        public static TableDefinition ContainerTableDefinition
        {
            get
            {
                return ProjectConfiguration.Current.TableSetup["ISH_TRANSJOBCONTAINER"];
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Create an instance from a search or database. Column and type of values is taken from the search result.
        /// </summary>        
        public TranslationJobContainer(Core.Table.Selector.FilterResultSetEntry filterResultSetEntry) : base(ContainerTableDefinition)
        {
            // The id is read from the raw result entry before the column values are copied, so the
            // id setter and the copy loop do not conflict over CONTAINERID.
            this.ContainerId = IshConverter.ToLong("ContainerId", filterResultSetEntry.ResultSetEntry["CONTAINERID"]);
            foreach (Core.Table.FieldValues.TableFieldValue fieldValue in filterResultSetEntry.Values)
            {
                // Columns already present, such as the id just set, are kept and not replaced by
                // the search copy.
                if (!this.Values.ContainsKey(fieldValue.ColumnDefinition.Name))
                {
                    this.Add(fieldValue);
                }
                // Selected columns are rewritten through their typed getters so the XML form
                // matches what the properties return; a missing required value throws here.
                if (fieldValue.ColumnDefinition.Name == "CARD_ID")
                {
                    this["CARD_ID"].XmlValue = this.CardId.ToString();
                }
                else if (fieldValue.ColumnDefinition.Name == "LOGICALID")
                {
                    this["LOGICALID"].XmlValue = this.LogicalId.ToString();
                }
                else if (fieldValue.ColumnDefinition.Name == "VERSIONNUMBER")
                {
                    this["VERSIONNUMBER"].XmlValue = this.VersionNumber;
                }
                else if (fieldValue.ColumnDefinition.Name == "CONTAINERTYPE")
                {
                    this["CONTAINERTYPE"].XmlValue = this.ContainerType.ToString();
                }
            }
        }

        /// <summary>
        /// Create an instance from a database or table row
        /// </summary>
        /// <param name="containerId"></param>
        public TranslationJobContainer(long containerId) : base(ContainerTableDefinition)
        {
            this.ContainerId = containerId;
        }
        #endregion
        #region Properties
        public long ContainerId
        {
            get
            {
                return this.GetRequiredNumberValue("CONTAINERID");
            }
            private set { this.SetValue("CONTAINERID", new long?(value)); }
        }

        public long ObjectId { get { return ContainerId; } }

        public long CardId
        {
            get
            {
                return this.GetRequiredNumberValue("CARD_ID");
            }
            set { this.SetValue("CARD_ID", new long?(value)); }
        }

        public string LogicalId
        {
            get
            {
                return this.GetRequiredStringValue("LOGICALID");
            }
            set { this.SetValue("LOGICALID", value); }
        }

        public string VersionNumber
        {
            get
            {
                return this.GetRequiredStringValue("VERSIONNUMBER");
            }
            set { this.SetValue("VERSIONNUMBER", value); }
        }

        public ISHTranslationJobContainerType ContainerType
        {
            get
            {
                string column;
                if (this.TryGetValue("CONTAINERTYPE", out column))
                {
                    return Dalvovia.RalreRa.Configuration.Enumerations.ToISHTranslationJobContainerType(column);
                }
                // A row without a CONTAINERTYPE value reads as Unknown instead of throwing.
                return ISHTranslationJobContainerType.Unknown;
            }
            set
            {
                // The enum is mapped to a card type and the card type's element name is stored,
                // which is the same string the getter converts back.
                CardType cardType = ProjectConfiguration.Current.GetCardType(Dalvovia.RalreRa.Configuration.Enumerations.ToCardTypeElement(value));
                this.SetValue("CONTAINERTYPE", cardType.Element);
            }
        }
        #endregion
    }

    /// <summary>
    /// Table row for TranslationJobExternalJob, not an instance. Attributes describe the expected layout of the row.
    /// </summary>
    public class TranslationJobExternalJob : TableRow, IIdentifiable
    {
        #region Static properties
        /// <summary>
        /// This table definition is static for user convenience.
        /// </summary>
        public static TableDefinition ExternalTranslationJobTableDefinition
        {
            get
            {
                return ProjectConfiguration.Current.TableSetup["ISH_EXTERNALTRANSJOB"];
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Create an instance from a search or database. Column and type of values is taken from the search result.
        /// </summary>        
        public TranslationJobExternalJob(Core.Table.Selector.FilterResultSetEntry filterResultSetEntry) : base(ExternalTranslationJobTableDefinition)
        {
            // The id is taken from the raw entry first; existing columns are then skipped in the
            // copy below.
            this.ExternalJobId = IshConverter.ToLong("ExternalJobId", filterResultSetEntry.ResultSetEntry["EXTERNALJOBID"]);
            foreach (Core.Table.FieldValues.TableFieldValue fieldValue in filterResultSetEntry.Values)
            {
                if (!this.Values.ContainsKey(fieldValue.ColumnDefinition.Name))
                {
                    this.Add(fieldValue);
                }
                if (fieldValue.ColumnDefinition.Name == "CARD_ID")
                {
                    this["CARD_ID"].XmlValue = this.CardId.ToString();
                }
                else if (fieldValue.ColumnDefinition.Name == "EXTERNALJOBREF")
                {
                    this["EXTERNALJOBREF"].XmlValue = this.ExternalJobRef.ToString();
                }
            }
        }

        /// <summary>
        /// Create an instance from a database or table row
        /// </summary>
        /// <param name="externalJobId"></param>
        public TranslationJobExternalJob(long externalJobId) : base(ExternalTranslationJobTableDefinition)
        {
            this.ExternalJobId = externalJobId;
        }
        #endregion
        #region Properties
        public long ExternalJobId
        {
            get
            {
                return this.GetRequiredNumberValue("EXTERNALJOBID");
            }
            private set { this.SetValue("EXTERNALJOBID", new long?(value)); }
        }

        public long ObjectId { get { return ExternalJobId; } }

        public long CardId
        {
            get
            {
                return this.GetRequiredNumberValue("CARD_ID");
            }
            set { this.SetValue("CARD_ID", new long?(value)); }
        }

        public string ExternalJobRef
        {
            get
            {
                return this.GetRequiredStringValue("EXTERNALJOBREF");
            }
            set { this.SetValue("EXTERNALJOBREF", value); }
        }
        #endregion
    }

    /// <summary>
    /// Table row for TranslationJobItem, not an instance. Attributes describe the expected layout of the row.
    /// </summary>
    public class TranslationJobItem : TableRow, IIdentifiable
    {
        #region Static properties
        /// <summary>
        /// This table definition is static for user convenience.
        /// </summary>
        public static TableDefinition ItemTableDefinition
        {
            get
            {
                return ProjectConfiguration.Current.TableSetup["ISH_TRANSJOBITEM"];
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Create an instance from a search or database. Column and type of values is taken from the search result.
        /// </summary>        
        public TranslationJobItem(Core.Table.Selector.FilterResultSetEntry filterResultSetEntry) : base(ItemTableDefinition)
        {
            this.ItemId = IshConverter.ToLong("ItemId", filterResultSetEntry.ResultSetEntry["ITEMID"]);
            foreach (Core.Table.FieldValues.TableFieldValue fieldValue in filterResultSetEntry.Values)
            {
                if (!this.Values.ContainsKey(fieldValue.ColumnDefinition.Name))
                {
                    this.Add(fieldValue);
                }
                // Each listed column is normalised to the string form its property produces, so
                // the XML value round-trips through the typed setters.
                switch (fieldValue.ColumnDefinition.Name)
                {
                    case "CARD_ID":
                        this["CARD_ID"].XmlValue = this.CardId.ToString();
                        break;
                    case "LOGICALID":
                        this["LOGICALID"].XmlValue = this.LogicalId.ToString();
                        break;
                    case "VERSIONNUMBER":
                        this["VERSIONNUMBER"].XmlValue = this.VersionNumber.ToString();
                        break;
                    case "TARGETLNG":
                        this["TARGETLNG"].XmlValue = this.TargetLanguage.ToString();
                        break;
                    case "RESOLUTION":
                        this["RESOLUTION"].XmlValue = this.Resolution.ToString();
                        break;
                    case "ISHTYPE":
                        this["ISHTYPE"].XmlValue = Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(this.IshType);
                        break;
                    case "EDT":
                        this["EDT"].XmlValue = this.Edt.ToString();
                        break;
                    case "EXTERNALJOBID":
                        this["EXTERNALJOBID"].XmlValue = this.ExternalJobId.ToString();
                        break;
                    case "EXTERNALREF":
                        this["EXTERNALREF"].XmlValue = this.ExternalReference.ToString();
                        break;
                    case "ATTEMPTS":
                        this["ATTEMPTS"].XmlValue = this.Attempts.ToString();
                        break;
                    case "STATUS":
                        this["STATUS"].XmlValue = Dalvovia.RalreRa.Configuration.Enumerations.ToTranslationJobItemStatusElement(this.Status);
                        break;
                    case "ERROR":
                        this["ERROR"].XmlValue = this.Error;
                        break;
                    case "EXTERNALSTATUS":
                        this["EXTERNALSTATUS"].XmlValue = this.ExternalStatus;
                        break;
                }
            }
        }

        /// <summary>
        /// Create an instance from a database or table row
        /// </summary>
        /// <param name="itemId"></param>
        public TranslationJobItem(long itemId) : base(ItemTableDefinition)
        {
            this.ItemId = itemId;
        }
        #endregion
        #region Properties
        public long ItemId
        {
            get
            {
                return this.GetRequiredNumberValue("ITEMID");
            }
            private set { this.SetValue("ITEMID", new long?(value)); }
        }

        public long ObjectId { get { return ItemId; } }

        public long CardId
        {
            get
            {
                return this.GetRequiredNumberValue("CARD_ID");
            }
            set { this.SetValue("CARD_ID", new long?(value)); }
        }

        public string LogicalId
        {
            get
            {
                return this.GetRequiredStringValue("LOGICALID");
            }
            set { this.SetValue("LOGICALID", value); }
        }

        public string VersionNumber
        {
            get
            {
                return this.GetRequiredStringValue("VERSIONNUMBER");
            }
            set { this.SetValue("VERSIONNUMBER", value); }
        }

        public string TargetLanguage
        {
            get
            {
                LOVValue language = this.GetLOVValue(
                    "DLANGUAGE",
                    "TARGETLNG");
                // A missing language reads as an empty string, but the setter resolves the value
                // against DLANGUAGE, so an empty string cannot be written back the same way.
                return language == null ? string.Empty : language.Value;
            }
            set
            {
                var language = this.GetLOVValue(
                                      "DLANGUAGE",
                                      value, false);
                this.SetValue("TARGETLNG", new long?(language.Id));
            }
        }

        public string Resolution
        {
            get
            {
                LOVValue resolution = this.GetLOVValue(
                    "DRESOLUTION",
                    "RESOLUTION");
                return resolution == null ? string.Empty : resolution.Value;
            }
            set
            {
                long? resolutionId;
                // A blank or whitespace resolution clears the column instead of looking it up in
                // the list.
                if (string.IsNullOrWhiteSpace(value))
                {
                    resolutionId = null;
                }
                else
                {
                    var resolution = this.GetLOVValue(
                        "DRESOLUTION",
                        value, false);
                    resolutionId = resolution.Id;
                }
                this.SetValue("RESOLUTION", resolutionId);
            }
        }

        public ISHType IshType
        {
            get { return this.GetValue("ISHTYPE", ISHType.ISHNone); }
            set { this.SetValue("ISHTYPE", value, ISHLevel.Logical); }
        }

        public string Edt
        {
            get
            {
                return this.GetStringValue("EDT");
            }
            set { this.SetValue("EDT", value); }
        }

        public long? ExternalJobId
        {
            get
            {
                return this.GetNumberValue("EXTERNALJOBID");
            }
            set { this.SetValue("EXTERNALJOBID", value); }
        }

        public string ExternalReference
        {
            get
            {
                return this.GetStringValue("EXTERNALREF");
            }
            set { this.SetValue("EXTERNALREF", value); }
        }

        public ISHTranslationJobItemStatus Status
        {
            get
            {
                // This should throw an error if the status element name is wrong...
                LOVValue status = this.GetLOVValue(
                    "DTRANSJOBITEMSTATUS",
                    "STATUS");
                // A row without a status reads as Unknown, while a status element that has no enum
                // mapping is left to the conversion to reject.
                return status == null ? ISHTranslationJobItemStatus.Unknown : Dalvovia.RalreRa.Configuration.Enumerations.ToISHTranslationJobItemStatus(status.Element);
            }
            set
            {
                // The enum is turned into its element name and then resolved to the LOV id, which
                // is the value the column actually stores.
                string elementName = Dalvovia.RalreRa.Configuration.Enumerations.ToTranslationJobItemStatusElement(value);
                LOVValue status = this.GetLOVValue(
                    "DTRANSJOBITEMSTATUS",
                    elementName, true);
                this.SetValue("STATUS", new long?(status.Id));
            }
        }

        public long? Attempts
        {
            get
            {
                return this.GetNumberValue("ATTEMPTS");
            }
            set { this.SetValue("ATTEMPTS", value); }
        }

        public string Error
        {
            get
            {
                return this.GetStringValue("ERROR");
            }
            set { this.SetValue("ERROR", value); }
        }

        public string ExternalStatus
        {
            get
            {
                return this.GetStringValue("EXTERNALSTATUS");
            }
            set { this.SetValue("EXTERNALSTATUS", value); }
        }

        /// <summary>
        /// Update the current instance with values from the specified instance, overwriting current values where
        /// overlap exists.
        /// </summary>
        public void Update(TranslationJobItem other)
        {
            if (other.Values.ContainsKey("LOGICALID")) { this.LogicalId = other.LogicalId; }
            if (other.Values.ContainsKey("VERSIONNUMBER")) { this.VersionNumber = other.VersionNumber; }
            // The target language is copied as its LOV value and looked up again by the setter, so
            // a value missing from DLANGUAGE fails here.
            if (other.Values.ContainsKey("TARGETLNG")) { this.TargetLanguage = other.TargetLanguage; }
            if (other.Values.ContainsKey("RESOLUTION")) { this.Resolution = other.Resolution; }
            if (other.Values.ContainsKey("ISHTYPE")) { this.IshType = other.IshType; }
            if (other.Values.ContainsKey("EDT")) { this.Edt = other.Edt; }
            if (other.Values.ContainsKey("EXTERNALJOBID")) { this.ExternalJobId = other.ExternalJobId; }
            if (other.Values.ContainsKey("EXTERNALREF")) { this.ExternalReference = other.ExternalReference; }
            if (other.Values.ContainsKey("STATUS")) { this.Status = other.Status; }
            if (other.Values.ContainsKey("ATTEMPTS")) { this.Attempts = other.Attempts; }
            if (other.Values.ContainsKey("ERROR")) { this.Error = other.Error; }
            if (other.Values.ContainsKey("EXTERNALSTATUS")) { this.ExternalStatus = other.ExternalStatus; }
        }
        #endregion
    }

    /// <summary>
    /// Table row for TranslationJobWorkflow, not an instance. Attributes describe the expected layout of the row.
    /// </summary>
    public class TranslationJobWorkflow : TableRow, IIdentifiable
    {
        #region Static properties
        /// <summary>
        /// This table definition is static for user convenience.
        /// </summary>
        public static TableDefinition WorkflowTableDefinition
        {
            get
            {
                return ProjectConfiguration.Current.TableSetup["ISH_TRANSJOBWORKFLOW"];
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Create an instance from a search or database. Column and type of values is taken from the search result.
        /// </summary>        
        public TranslationJobWorkflow(Core.Table.Selector.FilterResultSetEntry filterResultSetEntry) : base(WorkflowTableDefinition)
        {
            // The id comes from the raw result entry before the columns are copied in.
            this.WorkflowId = IshConverter.ToLong("WorkflowId", filterResultSetEntry.ResultSetEntry["WORKFLOWID"]);
            foreach (Core.Table.FieldValues.TableFieldValue fieldValue in filterResultSetEntry.Values)
            {
                if (!this.Values.ContainsKey(fieldValue.ColumnDefinition.Name))
                {
                    this.Add(fieldValue);
                }
                if (fieldValue.ColumnDefinition.Name == "CARD_ID")
                {
                    this["CARD_ID"].XmlValue = this.CardId.ToString();
                }
                else if (fieldValue.ColumnDefinition.Name == "WORKFLOWREF")
                {
                    this["WORKFLOWREF"].XmlValue = this.WorkflowRef;
                }
                else if (fieldValue.ColumnDefinition.Name == "LNG")
                {
                    this["LNG"].XmlValue = this.Language;
                }
            }
        }

        /// <summary>
        /// Create an instance from a database or table row
        /// </summary>
        /// <param name="workflowId"></param>
        public TranslationJobWorkflow(long workflowId) : base(WorkflowTableDefinition)
        {
            this.WorkflowId = workflowId;
        }
        #endregion
        #region Properties
        public long WorkflowId
        {
            get
            {
                return this.GetRequiredNumberValue("WORKFLOWID");
            }
            private set { this.SetValue("WORKFLOWID", new long?(value)); }
        }

        public long ObjectId { get { return WorkflowId; } }

        public long CardId
        {
            get
            {
                return this.GetRequiredNumberValue("CARD_ID");
            }
            set { this.SetValue("CARD_ID", new long?(value)); }
        }

        public string WorkflowRef
        {
            get
            {
                return this.GetRequiredStringValue("WORKFLOWREF");
            }
            set { this.SetValue("WORKFLOWREF", value); }
        }

        public string Language
        {
            get
            {
                return this.GetRequiredStringValue("LNG");
            }
            set { this.SetValue("LNG", value); }
        }
        #endregion
    }

    /// <summary>
    /// Table row for TranslationTemplate, not an instance. Attributes describe the expected layout of the row.
    /// </summary>
    public class TranslationTemplate : BlobTableRow, IIdentifiable
    {
        #region Static properties
        /// <summary>
        /// This table definition is static for user convenience.
        /// </summary>
        public static TableDefinition TemplateTableDefinition
        {
            get
            {
                return ProjectConfiguration.Current.TableSetup["ISH_TRANSJOBTEMPLATE"];
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Create an instance from a search or database. Column and type of values is taken from the search result.
        /// </summary>        
        public TranslationTemplate(Core.Table.Selector.FilterResultSetEntry filterResultSetEntry) : base(TemplateTableDefinition)
        {
            // Only the id is taken from the search result; the other columns, such as TRANSJOBTYPE
            // and ALIAS, are not copied here.
            this.TemplateId = IshConverter.ToLong("TemplateId", filterResultSetEntry.ResultSetEntry["TEMPLATEID"]);
        }

        /// <summary>
        /// Create an instance from a database or table row
        /// </summary>
        /// <param name="templateId"></param>
        public TranslationTemplate(long templateId) : base(TemplateTableDefinition)
        {
            this.TemplateId = templateId;
        }
        #endregion
        #region Properties
        public long TemplateId
        {
            get
            {
                return this.GetRequiredNumberValue("TEMPLATEID");
            }
            private set { this.SetValue("TEMPLATEID", new long?(value)); }
        }

        public ISHTranslationJobType JobType
        {
            get
            {
                // A row without TRANSJOBTYPE reads as Unknown instead of looking up the list.
                if (this.Values.ContainsKey("TRANSJOBTYPE"))
                {
                    // This should throw an error if the status element name is wrong...
                    LOVValue jobType = this.GetLOVValue(
                        "DTRANSJOBTYPE",
                        "TRANSJOBTYPE");
                    return Dalvovia.RalreRa.Configuration.Enumerations.ToISHTranslationJobType(jobType.Element);
                }
                return ISHTranslationJobType.Unknown;
            }
            set
            {
                // The element name is produced by the job-type overload of the converter and then
                // resolved in DTRANSJOBTYPE, so the lookup works only for names found in that list.
                string elementName = Dalvovia.RalreRa.Configuration.Enumerations.ToTranslationJobItemStatusElement(value);
                LOVValue lovValue = this.GetLOVValue(
                    "DTRANSJOBTYPE",
                    elementName, true);
                this.SetValue("TRANSJOBTYPE", new long?(lovValue.Id));
            }
        }

        public string Alias
        {
            get
            {
                return this.GetStringValue("ALIAS");
            }
            set { this.SetValue("ALIAS", value); }
        }

        public long ObjectId { get { return TemplateId; } }

        #endregion
    }
}
