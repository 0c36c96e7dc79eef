#pragma warning disable 1591

namespace Microsoft.CodeAnalysis
{
    // This attribute is to identify the C# 8 nullable annotated types as those types are annotated in the metadata with a custom attribute
    // with this particular name. We need this because for netstandard targets the attribute is not defined in the api target, but is instead
    // defined in the implementation target. So if the impl target defines the Embedded attribute for the C# 8 compiler to put on the custom attribute as an embedded attribute, 
    // the compiler will use that type for the new metadata and avoid referring to the missing type.
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        /// <summary>
        /// Marker type the compiler places on its own embedded attributes.
        /// </summary>
        public EmbeddedAttribute() { }
    }
}
