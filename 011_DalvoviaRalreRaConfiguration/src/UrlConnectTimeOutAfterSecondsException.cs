/*
 * Reports that connecting to a URL timed out, storing the URL under url and the limit under
 * timeout. The timeout arrives as a string, so the caller formats the number itself, passing for
 * example "30" for a thirty-second limit.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class UrlConnectTimeOutAfterSecondsException : ConfigurationException
    {
        public UrlConnectTimeOutAfterSecondsException(string urlParameter, string timeoutParameter) :
            base(ExceptionConstants.ResourceIds.UrlConnectTimeOutAfterSeconds)
        {
            base.BaseDescription = @"Connecting to ""{url}"" timed out after {timeout} seconds";
            base.SetParameter("url", urlParameter);
            base.SetParameter("timeout", timeoutParameter);
        }
        public UrlConnectTimeOutAfterSecondsException(System.Exception innerException, string urlParameter, string timeoutParameter) :
            base(ExceptionConstants.ResourceIds.UrlConnectTimeOutAfterSeconds, innerException)
        {
            // Uses the same template and keys as the first constructor and adds only the inner
            // exception.
            base.BaseDescription = @"Connecting to ""{url}"" timed out after {timeout} seconds";
            base.SetParameter("url", urlParameter);
            base.SetParameter("timeout", timeoutParameter);
        }
    }
}
