using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business.Helpers.Base;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Components.IshTableObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Connect.SolrLucene;
using ComponentBaseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline;

namespace Dalvovia.RalreRa.Business.Helpers.PublicationOutput
{
    using OutputFormat = Dalvovia.RalreRa.Components.OutputFormat;

    /// <summary>
    /// Helper service used for creating publication objects.
    /// Logical object: Before creating you must first validate the request. This helper service will then check if the Logical object doesn't yet exists. If it doesn't exists it will create the Logical object, else it will use the Logical object and create an Version object for it.
    /// </summary>
    internal class PublicationOutputCreationHelper : CreationHelper
    {
        private readonly LOVValue _outputFormatName;
        private readonly IshLanguageCombination _languageCombination;

        private PublicationInformationSet _informationSet;
        private PublicationLogical _publicationLogical;
        private PublicationObject _publicationObject;
        private PublicationOutputObject _publicationOutputObject;
        private CardValue _outputFormat;
        private LOVValues _documentLanguage;

        /// <summary>
        /// One factory instance builds all of the field values set by this helper.
        /// </summary>
        private readonly FieldValueFactory _fieldValueFactory = new FieldValueFactory(null);
        private readonly PublicationOutputVersionHelper _versionHelper;

        /// <summary>
        /// Constructor to create Logical
        /// </summary>
        public PublicationOutputCreationHelper(long folderRef, string logicalId, IshVersion ishVersion, IshLovValue outputFormat,
            IshLanguageCombination languageCombination, IshFields ishFields, UniqueStringList userRoleLabels)
            : base(folderRef, CardTypeElement.CTPUBLICATION, logicalId, ishVersion, ishFields, userRoleLabels)
        {
            _outputFormatName = outputFormat.LovValue;
            _languageCombination = languageCombination;
            _versionHelper = new PublicationOutputVersionHelper(logicalId, ishVersion);
        }

