/*
 * Creates a document object at the logical, version and, if asked, language level, optionally as a
 * translation of an existing language object. The base class drives validation through the
 * overridden steps here, which collect the language, resolution and source language, work out
 * which levels are involved, and find or mark as new the logical and version objects. Execute then
 * runs one transaction: it builds or loads each level into a shared ComponentInformationSet, runs
 * the write plugins against the deepest object, and flushes the set twice, the second time after
 * relations are updated. It then writes the ISH version table, the language applicability and the
 * blob, and submits plugin events before completing the transaction. Execute refuses to run unless
 * Validated is set, so Validate must be called first.
 */
namespace Dalvovia.RalreRa.Business.Helpers.DocumentObject
{
    using BorderControl;
    using BorderControl.Fields;
    using Business.Helpers.Workflow;
    using Business.Plugins;
    using Components;
    using Components.ComponentObjects;
    using Components.ComponentObjects.Base;
    using Components.Factories;
    using Components.IshTableObjects;
    using Configuration;
    using Configuration.Factories;
    using Core;
    using Core.Factories;
    using Core.FieldValueObjects;
    using Core.FieldValueObjects.Base;
    using Core.FilterFieldValueObjects;
    using Core.Helpers;
    using Core.Identity;
    using Core.Services.Depositor;
    using Core.Services.Populator;
    using Core.Services.Selector;
    using Core.Services.Selector.FilterResultSet;
    using Core.Table.Depositor;
    using RalreRa.Plugins.Host;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Transactions;
    using Dalvovia.Utilities.Common;
    using Dalvovia.Utilities.Common.Exceptions;
    using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

    internal class DocumentObjectCreationHelper : Base.CreationHelper
    {
        /// <summary>
        /// Language passed as a parameter; null when the parameter was empty. It is never written
        /// after construction, unlike _documentLanguage, which is the full set stored on the new
        /// language object.
        /// </summary>
        private readonly LOVValue _language;
        /// <summary>
        /// Set by ValidateLanguageLevel from _language and/or the DOC-LANGUAGE field. A non-null
        /// value is what puts the language level into Level.
        /// </summary>
        private LOVValues _documentLanguage;
        /// <summary>
        /// Taken from the FSOURCELANGUAGE field in ValidateLanguageLevel; Validate requires it for
        /// a translation.
        /// </summary>
        private LOVValue _sourceLanguage;
        /// <summary>
        /// Starts from the resolution parameter and is filled from the FRESOLUTION field when the
        /// parameter was empty. Illustrations need it for a new language.
        /// </summary>
        private LOVValue _resolution;
        private readonly EDT _edt;
        /// <summary>
        /// The public constructors each set one of _data, _filePath or _inStream.
        /// CalculateAndValidateLevel checks them in that order, and CreateRevisionObject picks one
        /// to build the blob stream.
        /// </summary>
        private readonly byte[] _data;
        private readonly string _filePath;
        /// <summary>
        /// Owned by the caller: Execute's finally block compares against it so this stream is never
        /// disposed here.
        /// </summary>
        private readonly Stream _inStream;
        private readonly CurrentAction _currentAction;

        /// <summary>
        /// Collects every object created or loaded during Execute; DepositorService flushes the
        /// whole set to store them.
        /// </summary>
        private ComponentInformationSet _informationSet;
        private ComponentLogical _componentLogical;
        private ComponentVersionObject _componentVersionObject;
        private ComponentObject _componentObject;
        private ComponentRevisionObject _componentRevisionObject;
        /// <summary>
        /// Revision log for the new language object, started in SetRevisionFields and extended with
        /// the status transition before it is written to FISHREVISIONLOG.
        /// </summary>
        private RevisionInformation _revisionInformation;
        /// <summary>
        /// Used by ValidateVersionNumber to resolve keywords, calculate the next version number and
        /// look up existing versions of LogicalId.
        /// </summary>
        private readonly DocumentObjectVersionHelper _versionHelper;

        private readonly FieldValueFactory _fieldValueFactory = new FieldValueFactory(null);
        /// <summary>
        /// Create makes a plain object; CreateTranslation adds the source-language checks and is
        /// mapped to the plugin host's own CurrentAction in InitializePluginEngineContext.
        /// </summary>
        public enum CurrentAction
        {
            Create,
            CreateTranslation
        }

        /// <summary>
        /// Blob supplied as a byte array; CreateRevisionObject wraps it in a MemoryStream.
        /// </summary>
        public DocumentObjectCreationHelper(long folderRef, IshType ishType, string logicalId, IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, EDT edt, byte[] data, UniqueStringList userRoleLabels, CurrentAction currentAction)
            : this(folderRef, ishType, logicalId, ishVersion, language, resolution, ishFields, userRoleLabels, currentAction)
        {
            _edt = edt;
            _data = data;
        }

        /// <summary>
        /// Blob supplied as a file path; CreateRevisionObject copies the file into a MemoryStream
        /// so the file is closed before plugins run.
        /// </summary>
        public DocumentObjectCreationHelper(long folderRef, IshType ishType, string logicalId, IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, EDT edt, string filePath, UniqueStringList userRoleLabels, CurrentAction currentAction)
            : this(folderRef, ishType, logicalId, ishVersion, language, resolution, ishFields, userRoleLabels, currentAction)
        {
            _edt = edt;
            _filePath = filePath;
        }

        /// <summary>
        /// Blob supplied as a caller stream; it is used as-is and left open for the caller to
        /// dispose.
        /// </summary>
        public DocumentObjectCreationHelper(long folderRef, IshType ishType, string logicalId, IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, EDT edt, Stream data, UniqueStringList userRoleLabels, CurrentAction currentAction)
            : this(folderRef, ishType, logicalId, ishVersion, language, resolution, ishFields, userRoleLabels, currentAction)
        {
            _edt = edt;
            _inStream = data;
        }

