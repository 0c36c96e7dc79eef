using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    /// <summary>
    /// This class requires the system to have repository context, logging context and authentication context
    /// </summary>
    public class ValidateHelper : IValidateHelper
    {
        /// <summary>
        /// Parsing the ish string by logic, clean as per mode and additional logic lik
        /// </summary>
        /// <exception cref="RequiredParameterNotFoundException">Thrown when the allowEmpty is False but the string is empty.</exception>
        /// <exception cref="ObjectTooLongException">Thrown when the maximum string value is exceeded. This test is also performed in the database layer</exception>
        /// <exception cref="InvalidParameterException">Thrown when the value is numeric. For example a fileName cannot be a number.</exception>
        /// <exception cref="InvalidCharactersException">Thrown when the someone try to insert '\''</exception>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="name">The string that needs to be normalized.</param>
        /// <param name="allowEmpty">A boolean indicating if empty strings is allowed.</param>
        /// <param name="stringConformMode">cleaning series, StringConformMode.Default will clean up basic string; StringConformMode.Title will clean up the MetaData.Title
        /// and StringConformMode.Version will clean up MetaData.Version </param>
        public static string ValidateName(string objectName, string name, bool allowEmpty, StringConformMode stringConformMode)
        {
            return ((IValidateHelper)new ValidateHelper()).ValidateName(objectName, name, allowEmpty, stringConformMode);
        }
        string IValidateHelper.ValidateName(string objectName, string name, bool allowEmpty, StringConformMode stringConformMode)
        {
            string standard = StringParser.ParseString(objectName, name, allowEmpty, true);
            // With StringConformMode.None only trimming and the empty check apply.
            if (stringConformMode != StringConformMode.None)
            {
                // Conform runs even on an allowed empty string, so every selected mode's check
                // sees "".
                standard = StringStandard.Conform(objectName, standard, stringConformMode);
            }
            return standard;
        }
    }
}