        /// <summary>
        /// Create the objects that needs to be created based on the created Level. In each step we must validate the intergrity of the object because they already exist.
        /// </summary>
        public override void Execute()
        {
            TimerToken = LogService.TimerBegin();
            WritePluginEngine pluginEngine = null;

            try
            {
                // The Validate step resolves the level, the logical id and the language data that
                // Execute depends on. Running Execute without it is refused.
                if (!Validated)
                    throw new RalreRaInvalidOperationException("Before calling the Execute() method, the parameters must be validated");

                // Required joins an ambient transaction when there is one. The commit then belongs
                // to the outer scope.
                using (var scope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
                {
                    //Prepare depositor that takes care of the inserts and updates
                    _informationSet = new PublicationInformationSet();

                    //Create logical
                    if (NewLogical)
                        CreatePublicationLogical();
                    else
                        InitializePublicationLogical();

                    //Create version
                    if (Level.Contains(ISHLevel.Version))
                    {
                        ValidateVersionNumber();

                        if (NewVersion)
                            CreatePublicationObject();
                        else
                            InitializePublicationObject();

                        //Create publication output
                        if (NewLanguage)
                        {
                            CreatePublicationOutputObject();
                            // The workflow engine is built for the initial target status, so only
                            // statuses that are allowed for a brand-new output pass the transition
                            // check.
                            WorkflowEngine = WorkflowEngine.Create(TargetStatus.Publication);
                            InitialStatuses = WorkflowEngine.GetPossibleTargetStatuses(_publicationOutputObject, UserRoleLabels);
                            _publicationOutputObject.PublicationOutput.CheckValidStatusTransition(InitialStatuses);
                            LogService.TimerLap(TimerToken, "Status validated");
                            //create single page output revision can't be parallelized, it's exclusive to this action
                            CreateRevision();
                        }
                    }

                    //Prepare the plugin context
                    var pluginContext = InitializePluginEngineContext();

                    IshRequestedFields pluginFields;
                    pluginEngine = InitializePlugins(pluginContext, pluginContext.BlobContext, out pluginFields);
                    InitializeWorkingSetFields(pluginFields);
                    pluginEngine.RunPlugins();
                    LogService.TimerLap(TimerToken, "Body plugins executed");

                    //Workflow: Initial status process
                    if (NewLanguage)
                    {
                        // The status is checked again after the plugins have run, because plugins
                        // can change the fields of the output object. The check before the plugins
                        // validated the initial input. This one validates what will actually be
                        // saved.
                        InitialStatuses = WorkflowEngine.GetPossibleTargetStatuses(_publicationOutputObject, UserRoleLabels);
                        _publicationOutputObject.PublicationOutput.CheckValidStatusTransition(InitialStatuses);
                        //Based on the statustype FISHSTATUSTYPE the power users can use workflow. That way you know when a workflow event must be added.
                        LOVFieldValue lovStatus = _publicationOutputObject.PublicationOutput.Status;
                        // FISHSTATUSTYPE is derived from the final status element. It has to be
                        // set after the second status check so that it matches the status that is
                        // stored.
                        StatusType statustype = WorkflowEngine.GetStatusType(lovStatus.Value.Element);
                        _publicationOutputObject.PublicationOutput.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHSTATUSTYPE", (int)statustype));
                        //Default the job spec destination when it is empty
                        if (_publicationOutputObject.PublicationOutput.FieldValues["FISHJOBSPECDESTINATION"].IsEmpty(false))
                        {
                            _publicationOutputObject.PublicationOutput.SetFieldValue(_fieldValueFactory.CreateFieldValue(
                                "FISHJOBSPECDESTINATION", "VJOBSPECDESTINATIONWATCH", true));
                        }
                    }

                    //Depositor has to be created after the plugins because it might be possible that the plugins alter the Information Set
                    DepositorService depositor = new DepositorService();

                    // This first flush writes the cards. The relation fields below need these
                    // cards to exist before they can be updated, so a second flush follows.
                    depositor.Flush(_informationSet);
                    LogService.TimerLap(TimerToken, "Objects created");

                    //Relationfields require the cards to exist to be updated for all fields. FieldValueFactory.CreateFieldValue checks if the object exists (but doesn't save the value)
                    if (NewVersion || NewLanguage)
                    {
                        //If there are new Version(s) or a new Language, both the Logical and Version need to be checked for relationfields / reverse relations
                        _publicationLogical.UpdateRelationFields();
                        // The version and output relation fields are refreshed only when a
                        // language is added. For a new version without a language, only the
                        // logical object is refreshed.
                        if (NewLanguage)
                        {
                            _publicationObject.Version.UpdateRelationFields();
                            _publicationOutputObject.PublicationOutput.UpdateRelationFields();
                        }
                        depositor.Flush(_informationSet);
                        LogService.TimerLap(TimerToken, "Relations updated");

                        //Sync IshPublicationOutput and IshVersion table objects
                        TableDepositor tableDepositor = new TableDepositor();
                        // The IshVersion and IshPublicationOutput tables get a row only for
                        // objects that this call created. Existing versions already have their
                        // rows.
                        if (NewVersion)
                            tableDepositor.Insert(IshVersionObject.Create(_publicationObject));
                        if (NewLanguage)
                            tableDepositor.Insert(IshPublicationOutputObject.Create(_publicationOutputObject));
                        LogService.TimerLap(TimerToken, "ISH tables synchronized");
                    }

                    // Only a newly created logical object is added to the search cores here.
                    // Publication versions and outputs are not added at this point.
                    if (NewLogical) //Publication objects not added to solr cores immediately, waiting for publicationoutput save.
                        AppendComponentLogical(_publicationLogical.CardValue);

                    //Submit all tasks at once
                    pluginContext.GetEventQueue().SubmitAddedTasks();

                    // The transaction is completed only when every step above has succeeded. Any
                    // exception before this line leaves the scope without completing it, so all
                    // inserts, relation updates and table rows are rolled back together.
                    scope.Complete();
                }
            }
            finally
            {
                // The plugin engine is disposed and the timer is ended even when validation, the
                // plugins or the flush throw. The engine may still be null if the failure happened
                // before it was created.
                pluginEngine?.Dispose();
                LogService.TimerEnd(TimerToken);
            }
        }

        protected override LogicalCard ValidateLogicalId()
        {
            if (string.IsNullOrEmpty(LogicalId))
            {
                if (FolderRef < 0)
                    throw new RequiredParameterNotFoundException("folderRef", "The folder is mandatory when the creating a new logical object");
                // When no id is given, a new logical id is generated and the folder is required.
                LogicalId = new ElementName("LogicalCard").ToString();
                NewLogical = true;
            }
            else
            {
                PublicationInformationSet informationSetPlaceholder;
                // An id that is given but not found is treated as a new logical object with that
                // id, and it then also needs a folder.
                if (!PublicationLogical.TryGetPublicationLogical(LogicalId, out informationSetPlaceholder, out _publicationLogical))
                {
                    if (FolderRef < 0)
                        throw new RequiredParameterNotFoundException("folderRef", "The folder is mandatory when the creating a new logical object");
                    NewLogical = true;
                }
            }

            // An existing logical id is accepted only when a version is being added below it.
            // Creating the logical level again is rejected.
            if (!NewLogical && !(Level.Contains(ISHLevel.Version)))
                throw new ObjectAlreadyExistException(LogicalId);

            LogService.TimerLap(TimerToken, "LogicalId validated");

            // This is null when the logical object is new. CreatePublicationLogical fills it in
            // later.
            return _publicationLogical;
        }

        /// <summary>
        /// Validates the output format and language combination given the userinput
        /// </summary>
        protected override void ValidateLanguageLevel()
        {
            IshField fieldLanguageCombination;
            // The language combination has to come through the parameter. A field value that
            // differs from it is rejected rather than overriding it.
            if (IshFields.TryGetValue("FISHPUBLNGCOMBINATION", ISHLevel.Language, out fieldLanguageCombination))
                if (_languageCombination.ToString() != fieldLanguageCombination.Value)
                {
                    var protectedFieldException = new ActionProtectedFieldException("FISHPUBLNGCOMBINATION", "Create",
                        "The field 'FISHPUBLNGCOMBINATION' must be passed as IshLanguageCombination parameter.");
                    protectedFieldException.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(fieldLanguageCombination.Element, fieldLanguageCombination.IshLevel, string.Empty));
                    throw protectedFieldException;
                }

            if (_outputFormatName == null)
            {
                // When neither an output format nor a language combination is given, this is a
                // request at publication or version level only. _outputFormat then stays null, and
                // CalculateAndValidateLevel leaves out the language level.
                if (_languageCombination.IsEmpty())
                {
                    // we are in publication level but no output format and language combination combination has been specified. Do nothing else
                    return;
                }
                else
                    throw new RequiredParameterNotFoundException("outputFormat", "");
            }
            else
            {
                // An output format without a language combination is rejected, just like the
                // reverse case.
                if (_languageCombination.IsEmpty())
                    throw new RequiredParameterNotFoundException("languageCombination", "");
            }
            //Discover the OutputFormat cardvalue
            _outputFormat = OutputFormat.GetCardValue(_outputFormatName);
            _documentLanguage = _languageCombination.Languages.LovValues;

            LogService.TimerLap(TimerToken, "Language validated");
        }

