/*
 * Reports that no web response was obtained for a URI, which is stored as the single named value.
 * Both constructors set the same template. The second also forwards a cause.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Unable to get WebResponse for {responseuri}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class NoWebResponseException : DalvoviaException
    {
        public NoWebResponseException(string responseuriParameter) : base(ExceptionConstants.ResourceIds.NoWebResponse)
        {
            BaseDescription = @"Unable to get WebResponse for {responseuri}";
            // The URI is passed as a string, so the caller converts any Uri object first.
            SetParameter("responseuri", responseuriParameter);
        }
        public NoWebResponseException(Exception innerException, string responseuriParameter) : base(ExceptionConstants.ResourceIds.NoWebResponse, innerException)
        {
            BaseDescription = @"Unable to get WebResponse for {responseuri}";
            SetParameter("responseuri", responseuriParameter);
        }
    }
}
