using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Business.Helpers.PublicationOutput
{
    /// <summary>
    /// Support class to validate whether an update or delete is legal.
    /// Also performs the state handling of the publication outputs when the publication is changed.
    /// </summary>
    internal static class MetadataValidation
    {
        /// <summary>
        /// A single log service is shared by all calls of this static class.
        /// </summary>
        private static ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        /// <summary>
        /// A new factory is created on every access; it holds no state between calls.
        /// </summary>
        private static FieldValueFactory FieldValueFactory
        {
            get
            {
                return new FieldValueFactory(null);
            }
        }

        /// <summary>
        /// Validation when a publication object is updated.
        /// Publication outputs which are already published are cleared.
        /// </summary>
        /// <remarks>Method add publicationOutputs to main InformationSet when update publication causes outputs to be out of date</remarks>
        /// <param name="informationSet">InformationSet witch contains the publication</param>
        /// <param name="publicationObject">The publication from which the metadata is updated.</param>
        public static void ValidateUpdatingPublicationObjectFields(PublicationInformationSet informationSet, PublicationObject publicationObject)
        {
            bool flagPublicationOutputsOutOfDate = false;

            #region Check whether it is allowed to update this field from this state.
            // Each field below affects the generated output. Only fields that are present and
            // really updated count, because a publication update may carry many other fields that
            // must not trigger the out-of-date handling.
            if (publicationObject.Version.FieldValues.ContainsKey("FISHBASELINE") && publicationObject.Version.FieldValues["FISHBASELINE"].IsUpdated() == true)
            {
                flagPublicationOutputsOutOfDate = true;
            }
            if (publicationObject.Version.FieldValues.ContainsKey("FISHRESOURCES") && publicationObject.Version.FieldValues["FISHRESOURCES"].IsUpdated() == true)
            {
                flagPublicationOutputsOutOfDate = true;
            }
            if (publicationObject.Version.FieldValues.ContainsKey("FISHPUBCONTEXT") && publicationObject.Version.FieldValues["FISHPUBCONTEXT"].IsUpdated() == true)
            {
                flagPublicationOutputsOutOfDate = true;
            }
            if (publicationObject.Version.FieldValues.ContainsKey("FISHREQUIREDRESOLUTIONS") && publicationObject.Version.FieldValues["FISHREQUIREDRESOLUTIONS"].IsUpdated() == true)
            {
                flagPublicationOutputsOutOfDate = true;
            }
            if (publicationObject.Version.FieldValues.ContainsKey("FISHBASELINECOMPLETEMODE") && publicationObject.Version.FieldValues["FISHBASELINECOMPLETEMODE"].IsUpdated() == true)
            {
                flagPublicationOutputsOutOfDate = true;
            }
            if (publicationObject.Version.FieldValues.ContainsKey("FISHMASTERREF") && publicationObject.Version.FieldValues["FISHMASTERREF"].IsUpdated() == true)
            {
                flagPublicationOutputsOutOfDate = true;
            }
            if (publicationObject.Version.FieldValues.ContainsKey("FISHPUBSOURCELANGUAGES") && publicationObject.Version.FieldValues["FISHPUBSOURCELANGUAGES"].IsUpdated() == true)
            {
                flagPublicationOutputsOutOfDate = true;
            }
            
            if (flagPublicationOutputsOutOfDate)
            {
                // Released versions may not change these fields; the check only happens when one
                // of them is updated, so other edits on a released version pass here.
                if (publicationObject.Version.IsReleased == true)
                {
                    throw new ObjectIsReleasedException(publicationObject.Version.ObjectName);
                }
                // The publication output is marked out of date
                // In the publication a lot of fields can be set, for example the fallback structure.
                // But we only have to do the work if these fields are really updated.
                publicationObject.Version.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHMODIFIEDON", BlockTimeStampHelper.Get(), publicationObject.Version));
                FlagPublicationOutputsOutOfDate(informationSet, publicationObject);
            }
            #endregion

        }

        /// <summary>
        /// Validation when a publication output is updated.
        /// Only on publish fields.
        /// </summary>
        /// <param name="publicationOutputObject">The publication output from which the metadata is updated.</param>
        public static void ValidateUpdatingPublicationOutputIsAllowed(PublicationOutputObject publicationOutputObject)
        {
            // A released output may only be updated as long as none of the publish fields change;
            // other field updates are still allowed.
            if (publicationOutputObject.PublicationOutput.Status.OriginalValue.Element == "VPUBSTATUSRELEASED"
                    && CheckPublishMetadataUpdated(publicationOutputObject))
            {
                throw new ObjectIsReleasedException(publicationOutputObject.PublicationOutput.ObjectName);
            }
        }

        /// <summary>
        /// Change the publication output when it is not possible to publish it.
        /// This is only on properties that are used to publish the publication output.
        /// </summary>
        /// <param name="publicationOutputObject">The publication output on which the publication properties are checked.</param>
        public static void MarkPublicationOutputOutOfDate(PublicationOutputObject publicationOutputObject)
        {
            bool flagPublicationOutputsOutOfDate = false;
            LOVFieldValue status = publicationOutputObject.PublicationOutput.Status;
            // Check if the publish metadata is updated
            // If so check if the publication output is published
            // if so set it out of date
            if (CheckPublishMetadataUpdated(publicationOutputObject))
            {
                // The original value is checked, not the new one, so an output that was released
                // before this update stays blocked even if the request also changes its status.
                string originalStatus = status.OriginalValue.Element;
                if (originalStatus == "VPUBSTATUSRELEASED")
                {
                    throw new ObjectIsReleasedException(publicationOutputObject.PublicationOutput.ObjectName);
                }
                publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHMODIFIEDON", BlockTimeStampHelper.Get(), publicationOutputObject.PublicationOutput));
                // Only set this if the status of the publication output is not set by one of the publishing-frontend calls (GenerateTranslation, CancelPublishProcess, CancelTranslationProcess, ..)
                if (!status.IsUpdated() && GetFinalPublicationOutputStatuses().Contains(originalStatus))
                {
                    flagPublicationOutputsOutOfDate = true;
                }
            }
            else if (status.IsUpdated() && GetFinalPublicationOutputStatuses().Contains(status.Value.Element))
            {
                // Only set this if the status of the publication output is not set by one of the publishing-frontend calls (GenerateTranslation, CancelPublishProcess, CancelTranslationProcess, ..)
                // This means the publication output was not updated but a refresh on the publication output is called.
                // When the publication output is to be moved from a published state to unpublished state a check is done if the modified on date of the version and the publication
                // output was not set after the publish started. If it is moved the step is reverted.
                DateTime? publishStart = ((DateFieldValue)publicationOutputObject.PublicationOutput.FieldValues["FISHPUBSTARTDATE"]).Value;
                // Both modified-on dates are compared with the publish start date; a null
                // modified-on counts as DateTime.MinValue, so it never moves the status on its
                // own. A null start date skips the check entirely.
                if (publishStart != null && (publishStart < publicationOutputObject.Version.ModifiedOn.Value.GetValueOrDefault() || publishStart < publicationOutputObject.PublicationOutput.ModifiedOn.Value.GetValueOrDefault()))
                {
                    LogService.Debug("One of the 'publish' fields on the version or publication output level is changed after the publish was started");
                    flagPublicationOutputsOutOfDate = true;
                }
            }
            // Set all the PublicationOutputs to 'out of date' if this was necessary after the update.
            if (flagPublicationOutputsOutOfDate)
            {
                LogService.Warn("Moving the status on the publication output from " + status.Value.Element + " to VPUBSTATUSPUBLICATIONMODIFIED");
                // The list value is looked up in the list of the status field's own definition, so
                // the new value belongs to the same list as the current status.
                LOVValue lovValue = new LOVValueManagement(null).GetLOVValue(status.FieldDefinition.LovId, "VPUBSTATUSPUBLICATIONMODIFIED", true);
                publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBSTATUS", lovValue, (LevelCard)publicationOutputObject.PublicationOutput));
            }
        }

        /// <summary>
        /// Adds additional fields which are needed to validate the updates on a publication logical.
        /// Method is used to because e.g. not all properties are available when translation versions are populated.
        /// </summary>
        /// <param name="fieldSet"></param>
        /// <param name="publicationLogical"></param>
        public static void AddAdditionalFieldsForUpdate(FieldSet fieldSet, PublicationLogical publicationLogical)
        {
            // Modified-on is always populated, even when the caller did not ask for it, so the
            // update checks have the value they need.
            fieldSet.Add(publicationLogical.CardTypeElement, "MODIFIED-ON", true);
        }

        /// <summary>
        /// Adds additional fields which are needed to validate the updates on a publication version.
        /// Method is used to because e.g. not all properties are available when translation versions are populated.
        /// </summary>
        /// <param name="fieldSet"></param>
        /// <param name="publicationVersion"></param>
        public static void AddAdditionalFieldsForUpdate(FieldSet fieldSet, PublicationVersion publicationVersion)
        {
            fieldSet.Add(publicationVersion.CardTypeElement, "MODIFIED-ON", true);
            // The released flag must be loaded for the update check in
            // ValidateUpdatingPublicationObjectFields to work; without it the flag may be
            // unavailable, for example on translation versions.
            fieldSet.Add(publicationVersion.CardTypeElement, "FISHISRELEASED", true);
            fieldSet.Add(publicationVersion.CardTypeElement, "VERSION", true);
            fieldSet.Add(publicationVersion.CardTypeElement, "FISHBRANCHNR", true);
            fieldSet.Add(publicationVersion.CardTypeElement, "FISHMODIFIEDON", true);
        }

        /// <summary>
        /// Adds additional fields which are needed to validate the updates on a publication output.
        /// Method is used to because e.g. not all properties are available when translation outputs are populated.
        /// </summary>
        /// <param name="fieldSet"></param>
        /// <param name="publicationOutput"></param>
        public static void AddAdditionalFieldsForUpdate(FieldSet fieldSet, Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutput publicationOutput)
        {
            fieldSet.Add(publicationOutput.CardTypeElement, "MODIFIED-ON", true);
            // The status and publish start date are needed by MarkPublicationOutputOutOfDate: the
            // original status blocks released outputs, and the start date is compared with the
            // modified-on dates.
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHPUBSTATUS", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHPUBSTARTDATE", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHPUBENDDATE", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHPUBLISHER", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHEVENTID", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHSTATUSTYPE", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHMODIFIEDON", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHPUBISDEPLOYED", true);
        }

        /// <summary>
        /// Adds additional fields which are needed to validate the delete of publication versions.
        /// Method is used to because e.g. not all properties are available when translation versions are populated.
        /// </summary>
        /// <param name="fieldSet"></param>
        /// <param name="publicationVersion"></param>
        public static void AddAdditionalFieldsForDelete(FieldSet fieldSet, PublicationVersion publicationVersion)
        {
            // The released flag is required so the delete check can refuse released versions.
            fieldSet.Add(publicationVersion.CardTypeElement, "FISHISRELEASED", true);
        }

        /// <summary>
        /// Adds additional fields which are needed to validate the delete of publication outputs.
        /// Method is used to because e.g. not all properties are available when translation outputs are populated.
        /// </summary>
        /// <param name="fieldSet"></param>
        /// <param name="publicationOutput"></param>
        public static void AddAdditionalFieldsForDelete(FieldSet fieldSet, Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutput publicationOutput)
        {
            // The status and status type are required so the delete check can judge the output's
            // state.
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHPUBSTATUS", true);
            fieldSet.Add(publicationOutput.CardTypeElement, "FISHSTATUSTYPE", true);
        }


        #region Private
        /// <summary>
        /// Sets the status of the finished publication outputs of the publication version to modified
        /// and merges them into the main information set.
        /// </summary>
        /// <param name="mainInformationSet">InformationSet which receives the publication outputs</param>
        /// <param name="publicationObject">The publication of which the publication outputs are flagged.</param>
        private static void FlagPublicationOutputsOutOfDate(PublicationInformationSet mainInformationSet, PublicationObject publicationObject)
        {
            // The final statuses are resolved against the DPUBSTATUS list so they can be used as
            // filter values; the same list supplies the modified status further down.
            long statusLovId = ProjectConfiguration.Current.GetLOVDefinition("DPUBSTATUS").Id;
            LOVValueManagement lovValueManagement = new LOVValueManagement(null);
            LOVValues finalStatuses = new LOVValues();
            foreach (string statusElement in GetFinalPublicationOutputStatuses())
            {
                finalStatuses.Add(lovValueManagement.GetLOVValue(statusLovId, statusElement, true));
            }
            // Only outputs whose current status is one of the final statuses are selected, so
            // outputs still in progress or already released are never moved to the modified status
            // here.
            FilterFieldValue statusFilter = FilterFieldValueFactory.Generate("FISHPUBSTATUS", ISHLevel.Language, finalStatuses, FilterFieldValueOperator.In);
            // The version filter limits the search to outputs of this publication version, not of
            // other versions of the same logical publication.
            StringFilterFieldValue versionFilter = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(publicationObject.VersionNumber.ToString());
            ObjectFilterResultSet filterResultSet;
            new PublicationOutputSelectorService(ISHLevel.Language).Filter(out filterResultSet, new UniqueStringList(publicationObject.LogicalId), versionFilter, null, null, null, null, statusFilter);
            PublicationInformationSet publicationInformationSet = InformationSetFactory.GeneratePublicationInformationSet(filterResultSet);

            // The selected outputs are filled with only the status and modified-on fields, which
            // are enough to set the new status and to take part in the merge.
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTPUBLICATIONOUTPUT, "FISHPUBSTATUS", true);
            fieldSet.Add(CardTypeElement.CTPUBLICATIONOUTPUT, "MODIFIED-ON", true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(publicationInformationSet, fieldSet);

            LOVValue modifiedStatus = lovValueManagement.GetLOVValue(statusLovId, "VPUBSTATUSPUBLICATIONMODIFIED", true);
            foreach (PublicationOutputObject publicationOutputObject in publicationInformationSet.PublicationOutputObjects)
            {
                long cardId = publicationOutputObject.PublicationOutput.CardId;
                // An output that is already in the main information set is changed there, not in
                // the freshly selected copy, so the caller's pending edits on that output are not
                // lost when the sets are merged.
                if (mainInformationSet.PublicationOutputObjects.ContainsKey(cardId))
                {
                    // A status which is already changed in the main information set is kept
                    PublicationOutputObject mainPublicationOutputObject = mainInformationSet.PublicationOutputObjects[cardId];
                    // A status that the caller already changed in this request is kept as it
                    // stands; only a missing or unchanged status is replaced by the modified
                    // status.
                    if (!mainPublicationOutputObject.PublicationOutput.FieldValues.ContainsKey("FISHPUBSTATUS") || !mainPublicationOutputObject.PublicationOutput.FieldValues["FISHPUBSTATUS"].IsUpdated())
                    {
                        mainPublicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBSTATUS", modifiedStatus, mainPublicationOutputObject.PublicationOutput));
                    }
                }
                else
                {
                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBSTATUS", modifiedStatus, publicationOutputObject.PublicationOutput));
                }
            }
            // Merging adds the newly flagged outputs to the main information set so they are saved
            // together with the publication update.
            mainInformationSet.Merge(publicationInformationSet);
        }

        /// <summary>
        /// Check if the publish metadata is changed of the publication output
        /// </summary>
        /// <param name="publicationOutputObject"></param>
        /// <returns></returns>
        private static bool CheckPublishMetadataUpdated(PublicationOutputObject publicationOutputObject)
        {
            // Returns true on the first updated field from the list below; fields that are present
            // but not updated, and all other fields, are ignored.
            foreach (FieldValue fieldValue in publicationOutputObject.PublicationOutput.FieldValues)
            {
                if (fieldValue.IsUpdated())
                {
                    switch (fieldValue.FieldDefinition.Element)
                    {
                        case "FISHFALLBACKLNGDEFAULT":
                        case "FISHJOBSPECDESTINATION":
                        case "FSDLXPPPDFINCLFRONTMAT":
                        case "FISHFALLBACKLNGIMAGES":
                        case "FISHFALLBACKLNGRESOURCES":
                        case "FSDLXPPPDFINCLPRINTMARKS":
                        case "FISHPUBCOMPARE":
                        case "FPUBINCLUDECOMMENTS":
                        case "FPUBINCLUDEMETADATA":
                        case "FSDLXPPPDFINCLINDEX":
                        case "FPUBWATERMARK":
                        case "FSDLXPPPDFINCLTOC":
                            LogService.Debug("The publish field '{0}' on the publication output is changed", fieldValue.FieldDefinition.Element);
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// These are the statuses of outputs whose publish run has ended but which are not
        /// released. A new list is built on each call, so callers may change it safely.
        /// </summary>
        private static List<string> GetFinalPublicationOutputStatuses()
        {
            return new List<string>() { "VPUBSTATUSPUBLISHINGCANCELLED", "VPUBSTATUSPUBLISHINGFAILED", "VPUBSTATUSPUBLISHEDDRAFT", "VPUBSTATUSPUBLISHEDRELEASECANDIDATE" };
        }
        #endregion

    }
}