        /// <summary>
        /// Determines the new or existing Level given the userinput and the workingset
        /// </summary>
        protected override void CalculateAndValidateLevel()
        {
            Level = new List<ISHLevel>()
            {
                ISHLevel.Logical
            };

            if (IshVersion.IsEmpty())
            {
                // Version fields cannot be given without a version number.
                if (IshFields.HasLevel(ISHLevel.Version))
                    throw new VersionIsMandatoryException();
            }
            else
                Level.Add(ISHLevel.Version);

            if (_outputFormat == null)
            {
                if (IshFields.HasLevel(ISHLevel.Language))
                    throw new RequiredParameterNotFoundException("outputFormat", "");
            }
            else
                Level.Add(ISHLevel.Language);

            // Every request at language level creates a new output, and an output always needs a
            // version.
            if (Level.Contains(ISHLevel.Language))
            {
                NewLanguage = true;
                if (IshVersion.IsEmpty())
                    throw new VersionIsMandatoryException();
            }
            LogService.TimerLap(TimerToken, "ISHLevel calculated and validated");
        }

        /// <summary>
        /// Creates the Logical object
        /// </summary>
        private void CreatePublicationLogical()
        {
            _publicationLogical = new PublicationLogical(LogicalId);
            _publicationLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("FUSERGROUP", WriteAccess));
            _publicationLogical.SetFieldValue(_fieldValueFactory.CreateFieldValue("READ-ACCESS", ReadAccess));

