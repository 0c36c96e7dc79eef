/*
 * Gives typed, lazily parsed access to the fields of the configuration card, and writes typed
 * settings back to those fields as text. Each settings getter parses its field with that settings
 * type's Create method on first read and keeps the result in a private field. Boolean feature
 * switches read LOVFieldValue fields and, when a field is not among the loaded values, fill it
 * through the populator. Writes go through the public Set methods, which validate first, or
 * through the SetFieldValue override, which parses an incoming field by element name. Both paths
 * end in a private overload that stores the object's ToString text. The static Get and
 * InitializeConfigurationCard find the card by filter, validate it and keep it in the repository
 * context cache.
 */
using Dalvovia.RalreRa.Components.Settings.ChangeTracker;
using Dalvovia.RalreRa.Components.Settings.Status;
using Dalvovia.RalreRa.Components.Settings.Inbox;
using Dalvovia.RalreRa.Components.Settings.Plugins;
using Dalvovia.RalreRa.Components.Settings.Translation;
using Dalvovia.RalreRa.Components.Settings.BackgroundTask;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Components.Settings.TranslationJob;
using Dalvovia.RalreRa.Components.Settings.CollectiveSpaces;
using Dalvovia.RalreRa.Components.Settings.AiAssistant;
using Dalvovia.RalreRa.Components.Settings.Report;
using Dalvovia.RalreRa.Components.Settings.InternalTaxonomy;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Components.Settings.Metrics;

namespace Dalvovia.RalreRa.Components.Settings
{
    /// <summary>
    /// Card whose ReadOnly answer is false, so callers may write its settings fields.
    /// </summary>
    public class ConfigurationCard : NoneCard
    {
        /// <summary>
        /// Backing fields for the lazy getters: each stays null until its getter first runs, then
        /// holds the parsed object that later reads return without parsing again.
        /// </summary>
        private ChangeTrackerConfiguration _changeTrackerConfiguration = null;
        private ContentObjectStatusConfiguration _contentObjectStatusConfiguration = null;
        private PublicationOutputStatusConfiguration _publicationOutputStatusConfiguration = null;
        private TranslationJobStatusConfiguration _translationJobStatusConfiguration = null;
        private InboxConfiguration _inboxConfiguration = null;
        private TranslationConfiguration _translationConfiguration = null;
        private WritePluginConfiguration _writePluginConfiguration = null;
        private DeletePluginConfiguration _deletePluginConfiguration = null;
        private PublishPluginConfiguration _publishPluginConfiguration = null;
        private BackgroundTaskConfiguration _backgroundTaskConfiguration = null;
        private ExtensionConfiguration _extensionConfiguration = null;
        private TranslationJobLeases _translationJobLeases = null;
        /// <summary>
        /// Cached LOVFieldValue for each feature switch. GetInitializedValue fills it only when the
        /// field had to be loaded through the populator.
        /// </summary>
        private LOVFieldValue _enableSmartTaggingConfiguration = null;
        private LOVFieldValue _enableDraftSpaceConfiguration = null;
        private LOVFieldValue _enableReviewSpaceConfiguration = null;
        private LOVFieldValue _enableDocumentHistoryForDraftSpaceConfiguration = null;
        private LOVFieldValue _enableDocumentHistoryForReviewSpaceConfiguration = null;
        private LOVFieldValue _enableDraftCompanion = null;
        private CollectiveSpacesConfiguration _collectiveSpacesConfiguration = null;
        private AiAssistantConfiguration _aiAssistantConfiguration = null;
        private AnnotationStatusConfiguration _annotationStatusConfiguration = null;
        private ProjectStatusConfiguration _projectStatusConfiguration = null;
        private ReportConfiguration _reportConfiguration = null;
        private InternalTaxonomyConfiguration _internalTaxonomyConfiguration = null;
        /// <summary>
        /// Transforms built once in the constructor. Every Create call for background task or
        /// collective spaces settings, in a getter or in SetFieldValue, gets the same instance.
        /// </summary>
        private readonly IXmlConfigurationTransform _backgroundTaskConfigTransform;
        private readonly IXmlConfigurationTransform _collectiveSpacesConfigurationTransform;
        private MetricsConfiguration _metricsConfiguration = null;