        /// <summary>
        /// Shared setup for the three public constructors. Empty LOV parameters are stored as null,
        /// so later code tests for null rather than emptiness.
        /// </summary>
        private DocumentObjectCreationHelper(long folderRef, IshType ishType, string logicalId, IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, UniqueStringList userRoleLabels, CurrentAction currentAction)
            : base(folderRef, ishType.CardType, logicalId, ishVersion, ishFields, userRoleLabels)
        {
            if (!language.IsEmpty())
            {
                _language = language.LovValue;
            }
            if (!resolution.IsEmpty())
            {
                _resolution = resolution.LovValue;
            }

            _currentAction = currentAction;
            // Built once from the requested type, logical id and version; ValidateVersionNumber
            // queries it later.
            _versionHelper = new DocumentObjectVersionHelper(ishType, logicalId, ishVersion);
        }

        /// <summary>
        /// Runs the base validation and then, for translations only, checks that a logical object
        /// was found and a source language was given. Plain creations return straight after the
        /// base call.
        /// </summary>
        public override void Validate()
        {
            TimerToken = LogService.TimerBegin();
            try
            {
                base.Validate();
                if (_currentAction != CurrentAction.CreateTranslation)
                {
                    return;
                }
                // In this class _componentLogical is set before Execute only when
                // ValidateLogicalId finds an existing logical object, so null here means there is
                // nothing to translate.
                if (_componentLogical == null)
                {
                    throw new ObjectNotFoundException("object", LogicalId, "logicalId", LogicalId);
                }

                // _sourceLanguage comes only from the FSOURCELANGUAGE field read in
                // ValidateLanguageLevel.
                if (_sourceLanguage == null)
                {
                    throw new RequiredParameterNotFoundException("sourceLanguage", @"An existing language must be provided for the field FSOURCELANGUAGE in the metadata when creating a new translation language object");
                }
            }
            finally
            {
                LogService.TimerEnd(TimerToken);

            }
        }