            _informationSet.Add(_publicationLogical);
            SetMetadata(_publicationLogical, ISHLevel.Logical);

            LogService.TimerLap(TimerToken, "Logical object created");
        }

        /// <summary>
        /// Initialize the logical object and look up all fields in the database
        /// </summary>
        private void InitializePublicationLogical()
        {
            _informationSet.Add(_publicationLogical);
            // The set is locked before the existing logical object is populated from the database.
            _informationSet.Lock();

            //Sort out the fields needed for validating and prepare them to be filled
            FieldSet fieldSetLogical = new FieldSet();
            foreach (IshField field in IshFields[ISHLevel.Logical])
            {
                fieldSetLogical.Add(_publicationLogical.CardTypeElement, field.FieldDefinition, true);
            }

            //Always ask for MODIFIED-ON and FTITLE
            fieldSetLogical.Add(_publicationLogical.CardTypeElement, "MODIFIED-ON", true);
            fieldSetLogical.Add(_publicationLogical.CardTypeElement, "FTITLE", true);

            //Always ask for the writeacces and readaccess
            fieldSetLogical.Add(_publicationLogical.CardTypeElement, "FUSERGROUP", true);
            fieldSetLogical.Add(_publicationLogical.CardTypeElement, "READ-ACCESS", true);

            //Always ask for the BranchNr & StartingVersion
            fieldSetLogical.Add(_publicationLogical.CardTypeElement, "DOC-VERSION-MULTI-LNG", true);

            //Fill the fields into the InformationSet
            PopulatorService servicePopulator = new PopulatorService();
            servicePopulator.Fill(_informationSet, fieldSetLogical);

            // we need to update the access rights that is taken from the database.
            WriteAccess = ((MultiCardFieldValue)_publicationLogical.FieldValues["FUSERGROUP"]).Value;
            ReadAccess = ((MultiLOVFieldValue)_publicationLogical.FieldValues["READ-ACCESS"]).Value;

            SetMetadata(_publicationLogical, ISHLevel.Logical);

            LogService.TimerLap(TimerToken, "Logical object initialized");
        }