        /// <summary>
        /// Parses the change tracker field on first access and returns the cached object
        /// afterwards. The ?? assignment runs Create only while the backing field is null.
        /// </summary>
        public ChangeTrackerConfiguration ChangeTrackerConfiguration =>
            _changeTrackerConfiguration ?? (_changeTrackerConfiguration =
                ChangeTrackerConfiguration.Create(FieldValues["FISHCHANGETRACKERCONFIG"]));

        public ContentObjectStatusConfiguration ContentObjectStatusConfiguration => _contentObjectStatusConfiguration ?? (_contentObjectStatusConfiguration = ContentObjectStatusConfiguration.Create(FieldValues["FSTATECONFIGURATION"]));
        public PublicationOutputStatusConfiguration PublicationOutputStatusConfiguration => _publicationOutputStatusConfiguration ?? (_publicationOutputStatusConfiguration = PublicationOutputStatusConfiguration.Create(FieldValues["FISHPUBSTATECONFIG"]));
        public TranslationJobStatusConfiguration TranslationJobStatusConfiguration => _translationJobStatusConfiguration ?? (_translationJobStatusConfiguration = TranslationJobStatusConfiguration.Create(FieldValues["FISHTRANSJOBSTATECONFIG"]));
        public InboxConfiguration InboxConfiguration => _inboxConfiguration ?? (_inboxConfiguration = InboxConfiguration.Create(FieldValues["FISHINBOXCONFIGURATION"]));
        public TranslationConfiguration TranslationConfiguration => _translationConfiguration ?? (_translationConfiguration = TranslationConfiguration.Create(FieldValues["FTRANSLATIONCONFIGURATION"]));
        public WritePluginConfiguration WritePluginConfiguration => _writePluginConfiguration ?? (_writePluginConfiguration = WritePluginConfiguration.Create(FieldValues["FISHWRITEOBJPLUGINCFG"]));
        public DeletePluginConfiguration DeletePluginConfiguration => _deletePluginConfiguration ?? (_deletePluginConfiguration = DeletePluginConfiguration.Create(FieldValues["FISHDELETEOBJPLUGINCFG"]));
        public PublishPluginConfiguration PublishPluginConfiguration => _publishPluginConfiguration ?? (_publishPluginConfiguration = PublishPluginConfiguration.Create(FieldValues["FISHPUBLISHPLUGINCONFIG"]));
        
        /// <summary>
        /// Written out longhand, but works like the other lazy getters. Unlike most of them, Create
        /// also receives the card's Configuration and the background task transform built in the
        /// constructor.
        /// </summary>
        public BackgroundTaskConfiguration BackgroundTaskConfiguration
        {
            get {
                if(_backgroundTaskConfiguration != null) {
                    return _backgroundTaskConfiguration;
                }
                // The transform passed here is the instance built by ConfigurationTransformFactory
                // in the constructor, so this getter and the write path in SetFieldValue parse
                // with the same settings.
                _backgroundTaskConfiguration = BackgroundTaskConfiguration.Create(FieldValues["FISHBACKGROUNDTASKCONFIG"], Configuration, _backgroundTaskConfigTransform);
                return _backgroundTaskConfiguration;
            }
        }
        public ExtensionConfiguration ExtensionConfiguration => _extensionConfiguration ?? (_extensionConfiguration = ExtensionConfiguration.Create(FieldValues["FISHEXTENSIONCONFIG"]));
        public TranslationJobLeases TranslationJobLeases => _translationJobLeases ?? (_translationJobLeases = TranslationJobLeases.Create(FieldValues["FISHTRANSJOBLEASES"]));

        /// <summary>
        /// Like BackgroundTaskConfiguration, this settings type is created with the card's
        /// Configuration and its own transform, not from the field value alone.
        /// </summary>
        public CollectiveSpacesConfiguration CollectiveSpacesConfiguration =>
            _collectiveSpacesConfiguration ?? (_collectiveSpacesConfiguration =
                CollectiveSpacesConfiguration.Create(FieldValues["FISHCOLLECTIVESPACESCFG"], Configuration,
                    _collectiveSpacesConfigurationTransform));

        public AiAssistantConfiguration AiAssistantConfiguration =>
            _aiAssistantConfiguration ?? (_aiAssistantConfiguration =
                AiAssistantConfiguration.Create(FieldValues["FISHAIASSISTANTCONFG"]));

