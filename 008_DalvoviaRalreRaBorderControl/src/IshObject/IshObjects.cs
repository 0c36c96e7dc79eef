using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// Collection list of IshObject, written as an ishobjects element
    /// </summary>
    public class IshObjects
    {
        /// <summary>
        /// List
        /// </summary>
        public List<IBaseIshObject> List { get; } = new List<IBaseIshObject>();

        /// <summary>
        /// Creates an empty list
        /// </summary>
        public IshObjects()
        {
        }

        /// <summary>
        /// Reads the component objects of an ishobjects element back, each by its ishtype.
        /// </summary>
        /// <param name="xmlIshObjects">ishobjects xml</param>
        public IshObjects(string xmlIshObjects)
        {
            if (string.IsNullOrEmpty(xmlIshObjects)) return;

            XPathNavigator root;
            using (var reader = IshXmlHelper.CreateXmlReader(xmlIshObjects))
            {
                root = new XPathDocument(reader).CreateNavigator();
            }
            XPathNavigator objectsNavigator = root.SelectSingleNode("ishobjects");
            if (objectsNavigator == null)
            {
                throw new XMLParseErrorException("xmlIshObjects", "Node \"ishobjects\" was not found");
            }
            XPathNodeIterator objects = objectsNavigator.Select("ishobject");
            while (objects.MoveNext())
            {
                Add(IshObjectFactory.GenerateIshObjectComponent(objects.Current));
            }
        }

        /// <summary>
        /// Number of objects in the collection
        /// </summary>
        public int Count => List.Count;

        /// <summary>
        /// Indexer
        /// </summary>
        /// <param name="index"></param>
        public IBaseIshObject this[int index] => List[index];

        /// <summary>
        /// Adds an object to the collection
        /// </summary>
        /// <param name="ishObject"></param>
        public void Add(IBaseIshObject ishObject)
        {
            List.Add(ishObject);
        }

        /// <summary>
        /// Appends each object of the given collection
        /// </summary>
        /// <param name="ishObjects"></param>
        /// <summary>
        /// Returns the xml with all fields of each object
        /// </summary>
        /// <param name="xmlWriter"></param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobjects");
            foreach (IBaseIshObject ishObject in List)
            {
                ((BaseIshObject)ishObject).GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the xml with the requested fields of each object
        /// </summary>
        /// <param name="xmlWriter"></param>
        /// <param name="requestedMetadata"></param>
        /// <param name="valueResolver"></param>
        public void GetXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver = null)
        {
            xmlWriter.WriteStartElement("ishobjects");
            foreach (IBaseIshObject ishObject in List)
            {
                ((BaseIshObject)ishObject).GetXml(ref xmlWriter, requestedMetadata, valueResolver);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the xml
        /// </summary>
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Gets the XML string of the IshObjects. Allows you to specify the fields that should be returned.
        /// </summary>
        /// <param name="requestedMetadata">Lists the Ish Fields</param>
        /// <param name="valueResolver">Resolves the field values, optional</param>
        public string ToString(IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver = null)
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter, requestedMetadata, valueResolver);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Gets an enumerator that can iterate through the objects.
        /// </summary>
        public IEnumerator<IBaseIshObject> GetEnumerator()
        {
            return List.GetEnumerator();
        }
    }
}
