/*
 * Holds the text values of one result field, appending each string unchanged, including empty
 * ones.
 */
using System.Collections.Generic;

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public class ResultStringFieldValue : ResultFieldValue
    {
        public List<string> Value { get; }

        public ResultStringFieldValue(string fieldName) : base(fieldName, SolrLuceneResultFieldValueType.String)
        {
            Value = new List<string>();
        }

        public override void Add(string value)
        {
            Value.Add(value);
        }
    }
}