        public InternalTaxonomyConfiguration InternalTaxonomyConfiguration =>
            _internalTaxonomyConfiguration ?? (_internalTaxonomyConfiguration =
                InternalTaxonomyConfiguration.Create(FieldValues["FISHTAXONOMYCONFG"]));

        public AnnotationStatusConfiguration AnnotationStatusConfiguration => _annotationStatusConfiguration ?? (_annotationStatusConfiguration = AnnotationStatusConfiguration.Create(FieldValues["FISHANNOTATIONSTATECONFG"]));
        public ProjectStatusConfiguration ProjectStatusConfiguration => _projectStatusConfiguration ?? (_projectStatusConfiguration = ProjectStatusConfiguration.Create(FieldValues["FISHPROJECTSTATECONFG"]));
        public ReportConfiguration ReportConfiguration => _reportConfiguration ?? (_reportConfiguration = ReportConfiguration.Create(FieldValues["FISHREPORTCONFIGURATION"]));

        /// <summary>
        /// Returns if the Repository supports the Smart Tagging feature.
        /// </summary>
        public bool EnableSmartTagging => GetInitializedValue(ref _enableSmartTaggingConfiguration, "FISHENABLESMARTTAGGING");

        /// <summary>
        /// Returns if the Repository supports the Draft Space feature.
        /// </summary>
        public bool EnableDraftSpace => GetInitializedValue(ref _enableDraftSpaceConfiguration, "FISHENABLEDRAFTSPACE");

        /// <summary>
        /// Returns if the Repository supports the Review Space feature.
        /// </summary>
        public bool EnableReviewSpace => GetInitializedValue(ref _enableReviewSpaceConfiguration, "FISHENABLEREVIEWSPACE");

        /// <summary>
        /// Returns if the Repository enables document history creation for Draft Space documents.
        /// </summary>
        public bool EnableDocumentHistoryForDraftSpace => GetInitializedValue(ref _enableDocumentHistoryForDraftSpaceConfiguration, "FISHENABLEDRAFTSPACEDOCHIST");

        /// <summary>
        /// Returns if the Repository enables document history creation for Review Space documents
        /// </summary>
        public bool EnableDocumentHistoryForReviewSpace => GetInitializedValue(ref _enableDocumentHistoryForReviewSpaceConfiguration, "FISHENABLEREVIEWSPACEDOCHIST");

        /// <summary>
        /// Returns if draft space versions are used for versioning draft (aka collective) documents in Tridion Docs collective spaces.
        /// </summary>
        public bool EnableDraftCompanion => GetInitializedValue(ref _enableDraftCompanion, "FISHENABLEDRAFTCOMPANION");

        /// <summary>
        /// Metrics settings parse lazily like the others. This type has no public Set method, so it
        /// is written only through the SetFieldValue override.
        /// </summary>
        public MetricsConfiguration MetricsConfiguration => _metricsConfiguration ?? (_metricsConfiguration = MetricsConfiguration.Create(FieldValues["FISHMETRICSCONFIGURATION"]));

        /// <summary>
        /// The projectConfiguration argument defaults to null and goes unchanged to the base card
        /// together with the configuration card type. Each card gets its own pair of transforms
        /// from a fresh factory.
        /// </summary>
        public ConfigurationCard(long cardId, IProjectConfiguration projectConfiguration = null) : base(cardId, CardTypeElement.CTCONFIGURATION, projectConfiguration)
        {
            var factory = new ConfigurationTransformFactory();
            _backgroundTaskConfigTransform = factory.CreateBackgroundTaskConfigTransform();
            _collectiveSpacesConfigurationTransform = factory.CreateCollectiveSpacesConfigTransform();
        }

