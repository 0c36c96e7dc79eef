/*
 * Defines the internal ConfigurationException for a variable that was given more than one
 * assignment. It passes a fixed resource id and a fixed English description.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Variable has more than one assignment.
    /// </summary>
    internal class DuplicateVariableAssignmentException : ConfigurationException
    {
        public DuplicateVariableAssignmentException()
            : base(ExceptionConstants.ResourceIds.DuplicateVariableAssignment)
        {
            BaseDescription = "Variable has more than one assignment.";
        }

        /// <summary>
        /// Overload that also stores the causing exception. If the wording changes, edit both
        /// description strings so the two constructors report the same text.
        /// </summary>
        public DuplicateVariableAssignmentException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.DuplicateVariableAssignment, innerException)
        {
            BaseDescription = "Variable has more than one assignment.";
        }
    }
}
