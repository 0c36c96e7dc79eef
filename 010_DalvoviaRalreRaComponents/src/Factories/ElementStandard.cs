using System;
using System.Text;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Factories
{
    /// <summary>
    /// Builds the element names of new cards.
    /// </summary>
    public static class ElementStandard
    {
        /// <summary>
        /// A unique element "GUID-" followed by a new guid in upper case, for cards whose element does
        /// not follow from their name (folders, baselines, translation jobs).
        /// </summary>
        /// <param name="parameterName">Name of the parameter the element is made for.</param>
        public static string GenerateGUID(string parameterName)
        {
            return "GUID-" + Guid.NewGuid().ToString("D").ToUpperInvariant();
        }

        /// <summary>
        /// The element of a list value: "V", the list name part and the letters and digits of the value
        /// in upper case. For example list name part "USERROLE" and value "Administrator" give
        /// "VUSERROLEADMINISTRATOR".
        /// </summary>
        /// <param name="parameterName">Name of the parameter holding the value, reported when it is empty.</param>
        /// <param name="lovName">The list name part, for example USER.</param>
        /// <param name="value">The name the element is made of.</param>
        public static string GenerateElementName(string parameterName, string lovName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new RequiredParameterNotFoundException(parameterName);
            }
            StringBuilder element = new StringBuilder("V");
            element.Append(lovName);
            foreach (char character in value.ToUpperInvariant())
            {
                if ((character >= 'A' && character <= 'Z') || (character >= '0' && character <= '9'))
                {
                    element.Append(character);
                }
            }
            return element.ToString();
        }
    }
}