        /// <summary>
        /// The order of steps matters: objects are built level by level, then plugins run, then the
        /// set is flushed before relation fields are updated and flushed again. Table rows,
        /// applicability and the blob are written after that, all inside one transaction scope.
        /// </summary>
        public override void Execute()
        {
            TimerToken = LogService.TimerBegin();
            Stream documentObjectStream = null;
            WritePluginEngine pluginEngine = null;

            try
            {
                if (!Validated)
                {
                    throw new RalreRaInvalidOperationException("Before calling the Execute() method, the parameters must be validated");
                }

                // If any step throws, the scope is disposed without Complete, so none of the
                // flushes, table inserts or blob writes are committed.
                using (TransactionScope tScope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
                {
                    _informationSet = new ComponentInformationSet();

                    if (NewLogical)
                    {
                        CreateComponentLogical();
                    }
                    else
                    {
                        // An existing logical object is loaded rather than created, which also
                        // reloads its access fields for the new version and language objects.
                        InitializeComponentLogical();
                    }

                    if (Level.Contains(ISHLevel.Version))
                    {
                        // Resolves keywords and may switch IshVersion to a concrete number and set
                        // NewVersion, so it must run before the NewVersion test below.
                        ValidateVersionNumber();

                        // ValidateVersionNumber sets _componentVersionObject only for a version
                        // that already exists, so a translation into a version that would be newly
                        // created is rejected here.
                        if (_currentAction == CurrentAction.CreateTranslation && _componentVersionObject == null)
                        {
                            throw new ObjectNotFoundException("object", $"{LogicalId}={IshVersion}", "version", IshVersion.ToString());
                        }

                        if (NewVersion)
                        {
                            CreateComponentVersionObject();
                        }
                        else
                        {
                            InitializeComponentVersionObject();
                        }

                        if (NewLanguage)
                        {
                            // Must come after the version object exists, because
                            // ComponentObject.Create is given _componentVersionObject.
                            CreateComponentObject();
                            WorkflowEngine = WorkflowEngine.Create(TargetStatus.ContentObject);
                            InitialStatuses = WorkflowEngine.GetPossibleTargetStatuses(_componentObject, UserRoleLabels);

                            // For a translation, the configured initial translation status for
                            // this type is added to the allowed initial statuses when the workflow
                            // did not already offer it. The status check below can then accept
                            // that status.
                            if (_currentAction == CurrentAction.CreateTranslation &&
                                new Settings().GetTranslationStatuses(new IshType("ISHType", _componentLogical.IshType, false)).TryGetValue(TranslationStatusType.Initial, out var language) &&
                                !InitialStatuses.Values.ContainsKey(language.Id))
                            {
                                InitialStatuses.Add(language.LovValue);
                            }

                            _componentObject.Language.CheckValidStatusTransition(InitialStatuses);
                            LogService.TimerLap(TimerToken, "Status validated");
                            // Blob stream is built after the revision object is added to the set;
                            // the returned stream may be the caller's _inStream.
                            documentObjectStream = CreateRevisionObject();
                            SetRevisionFields();
                        }
                    }

                    // The plugin context wraps the deepest level object and, for a new language,
                    // the blob as a stream or loaded XML document.
                    DocumentObjectContext pluginContext = InitializePluginEngineContext(documentObjectStream, _currentAction);
                    IshRequestedFields pluginFields = null;

                    // InitializePlugins returns the fields the plugins ask for;
                    // InitializeWorkingSetFields loads only the ones not yet present, before the
                    // plugins run.
                    pluginEngine = InitializePlugins(pluginContext, pluginContext.BlobContext, out pluginFields);
                    InitializeWorkingSetFields(pluginFields);
                    pluginEngine.RunPlugins();
                    if (NewLanguage)
                    {
                        // After the plugins, the blob to store is read back from the plugin
                        // context rather than from the stream built earlier. A missing stream
                        // stops the creation, and Position is reset to 0 so the blob is written
                        // from its start.
                        documentObjectStream = pluginContext.BlobContext.ObjectStream ?? throw new RalreRaInvalidOperationException("Object stream is empty after plugin execution.");
                        documentObjectStream.Position = 0;
                    }
                    LogService.TimerLap(TimerToken, "Body plugins executed");

                    LanguageApplicability languageApplicability = null;
                    var statusType = StatusType.Initial;

                    if (NewLanguage)
                    {
                        // The allowed initial statuses are checked again after RunPlugins, so the
                        // status validated is the one that is read and stored below.
                        _componentObject.Language.CheckValidStatusTransition(InitialStatuses);
                        LOVFieldValue lovStatusName = _componentObject.Language.Status;
                        // Language needs the derived status type for DCL
                        statusType = WorkflowEngine.GetStatusType(lovStatusName.Value.Element);
                        _componentObject.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHSTATUSTYPE", (int)statusType, _componentObject.Language));
                        // The chosen status is appended to the revision log that SetRevisionFields
                        // started, and the whole log is stored in FISHREVISIONLOG.
                        _revisionInformation.AddStatusTransition(lovStatusName.Value.Value);
                        _componentObject.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHREVISIONLOG", _revisionInformation.ToString(), _componentObject.Language));
                        LogService.TimerLap(TimerToken, "Status fields set");
                        // Applicability is validated now but synchronized only after the relation
                        // flush; a validation error aborts before anything is flushed.
                        languageApplicability = LanguageApplicability.Create(_componentObject, _edt);
                        languageApplicability.Validate();
                        LogService.TimerLap(TimerToken, "Language applicability validated");
                    }

                    DepositorService depositorService = new DepositorService();
                    // First flush stores the new objects in the information set.
                    depositorService.Flush(_informationSet);
                    LogService.TimerLap(TimerToken, "Objects created");

                    // Relation fields are updated only after the first flush, and only when a
                    // version or language was added, then flushed a second time.
                    if (NewVersion || NewLanguage)
                    {
                        _componentLogical.UpdateRelationFields();

                        if (NewLanguage)
                        {
                            _componentVersionObject.Version.UpdateRelationFields();
                            _componentObject.Language.UpdateRelationFields();
                        }

                        depositorService.Flush(_informationSet);
                        LogService.TimerLap(TimerToken, "Relations updated");

                        if (NewVersion)
                        {
                            TableDepositor tableDepositor = new TableDepositor();
                            // A new version also gets a row in the ISH version table, built from
                            // the version object.
                            tableDepositor.Insert(IshVersionObject.Create(_componentVersionObject));
                        }

                        if (NewLanguage)
                        {
                            // languageApplicability is non-null whenever NewLanguage is true,
                            // because it was created in the NewLanguage block above.
                            languageApplicability?.Synchronize();
                        }
                        LogService.TimerLap(TimerToken, "ISH tables synchronized");
                    }

                    if (NewLanguage)
                    {
                        // The blob is written last for the language level, using the stream read
                        // back from the plugin context.
                        _componentRevisionObject.Revision.SetStream(documentObjectStream);
                        LogService.TimerLap(TimerToken, "Blob updated");

                        // Only a Released status type triggers the extra status-type
                        // synchronization; other status types skip it.
                        if (statusType == StatusType.Released)
                        {
                            new StatusTypeObject(_componentObject, statusType).Synchronize();
                        }
                    }


                    if (NewLogical)
                    {
                        AppendComponentLogical(_componentLogical.CardValue);
                    }

                    // Events queued by plugins are submitted inside the scope, before Complete.
                    pluginContext.GetEventQueue().SubmitAddedTasks();
                    tScope.Complete();
                }
            }
            finally
            {
                // Disposes the stream that ends up in documentObjectStream unless it is the
                // caller's _inStream. The plugin engine is disposed even when creation fails.
                if (documentObjectStream != null && documentObjectStream != _inStream)
                {
                    documentObjectStream.Dispose();
                }
                pluginEngine?.Dispose();

                LogService.TimerEnd(TimerToken);
            }
        }

        /// <summary>
        /// Sets NewLogical and loads _componentLogical when LogicalId names an existing object. An
        /// empty LogicalId always means a new logical object with a generated id, and a new logical
        /// object requires a folder (FolderRef &gt;= 0).
        /// </summary>
        protected override LogicalCard ValidateLogicalId()
        {
            if (string.IsNullOrEmpty(LogicalId))
            {
                if (FolderRef < 0)
                {
                    throw new RequiredParameterNotFoundException("folderRef", "The folder is mandatory when the creating a new logical object");
                }
                LogicalId = new ElementName("LogicalCard").ToString();
                NewLogical = true;
            }
            else
            {
                // A non-empty id that does not resolve to an existing object of the allowed card
                // types is also treated as new, keeping the caller's id.
                if (!ComponentLogical.TryGetComponentLogical(LogicalId, CardTypes, out ComponentInformationSet informationSet, out _componentLogical))
                {
                    if (FolderRef < 0)
                    {
                        throw new RequiredParameterNotFoundException("folderRef", "The folder is mandatory when the creating a new logical object");
                    }

                    NewLogical = true;
                }
            }

            // Level is assigned in this class by CalculateAndValidateLevel. An existing logical
            // object can only be added to when a version is also requested; otherwise the request
            // would create nothing new.
            if (!NewLogical)
            {
                if (!Level.Contains(ISHLevel.Version))
                {
                    throw new ObjectAlreadyExistException(LogicalId);
                }
            }

            LogService.TimerLap(TimerToken, "LogicalId validated");
            return _componentLogical;
        }

        /// <summary>
        /// Reconciles the language and resolution parameters with the matching fields in IshFields
        /// and reads the source language. The resulting _documentLanguage decides later whether a
        /// language level exists.
        /// </summary>
        protected override void ValidateLanguageLevel()
        {
            _documentLanguage = null;
            if (_language != null)
            {
                // With a language parameter, a DOC-LANGUAGE field must contain it and is kept in
                // IshFields. Example: parameter en with field {en, fr} passes and gives {en, fr};
                // field {fr} throws. Without the field the set is just {en}.
                if (IshFields.TryGetValue("DOC-LANGUAGE", ISHLevel.Language, out IshField langField))
                {
                    _documentLanguage = ((MultiLOVFieldValue)langField.FieldValue).Value;
                    if (!_documentLanguage.ContainsKey(_language.Id))
                    {
                        throw new InvalidParameterException("language", _language.ToString(), $"The parameter 'language' with value '{_language}' conflicts with the value '{_documentLanguage}' in the parameter 'ishFields'");
                    }
                }
                else
                {
                    _documentLanguage = new LOVValues
                        {
                            _language
                        };
                }
            }
            else
            {
                // Without a language parameter, the DOC-LANGUAGE field alone supplies the
                // languages and is removed from IshFields. With neither, _documentLanguage stays
                // null.
                if (IshFields.TryGetValue("DOC-LANGUAGE", ISHLevel.Language, out IshField langField))
                {
                    _documentLanguage = ((MultiLOVFieldValue)langField.FieldValue).Value;
                    IshFields.Remove(langField);
                }
            }

            // Read from IshFields without removing it; Validate later requires it for
            // translations.
            if (IshFields.TryGetValue("FSOURCELANGUAGE", ISHLevel.Language, out IshField sourceLanguageField))
            {
                _sourceLanguage = ((LOVFieldValue)sourceLanguageField.FieldValue).Value;
            }

            if (_resolution != null)
            {
                // A resolution parameter and a FRESOLUTION field must be equal; the field is then
                // kept in IshFields.
                if (IshFields.TryGetValue("FRESOLUTION", ISHLevel.Language, out IshField resField))
                {
                    LOVValue resValue = ((LOVFieldValue)resField.FieldValue).Value;
                    if (!_resolution.Equals(resValue))
                    {
                        throw new InvalidParameterException("resolution", _resolution.ToString(), $"The parameter 'resolution' with value '{_resolution}' conflicts with the value '{resValue}' in the parameter 'ishFields'");
                    }
                }
            }
            else
            {
                // With no resolution parameter, the FRESOLUTION field supplies it and is removed
                // from IshFields.
                if (IshFields.TryGetValue("FRESOLUTION", ISHLevel.Language, out IshField resField))
                {
                    _resolution = ((LOVFieldValue)resField.FieldValue).Value;
                    IshFields.Remove(resField);
                }
            }

            LogService.TimerLap(TimerToken, "Language validated");
        }

        /// <summary>
        /// Builds Level from the inputs and checks the rules each level requires. It reads
        /// _documentLanguage and _resolution, so it depends on ValidateLanguageLevel having run
        /// first.
        /// </summary>
        protected override void CalculateAndValidateLevel()
        {
            // Level always starts with Logical; Version and Language are added only when the
            // version and document language are supplied.
            Level = new List<ISHLevel> { ISHLevel.Logical };
            if (IshVersion.IsEmpty())
            {
                // Version-level fields without a version cannot be stored anywhere, so they are
                // rejected.
                if (IshFields.HasLevel(ISHLevel.Version))
                {
                    throw new VersionIsMandatoryException();
                }
            }
            else
            {
                Level.Add(ISHLevel.Version);
            }


            if (_documentLanguage == null)
            {
                // Language-level fields, or a resolution, without any document language are
                // rejected in the same way.
                if (IshFields.HasLevel(ISHLevel.Language))
                {
                    throw new LanguageIsMandatoryException();
                }

                if (_resolution != null)
                {
                    throw new LanguageIsMandatoryException();
                }
            }
            else
            {
                Level.Add(ISHLevel.Language);
            }

            if (Level.Contains(ISHLevel.Language))
            {
                // A language level always means a new language object; an existing one is reported
                // later by ValidateLanguageObjectAlreadyExists.
                NewLanguage = true;
                if (IshVersion.IsEmpty())
                {
                    throw new VersionIsMandatoryException();
                }

                if (CardType.IshType == ISHType.ISHIllustration)
                {
                    if (_resolution == null)
                    {
                        throw new InvalidResolutionException();
                    }
                }

                // A blob must come from a non-empty byte array, a non-empty stream or a non-empty
                // file path; only when all three are missing does this throw.
                if (_data == null || _data.Length == 0)
                {
                    if (_inStream == null || _inStream.Length == 0)
                    {
                        if (String.IsNullOrEmpty(_filePath))
                        {
                            throw new RequiredParameterNotFoundException("data", "When creating a new language, the blob must be supplied");
                        }
                    }
                }

                if (_edt == null)
                {
                    throw new RequiredParameterNotFoundException("EDT", "When creating a new language, the EDT cannot be empty");
                }

                // The EDT must support the card type; an unsupported pair is rejected with an
                // InvalidParameterException.
                if (!_edt.IsSupported(CardType.IshType))
                {
                    throw new InvalidParameterException("edt", _edt.Element, $"For objects of type ISHModule, ISHMasterDoc and ISHLibrary the EDT should be EDTXML");
                }
            }

            LogService.TimerLap(TimerToken, "ISHLevel calculated and validated");
        }

        /// <summary>
        /// Builds a new logical object with the access fields and default management flags, adds it
        /// to the information set and applies the caller's logical metadata.
        /// </summary>
        private void CreateComponentLogical()
        {
            _componentLogical = ComponentObjectFactory.CreateComponentLogical(LogicalId, CardType.IshType);
            _componentLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("FUSERGROUP", WriteAccess, _componentLogical));
            _componentLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("READ-ACCESS", ReadAccess, _componentLogical));

