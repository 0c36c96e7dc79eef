using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    /// <summary>
    /// This class requires the system to have repository context, logging context and authentication context
    /// </summary>
    public class StringStandard : IStringStandard
    {
        #region static methods
        /// <summary>
        /// One logger is shared by all instances and is used only to warn about list items that are
        /// skipped.
        /// </summary>
        static readonly ILogService _logService = LogService.Create(null);

        /// <summary>
        /// Standardize a list of strings into an ISH logicalId, which is made by making the string lower case and prefixing a 'v' if the first letter is numeric.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringList">The list of strings that needs to be standardized.</param>
        /// <param name="checkMaxLength">A boolean indicating if the count of the ISH standard string should not exceed the maximum logicalId length of 100.</param>
        /// <param name="allowReusableObject">Set to true if reusable object logicalIds (IS_REUSED_OBJECT_)  are allowed.</param>
        /// <returns> A list of strings that are standardized as an ISH logicalId.</returns>
        public static UniqueStringList ConformContentObjectId(string objectName, UniqueStringList stringList, bool checkMaxLength, bool allowReusableObject)
        {
            // Invalid items are logged and dropped, not thrown, so the returned list can be
            // shorter than the input.
            return ((IStringStandard)new StringStandard()).ConformContentObjectId(objectName, stringList, checkMaxLength, allowReusableObject);
        }
        UniqueStringList IStringStandard.ConformContentObjectId(string objectName, UniqueStringList stringList, bool checkMaxLength, bool allowReusableObject)
        {
            return ConformLogicalId(objectName, stringList, checkMaxLength, allowReusableObject);
        }
        /// <summary>
        /// Standardize a string into an ISH logicalId, which is made by making the string lower case and prefixing a 'v' if the first letter is numeric.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string that needs to be standardized.</param>
        /// <param name="checkMaxLength">A boolean indicating if the count of the ISH standard string should not exceed the maximum logicalId length of 100.</param>
        /// <param name="allowReusableObject">Set to true if reusable object logicalIds (IS_REUSED_OBJECT_)  are allowed.</param>
        /// <param name="allowEmpty">A boolean indicating if empty string is allowed.</param>
        /// <returns> A string that is standardized as an ISH logicalId.</returns>
        public static string ConformContentObjectId(string objectName, string stringValue, bool checkMaxLength, bool allowReusableObject, bool allowEmpty)
        {
            return ConformLogicalId(objectName, stringValue, checkMaxLength, allowReusableObject, allowEmpty);
        }

        /// <summary>
        /// Standardize a list of strings into an ISH PublicationOutputId, which is made by making the string standardized as an ISH logicalId and also replace illegal characters with an dash ('-').
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringList">The list of strings that needs to be standardized.</param>
        /// <param name="checkMaxLength">A boolean indicating if the count of the ISH standard string should not exceed the maximum PublicationOutputId length of 100.</param>
        /// <returns> A list of strings that are standardized as an ISH PublicationOutputId.</returns>
        public static UniqueStringList ConformPublicationOutputId(string objectName, UniqueStringList stringList,
            bool checkMaxLength)
        {
            return ConformLogicalId(objectName, stringList, checkMaxLength, /*allowReusableObject*/false);
        }
        /// <summary>
        /// Standardize a string into an ISH PublicationOutputId, which is made by making the string standardized as an ISH logicalId and also replace illegal characters with an dash ('-').
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string that needs to be standardized.</param>
        /// <param name="checkMaxLength">A boolean indicating if the count of the ISH standard string should not exceed the maximum PublicationOutputId length of 100.</param>
        /// <param name="allowEmpty">A boolean indicating if empty string is allowed.</param>
        /// <returns> A string that is standardized as an ISH logicalId.</returns>
        public static string ConformPublicationOutputId(string objectName, string stringValue, bool checkMaxLength, bool allowEmpty)
        {
            return ConformLogicalId(objectName, stringValue, checkMaxLength, /*allowReusableObject*/false, allowEmpty);
        }

        /// <summary>
        /// Standardize the given string into an ISH element name.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string that needs to be standardized as an ElementName.</param>
        /// <param name="allowEmpty">A boolean indicating if empty string is allowed.</param>
        /// <returns> A string that is standardized as an ISH element name, which is made by making the string lower case and prefixing a 'v' if the first letter is numeric.</returns>
        /// <remarks>The string length to be checked will be the period seperated maximum value.</remarks>
        public static string ConformElementName(string objectName, string stringValue, bool allowEmpty)
        {
            return ((IStringStandard)new StringStandard()).ConformElementName(objectName, stringValue, allowEmpty);
        }
        string IStringStandard.ConformElementName(string objectName, string stringValue, bool allowEmpty)
        {
            string standard = StringParser.ParseString(objectName, stringValue, allowEmpty, true);
            // An allowed empty value skips element-name conforming and is returned as it is.
            if (!string.IsNullOrEmpty(standard))
            {
                // Element names are capped at 255 characters, whereas logical ids use 100.
                return ConformElementName(objectName, standard, 255);
            }
            else
            {
                return standard;
            }
        }

        /// <summary>
        /// Standardize a list of strings into an ISH element name, which is made by making the string lower case and prefixing a 'v' if the first letter is numeric.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringList">The list of strings that needs to be standardized as an ElementName.</param>
        /// <returns> A list of strings that are standardized as an ISH element name.</returns>
        public static UniqueStringList ConformElementName(string objectName, UniqueStringList stringList)
        {
            return ((IStringStandard)new StringStandard()).ConformElementName(objectName, stringList);
        }
        string IStringStandard.ConformLogicalId(string objectName, string stringValue, bool checkMaxLength, bool allowReusableObject, bool allowEmpty)
        {
            string logicalId = StringParser.ParseString(objectName, stringValue, allowEmpty, true);
            if (string.IsNullOrEmpty(logicalId))
            {
                return logicalId;
            }

            // The prefix test is case sensitive and runs on the trimmed value, so a lower-case
            // prefix is treated as an ordinary logical id.
            if (logicalId.StartsWith("IS_REUSED_OBJECT_"))
            {
                if (!allowReusableObject)
                {
                    // The reusable prefix is rejected outright when not allowed, not treated as a
                    // plain id.
                    throw new InvalidLogicalIdException();
                }
                return ConformReusableObjectId(objectName, logicalId);
            }
            else
            {
                // A maxLength of 0 turns off the length check in ConformElementName.
                int maxLength = 0;
                if (checkMaxLength) maxLength = 100;
                return ConformElementName(objectName, logicalId, maxLength);
            }
        }
        UniqueStringList IStringStandard.ConformElementName(string objectName, UniqueStringList stringList)
        {
            var retval = new UniqueStringList();
            foreach (string stringValue in stringList)
            {
                try
                {
                    // Empty items throw RequiredParameterNotFoundException; they are logged and
                    // skipped. Other exceptions still propagate.
                    retval.Add(ConformElementName(objectName, stringValue, false));
                }
                catch (RequiredParameterNotFoundException requiredEx)
                {
                    _logService.Warn("Element name '" + stringValue + "' is invalid: " + requiredEx.ResolveVariables());
                }
            }
            return retval;
        }
        /// <summary>
        /// Clean up the passed parameter label, so it can be saved as an LOV value reference to a LOV reference in a CWL field. The LOV parameter is used to apply LOV specific rules during clean up. Such as DSTATUS can have a max length of 255.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="lovId">The LOV id of the field for which to conform the insteadOfValue.</param>
        /// <param name="label">The string that should be conformed as a LovValue.</param>
        /// <param name="allowEmpty">Set to true if an empty label is allowed.</param>
        /// <returns>A label conformed as an LovValue.</returns>
        public static string ConformLovValueLabel(string objectName, string lovId, string label, bool allowEmpty)
        {
            return ((IStringStandard)new StringStandard()).ConformLovValueLabel(objectName, lovId, label, allowEmpty);
        }
        string IStringStandard.ConformLovValueLabel(string objectName, string lovId, string label, bool allowEmpty)
        {
            string standard = StringParser.ParseString(objectName, label, allowEmpty, true);
            StringConformMode stringConformMode;
            // Only DLANGUAGE and DRESOLUTION labels add the file-name and non-numeric rules; every
            // other list gets just the single-value, 255-length and XML checks.
            if (lovId == "DLANGUAGE" || lovId == "DRESOLUTION")
            {
                stringConformMode = StringConformMode.FileName |
                                         StringConformMode.SingleValue |
                                         StringConformMode.LovValue |
                                         StringConformMode.NonNumerical |
                                         StringConformMode.XmlText;
            }
            else
            {
                stringConformMode = StringConformMode.SingleValue |
                                         StringConformMode.LovValue |
                                         StringConformMode.XmlText;
            }
            return Conform(objectName, standard, stringConformMode);
        }
        /// <summary>
        /// Clean up the passed parameter status label, so it can be saved as an DSTATUS value. The function takes care of the the lov specific rules during clean up.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="label">The string that should be conformed as a DSTATUS LovValue.</param>
        /// <returns>A label conformed as an LovValue.</returns>
        public string ConformStatusLabel(string objectName, string label)
        {
            return ConformLovValueLabel(objectName, "DSTATUS", label, false);
        }

        /// <summary>
        /// Cleans up a string. The commonly expected ish string pass any of the given tests.
        /// </summary>
        /// <exception cref="ObjectTooLongException">Thrown when the maximum string value is exceeded. This test is also performed in the database layer</exception>
        /// <exception cref="InvalidParameterException">Thrown when the value is numeric. For example a fileName cannot be a number.</exception>
        /// <exception cref="InvalidCharactersException">Thrown when the someone try to insert '\''</exception>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="ishFields">The list of strings that needs to be normalized.</param>
        /// <param name="fieldElement">element of the field to be clean up</param>
        /// <param name="ishLevel">Which Ish level to look for the fieldElement.</param>
        /// <param name="stringConformMode">cleaning series, if StringConformMode.CleanUpGeneric will clean up basic string; if StringConformMode.CleanUpTitle will clean up the MetaData.Title
        /// if StringConformMode.CleanUpVersion will clean up MetaData.Version </param>
        public static string Conform(string objectName, IshFields ishFields, string fieldElement, ISHLevel ishLevel, StringConformMode stringConformMode)
        {
            // Writes the conformed value back into the field, so the caller's IshFields is
            // changed. A missing field returns an empty string without error.
            if (ishFields.TryGetValue(fieldElement, ishLevel, out IshField ishField))
            {
                string value = StringStandard.Conform(objectName, ishField.Value, stringConformMode);
                ishField.Value = value;
                return value;
            }

            return string.Empty;
        }
        /// <summary>
        /// Clean up the passed parameter, so it can be saved as an basic String. The function checks the the passed cleaning enum and call the accompany function.
        /// </summary>
        /// <exception cref="ObjectTooLongException">Thrown when the maximum string value is exceeded. This test is also performed in the database layer</exception>
        /// <exception cref="InvalidParameterException">Thrown when the value is numeric. For example a fileName cannot be a number.</exception>
        /// <exception cref="InvalidCharactersException">Thrown when the someone try to insert '\''</exception>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string that needs to be normalized.</param>
        /// <param name="stringConformMode">cleaning series, if StringConformMode.CleanUpGeneric will clean up basic string; if StringConformMode.CleanUpTitle will clean up the MetaData.Title
        /// if StringConformMode.CleanUpVersion will clean up MetaData.Version </param>
        public static string Conform(string objectName, string stringValue, StringConformMode stringConformMode)
        {
            //Default generic stringstandard
            List<string> lstInvalidTokens = new List<string>();
            // Length limits are checked before any character checks, so an over-long value reports
            // its length and not its characters.
            if ((stringConformMode & StringConformMode.LovValue) == StringConformMode.LovValue)
            {
                if (stringValue.Length > 255)
                {
                    throw new ObjectTooLongException(objectName, stringValue, 255.ToString());
                }
            }

            if ((stringConformMode & StringConformMode.NonNumerical) == StringConformMode.NonNumerical)
            {
                if (IshConverter.IsNumeric(stringValue))
                {
                    throw new InvalidParameterException(objectName, stringValue, "The parameter '" + objectName + "' must contain at least one non-numeric character.");
                }
            }

            if ((stringConformMode & StringConformMode.SingleValue) == StringConformMode.SingleValue)
            {
                // The separator here comes from the repository context's format settings, not from
                // Authorization.Current as the parser uses.
                lstInvalidTokens.Add(CallContext.RepositoryContext.FormatSettings.MultiValueSeparator);
                // ", " is always forbidden for single values, added only once when it is already
                // the separator.
                if (!lstInvalidTokens.Contains(", "))
                {
                    lstInvalidTokens.Add(", ");
                }
            }

            if ((stringConformMode & StringConformMode.FileName) == StringConformMode.FileName)
            {
                // The file-name rule caps the value at 100 characters, which is tighter than the
                // LovValue cap of 255.
                if (stringValue.Length > 100)
                {
                    throw new ObjectTooLongException(objectName, stringValue, 100.ToString());
                }
                foreach (char InvalidFileNameChar in Path.GetInvalidFileNameChars())
                {
                    lstInvalidTokens.Add(InvalidFileNameChar.ToString());
                }
            }

            if ((stringConformMode & StringConformMode.XmlText) == StringConformMode.XmlText)
            {
                try
                {
                    // The value is written into a throwaway XML element only to prove it can be
                    // serialized; any writer error is reported as an invalid parameter.
                    using (var ishXmlWriter = new IshXmlWriter(false))
                    {
                        ishXmlWriter.WriteStartElement("xml");
                        ishXmlWriter.WriteStartElement("text");
                        ishXmlWriter.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
                        ishXmlWriter.WriteString(stringValue);
                        ishXmlWriter.WriteEndElement();
                        ishXmlWriter.WriteEndElement();
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidParameterException(ex, objectName, stringValue, string.Format("The parameter '{0}' cannot be returned inside a xml", objectName));
                }
            }

            // The value is never modified; it is returned unchanged or an exception is thrown.
            return Conform(objectName, stringValue, lstInvalidTokens);
        }
        /// <summary>
        /// Clean up the passed parameter to remove any invalid tokens.
        /// </summary>
        /// <exception cref="InvalidCharactersException">Thrown when the someone try to insert '\''</exception>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string which needs to be cleaned up</param>
        /// <param name="invalidTokens">List of chars that are not permitted.</param>        
        public static string Conform(string objectName, string stringValue, List<string> invalidTokens)
        {
            return Conform(objectName, stringValue, invalidTokens.ToArray());
        }
        /// <summary>
        /// Clean up the passed parameter to remove any invalid tokens.
        /// </summary>
        /// <exception cref="InvalidCharactersException">Thrown when the someone try to insert '\''</exception>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string which needs to be cleaned up</param>
        /// <param name="invalidTokens">List of chars that are not permitted.</param>
        public static string Conform(string objectName, string stringValue, string[] invalidTokens)
        {
            // All offending tokens are collected so the exception lists each of them, concatenated
            // with no separator.
            List<string> tokensUsed = new List<string>();
            foreach (string invalidToken in invalidTokens)
            {
                if (stringValue.Contains(invalidToken))
                {
                    tokensUsed.Add(invalidToken);
                }
            }
            if (tokensUsed.Count > 0)
            {
                throw new InvalidCharactersException(objectName, stringValue, string.Join("", tokensUsed));
            }
            return stringValue;
        }
        #endregion static methods

        #region helper methods
        private static UniqueStringList ConformLogicalId(string objectName, UniqueStringList stringList, bool checkMaxLength, bool allowReusableObject)
        {
            var retval = new UniqueStringList();
            foreach (string stringValue in stringList)
            {
                try
                {
                    // Null and empty items are skipped silently, before any conforming.
                    if (!string.IsNullOrEmpty(stringValue))
                    {
                        retval.Add(ConformLogicalId(objectName, stringValue, checkMaxLength, allowReusableObject, false));
                    }
                }
                catch (DalvoviaException ex)
                {
                    _logService.Warn("LogicalId '" + stringValue + "' is invalid: " + ex.ResolveVariables());
                }
            }
            return retval;
        }
        static string ConformLogicalId(string objectName, string stringValue, bool checkMaxLength, bool allowReusableObject, bool allowEmpty)
        {
            return ((IStringStandard)new StringStandard()).ConformLogicalId(objectName, stringValue, checkMaxLength, allowReusableObject, allowEmpty);
        }
        /// <summary>
        /// Standardize the given string into an ISH element name.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string that needs to be standardized as an ISH element name.</param>
        /// <param name="maximumLength">The max length of the element name to be reported back, valid input is greater than zero and this will activate a LogicalIdLengthException report. For example 50 for ElementName and 100 for logicalId</param>
        /// <returns> A list of strings that are standardized as an ISH element name.</returns>
        private static string ConformElementName(string objectName, string stringValue, int maximumLength)
        {
            // For example, a 101-character id with maximumLength 100 throws, while a maximumLength
            // of 0 skips the check.
            if (maximumLength > 0 && stringValue.Length > maximumLength)
            {
                throw new LogicalIdTooLongException(stringValue, maximumLength.ToString());
            }
            // ElementName does the actual normalizing; the length check above applies to the input
            // before normalizing.
            return new ElementName(objectName, stringValue).ToString();
        }
        /// <summary>
        /// Standardize a List of strings into an ISH reusableObjectId that starts with IS_REUSED_OBJECT_, resulting in the count not exceeding the maximum ReusableObjectId length.
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is conformed to give better exception information.</param>
        /// <param name="stringValue">The string that needs to be standardized.</param>
        /// <returns> A list of strings that are standardized as an ISH reusableObjectId.</returns>
        private static string ConformReusableObjectId(string objectName, string stringValue)
        {
            // Reusable ids are limited to 255 characters whether or not checkMaxLength was
            // requested.
            if (stringValue.Length > 255)
            {
                throw new LogicalIdTooLongException(stringValue, 255.ToString());
            }
            if (!stringValue.StartsWith("IS_REUSED_OBJECT_"))
            {
                throw new InvalidParameterException(objectName, stringValue, "The parameter '" + objectName + "' should start with 'IS_REUSED_OBJECT_'");
            }
            // Everything after the prefix must be numeric, so "IS_REUSED_OBJECT_12" passes and
            // "IS_REUSED_OBJECT_" alone is handed to IsNumeric as an empty string.
            if (!IshConverter.IsNumeric(stringValue.Replace("IS_REUSED_OBJECT_", string.Empty)))
            {
                throw new InvalidParameterException(objectName, stringValue, "The parameter '" + objectName + "' must have the following format: IS_REUSED_OBJECT_ +  sequence");
            }
            return stringValue;
        }
        #endregion
    }
}
