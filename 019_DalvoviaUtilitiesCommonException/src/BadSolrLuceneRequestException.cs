/*
 * Reports a rejected search-server request with six string values: action, reason, status code,
 * response URI, retry count and timeout. Both constructors set the same bracketed template and the
 * same keys. The second also passes a causing exception to the base together with the resource id.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Invalid {action} request. {reason} [statuscode:{statuscode}] [{responseuri}] [retries:{retries} timeout:{timeout}]
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class BadSolrLuceneRequestException : DalvoviaException
    {
        public BadSolrLuceneRequestException(string actionParameter, string reasonParameter, string statuscodeParameter, string responseuriParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.BadSolrLuceneRequest)
        {
            // All tokens are lower case, such as {statuscode} and {responseuri}, and the keys
            // below use the same spelling.
            BaseDescription = @"Invalid {action} request. {reason} [statuscode:{statuscode}] [{responseuri}] [retries:{retries} timeout:{timeout}]";
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
            // Status code, retries and timeout arrive as strings, so callers format the numbers
            // themselves, for example "400" and "3".
            SetParameter("statuscode", statuscodeParameter);
            SetParameter("responseuri", responseuriParameter);
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
        /// <summary>
        /// Keep this list of keys in step with the first constructor.
        /// </summary>
        public BadSolrLuceneRequestException(Exception innerException, string actionParameter, string reasonParameter, string statuscodeParameter, string responseuriParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.BadSolrLuceneRequest, innerException)
        {
            BaseDescription = @"Invalid {action} request. {reason} [statuscode:{statuscode}] [{responseuri}] [retries:{retries} timeout:{timeout}]";
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("statuscode", statuscodeParameter);
            SetParameter("responseuri", responseuriParameter);
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
    }
}
