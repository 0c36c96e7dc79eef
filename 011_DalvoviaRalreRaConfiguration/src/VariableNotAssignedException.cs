/*
 * Defines the internal ConfigurationException for a variable that has no assignment. It does not
 * name the variable.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The variable has no assignment.
    /// </summary>
    internal class VariableNotAssignedException : ConfigurationException
    {
        public VariableNotAssignedException()
            : base(ExceptionConstants.ResourceIds.VariableNotAssigned)
        {
            BaseDescription = "The variable has no assignment.";
        }

        /// <summary>
        /// Overload with an inner exception. Keep this description equal to the one above.
        /// </summary>
        public VariableNotAssignedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.VariableNotAssigned, innerException)
        {
            BaseDescription = "The variable has no assignment.";
        }
    }
}
