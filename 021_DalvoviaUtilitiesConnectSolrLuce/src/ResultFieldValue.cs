/*
 * Base of the typed field values in a result document: the field name and value type are fixed at
 * construction, and each subclass parses the raw strings passed to Add into its own list.
 */
namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public abstract class ResultFieldValue
    {
        public string FieldName { get; }

        public SolrLuceneResultFieldValueType SolrLuceneResultFieldValueType { get; }

        protected ResultFieldValue(string fieldName, SolrLuceneResultFieldValueType fieldValueType)
        {
            this.FieldName = fieldName;
            this.SolrLuceneResultFieldValueType = fieldValueType;
        }

        public abstract void Add(string value);
    }
}
