/*
 * Translates a numeric error code into the description text held by
 * ConditionFilterExceptionResources. For any code it does not recognise, it returns the
 * description the caller passed in, so callers supply their own default.
 */
namespace Dalvovia.Utilities.ConditionFilter.ExceptionResources {
    internal static class ConditionFilterErrorCodes {
        #region GetDescription
        /// <summary>
        /// Returns the resource text for one of eighteen known codes. For example,
        /// GetDescription(-1504, "fallback") yields the missing-open-bracket text, while
        /// GetDescription(-1999, "fallback") yields "fallback".
        /// </summary>
        internal static string GetDescription(long errorNumber, string baseDescription) {
            // All codes are negative and grouped in bands of hundreds: -1020 and -1021 for
            // evaluation and parsing, -1100 for product definition, -1200s for schema, -1300s for
            // input parameters, -1400s for condition name and value checks, -1500s for parse
            // tokens, and -1800 for initialisation. A new code needs its own case here, or it
            // silently gets the base description.
            switch (errorNumber) {
                case -1020:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_ConditionEvaluationError_Text;
                case -1021:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_ConditionParseError_Text;
                case -1100:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_InvalidProductDefinition_Text;
                case -1200:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_SchemaConfigurationError_Text;
                case -1201:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_SchemaValidationError_Text;
                case -1300:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_InvalidInputParameters_Text;
                case -1301:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_NoProductDefintionSpecified_Text;
                case -1400:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_InvalidConditionName_Text;
                case -1401:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_InvalidConditionValue_Text;
                case -1402:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_ConditionNameContainsInvalidChars_Text;
                case -1403:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_ConditionValueContainsInvalidChars_Text;
                // There is no case for -1500, so that number falls through to the base description
                // like any unknown code.
                case -1501:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_UnexpectedToken_Text;
                case -1502:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_MissingConditionName_Text;
                case -1503:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_MissingConditionValue_Text;
                case -1504:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_MissingOpenBracket_Text;
                case -1505:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_MissingCloseBracket_Text;
                case -1506:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_MissingOperator_Text;
                case -1800:
                    return ConditionFilterExceptionResources.ConditionFilterExceptionResources_InitializationFailure_Text;
            }
            // Reached only for unmatched codes; baseDescription is returned unchanged, even when
            // it is null.
            return baseDescription;
        }
        #endregion
    }
}
