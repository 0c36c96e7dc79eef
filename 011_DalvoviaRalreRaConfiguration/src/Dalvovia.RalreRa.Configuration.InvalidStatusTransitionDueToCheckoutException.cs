using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid status transition due to checkout exception defined as ExceptionConstants.ResourceIds.InvalidStatusTransitionDueToCheckout
    /// </summary>
    internal class InvalidStatusTransitionDueToCheckoutException : ConfigurationException
    {
        /// <summary>
        /// Invalid status transition due to checkout exception with regared to objectParameter.
        /// </summary>
        /// <param name="objectParameter">The checked out object</param>
        public InvalidStatusTransitionDueToCheckoutException(string objectParameter) : base(ExceptionConstants.ResourceIds.InvalidStatusTransitionDueToCheckout)
        {
            // The "object" key fills the quoted placeholder; the quotes are escaped in the literal
            // so they appear in the message.
            base.BaseDescription = "The object \"{object}\" cannot be moved to the requested status because it is checked out.";
            base.SetParameter("object", objectParameter);
        }

        /// <summary>
        /// Invalid status transition due to checkout exception with regared to objectParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="objectParameter">The checked out object</param>
        public InvalidStatusTransitionDueToCheckoutException(System.Exception innerException, string objectParameter) : base(ExceptionConstants.ResourceIds.InvalidStatusTransitionDueToCheckout, innerException)
        {
            // Same template and key as the first constructor, plus the inner exception.
            base.BaseDescription = "The object \"{object}\" cannot be moved to the requested status because it is checked out.";
            base.SetParameter("object", objectParameter);
        }

    }
}
