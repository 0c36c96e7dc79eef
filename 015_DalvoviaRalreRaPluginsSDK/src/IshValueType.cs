namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Defines label templates used for content metadata fields.
    /// </summary>
    public enum IshValueType
    {
        /// <summary>
        /// If field is not content, this value will return a value.
        /// </summary>
        none,
        /// <summary>
        /// Content field will return value only, templates will not be regenerated against current values.
        /// </summary>
        value,
        /// <summary>
        /// Content field will return element data in XML format.
        /// </summary>
        element,
        /// <summary>
        /// Content field will return id only, templates will not be regenerated against current values.
        /// </summary>
        id,
        /// <summary>
        /// Content field will return value including element data in XML format.
        /// </summary>
        label,
        Text,
        Expression,
        FloatingValue
    };
}
