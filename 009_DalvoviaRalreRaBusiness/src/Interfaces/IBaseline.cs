/*
 * Contract for baseline operations: retrieving and finding baseline metadata, completing,
 * expanding and reporting on a baseline's content, and freezing or unfreezing it.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshBaseline;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    public interface IBaseline : IBusinessClass
    {
        /// <summary>
        /// RetrieveMetadata and Find both take an ActivityFilter, unlike GetMetadata, which reads a
        /// single baseline id.
        /// </summary>
        IshObjects RetrieveMetadata(UniqueStringList baselineIds, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, ActivityFilter activityFilter);

        IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata);

        IshObjects GetMetadata(string baselineId, IshRequestedFields ishFieldsRequestedMetadata);

        /// <summary>
        /// Completion, expansion and reporting each take separate language lists for topics,
        /// illustrations and resources, plus resolutions. For the first two, level defaults to -1.
        /// </summary>
        IshBaselineReport_Out CompleteBaselineByCandidateAndMode
            (string baselineId, string extendBaselineId, Baseline.AutoCompleteMode autoCompleteMode, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = -1);

        IshBaselineReport_Out ExpandBaseline(string baselineId, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = -1);

       IshBaselineReport_Out GetReport(string baselineId, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions);

        /// <summary>
        /// Freeze reports its outcome as a bool and hands back its freeze report through an out
        /// parameter, while Unfreeze returns nothing.
        /// </summary>
        void Unfreeze(string baselineId);

        bool Freeze(string baselineId, out IshBaselineFreezeReport baselineFreezeReport);
    }
}
