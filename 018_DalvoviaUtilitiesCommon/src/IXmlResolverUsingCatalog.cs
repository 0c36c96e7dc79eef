using System.Xml;

namespace Dalvovia.Utilities.Common
{
    /// <summary>
    /// Base of the XML resolvers that look up DTDs and other external entities in an XML catalog
    /// before resolving them as plain URLs. Being an <see cref="XmlResolver"/> it can be handed to
    /// any reader or document as it is.
    /// </summary>
    public abstract class IXmlResolverUsingCatalog : XmlUrlResolver
    {
    }
}
