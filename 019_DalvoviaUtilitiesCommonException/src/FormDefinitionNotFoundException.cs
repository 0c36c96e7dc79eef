/*
 * Reports a form definition that does not exist, keyed by the form id passed as the "formid"
 * parameter. Both constructors share the FormDefinitionNotFound resource id and description, and
 * the second also chains the exception that made the lookup fail.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// FormDefinitionNotFoundException Exception
    /// </summary>
    public class FormDefinitionNotFoundException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// FormDefinitionNotFound Exception 
        /// </summary>
        public FormDefinitionNotFoundException(string formidParameter)
           : base(ExceptionConstants.ResourceIds.FormDefinitionNotFound)
        {
            // The placeholder is lowercase {formid}, unlike {formId} in IncompleteFormException,
            // so the SetParameter key must keep this exact casing.
            this.BaseDescription = "The form \"{formid}\" does not exist.";
                SetParameter("formid", formidParameter);
        }

        /// <summary>
        /// FormDefinitionNotFound Exception
        /// </summary>
        public FormDefinitionNotFoundException(Exception innerException, string formidParameter)
            : base(ExceptionConstants.ResourceIds.FormDefinitionNotFound, innerException)
        {
            this.BaseDescription = "The form \"{formid}\" does not exist.";
                SetParameter("formid", formidParameter);
        }
        #endregion
    }
}
