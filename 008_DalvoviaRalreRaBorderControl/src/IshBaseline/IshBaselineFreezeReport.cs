using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;

namespace Dalvovia.RalreRa.BorderControl.IshBaseline
{
    /// <summary>
    /// Whether a baseline can be frozen: per publication that uses the baseline, the problems
    /// found in it. Written as a "baselinefreezereport" element holding the baseline object and,
    /// per publication, its object reference followed by its log.
    /// </summary>
    public class IshBaselineFreezeReport
    {
        private readonly List<KeyValuePair<IshObjectPublicationOutput, LogObject>> _publications = new List<KeyValuePair<IshObjectPublicationOutput, LogObject>>();

        public IshObjectBaseline Baseline { get; }

        public IshBaselineFreezeReport(IshObjectBaseline baseline)
        {
            Baseline = baseline;
        }

        /// <summary>
        /// Adds the log of one publication that uses the baseline
        /// </summary>
        public void Add(IshObjectPublicationOutput publicationOutput, LogObject logObject)
        {
            _publications.Add(new KeyValuePair<IshObjectPublicationOutput, LogObject>(publicationOutput, logObject));
        }

        /// <summary>
        /// True when the log of any publication holds an error; warnings do not count.
        /// </summary>
        public bool HasErrors()
        {
            return _publications.Any(publication => publication.Value.ErrorCount > 0);
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("baselinefreezereport");
            Baseline.GetXml(ref xmlWriter);
            xmlWriter.WriteStartElement("publications");
            foreach (KeyValuePair<IshObjectPublicationOutput, LogObject> publication in _publications)
            {
                xmlWriter.WriteStartElement("publication");
                IshObjectPublicationOutput publicationOutput = publication.Key;
                publicationOutput.InitializeXml(ref xmlWriter);
                xmlWriter.WriteEndElement();
                publication.Value.GetXml(xmlWriter);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the xml
        /// </summary>
        public string GetXml()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return GetXml();
        }
    }
}
