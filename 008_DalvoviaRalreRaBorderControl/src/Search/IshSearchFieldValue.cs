/*
 * Abstract base for one field condition in a search token tree, emitted as an ishfield element.
 * The constructor stores the properties and then runs the level and operator checks, so invalid
 * combinations fail at construction. Subclasses add their own typed checks afterwards in their own
 * constructors. Values holds the list that was passed in, not a copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public abstract class IshSearchFieldValue : IshSearchToken
    {
        public string FieldElement { get; }
        public FieldType FieldType { get; protected set; }
        public ISHLevel IshLevel { get; }
        public bool MultiValue { get; }
        public IshSearchOperator IshSearchOperator { get; }
        public List<string> Values { get; }

        /// <summary>
        /// Initialize runs the virtual checks from here, before any subclass constructor body, so
        /// overrides may rely only on the properties set above.
        /// </summary>
        protected IshSearchFieldValue(string fieldElement, FieldType fieldType, ISHLevel ishLevel, bool multiValue, IshSearchOperator ishSearchOperator, List<string> values)
            : base(IshSearchTokenType.ishfield)
        {
            FieldElement = fieldElement;
            FieldType = fieldType;
            MultiValue = multiValue;
            IshLevel = ishLevel;
            IshSearchOperator = ishSearchOperator;
            Values = values;
            Initialize();
        }

        protected abstract void CheckISHOperator();

        /// <summary>
        /// Appends the other condition's raw strings without comparing its element, level or
        /// operator.
        /// </summary>
        public virtual void Merge(IshSearchFieldValue ishSearchFieldValue)
        {
            foreach (string value in ishSearchFieldValue.Values)
            {
                Values.Add(value);
            }
        }

        public override void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfield");
            xmlWriter.WriteAttributeString("name", FieldElement);
            xmlWriter.WriteAttributeString("level", IshLevel.ToStringFast());
            xmlWriter.WriteAttributeString("ishoperator", IshSearchOperator.ToString());
            StringBuilder valuesToWrite = new StringBuilder();
            foreach (String value in Values)
            {
                // The separator goes only between values: values A, B, C become A, separator, B,
                // separator, C. An empty Values list writes empty text.
                if (valuesToWrite.Length > 0)
                    valuesToWrite.Append(Authorization.Current.MultiValueSeparator);
                valuesToWrite.Append(value);
            }
            xmlWriter.WriteString(valuesToWrite.ToString());
            xmlWriter.WriteEndElement();
        }

        private void Initialize()
        {
            CheckISHLevel();
            CheckISHOperator();
        }

        protected virtual void CheckISHLevel()
        {
            // Only Logical, Version and Language are accepted by default; the ISHANYWHEREINCONTENT
            // value overrides this to require None.
            switch (IshLevel)
            {
                case ISHLevel.Logical:
                case ISHLevel.Version:
                case ISHLevel.Language:
                    break;
                default:
                    throw new InvalidParameterException("level", IshLevel.ToString(), $"The level '{IshLevel.ToString()}' is not supported for a search field.");
            }
        }
    }
}