            // The default is written only when the caller did not supply FNOTRANSLATIONMGMT: TRUE
            // for templates and illustrations, FALSE for every other type.
            if (!IshFields.Exists("FNOTRANSLATIONMGMT", ISHLevel.Logical))
            {
                //Setting FNOTRANSLATIONMGMT true for templates and illustrations if not already set (by populating fields)
                switch (CardType.IshType)
                {
                    case ISHType.ISHTemplate:
                    case ISHType.ISHIllustration:
                        _componentLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("FNOTRANSLATIONMGMT", "TRUE", true, _componentLogical));
                        break;
                    default:
                        _componentLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("FNOTRANSLATIONMGMT", "FALSE", true, _componentLogical));
                        break;
                }
            }

            // Same rule for FISHNOREVISIONS: TRUE for templates and illustrations, FALSE
            // otherwise, unless the caller supplied it.
            if (!IshFields.Exists("FISHNOREVISIONS", ISHLevel.Logical))
            {
                //Setting FISHNOREVISIONS true for templates and illustrations if not already set (by populating fields)
                switch (CardType.IshType)
                {
                    case ISHType.ISHTemplate:
                    case ISHType.ISHIllustration:
                        _componentLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHNOREVISIONS", "TRUE", true, _componentLogical));
                        break;
                    default:
                        _componentLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHNOREVISIONS", "FALSE", true, _componentLogical));
                        break;
                }
            }

            _informationSet.Add(_componentLogical);
            SetMetadata(_componentLogical, ISHLevel.Logical);
            LogService.TimerLap(TimerToken, "Logical object created");
        }

        /// <summary>
        /// Loads the existing logical object's fields so it can be updated and its access values
        /// reused. The caller's logical fields are filled together with fields this class reads
        /// later.
        /// </summary>
        private void InitializeComponentLogical()
        {
            _informationSet.Add(_componentLogical);
            _informationSet.Lock();

            FieldSet fieldSet = new FieldSet();
            foreach (IshField field in IshFields[ISHLevel.Logical])
            {
                fieldSet.Add(_componentLogical.CardTypeElement, field.FieldDefinition, true);
            }

            // MODIFIED-ON, the two management flags and both access fields are always loaded; the
            // flags are read by IsTranslationManagementEnabled in CreateComponentObject.
            fieldSet.Add(_componentLogical.CardTypeElement, "MODIFIED-ON", true);
            fieldSet.Add(_componentLogical.CardTypeElement, "FISHNOREVISIONS", true);
            fieldSet.Add(_componentLogical.CardTypeElement, "FNOTRANSLATIONMGMT", true);
            fieldSet.Add(_componentLogical.CardTypeElement, "FUSERGROUP", true);
            fieldSet.Add(_componentLogical.CardTypeElement, "READ-ACCESS", true);
            fieldSet.Add(_componentLogical.CardTypeElement, "DOC-VERSION-MULTI-LNG", true);

            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(_informationSet, fieldSet);

            // WriteAccess and ReadAccess are overwritten with the logical object's stored values.
            // CreateComponentVersionObject and CreateComponentObject then copy them onto the new
            // version and language objects.
            WriteAccess = ((MultiCardFieldValue)_componentLogical.FieldValues["FUSERGROUP"]).Value;
            ReadAccess = ((MultiLOVFieldValue)_componentLogical.FieldValues["READ-ACCESS"]).Value;

            SetMetadata(_componentLogical, ISHLevel.Logical);
            LogService.TimerLap(TimerToken, "Logical object initialized");
        }

        /// <summary>
        /// Resolves IshVersion to a concrete version and decides NewVersion. For an existing
        /// version it loads _componentVersionObject; for a new version it leaves the field null.
        /// </summary>
        private void ValidateVersionNumber()
        {
            string objectName = $"{LogicalId}={IshVersion}";
            IshVersionNumber versionNumber = IshVersion.VersionNumber;
            ComponentVersionObject componentVersionObject = null;

            if (!versionNumber.IsExactVersionNumber)
            {
                // The New keyword always creates a version, numbered by the helper from the
                // requested branch. Other keywords must resolve to an existing latest version, and
                // IshVersion is rewritten to that number.
                if (versionNumber.VersionKeyword == VersionKeyword.New)
                {
                    NewVersion = true;
                    IshVersion = _versionHelper.CalculateNextVersionNumber(versionNumber.BranchNumber);
                }
                else
                {
                    if (!_versionHelper.TryGetLatestVersion(versionNumber.VersionKeyword, versionNumber.BranchNumber, out componentVersionObject))
                    {
                        throw new ObjectNotFoundException("version object", objectName, "vo", objectName);
                    }
                    IshVersion = new IshVersion(IshVersion.ObjectName, componentVersionObject.Version.VersionNumber.ToString(), false);
                }
            }
            else
            {
                // An exact number that does not exist yet becomes a new version with that number.
                if (!_versionHelper.TryGetVersion(versionNumber, out componentVersionObject))
                {
                    NewVersion = true;
                }
            }

            if (NewVersion)
            {
                // A version on a non-zero branch needs its starting version to exist. Example: if
                // the branch starts from version 2 and version 2 is not found, the branch cannot
                // be created and this throws.
                if (IshVersion.VersionNumber.BranchNumber != "0")
                {
                    // Branching
                    if (!_versionHelper.TryGetVersion(new IshVersionNumber(IshVersion.VersionNumber.StartingVersion), out ComponentVersionObject branchingComponentVersionObject))
                    {
                        throw new InvalidVersionNrException(IshVersion.ToString(), $"The version {IshVersion.VersionNumber.StartingVersion} to start the branch from was not found.");
                    }
                }
            }
            else
            {
                // An existing version can only receive a new language; without a language level
                // there is nothing to create.
                if (!Level.Contains(ISHLevel.Language))
                {
                    throw new ObjectAlreadyExistException(objectName);
                }
                
                if (componentVersionObject == null)
                {
                    throw new ObjectNotFoundException("version object", objectName, "vo", objectName);
                }

                // The found version object is bound to _componentLogical, which is the instance
                // this helper already holds in its information set.
                _componentVersionObject = ComponentObjectFactory.GenerateComponentVersionObject(_componentLogical,
                    componentVersionObject.Version);
            }

            LogService.TimerLap(TimerToken, "Version number validated");
        }

        private void CreateComponentVersionObject()
        {
            _componentVersionObject = ComponentVersionObject.Create(_componentLogical, IshVersion.VersionNumber);
            _componentVersionObject.Version.SetFieldValue(_fieldValueFactory.CreateFieldValue("FUSERGROUP", WriteAccess, _componentVersionObject.Version));
            _componentVersionObject.Version.SetFieldValue(_fieldValueFactory.CreateFieldValue("READ-ACCESS", ReadAccess, _componentVersionObject.Version));

            _informationSet.Add(_componentVersionObject);
            SetMetadata(_componentVersionObject.Version, ISHLevel.Version);
            LogService.TimerLap(TimerToken, "Version object created");
        }

        private void InitializeComponentVersionObject()
        {
            _informationSet.Add(_componentVersionObject);

            // DOC-VERSION-MULTI-LNG is not saved on VO level, it is a generated field during export

            FieldSet fieldSet = new FieldSet();
            foreach (IshField field in IshFields[ISHLevel.Version])
            {
                fieldSet.Add(_componentVersionObject.Version.CardTypeElement, field.FieldDefinition, true);
            }

            fieldSet.Add(_componentVersionObject.Version.CardTypeElement, "MODIFIED-ON", true);
            fieldSet.Add(_componentVersionObject.Version.CardTypeElement, "LNG-VERSION", true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(_informationSet, fieldSet);

            SetMetadata(_componentVersionObject.Version, ISHLevel.Version);
            LogService.TimerLap(TimerToken, "Version object initialized");
        }

        /// <summary>
        /// Creates the language object for the version with the document language, source language
        /// and resolution. Duplicate and translation rules are checked only when the version
        /// already existed, since a new version has no languages yet.
        /// </summary>
        private void CreateComponentObject()
        {
            // Used only in error messages. Example: logical id L, version 1, languages en,
            // resolution low gives "L=1=en=low".
            string objectName = string.Format("{0}={1}={2}={3}", LogicalId, IshVersion, _documentLanguage, _resolution);

            if (!NewVersion)
            {
                ValidateLanguageObjectAlreadyExists(objectName);

                // A translation needs translation management enabled on the logical object and a
                // source language object in status Released or ForTranslation.
                if (_currentAction == CurrentAction.CreateTranslation)
                {
                    if (!_componentLogical.IsTranslationManagementEnabled())
                    {
                        throw new RalreRaInvalidOperationException($"CreateTranslation is an invalid operation when translation management is not enabled on '{LogicalId}'");
                    }

                    ValidateSourceLanguageObjectExistsAndReleased();
                }
                else
                {
                    // Without translation, a managed object may have only one authoring language
                    // per version; unmanaged objects skip this check.
                    if (_componentLogical.IsTranslationManagementEnabled())
                    {
                        ValidateOnlyOneAuthoringLanguage();
                    }
                }
            }

            _componentObject = ComponentObject.Create(_componentVersionObject, _documentLanguage, _sourceLanguage, _resolution);
            _componentObject.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FUSERGROUP", WriteAccess, _componentObject.Language));
            _componentObject.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("READ-ACCESS", ReadAccess, _componentObject.Language));

            _informationSet.Add(_componentObject);
            SetMetadata(_componentObject.Language, ISHLevel.Language);
            LogService.TimerLap(TimerToken, "Language object created");
        }

        /// <summary>
        /// Looks for a language object of LogicalId with the same version, branch and languages,
        /// and the same resolution when one is set. Any match means the requested language already
        /// exists.
        /// </summary>
        private void ValidateLanguageObjectAlreadyExists(string objectName)
        {
            IshVersionNumber versionNumber = IshVersion.VersionNumber;
            DocumentObjectSelectorService queryService = new DocumentObjectSelectorService(ISHLevel.Language);
            StringFilterFieldValue versionFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Version, versionNumber.ToString());
            StringFilterFieldValue branchNrFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Version, versionNumber.BranchNumber);
            LOVFilterFieldValue langFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, _documentLanguage, FilterFieldValueOperator.Equal);
            LOVFilterFieldValue resolutionFilter = null;
            if (_resolution != null)
            {
                resolutionFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, _resolution, FilterFieldValueOperator.Equal);
            }
            queryService.Filter(out ObjectFilterResultSet objectFilterResultSet, new UniqueStringList(LogicalId), CardTypes, versionFilter, branchNrFilter, langFilter, resolutionFilter, (NumberFilterFieldValue)null, (FilterFieldValue)null);
            if (objectFilterResultSet.Count > 0)
            {
                throw new ObjectAlreadyExistException(objectName);
            }
        }

        /// <summary>
        /// Finds the language object in the same version whose document language is the requested
        /// source language, and with the same resolution when one is given. Only the first match is
        /// checked, and its status type must be Final or ForTranslation.
        /// </summary>
        private void ValidateSourceLanguageObjectExistsAndReleased()
        {
            IshVersionNumber versionNumber = IshVersion.VersionNumber;
            DocumentObjectSelectorService queryService = new DocumentObjectSelectorService(ISHLevel.Language);
            StringFilterFieldValue versionFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Version, versionNumber.ToString());
            StringFilterFieldValue branchNrFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Version, versionNumber.BranchNumber);
            LOVFilterFieldValue sourceLanguageFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, _sourceLanguage, FilterFieldValueOperator.Equal);
            LOVFilterFieldValue resolutionFilter = null;
            if (_resolution != null)
            {
                resolutionFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, _resolution, FilterFieldValueOperator.Equal);
            }
            queryService.Filter(out ObjectFilterResultSet objectFRS, new UniqueStringList(LogicalId), CardTypes, versionFilter, branchNrFilter, sourceLanguageFilter, resolutionFilter, (NumberFilterFieldValue)null, (FilterFieldValue)null);

            // No language object in the source language for this version means there is nothing to
            // translate from.
            if (objectFRS.Count == 0)
            {
                string objectName = $"{LogicalId}={IshVersion}={_documentLanguage}={_resolution}";
                throw new ObjectNotFoundException("object", objectName, "object", objectName);
            }

            ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(objectFRS);
            // Only the first result is examined. If its card is not in the generated information
            // set, no status check happens.
            if (informationSet.ComponentObjects.TryGetValue(objectFRS[0].LanguageCardId, out ComponentObject sourceComponentObject))
            {
                FieldSet fieldSet = new FieldSet();
                fieldSet.Add(sourceComponentObject.Language.CardTypeElement, "FISHSTATUSTYPE", true);
                fieldSet.Add(sourceComponentObject.Language.CardTypeElement, "FSTATUS", true);
                PopulatorService populatorService = new PopulatorService();
                populatorService.Fill(informationSet, fieldSet);

                // Status type and status are loaded first, so StatusType reflects stored data. Any
                // type other than Released or ForTranslation rejects the translation and reports
                // the source object's status.
                if (sourceComponentObject.Language.StatusType != StatusType.Released && sourceComponentObject.Language.StatusType != StatusType.ForTranslation)
                {
                    RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus = new RelatedInfoLanguageWithStatus(sourceComponentObject.LogicalId, sourceComponentObject.IshType.ToStringFast(), string.Empty, sourceComponentObject.Logical.CardId.ToString(), sourceComponentObject.Version.CardId.ToString(), sourceComponentObject.Version.VersionNumber.ToString(), sourceComponentObject.Language.CardId.ToString(), sourceComponentObject.DocumentLanguage, sourceComponentObject.Language.Resolution, sourceComponentObject.Language.Status.ToString());
                    throw new ObjectNotReleasedException(sourceComponentObject.LogicalId, sourceComponentObject.VersionNumber.ToString(), sourceComponentObject.DocumentLanguage, sourceComponentObject.Language.Resolution, sourceComponentObject.Language.Status.ToString(), relatedInfoLanguageWithStatus);
                }
            }
        }

        /// <summary>
        /// Rejects a second authoring language in the same version and branch. Any existing
        /// language object counts, whatever its language, limited to the same resolution when one
        /// is set.
        /// </summary>
        private void ValidateOnlyOneAuthoringLanguage()
        {
            IshVersionNumber versionNumber = IshVersion.VersionNumber;
            DocumentObjectSelectorService queryService = new DocumentObjectSelectorService(ISHLevel.Language);
            StringFilterFieldValue versionFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Version, versionNumber.ToString());
            StringFilterFieldValue branchNrFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Version, versionNumber.BranchNumber);
            LOVFilterFieldValue resolutionFilter = null;
            if (_resolution != null)
            {
                resolutionFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, _resolution, FilterFieldValueOperator.Equal);
            }
            queryService.Filter(out ObjectFilterResultSet objectFilterResultSet, new UniqueStringList(LogicalId), CardTypes, versionFilter, branchNrFilter, (LOVFilterFieldValue)null, resolutionFilter, (NumberFilterFieldValue)null, (FilterFieldValue)null);
            
            if (objectFilterResultSet.Count > 0)
            {
                // For illustrations, the rule applies only when the translation configuration runs
                // translation management on the requested resolution; every other type always
                // throws when a language exists.
                if (CardType.IshType == ISHType.ISHIllustration)
                {
                    if (Components.Settings.Translation.TranslationConfiguration.Get().XmlConfiguration.RunTranslationManagementOnResolution(_resolution))
                    {
                        throw new AlreadyAnAuthLngForVersionException();
                    }
                }
                else
                {
                    throw new AlreadyAnAuthLngForVersionException();
                }

            }
        }

        /// <summary>
        /// Adds the revision object to the set and returns the blob stream. The caller's stream is
        /// preferred, then the byte array, then the file, matching the constructor used.
        /// </summary>
        private Stream CreateRevisionObject()
        {
            _componentRevisionObject = ComponentRevisionObject.Create(_componentObject, _edt);
            _informationSet.Add(_componentRevisionObject);

            if (_inStream != null)
            {
                return _inStream;
            }
            Stream stream;
            if (_data != null)
            {
                // Wraps the byte array so the returned stream has its Position at 0.
                stream = new MemoryStream(_data);
            }
            else
            {
                // After CopyTo the MemoryStream's Position is at its end;
                // InitializePluginEngineContext sets Position to 0 before the plugins use it.
                stream = new MemoryStream();
                using (FileStream fileStream = File.OpenRead(_filePath))
                {
                    fileStream.CopyTo(stream);
                }
            }

            return stream;
        }

        /// <summary>
        /// Starts the new language's revision data: counter 1, current user and block timestamp as
        /// last modifier, and a revision log holding the single revision with number 1.
        /// </summary>
        private void SetRevisionFields()
        {
            _componentObject.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHREVCOUNTER", 1m, _componentObject.Language));
            _componentObject.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHLASTMODIFIEDBY", Authorization.Current.UserId, true, _componentObject.Language));
            _componentObject.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHLASTMODIFIEDON", BlockTimeStampHelper.Get(), _componentObject.Language));

            _revisionInformation = RevisionInformation.Create(string.Empty);
            _revisionInformation.AddRevision(_componentRevisionObject.Revision.Element, Convert.ToInt64(1m));

            LogService.TimerLap(TimerToken, "Revision fields set");
        }


        /// <summary>
        /// Binds the plugin context to the deepest existing level: language, then version, then
        /// logical. Only the language level gets blob data.
        /// </summary>
        private DocumentObjectContext InitializePluginEngineContext(Stream stream, CurrentAction currentAction)
        {
            RalreRa.Plugins.Host.CurrentAction localCurrentAction = (currentAction == CurrentAction.CreateTranslation) ? RalreRa.Plugins.Host.CurrentAction.CreateTranslation : RalreRa.Plugins.Host.CurrentAction.Create;
            DocumentObjectContext pluginContext;
            if (Level.Contains(ISHLevel.Language))
            {
                pluginContext = new DocumentObjectContext(_componentObject, localCurrentAction);

                // Make the document available to the plugin context so plugins can use the identical information
                BlobContext blobContext = (BlobContext)pluginContext.BlobContext;
                // For EDTDTS the blob is checked by ValidateProcessingInstruction and loaded into
                // ObjectDocument; other EDTs hand the raw stream to the plugins.
                if (_edt.Type == EDTType.EdtDts)
                {
                    XmlProcessing xmlProcessing = new XmlProcessing();
                    using (Stream xmlStream = xmlProcessing.ValidateProcessingInstruction(stream, _componentObject))
                    {
                        xmlStream.Position = 0;
                        blobContext.ObjectDocument = xmlProcessing.LoadXmlDocument(xmlStream);
                    }
                    blobContext.XmlResolver = xmlProcessing.XmlResolver;
                }
                else
                {
                    // Position is reset because a stream copied from a file is left at its end.
                    stream.Position = 0;
                    blobContext.ObjectStream = stream;
                }
                blobContext.EdtDefinition = PluginTypesConverter.ConvertEdtDefinition(_edt);
            }
            else if (Level.Contains(ISHLevel.Version))
            {
                pluginContext = new DocumentObjectContext(_componentVersionObject, localCurrentAction);
            }
            else
            {
                pluginContext = new DocumentObjectContext(_componentLogical, localCurrentAction);
            }

            LogService.TimerLap(TimerToken, "Initialize PluginEngineContext");

            return pluginContext;
        }

        /// <summary>
        /// InitializeWorkingSetFields - reading all fields to calculate the plugin fields is NOT performance friendly, instead plugins should request only needed metadata.
        /// </summary>
        /// <param name="pluginFields">The metadata requested by the plugins, so that only the missing fields are read.</param>
        private void InitializeWorkingSetFields(IshRequestedFields pluginFields)
        {
            bool hasMissingFields = false;
            FieldSet missingFieldSet = new FieldSet();
            PopulatorService populatorService = new PopulatorService();

            // Only existing logical and version objects are queried; new ones have no stored
            // values to read.
            if (!NewLogical && pluginFields.HasLevel(ISHLevel.Logical))
            {
                foreach (IshRequestedField requestedField in pluginFields[ISHLevel.Logical])
                {
                    // A field is added to the fill set only when no value is loaded yet, so fields
                    // read earlier by InitializeComponentLogical are not read again.
                    if (!_componentLogical.FieldValues.TryGetValue(requestedField.FieldDefinition.Element, out FieldValue fieldValue))
                    {
                        missingFieldSet.Add(_componentLogical.CardTypeElement, requestedField.FieldDefinition, true);
                        hasMissingFields = true;
                    }
                }
            }

            if (Level.Contains(ISHLevel.Version) && !NewVersion && pluginFields.HasLevel(ISHLevel.Version))//make sure existing version else you query NULL in database by guid 
            {
                foreach (IshRequestedField requestedField in pluginFields[ISHLevel.Version])
                {
                    if (!_componentVersionObject.Version.FieldValues.TryGetValue(requestedField.FieldDefinition.Element, out FieldValue fieldValue))
                    {
                        missingFieldSet.Add(_componentVersionObject.Version.CardTypeElement, requestedField.FieldDefinition, true);
                        hasMissingFields = true;
                    }
                }
            }

            // One Fill call loads all missing fields for both levels; nothing is queried when none
            // are missing.
            if (hasMissingFields)
            {
                populatorService.Fill(_informationSet, missingFieldSet);
            }

        }

    }
}
