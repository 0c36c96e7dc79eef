/*
 * Wraps one ishfield XML element (name, level, optional ishvaluetype attribute and text) as an
 * object that holds either the raw string or a typed FieldValue built by IshFieldHelper. The
 * XPathNavigator constructor reads only the raw text, level and value type, then looks up the
 * field definition and validates the value type. Parsing into a FieldValue is deferred until
 * FieldValue, IsEmpty or another member that reads FieldValue is first used. The two public
 * constructors create the typed value at once. Fields are identified by a key built from level and
 * element name, which drives equality and hashing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    public class IshField : BaseIshField, IIshKeyField, IIshField, IIshField<ISHLevel>
    {
        #region Properties

        /// <summary>
        /// Cached key; empty means not yet computed, so the Key getter fills it on first read.
        /// </summary>
        private string _key = string.Empty;

        /// <summary>
        /// Null until the typed value is created, either by the public constructors or lazily by
        /// InitializeFieldValue.
        /// </summary>
        private FieldValue? _fieldValue;
        public FieldValue FieldValue
        {
            get
            {
                if (_fieldValue == null)
                {
                    InitializeFieldValue();
                }
                // InitializeFieldValue either assigns the field or throws, so it is set by this
                // point.
                return _fieldValue!;
            }
        }

        public ISHLevel IshLevel { get; private set; }

        private string? _value;

        /// <summary>
        /// Once the typed value exists it is the source of the text and the raw string is ignored;
        /// before that, the unparsed text is returned without triggering a parse.
        /// </summary>
        public string Value
        {
            get
            {
                if (_fieldValue != null)
                {
                    return _fieldValue.ToString();
                }
                else
                {
                    return _value;
                }
            }
            // Only allowed before parsing, because a raw string set afterwards would never reach
            // the typed value.
            internal set
            {
                if (_fieldValue != null)
                {
                    throw new InvalidOperationException("You are not allowed to set the 'Value' property if the 'FieldValue' property is already initialized");
                }
                else
                {
                    _value = value;
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                // An uninitialized field with a pending raw string is parsed first, so the answer
                // reflects the typed value.
                if (_fieldValue == null)
                {
                    // Being as it says "Value.IsEmpty" we have to return true when the Value is empty on the FieldValue instance.
                    return FieldValue.IsEmpty();
                }
                else
                {
                    return _fieldValue.IsEmpty();
                }
            }
        }

        public IshValueType IshValueType { get; private set; }
        // interface implementation
        public IFieldDefinition FieldDefinition { get; private set; }

        public string Key
        {
            get
            {
                // Built on first read; for element FTITLE the key is the level text from
                // ToStringFast, then "=", then "FTITLE".
                if (string.IsNullOrEmpty(_key))
                {
                    _key = GenerateKey(FieldDefinition.Element, IshLevel);
                }
                return _key;
            }
        }

        public IshLovValue IshLovValue
        {
            get
            {
                // Reading FieldValue here forces the lazy parse; the cast expects a single-value
                // LOV definition to produce an LOVFieldValue.
                if (FieldDefinition.Type == FieldType.LOV && !FieldDefinition.IsMultiValue())
                {
                    return new IshLovValue(new LovValue(((LOVFieldValue)FieldValue).Value));
                }
                else
                {
                    throw new InvalidOperationException("The property IshLovValue can only be used for a single value LOV field");
                }
            }
        }

        public IshLovValues IshLovValues
        {
            get
            {
                // Same pattern for multi-value LOV fields, whose FieldValue is cast to
                // MultiLOVFieldValue.
                if (FieldDefinition.Type == FieldType.LOV && FieldDefinition.IsMultiValue())
                {
                    return new IshLovValues(new LovValues(((MultiLOVFieldValue)FieldValue).Value));
                }
                else
                {
                    throw new InvalidOperationException("The property IshLovValues can only be used for a multi value LOV field");
                }
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// This Constructor handles the IFieldDefinition retrieval before the <see cref="FieldValue"/> itself gets initialized
        /// </summary>
        internal IshField(XPathNavigator ishField, IProjectConfiguration? configuration = null) : base(ishField, configuration)
        {
            // Initialize reads Element and Configuration, so it runs only after the base
            // constructor.
            Initialize(ishField);
        }

        public IshField(string element, ISHLevel ishLevel, string value, IshValueType ishValueType, IProjectConfiguration? configuration = null) : base(element, configuration)
        {
            FieldDefinition = Configuration.GetFieldDefinition(Element);
            IshLevel = ishLevel;
            IshValueType = ishValueType;
            _value = value;
            // Parsed eagerly; _value is kept, but from here on Value is rendered from the typed
            // value.
            _fieldValue = new IshFieldHelper(Configuration).CreateFieldValue(FieldDefinition, ishLevel, value, ishValueType);
        }

        public IshField(FieldValue fieldValue, ISHLevel ishLevel, IProjectConfiguration? configuration = null) : base(fieldValue.FieldDefinition.Element, configuration)
        {
            FieldDefinition = fieldValue.FieldDefinition;
            IshLevel = ishLevel;
            // A supplied FieldValue is treated as a plain value type, and _value stays null.
            IshValueType = IshValueType.value;
            _fieldValue = fieldValue;
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            GetXml(ref xmlWriter, IshValueType);
        }

        /// <summary>
        /// Uses the ishValueType argument rather than the stored one, so the same field can be
        /// written as, for example, its value or another value type.
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter, IshValueType ishValueType, IFieldValueResolver? valueResolver = null)
        {
            xmlWriter.WriteStartElement("ishfield");
            xmlWriter.WriteAttributeString("name", FieldValue.FieldDefinition.Element);
            xmlWriter.WriteAttributeString("level", RalreRa.Configuration.Enumerations.GetISHLevelAttribute(IshLevel));
            // xml:space="preserve" keeps leading and trailing whitespace of the text when the XML
            // is read back.
            xmlWriter.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
            // The attribute is written only for non-default value types, so plain values produce
            // no ishvaluetype attribute.
            if (ishValueType != IshValueType.value)// conditional ishvaluetype
            {
                xmlWriter.WriteAttributeString("ishvaluetype", RalreRa.Configuration.Enumerations.ToStringFast(ishValueType));
            }
            // A resolver gets the first chance to render the text; if there is none or it
            // declines, FieldValue renders itself, using the parameterless ToString for plain
            // values.
            if(valueResolver == null || !valueResolver.TryResolve(FieldValue, ishValueType, out string resolvedValue))
            {
                resolvedValue = ishValueType == IshValueType.value ? FieldValue.ToString() : FieldValue.ToString(ishValueType);
            }
            // An empty result leaves the element with no text node.
            if (!string.IsNullOrEmpty(resolvedValue))
            {
                xmlWriter.WriteString(resolvedValue);
            }
            xmlWriter.WriteEndElement();
        }

        public object GetValue(IshValueType ishValueType, out Type type)
        {
            // IshField is a non-generic wrapper, because we want to return an object that can be multiple types we use FieldValue of that specific type
            return FieldValue.ToObject(ishValueType, out type);
        }

        /// <summary>
        /// Multi-value fields ask the resolver for a list and single-value fields ask for a string;
        /// if it declines, this behaves like the overload without a resolver.
        /// </summary>
        public object GetValue(IshValueType ishValueType, IFieldValueResolver? valueResolver, out Type type)
        {
            // IshField is a non-generic wrapper, because we want to return an object that can be multiple types we use FieldValue of that specific type
            if (FieldValue.FieldDefinition.IsMultiValue())
            {
                // Prio1: valueResolver results in List<string> resolvedValues
                if (valueResolver != null && valueResolver.TryResolve(FieldValue, ishValueType, out List<string> resolvedValues))
                {
                    type = resolvedValues.GetType();// Trick for the Type to indicate its a List<string>
                    return resolvedValues;
                }
            }
            else
            {
                // Prio1 string resolvedValue
                if (valueResolver != null && valueResolver.TryResolve(FieldValue, ishValueType, out string resolvedValue))
                {
                    type = resolvedValue.GetType();// Trick for the Type to indicate its a string
                    return resolvedValue;
                }
            }
            
            return FieldValue.ToObject(ishValueType, out type);
        }

        public override string ToString()
        {
            return ToString(IshValueType);
        }

        /// <summary>
        /// Returns the whole ishfield element as an XML string, not just the bare value.
        /// </summary>
        public string ToString(IshValueType ishValueType)
        {
            var xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter, ishValueType);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Only Key is compared, so two fields with the same element and level are equal whatever
        /// their values; a null or non-IshField argument gives a null key and returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            IshField target = obj as IshField;
            if (Key == target?.Key)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Hashes the same Key that Equals compares, keeping the two consistent in dictionaries and
        /// sets.
        /// </summary>
        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        #endregion

        #region privatemembers

        /// <summary>
        /// This Internal Initializer delays the potentially expensive creation of a FieldValue instance of the IshField instance at the time of first usage
        /// </summary>
        private void InitializeFieldValue()
        {
            try
            {
                // Parses the raw text and value type captured earlier by Initialize.
                _fieldValue = new IshFieldHelper(Configuration).CreateFieldValue(FieldDefinition, IshLevel, _value!, IshValueType);
            }
            catch (InvalidValueLevelCardException)
            {
                // InvalidValueLevelCardException is rethrown unchanged; any other failure is
                // wrapped with the definition, level and raw value for context.
                throw;// pass this special exception silently upwards
            }
            catch (Exception ex)
            {
                throw new InvalidFieldValueException(ex, FieldDefinition, IshLevel, _value!);
            }
        }

        private void Initialize(XPathNavigator ishField)
        {
            // retrieve field properties from xml structure
            _value = ishField.Value;
            // A missing or empty level attribute defaults to Logical.
            var levelAttr = ishField.GetAttribute("level", "");
            IshLevel = string.IsNullOrEmpty(levelAttr) ? ISHLevel.Logical : RalreRa.Configuration.Enumerations.ConvertToISHLevel(levelAttr);
            IshValueType = GetValueType(ishField);

            try
            {
                // The definition lookup uses Element from the base class and can fail for unknown
                // fields.
                FieldDefinition = Configuration.GetFieldDefinition(Element);
            }
            catch (DalvoviaException ex)
            {
                // For an invalid-field error, the element, level and raw value are attached as
                // related info so the caller can tell which field failed.
                if (ex.ResourceId == ExceptionConstants.ResourceIds.InvalidField)
                {
                    // exception is somewhat ambiguous, not directly useable by client
                    ex.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(Element, IshLevel, _value!));
                }
                // A bare throw keeps the original stack trace.
                throw;
            }
            // Checks that the requested value type is allowed for this definition; the value
            // itself is not parsed here.
            new IshFieldHelper(Configuration).ValidateValueType(FieldDefinition, IshValueType);
        }

        /// <summary>
        /// Static, so callers can build a lookup key from element and level without creating a
        /// field.
        /// </summary>
        public static string GenerateKey(string fieldElement, ISHLevel ishLevel)
        {
            return RalreRa.Configuration.Enumerations.ToStringFast(ishLevel) + "=" + fieldElement;
        }

        #endregion

    }
}
