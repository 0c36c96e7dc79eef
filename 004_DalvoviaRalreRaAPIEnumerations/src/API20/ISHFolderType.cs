namespace Dalvovia.RalreRa.API.Enumerations.API20
{   
    /// <summary>
    /// Folder type. Values are &quot;none&quot;, &quot;masterdoc&quot;, &quot;module&quot;, &quot;illustration&quot;, &quot;publication&quot;, &quot;reference&quot; and &quot;template&quot;.
    /// </summary>
    public enum ISHFolderType
    {
        /// <summary>
        /// No folder type.
        /// </summary>
        ISHNone = 1, //LowestValue
        /// <summary>
        /// Folder contains masterdocuments.
        /// </summary>
        ISHMasterDoc = 2,
        /// <summary>
        /// Folder contains modules.
        /// </summary>
        ISHModule = 4, 
        /// <summary>
        /// Folder contains illustrations.
        /// </summary>
        ISHIllustration = 8, 
        /// <summary>
        /// Folder contains templates.
        /// </summary>
        ISHTemplate = 32,
        /// <summary>
        /// Folder contains libraries.
        /// </summary>
        ISHLibrary = 64,
        /// <summary>
        /// Folder contains publications.
        /// </summary>
        ISHPublication = 2 * 256,
        /// <summary>
        /// Folder contains site parameters.
        /// </summary>
        ISHQuery = 4 * 256,
        /// <summary>
        /// Folder contains references.
        /// </summary>
        ISHReference = 8* 256, //HighestValue
    }
}
