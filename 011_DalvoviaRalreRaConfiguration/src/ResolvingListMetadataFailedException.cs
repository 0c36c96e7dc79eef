/*
 * Reports a failure while resolving a list's metadata, holding the list id under listid and a
 * reason text under reason. It parallels the form-metadata exception, and the two differ only in
 * resource id, template wording and key name.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class ResolvingListMetadataFailedException : ConfigurationException
    {
        public ResolvingListMetadataFailedException(string listidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingListMetadataFailed)
        {
            base.BaseDescription = @"An error occurred while resolving metadata for the list ""{listid}"". {reason}";
            base.SetParameter("listid", listidParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Apart from passing the inner exception to the base, this constructor sets the same
        /// template and both keys as the one above.
        /// </summary>
        public ResolvingListMetadataFailedException(System.Exception innerException, string listidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingListMetadataFailed, innerException)
        {
            base.BaseDescription = @"An error occurred while resolving metadata for the list ""{listid}"". {reason}";
            base.SetParameter("listid", listidParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
