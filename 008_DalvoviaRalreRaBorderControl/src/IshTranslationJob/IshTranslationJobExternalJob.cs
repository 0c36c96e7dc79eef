/*
 * Maps a translation job's external job to and from a translationjobexternaljob element. The
 * external job id goes in the ishexternaljobref attribute and the external reference goes in the
 * element text. The companion collection writes a translationjobexternaljobs element whose ref
 * attribute carries the translation job id, and the IshTableRowCollection base reads items through
 * the given XPath.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.TranslationJobObjects;

namespace Dalvovia.RalreRa.BorderControl.IshTranslationJob
{
    /// <summary>
    /// A job in the external translation system that a translation job was sent as, written as a
    /// translationjobexternaljob element with ishexternaljobref and the external reference as text.
    /// </summary>
    public class IshTranslationJobExternalJob : IshTableRow<TranslationJobExternalJob>
    {
        /// <summary>
        /// Starts with no external job. InitializeFromXml must run before WriteXml, which reads
        /// InnerExternalJob's members.
        /// </summary>
        public IshTranslationJobExternalJob()
            : base((TranslationJobExternalJob)null)
        {
        }

        public IshTranslationJobExternalJob(TranslationJobExternalJob externalJob)
            : base(externalJob)
        {
        }

        public TranslationJobExternalJob InnerExternalJob
        {
            get { return Component; }
            private set { Component = value; }
        }

        public override void InitializeFromXml(XPathNavigator navigator)
        {
            // The reference is read from the element's text value, not from an attribute. The id
            // comes from the row's ObjectId, so that must be set first.
            InnerExternalJob = new TranslationJobExternalJob(ObjectId) { ExternalJobRef = navigator.Value };
        }

        public override void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("translationjobexternaljob");
            // ExternalJobId is written with the parameterless ToString, without an explicit
            // culture.
            xmlWriter.WriteAttributeString("ishexternaljobref", InnerExternalJob.ExternalJobId.ToString());
            // WriteString escapes the reference as text content, so it can hold characters that
            // xml markup would otherwise interpret.
            xmlWriter.WriteString(InnerExternalJob.ExternalJobRef);
            xmlWriter.WriteEndElement();
        }
    }

    public class IshTranslationJobExternalJobs : IshTableRowCollection<IshTranslationJobExternalJob, TranslationJobExternalJob>
    {
        public IshTranslationJobExternalJobs(string xmlTranslationJobExternalJobList = null)
            : base(xmlTranslationJobExternalJobList)
        {
        }

        public string TranslationJobId { get; set; }

        protected override string CollectionElementName
        {
            get { return "translationjobexternaljobs"; }
        }

        protected override string CollectionItemElementXPath
        {
            get { return "translationjobexternaljobs/translationjobexternaljob"; }
        }

        protected override void InitializeCollectionFromXml(XPathNodeIterator iterator)
        {
            // The ref attribute of the collection element becomes TranslationJobId, or null when
            // there is no current node.
            TranslationJobId = iterator.Current?.GetAttribute("ref", string.Empty);
        }

        protected override void WriteCollectionElementXml(IshXmlWriter xmlWriter)
        {
            // Writes the job id onto the collection element before the items are written inside
            // it.
            xmlWriter.WriteAttributeString("ref", TranslationJobId);
        }
    }
}
