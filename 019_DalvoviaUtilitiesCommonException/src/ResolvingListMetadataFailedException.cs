/*
 * Reports a failure while resolving metadata for one list, carrying the list id and a reason as
 * the "listid" and "reason" parameters. It is the list form of
 * ResolvingFormMetadataFailedException. Both constructors pass the ResolvingListMetadataFailed
 * resource id to DalvoviaException and set identical text, and one also keeps the causing
 * exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// ResolvingListMetadataFailedException Exception
    /// </summary>
    public class ResolvingListMetadataFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// ResolvingListMetadataFailed Exception 
        /// </summary>
        public ResolvingListMetadataFailedException(string listidParameter, string reasonParameter)
           : base(ExceptionConstants.ResourceIds.ResolvingListMetadataFailed)
        {
            // {listid} and {reason} each pair with a SetParameter key spelled the same way. The
            // reason follows unquoted, so it reads best as a full sentence.
            this.BaseDescription = "An error occurred while resolving metadata for the list \"{listid}\". {reason}";
                SetParameter("listid", listidParameter);
                SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// ResolvingListMetadataFailed Exception
        /// </summary>
        public ResolvingListMetadataFailedException(Exception innerException, string listidParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ResolvingListMetadataFailed, innerException)
        {
            this.BaseDescription = "An error occurred while resolving metadata for the list \"{listid}\". {reason}";
                SetParameter("listid", listidParameter);
                SetParameter("reason", reasonParameter);
        }
        #endregion
    }
}
