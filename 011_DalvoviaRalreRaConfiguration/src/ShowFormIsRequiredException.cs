/*
 * Signals that a property window must be shown, using a fixed message and no parameters. The
 * second constructor only adds an inner exception for the base to keep.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class ShowFormIsRequiredException : ConfigurationException
    {
        public ShowFormIsRequiredException() :
            base(ExceptionConstants.ResourceIds.ShowFormIsRequired)
        {
            base.BaseDescription = @"Showing a property window is required.";
        }
        public ShowFormIsRequiredException(System.Exception innerException) :
            base(ExceptionConstants.ResourceIds.ShowFormIsRequired, innerException)
        {
            base.BaseDescription = @"Showing a property window is required.";
        }
    }
}
