using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Represents a card with all EDT info
    /// </summary>
    public class EDTDefinition
    {
        LevelCard _edtCard;

        /// <summary>
        /// The EDT name
        /// </summary>
        public string Element { get; private set; }

        /// <summary>
        /// The EDT mimetype (only valid for eds)
        /// </summary>
        public string MimeType
        {
            // This reads the field without a null check, so it throws if EDT-MIME-TYPE was not
            // populated on the card.
            get { return _edtCard.FieldValues["EDT-MIME-TYPE"].ToString(IshValueType.Instance, false); }
        }

        /// <summary>
        /// The EDT fileextension (only valid for eds)
        /// </summary>
        public string FileExtension
        {
            get { return _edtCard.FieldValues["EDT-FILE-EXTENSION"].ToString(IshValueType.Instance, false); }
        }

        /// <summary>
        /// The EDT id
        /// </summary>
        public long Id { get; private set; }

        /// <summary>
        /// The type of an EDT cards is always 'ISHEDT'
        /// </summary>
        public ISHType IshType { get; private set; }

        /// <summary>
        /// The type of an EDT cards is always 'EDT'
        /// </summary>
        public CardTypeElement CardType { get; private set; }

        /// <summary>
        /// Get the type of the EDT (xml or not)
        /// </summary>
        public EDTType Type { get; private set; }

        /// <summary>
        /// Represents a card with all EDT info
        /// </summary>
        /// <param name="edtCard">The EDT card</param>
        public EDTDefinition(LevelCard edtCard)
        {
            if (edtCard == null)
            {
                throw new RequiredParameterNotFoundException(nameof(edtCard));
            }
            // A validated card is required so that the id and element copied below are the stored
            // ones.
            if (!edtCard.Validated)
            {
                throw new SystemFailureException("The object used for initialization must be validated");
            }
            if (edtCard.CardTypeElement != CardTypeElement.EDT)
            {
                throw new SystemFailureException("The object used for initialization must be of type 'EDT'");
            }

            _edtCard = edtCard;
            Id = edtCard.CardId;
            Element = edtCard.Element;
            IshType = ISHType.ISHEDT;
            CardType = CardTypeElement.EDT;
            // The match is exact and case-sensitive. Only the element EDTXML counts as the XML
            // type; every other EDT is the non-XML type.
            if (Element == "EDTXML")
            {
                Type = EDTType.EdtDts;
            }
            else
            {
                Type = EDTType.EdtEds;
            }
        }

        /// <summary>
        /// Easier for debugging
        /// </summary>
        public override string ToString()
        {
            return Element;
        }

        #region Equals Function

        /// <summary>
        /// Standard equals implementation
        /// </summary>
        /// <param name="obj">Contains the obj to compare this object with</param>
        /// <returns>True if equals otherwise false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as EDTDefinition);
        }

        ///<summary>
        /// Standard equals implementation, more specific version
        ///</summary>
        ///<param name="edtDefinition">EDTDefinition object to compare this object with</param>
        ///<returns>True if equals otherwise false.</returns>
        public bool Equals(EDTDefinition edtDefinition)
        {
            if (edtDefinition == null)
            {
                return false;
            }
            // Equality depends only on the id, so definitions built from different card objects
            // with the same id are equal.
            return (this.Id == edtDefinition.Id);
        }

        /// <summary>
        /// GetHashCode overridden to avoid warning, should be performance tuned if needed.
        /// </summary>
        /// <returns>Current hashcode of the id</returns>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}
