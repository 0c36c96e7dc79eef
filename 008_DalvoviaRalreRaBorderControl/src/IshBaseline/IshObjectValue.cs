using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.IshBaseline
{
    /// <summary>
    /// Wraps the <see cref="CardValue"/>.
    /// </summary>
    public class IshObjectValue
    {
        /// <summary>
        /// Gets the value of the element. This is the value used in API calls (Direct connect).
        /// </summary>
        /// <example>cardElementId='Faq'</example>
        public string Element { get; }

        /// <summary> Gets the value of the label. Describes the model object. </summary>
        public string Label { get; }

        /// <summary> Gets the IshType of the model object. </summary>
        public IshType IshType { get; }

        /// <summary>
        /// The label comes from the card value's Value, and the type is built from its CardTypeId
        /// under the "cardTypeId" name.
        /// </summary>
        internal IshObjectValue(CardValue value) : this(value.Element, value.Value, new IshType("cardTypeId", value.CardTypeId, null)) { }


        /// <summary>
        /// Create a IshObjectValue
        /// </summary>
        /// <param name="element">The value of the element. This is the value used in API calls (Direct connect)</param>
        /// <param name="label">The value of the label. Describes the model object</param>
        /// <param name="ishType">The IshType of the model object</param>
        public IshObjectValue(string element, string label, IshType ishType)
        {
            Element = element;
            Label = label;
            IshType = ishType;
        }
    }
}
