/*
 * Reports that a requested list definition does not exist, recording the list id under listid. It
 * mirrors the form-not-found exception, and its two constructors differ only in forwarding an
 * inner exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class ListDefinitionNotFoundException : ConfigurationException
    {
        public ListDefinitionNotFoundException(string listidParameter) :
            base(ExceptionConstants.ResourceIds.ListDefinitionNotFound)
        {
            base.BaseDescription = @"The list ""{listid}"" does not exist.";
            base.SetParameter("listid", listidParameter);
        }
        public ListDefinitionNotFoundException(System.Exception innerException, string listidParameter) :
            base(ExceptionConstants.ResourceIds.ListDefinitionNotFound, innerException)
        {
            base.BaseDescription = @"The list ""{listid}"" does not exist.";
            base.SetParameter("listid", listidParameter);
        }
    }
}
