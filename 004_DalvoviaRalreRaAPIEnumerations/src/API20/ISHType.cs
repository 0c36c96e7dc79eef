namespace Dalvovia.RalreRa.API.Enumerations.API20
{
    /// <summary>
    /// Document type.
    /// </summary>
    /// <remarks>
    /// Values for enumeration are &quot;masterdoc&quot;, &quot;module&quot;, &quot;illustration&quot;, &quot;publication&quot;, &quot;reference&quot;, &quot;baseline&quot;, &quot;reusedobj&quot;, &quot;template&quot;, &quot;library&quot; and &quot;none&quot;.
    /// </remarks>
    public enum ISHType
    {
        /// <summary>
        /// No document type.
        /// </summary>
        ISHNone = 1, //LowestValue
        /// <summary>
        /// Document is a masterdocument.
        /// </summary>
        ISHMasterDoc = 2,
        /// <summary>
        /// Document is a module.
        /// </summary>
        ISHModule = 4,
        /// <summary>
        /// Document is an illustration.
        /// </summary>
        ISHIllustration = 8,
        /// <summary>
        /// Document is an reUse object.
        /// </summary>
        ISHReusedObj = 16,
        /// <summary>
        /// Document is a templatedocument.
        /// </summary>
        ISHTemplate = 32,
        /// <summary>
        /// Document is a librarydocument.
        /// </summary>
        ISHLibrary = 64,
        /// <summary>
        /// Document is a baseline record.
        /// </summary>
        ISHBaseline = 256,
        /// <summary>
        /// Document is a publication.
        /// </summary>
        ISHPublication = 2 * 256, //HighestValue
    }
}