        /// <summary>
        /// Always false, whatever the card's state, so this card type never reports itself as
        /// read-only.
        /// </summary>
        public override bool ReadOnly()
        {
            return false;
        }
        /// <summary>
        /// Routes an incoming field by its element name. Fields with a settings type are parsed
        /// with that type's Create and passed to the matching private overload, which stores the
        /// object's ToString text, not the raw incoming value. Any other element, including the
        /// feature switch fields, goes unchanged to the base card. No Validate call happens on this
        /// path.
        /// </summary>
        public override void SetFieldValue(FieldValue fieldValue)
        {
            switch (fieldValue.FieldDefinition.Element)
            {
                case "FISHCHANGETRACKERCONFIG":
                    SetFieldValue(ChangeTrackerConfiguration.Create(fieldValue));
                    break;
                case "FSTATECONFIGURATION":
                    SetFieldValue(ContentObjectStatusConfiguration.Create(fieldValue));
                    break;
                case "FISHPUBSTATECONFIG":
                    SetFieldValue(PublicationOutputStatusConfiguration.Create(fieldValue));
                    break;
                case "FISHTRANSJOBSTATECONFIG":
                    SetFieldValue(TranslationJobStatusConfiguration.Create(fieldValue));
                    break;
                case "FTRANSLATIONCONFIGURATION":
                    SetFieldValue(TranslationConfiguration.Create(fieldValue));
                    break;
                case "FISHINBOXCONFIGURATION":
                    SetFieldValue(InboxConfiguration.Create(fieldValue));
                    break;
                case "FISHWRITEOBJPLUGINCFG":
                    SetFieldValue(WritePluginConfiguration.Create(fieldValue));
                    break;
                case "FISHDELETEOBJPLUGINCFG":
                    SetFieldValue(DeletePluginConfiguration.Create(fieldValue));
                    break;
                case "FISHPUBLISHPLUGINCONFIG":
                    SetFieldValue(PublishPluginConfiguration.Create(fieldValue));
                    break;
                // Must pass the same Configuration and transform as the
                // BackgroundTaskConfiguration getter, so that parsing here matches parsing on
                // read.
                case "FISHBACKGROUNDTASKCONFIG":
                    SetFieldValue(BackgroundTaskConfiguration.Create(fieldValue, Configuration, _backgroundTaskConfigTransform));
                    break;
                case "FISHEXTENSIONCONFIG":
                    SetFieldValue(ExtensionConfiguration.Create(fieldValue));
                    break;
                case "FISHTRANSJOBLEASES":
                    SetFieldValue(TranslationJobLeases.Create(fieldValue));
                    break;
                // Collective spaces settings need Configuration and their transform here too,
                // matching the getter that reads this field.
                case "FISHCOLLECTIVESPACESCFG":
                    SetFieldValue(CollectiveSpacesConfiguration.Create(fieldValue, Configuration,
                        _collectiveSpacesConfigurationTransform));
                    break;
                case "FISHANNOTATIONSTATECONFG":
                    SetFieldValue(AnnotationStatusConfiguration.Create(fieldValue));
                    break;
                case "FISHREPORTCONFIGURATION":
                    SetFieldValue(ReportConfiguration.Create(fieldValue));
                    break;
                case "FISHPROJECTSTATECONFG":
                    SetFieldValue(ProjectStatusConfiguration.Create(fieldValue));
                    break;
                case "FISHAIASSISTANTCONFG":
                    SetFieldValue(AiAssistantConfiguration.Create(fieldValue));
                    break;
                case "FISHTAXONOMYCONFG":
                    SetFieldValue(InternalTaxonomyConfiguration.Create(fieldValue));
                    break;
                case "FISHMETRICSCONFIGURATION":
                    SetFieldValue(MetricsConfiguration.Create(fieldValue));
                    break;
                // Anything not named above, such as FISHENABLEDRAFTSPACE, is stored as given by
                // the base implementation.
                default:
                    base.SetFieldValue(fieldValue);
                    break;
            }
        }
        /// <summary>
        /// Validate runs before anything is stored, so a settings object that fails validation
        /// never reaches the card's field. The public setters from here down all follow this
        /// validate-then-store order.
        /// </summary>
        public void SetChangeTrackerConfiguration(ChangeTrackerConfiguration changeTrackerConfiguration)
        {
            changeTrackerConfiguration.Validate();
            SetFieldValue(changeTrackerConfiguration);
        }
        public void SetContentObjectStatusConfiguration(ContentObjectStatusConfiguration statusConfiguration)
        {
            statusConfiguration.Validate();
            SetFieldValue(statusConfiguration);
        }
        public void SetPublicationOutputStatusConfiguration(PublicationOutputStatusConfiguration statusConfiguration)
        {
            statusConfiguration.Validate();
            SetFieldValue(statusConfiguration);
        }
        public void SetTranslationJobStatusConfiguration(TranslationJobStatusConfiguration statusConfiguration)
        {
            statusConfiguration.Validate();
            SetFieldValue(statusConfiguration);
        }
        public void SetInboxConfiguration(InboxConfiguration inboxConfiguration)
        {
            inboxConfiguration.Validate();
            SetFieldValue(inboxConfiguration);
        }
        public void SetTranslationConfiguration(TranslationConfiguration translationConfiguration)
        {
            translationConfiguration.Validate();
            SetFieldValue(translationConfiguration);
        }
        public void SetWritePluginConfiguration(WritePluginConfiguration writePluginConfiguration)
        {
            writePluginConfiguration.Validate();
            SetFieldValue(writePluginConfiguration);
        }
        public void SetDeletePluginConfiguration(DeletePluginConfiguration deletePluginConfiguration)
        {
            deletePluginConfiguration.Validate();
            SetFieldValue(deletePluginConfiguration);
        }
        public void SetPublishPluginConfiguration(PublishPluginConfiguration publishPluginConfiguration)
        {
            publishPluginConfiguration.Validate();
            SetFieldValue(publishPluginConfiguration);
        }
        /// <summary>
        /// Validation runs on the object the caller built. The transform kept by this card is used
        /// only when the field is parsed again.
        /// </summary>
        public void SetBackgroundTaskConfiguration(BackgroundTaskConfiguration backgroundTaskConfiguration)
        {
            backgroundTaskConfiguration.Validate();
            SetFieldValue(backgroundTaskConfiguration);
        }
        public void SetExtensionConfiguration(ExtensionConfiguration extensionConfiguration)
        {
            extensionConfiguration.Validate();
            SetFieldValue(extensionConfiguration);
        }
        public void SetTranslationJobLeases(TranslationJobLeases translationJobLeases)
        {
            translationJobLeases.Validate();
            SetFieldValue(translationJobLeases);
        }
        public void SetCollectiveSpacesConfiguration(CollectiveSpacesConfiguration collectiveSpacesConfiguration)
        {
            collectiveSpacesConfiguration.Validate();
            SetFieldValue(collectiveSpacesConfiguration);
        }
        public void SetAnnotationStatusConfiguration(AnnotationStatusConfiguration annotationStatusConfiguration)
        {
            annotationStatusConfiguration.Validate();
            SetFieldValue(annotationStatusConfiguration);
        }
        public void SetProjectStatusConfiguration(ProjectStatusConfiguration projectStatusConfiguration)
        {
            projectStatusConfiguration.Validate();
            SetFieldValue(projectStatusConfiguration);
        }
        public void SetReportConfiguration(ReportConfiguration reportConfiguration)
        {
            reportConfiguration.Validate();
            SetFieldValue(reportConfiguration);
        }
        public void SetAiAssistantConfiguration(AiAssistantConfiguration aiAssistantConfiguration)
        {
            aiAssistantConfiguration.Validate();
            SetFieldValue(aiAssistantConfiguration);
        }      
        
