/*
 * Writes an or element that wraps the XML of each child token in list order, so nested operators
 * and field conditions produce a matching element tree.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchOperatorOR : IshSearchToken
    {
        public IshSearchOperatorOR()
            : base(IshSearchTokenType.or) { }

        public override void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("or");
            foreach (IshSearchToken token in IshSearchTokens)
            {
                token.GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }
    }
}
