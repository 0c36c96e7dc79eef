/*
 * Defines the internal ConfigurationException for an object that cannot be deleted because a
 * frozen Baseline uses it. It has no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The object is used on a frozen Baseline and cannot be deleted.
    /// </summary>
    internal class ObjectUsedOnFrozenBaselineException : ConfigurationException
    {
        public ObjectUsedOnFrozenBaselineException()
            : base(ExceptionConstants.ResourceIds.ObjectUsedOnFrozenBaseline)
        {
            BaseDescription = "The object is used on a frozen Baseline and cannot be deleted.";
        }

        /// <summary>
        /// Keeps the cause. The description must match the parameterless constructor's.
        /// </summary>
        public ObjectUsedOnFrozenBaselineException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.ObjectUsedOnFrozenBaseline, innerException)
        {
            BaseDescription = "The object is used on a frozen Baseline and cannot be deleted.";
        }
    }
}