        /// <summary>
        /// Determines whether the requested version is new or existing and resolves version keywords
        /// </summary>
        private void ValidateVersionNumber()
        {
            var objectName = $"{LogicalId}={IshVersion}";
            IshVersionNumber inputVersionNumber = IshVersion.VersionNumber;
            PublicationObject targetPublicationObject = null;

            // An exact number that is not found means a new version with that number. An exact
            // number that is found means the existing version is reused.
            if (inputVersionNumber.IsExactVersionNumber)
            {
                if (!_versionHelper.TryGetVersion(inputVersionNumber, out targetPublicationObject))
                    NewVersion = true;
            }
            else
            {
                // New always creates a new version, numbered after the latest version in the
                // given branch.
                if (inputVersionNumber.VersionKeyword == VersionKeyword.New)
                {
                    NewVersion = true;
                    IshVersion = _versionHelper.CalculateNextVersionNumber(inputVersionNumber.BranchNumber);
                }
                else
                {
                    // Other keywords, such as latest, must match an existing version. The keyword
                    // is then replaced by the concrete number, so the names and filters below use
                    // real numbers.
                    if (!_versionHelper.TryGetLatestVersion(inputVersionNumber.VersionKeyword, inputVersionNumber.BranchNumber, out targetPublicationObject))
                        throw new ObjectNotFoundException("version object", objectName, "vo", objectName);

                    IshVersion = new IshVersion(IshVersion.ObjectName, targetPublicationObject.Version.VersionNumber.ToString(), false);
                }
            }

            if (NewVersion)
            {
                //Branched versions need a reference to the branch to be created from, the version the branch starts from will always exist. Logic of that in IshVersion()
                if (IshVersion.VersionNumber.BranchNumber != "0")
                {
                    if (!_versionHelper.TryGetVersion(new IshVersionNumber(IshVersion.VersionNumber.StartingVersion), out _))
                        throw new InvalidVersionNrException(IshVersion.ToString(), $"The version {IshVersion.VersionNumber.StartingVersion} to start the branch from was not found.");
                }
            }
            else
            {
                //Check if the object was only created on Version or also on PublicationLanguage level if not we throw an exception 
                if (!(Level.Contains(ISHLevel.Language)))
                        throw new ObjectAlreadyExistException(objectName);
                else if (targetPublicationObject == null)
                    throw new ObjectNotFoundException("version object", objectName, "vo", objectName);
                else
                    //Combine the logical object with the original version object
                    _publicationObject = new PublicationObject(_publicationLogical, targetPublicationObject.Version);
            }

            LogService.TimerLap(TimerToken, "Version number validated");
        }

        private string GenerateBaselineName()
        {
            string trimmedLogicalId = LogicalId;
            if (trimmedLogicalId.Length > 80)
                trimmedLogicalId = trimmedLogicalId.Substring(0, 80);
            // The suffix joins the version, the logical id cut to at most 80 characters, and the
            // current UTC time to the second. The title is put in front of it. Because the suffix
            // is built from the id and the time, two baselines made for different objects or at
            // different seconds get different names even when their titles are the same.
            string suffix = string.Format("-v{0}-{1}-{2:yyyyMMdd HH:mm:ss}", IshVersion, trimmedLogicalId, DateTime.UtcNow);
            // Multi-value separators in the title are turned into spaces, so the baseline name
            // reads as a single value.
            string title = _publicationLogical.Title.ToString().Replace(Authorization.Current.MultiValueSeparator, " ");
            string nameCombination = title + suffix;
            // The whole name is kept within 255 characters. When it is longer, only the title is
            // shortened, and it is cut 10 characters below the limit. For example, a 70-character
            // suffix leaves room for 255 - 70 - 10 = 175 title characters, so the name becomes 245
            // characters long.
            if (nameCombination.Length > 255)
            {
                int cutLength = 255 - suffix.Length - 10;
                nameCombination = title.Substring(0, cutLength) + suffix;
            }
            return nameCombination;
        }
        /// <summary>
        /// If the ISHFields does not contain FISHBASELINE, the value will be processed
        /// </summary>
        private void ValidateBaseline()
        {
            string baselineName;
            IshField field;
            // A non-empty FISHBASELINE from the caller is kept as it is. An empty one is removed
            // from the input, so only the generated name is applied.
            if (IshFields.TryGetValue("FISHBASELINE", ISHLevel.Version, out field))
            {
                baselineName = field.Value;
                if (!string.IsNullOrEmpty(baselineName))
                    return;
                IshFields.Remove(field);
            }
            baselineName = GenerateBaselineName();
            string baselineSourceTitle = string.Empty;
            IshVersionNumber versionNumber = IshVersion.VersionNumber;
            // Version 1 has no previous minor version, so it gets a new, empty baseline. Later
            // versions copy the baseline of the previous minor version on the same branch, when
            // that version is found.
            if (!versionNumber.ToString().Equals("1"))
            {
                // calculate source copy name
                if (_versionHelper.TryGetPreviousVersion(VersionKeyword.Latest,
                    versionNumber.BranchNumber, out var publicationObject, out var result))
                {
                    FieldSet fieldSet = new FieldSet();
                    fieldSet.Add(CardTypeElement.CTPUBLICATIONV, "FISHBASELINE", true);
                    var populatorService = new PopulatorService();
                    // FISHBASELINE has to be loaded into the previous version before its
                    // BaselineId is read.
                    populatorService.Fill(result, fieldSet);
                    baselineSourceTitle = publicationObject.Version.BaselineId;
                }
            }
            Baseline logicBaseline = new Baseline();
            //calculate the baseline
            string baselineTitle;
            // When no source baseline is found, an empty one is created rather than a copy.
            if (string.IsNullOrEmpty(baselineSourceTitle))
            {
                LogService.Info("Creating new baseline '{0}'", baselineName);
                baselineTitle = logicBaseline.Create(baselineName, new IshLovValue(), new BaselineContentEntries(), CurrentAction.Create);
            }
            else
            {
                LogService.Info("Copying baseline {0} as the new baseline '{1}'", baselineSourceTitle, baselineName);
                ComponentBaseline newBaseline = ComponentBaseline.Get(baselineSourceTitle, out InformationSet placeholder);
                baselineTitle = logicBaseline.Copy(baselineName, new IshLovValue(), newBaseline);
            }
            LogService.Info("Adding the new baseline '{0}' to {1}", baselineTitle,
                _publicationObject.Version.ObjectName);
            // The value is the title that Create or Copy returned, which is not necessarily the
            // name that was requested.
            _publicationObject.Version.SetFieldValue(
                _fieldValueFactory.CreateFieldValue("FISHBASELINE", baselineTitle, true));
        }

