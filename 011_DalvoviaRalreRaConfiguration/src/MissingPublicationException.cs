/*
 * Defines the internal ConfigurationException for an item not attached to a valid publication. It
 * takes two strings, stored as "object" and "value", that together name the item.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The {0} {1} is not attached to a publication or the publication is invalid.
    /// </summary>
    internal class MissingPublicationException : ConfigurationException
    {
        public MissingPublicationException(string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.MissingPublication)
        {
            // The text begins with {object} {value}, so the first argument reads as a kind of item
            // and the second as its identifier, joined by a space.
            BaseDescription = "The {object} {value} is not attached to a publication or the publication is invalid.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);

        }

        /// <summary>
        /// The inner exception comes before the two strings. The key names match the first
        /// constructor.
        /// </summary>
        public MissingPublicationException(Exception innerException, string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.MissingPublication, innerException)
        {
            BaseDescription = "The {object} {value} is not attached to a publication or the publication is invalid.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);

        }
    }
}
