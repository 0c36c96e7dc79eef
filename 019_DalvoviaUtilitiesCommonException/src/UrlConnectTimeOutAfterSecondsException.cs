/*
 * Reports a URL connection that timed out, carrying the URL and the timeout length as the "url"
 * and "timeout" parameters. Both constructors use the UrlConnectTimeOutAfterSeconds resource id
 * and identical text, and the second chains the inner exception. UrlConnectTimeOutException covers
 * the same case without a duration.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// UrlConnectTimeOutAfterSecondsException Exception
    /// </summary>
    public class UrlConnectTimeOutAfterSecondsException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// UrlConnectTimeOutAfterSeconds Exception 
        /// </summary>
        public UrlConnectTimeOutAfterSecondsException(string urlParameter, string timeoutParameter)
           : base(ExceptionConstants.ResourceIds.UrlConnectTimeOutAfterSeconds)
        {
            // {timeout} is unquoted and followed by "seconds", and its parameter is a string, so
            // callers format the number themselves. For example, passing "30" is meant to read
            // "timed out after 30 seconds".
            this.BaseDescription = "Connecting to \"{url}\" timed out after {timeout} seconds";
                SetParameter("url", urlParameter);
                SetParameter("timeout", timeoutParameter);
        }

        /// <summary>
        /// UrlConnectTimeOutAfterSeconds Exception
        /// </summary>
        public UrlConnectTimeOutAfterSecondsException(Exception innerException, string urlParameter, string timeoutParameter)
            : base(ExceptionConstants.ResourceIds.UrlConnectTimeOutAfterSeconds, innerException)
        {
            this.BaseDescription = "Connecting to \"{url}\" timed out after {timeout} seconds";
                SetParameter("url", urlParameter);
                SetParameter("timeout", timeoutParameter);
        }
        #endregion
    }
}
