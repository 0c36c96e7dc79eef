/*
 * Holds the numbers of one double or float result field, appended in arrival order. A parse
 * failure is rethrown as InvalidValueException with the raw text and the original message.
 */
#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using Dalvovia.Utilities.Common.Exceptions;

#endregion

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public class ResultDoubleFieldValue : ResultFieldValue
    {
        public List<double> Value { get; }


        public ResultDoubleFieldValue(string fieldName) : base(fieldName, SolrLuceneResultFieldValueType.Double)
        {
            Value = new List<double>();
        }

        public override void Add(string value)
        {
            try
            {
                // Invariant culture reads a dot as the decimal separator on any machine.
                var result = Double.Parse(value, CultureInfo.InvariantCulture);
                Value.Add(result);
            }
            catch (Exception exception)
            {
                throw new InvalidValueException(value, exception.Message);
            }
        }
    }
}