        /// <summary>
        /// Like the other public setters, writes the field text but does not touch
        /// _internalTaxonomyConfiguration. The getter returns whatever object it already cached.
        /// </summary>
        public void SetInternalTaxonomyConfiguration(InternalTaxonomyConfiguration internalTaxonomyConfiguration)
        {
            internalTaxonomyConfiguration.Validate();
            SetFieldValue(internalTaxonomyConfiguration);
        }
        /// <summary>
        /// Private typed overloads turn a settings object into a field value by element name and
        /// its ToString text. The public Set methods and the SetFieldValue override both end here.
        /// </summary>
        private void SetFieldValue(ChangeTrackerConfiguration changeTrackerConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHCHANGETRACKERCONFIG", changeTrackerConfiguration.ToString()));
        }
        private void SetFieldValue(ContentObjectStatusConfiguration statusConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FSTATECONFIGURATION", statusConfiguration.ToString()));
        }
        private void SetFieldValue(PublicationOutputStatusConfiguration statusConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHPUBSTATECONFIG", statusConfiguration.ToString()));
        }
        private void SetFieldValue(TranslationJobStatusConfiguration statusConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHTRANSJOBSTATECONFIG", statusConfiguration.ToString()));
        }
        private void SetFieldValue(InboxConfiguration inboxConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHINBOXCONFIGURATION", inboxConfiguration.ToString()));
        }
        private void SetFieldValue(TranslationConfiguration translationConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FTRANSLATIONCONFIGURATION", translationConfiguration.ToString()));
        }
        private void SetFieldValue(WritePluginConfiguration writePluginConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHWRITEOBJPLUGINCFG", writePluginConfiguration.ToString()));
        }
        private void SetFieldValue(DeletePluginConfiguration deletePluginConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHDELETEOBJPLUGINCFG", deletePluginConfiguration.ToString()));
        }
        private void SetFieldValue(PublishPluginConfiguration publishPluginConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHPUBLISHPLUGINCONFIG", publishPluginConfiguration.ToString()));
        }
        private void SetFieldValue(BackgroundTaskConfiguration backgroundTaskConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHBACKGROUNDTASKCONFIG", backgroundTaskConfiguration.ToString()));
        }
        private void SetFieldValue(ExtensionConfiguration extensionConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHEXTENSIONCONFIG", extensionConfiguration.ToString()));
        }
        private void SetFieldValue(TranslationJobLeases translationJobLeases)
        {
            base.SetFieldValue(CreateFieldValue("FISHTRANSJOBLEASES", translationJobLeases.ToString()));
        }
        /// <summary>
        /// The element name must match the one the CollectiveSpacesConfiguration getter reads, or a
        /// written value would not be found on the next parse.
        /// </summary>
        private void SetFieldValue(CollectiveSpacesConfiguration csConfig)
        {
            base.SetFieldValue(CreateFieldValue("FISHCOLLECTIVESPACESCFG", csConfig.ToString()));
        }
        private void SetFieldValue(AnnotationStatusConfiguration annotationStatusConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHANNOTATIONSTATECONFG", annotationStatusConfiguration.ToString()));
        }

