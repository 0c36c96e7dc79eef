/*
 * A try-pattern contract: it returns whether a transform happened and passes the resulting
 * document out.
 */
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings
{
    public interface IXmlConfigurationTransform
    {
        bool TryTransform(XDocument configuration, out XDocument transformedConfiguration);
    }
}
