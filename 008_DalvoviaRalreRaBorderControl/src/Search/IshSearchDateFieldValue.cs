/*
 * Represents one date-typed search condition, holding the values both as strings in the base
 * Values and as parsed DateTime values in DateValues. Either constructor first lets the base class
 * check level and operator, then requires an indexable field definition of Date type. DateTime
 * input is formatted into strings with the repository's display date-time format. String input is
 * parsed, with a fallback to two fixed legacy formats. Merge appends to both lists so they grow
 * together.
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
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchDateFieldValue : IshSearchFieldValue
    {
        /// <summary>
        /// Legacy formats, handed to IshConverter.ToDateTime only after StringParser has rejected a
        /// value.
        /// </summary>
        public const string FallbackDateTimeFormat = "yyyyMMdd HH:mm:ss";
        public const string FallbackShortDateFormat = "yyyyMMdd";
        public RalreRa.Configuration.Interfaces.IFieldDefinition FieldDefinition { get; }
        public List<DateTime> DateValues { get; }

        /// <summary>
        /// The base receives the values as local-kind strings in the display date-time format.
        /// DateValues is the passed list itself rather than a copy, so later Merge calls also add
        /// to the caller's list.
        /// </summary>
        public IshSearchDateFieldValue(RalreRa.Configuration.Interfaces.IFieldDefinition fieldDefinition, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<DateTime> value) :
            base(fieldDefinition.Element, fieldDefinition.Type, ishLevel, fieldDefinition.IsMultiValue(), ishSearchOperator, value.Select(v => IshConverter.ToString(v, CallContext.RepositoryContext.FormatSettings.DisplayDateTimeFormat, DateTimeKind.Local)).ToList())
        {
            FieldDefinition = fieldDefinition;
            // Runs after the base constructor has already called CheckISHLevel and
            // CheckISHOperator, so those overrides can't use FieldDefinition, which is still null
            // at that point.
            CheckIsIndexable();
            CheckIsDate();
            DateValues = value;
        }

        public IshSearchDateFieldValue(RalreRa.Configuration.Interfaces.IFieldDefinition fieldDefinition, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value) :
            base(fieldDefinition.Element, fieldDefinition.Type, ishLevel, fieldDefinition.IsMultiValue(), ishSearchOperator, value)
        {
            FieldDefinition = fieldDefinition;
            CheckIsIndexable();
            CheckIsDate();
            DateValues = new List<DateTime>();
            // Each string is parsed now, so one unparsable value makes construction fail; on
            // success DateValues is index-aligned with Values.
            foreach (string item in Values)
            {
                DateValues.Add(ConvertToDateTime(item));
            }
        }

        public override void Merge(IshSearchFieldValue ishSearchFieldValue)
        {
            // The base appends the raw strings first, and the loop below mirrors them into
            // DateValues as parsed dates.
            base.Merge(ishSearchFieldValue);
            foreach (string value in ishSearchFieldValue.Values)
            {
                DateValues.Add(ConvertToDateTime(value));
            }
        }

        protected override void CheckISHOperator()
        {
            // Only the exists operator is rejected for date fields; every other operator passes.
            if (IshSearchOperator == IshSearchOperator.exists)
                throw new InvalidOperatorForFieldTypeException(IshSearchOperator.ToString(), FieldElement, String.Empty, String.Empty, FieldElement, FieldType.ToString());
        }

        private static readonly ILogService _logService = LogService.Create();
        private static DateTime ConvertToDateTime(string value)
        {
            try
            {
                return StringParser.ParseDateTime("value", value).Value;
            }
            catch (Exception firstEx)
            {
                try
                {
                    _logService.Warn($"Converting date '{value}' using date format '{FallbackShortDateFormat}'. NOTE: This conversion is only for legacy input using Search API 2.0.");
                    return IshConverter.ToDateTime(value, FallbackDateTimeFormat, FallbackShortDateFormat);
                }
                catch
                {
                    throw firstEx;
                }
            }
        }
        protected void CheckIsIndexable()
        {
            if (!FieldDefinition.Indexable)
                throw new ActionProtectedFieldException(FieldDefinition.Element, "Search", $"Field {FieldDefinition.Element} is not marked indexable.");
        }

        protected void CheckIsDate()
        {
            if (FieldDefinition.Type != RalreRa.Configuration.FieldType.Date)
                throw new SystemFailureException($"The field '{FieldDefinition.Element} is not of type 'DATE'");
        }
    }
}