        private void SetFieldValue(ProjectStatusConfiguration projectStatusConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHPROJECTSTATECONFG", projectStatusConfiguration.ToString()));
        }
        private void SetFieldValue(AiAssistantConfiguration aiAssistantConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHAIASSISTANTCONFG", aiAssistantConfiguration.ToString()));
        }
        
        private void SetFieldValue(ReportConfiguration reportConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHREPORTCONFIGURATION", reportConfiguration.ToString()));
        }

        private void SetFieldValue(InternalTaxonomyConfiguration internalTaxonomyConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHTAXONOMYCONFG", internalTaxonomyConfiguration.ToString()));
        }

        /// <summary>
        /// Used only by the SetFieldValue override, because no public setter exists for metrics
        /// settings.
        /// </summary>
        private void SetFieldValue(MetricsConfiguration metricsConfiguration)
        {
            base.SetFieldValue(CreateFieldValue("FISHMETRICSCONFIGURATION", metricsConfiguration.ToString()));
        }

        /// <summary>
        /// Builds the field value through a new FieldValueFactory on each call, using only the
        /// element name and its text.
        /// </summary>
        private static FieldValue CreateFieldValue(string fieldElement, string value)
        {
            FieldValueFactory fieldValueFactory = new FieldValueFactory();
            return fieldValueFactory.CreateFieldValue(fieldElement, value);
        }
        /// <summary>
        /// Loads a single field into this card on demand. It wraps the card in an information set,
        /// asks for the named field of the configuration card type, and lets PopulatorService.Fill
        /// put the loaded value into FieldValues. The cast to T throws InvalidCastException if the
        /// stored value is a different FieldValue subtype.
        /// </summary>
        private T GetFieldValue<T>(string fieldName) where T : FieldValue
        {
            InformationSet informationSet = new InformationSet();
            informationSet.Add(this);
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, fieldName, true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);
            return (T)FieldValues[fieldName];
        }
        /// <summary>
        /// Reads a boolean switch in three steps: the cached LOVFieldValue, then a value already in
        /// FieldValues, then a populator load that is cached in the ref field. The result is true
        /// only when the default text is exactly "TRUE". Ordinal string equality is case-sensitive,
        /// so "true", "FALSE" or an empty text all give false.
        /// </summary>
        private bool GetInitializedValue(ref LOVFieldValue lovFieldValue, string fieldName)
        {
            if (lovFieldValue != null)
                return (lovFieldValue.ToString(IshValueType.@default) == "TRUE");
            // A value found here is not copied into the ref field, so each later call checks
            // FieldValues again instead of the cache.
            if (FieldValues.TryGetValue(fieldName, out FieldValue fieldValue))
                return (fieldValue.ToString(IshValueType.@default) == "TRUE");
            // The populated value is cached through ref, so later calls return from the first
            // check without another populator load.
            lovFieldValue = GetFieldValue<LOVFieldValue>(fieldName);
            return (lovFieldValue.ToString(IshValueType.@default) == "TRUE");
        }

