namespace Dalvovia.RalreRa.API.Enumerations.API25
{
	/// <summary>
    /// Status filter, providing enumeration values used in query. Make sure that the runtime value provided for filtering is not the value of the <see cref="ISHLevel"/>.None value, otherwise <see cref="System.Argument"/> exception is thrown.
    /// </summary>
    public enum StatusFilter
    {
        /// <summary>
        /// Include objects matching statuses that are set as released in the AvailableStatus table, status = Released
        /// </summary>
        ISHReleasedStates = 0, //LowestValue

        /// <summary>
        /// Include objects matching statuses that are set as released or draft in the AvailableStatus table, status = Released or status = Draft
        /// </summary>
        ISHReleasedOrDraftStates = 1,

        /// <summary>
        /// Include objects matching statuses that are set as released or outofdate in the AvailableStatus table, status = Released or status = OutOfDate
        /// </summary>
        ISHOutOfDateOrReleasedStates = 2,

        /// <summary>
        /// Include all objects, for all possible statuses
        /// </summary>
        ISHNoStatusFilter = 3 //HighestValue
    }
}
