namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Enumeration used in the <see cref="IRepository.GetBaseline">GetBaseline</see> method
    /// </summary>
    public enum BaselineAutoCompleteMode
    {
        /// <summary>
        /// Configuration of the new baseline is based on the specified values (versions and languages), which were applied to the filter
        /// </summary>
        ISHNone = 0, //LowestValue

        /// <summary>
        /// Configuration of the new baseline is based on the default policy: the first available version of the document set by a filter
        /// </summary>
        ISHFirstVersion = 1,

        /// <summary>
        /// Configuration of the new baseline is based on the default policy: the latest released version of the document set by a filter
        /// </summary>
        ISHLatestReleased = 2,

        /// <summary>
        /// Configuration of the new baseline is based on the default policy: the latest available version of the document set by a filter
        /// </summary>
        ISHLatestAvailable = 3 //HighestValue
    }
}
