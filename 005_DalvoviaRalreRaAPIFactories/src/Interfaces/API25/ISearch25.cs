/*
 * Declares the API25 search operations. Each search takes an XML query and a hit limit as a long.
 * It reports the total number of hits found as an out value beside the results, which come back
 * either through a second out parameter or as the return value.
 */
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 Search service that the factory hands out.
    /// </summary>
    public interface ISearch25 : IBaseAPI25
    {
        void PerformSearch(string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound, out string xmlSearchResults);
        string PerformSearch(string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound);
        /// <summary>
        /// Searching inside a publication adds logicalId, version by ref and a
        /// BaselineAutoCompleteMode. After the call the caller's version variable may hold a
        /// different value.
        /// </summary>
        void PerformSearchInPublication(string logicalId, ref string version, BaselineAutoCompleteMode autoCompleteMode, string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound, out string xmlSearchResults);
        string PerformSearchInPublication(string logicalId, ref string version, BaselineAutoCompleteMode autoCompleteMode, string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound);
    }
}
