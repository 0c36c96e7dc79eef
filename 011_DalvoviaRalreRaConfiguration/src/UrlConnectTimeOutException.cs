/*
 * Reports that connecting to a URL timed out without stating how long it waited, storing only the
 * URL under url. Its sibling that carries the seconds count adds a timeout key and a longer
 * template.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class UrlConnectTimeOutException : ConfigurationException
    {
        public UrlConnectTimeOutException(string urlParameter) :
            base(ExceptionConstants.ResourceIds.UrlConnectTimeOut)
        {
            base.BaseDescription = @"Connecting to ""{url}"" timed out";
            base.SetParameter("url", urlParameter);
        }
        public UrlConnectTimeOutException(System.Exception innerException, string urlParameter) :
            base(ExceptionConstants.ResourceIds.UrlConnectTimeOut, innerException)
        {
            base.BaseDescription = @"Connecting to ""{url}"" timed out";
            base.SetParameter("url", urlParameter);
        }
    }
}
