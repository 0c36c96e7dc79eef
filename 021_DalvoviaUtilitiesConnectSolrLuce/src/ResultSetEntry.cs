/*
 * Stores one result document's field values keyed by field name. The indexer looks a value up
 * through the field's ResultField name and returns null when it is absent.
 */
using System.Collections.Generic;

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public class ResultSetEntry
    {
        private Dictionary<string, ResultFieldValue> _values;

        public ResultFieldValue this[SolrLuceneField solrLuceneField]
        {
            get
            {
                ResultFieldValue returnValue;
                if (_values.TryGetValue(solrLuceneField.ResultField, out returnValue))
                    return returnValue;
                else
                    return null;
            }
        }

        public ResultSetEntry()
        {
            _values = new Dictionary<string, ResultFieldValue>();
        }

        public void Add(ResultFieldValue resultFieldValue)
        {
            // Dictionary.Add throws when the name already exists or is null, so a document with a
            // repeated or unnamed field fails to load.
            _values.Add(resultFieldValue.FieldName, resultFieldValue);
        }
    }
}
