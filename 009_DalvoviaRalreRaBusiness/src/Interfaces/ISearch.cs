using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl.Search;

namespace Dalvovia.RalreRa.Business.Interfaces {    
    /// <summary>
    /// Business interface for Search operations / BorderControl Search
    /// </summary>
    [InheritedExport(typeof(ISearch))]
    public interface ISearch : IBusinessClass {
        /// <summary>
        /// maxHitsToReturn caps the returned hits, while totalHitsFound reports every match, so it
        /// can be the larger number.
        /// </summary>
        IshSearchResult PerformSearch(IshSearchQuery ishSearchQuery, long maxHitsToReturn, out long totalHitsFound);
    }
}
