namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Enumeration that contains possible statuses of details that provided in <see cref="IRepository.GetLastBaselineProcessDetails">GetLastBaselineProcessDetails</see>, <see cref="IRepository.GetLastDynamicRevisionsProcessDetails">GetLastDynamicRevisionsProcessDetails</see>, and <see cref="IRepository.GetCopyObjectTreeProcessDetails">GetCopyObjectTreeProcess</see> methods
    /// </summary>
    public enum DetailStatus
    {
        /// <summary>
        /// Success status
        /// </summary>
        Success = 0, //LowestValue

        /// <summary>
        /// Warning status
        /// </summary>
        Warning,
        
        /// <summary>
        /// Failed status
        /// </summary>
        Failed //HighestValue
    }
}
