/*
 * Defines the internal ConfigurationException for languages removed from an object. It stores the
 * object under "object" and the list of missing languages under "value".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// You are not allowed to remove languages from the object "{0}". The following languages are missing: {1}
    /// </summary>
    internal class MissingLanguagesException : ConfigurationException
    {
        public MissingLanguagesException(string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.MissingLanguages)
        {
            // {value} ends the sentence after a colon, so callers pass the missing languages
            // already joined into one string. {object} appears in quotes earlier in the text.
            BaseDescription = "You are not allowed to remove languages from the object \"{object}\". The following languages are missing: {value}";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);

        }

        /// <summary>
        /// Takes the cause first, then the object and the joined language list. It sets the same
        /// two keys.
        /// </summary>
        public MissingLanguagesException(Exception innerException, string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.MissingLanguages, innerException)
        {
            BaseDescription = "You are not allowed to remove languages from the object \"{object}\". The following languages are missing: {value}";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);

        }
    }
}
