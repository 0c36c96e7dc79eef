/*
 * Defines the internal ConfigurationException for a tertiary index term that is set while the
 * secondary term is empty. It has a fixed message and no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Secondary index term mandatory when a tertiary term is set.
    /// </summary>
    internal class SecondaryIndexTermMandatoryWhenTertiaryException : ConfigurationException
    {
        public SecondaryIndexTermMandatoryWhenTertiaryException()
            : base(ExceptionConstants.ResourceIds.SecondaryIndexTermMandatoryWhenTertiary)
        {
            BaseDescription = "Secondary index term mandatory when a tertiary term is set.";
        }

        /// <summary>
        /// Keeps the cause. The resource id and description match the parameterless constructor.
        /// </summary>
        public SecondaryIndexTermMandatoryWhenTertiaryException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.SecondaryIndexTermMandatoryWhenTertiary, innerException)
        {
            BaseDescription = "Secondary index term mandatory when a tertiary term is set.";
        }
    }
}
