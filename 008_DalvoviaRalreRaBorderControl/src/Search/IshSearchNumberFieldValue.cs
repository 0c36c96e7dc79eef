/*
 * Represents one number-typed search condition, keeping the values both as strings in the base
 * Values and as decimals in DecimalValues. Construction lets the base check level and operator,
 * then requires an indexable field of Number type. Decimal input is formatted with the
 * repository's decimal separator, and string input is parsed with StringParser. Merge parses
 * appended strings the same way, so both lists grow together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchNumberFieldValue : IshSearchFieldValue
    {
        public List<decimal> DecimalValues { get; }
        public RalreRa.Configuration.Interfaces.IFieldDefinition FieldDefinition { get; }

        /// <summary>
        /// The formatted strings go to the base. DecimalValues is the passed list itself, so Merge
        /// also appends to the caller's list.
        /// </summary>
        public IshSearchNumberFieldValue(RalreRa.Configuration.Interfaces.IFieldDefinition fieldDefinition, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<decimal> value) :
            base(fieldDefinition.Element, fieldDefinition.Type, ishLevel, fieldDefinition.IsMultiValue(), ishSearchOperator, value.Select(v => IshConverter.ToString(v, CallContext.RepositoryContext.FormatSettings.NumberDecimalSeparator)).ToList())
        {
            FieldDefinition = fieldDefinition;
            CheckIsIndexable();
            CheckIsNumber();
            DecimalValues = value;
        }

        public IshSearchNumberFieldValue(RalreRa.Configuration.Interfaces.IFieldDefinition fieldDefinition, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value) :
            base(fieldDefinition.Element, fieldDefinition.Type, ishLevel, fieldDefinition.IsMultiValue(), ishSearchOperator, value)
        {
            FieldDefinition = fieldDefinition;
            CheckIsIndexable();
            CheckIsNumber();
            DecimalValues = new List<decimal>();
            // One string that StringParser can't parse makes the constructor throw; unlike dates,
            // there is no legacy fallback.
            foreach (string item in Values)
            {
                DecimalValues.Add(ConvertToDecimal(item));
            }
        }

        public override void Merge(IshSearchFieldValue ishSearchFieldValue)
        {
            base.Merge(ishSearchFieldValue);
            foreach (string value in ishSearchFieldValue.Values)
            {
                DecimalValues.Add(ConvertToDecimal(value));
            }
        }

        /// <summary>
        /// Empty, so all operators are accepted, including exists, which the date variant rejects.
        /// </summary>
        protected override void CheckISHOperator()
        {
        }

        private static decimal ConvertToDecimal(string value)
        {
            return StringParser.ParseDecimal("value", value).Value;
        }

        protected void CheckIsIndexable()
        {
            if (!FieldDefinition.Indexable)
                throw new ActionProtectedFieldException(FieldDefinition.Element, "Search", $"Field {FieldDefinition.Element} is not marked indexable.");
        }

        protected void CheckIsNumber()
        {
            if (FieldDefinition.Type != RalreRa.Configuration.FieldType.Number)
                throw new SystemFailureException($"The field '{FieldDefinition.Element} is not of type 'NUMBER'");
        }
    }
}
