/*
 * Gathers the inputs for creating a logical card or a new version, and runs a one-time validation
 * before a derived class executes the creation. Validate checks the language level and the level,
 * loads the target folder and checks its content type, validates the logical id, and then checks
 * read-only access on either the folder or the existing logical. When the logical is new, the
 * folder's FUSERGROUP and READ-ACCESS values are captured at that point. AppendComponentLogical
 * later reloads and locks the folder and compares those captured values before it links the new
 * logical. TimerToken is begun in Validate, and every later step records its laps against it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Plugins;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Business.Helpers.Base {
    using Folder = Dalvovia.RalreRa.Components.FolderObjects.Folder;

    /// <summary>
    /// Handles the <see cref="LogicalCard"/> and <see cref="NewVersionCard"/> creation data pre-processing. Validates general access constraints, plugin initialization etc.
    /// </summary>
    internal abstract class CreationHelper {
        #region Logging & Tracing

        protected static ILogService LogService { get; } = Dalvovia.Utilities.Logging.LogService.Create();
        /// <summary>
        /// Replaced on every call to Validate; InitializeFolder, ValidateWriteAccess,
        /// AppendComponentLogical and InitializePlugins all record laps against whatever token is
        /// current.
        /// </summary>
        protected TimerToken TimerToken { get; set; }

        #endregion
        #region Class fields

        /// <summary>
        /// Get or set the folder reference to create the <see cref="Folder"/> in.
        /// </summary>
        protected long FolderRef { get; private set; }

        protected CardType CardType { get; private set; }
        protected CardTypes CardTypes { get; private set; }

        public string LogicalId { get; set; }

        public IshVersion IshVersion { get; set; }

        protected IshFields IshFields { get; private set; }

        protected UniqueStringList UserRoleLabels { get; private set; }

        /// <summary>
        /// Filled from the folder only when validation handles a new logical; it stays null when an
        /// existing logical was validated. AppendComponentLogical compares the reloaded folder
        /// value against it.
        /// </summary>
        protected CardValues WriteAccess { get; set; }

        protected LOVValues ReadAccess { get; set; }

        /// <summary>
        /// Cleared by Initialize and set only after every Validate step succeeds, so a failed
        /// validation reruns all steps on the next call.
        /// </summary>
        protected bool Validated { get; set; }

        protected List<ISHLevel> Level { get; set; }

        protected bool NewLogical { get; set; }
        protected bool NewVersion { get; set; }
        protected bool NewLanguage { get; set; }

        protected WorkflowEngine WorkflowEngine { get; set; }
        protected Lov InitialStatuses { get; set; }
        #endregion

        #region Constructors
        protected CreationHelper(long folderRef, CardType cardType, string logicalId, IshVersion ishVersion, IshFields ishFields, UniqueStringList userRoleLabels) {
            Initialize(folderRef, cardType, logicalId, ishVersion, ishFields, userRoleLabels);
        }

        /// <summary>
        /// Resolves the card type element to a CardType through the current project configuration,
        /// then initializes the same way as the other constructor.
        /// </summary>
        protected CreationHelper(long folderRef, CardTypeElement cardTypeElement, string logicalId, IshVersion ishVersion, IshFields ishFields, UniqueStringList userRoleLabels) {
            CardType castedCardType = ProjectConfiguration.Current.GetCardType(cardTypeElement);
            Initialize(folderRef, castedCardType, logicalId, ishVersion, ishFields, userRoleLabels);
        }
        #endregion

        #region Virtual members
        public abstract void Execute();
        public virtual void Validate() {
            // The timer starts before the Validated check, so an early return still begins and
            // ends a token; the finally block ends it even when a step throws.
            TimerToken = LogService.TimerBegin();
            try {
                if (Validated) {
                    return;
                }

                // The order matters: ValidateWriteAccess needs both the loaded folder and the
                // logical card returned by ValidateLogicalId, so those two steps must run first.
                ValidateLanguageLevel();
                CalculateAndValidateLevel();

                Folder folder = InitializeFolder();
                LogicalCard logicalCard = ValidateLogicalId();
                ValidateWriteAccess(folder, logicalCard);

                // Reached only when no step threw, so later calls skip the whole sequence.
                Validated = true;
            } finally {
                LogService.TimerEnd(TimerToken);
            }
        }

        protected abstract LogicalCard ValidateLogicalId();

        protected abstract void ValidateLanguageLevel();

        protected abstract void CalculateAndValidateLevel();
        #endregion

        #region Initialization and validation methods

        /// <summary>
        /// Initialize the parameters of create.
        /// </summary>
        private void Initialize(long folderRef, CardType cardType, string logicalId, IshVersion ishVersion, IshFields ishFields, UniqueStringList userRoleLabels) {
            FolderRef = folderRef;

            // Clean up parameters for validation
            WriteAccess = null;
            // Access values are cleared so that they come only from the validation of this
            // helper's inputs.
            ReadAccess = null;

            // Copy parameters to local variables.
            CardType = cardType;
            // The CardTypes companion is derived from the card type once, here, and is not updated
            // if CardType changes.
            CardTypes = CardTypes.Get(CardType);
            LogicalId = logicalId;
            IshVersion = ishVersion;
            IshFields = ishFields;
            UserRoleLabels = userRoleLabels;

            // Cleanup old values
            Validated = false;
            NewLogical = false;
            NewVersion = false;
            NewLanguage = false;
            WorkflowEngine = null;
            InitialStatuses = null;
        }

        /// <summary>
        /// Initialize the folder.
        /// </summary>
        /// <remarks>
        /// Does not check read-only.
        /// </remarks>
        protected Folder InitializeFolder() {
            Folder folder = null;

            // A FolderRef of zero or less skips loading and returns null.
            if (FolderRef > 0) {
                folder = Folder.Get(FolderRef, out FolderInformationSet folderInformationSet);
                FieldSet folderFieldSet = new FieldSet();
                // Loads the folder's document type, user group and read-access fields into its
                // information set, so the content-type check and ValidateWriteAccess can read them
                // from folder.FieldValues.
                folderFieldSet.Add(CardTypeElement.CTDOCMAP, "FDOCUMENTTYPE", true);
                folderFieldSet.Add(CardTypeElement.CTDOCMAP, "FUSERGROUP", true);
                folderFieldSet.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
                new PopulatorService().Fill(folderInformationSet, folderFieldSet);
                // The folder must hold the same ISH type as the card type being created; a
                // mismatch throws and reports the folder's content type.
                if (folder.ContentType.ToISHType() != CardType.IshType) {
                    throw new InvalidDocTypeforFolderException(folder.FolderContentType.ToString());
                }
            }
            LogService.TimerLap(TimerToken, "Folder initialized");
            return folder;
        }

        /// <summary>
        /// Checks and sets the write access of the create operation.
        /// </summary>
        /// <remarks>
        /// The write access has been copied from the folder or logical that is going to contain the new object.
        /// If it is a new logical then the folder, otherwise the existing logical.
        /// </remarks>
        protected void ValidateWriteAccess(Folder folder, LogicalCard logicalCard) {
            // A null logical card means a new logical, so the folder that will contain it is
            // checked and its access values are captured; otherwise only the existing logical is
            // checked for read-only.
            if (logicalCard == null) {
                ValidateReadOnlyObject(folder); // Make sure you can create new content in this Data Module collection
                // The casts assume that FUSERGROUP holds a multi-card value and READ-ACCESS holds
                // a multi-LOV value, as populated by InitializeFolder.
                WriteAccess = ((MultiCardFieldValue)folder.FieldValues["FUSERGROUP"]).Value;
                ReadAccess = ((MultiLOVFieldValue)folder.FieldValues["READ-ACCESS"]).Value;
            } else {
                ValidateReadOnlyObject(logicalCard);
            }

            LogService.TimerLap(TimerToken, "Write access checked");
        }

        /// <summary>
        /// Copies the properties from the <see cref="IshField"/> collection to the <paramref name="levelCard"/> level.
        /// </summary>
        protected void SetMetadata(LevelCard levelCard, ISHLevel level) {
            // Only the fields supplied for the given level are copied, each one through
            // SetFieldValue.
            foreach (IshField ishField in IshFields[level]) {
                levelCard.SetFieldValue(ishField.FieldValue);
            }
        }

        /// <summary>
        /// Appends component to the folder and re-validates the write/read access before adding the component.
        /// </summary>
        protected void AppendComponentLogical(CardValue cardValue) {
            // The folder is fetched again instead of reusing the one from validation, then added
            // to its information set, which is locked before the access fields are read.
            Folder folder = Folder.Get(FolderRef, out FolderInformationSet folderInformationSet);
            folderInformationSet.Add(folder);
            folderInformationSet.Lock();
            LogService.Info($"Appending logical object '{cardValue.Element}' to folder '{folder.Name}' [c:{folder.CardId} type:{folder.FolderContentType.Value.Element}]");

            // Revalidate WriteAccess
            // If the folder has changed since the original WriteAccess retrieval in the Validate than the increased CardLock doesn't protect against add of component
            FieldSet folderFieldSet = new FieldSet();
            folderFieldSet.Add(CardTypeElement.CTDOCMAP, "FUSERGROUP", true);
            folderFieldSet.Add(CardTypeElement.CTDOCMAP, "READ-ACCESS", true);
            new PopulatorService().Fill(folderInformationSet, folderFieldSet);
            CardValues cardValues = ((MultiCardFieldValue)folder.FieldValues["FUSERGROUP"]).Value;
            // A user group that differs from the one captured during validation throws
            // ObjectModifiedByOthersException with the folder's card id; the read-access check
            // below does the same.
            if (!WriteAccess.Equals(cardValues)) {
                throw new ObjectModifiedByOthersException(folder.CardId.ToString());
            }

            LOVValues readAccessValues = ((MultiLOVFieldValue)folder.FieldValues["READ-ACCESS"]).Value;
            if (!ReadAccess.Equals(readAccessValues)) {
                throw new ObjectModifiedByOthersException(folder.CardId.ToString());
            }

            // Append LogicalCard to Folder
            IFieldDefinition fieldDefinition = ProjectConfiguration.Current.GetFieldDefinition("FDOCUMENTS");
            DepositorService depositorService = new DepositorService();
            // Appends the card value to the FDOCUMENTS field of this one folder only.
            depositorService.AppendValue(folderInformationSet, new UniqueLongList(folder.CardId), fieldDefinition, cardValue);
            LogService.TimerLap(TimerToken, "Logical object linked");
        }

        /// <remarks>
        /// <paramref name="pluginFields"/> contains the Field summary information requested from all configured plugins.
        /// </remarks>
        protected WritePluginEngine InitializePlugins(IPluginEngineWriteMetadataContext pluginEngineContext, out IshRequestedFields pluginFields) {
            // Overload for callers that have no blob context; it passes null, which selects the
            // metadata-only plugin initialization.
            return InitializePlugins(pluginEngineContext, null, out pluginFields);
        }

        protected WritePluginEngine InitializePlugins(IPluginEngineWriteMetadataContext pluginEngineContext, IPluginEngineBlobContext pluginEngineBlobContext, out IshRequestedFields pluginFields) {
            XmlDocument xmlDocument = new XmlDocument();
            // The write-plugin configuration is turned into a string and parsed into an
            // XmlDocument, because the engine is built from XML.
            xmlDocument.LoadXml(WritePluginConfiguration.Get().ToString());
            WritePluginEngine writePluginEngine = new WritePluginEngine(xmlDocument);
            string pluginsInformationSetXml;
            // The blob context decides which InitializePlugins overload the engine runs; both
            // overloads return the XML of the fields that the plugins request.
            if (pluginEngineBlobContext == null) {
                writePluginEngine.InitializePlugins(pluginEngineContext, out pluginsInformationSetXml);
            } else {
                writePluginEngine.InitializePlugins(pluginEngineContext, pluginEngineBlobContext, out pluginsInformationSetXml);
            }
            // The XML of the requested fields is wrapped for the caller as the out parameter.
            pluginFields = new IshRequestedFields(pluginsInformationSetXml);

            LogService.TimerLap(TimerToken, "Initialize plugins");
            return writePluginEngine;
        }

        private void ValidateReadOnlyObject(LevelCard levelCard) {
            System.Security.Claims.ClaimsPrincipal user = CallContext.RepositoryContext.User;
            IUserContext userContext = CallContext.RepositoryContext.UserContext;
            // Runs only the deny-read-only rule against the card for the call context's user; the
            // result of Validate is not inspected here, so any rejection has to come from the
            // validator itself.
            RuleValidator ruleValidator = new RuleValidator(new DenyReadOnlyValidationRule());
            ValidationContext validationContext = new ValidationContext(levelCard, user, userContext, true);
            ruleValidator.Validate(validationContext);
        } 
        #endregion

    }
}
