using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// Core typed object interpreting common properties of a document or image.
    /// </summary>
    public abstract class IshObjectLogicalVersionLngCard : BaseIshObject
    {
        /// <summary>
        /// Gets the objects logical id.
        /// </summary>
        public abstract string LogicalId { get; }
        /// <summary>
        /// Card number of the logical object; each subclass supplies its own value, the base class
        /// stores none.
        /// </summary>
        public abstract long LogicalCardId { get; }
        /// <summary>
        /// Card number of the language-specific object under a version.
        /// </summary>
        public abstract long LanguageCardId { get; }
        /// <summary>
        /// Card number of the version under the logical object.
        /// </summary>
        public abstract long VersionCardId { get; }

        /// <summary>
        /// Initializes a new instance of the IshObject.
        /// </summary>
        protected IshObjectLogicalVersionLngCard() { }


        /// <summary>
        /// Initializes an existing instance of the IshObjectLogicalVersionLngCard.
        /// </summary>
        /// <param name="documentNavigator">Navigator placed on the document-element of the object xml.</param>
        protected IshObjectLogicalVersionLngCard(XPathNavigator documentNavigator) : base(documentNavigator)
        { }


        /// <summary>
        /// Initializes an instance of the given object type.
        /// </summary>
        protected IshObjectLogicalVersionLngCard(ISHType ishType) : base(ishType)
        { }
        /// <summary>
        /// Initializes an instance of the given object type bound to an existing object reference;
        /// both values go to the base constructor unchanged.
        /// </summary>
        protected IshObjectLogicalVersionLngCard(ISHType ishType, string ishRef) : base(ishType, ishRef)
        { }
    }



}
