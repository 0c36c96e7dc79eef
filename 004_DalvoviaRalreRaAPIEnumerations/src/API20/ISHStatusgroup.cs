namespace Dalvovia.RalreRa.API.Enumerations.API20
{
    /// <summary>
    /// Status group. Values are &quot;released_states&quot;, &quot;released_or_draft_states&quot;, &quot;out-of-date_or_released_states&quot; and &quot;no_status_filter&quot;.
    /// </summary>
    public enum ISHStatusgroup
    {
        /// <summary>
        /// Only documents with a released status.
        /// </summary>
        ISHReleasedStates = 1, //LowestValue
        /// <summary>
        /// Only documents with a released or draft status.
        /// </summary>
        ISHReleasedOrDraftStates = 2,
        /// <summary>
        /// Only documents with a released or out-of-date status.
        /// </summary>
        ISHOutOfDateOrReleasedStates = 4,
        /// <summary>
        /// All documents are shown.
        /// </summary>
        ISHNoStatusFilter = 8 //HighestValue
    }
}