        private void ValidateBaselineCompleteMode()
        {
            IshField baselineCompleteMode;
            // As with the baseline, a non-empty caller value is kept. Otherwise the complete mode
            // defaults to latest available.
            if (IshFields.TryGetValue("FISHBASELINECOMPLETEMODE", ISHLevel.Version, out baselineCompleteMode))
            {
                if (!string.IsNullOrEmpty(baselineCompleteMode.Value))
                    return;
                IshFields.Remove(baselineCompleteMode);
            }
            _publicationObject.Version.SetFieldValue(
                _fieldValueFactory.CreateFieldValue("FISHBASELINECOMPLETEMODE", "VBASELINECOMPLETEMODELATESTAVAILABLE", true));
        }

        /// <summary>
        /// Creates the version Object
        /// </summary>
        private void CreatePublicationObject()
        {
            _publicationObject = PublicationObject.Create(_publicationLogical, IshVersion.VersionNumber);

            _informationSet.Add(_publicationObject);

            // The baseline has to be resolved after the version has been created and added,
            // because it is written to that version card.
            ValidateBaseline();
            ValidateBaselineCompleteMode();
            //FRS says default on FUSERGROUP and READ-ACCESS must be FISHREADACCESS and FISHWRITEACCESS (on inheritance level) if not filled in. Are in the userinput if there
            _publicationObject.Version.SetFieldValue(_fieldValueFactory.CreateFieldValue("FUSERGROUP", WriteAccess));
            //Everybody can read a version by default, userinput can trump the default
            _publicationObject.Version.SetFieldValue(_fieldValueFactory.CreateFieldValue("READ-ACCESS", ReadAccess));
            // Not released
            _publicationObject.Version.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHISRELEASED", "FALSE", true));

            // SetMetadata runs after the defaults, which lets caller input override the default
            // access and other values set above.
            SetMetadata(_publicationObject.Version, ISHLevel.Version);

            LogService.TimerLap(TimerToken, "Version object created");
        }

