/*
 * Holds the date values of one result field. Add parses each raw string with DateTime.Parse under
 * the current culture and appends it, and any parse failure is rethrown as InvalidValueException
 * carrying the raw text and the original message.
 */
#region using

using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Common.Exceptions;

#endregion

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public class ResultDateFieldValue : ResultFieldValue
    {
        public List<DateTime> Value { get; }

        public ResultDateFieldValue(string fieldName) : base(fieldName, SolrLuceneResultFieldValueType.Date)
        {
            Value = new List<DateTime>();
        }

        public override void Add(string value)
        {
            try
            {
                var result = DateTime.Parse(value);
                Value.Add(result);
            }
            catch (Exception exception)
            {
                throw new InvalidValueException(value, exception.Message);
            }
        }
    }
}
