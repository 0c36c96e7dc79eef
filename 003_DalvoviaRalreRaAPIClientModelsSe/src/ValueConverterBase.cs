/*
 * Base for converters: subclasses supply only TryConvert and TryConvertBack, and Convert and
 * ConvertBack are built on them. These throw SerializationException with the value when a Try
 * method returns false. XmlPropertySerialization calls the Try methods directly and builds its own
 * error messages.
 */
using System;
using System.Runtime.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public abstract class ValueConverterBase: IValueConvertor
    {
        public abstract bool TryConvert(string value, out object convertedValue);

        public abstract bool TryConvertBack(object value, out string convertedValue);

        public object Convert(string value)
        {
            object result;
            if (!TryConvert(value, out result))
            {
                throw new SerializationException(string.Format("Unknown value: '{0}'", value));
            }
            return result;
        }

        public string ConvertBack(object value)
        {
            string result;
            if (!TryConvertBack(value, out result))
            {
                throw new SerializationException(string.Format("Unknown value: '{0}'", value));
            }
            return result;
        }
    }
}
