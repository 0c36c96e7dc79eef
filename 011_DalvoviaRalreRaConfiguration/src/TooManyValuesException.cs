/*
 * Defines the internal ConfigurationException for a field with more values than allowed. The
 * field's name is stored under the key "field".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The field "{0}" has too many values.
    /// </summary>
    internal class TooManyValuesException : ConfigurationException
    {
        public TooManyValuesException(string fieldParameter)
            : base(ExceptionConstants.ResourceIds.TooManyValues)
        {
            // {field} matches the "field" key set below, and the name is shown in quotes.
            BaseDescription = "The field \"{field}\" has too many values.";
            SetParameter("field", fieldParameter);

        }

        /// <summary>
        /// Same single parameter, with the inner exception passed first.
        /// </summary>
        public TooManyValuesException(Exception innerException, string fieldParameter)
            : base(ExceptionConstants.ResourceIds.TooManyValues, innerException)
        {
            BaseDescription = "The field \"{field}\" has too many values.";
            SetParameter("field", fieldParameter);

        }
    }
}
