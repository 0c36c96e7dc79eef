/*
 * Describes a failed connection to a search server base URL, with the reason, retry count and
 * timeout as named text values. Both constructors store the same template and four keys. The
 * second also gives a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Unable to connect to {baseurl}. {reason} [retries:{retries} timeout:{timeout}]
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class InvalidSolrConnectionException : DalvoviaException
    {
        public InvalidSolrConnectionException(string baseurlParameter, string reasonParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.InvalidSolrConnection)
        {
            // Retries and timeout share one bracket at the end of the template, laid out as
            // [retries:{retries} timeout:{timeout}].
            BaseDescription = @"Unable to connect to {baseurl}. {reason} [retries:{retries} timeout:{timeout}]";
            SetParameter("baseurl", baseurlParameter);
            SetParameter("reason", reasonParameter);
            // The numbers arrive as strings, so the caller picks their format, for example "3" and
            // "30".
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
        public InvalidSolrConnectionException(Exception innerException, string baseurlParameter, string reasonParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.InvalidSolrConnection, innerException)
        {
            BaseDescription = @"Unable to connect to {baseurl}. {reason} [retries:{retries} timeout:{timeout}]";
            SetParameter("baseurl", baseurlParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
    }
}
