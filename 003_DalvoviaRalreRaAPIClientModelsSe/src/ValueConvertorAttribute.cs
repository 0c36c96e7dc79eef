/*
 * Names the converter type for a property or field; XmlPropertySerialization creates it through
 * its parameterless constructor.
 */
using System;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ValueConvertorAttribute : Attribute
    {
        public ValueConvertorAttribute(Type converter)
        {
            // The check runs when reflection instantiates the attribute, so a wrong type fails at
            // the attribute lookup and not at compile time.
            if (!typeof(IValueConvertor).IsAssignableFrom(converter))
            {
                throw new ArgumentException(string.Format("Type {0} does not implement interface IValueConvertor", converter.ToString()));
            }
            Converter = converter;
        }

        public Type Converter { get; set; }
    }
}
