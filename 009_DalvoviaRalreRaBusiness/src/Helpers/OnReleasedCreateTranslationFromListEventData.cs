using System.IO;
using System.Xml.Linq;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.Helpers
{
    /// <summary>
    /// This object serializes/deserializes to the event data columns of the Event table.
    /// Update for new release where eventData could change (e.g added).
    /// </summary>
    public class OnReleasedCreateTranslationFromListEventData
    {
        /// <summary>
        /// These element names form the stored event data format; renaming one breaks reading of
        /// event data that is already stored.
        /// </summary>
        internal static readonly string EventDataRootElementName = "data";
        internal static readonly string EventDataTargetLanguagesElementName = "targetlanguages";
        internal static readonly string EventDataRequestedLanguagesElementName = "requestedlanguages";
        internal static readonly string EventDataInheritedLanguagesElementName = "inheritedlanguages";
        internal static readonly string EventDataIshFieldsElementName = "ishfields";
        internal static readonly string EventDataIshObjectsElementName = "ishobjects";

        /// <summary>
        /// Get or sets event data IshObjects.
        /// </summary>
        public IshObjects IshObjects { get; set; }

        /// <summary>
        /// Wrapper class for event data.
        /// </summary>
        public OnReleasedCreateTranslationFromListEventData()
        {
        }

        /// <summary>
        /// Wrapper class for event data.
        /// </summary>
        /// <param name="eventData"></param>
        public OnReleasedCreateTranslationFromListEventData(string eventData)
        {
            // Throws if the string is not well-formed XML or lacks the root or ishobjects element.
            this.Initialize(XDocument.Parse(eventData));
        }

        /// <summary>
        /// Wrapper class for event data.
        /// </summary>
        /// <param name="eventData"></param>
        public OnReleasedCreateTranslationFromListEventData(Stream eventData)
        {
            this.Initialize(XDocument.Load(eventData));
        }

        /// <summary>
        /// String dump generation.
        /// </summary>
        public override string ToString()
        {
            return this.ToXml().ToString();
        }

        /// <summary>
        /// XElement generation
        /// </summary>
        public XDocument ToXml()
        {
            // Only the IshObjects are instance data. Target languages and fields are always
            // written empty, and requested and inherited languages are always written as "true".
            return new XDocument(
                new XElement(
                    XName.Get(EventDataRootElementName),
                    new XElement(XName.Get(EventDataTargetLanguagesElementName), ""),
                    new XElement(XName.Get(EventDataRequestedLanguagesElementName), "true"),
                    new XElement(XName.Get(EventDataInheritedLanguagesElementName), "true"),
                    new XElement(XName.Get(EventDataIshFieldsElementName), ""),
                    XElement.Parse(this.IshObjects.ToString(null))));
        }

        private void Initialize(XDocument eventData)
        {
            // Only the ishobjects element is read back; the other elements written by ToXml are
            // ignored. A missing root or ishobjects element causes a NullReferenceException.
            string ishObjectsXml = eventData.Element(XName.Get(EventDataRootElementName)).Element(XName.Get(EventDataIshObjectsElementName)).ToString();
            this.IshObjects = new IshObjects(ishObjectsXml);
        }
    }
}
