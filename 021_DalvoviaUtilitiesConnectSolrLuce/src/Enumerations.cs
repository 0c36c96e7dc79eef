using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    /// <summary>
    /// The member names are compared as text through ToString, so renaming one changes which filter
    /// operators are accepted.
    /// </summary>
    public enum SearchOperator
    {
        contains,
        notcontains,
        equal,
        notequal,
        greaterthan,
        lessthan,
        greaterthanorequal,
        lessthanorequal
    }
    public enum SolrLuceneFieldType
    {
        Date,
        Number,
        ControlledList,
        String,
        Special
    }

    /// <summary>
    /// Selects which index folder's URL Settings.GenerateUrl builds the requests against.
    /// </summary>
    public enum CatalogStructureFolderType
    {
        AllVersions,
        LatestVersion
    }

    public enum SolrLuceneResultFieldValueType
    {
        Long,
        String,
        Date,
        Double
    }

    /// <summary>
    /// Conversions from the text the callers hold into the enumerations of this namespace.
    /// </summary>
    public static class Enumerations
    {
        /// <summary>
        /// The fixed index fields are Special by name, whatever type is given; any other field takes
        /// its type from the field type name: Date, Number, LOV as ControlledList, the rest String.
        /// </summary>
        public static SolrLuceneFieldType ConvertToSolrLuceneFieldType(string fieldElement, string fieldType)
        {
            switch (fieldElement)
            {
                case "ISHTYPE":
                case "ID":
                case "LOG_CARD_ID":
                case "VER_CARD_ID":
                case "LNG_CARD_ID":
                case "READ-ACCESS":
                case "ISHANYWHERE":
                case "ISHANYWHEREINCONTENT":
                case "ISHSCORE":
                    return SolrLuceneFieldType.Special;
            }
            switch (fieldType.ToUpperInvariant())
            {
                case "DATE":
                    return SolrLuceneFieldType.Date;
                case "NUMBER":
                    return SolrLuceneFieldType.Number;
                case "LOV":
                    return SolrLuceneFieldType.ControlledList;
                default:
                    return SolrLuceneFieldType.String;
            }
        }

        /// <summary>
        /// Reads the member name, ignoring case, e.g. "LatestVersion".
        /// </summary>
        public static CatalogStructureFolderType ConvertToCatalogStructureFolderType(string value)
        {
            return (CatalogStructureFolderType)System.Enum.Parse(typeof(CatalogStructureFolderType), value, true);
        }
    }
}
