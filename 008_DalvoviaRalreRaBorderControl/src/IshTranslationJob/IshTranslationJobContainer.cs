/*
 * Maps a translation job container to and from a translationjobcontainer element. It also groups
 * such rows in a translationjobcontainers collection whose ref attribute carries the translation
 * job id. When reading, a row takes logicalid, versionnumber and type from the element and builds
 * a new component keyed by the row's ObjectId. When writing, it emits the container id, logical
 * id, version number and the container type converted to a card type element. The collection
 * overrides supply the element name, the item XPath and the ref attribute handling to the
 * IshTableRowCollection base.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.TranslationJobObjects;

namespace Dalvovia.RalreRa.BorderControl.IshTranslationJob
{
    /// <summary>
    /// A container (the object whose content is sent) of a translation job, written as a
    /// translationjobcontainer element with ishcontainerref, logicalid, versionnumber and type
    /// (the card type element of the container type, e.g. CTMAP).
    /// </summary>
    public class IshTranslationJobContainer : IshTableRow<TranslationJobContainer>
    {
        /// <summary>
        /// Starts with no container. InitializeFromXml must set one before WriteXml runs, because
        /// WriteXml reads InnerContainer's members.
        /// </summary>
        public IshTranslationJobContainer()
            : base((TranslationJobContainer)null)
        {
        }

        public IshTranslationJobContainer(TranslationJobContainer container)
            : base(container)
        {
        }

        public TranslationJobContainer InnerContainer
        {
            get { return Component; }
            private set { Component = value; }
        }

        public override void InitializeFromXml(XPathNavigator navigator)
        {
            // The new container takes its id from the row's ObjectId, so ObjectId must already
            // hold the intended value when this runs.
            var container = new TranslationJobContainer(ObjectId);
            container.LogicalId = navigator.GetAttribute("logicalid", string.Empty);
            container.VersionNumber = navigator.GetAttribute("versionnumber", string.Empty);
            // A missing type attribute yields an empty string, which is still passed to the
            // Enumerations conversion.
            container.ContainerType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHTranslationJobContainerType(navigator.GetAttribute("type", string.Empty));
            InnerContainer = container;
        }

        public override void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("translationjobcontainer");
            xmlWriter.WriteAttributeString("ishcontainerref", InnerContainer.ContainerId.ToString());
            xmlWriter.WriteAttributeString("logicalid", InnerContainer.LogicalId);
            xmlWriter.WriteAttributeString("versionnumber", InnerContainer.VersionNumber);
            // The type is written as the card type element of the container type, not as the enum
            // member's own name.
            xmlWriter.WriteAttributeString("type", Dalvovia.RalreRa.Configuration.Enumerations.ToCardTypeElement(InnerContainer.ContainerType).ToString());
            xmlWriter.WriteEndElement();
        }
    }

    public class IshTranslationJobContainers : IshTableRowCollection<IshTranslationJobContainer, TranslationJobContainer>
    {
        public IshTranslationJobContainers(string xmlTranslationJobContainerList = null)
            : base(xmlTranslationJobContainerList)
        {
        }

        public string TranslationJobId { get; set; }

        protected override string CollectionElementName
        {
            get { return "translationjobcontainers"; }
        }

        protected override string CollectionItemElementXPath
        {
            get { return "translationjobcontainers/translationjobcontainer"; }
        }

        protected override void InitializeCollectionFromXml(XPathNodeIterator iterator)
        {
            // The collection element's ref becomes the job id. The ?. operator leaves
            // TranslationJobId null when the iterator has no current node.
            TranslationJobId = iterator.Current?.GetAttribute("ref", string.Empty);
        }

        protected override void WriteCollectionElementXml(IshXmlWriter xmlWriter)
        {
            // Writes the job id, whether read from xml or set by the caller, onto the collection
            // element.
            xmlWriter.WriteAttributeString("ref", TranslationJobId);
        }
    }
}
