using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// Collection of language objects with their revision logs, written as an ishobjects element.
    /// </summary>
    public class IshObjectsRevisionInfo
    {
        /// <summary>
        /// List
        /// </summary>
        public List<IshObjectRevisionInfo> List { get; } = new List<IshObjectRevisionInfo>();

        /// <summary>
        /// Adds a language object
        /// </summary>
        public void Add(IshObjectComponent ishObjectComponent)
        {
            List.Add(new IshObjectRevisionInfo(ishObjectComponent));
        }

        /// <summary>
        /// Returns the xml with the requested fields of each object
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata)
        {
            xmlWriter.WriteStartElement("ishobjects");
            foreach (IshObjectRevisionInfo ishObject in List)
            {
                ishObject.GetXml(ref xmlWriter, requestedMetadata);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the xml without fields
        /// </summary>
        public override string ToString()
        {
            return ToString(null);
        }

        /// <summary>
        /// Returns the xml with the requested fields of each object
        /// </summary>
        public string ToString(IshRequestedFields requestedMetadata)
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter, requestedMetadata);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Gets an enumerator that can iterate through the objects.
        /// </summary>
        public IEnumerator<IshObjectRevisionInfo> GetEnumerator()
        {
            return List.GetEnumerator();
        }
    }
}
