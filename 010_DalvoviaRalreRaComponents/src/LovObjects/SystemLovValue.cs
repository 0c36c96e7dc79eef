/*
 * Keeps the system configuration card in step with changes to a system LOV value. On Commit, any
 * status other than Read or USED first rewrites the card, and only then does the base commit run.
 * UpdateConfigurationCard loads the card and locks its information set inside a transaction scope.
 * It then fills the configuration fields and applies an add, set or remove to fifteen
 * configuration objects according to the status. Finally it writes back only the objects that
 * report a change, flushes, completes the scope and clears the cached card. FlagForDeletion reads
 * the same fields and refuses the deletion with an exception while any checked configuration still
 * uses the value.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.ChangeTracker;
using Dalvovia.RalreRa.Components.Settings.Status;
using Dalvovia.RalreRa.Components.Settings.Inbox;
using Dalvovia.RalreRa.Components.Settings.Plugins;
using Dalvovia.RalreRa.Components.Settings.CollectiveSpaces;
using Dalvovia.RalreRa.Components.Settings.BackgroundTask;
using Dalvovia.RalreRa.Core;

using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Components.Settings.Translation;
using Dalvovia.RalreRa.Components.Settings.Report;
using Dalvovia.RalreRa.Components.Settings.AiAssistant;

namespace Dalvovia.RalreRa.Components.LovObjects
{
    public class SystemLovValue : LovValue
    {
        /// <summary>
        /// The three constructors only forward to LovValue, so a system value can be made from a
        /// configuration LOVValue, an existing LovValue or its raw id, element, value and
        /// description.
        /// </summary>
        public SystemLovValue(Dalvovia.RalreRa.Configuration.LOVValue lovValue) : base(lovValue) { }
        public SystemLovValue(LovValue lovValue) : base(lovValue) { }
        public SystemLovValue(long lovId, string element, string value, string description) : base(lovId, element, value, description) { }

        /// <summary>
        /// Commit the system LovValue commit, including the system configuration.
        /// </summary>
        /// <param name="lovValueId">lovValueId</param>
        public override void Commit(long lovValueId)
        {
            //Update the configuration depending on the status, status NONE means nothing.
            if (this.Status != LovValueStatus.Read && this.Status != LovValueStatus.USED)
                this.UpdateConfigurationCard();

            // Because the card is rewritten before this call, an exception during the card update
            // stops the value itself from being committed.
            base.Commit(lovValueId);
        }

        /// <summary>
        /// Flag element for deletion, check for usage.
        /// </summary>
        public override void FlagForDeletion()
        {
            InformationSet informationSet;
            // This path only reads the card: unlike UpdateConfigurationCard it takes no lock and
            // opens no transaction scope.
            ConfigurationCard configurationCard = ConfigurationCard.InitializeConfigurationCard(out informationSet);
            // The fields are filled into the information set before any configuration property is
            // read below, using the same field list that the update path uses.
            InitializeConfigurationFields(informationSet);

            // Fourteen configurations are checked in a fixed order. The first one that reports the
            // value as used throws with a label naming that configuration XML, and the remaining
            // checks are skipped.
            if (configurationCard.ChangeTrackerConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "ChangeTracker Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.ContentObjectStatusConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Status Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.PublicationOutputStatusConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Publication Status Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.TranslationJobStatusConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Translation Job Status Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.InboxConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Inbox Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.TranslationConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Translation Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.WritePluginConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Write Plugin Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.BackgroundTaskConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Background Task Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.PublishPluginConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Publish Plugin Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.CollectiveSpacesConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Collective Spaces Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.AnnotationStatusConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Annotation Status Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.ReportConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Report Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.ProjectStatusConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "Project Status Configuration XML", this.LOVDefinition.Element, this.Value);

            if (configurationCard.AiAssistantConfiguration.IsUsed(this))
                throw new LovValueUsedOnConfigurationXmlException(this.Element, "AI Assistant Configuration XML", this.LOVDefinition.Element, this.Value);

            // Reached only when no checked configuration uses the value, so the base flagging
            // never runs for a value that is still referenced.
            base.FlagForDeletion();
        }

        /// <summary>
        /// Builds one FieldSet of sixteen CTCONFIGURATION fields and has PopulatorService fill them
        /// into the given information set. FlagForDeletion and UpdateConfigurationCard both rely on
        /// this single list, so a configuration added to the card needs its field listed here as
        /// well.
        /// </summary>
        private static void InitializeConfigurationFields(InformationSet informationSet)
        {
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHCHANGETRACKERCONFIG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHINBOXCONFIGURATION", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FSTATECONFIGURATION", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHPUBSTATECONFIG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHTRANSJOBSTATECONFIG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHWRITEOBJPLUGINCFG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHDELETEOBJPLUGINCFG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FTRANSLATIONCONFIGURATION", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHBACKGROUNDTASKCONFIG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHPUBLISHPLUGINCONFIG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHCOLLECTIVESPACESCFG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "MODIFIED-ON", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHANNOTATIONSTATECONFG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHREPORTCONFIGURATION", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHPROJECTSTATECONFG", true);
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHAIASSISTANTCONFG", true);
            // A new PopulatorService is created per call, and the fill acts on the information set
            // that the caller got from InitializeConfigurationCard just before.
            new PopulatorService().Fill(informationSet, fieldSet);
        }

        /// <summary>
        /// Update the configuration card, based upon the status of the system lovValue.
        /// </summary>
        private void UpdateConfigurationCard()
        {
            InformationSet informationSet;
            // The information set returned here is the one that is locked, filled and flushed
            // below, while the card supplies the configuration objects that get edited.
            ConfigurationCard configurationCard = ConfigurationCard.InitializeConfigurationCard(out informationSet);

            // The scope is opened with TransactionScopeOption.Required before the lock, so the
            // lock, the edits and the flush all happen inside it.
            using (System.Transactions.TransactionScope scope = TransactionScopeFactory.Create(System.Transactions.TransactionScopeOption.Required))
            {
                // Lock is called inside the scope and before the fields are filled, so the read,
                // the edits and the flush all come after it.
                informationSet.Lock();
                InitializeConfigurationFields(informationSet);

                // Each configuration is taken from the card once into a local. The same instance
                // is edited in the switch, checked with IsUpdated and handed back to its setter,
                // so the edits are what gets written.
                ChangeTrackerConfiguration changeTrackerConfiguration = configurationCard.ChangeTrackerConfiguration;
                ContentObjectStatusConfiguration contentObjectStatusConfiguration = configurationCard.ContentObjectStatusConfiguration;
                PublicationOutputStatusConfiguration publicationOutputStatusConfiguration = configurationCard.PublicationOutputStatusConfiguration;
                TranslationJobStatusConfiguration translationJobStatusConfiguration = configurationCard.TranslationJobStatusConfiguration;
                InboxConfiguration inboxConfiguration = configurationCard.InboxConfiguration;
                WritePluginConfiguration writePluginConfiguration = configurationCard.WritePluginConfiguration;
                DeletePluginConfiguration deletePluginConfiguration = configurationCard.DeletePluginConfiguration;
                TranslationConfiguration translationConfiguration = configurationCard.TranslationConfiguration;
                BackgroundTaskConfiguration backgroundTaskConfiguration = configurationCard.BackgroundTaskConfiguration;
                PublishPluginConfiguration publishPluginConfiguration = configurationCard.PublishPluginConfiguration;
                CollectiveSpacesConfiguration collectiveSpacesConfiguration = configurationCard.CollectiveSpacesConfiguration;
                AnnotationStatusConfiguration annotationStatusConfiguration = configurationCard.AnnotationStatusConfiguration;
                ReportConfiguration reportConfiguration = configurationCard.ReportConfiguration;
                ProjectStatusConfiguration projectStatusConfiguration = configurationCard.ProjectStatusConfiguration;
                AiAssistantConfiguration aiAssistantConfiguration = configurationCard.AiAssistantConfiguration;

                // Create adds the value to every configuration, FlaggedForDeletion removes it from
                // every one, and Updated sets it only when ValueUpdated is true. Read, USED and
                // any other status change nothing; Commit already filters out Read and USED, so
                // those two cases are not reached from there.
                switch (this.Status)
                {
                    // A newly created value is passed to every configuration object, whether or
                    // not that configuration later reports a change.
                    case LovValueStatus.Create:
                        changeTrackerConfiguration.AddValue(this);
                        contentObjectStatusConfiguration.AddValue(this);
                        publicationOutputStatusConfiguration.AddValue(this);
                        translationJobStatusConfiguration.AddValue(this);
                        inboxConfiguration.AddValue(this);
                        writePluginConfiguration.AddValue(this);
                        deletePluginConfiguration.AddValue(this);
                        translationConfiguration.AddValue(this);
                        backgroundTaskConfiguration.AddValue(this);
                        publishPluginConfiguration.AddValue(this);
                        collectiveSpacesConfiguration.AddValue(this);
                        annotationStatusConfiguration.AddValue(this);
                        reportConfiguration.AddValue(this);
                        projectStatusConfiguration.AddValue(this);
                        aiAssistantConfiguration.AddValue(this);
                        break;
                    case LovValueStatus.Updated:
                        // When ValueUpdated is false, no configuration is touched, so none reports
                        // IsUpdated and nothing is written back to the card, though the
                        // information set is still flushed below.
                        if (this.ValueUpdated)
                        {
                            changeTrackerConfiguration.SetValue(this);
                            contentObjectStatusConfiguration.SetValue(this);
                            publicationOutputStatusConfiguration.SetValue(this);
                            translationJobStatusConfiguration.SetValue(this);
                            inboxConfiguration.SetValue(this);
                            writePluginConfiguration.SetValue(this);
                            deletePluginConfiguration.SetValue(this);
                            translationConfiguration.SetValue(this);
                            backgroundTaskConfiguration.SetValue(this);
                            publishPluginConfiguration.SetValue(this);
                            collectiveSpacesConfiguration.SetValue(this);
                            annotationStatusConfiguration.SetValue(this);
                            reportConfiguration.SetValue(this);
                            projectStatusConfiguration.SetValue(this);
                            aiAssistantConfiguration.SetValue(this);
                        }
                        break;
                    case LovValueStatus.FlaggedForDeletion:
                        changeTrackerConfiguration.RemoveValue(this);
                        contentObjectStatusConfiguration.RemoveValue(this);
                        publicationOutputStatusConfiguration.RemoveValue(this);
                        translationJobStatusConfiguration.RemoveValue(this);
                        inboxConfiguration.RemoveValue(this);
                        writePluginConfiguration.RemoveValue(this);
                        deletePluginConfiguration.RemoveValue(this);
                        translationConfiguration.RemoveValue(this);
                        backgroundTaskConfiguration.RemoveValue(this);
                        publishPluginConfiguration.RemoveValue(this);
                        collectiveSpacesConfiguration.RemoveValue(this);
                        annotationStatusConfiguration.RemoveValue(this);
                        reportConfiguration.RemoveValue(this);
                        projectStatusConfiguration.RemoveValue(this);
                        aiAssistantConfiguration.RemoveValue(this);
                        break;
                    case LovValueStatus.Read:
                        break;
                    case LovValueStatus.USED:
                        break;
                }

                //Only when the configuration is updated, it must be saved.
                if (changeTrackerConfiguration.IsUpdated())
                    configurationCard.SetChangeTrackerConfiguration(changeTrackerConfiguration);

                // Each setter runs only when its configuration reports a change. For example, a
                // Create that alters only the inbox and report configurations writes back just
                // those two.
                if (contentObjectStatusConfiguration.IsUpdated())
                    configurationCard.SetContentObjectStatusConfiguration(contentObjectStatusConfiguration);

                if (publicationOutputStatusConfiguration.IsUpdated())
                    configurationCard.SetPublicationOutputStatusConfiguration(publicationOutputStatusConfiguration);

                if (translationJobStatusConfiguration.IsUpdated())
                    configurationCard.SetTranslationJobStatusConfiguration(translationJobStatusConfiguration);

                if (inboxConfiguration.IsUpdated())
                    configurationCard.SetInboxConfiguration(inboxConfiguration);

                if (writePluginConfiguration.IsUpdated())
                    configurationCard.SetWritePluginConfiguration(writePluginConfiguration);

                if (deletePluginConfiguration.IsUpdated())
                    configurationCard.SetDeletePluginConfiguration(deletePluginConfiguration);

                if (translationConfiguration.IsUpdated())
                    configurationCard.SetTranslationConfiguration(translationConfiguration);

                if (backgroundTaskConfiguration.IsUpdated())
                    configurationCard.SetBackgroundTaskConfiguration(backgroundTaskConfiguration);

                if (publishPluginConfiguration.IsUpdated())
                    configurationCard.SetPublishPluginConfiguration(publishPluginConfiguration);

                if (collectiveSpacesConfiguration.IsUpdated())
                    configurationCard.SetCollectiveSpacesConfiguration(collectiveSpacesConfiguration);

                if (annotationStatusConfiguration.IsUpdated())
                    configurationCard.SetAnnotationStatusConfiguration(annotationStatusConfiguration);

                if (reportConfiguration.IsUpdated())
                    configurationCard.SetReportConfiguration(reportConfiguration);

                if (projectStatusConfiguration.IsUpdated())
                    configurationCard.SetProjectStatusConfiguration(projectStatusConfiguration);

                if (aiAssistantConfiguration.IsUpdated())
                    configurationCard.SetAiAssistantConfiguration(aiAssistantConfiguration);

                // Flush persists the information set before Complete marks the scope as
                // successful. The cached card is cleared only after the using block ends, and not
                // at all when an exception escapes it.
                new DepositorService().Flush(informationSet);
                scope.Complete();
            }

            //Clear the cached configuration card so it is reloaded on next use
            CallContext.RepositoryContext.Cache.ConfigurationCard = null;
        }
    }
}