        /// <summary>
        /// Initialize the Version object and look up all fields in the database
        /// </summary>
        private void InitializePublicationObject()
        {
            _informationSet.Add(_publicationObject);

            //Sort out the fields needed for validating and prepare them to be filled
            FieldSet fieldSetVersion = new FieldSet();
            foreach (IshField field in IshFields[ISHLevel.Version])
            {
                fieldSetVersion.Add(_publicationObject.Version.CardTypeElement, field.FieldDefinition, true);
            }

            // Fields needed to validate an update of an existing version are loaded together with
            // the fields the caller passed.
            MetadataValidation.AddAdditionalFieldsForUpdate(fieldSetVersion, _publicationObject.Version);

            fieldSetVersion.Add(_publicationObject.Version.CardTypeElement, "LNG-VERSION", true);

            //Fill the fields into the InformationSet
            PopulatorService servicePopulator = new PopulatorService();
            servicePopulator.Fill(_informationSet, fieldSetVersion);

            SetMetadata(_publicationObject.Version, ISHLevel.Version);

            LogService.TimerLap(TimerToken, "Version object initialized");
        }

        /// <summary>
        /// If the ISHFields does not contain FISHPUBSTATUS, the value will be processed
        /// </summary>
        private void ValidatePublicationOutputStatus()
        {
            IshField status;
            // A non-empty status from the caller is kept. Otherwise it defaults to
            // to-be-published.
            if (IshFields.TryGetValue("FISHPUBSTATUS", ISHLevel.Language, out status))
            {
                if (!string.IsNullOrEmpty(status.Value))
                    return;
                IshFields.Remove(status);
            }
            _publicationOutputObject.PublicationOutput.SetFieldValue(
                _fieldValueFactory.CreateFieldValue("FISHPUBSTATUS", "VPUBSTATUSTOBEPUBLISHED", true)); // in case it is empty, set it to default
        }

        /// <summary>
        /// Creates the PublicationOutput Object
        /// </summary>
        private void CreatePublicationOutputObject()
        {
            var objectName = $"{LogicalId}={IshVersion}={_outputFormat.Value}={_languageCombination}";
            // The duplicate check is run only for an existing version. A new version cannot have
            // outputs yet.
            if (!NewVersion)
                ValidateLanguageObjectAlreadyExists(objectName);

            _publicationOutputObject = PublicationOutputObject.Create(_publicationObject, LogicalId, _outputFormat, _languageCombination.ToString(), _documentLanguage);

            _informationSet.Add(_publicationOutputObject);

            ValidatePublicationOutputStatus();

            //FRS says default on FUSERGROUP and READ-ACCESS must be FISHREADACCESS and FISHWRITEACCESS (on inheritance level) if not filled in. Are in the userinput if there
            _publicationOutputObject.PublicationOutput.SetFieldValue(_fieldValueFactory.CreateFieldValue("FUSERGROUP", WriteAccess));
            //Everybody can read a publication output by default, userinput can trump the default
            _publicationOutputObject.PublicationOutput.SetFieldValue(_fieldValueFactory.CreateFieldValue("READ-ACCESS", ReadAccess));

            SetMetadata(_publicationOutputObject.PublicationOutput, ISHLevel.Language);
            // When an output is added to an existing version, the version fields that are being
            // changed are validated as an update.
            if (_publicationObject.Version.LevelCardStatus != LevelCardStatus.Create)
                MetadataValidation.ValidateUpdatingPublicationObjectFields(_informationSet, _publicationObject);

            LogService.TimerLap(TimerToken, "PublicationOutput object created");
        }

