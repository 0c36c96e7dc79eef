/*
 * Reports a URL connection timeout without stating how long was waited, taking only the URL as the
 * "url" parameter. Both constructors use the UrlConnectTimeOut resource id and the same text, and
 * one chains an inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// UrlConnectTimeOutException Exception
    /// </summary>
    public class UrlConnectTimeOutException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// UrlConnectTimeOut Exception 
        /// </summary>
        public UrlConnectTimeOutException(string urlParameter)
           : base(ExceptionConstants.ResourceIds.UrlConnectTimeOut)
        {
            // Keep {url} matched to the "url" key and change the repeated text in the second
            // constructor too. The variant that states a duration is
            // UrlConnectTimeOutAfterSecondsException.
            this.BaseDescription = "Connecting to \"{url}\" timed out";
                SetParameter("url", urlParameter);
        }

        /// <summary>
        /// UrlConnectTimeOut Exception
        /// </summary>
        public UrlConnectTimeOutException(Exception innerException, string urlParameter)
            : base(ExceptionConstants.ResourceIds.UrlConnectTimeOut, innerException)
        {
            this.BaseDescription = "Connecting to \"{url}\" timed out";
                SetParameter("url", urlParameter);
        }
        #endregion
    }
}
