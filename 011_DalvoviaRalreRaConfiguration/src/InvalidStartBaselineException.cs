/*
 * Defines the internal ConfigurationException for a StartBaseline that does not exist. It uses a
 * fixed resource id and text, and no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The given StartBaseline doesn't exists.
    /// </summary>
    internal class InvalidStartBaselineException : ConfigurationException
    {
        public InvalidStartBaselineException()
            : base(ExceptionConstants.ResourceIds.InvalidStartBaseline)
        {
            BaseDescription = "The given StartBaseline doesn't exists.";
        }

        /// <summary>
        /// Keeps the inner exception. Any change to the wording has to be made in both
        /// constructors.
        /// </summary>
        public InvalidStartBaselineException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.InvalidStartBaseline, innerException)
        {
            BaseDescription = "The given StartBaseline doesn't exists.";
        }
    }
}
