using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// The EDT card: the kind of content (XML or another file type) a revision holds.
    /// </summary>
    public class EDT : NoneCard
    {
        /// <summary>
        /// The element of the XML EDT.
        /// </summary>
        public const string XmlEdtElement = "EDTXML";

        /// <summary>
        /// FISHEDTNAME: the name of the EDT.
        /// </summary>
        public LOVFieldValue EDTName
        {
            get { return (LOVFieldValue)FieldValues["FISHEDTNAME"]; }
        }

        /// <summary>
        /// The mime type of the content.
        /// </summary>
        public string MimeType
        {
            get { return FieldValues["EDT-MIME-TYPE"].ToString(IshValueType.Instance, false); }
        }

        /// <summary>
        /// The file extension of the content.
        /// </summary>
        public string FileExtension
        {
            get { return FieldValues["EDT-FILE-EXTENSION"].ToString(IshValueType.Instance, false); }
        }

        /// <summary>
        /// Only the EDT with element EDTXML holds XML; every other EDT holds another file type.
        /// </summary>
        public EDTType Type
        {
            get { return Element == XmlEdtElement ? EDTType.EdtDts : EDTType.EdtEds; }
        }

        /// <summary>
        /// An existing EDT, read by card id.
        /// </summary>
        public EDT(long cardId) : base(cardId, CardTypeElement.EDT)
        {
        }

        /// <summary>
        /// A new EDT with the given name as element; it is created on the next flush.
        /// </summary>
        public EDT(string edtName) : base(edtName, CardTypeElement.EDT, null)
        {
        }

        /// <summary>
        /// Modules, master documents and libraries only take the XML EDT; other types take any EDT.
        /// </summary>
        public bool IsSupported(ISHType ishType)
        {
            switch (ishType)
            {
                case ISHType.ISHModule:
                case ISHType.ISHMasterDoc:
                case ISHType.ISHLibrary:
                    return Type == EDTType.EdtDts;
                default:
                    return true;
            }
        }

        #region Static Methods
        /// <summary>
        /// Returns the validated EDT with this card id; throws when there is none.
        /// </summary>
        public static EDT Get(long edtId)
        {
            InformationSet informationSet;
            return Get(edtId, out informationSet);
        }

        /// <summary>
        /// Returns the validated EDT with this card id and the information set holding it; throws when
        /// there is none.
        /// </summary>
        public static EDT Get(long edtId, out InformationSet informationSet)
        {
            EDT edt = new EDT(edtId);
            informationSet = new InformationSet();
            informationSet.Add(edt);
            if (!informationSet.IsValid(edt))
            {
                throw new ObjectNotFoundException("EDT", edtId.ToString(), "c", edtId.ToString());
            }
            return edt;
        }

        /// <summary>
        /// Returns the validated EDT with this element (for example EDTXML); throws when there is none.
        /// </summary>
        public static EDT Get(string edtElement)
        {
            InformationSet informationSet;
            return Get(edtElement, out informationSet);
        }

        /// <summary>
        /// Returns the validated EDT with this element and the information set holding it; throws when
        /// there is none.
        /// </summary>
        public static EDT Get(string edtElement, out InformationSet informationSet)
        {
            CardValue cardValue = CardValueManagement.Create(CardTypeElement.EDT).GetCardValue(edtElement);
            if (cardValue == null)
            {
                throw new ObjectNotFoundException("EDT", edtElement, "ce", edtElement);
            }
            return Get(cardValue.Id, out informationSet);
        }
        #endregion
    }
}
