/*
 * Defines the exception for a query folder without a usable query. It has constructors with and
 * without an inner exception, and both set the same description and reason parameter.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The query folder has no usable query; the reason follows as free text.
    /// </summary>
    public class QueryFolderWithoutQueryException : DalvoviaException
    {
        public QueryFolderWithoutQueryException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.QueryFolderWithoutQuery)
        {
            BaseDescription = "The query folder has no query. {reason}";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Passes innerException to the base constructor. The description and reason are copied
        /// from the first constructor, so any change must be made in both.
        /// </summary>
        public QueryFolderWithoutQueryException(System.Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.QueryFolderWithoutQuery, innerException)
        {
            BaseDescription = "The query folder has no query. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
}
