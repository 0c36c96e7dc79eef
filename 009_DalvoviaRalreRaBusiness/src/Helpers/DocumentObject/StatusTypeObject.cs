/*
 * Tracks a document object's status across a save and keeps the statuses of its other versions in
 * the same branch consistent with it. A constructor records the current and requested status and
 * derives whether the object is already out of date and whether it moves from Draft to Released or
 * back. GetNewActualStatusType then folds the out-of-date flag into the status to store.
 * Synchronize uses the flags to choose a pass: releasing marks older versions out of date, while
 * reverting to Draft or creating a version restores the latest out-of-date released version and
 * the later out-of-date drafts. Each pass selects language-level records, fills their modified
 * date and status fields, edits the status and flushes the set.
 */
using System;
using System.Linq;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.Helpers.DocumentObject
{
    internal class StatusTypeObject
    {
        private readonly ComponentObject _componentObject;

        /// <summary>
        /// Expression-bodied, so each use builds a new factory; it only creates the status field
        /// values passed to SetFieldValue.
        /// </summary>
        private static FieldValueFactory _fieldValueFactory => new FieldValueFactory(null);

        /// <summary>
        /// True when the stored status was OutOfDate or OutOfDateDraft; Synchronize then skips
        /// restoring earlier versions, and GetNewActualStatusType keeps the out-of-date variant.
        /// </summary>
        public bool OutOfDateObject { get; }
        public bool FromReleasedToDraft { get; }
        public bool FromDraftToReleased { get; }
        public StatusType NewStatusType { get; }

        /// <summary>
        /// Plain status without the out-of-date variants; the read constructor maps OutOfDateDraft
        /// to Draft and OutOfDate to Released here.
        /// </summary>
        public StatusType CurrentStatusType { get; }

        /// <summary>
        /// Used when no stored status exists: current and new are the same and nothing is out of
        /// date, yet a Released status still counts as a Draft-to-Released move, so Synchronize
        /// will flag older versions.
        /// </summary>
        public StatusTypeObject(ComponentObject componentObject, StatusType newStatusType)
        {
            _componentObject = componentObject;
            NewStatusType = newStatusType;
            CurrentStatusType = newStatusType;
            OutOfDateObject = false;
            FromReleasedToDraft = false;
            FromDraftToReleased = newStatusType == StatusType.Released ? true : false;
        }

        /// <summary>
        /// currentStatusType and newStatusType are the plain statuses being compared, while
        /// actualStatusType is the stored one that may carry an out-of-date variant. For example,
        /// current Released, new Draft and actual OutOfDate give OutOfDateObject true and
        /// FromReleasedToDraft true.
        /// </summary>
        public StatusTypeObject(ComponentObject componentObject, StatusType currentStatusType, StatusType newStatusType, StatusType actualStatusType)
        {
            _componentObject = componentObject;
            NewStatusType = newStatusType;
            CurrentStatusType = currentStatusType;
            if (actualStatusType == StatusType.OutOfDate || actualStatusType == StatusType.OutOfDateDraft)
            {
                OutOfDateObject = true;
            }
            else
            {
                OutOfDateObject = false;
            }
            FromReleasedToDraft = false;
            FromDraftToReleased = false;
            // Only the two Draft/Released transitions set a flag; any other change leaves both
            // false, so Synchronize does nothing for it.
            if (CurrentStatusType != NewStatusType)
            {
                if (CurrentStatusType == StatusType.Draft && NewStatusType == StatusType.Released)
                {
                    FromDraftToReleased = true;
                    return;
                }

                if (CurrentStatusType == StatusType.Released && NewStatusType == StatusType.Draft)
                {
                    FromReleasedToDraft = true;
                }
            }
        }

        /// <summary>
        /// Builds a no-change object from the stored status, so both transition flags are false and
        /// NewStatusType equals CurrentStatusType.
        /// </summary>
        public StatusTypeObject(ComponentObject componentObject)
        {
            _componentObject = componentObject;
            // Only objects whose language card is in the Read or Create state are accepted; any
            // other state throws.
            if (componentObject.Language.LevelCardStatus != LevelCardStatus.Read && componentObject.Language.LevelCardStatus != LevelCardStatus.Create)
            {
                throw new NotImplementedException(
                    "This constructor is only valid for an existing object which is not updated yet!");
            }
            // The out-of-date variants are split into a base status plus OutOfDateObject; for
            // example, stored OutOfDate gives CurrentStatusType Released with OutOfDateObject
            // true.
            switch (componentObject.Language.StatusType)
            {
                case StatusType.OutOfDateDraft:
                    CurrentStatusType = StatusType.Draft;
                    OutOfDateObject = true;
                    break;
                case StatusType.OutOfDate:
                    CurrentStatusType = StatusType.Released;
                    OutOfDateObject = true;
                    break;
                default:
                    CurrentStatusType = componentObject.Language.StatusType;
                    OutOfDateObject = false;
                    break;
            }
            NewStatusType = CurrentStatusType;
            FromReleasedToDraft = false;
            FromDraftToReleased = false;
        }

        public void Synchronize()
        {
            // First version
            if (_componentObject.Version.VersionNumber.VersionNumberWithinBranch == 1)
            {
                // Version 1 within a branch has no earlier versions in that branch to adjust.
                return;
            }
            //reset out of date flag from previous version
            if (FromReleasedToDraft || _componentObject.Language.LevelCardStatus == LevelCardStatus.Create)
            {
                // When this object is itself out of date, no earlier version is restored and the
                // method ends.
                if (OutOfDateObject)
                {
                    return;
                }
                // Example: versions 1 and 2 in the branch are OutOfDate and OutOfDateDraft, and
                // version 3 goes from Released to Draft. Version 1 is reset to Released and 1 is
                // returned, and then version 2 (2 > 1) is reset to Draft.
                var latestReleasedVersionNumberWithinBranch = ResetReleasedFlagOnPreviousVersion();
                if (latestReleasedVersionNumberWithinBranch.HasValue)
                {
                    ResetDraftFlagOnPreviousOutOfDateDraftVersions(latestReleasedVersionNumberWithinBranch);
                    return;
                }
                // No out-of-date released version was found, so passing 0 resets every
                // OutOfDateDraft version in the branch that is numbered above 0.
                ResetDraftFlagOnPreviousOutOfDateDraftVersions(0);
                return;
            }
            // Sets the previous versions that are not out of date yet to out of date
            if (FromDraftToReleased)
            {
                FlagPreviousVersionsOutOfDate();
            }
        }

        /// <summary>
        /// Combines the requested status with OutOfDateObject; for example, NewStatusType Draft
        /// with OutOfDateObject true returns OutOfDateDraft. Statuses other than Draft and Released
        /// pass through unchanged.
        /// </summary>
        public StatusType GetNewActualStatusType()
        {
            switch (NewStatusType)
            {
                case StatusType.Released:
                    if (OutOfDateObject)
                    {
                        return StatusType.OutOfDate;
                    }
                    else
                    {
                        return StatusType.Released;
                    }
                case StatusType.Draft:
                    if (OutOfDateObject)
                    {
                        return StatusType.OutOfDateDraft;
                    }

                    return StatusType.Draft;
                default:
                    return NewStatusType;
            }
        }

        /// <summary>
        /// Selects this logical id's language records that match the branch, the document languages
        /// and, for illustrations, the resolution, and skips those already OutOfDate or
        /// OutOfDateDraft. Each match that is not this card and has a lower version is marked:
        /// Draft becomes OutOfDateDraft and any other status becomes OutOfDate.
        /// </summary>
        private void FlagPreviousVersionsOutOfDate()
        {
            StringFilterFieldValue branchFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", Configuration.ISHLevel.Logical, _componentObject.Version.VersionNumber.BranchNumber, Core.FilterFieldValueOperator.Equal);
            LOVFilterFieldValue languageFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, _componentObject.Language.DocumentLanguageFieldValue.Value, Core.FilterFieldValueOperator.In);
            LOVFilterFieldValue resolutionFilter = null;
            if (_componentObject.IshType == ISHType.ISHIllustration)
            {
                resolutionFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, _componentObject.Language.ResolutionFieldValue.Value, Core.FilterFieldValueOperator.Equal);
            }
            UniqueStringList statusvalues = new UniqueStringList { ((int)(StatusType.OutOfDate)).ToString(), ((int)(StatusType.OutOfDateDraft)).ToString() };
            NumberFilterFieldValue statusTypeFilter = (NumberFilterFieldValue)FilterFieldValueFactory.Generate("FISHSTATUSTYPE", ISHLevel.Language, statusvalues, Core.FilterFieldValueOperator.NotIn);
            var selectorService = new DocumentObjectSelectorService(ISHLevel.Language);
            // criterias are AND !
            selectorService.Filter(out ObjectFilterResultSet resultSet, new UniqueStringList(_componentObject.LogicalId), CardTypes.Get(_componentObject.Logical.CardType), null, branchFilter, languageFilter, resolutionFilter, statusTypeFilter);
            var components = InformationSetFactory.GenerateComponentInformationSet(resultSet);
            var fields = new FieldSet();
            // The status field must be filled before the loop, which reads StatusType to choose
            // the out-of-date variant.
            fields.Add(_componentObject.Language.CardTypeElement, "MODIFIED-ON", true);
            fields.Add(_componentObject.Language.CardTypeElement, "FISHSTATUSTYPE", true);
            var populatorService = new PopulatorService();
            populatorService.Fill(components, fields);
            foreach (var component in components.ComponentObjects)
            {
                // Skips this card itself and any later version, so only older versions are marked.
                if (component.Language.CardId != _componentObject.Language.CardId &&
                         component.Version.VersionNumber < _componentObject.Version.VersionNumber)
                {
                    if (component.Language.StatusType == StatusType.Draft)
                    {
                        component.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHSTATUSTYPE", (int)StatusType.OutOfDateDraft));
                    }
                    else
                    {
                        component.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHSTATUSTYPE", (int)StatusType.OutOfDate));
                    }
                }
            }
            // The whole selected set goes to Flush, including the records left unchanged.
            var depositorService = new DepositorService();
            depositorService.Flush(components);
        }

        /// <summary>
        /// For each document language, finds the latest version in the branch whose status is
        /// OutOfDate and sets it back to Released. Returns the within-branch version number of the
        /// last component iterated, or null when none was found; with several languages the value
        /// comes from whichever component is iterated last.
        /// </summary>
        private int? ResetReleasedFlagOnPreviousVersion()
        {
            var cardTypes = CardTypes.Get(_componentObject.Logical.CardType);
            var branchNumber = _componentObject.Version.VersionNumber.BranchNumber;
            LOVFilterFieldValue resolutionFilter = null;
            if (_componentObject.IshType == ISHType.ISHIllustration)
            {
                resolutionFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, _componentObject.Language.ResolutionFieldValue.Value, Core.FilterFieldValueOperator.Equal);
            }
            UniqueStringList statusvalues = new UniqueStringList { ((int)(StatusType.OutOfDate)).ToString() };
            NumberFilterFieldValue statusTypeFilter = (NumberFilterFieldValue)FilterFieldValueFactory.Generate("FISHSTATUSTYPE", ISHLevel.Language, statusvalues, Core.FilterFieldValueOperator.Equal);
            var languages = _componentObject.Language.DocumentLanguageFieldValue.Value;
            var components = new ComponentInformationSet();
            // Languages are queried one at a time, so the latest matching version is found for
            // each language rather than once for the whole list.
            foreach (var language in languages)
            {
                var currentComponents = FindLatestVersion(_componentObject.LogicalId, cardTypes, branchNumber, language, resolutionFilter, statusTypeFilter);
                // FindLatestVersion returns null when nothing matched, so empty results are not
                // merged.
                if (currentComponents != null)
                {
                    components.Merge(currentComponents);
                }
            }
            var fields = new FieldSet();
            fields.Add(_componentObject.Language.CardTypeElement, "MODIFIED-ON", true);
            fields.Add(_componentObject.Language.CardTypeElement, "FISHSTATUSTYPE", true);
            var populatorService = new PopulatorService();
            populatorService.Fill(components, fields);
            int? latestReleasedVersionNumberWithinBranch = null;
            foreach (var component in components.ComponentObjects)
            {
                latestReleasedVersionNumberWithinBranch = component.Version.VersionNumber.VersionNumberWithinBranch;
                component.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHSTATUSTYPE", (int)StatusType.Released));
            }
            var depositorService = new DepositorService();
            depositorService.Flush(components);
            return latestReleasedVersionNumberWithinBranch;
        }

        /// <summary>
        /// Finds every OutOfDateDraft version of this logical id in the branch across the document
        /// languages. Those numbered above the given version are set back to Draft, and the rest
        /// keep OutOfDateDraft.
        /// </summary>
        private void ResetDraftFlagOnPreviousOutOfDateDraftVersions(int? latestReleasedVersionNumberWithinBranch)
        {
            var cardTypes = CardTypes.Get(_componentObject.Logical.CardType);
            var branchNumber = _componentObject.Version.VersionNumber.BranchNumber;
            StringFilterFieldValue branchFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Language, branchNumber, Core.FilterFieldValueOperator.Equal);
            LOVFilterFieldValue resolutionFilter = null;
            if (_componentObject.IshType == ISHType.ISHIllustration)
            {
                resolutionFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, _componentObject.Language.ResolutionFieldValue.Value, Core.FilterFieldValueOperator.Equal);
            }
            UniqueStringList statusvalues = new UniqueStringList { ((int)(StatusType.OutOfDateDraft)).ToString() };
            NumberFilterFieldValue statusTypeFilter = (NumberFilterFieldValue)FilterFieldValueFactory.Generate("FISHSTATUSTYPE", ISHLevel.Language, statusvalues, Core.FilterFieldValueOperator.Equal);
            var languages = _componentObject.Language.DocumentLanguageFieldValue.Value;
            var components = new ComponentInformationSet();
            foreach (var language in languages)
            {
                var currentComponents = FindAllVersions(_componentObject.LogicalId, cardTypes, branchFilter, language, resolutionFilter, statusTypeFilter);
                if (currentComponents != null)
                {
                    components.Merge(currentComponents);
                }
            }
            var fields = new FieldSet();
            fields.Add(_componentObject.Language.CardTypeElement, "MODIFIED-ON", true);
            fields.Add(_componentObject.Language.CardTypeElement, "FISHSTATUSTYPE", true);
            var populatorService = new PopulatorService();
            populatorService.Fill(components, fields);
            foreach (var component in components.ComponentObjects)
            {
                int? versionNumberWithinBranch = component.Version.VersionNumber.VersionNumberWithinBranch;
                // This is a lifted comparison on int?, so it is false when either side is null,
                // and a null argument would change nothing.
                if (versionNumberWithinBranch > latestReleasedVersionNumberWithinBranch)
                {
                    component.Language.SetFieldValue(_fieldValueFactory.CreateFieldValue("FISHSTATUSTYPE", (int)StatusType.Draft));
                }
            }
            var depositorService = new DepositorService();
            depositorService.Flush(components);
        }

        /// <summary>
        /// Queries the latest version matching the branch, this one language and the given filters,
        /// all ANDed. The result is returned only if it holds a component with the same logical id
        /// whose document languages include the language; otherwise null is returned.
        /// </summary>
        private ComponentInformationSet FindLatestVersion(string logicalId, CardTypes cardType, string branchNumber, Configuration.LOVValue language, LOVFilterFieldValue resolutionFilterFilter, NumberFilterFieldValue statusTypeFilter)
        {
            LOVFilterFieldValue languageFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, language, Core.FilterFieldValueOperator.In);
            var selectorService = new DocumentObjectSelectorService(ISHLevel.Language);
            // criterias are AND !
            selectorService.FilterLatestVersion(out ObjectFilterResultSet resultSet, logicalId, cardType, VersionKeyword.Latest, branchNumber, languageFilter, resolutionFilterFilter, statusTypeFilter);
            var result = InformationSetFactory.GenerateComponentInformationSet(resultSet);
            if (result.ComponentObjects.Values.Any(component => component.LogicalId == logicalId && component.DocumentLanguageFieldValue.Contains(language)))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Works like FindLatestVersion but with no version keyword, so every matching version in
        /// the branch is returned, not only the latest.
        /// </summary>
        private ComponentInformationSet FindAllVersions(string logicalId, CardTypes cardType, StringFilterFieldValue branchNumber, Configuration.LOVValue language, LOVFilterFieldValue resolutionFilterFilter, NumberFilterFieldValue statusTypeFilter)
        {
            LOVFilterFieldValue languageFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, language, Core.FilterFieldValueOperator.In);
            var selectorService = new DocumentObjectSelectorService(ISHLevel.Language);
            // criterias are AND !
            selectorService.Filter(out ObjectFilterResultSet resultSet, new UniqueStringList(logicalId), cardType, null, branchNumber, languageFilter, resolutionFilterFilter, statusTypeFilter);
            var result = InformationSetFactory.GenerateComponentInformationSet(resultSet);
            if (result.ComponentObjects.Values.Any(component => component.LogicalId == logicalId && component.DocumentLanguageFieldValue.Contains(language)))
            {
                return result;
            }
            return null;
        }
    }
}
