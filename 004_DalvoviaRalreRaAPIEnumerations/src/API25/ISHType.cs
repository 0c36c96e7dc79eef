namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary> 
    /// Document type. Each document in the ISHRepository has a specific document type. For example, DITA topics are 'modules' 
    /// and DITA maps are 'masterdocs'. 
    /// Acceptable values: "masterdoc", "module", "illustration", "publication", "reference", "baseline", "reusedobj", "template",
    /// "library"and "none".
    /// </summary>
    public enum ISHType
    {
        /// <summary>
        /// Document is a topic (called module in RalreRa data model). In DITA these are topics (&lt;topic/&gt; or specific topic type (task, concept, etc.)).
        /// </summary>
        ISHModule = 0, //LowestValue
        /// <summary>
        /// Document is a map (called masterdoc in RalreRa data model). In DITA these are map-files (&lt;map/&gt;, 
        /// specific map-type (like bookmap) or non-DITA map (don't know why one would do that)).
        /// </summary>
        ISHMasterDoc = 1,
        /// <summary>
        /// Document is a library. Don't know how this is used or if it's even used (RalreRa 2.0 default data model features it, RalreRa 2.5 doesn't)
        /// </summary>
        ISHLibrary = 2,
        /// <summary>
        /// Document is an DITA content type extension called template (&lt;template/&gt;). Used for content reuse. It's a way of avoiding XML reference in references.
        /// </summary>
        ISHTemplate = 3,
        /// <summary>
        /// Document is an DITA content type extension called illustration (&lt;illustration/&gt;). DITA2RalreRa translates all graphical references to 
        /// multimedia references which in RalreRa data model always become ISHIllustration's.
        /// </summary>
        ISHIllustration = 4, //HighestValue
    }
}
