using System;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.Factories
{
    /// <summary>
    /// Factory class to generate a new LovValue objects
    /// </summary>
    /// <remarks><see cref="SystemLovValue"/> handling has been implemented, as well as the ElementName setting</remarks>
    public static class LovValueFactory
    {
        /// <summary>
        /// Generates the LovValue element name by concatenting 'LovValue', the modified LOV element name
        /// and the modified value.
        /// </summary>
        /// <remarks>
        /// The modified LOV element name and the modified value will be modified and shortened
        /// (see <see cref="ElementName"/> for more details)
        /// </remarks>
        /// <param name="lovElement">LOV element name like 'DLOVNAME'</param>
        /// <param name="value">Value of the LOV</param>
        /// <returns>The LovValue element name, like 'LovValue_V_Overview_My_Long_Value'</returns>
        public static string GenerateLovValueElementName(string lovElement, string value)
        {
            // Only one leading "D" is dropped and a "V" is put in its place, so "DLOVNAME" becomes
            // "VLOVNAME". A name without a leading "D" keeps all its characters and still gets the
            // "V".
            string elementLovValue = "V" + lovElement.Substring(lovElement.StartsWith("D") ? 1 : 0);
            // ElementName is given a limit of 255, and its own rules shorten the parts so the
            // joined name fits. Two long values that differ only past the cut can therefore map to
            // the same name.
            return new ElementName("LovValue", elementLovValue, value, true, 255).ToString();
        }

        /// <summary>
        /// Generates a new LovValue object of the specified LOV & value/element.
        /// </summary>
        /// <remarks>
        /// Decides which type of LovValue has to be created, based on <see cref="IsSystemLov"/>.
        /// This method first retrieves the <see cref="Dalvovia.RalreRa.Configuration.LOVValue"/> object from the database.
        /// </remarks>
        /// <param name="lovDefinition">Definition of the LOV</param>
        /// <param name="value">Value of the LOV</param>
        /// <param name="isElement">Get the LOV by value or the element</param>
        /// <returns>A new instance of the LovValue created</returns>
        public static LovValue GenerateLovValue(LOVDefinition lovDefinition, string value, bool isElement)
        {
            // The value is read from the database before the type is picked, so an unknown value
            // fails here no matter which LovValue type would have been built.
            LOVValue lovValue = new LOVValueManagement().GetLOVValue(lovDefinition.Id, value, isElement);

            // Otherwise it wont save system lovs.
            if (IsSystemLov(lovDefinition))
                return new SystemLovValue(lovValue);
            else
                return new LovValue(lovValue);
        }

        /// <summary>
        /// Generates a new LovValue object of the specified LOV & value.
        /// </summary>
        /// <remarks>
        /// Decides which type of LovValue has to be created, based on <see cref="IsSystemLov"/>.
        /// This method first retrieves the <see cref="Dalvovia.RalreRa.Configuration.LOVValue"/> object from the database.
        /// </remarks>
        /// <param name="lovDefinition">Definition of the LOV</param>
        /// <param name="value">Value of the LOV</param>
        /// <returns>A new instance of the LovValue created</returns>
        public static LovValue GenerateLovValue(LOVDefinition lovDefinition, string value)
        {
            LOVValue lovValue = new LOVValueManagement().GetLOVValue(lovDefinition.Id, value);
            
            // This follows the same system-list check as the other overloads, so all three give
            // the same type for the same definition.
            if (IsSystemLov(lovDefinition))
                return new SystemLovValue(lovValue);
            else
                return new LovValue(lovValue);
        }

        /// <summary>
        /// Instantiates a new LovValue object, that does not yet exist in the database.
        /// </summary>
        /// <remarks>
        /// Decides which type of LovValue has to be created, based on <see cref="IsSystemLov"/>.
        /// </remarks>
        /// <param name="lovDefinition">LOVDefinition of the LOV to which the value must be added</param>
        /// <param name="element">Element of the LOV value</param>
        /// <param name="value">Value of the LOV value</param>
        /// <param name="description">Description of the LOV value</param>
        /// <returns>A new instance of a LovValue</returns>
        public static LovValue GenerateLovValue(LOVDefinition lovDefinition, string element, string value, string description)
        {
            // Otherwise it wont save system lovs.
            if (IsSystemLov(lovDefinition))
                return new SystemLovValue(lovDefinition.Id, element, value, description);
            else
                return new LovValue(lovDefinition.Id, element, value, description);
        }

        /// <summary>
        /// Determines whether the specified LOV definition is a system LOV.
        /// A system LOV has a custom LovValue object (e.g. <see cref="EventStatusLovValue"/>).
        /// </summary>
        /// <param name="lovDefinition">The LOV definition to check</param>
        /// <returns>True if the LOV definition is a system LOV, false otherwise.</returns>
        private static bool IsSystemLov(LOVDefinition lovDefinition)
        {
            // The match is on the exact element string and is case-sensitive. A system list stored
            // under any other spelling is built as a plain LovValue.
            switch (lovDefinition.Element)
            {
                // Only these nine lists get a SystemLovValue. Any list added to this set has to be
                // added here as well, or its values are built as plain LovValue objects.
                case "DSTATUS":
                case "DPUBSTATUS":
                case "DEVENTTYPE":
                case "DUSERGROUP":
                case "DTRANSJOBSTATUS":
                case "DBACKGROUNDTASKSTATUS":
                case "DLANGUAGE":
                case "DUSERROLE":
                case "DRESOLUTION":
                    return true;
                default:
                    return false;
            }
        }
    }
}
