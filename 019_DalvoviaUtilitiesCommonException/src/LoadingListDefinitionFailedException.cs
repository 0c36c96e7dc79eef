/*
 * Reports a list definition that could not be loaded, carrying the list id and a free-text reason
 * as the "listid" and "reason" parameters. It mirrors LoadingFormDefinitionFailedException: both
 * constructors use the LoadingListDefinitionFailed resource id and the same description, and the
 * second keeps the causing exception as the inner one.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// LoadingListDefinitionFailedException Exception
    /// </summary>
    public class LoadingListDefinitionFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// LoadingListDefinitionFailed Exception 
        /// </summary>
        public LoadingListDefinitionFailedException(string listidParameter, string reasonParameter)
           : base(ExceptionConstants.ResourceIds.LoadingListDefinitionFailed)
        {
            // The reason follows the first sentence unquoted, so it should be written as its own
            // sentence. This text appears again in the other constructor, and both copies must
            // change together.
            this.BaseDescription = "The list \"{listid}\" could not be loaded. {reason}";
                SetParameter("listid", listidParameter);
                SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// LoadingListDefinitionFailed Exception
        /// </summary>
        public LoadingListDefinitionFailedException(Exception innerException, string listidParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.LoadingListDefinitionFailed, innerException)
        {
            this.BaseDescription = "The list \"{listid}\" could not be loaded. {reason}";
                SetParameter("listid", listidParameter);
                SetParameter("reason", reasonParameter);
        }
        #endregion
    }
}
