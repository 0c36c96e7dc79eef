/*
 * Reports a form definition that could not be loaded, carrying the form id and a free-text reason
 * as two parameters. Both constructors pass the LoadingFormDefinitionFailed resource id, set the
 * same description and then both parameters, and the second also chains the inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// LoadingFormDefinitionFailedException Exception
    /// </summary>
    public class LoadingFormDefinitionFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// LoadingFormDefinitionFailed Exception 
        /// </summary>
        public LoadingFormDefinitionFailedException(string formidParameter, string reasonParameter)
           : base(ExceptionConstants.ResourceIds.LoadingFormDefinitionFailed)
        {
            // {reason} sits unquoted after a complete sentence, so callers should pass it as a
            // sentence of its own, such as "Missing root element.". Both keys below must match
            // their placeholders.
            this.BaseDescription = "The form \"{formid}\" could not be loaded. {reason}";
                SetParameter("formid", formidParameter);
                SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// LoadingFormDefinitionFailed Exception
        /// </summary>
        public LoadingFormDefinitionFailedException(Exception innerException, string formidParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.LoadingFormDefinitionFailed, innerException)
        {
            this.BaseDescription = "The form \"{formid}\" could not be loaded. {reason}";
                SetParameter("formid", formidParameter);
                SetParameter("reason", reasonParameter);
        }
        #endregion
    }
}
