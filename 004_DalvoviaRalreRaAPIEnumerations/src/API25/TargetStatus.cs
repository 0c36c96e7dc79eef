namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Generalized status regardless of specific statuses like 'for publication', 'approved' or specific status name.
    /// When setting a Signoff we need to know the generic status regardless of statusname. For example, did the user want the 
    /// document to be set to normal 'released' status or another release status like 'for publication'.  
    /// <remarks>ConceptualModel.docx further details what kind of generic targets are possible.</remarks>
    /// </summary>
    public enum TargetStatus
    {
        /// <summary>
        /// Supply <see cref="ILogicalIdentity"/> instance to <see cref="IAuthoringSetup"/> and put signoff on an innerrefisthere
        /// </summary>
        ContentObject = 0, //LowestValue
        /// <summary>
        /// Not supported within current release versionpublication
        /// </summary>
        Publication,
        /// <summary>
        /// Not supported within current release versiontranslationjob
        /// </summary>
        TranslationJob //HighestValue
    }
}
