namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    /// <summary>
    /// Ish metadata value type
    /// </summary>
    public enum IshValueType
    {
        /// <summary>
        /// Member names are written verbatim into the ishvaluetype attribute of the ishfield path.
        /// </summary>
        value,
        /// <remarks>
        /// WARNING, it is possible an element has child elements and attributes, e.g. taxonomies
        /// </remarks>
        element,
        id
    }
}
