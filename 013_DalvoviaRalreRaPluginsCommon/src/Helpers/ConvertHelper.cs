/*
 * Converts between fixed string tokens and the SDK enums IshLevel, FieldOperator, IshValueType and
 * IshType, and converts an object to long. Each string mapper matches by exact, case-sensitive
 * comparison and throws InvalidOperationException for any other input, null included.
 * ToIshTypeString reverses ToIshType, but because "ISHNotFound" also maps to ISHNone, that token
 * comes back as "ISHNone".
 */
using System;
using System.Globalization;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Common.Helpers
{
    public static class ConvertHelper
    {
        /// <summary>
        /// A fixed format is used so that ToLong does not depend on the current thread culture.
        /// </summary>
        private static readonly NumberFormatInfo DefaultNumberFormatInfo = new NumberFormatInfo
        {
            NumberDecimalSeparator = ".",
            NumberGroupSeparator = string.Empty,
            NumberDecimalDigits = 0,
        };

        public static IshLevel ToIshLevel(string fieldLevel)
        {
            // A string switch compares exactly, so "Logical" or " logical" reaches the default
            // branch and throws.
            switch (fieldLevel)
            {
                case "logical":
                    return IshLevel.Logical;
                case "version":
                    return IshLevel.Version;
                // The token is "lng", not "language".
                case "lng":
                    return IshLevel.Language;
                case "annotation":
                    return IshLevel.Annotation;
                case "reply":
                    return IshLevel.Reply;
                case "project":
                    return IshLevel.Project;
                case "none":
                    return IshLevel.None;
                default:
                    throw new InvalidOperationException(string.Format("FieldLevel '{0}' is not supported", fieldLevel));
            }
        }

        public static FieldOperator ToFieldOperator(string fieldOperator)
        {
            switch (fieldOperator)
            {
                case "notempty":
                    return FieldOperator.IsNotEmpty;
                case "empty":
                    return FieldOperator.IsEmpty;
                default:
                    throw new InvalidOperationException(string.Format("FieldOperator '{0}' is not supported", fieldOperator));
            }
        }

        public static IshValueType ToIshValueType(string fieldValueType)
        {
            switch (fieldValueType)
            {
                case "element":
                    return IshValueType.element;
                case "value":
                    return IshValueType.value;
                case "id":
                    return IshValueType.id;
                default:
                    throw new InvalidOperationException(string.Format("FieldValueType '{0}' is not supported", fieldValueType));
            }
        }

        /// <summary>
        /// The accepted tokens are the enum member names, plus the alias "ISHNotFound".
        /// </summary>
        public static IshType ToIshType(string ishType)
        {
            switch (ishType)
            {
                // Both tokens map to ISHNone, so the mapping cannot be inverted for "ISHNotFound".
                case "ISHNone":
                case "ISHNotFound":
                    return IshType.ISHNone;
                case "ISHModule":
                    return IshType.ISHModule;
                case "ISHMasterDoc":
                    return IshType.ISHMasterDoc;
                case "ISHLibrary":
                    return IshType.ISHLibrary;
                case "ISHTemplate":
                    return IshType.ISHTemplate;
                case "ISHIllustration":
                    return IshType.ISHIllustration;
                case "ISHPublication":
                    return IshType.ISHPublication;
                case "ISHAnnotation":
                    return IshType.ISHAnnotation;
                case "ISHProject":
                    return IshType.ISHProject;
                case "ISHBaseline":
                    return IshType.ISHBaseline;
                default:
                    throw new InvalidOperationException(string.Format("IshType '{0}' is not supported.",
                        ishType));
            }
        }

        /// <summary>
        /// This extension method is the reverse of ToIshType. Any enum value not listed here, such
        /// as an integer cast to IshType, throws.
        /// </summary>
        public static string ToIshTypeString(this IshType ishType)
        {
            switch (ishType)
            {
                case IshType.ISHNone:
                    return "ISHNone";
                case IshType.ISHModule:
                    return "ISHModule";
                case IshType.ISHMasterDoc:
                    return "ISHMasterDoc";
                case IshType.ISHLibrary:
                    return "ISHLibrary";
                case IshType.ISHTemplate:
                    return "ISHTemplate";
                case IshType.ISHIllustration:
                    return "ISHIllustration";
                case IshType.ISHPublication:
                    return "ISHPublication";
                case IshType.ISHAnnotation:
                    return "ISHAnnotation";
                case IshType.ISHProject:
                    return "ISHProject";
                case IshType.ISHBaseline:
                    return "ISHBaseline";
                default:
                    throw new InvalidOperationException(string.Format("IshType '{0}' is not supported", ishType));
            }
        }

        /// <summary>
        /// Convert.ToInt64 returns 0 for null. A string such as "12.5" or "1,000" throws
        /// FormatException, while a boxed double is rounded rather than truncated.
        /// </summary>
        public static long ToLong(object value)
        {
            return Convert.ToInt64(value, DefaultNumberFormatInfo);
        }
    }
}
