using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Dalvovia.Utilities.Common;
namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// A ConditionValue represents the value part of a condition;
    /// it is composed of a string value and an indication what kind of value is represented;
    /// a string, a number or a version number.
    /// </summary>
    internal class ConditionValue : IEquatable<ConditionValue>, IComparable, IComparable<ConditionValue>, IXmlSerializable
    {
        /// <summary>
        /// Separator characters that must not appear in a stored value.
        /// </summary>
        internal static char[] InvalidChars = new char[] { ',', ':' };
        private string _internalValue = string.Empty;

        internal ValueType ValueType { get; private set; }
        internal string Value { get; private set; }

        public string InternalValue
        {
            get
            {
                // The converted value is cached, but an empty result is never kept, so an empty
                // Value is converted again on every read and throws each time.
                if (String.IsNullOrEmpty(_internalValue))
                    ConvertToValue();
                return _internalValue;
            }
        }

        /// <summary>
        /// Initializes a condition value.
        /// </summary>
        internal ConditionValue() { }
        /// <summary>
        /// Initializes a condition value with a value type and a value.
        /// </summary>
        internal ConditionValue(ValueType valueType, string value)
        {
            ValueType = valueType;
            Value = value;
        }
        /// <summary>
        /// Initializes a condition value with a string value.
        /// </summary>
        internal ConditionValue(string value)
        {
            // Without an explicit kind, the value is treated as text and compared ordinally.
            ValueType = ValueType.StringValue;
            Value = value;
        }

        /// <summary>
        /// Determines whether two ConditionValues are equal.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        public static bool Equals(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            // Two nulls are equal; a null and a non-null are not.
            return (object)conditionValue1 != null ? conditionValue1.Equals(conditionValue2) : (object)conditionValue2 == null;
        }
        /// <summary>
        /// Compares two ConditionValues.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        private static int Compare(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            if ((object)conditionValue1 != null)
                return conditionValue1.CompareTo(conditionValue2);
            if ((object)conditionValue2 != null)
                return -conditionValue2.CompareTo(conditionValue1);
            return 0;
        }

        /// <summary>
        /// Compares two ConditionValues for equality.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        public static bool operator ==(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            return Equals(conditionValue1, conditionValue2);
        }
        /// <summary>
        /// Compares two ConditionValues for inequality.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        public static bool operator !=(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            return !Equals(conditionValue1, conditionValue2);
        }
        /// <summary>
        /// Compares whether a ConditionValue is less than another.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        public static bool operator <(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            return Compare(conditionValue1, conditionValue2) < 0;
        }
        /// <summary>
        /// Compares whether a ConditionValue is greater than another.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        public static bool operator >(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            return Compare(conditionValue1, conditionValue2) > 0;
        }
        /// <summary>
        /// Compares whether a ConditionValue is less than or equal to another.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        public static bool operator <=(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            return Compare(conditionValue1, conditionValue2) <= 0;
        }
        /// <summary>
        /// Compares whether a ConditionValue is greater than or equal to another.
        /// </summary>
        /// <param name="conditionValue1">The first ConditionValue to compare.</param>
        /// <param name="conditionValue2">The second ConditionValue to compare.</param>
        public static bool operator >=(ConditionValue conditionValue1, ConditionValue conditionValue2)
        {
            return Compare(conditionValue1, conditionValue2) >= 0;
        }

        public static void Validate(string value)
        {
            // An empty value is rejected before the character check, with its own exception.
            if (value.Length == 0)
                throw new MissingConditionValueException(value, 0, string.Empty);
            foreach (var invalidChar in InvalidChars)
            {
                // The exception lists the forbidden characters quoted and joined by ", ".
                if (value.Contains(invalidChar.ToString()))
                    throw new ConditionValueContainsInvalidCharsException(value, Converter.ToQuotedString(", ", InvalidChars));
            }
        }

        /// <summary>
        /// Compares this ConditionValue instance with a specified ConditionValue and indicates whether
        /// this instance should precede, follow, or occur in the same position in the sort order as the other ConditionValue.
        /// </summary>
        public int CompareTo(ConditionValue conditionValue)
        {
            if ((object)conditionValue == null)
                return 1;
            // The kind of this value picks the comparison, and a mixed pair uses the wider kind. A
            // string on either side compares ordinally, number with decimal compares as decimals,
            // and number or decimal with version compares as versions. The same kind is chosen
            // whichever side is this.
            switch (ValueType)
            {
                case ValueType.StringValue:
                    return CompareStrings(Value, conditionValue.Value);
                case ValueType.NumberValue:
                    switch (conditionValue.ValueType)
                    {
                        case ValueType.StringValue:
                            return CompareStrings(Value, conditionValue.Value);
                        case ValueType.NumberValue:
                            return CompareNumbers(Value, conditionValue.Value);
                        case ValueType.DecimalNumberValue:
                            return CompareDecimalNumbers(Value, conditionValue.Value);
                        case ValueType.VersionNumberValue:
                            return CompareVersionNumbers(Value, conditionValue.Value);
                    }
                    break;
                case ValueType.DecimalNumberValue:
                    switch (conditionValue.ValueType)
                    {
                        case ValueType.StringValue:
                            return CompareStrings(Value, conditionValue.Value);
                        case ValueType.NumberValue:
                            return CompareDecimalNumbers(Value, conditionValue.Value);
                        case ValueType.DecimalNumberValue:
                            return CompareDecimalNumbers(Value, conditionValue.Value);
                        case ValueType.VersionNumberValue:
                            return CompareVersionNumbers(Value, conditionValue.Value);
                    }
                    break;
                case ValueType.VersionNumberValue:
                    switch (conditionValue.ValueType)
                    {
                        case ValueType.StringValue:
                            return CompareStrings(Value, conditionValue.Value);
                        case ValueType.NumberValue:
                            return CompareVersionNumbers(Value, conditionValue.Value);
                        case ValueType.DecimalNumberValue:
                            return CompareVersionNumbers(Value, conditionValue.Value);
                        case ValueType.VersionNumberValue:
                            return CompareVersionNumbers(Value, conditionValue.Value);
                    }
                    break;
            }
            // Reached only for a ValueType not listed above, which then sorts before any argument.
            return -1;
        }
        private static int CompareStrings(string value1, string value2)
        {
            return String.Compare(value1, value2, StringComparison.Ordinal);
        }
        private static int CompareNumbers(string value1, string value2)
        {
            // Both strings must be whole numbers within Int64, or the parse throws instead of the
            // comparison returning a result.
            var number1 = Int64.Parse(value1, CultureInfo.InvariantCulture);
            var number2 = Int64.Parse(value2, CultureInfo.InvariantCulture);
            return number1.CompareTo(number2);
        }
        private static int CompareDecimalNumbers(string value1, string value2)
        {
            var NFI = new NumberFormatInfo();
            NFI.NumberDecimalSeparator = new string(Constants.DecimalSeparator, 1);
            // NumberStyles.Number accepts a sign, surrounding white space and group separators,
            // and this format reads '.' as the decimal point in every culture. Single keeps about
            // seven significant digits, so "1.00000001" and "1" compare equal.
            var decimalNumber1 = Single.Parse(value1, NumberStyles.Number, NFI);
            var decimalNumber2 = Single.Parse(value2, NumberStyles.Number, NFI);
            return decimalNumber1.CompareTo(decimalNumber2);
        }
        private static int CompareVersionNumbers(string value1, string value2)
        {
            return VersionNumber.Compare(value1, value2);
        }
        
        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        public bool Equals(ConditionValue conditionValue)
        {
            // The same instance is equal without running a comparison.
            if ((object)this == (object)conditionValue)
                return true;
            if ((object)conditionValue == null)
                return false;
            // Equality follows the comparison rules, so a number "2" and a decimal "2.0" are equal
            // although their strings differ.
            return CompareTo(conditionValue) == 0;
        }
        /// <summary>
        /// Returns true if this instance and a specified object have the same value.
        /// </summary>
        public override bool Equals(object obj)
        {
            var conditionValue = obj as ConditionValue;
            // A null or an object of another type is never equal.
            if (conditionValue == null)
                return false;
            return this.Equals(conditionValue);
        }
        /// <summary>
        /// Returns the hash code for this ConditionValue.
        /// </summary>
        public override int GetHashCode()
        {
            // Equality crosses value kinds, so "2" and "2.0" can be equal; one shared hash keeps equal values together.
            return 0;
        }
        public override string ToString()
        {
            return ConditionParser.EscapeConditionValue(Value, false);
        }

        /// <summary>
        /// Prepares a valid internal value.
        /// </summary>
        private void ConvertToValue()
        {
            // Each forbidden character becomes an underscore, so "a,b:c" gives "a_b_c". The result
            // is then validated, which only rejects it if it is empty.
            _internalValue = Value;
            foreach(var invalidChar in InvalidChars)
                _internalValue = _internalValue.Replace(invalidChar.ToString(), "_");

            Validate(_internalValue);
        }

        internal void WriteXml(XmlWriter writer)
        {
            // Written as <conditionvalue valuetype="...">value</conditionvalue>; ReadXml expects
            // this shape.
            writer.WriteStartElement("conditionvalue");
            writer.WriteStartAttribute("valuetype");
            // The enum name is written here and must be one that Enumerations.ToValueType accepts
            // when reading.
            writer.WriteString(ValueType.ToString());
            writer.WriteEndAttribute();
            writer.WriteString(Value);
            writer.WriteEndElement();
        }
        internal void ReadXml(XmlReader reader)
        {
            // The attribute must be read while the reader is still on the start element, because
            // ReadElementContentAsString then consumes the whole element.
            ValueType = Enumerations.ToValueType(reader.GetAttribute("valuetype"));
            Value = reader.ReadElementContentAsString();
        }

        public void Validate()
        {
            ConditionValue.Validate(Value);
        }
        
        bool IEquatable<ConditionValue>.Equals(ConditionValue other)
        {
            return this.Equals(other);
        }
        int IComparable<ConditionValue>.CompareTo(ConditionValue conditionValue)
        {
            return CompareTo(conditionValue);
        }
        int IComparable.CompareTo(object obj)
        {
            // A null argument sorts after this instance, matching CompareTo(ConditionValue). Any
            // object that is not a ConditionValue throws rather than being ordered.
            if (obj == null)
                return 1;
            var conditionValue = obj as ConditionValue;
            if (conditionValue == null)
                throw new ArgumentException("object is not a ConditionValue");
            return CompareTo(conditionValue);
        }
        XmlSchema IXmlSerializable.GetSchema()
        {
            // IXmlSerializable implementations return null here; the XML shape is set by WriteXml
            // and ReadXml.
            return null;
        }
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            ReadXml(reader);
        }
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            WriteXml(writer);
        }

    }
}
