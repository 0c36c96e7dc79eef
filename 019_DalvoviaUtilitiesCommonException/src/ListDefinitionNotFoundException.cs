/*
 * Reports a list definition that does not exist, with the list id set as the "listid" parameter.
 * It is the list counterpart of FormDefinitionNotFoundException: both constructors use the
 * ListDefinitionNotFound resource id, and one chains an inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// ListDefinitionNotFoundException Exception
    /// </summary>
    public class ListDefinitionNotFoundException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// ListDefinitionNotFound Exception 
        /// </summary>
        public ListDefinitionNotFoundException(string listidParameter)
           : base(ExceptionConstants.ResourceIds.ListDefinitionNotFound)
        {
            // Keep {listid} and the "listid" key identical, and change the copy of this text in
            // the second constructor along with it.
            this.BaseDescription = "The list \"{listid}\" does not exist.";
                SetParameter("listid", listidParameter);
        }

        /// <summary>
        /// ListDefinitionNotFound Exception
        /// </summary>
        public ListDefinitionNotFoundException(Exception innerException, string listidParameter)
            : base(ExceptionConstants.ResourceIds.ListDefinitionNotFound, innerException)
        {
            this.BaseDescription = "The list \"{listid}\" does not exist.";
                SetParameter("listid", listidParameter);
        }
        #endregion
    }
}