        /// <summary>
        /// Finds the configuration card with a selector filter on CCONFIGURATION over the
        /// configuration card types. It throws InvalidObjectException when nothing matches or when
        /// the new card fails information set validation. On success the card is stored in the
        /// repository context cache, and the validated information set is returned through the out
        /// parameter.
        /// </summary>
        public static ConfigurationCard InitializeConfigurationCard(out InformationSet informationSet)
        {
            SelectorService selectorService = new SelectorService(ISHLevel.None);
            selectorService.Filter(out ObjectFilterResultSet objectFilterResultSet, "CCONFIGURATION", GetCardTypes());
            // An empty result throws here, so index 0 below always exists. When several cards
            // match, only the first one is used.
            if (objectFilterResultSet.Count == 0)
                throw new InvalidObjectException("ConfigurationCard", "CCONFIGURATION", "ce", "CCONFIGURATION");
            ConfigurationCard configurationCard = new ConfigurationCard(objectFilterResultSet[0].NoneCardId);
            informationSet = new InformationSet();
            informationSet.Add(configurationCard);
            // Validation runs over the whole information set, and IsValid then checks this card's
            // own result. A card that fails is neither cached nor returned.
            informationSet.Validate();
            if (!informationSet.IsValid(configurationCard))
                throw new InvalidObjectException("ConfigurationCard", "CCONFIGURATION", "ce", "CCONFIGURATION");
            // Later Get calls in the same repository context read this cached card and skip the
            // filter and validation.
            CallContext.RepositoryContext.Cache.ConfigurationCard = configurationCard;
            return configurationCard;
        }

        /// <summary>
        /// Returns the cached card when one exists, wrapping it in a new information set without
        /// validating it again. Otherwise it falls back to InitializeConfigurationCard, which
        /// caches the card it finds.
        /// </summary>
        public static ConfigurationCard Get(out InformationSet informationSet)
        {
            // The cache slot is cast directly, so any non-null object there that is not a
            // ConfigurationCard throws InvalidCastException.
            ConfigurationCard configurationCard = (ConfigurationCard)CallContext.RepositoryContext.Cache.ConfigurationCard;
            if (configurationCard == null)
                return InitializeConfigurationCard(out informationSet);
             informationSet = new InformationSet();
            informationSet.Add(configurationCard);
            return configurationCard;
        }

        /// <summary>
        /// Reads the configuration card types from the current project configuration.
        /// InitializeConfigurationCard passes them to its filter.
        /// </summary>
        public static CardTypes GetCardTypes()
        {
            return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTCONFIGURATION);
        }
    }
    /// <summary>
    /// Builds the XML transforms the constructor gives to the background task and collective spaces
    /// settings. Each call returns a new instance, which combines a schema resource with a version
    /// string.
    /// </summary>
    internal class ConfigurationTransformFactory
    {
        public IXmlConfigurationTransform CreateBackgroundTaskConfigTransform()
        {
            // Pairs the background task schema resource with the version text "3.0", which the
            // transform receives as given.
            return new BackgroundTaskConfigurationTransform(Resources.Schema_IshBackgroundTaskConfiguration, "3.0");
        }
        public IXmlConfigurationTransform CreateCollectiveSpacesConfigTransform()
        {
            // Pairs the collective spaces schema resource with the version text "1.1". Only the
            // transform constructor uses these two values.
            return new CollectiveSpacesConfigurationTransform(Resources.Schema_IshCollectiveSpacesConfiguration, "1.1");
        }
    }
}
