/*
 * Reports a form that is not complete, identified by its id under the "formId" parameter. The two
 * constructors pass the IncompleteForm resource id to DalvoviaException and set identical text,
 * and one of them also takes an inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// IncompleteFormException Exception
    /// </summary>
    public class IncompleteFormException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// IncompleteForm Exception 
        /// </summary>
        public IncompleteFormException(string formIdParameter)
           : base(ExceptionConstants.ResourceIds.IncompleteForm)
        {
            // Uses camel-case {formId}, so the key on the next line is "formId" rather than the
            // "formid" spelled by the other form exceptions.
            this.BaseDescription = "The form \"{formId}\" is not complete.";
                SetParameter("formId", formIdParameter);
        }

        /// <summary>
        /// IncompleteForm Exception
        /// </summary>
        public IncompleteFormException(Exception innerException, string formIdParameter)
            : base(ExceptionConstants.ResourceIds.IncompleteForm, innerException)
        {
            this.BaseDescription = "The form \"{formId}\" is not complete.";
                SetParameter("formId", formIdParameter);
        }
        #endregion
    }
}
