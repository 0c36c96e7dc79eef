/*
 * Reports that a list definition could not be loaded, holding the list id under listid and a
 * reason text under reason. It is the list twin of the form-loading exception and keeps the same
 * template shape.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class LoadingListDefinitionFailedException : ConfigurationException
    {
        public LoadingListDefinitionFailedException(string listidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.LoadingListDefinitionFailed)
        {
            base.BaseDescription = @"The list ""{listid}"" could not be loaded. {reason}";
            base.SetParameter("listid", listidParameter);
            // The reason key is set after listid in both constructors, in the order the
            // placeholders appear in the template.
            base.SetParameter("reason", reasonParameter);
        }
        public LoadingListDefinitionFailedException(System.Exception innerException, string listidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.LoadingListDefinitionFailed, innerException)
        {
            base.BaseDescription = @"The list ""{listid}"" could not be loaded. {reason}";
            base.SetParameter("listid", listidParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
