/*
 * Maps translation job templates and workflows to and from XML as table rows, and defines
 * collection types that supply the wrapper element name and item XPath to IshTableRowCollection. A
 * template row reads its alias and job type from the `translationjobtemplatedata` child and keeps
 * that child's outer XML as UTF-16 bytes; writing streams the stored template content raw. A
 * workflow row carries a language attribute and a workflow reference as text. The workflow
 * collection reads and writes a `ref` attribute holding the translation job id.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.TranslationJobObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.IshTranslationJob
{
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1520:CodeMustNotContainBlankLinesAtEndOfFile", Justification = "Reviewed.")]
    public class IshTranslationJobTemplate : IshTableRow<TranslationTemplate>
    {
        #region C'tor/D'tor

        /// <summary>
        /// The cast selects the TranslationTemplate overload of the base constructor, leaving
        /// Component null until InitializeFromXml sets it.
        /// </summary>
        public IshTranslationJobTemplate()
            : base((TranslationTemplate)null)
        {
        }

        public IshTranslationJobTemplate(TranslationTemplate template)
            : base(template)
        {
        }

        #endregion

        #region Properties

        public TranslationTemplate InnerTemplate
        {
            get { return Component; }
            private set { Component = value; }
        }

        public byte[] Data { get; private set; }

        #endregion

        #region Methods

        public override void InitializeFromXml(XPathNavigator navigator)
        {
            // Replaces any held template with a new one keyed by ObjectId, so settings from an
            // earlier template are not carried over.
            InnerTemplate = new TranslationTemplate(ObjectId);
            // Alias and job type are read from the `translationjobtemplatedata` child, not from
            // the row element itself.
            XPathNavigator templateInfoNode = navigator.SelectSingleNode("translationjobtemplatedata");
            InnerTemplate.Alias = templateInfoNode.GetAttribute("alias", string.Empty);
            var xmlJobType = templateInfoNode.GetAttribute("type", string.Empty);
            InnerTemplate.JobType = Enumerations.CnvTemplateTypeToIshTranslationJobType(xmlJobType);
            // Data holds that child's outer XML encoded as UTF-16 (Encoding.Unicode), matching the
            // encoding used when reading the stored stream in WriteXml.
            Data = Encoding.Unicode.GetBytes(navigator.SelectSingleNode("translationjobtemplatedata").OuterXml);

        }

        public override void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("translationjobtemplate");
            xmlWriter.WriteAttributeString("ishtemplateref", ObjectId.ToString());
            // With no component, the null-conditional gives a null stream, which `using` accepts;
            // the element is then written with only its ishtemplateref attribute.
            using (IDatabaseStream translationTemplateStream = Component?.CreateStream())
            {
                if (translationTemplateStream != null)
                {
                    using (var reader = new StreamReader(translationTemplateStream.Stream, Encoding.Unicode))
                    {
                        string xmlContent = reader.ReadToEnd();
                        // Written raw without escaping, so the stored content is inserted as
                        // markup inside `translationjobtemplate`.
                        xmlWriter.WriteRaw(xmlContent);
                    }
                }
            }
            xmlWriter.WriteEndElement();
        }
        #endregion
    }

    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1520:CodeMustNotContainBlankLinesAtEndOfFile", Justification = "Reviewed.")]
    public class IshTranslationJobTemplates : IshTableRowCollection<IshTranslationJobTemplate, TranslationTemplate>
    {
        #region C'tor/D'tor

        public IshTranslationJobTemplates(string xmlTranslationJobTemplateList = null)
            : base(xmlTranslationJobTemplateList)
        {
        }

        #endregion C'tor/D'tor

        #region Properties

        protected override string CollectionElementName
        {
            get { return "translationjobtemplates"; }
        }

        protected override string CollectionItemElementXPath
        {
            get { return "translationjobtemplates/translationjobtemplate"; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Template collections carry no attributes of their own on the wrapper element, so both
        /// hooks are empty.
        /// </summary>
        protected override void InitializeCollectionFromXml(XPathNodeIterator iterator) { }

        protected override void WriteCollectionElementXml(IshXmlWriter xmlWriter) { }
        #endregion

    }

    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1520:CodeMustNotContainBlankLinesAtEndOfFile", Justification = "Reviewed.")]
    public class IshTranslationJobWorkflow : IshTableRow<TranslationJobWorkflow>
    {
        #region C'tor/D'tor

        public IshTranslationJobWorkflow()
            : base((TranslationJobWorkflow)null)
        {
        }

        public IshTranslationJobWorkflow(TranslationJobWorkflow workflow)
            : base(workflow)
        {
        }

        #endregion

        #region Properties

        public TranslationJobWorkflow InnerWorkflow
        {
            get { return Component; }
            private set { Component = value; }
        }


        #endregion

        #region Methods

        public override void InitializeFromXml(XPathNavigator navigator)
        {
            // The language comes from an attribute, and the workflow reference is the row
            // element's inner XML.
            InnerWorkflow = new TranslationJobWorkflow(ObjectId) {Language = navigator.GetAttribute("language",string.Empty),WorkflowRef = navigator.InnerXml};       
        }

        public override void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("translationjobworkflow");
            xmlWriter.WriteAttributeString("ishworkflowref", InnerWorkflow.WorkflowId.ToString());
            xmlWriter.WriteAttributeString("language", InnerWorkflow.Language.ToString());
            // WriteString escapes markup characters, so the reference is written as text content.
            xmlWriter.WriteString(InnerWorkflow.WorkflowRef.ToString());
            xmlWriter.WriteEndElement();
        }
        #endregion
    }

    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1520:CodeMustNotContainBlankLinesAtEndOfFile", Justification = "Reviewed.")]
    public class IshTranslationJobWorkflows : IshTableRowCollection<IshTranslationJobWorkflow, TranslationJobWorkflow>
    {
        #region C'tor/D'tor

        public IshTranslationJobWorkflows(string xmlTranslationJobWorkflowList = null)
            : base(xmlTranslationJobWorkflowList)
        {
        }

        #endregion C'tor/D'tor

        #region Fields

        /// <summary>
        /// Only mirrors TranslationJobId after reading; writing uses the property, not this field.
        /// </summary>
        private string _translationJobReference;
        #endregion

        #region Properties

        public string TranslationJobId { get; set; }

        protected override string CollectionElementName
        {
            get { return "translationjobworkflows"; }
        }

        protected override string CollectionItemElementXPath
        {
            get { return "translationjobworkflows/translationjobworkflow"; }
        }
        #endregion Properties

        #region Methods

        protected override void InitializeCollectionFromXml(XPathNodeIterator iterator)
        {
            // Reads `ref` from the node the base class positions the iterator on, and copies it to
            // TranslationJobId.
            _translationJobReference = iterator.Current.GetAttribute("ref", string.Empty);
            TranslationJobId = _translationJobReference;
        }

        protected override void WriteCollectionElementXml(IshXmlWriter xmlWriter)
        {
            // Writes TranslationJobId back as the `ref` attribute of the collection element,
            // matching what InitializeCollectionFromXml reads.
            xmlWriter.WriteAttributeString("ref", TranslationJobId);
        }

        #endregion
    }
}
