using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
	/// <summary>
	/// This object represents the publish log object list
	/// </summary>
	public class IshPublishLogObjects
    {
        /// <summary>
        /// Keyed by language ref, so only one log object is held per ref.
        /// </summary>
        private Dictionary<long,IshPublishLogObject> _list;

        /// <summary>
        /// Creates a new instance of the IshPublishLogObjects class
        /// </summary>
        public IshPublishLogObjects()
        {
	        _list = new Dictionary<long,IshPublishLogObject>();
        }

		/// <summary>
		/// Adds a new IshPublish log object
		/// </summary>
		/// <param name="lngRef">LngRef of the publish log object</param>
		/// <param name="IshPublishLogObject">Publish log object</param>
		public void Add(long lngRef, IshPublishLogObject IshPublishLogObject)
        {
	        // A repeated lngRef throws ArgumentException. The key is this argument, not the
	        // object's IshLngRef, so the two can differ.
	        _list.Add(lngRef, IshPublishLogObject);
		}
        
        /// <summary>
        /// Gets the Xml representation of the list
        /// </summary>
        /// <param name="xmlWriter">So it can be inserted in the Xml stream</param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishpublishlogobjects");
            // Dictionary value order is unspecified, so the child element order is not guaranteed.
            foreach (IshPublishLogObject ishObject in _list.Values)
            {
                ishObject.GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Gets the string of Xml
        /// </summary>
        /// <returns>Gets the string of xml representing the IshObject</returns>
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
    }
}
