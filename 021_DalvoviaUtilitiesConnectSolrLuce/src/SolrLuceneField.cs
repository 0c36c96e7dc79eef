/*
 * Turns an index field name and type into the Solr field names used for results, sorting, queries
 * and filters. The constructors resolve the type through
 * Enumerations.ConvertToSolrLuceneFieldType. GetField and GetSortField then add a suffix chosen by
 * type, multi-value flag and, for text, the search operator; fixed fields keep their own name, and
 * ISHSCORE becomes score. Multi-value fields are refused as result or sort fields, and filters
 * accept only equal and notequal.
 */
using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Common.Exceptions;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;
using System.Linq;

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    /// <summary>
    /// Represents one field in Solr Lucene (to be used as a ResultField, SortField, QueryField or FilterField)
    /// </summary>
    public class SolrLuceneField
    {
        /// <summary>
        /// Set once by a constructor and read by every name method; nothing changes them afterward.
        /// </summary>
        private string _fieldElement;
        private SolrLuceneFieldType _solrLuceneFieldType;
        private bool _multiValue;

        #region Properties
        public string ResultField
        {
            get
            {
                // Throws for READ-ACCESS and for any field built with multiValue true; the MV
                // suffixes are reachable only through QueryField and FilterField.
                if (_multiValue)
                    throw new NotImplementedException("Using a multivalue field as a result field is not supported");
                else
                    return GetField(); // same as equals
            }
        }
        public string SortField
        {
            get
            {
                // The same check means GetSortField never sees a multi-value field, so it adds no
                // MV suffix.
                if (_multiValue)
                    throw new NotImplementedException("Using a multivalue field as a sort field is not supported");
                else
                    return GetSortField();
            }
        }
        #endregion

        public string QueryField(SearchOperator searchOperator)
        {
            return GetField(searchOperator);
        }

        public string FilterField(SearchOperator searchOperator)
        {
            List<string> supportedSearchOperators = new List<string>
            {
                SearchOperator.equal.ToString(),
                SearchOperator.notequal.ToString()
            };
            // Operators are compared by name; e.g. contains is rejected with "equal, notequal" in
            // the error, so a filter never gets the _TEXT_METADATA name.
            if (!supportedSearchOperators.Contains(searchOperator.ToString()))
                throw new InvalidSearchOperatorForFilterFieldException(searchOperator.ToString(), string.Join(", ", supportedSearchOperators.ToArray()));
            return GetField(searchOperator);
        }


        /// <summary>
        /// Construct your own Field with custom FieldName and FieldType
        /// </summary>
        public SolrLuceneField(string fieldElement, string fieldType, bool multiValue)
        {
            _fieldElement = fieldElement;
            // A fixed field name makes the field Special whatever fieldType says; otherwise LOV
            // and String behave alike, e.g. ("TITLE", "String", false) queries with equal as
            // TITLE_STR.
            _solrLuceneFieldType = Enumerations.ConvertToSolrLuceneFieldType(fieldElement, fieldType);
            _multiValue = multiValue;
        }

        /// <summary>
        /// Can only be used for Special FieldTypes
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public SolrLuceneField(string fieldElement)
        {
            // The placeholder type "UNKNOWN" maps any non-fixed name to String, which the check
            // below rejects, so only the fixed names pass.
            _solrLuceneFieldType = Enumerations.ConvertToSolrLuceneFieldType(fieldElement, "UNKNOWN");
            if (_solrLuceneFieldType != SolrLuceneFieldType.Special)
            {
                throw new NotImplementedException("The field '" + fieldElement + "' is not a fixed field. Only fixed fields are allowed.");
            }
            _fieldElement = fieldElement;
            _multiValue = false;

            // Of the fixed fields only READ-ACCESS is multi-value; as a Special field it keeps its
            // name in queries, but ResultField and SortField throw for it.
            switch (_fieldElement)
            {
                case "READ-ACCESS":
                    _multiValue = true;
                    break;
            }
        }

        #region helper methods
        /// <summary>
        /// Generates the URL query keyword e.g. DOCUMENTID_STR for use in Solr Queries
        /// </summary>
        private string GetField()
        {
            return GetField(SearchOperator.equal);
        }

        /// <summary>
        /// Generates the URL query keyword e.g. DOCUMENTID_STR for use in Solr Queries
        /// </summary>
        /// <param name="searchOperator"></param>
        private string GetField(SearchOperator searchOperator)
        {
            string result = string.Empty;
            // Worked names for TITLE as String: contains gives TITLE_TEXT_METADATA, equal gives
            // TITLE_STR, or TITLE_STRMV when multi-value; a Date field MODIFIED gives
            // MODIFIED_DATE or MODIFIED_DATEMV whatever the operator.
            switch (_solrLuceneFieldType)
            {
                case (SolrLuceneFieldType.Special):
                    switch (_fieldElement)
                    {
                        case "ISHSCORE":
                            result = "score";
                            break;
                        default:
                            result = _fieldElement;
                            break;
                    }
                    break;
                case (SolrLuceneFieldType.ControlledList):
                case (SolrLuceneFieldType.String):
                    // Only contains selects the text field; every other operator, including
                    // notcontains and the comparisons, uses the exact string field.
                    if (searchOperator == SearchOperator.contains)
                        result = _fieldElement + "_TEXT_METADATA";
                    else
                        result = _fieldElement + (_multiValue ? "_STRMV" : "_STR");
                    break;
                case (SolrLuceneFieldType.Date):
                    result = _fieldElement + (_multiValue ? "_DATEMV" : "_DATE");
                    break;
                case (SolrLuceneFieldType.Number):
                    result = _fieldElement + (_multiValue ? "_DOUBLEMV" : "_DOUBLE");
                    break;
                // Reached only for a value outside the five enum members, since each defined type
                // has a case.
                default:
                    throw new NotImplementedException("Unknown SolrLuceneFieldType '" + _solrLuceneFieldType.ToString() + "'");
            }
            return result;
        }

        /// <summary>
        /// Generates the URL Sort keyword e.g. DOCUMENTID_STRSORT for use in Solr Queries
        /// </summary>
        private string GetSortField()
        {
            string result = string.Empty;
            switch (_solrLuceneFieldType)
            {
                case (SolrLuceneFieldType.Special):
                    switch (_fieldElement)
                    {
                        case "ISHSCORE":
                            result = "score";
                            break;
                        default:
                            result = _fieldElement;
                            break;
                    }
                    break;
                // String-like fields sort on a separate _STRSORT field, while Date and Number sort
                // on the field they are queried by, e.g. TITLE_STRSORT but MODIFIED_DATE.
                case (SolrLuceneFieldType.ControlledList):
                case (SolrLuceneFieldType.String):
                    result = _fieldElement + "_STRSORT";
                    break;
                case (SolrLuceneFieldType.Date):
                    result = _fieldElement + "_DATE";
                    break;
                case (SolrLuceneFieldType.Number):
                    result = _fieldElement + "_DOUBLE";
                    break;
                default:
                    throw new NotImplementedException("Unknown SolrLuceneFieldType '" + _solrLuceneFieldType.ToString() + "'");
            }
            return result;
        }

        #endregion
    }
}
