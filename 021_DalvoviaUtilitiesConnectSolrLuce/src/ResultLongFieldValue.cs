/*
 * Holds the integers of one long or int result field. Add converts each string and appends it, and
 * any failure is rethrown as InvalidValueException with the raw text and message.
 */
#region using

using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Common.Exceptions;

#endregion

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public class ResultLongFieldValue : ResultFieldValue
    {
        public List<long> Value { get; }

        public ResultLongFieldValue(string fieldName) : base(fieldName, SolrLuceneResultFieldValueType.Long)
        {
            Value = new List<long>();
        }

        public override void Add(string value)
        {
            try
            {
                // A null string converts to 0 instead of failing, while text beyond the long range
                // throws OverflowException, which is then wrapped.
                var result = Convert.ToInt64(value);
                Value.Add(result);
            }
            catch (Exception exception)
            {
                throw new InvalidValueException(value, exception.Message);
            }
        }
    }
}
