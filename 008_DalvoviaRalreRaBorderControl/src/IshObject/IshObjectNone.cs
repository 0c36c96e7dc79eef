/*
 * Base for ISH objects that rest on a single NoneCard rather than on a logical, version and
 * language chain. The card supplies the type, element, fields and read-only state.
 */
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public abstract class IshObjectNone : BaseIshObject
    {
        public NoneCard NoneCard { get; private set; }
        /// <summary>
        /// A fresh set is built on every read, holding only the card's values at the card's own
        /// level.
        /// </summary>
        public override IshFields IshFields => new IshFields
        {
            { NoneCard.FieldValues, NoneCard.IshLevel }
        };

        protected IshObjectNone(NoneCard noneCard) : base(noneCard.IshType, noneCard.Element)
        {
            NoneCard = noneCard;
        }

        protected override bool GetReadOnly()
        {
            return NoneCard.ReadOnly();
        }

        /// <summary>
        /// Writes ishref and ishtype, then lets the subclass add its card-id attribute. The element
        /// is left open for later writes.
        /// </summary>
        public override void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobject");
            xmlWriter.WriteAttributeString("ishref", IshRef);
            xmlWriter.WriteAttributeString("ishtype", IshType.ToStringFast());
            AddCardIdAttribute(ref xmlWriter);
        }

        protected abstract void AddCardIdAttribute(ref IshXmlWriter xmlWriter);
    }
}
