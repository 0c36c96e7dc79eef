/*
 * Converts one reflected property of a model between its value and the string stored in XML; it is
 * the per-property step of XmlSerialization. Writing reads the value and enforces the mandatory
 * marker on null. It then uses a declared converter if there is one, the fixed invariant date
 * format for DateTime, or ToString. Reading enforces the same marker and resets optional
 * properties to their default on null or empty input. Otherwise it uses the converter or a
 * built-in parse for string, bool, int, long and DateTime, and turns parse failures into
 * SerializationException.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;


namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public static class XmlPropertySerialization
    {
        /// <summary>
        /// Gets single custom attribute
        /// </summary>
        public static T GetSingleCustomAttribute<T>(PropertyInfo property) where T : class
        {
            // Returns null when the attribute is absent and throws when more than one is found, so
            // callers can treat it as optional but unique.
            object[] attributes = property.GetCustomAttributes(typeof (T), true);
            if (attributes.Length == 0)
            {
                return null;
            }
            if (attributes.Length > 1)
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is defined more than once for the property '{1}'", typeof (T).ToString(), property.Name));
            }
            return attributes[0] as T;
        }

        /// <summary>
        /// Serializes property into an XML string.
        /// </summary>
        public static string GetPropertyXmlValue(ISerializableModel model, PropertyInfo property)
        {
            // The null check comes before any converter is tried, so converters never receive
            // null.
            object value = property.GetValue(model, null);
            bool isMandatory = false;
            if (GetSingleCustomAttribute<MandatoryFieldAttribute>(property) != null)
            {
                isMandatory = true;
            }
            // An optional null becomes an empty string, which ToXml writes as an empty element
            // text or an empty attribute.
            if (value == null)
            {
                if (isMandatory)
                {
                    throw new SerializationException(string.Format("Cannot serialize mandatory property '{0}'. The value is null", property.Name));
                }
                return string.Empty;
            }
            var converterAttribute = GetSingleCustomAttribute<ValueConvertorAttribute>(property);
            if (converterAttribute != null)
            {
                // A new converter is created on every call through its public parameterless
                // constructor. A converter takes precedence over the built-in date and ToString
                // formatting.
                var converter = converterAttribute.Converter.GetConstructor(Type.EmptyTypes).Invoke(null) as IValueConvertor;
                if (converter == null)
                {
                    throw new InvalidOperationException(string.Format("Cannot serialize property '{0}'. Could not create instance of type {1}", property.Name, converterAttribute.Converter.ToString()));
                }
                string propertyValue;
                if (!converter.TryConvertBack(value, out propertyValue))
                {
                    throw new SerializationException(string.Format("Cannot serialize property '{0}'. Could not parse value '{1}' with converter of type {2}", property.Name, value, converterAttribute.Converter.ToString()));                    
                }
                return propertyValue;
            }            
            // The cast also works for DateTime? because a non-null nullable boxes as plain
            // DateTime. The pattern stops at whole seconds with a 24-hour clock, matching what
            // SetPropertyXmlValue parses, so fractional seconds are lost on a round trip.
            if (property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?))
            {
                return ((DateTime)value).ToString(Constants.InputDateTimeFormat, CultureInfo.InvariantCulture);
            }
            // Other types are written with the current culture's ToString, not the fixed format.
            return value.ToString();
        }

        /// <summary>
        /// Inverse of GetPropertyXmlValue. Null input fails only for mandatory properties. An empty
        /// string on a mandatory property is parsed and not reset: a string property gets the empty
        /// value, while an int or bool property fails with a FormatException wrapped as
        /// SerializationException.
        /// </summary>
        public static void SetPropertyXmlValue(ISerializableModel model, PropertyInfo property, string propertyValue)
        {
            bool isMandatory = false;
            if (GetSingleCustomAttribute<MandatoryFieldAttribute>(property) != null)
            {
                isMandatory = true;
            }

            if (isMandatory && propertyValue == null)
            {
                throw new SerializationException(string.Format("Cannot deserialize mandatory property '{0}'. The value is null", property.Name));
            }
            
            // Activator gives 0, false or the default DateTime for plain value types, and null for
            // nullable ones, so an int? property becomes null and not 0.
            if (!isMandatory && string.IsNullOrEmpty(propertyValue))
            {
                object defaultValue;
                if (property.PropertyType.IsValueType)
                {
                    defaultValue = Activator.CreateInstance(property.PropertyType);
                }
                else
                {
                    defaultValue = null;
                }
                property.SetValue(model, defaultValue, null);
                return;
            }
            else
            {
                var converterAttribute = GetSingleCustomAttribute<ValueConvertorAttribute>(property);
                if (converterAttribute != null)
                {
                    var converter = converterAttribute.Converter.GetConstructor(Type.EmptyTypes).Invoke(null) as IValueConvertor;
                    if (converter == null)
                    {
                        throw new InvalidOperationException(string.Format("Cannot deserialize property '{0}'. Could not create instance of type {1}", property.Name, converterAttribute.Converter.ToString()));
                    }
                    object convertedValue;
                    // A converter that returns false is reported as an error; the property is not
                    // left unchanged.
                    if (converter.TryConvert(propertyValue, out convertedValue))
                    {
                        property.SetValue(model, convertedValue, null);
                        return;
                    }
                    else
                    {
                        throw new SerializationException(string.Format("Cannot deserialize property '{0}'. Could not parse value '{1}' with converter of type {2}", property.Name, propertyValue, converterAttribute.Converter.ToString()));
                    }
                }
                else
                {
                    // conversion
                    try
                    {
                        // Strings are assigned exactly as read, without trimming. A property of
                        // any type not listed below, with no converter, reaches the end of this
                        // block without being assigned.
                        if (property.PropertyType == typeof(string))
                        {
                            property.SetValue(model, propertyValue, null);
                            return;
                        }

                        if (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?))
                        {
                            // bool.Parse accepts True or False in any case, with surrounding
                            // whitespace. A value such as 1 throws FormatException, which is
                            // caught below.
                            property.SetValue(model, bool.Parse(propertyValue), null);
                            return;
                        }

                        if (property.PropertyType == typeof(int) || property.PropertyType == typeof(int?))
                        {
                            // Convert.ToInt32 parses with the current culture. A value outside the
                            // int range, for example 3000000000, throws OverflowException, which
                            // is caught below; the same text would fit the long branch.
                            property.SetValue(model, Convert.ToInt32(propertyValue), null);
                            return;
                        }

                        if (property.PropertyType == typeof(long) || property.PropertyType == typeof(long?))
                        {
                            property.SetValue(model, Convert.ToInt64(propertyValue), null);
                            return;
                        }

                        if (property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?))
                        {
                            DateTime propertyValueAsDateTime;
                                
                            // The text must match the write format exactly in invariant culture.
                            // Only the styles vary by field, as GetDateTimeStyles decides.
                            if (DateTime.TryParseExact(propertyValue, Constants.InputDateTimeFormat, CultureInfo.InvariantCulture, GetDateTimeStyles(property), out propertyValueAsDateTime))
                            {
                                property.SetValue(model, propertyValueAsDateTime, null);
                                return;
                            }
                            // SerializationException is not among the caught types, so this one
                            // propagates as thrown.
                            throw new SerializationException(string.Format("Cannot deserialize property '{0}'. Could not parse value '{1}' as a date time using format {2}", property.Name, propertyValue, Constants.InputDateTimeFormat));
                        }
                    }
                    catch (OverflowException ex)
                    {
                        // The three catches wrap parse failures with the property name and target
                        // type, and keep the original exception as the inner exception.
                        throw new SerializationException(string.Format("Cannot deserialize property '{0}'. Could not convert value '{1}' to a type '{2}'", property.Name, propertyValue, property.PropertyType.ToString()), ex);
                    }
                    catch (ArgumentNullException ex)
                    {
                        throw new SerializationException(string.Format("Cannot deserialize property '{0}'. Could not convert value '{1}' to a type '{2}'", property.Name, propertyValue, property.PropertyType.ToString()), ex);
                    }
                    catch (FormatException ex)
                    {
                        throw new SerializationException(string.Format("Cannot deserialize property '{0}'. Could not convert value '{1}' to a type '{2}'", property.Name, propertyValue, property.PropertyType.ToString()), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Only the card field named FISHLEASEDON, compared case-insensitively, is parsed as UTC
        /// and kept with Kind Utc. Every other date is parsed with no style and has Kind
        /// Unspecified.
        /// </summary>
        private static DateTimeStyles GetDateTimeStyles(PropertyInfo property)
        {
            var attr = GetSingleCustomAttribute<CardFieldAttribute>(property);
            if (attr != null && attr.Name.Equals("FISHLEASEDON", StringComparison.OrdinalIgnoreCase))
            {
                return DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
            }

            return DateTimeStyles.None;
        }
    }
}
