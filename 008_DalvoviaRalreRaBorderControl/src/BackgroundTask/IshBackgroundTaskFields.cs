/*
 * Holds the metadata fields of one background task in insertion order and writes them as an
 * ishfields element, with one ishfield child each.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    public class IshBackgroundTaskFields
    {
        public IshBackgroundTaskFields()
        {
        }

        /// <summary>
        /// A public GetEnumerator is enough for foreach, even though the class implements no
        /// enumerable interface.
        /// </summary>
        public IEnumerator<IshBackgroundTaskField> GetEnumerator()
        {
            return _ishFields.GetEnumerator();
        }

        public void Add(IshBackgroundTaskField ishField)
        {
            // There is no duplicate check, so adding the same element twice writes it twice.
            _ishFields.Add(ishField);
        }

        public int Count => _ishFields.Count;

        private List<IshBackgroundTaskField> _ishFields = new List<IshBackgroundTaskField>();

        public void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfields");
            foreach (var ishField in _ishFields)
            {
                ishField.WriteXml(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }
    }
}
