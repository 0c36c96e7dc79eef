/*
 * Declares the API25 baseline operations: querying baselines and their metadata, reading and
 * expanding baseline reports, completing or extending a baseline or a report from another
 * baseline, and creating, changing, freezing, copying and cleaning up baselines. Most queries come
 * in pairs: a void overload that hands its XML result out through an out parameter and an overload
 * that returns the string instead. Report operations take start objects plus language,
 * illustration language, resource language and resolution lists.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 Baseline service that the factory hands out.
    /// </summary>
    public interface IBaseLine25 : IBaseAPI25
    {
        /// <summary>
        /// The two RetrieveMetadata overloads differ in more than the result form: only the
        /// string-returning one takes an ActivityFilter.
        /// </summary>
        void RetrieveMetadata(List<string> baselineIds, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> baselineIds, string xmlMetadataFilter, string xmlRequestedMetadata, ActivityFilter activityFilter);
        void GetMetadata(string baselineId, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string baselineId, string xmlRequestedMetadata);
        void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        /// <summary>
        /// GetList has only the out-parameter form; there is no string-returning overload.
        /// </summary>
        void GetList(string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        /// <summary>
        /// GetBaselineName and GetBaselineId map between a baseline's id, which the other
        /// operations take, and its name.
        /// </summary>
        string GetBaselineName(string baselineId);
        string GetBaselineId(string baselineName);
        void Containing(string logicalId, string versionNumber, string xmlRequestedMetadata, out string xmlObjectList);
        string Containing(string logicalId, string versionNumber, string xmlRequestedMetadata);
        /// <summary>
        /// GetBaseline yields two XML strings: the void overload puts both in out parameters, while
        /// the other returns one string and hands xmlObjectList out.
        /// </summary>
        void GetBaseline(string baselineId, string xmlRequestedMetadata, out string xmlObjectList, out string xmlBaseline);
        string GetBaseline(string baselineId, string xmlRequestedMetadata, out string xmlObjectList);
        /// <summary>
        /// GetReport takes startResourceLogicalIds but no startLogicalIds, unlike the Expand,
        /// Complete and Extend operations, which take both.
        /// </summary>
        void GetReport(string baselineId, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport);
        string GetReport(string baselineId, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions);
        /// <summary>
        /// level is -1 when omitted; in the void overload it follows the out parameter, since
        /// optional parameters must come last.
        /// </summary>
        void ExpandBaseline(string baselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string ExpandBaseline(string baselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        /// <summary>
        /// ExpandReport mirrors ExpandBaseline but starts from report XML passed in
        /// xmlBaselineReport instead of a baseline id; the same pairing holds between the
        /// CompleteReport and CompleteBaseline methods.
        /// </summary>
        void ExpandReport(string xmlBaselineReport, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string ExpandReport(string xmlBaselineReport, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        /// <summary>
        /// The Complete methods add a BaselineAutoCompleteMode; the CandidateAndMode variants also
        /// name a second baseline through extendBaselineId.
        /// </summary>
        void CompleteBaselineByMode(string baselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string CompleteBaselineByMode(string baselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        void CompleteReportByMode(string xmlBaselineReport, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string CompleteReportByMode(string xmlBaselineReport, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        void CompleteBaselineByCandidateAndMode(string baselineId, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string CompleteBaselineByCandidateAndMode(string baselineId, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        void CompleteReportByCandidateAndMode(string xmlBaselineReport, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string CompleteReportByCandidateAndMode(string xmlBaselineReport, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        /// <summary>
        /// ExtendReportByBaseline and ExtendReportByCandidate have identical parameter lists, so
        /// only the method name selects which operation runs.
        /// </summary>
        void ExtendReportByBaseline(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string ExtendReportByBaseline(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        /// <summary>
        /// Create and Copy take a name and user group and return a string; Copy also names the
        /// source baseline by sourceBaselineId.
        /// </summary>
        string Create(string baselineName, string userGroup);
        void Delete(string baselineId);
        void ExtendReportByCandidate(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1);
        string ExtendReportByCandidate(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1);
        /// <summary>
        /// Update takes changes as XML and SetMetadata takes metadata XML; neither returns a
        /// result.
        /// </summary>
        void Update(string baselineId, string xmlChanges);
        void SetMetadata(string baselineId, string xmlMetadata);
        /// <summary>
        /// Freeze and CanBeFrozen share a signature: both return a bool and hand out a freeze
        /// report XML through an out parameter.
        /// </summary>
        bool Freeze(string baselineId, out string xmlBaselineFreezeReport);
        bool CanBeFrozen(string baselineId, out string xmlBaselineFreezeReport);
        string Copy(string baselineName, string userGroup, string sourceBaselineId);
        void CleanUp(string baselineId);
    }
}