        /// <summary>
        /// Validate if there is not an already existing Language objects with the same group of keys (version, outputformat, languagevariant)
        /// Skip the check if the versionobject is causing a NewVersion either by explicit branching or autoincrement.
        /// </summary>
        /// <param name="objectName"></param>
        private void ValidateLanguageObjectAlreadyExists(string objectName)
        {
            IshVersionNumber inputVersionNumber = IshVersion.VersionNumber;

            PublicationOutputSelectorService publicationOutputSelectorService = new PublicationOutputSelectorService(ISHLevel.Language);
            // A match requires the same logical id, version number, branch, output format and
            // language combination. Any one of these that differs allows a new output.
            StringFilterFieldValue versionFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Version, inputVersionNumber.ToString());
            StringFilterFieldValue branchNrFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Version, inputVersionNumber.BranchNumber);
            CardFilterFieldValue outputFormatFilter = (CardFilterFieldValue)FilterFieldValueFactory.Generate("FISHOUTPUTFORMATREF", ISHLevel.Language, _outputFormat);
            StringFilterFieldValue docLanguageFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHPUBLNGCOMBINATION", ISHLevel.Language, _languageCombination.ToString());
            ObjectFilterResultSet publicationOutputSelection;
            publicationOutputSelectorService.Filter(out publicationOutputSelection, new UniqueStringList(LogicalId),
                versionFilter, branchNrFilter, outputFormatFilter, docLanguageFilter);

            if (publicationOutputSelection.Count > 0)
                throw new ObjectAlreadyExistException(objectName);
        }

        private void CreateRevision()
        {
            //Revision logic assumes an IEditor and thus a single workflow step for a language object
            OutputFormat outputFormat = OutputFormat.Get(_outputFormat.Element, out InformationSet outputFormatInformationSet);
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTOUTPUTFORMAT, "FISHOUTPUTEDT", true);
            var populatorService = new PopulatorService();
            populatorService.Fill(outputFormatInformationSet, fieldSet);

            PublicationOutputRevisionObject revision = PublicationOutputRevisionObject.Create(_publicationOutputObject, outputFormat.EDT);
            _informationSet.Add(revision);
        }

        private PublicationOutputContext InitializePluginEngineContext()
        {
            PublicationOutputContext pluginContext;
            // The plugin context works on the deepest level present, which is the output, then the
            // version, then the logical object.
            if (Level.Contains(ISHLevel.Language))
            {
                pluginContext = new PublicationOutputContext(_publicationOutputObject, CurrentAction.Create);
            }
            else if (Level.Contains(ISHLevel.Version))
            {
                pluginContext = new PublicationOutputContext(_publicationObject, CurrentAction.Create);
            }
            else
            {
                pluginContext = new PublicationOutputContext(_publicationLogical, CurrentAction.Create);
            }

            LogService.TimerLap(TimerToken, "Initialize PluginEngineContext");

            return pluginContext;
        }

        private void InitializeWorkingSetFields(IshRequestedFields pluginFields)
        {
            // When the plugins request no fields, no database read is done.
            if (pluginFields.Count == 0)
                return;

            bool fillInformationSet = false;
            FieldSet fieldSet = new FieldSet();

            // WriteMetadataPlugin might request fields which have not been populated, here we collect those fields and populate them from the database before handling over to plugin context
            PopulatorService servicePopulator = new PopulatorService();
            // New objects have nothing stored yet, so only existing logical objects and versions
            // are filled. A requested field is read only when it is not already loaded.
            if (!NewLogical && pluginFields.HasLevel(ISHLevel.Logical))
            {
                foreach (IshRequestedField field in pluginFields[ISHLevel.Logical])
                {
                    FieldValue value;
                    if (!_publicationLogical.FieldValues.TryGetValue(field.FieldDefinition.Element, out value))
                    {
                        fieldSet.Add(_publicationLogical.CardTypeElement, field.FieldDefinition, true);
                        fillInformationSet = true;
                    }
                }
            }

            if (Level.Contains(ISHLevel.Version) && !NewVersion && pluginFields.HasLevel(ISHLevel.Version))
            {
                foreach (IshRequestedField field in pluginFields[ISHLevel.Version])
                {
                    FieldValue value;
                    if (!_publicationObject.Version.FieldValues.TryGetValue(field.FieldDefinition.Element, out value))
                    {
                        fieldSet.Add(_publicationObject.Version.CardTypeElement, field.FieldDefinition, true);
                        fillInformationSet = true;
                    }
                }
            }

            // All missing fields are loaded with a single populate call.
            if (fillInformationSet)
                servicePopulator.Fill(_informationSet, fieldSet);
        }
    }
}
