/*
 * Reports a failure while resolving a named variable, setting the variable's name and a reason as
 * the "name" and "reason" parameters. Both constructors pass the ResolvingVariableFailed resource
 * id and set the same text, and the second also chains the inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// ResolvingVariableFailedException Exception
    /// </summary>
    public class ResolvingVariableFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// ResolvingVariableFailed Exception 
        /// </summary>
        public ResolvingVariableFailedException(string nameParameter, string reasonParameter)
           : base(ExceptionConstants.ResourceIds.ResolvingVariableFailed)
        {
            // The key here is the plain "name", not an id. It and "reason" must match the
            // placeholders exactly, and these three lines are repeated in the other constructor.
            this.BaseDescription = "An error occurred while resolving the variable \"{name}\". {reason}";
                SetParameter("name", nameParameter);
                SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// ResolvingVariableFailed Exception
        /// </summary>
        public ResolvingVariableFailedException(Exception innerException, string nameParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ResolvingVariableFailed, innerException)
        {
            this.BaseDescription = "An error occurred while resolving the variable \"{name}\". {reason}";
                SetParameter("name", nameParameter);
                SetParameter("reason", reasonParameter);
        }
        #endregion
    }
}
