/*
 * Represents a failed search request whose description ends with a reason value. Both constructors
 * set the same template. The overload with an inner exception passes that cause on to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Your search request failed. Check the syntax of the search or refine your criteria. {reason}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class InvalidSearchSyntaxException : DalvoviaException
    {
        public InvalidSearchSyntaxException(string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchSyntax)
        {
            BaseDescription = @"Your search request failed. Check the syntax of the search or refine your criteria. {reason}";
            // The reason follows the fixed text without quotes, unlike the quoted reasons in the
            // plug-in errors.
            SetParameter("reason", reasonParameter);
        }
        public InvalidSearchSyntaxException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchSyntax, innerException)
        {
            BaseDescription = @"Your search request failed. Check the syntax of the search or refine your criteria. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
}
