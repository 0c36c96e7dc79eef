/*
 * Defines the internal ConfigurationException for a field with fewer values than it needs. The
 * field's name is stored under the key "field".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The field "{0}" does not have enough values.
    /// </summary>
    internal class NotEnoughValuesException : ConfigurationException
    {
        public NotEnoughValuesException(string fieldParameter)
            : base(ExceptionConstants.ResourceIds.NotEnoughValues)
        {
            // The {field} brace matches the "field" key set below. The name is shown inside
            // quotes.
            BaseDescription = "The field \"{field}\" does not have enough values.";
            SetParameter("field", fieldParameter);

        }

        /// <summary>
        /// Takes the inner exception first, then the field name.
        /// </summary>
        public NotEnoughValuesException(Exception innerException, string fieldParameter)
            : base(ExceptionConstants.ResourceIds.NotEnoughValues, innerException)
        {
            BaseDescription = "The field \"{field}\" does not have enough values.";
            SetParameter("field", fieldParameter);

        }
    }
}
