using System;

namespace Dalvovia.RalreRa.Core.Services.Populator
{
    /// <summary>
    /// Combination of cardId and fieldId, as unique as fields can be.
    /// </summary>
    public struct CardFieldKey
    {
        /// <summary>
        /// Readonly fields make the key immutable, so its hash cannot change while it is stored in
        /// a dictionary.
        /// </summary>
        private readonly long _cardId;
        private readonly long _fieldId;

        /// <summary>
        /// CardId of the unique combination in context
        /// <see cref="CardFieldKey"/>
        /// </summary>
        public long CardId
        {
            get { return _cardId; }
        }

        /// <summary>
        /// FieldId of the unique combination in context
        /// <see cref="CardFieldKey"/>
        /// </summary>
        public long FieldId
        {
            get { return _fieldId; }
        }

        /// <summary>
        /// Create a unique CardFieldKey
        /// </summary>
        /// <param name="cardId">CardId for the unicity [1..MAXVALUE]</param>
        /// <param name="fieldId">FieldId for the unicity [1..MAXVALUE]</param>
        public CardFieldKey(long cardId, long fieldId)
        {
            _cardId = cardId;
            _fieldId = fieldId;
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equality compares both ids, so two keys that only collide on this XOR hash still
            // stay separate in a dictionary. Swapped pairs such as (1,2) and (2,1) share a hash.
            return (CardId.GetHashCode() ^ FieldId.GetHashCode());
        }

        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns>bool</returns>
        public override bool Equals(object obj)
        {
            // The struct is boxed when passed here, so anything that isn't a CardFieldKey,
            // including null, is not equal.
            if(!(obj is CardFieldKey))
            {
                return false;
            }
            CardFieldKey instance = (CardFieldKey)obj;
            return instance.CardId == CardId && instance.FieldId == FieldId;
        }
    }
}
