namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Result of an XML validation.
    /// </summary>
    public enum IshXmlValidationResult
    {
        /// <summary>
        /// Unchecked is 0, so a result that was never set reads as Unchecked.
        /// </summary>
        Unchecked = 0,
        Valid = 1,
        Invalid = 2,
        NoStructureDefinition = 3,
        StructureDefinitionNotFoundAtLocation = 4,
        NotWellFormed = 5
    }
}
