using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// This object represent an Ish Lovs
    /// </summary>
    public class IshLovs
    {
        /// <summary>
        /// Keeps the order of the source list. TryGetValue returns the first match when elements
        /// repeat.
        /// </summary>
        private List<IshLov> _lovs;


        /// <summary>
        /// Creates a new instance of IshLovs.
        /// </summary>
        /// <param name="lovs">List of Lov</param>
        public IshLovs(LovList lovs)
        {
            _lovs = new List<IshLov>();
            // The source list must be non-null, or the foreach throws NullReferenceException.
            foreach (Lov lov in lovs)
            {
                _lovs.Add(new IshLov(lov));
            }
        }

        /// <summary>
        /// Creates a new instance of IshLovs.
        /// </summary>
        /// <param name="lov">a Lov</param>
        public IshLovs(Lov lov)
        {
            _lovs = new List<IshLov>();
            _lovs.Add(new IshLov(lov));
        }

        /// <summary>
        /// Gets an enumerator that can iterate through the IshLovs.
        /// </summary>
        public IEnumerator<IshLov> GetEnumerator()
        {
            return _lovs.GetEnumerator();
        }

        /// <summary>
        /// Tries to find an ish lov.
        /// </summary>
        /// <param name="element">lov element</param>
        /// <param name="ishLov">the lov</param>
        public bool TryGetValue(string element, out IshLov ishLov)
        {
            // Linear scan with ordinal, case-sensitive string equality. With no match, it returns
            // false and ishLov stays null.
            ishLov = null;
            foreach (IshLov lov in _lovs)
            {
                if (lov.Element == element)
                {
                    ishLov = lov;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the xml of the Lovs
        /// </summary>
        /// <param name="xmlWriter"></param>
        /// <param name="includeValues">Specifies if the values are returned as well</param>
        public void GetXml(ref IshXmlWriter xmlWriter, bool includeValues)
        {
            xmlWriter.WriteStartElement("ishlovs");
            foreach (IshLov lov in _lovs)
            {
                // includeValues is passed on unchanged, so all lovs are written either with their
                // values or without.
                lov.GetXml(ref xmlWriter, includeValues);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Gets the string of XML representing the IshLovs object
        /// </summary>
        /// <returns>Gets the string of xml representing the IshLovs object</returns>
        public string ToString(bool includeValues)
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter, includeValues);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Gets the string of XML representing the IshLovs object
        /// </summary>
        /// <returns>Gets the string of xml representing the IshLovs object</returns>
        public override string ToString()
        {
            // The parameterless form always includes the values.
            return ToString(true);
        }
    }
}
