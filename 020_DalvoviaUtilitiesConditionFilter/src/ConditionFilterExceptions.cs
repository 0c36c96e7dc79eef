using System;

using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// <para>The condition evaluation failed due to unknown reasons.</para>
    /// <para>Error number: 1020.</para>
    /// </summary>
    public class ConditionEvaluationErrorException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionEvaluationErrorException"/> class.
        /// </summary>
        public ConditionEvaluationErrorException() : base(ExceptionConstants.ResourceIds.ConditionEvaluationError)
        {
            // This is the fallback text. Description uses it when the lookup by error number
            // fails.
            BaseDescription = "Error during condition evaluation.";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionEvaluationErrorException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        public ConditionEvaluationErrorException(Exception innerException) : base(ExceptionConstants.ResourceIds.ConditionEvaluationError, innerException)
        {
            // Same fallback text as the parameterless constructor, so wrapped and unwrapped errors
            // read alike.
            BaseDescription = "Error during condition evaluation.";
        }
    }

    /// <summary>
    /// <para>The condition parsing failed due to unknown reasons.</para>
    /// <para>Error number: 1021.</para>
    /// </summary>
    public class ConditionParseErrorException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionParseErrorException"/> class.
        /// </summary>
        public ConditionParseErrorException() : base(ExceptionConstants.ResourceIds.ConditionParseError)
        {
            // This is the fallback text. Description uses it when the lookup by error number
            // fails.
            BaseDescription = "Error during condition parsing.";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionParseErrorException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        public ConditionParseErrorException(Exception innerException) : base(ExceptionConstants.ResourceIds.ConditionParseError, innerException)
        {
            // Same fallback text as the parameterless constructor, so wrapped and unwrapped errors
            // read alike.
            BaseDescription = "Error during condition parsing.";
        }
    }

    /// <summary>
    /// <para>The product defintion could not be parsed or was invalid.</para>
    /// <para>Error number: 1100.</para>
    /// <para>Example of exception text: The product definition is invalid: {reason}.</para>
    /// </summary>
    public class InvalidProductDefinitionException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidProductDefinitionException"/> class.
        /// </summary>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidProductDefinitionException(String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidProductDefinition)
        {
            // The {reason} placeholder is filled from the parameter set on the next line. The
            // placeholder name and the parameter key must match.
            BaseDescription = "The product definition is invalid: {reason}";
            // The key must match the {reason} placeholder. It is also written as a param element
            // in Xml.
            SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidProductDefinitionException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidProductDefinitionException(Exception innerException, String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidProductDefinition, innerException)
        {
            // Same text and parameter as the other constructor.
            BaseDescription = "The product definition is invalid: {reason}";
            SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// <para>The format customization schema could not be found or was invalid.</para>
    /// <para>Error number: 1200.</para>
    /// <para>Example of exception text: Error while reading schema: {reason}.</para>
    /// </summary>
    public class SchemaConfigurationErrorException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaConfigurationErrorException"/> class.
        /// </summary>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public SchemaConfigurationErrorException(String reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaConfigurationError)
        {
            // The {reason} placeholder is filled from the "reason" parameter.
            BaseDescription = "Error while reading schema: {reason}";
            SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaConfigurationErrorException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public SchemaConfigurationErrorException(Exception innerException, String reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaConfigurationError, innerException)
        {
            // Same text and parameter as the other constructor.
            BaseDescription = "Error while reading schema: {reason}";
            SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// <para>The format customization input document could not be validated against the format customization schema.</para>
    /// <para>Error number: 1201.</para>
    /// <para>Example of exception text: XML validation failed: {reason}.</para>
    /// </summary>
    public class SchemaValidationErrorException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaValidationErrorException"/> class.
        /// </summary>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public SchemaValidationErrorException(String reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationError)
        {
            // The {reason} placeholder is filled from the "reason" parameter.
            BaseDescription = "XML validation failed: {reason}";
            SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaValidationErrorException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public SchemaValidationErrorException(Exception innerException, String reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationError, innerException)
        {
            // Same text and parameter as the other constructor.
            BaseDescription = "XML validation failed: {reason}";
            SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// <para>The input parameters are invalid.</para>
    /// <para>Error number: 1300.</para>
    /// <para>Example of exception text: Invalid value for inputparameter "{parameter}": {reason}.</para>
    /// </summary>
    public class InvalidInputParametersException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidInputParametersException"/> class.
        /// </summary>
        /// <param name="parameterParameter">The text which should be inserted in the message for the {parameter} parameter.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidInputParametersException(String parameterParameter, String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidInputParameters)
        {
            // Both placeholders need a matching SetParameter key. The quotes around {parameter}
            // are part of the text.
            BaseDescription = "Invalid value for inputparameter \"{parameter}\": {reason}";
            // This names the argument that failed, such as "writer" or "xmlDocument" in
            // ConditionFilter.
            SetParameter("parameter", parameterParameter);
            SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidInputParametersException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="parameterParameter">The text which should be inserted in the message for the {parameter} parameter.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidInputParametersException(Exception innerException, String parameterParameter, String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidInputParameters, innerException)
        {
            // Same text and parameters as the other constructor.
            BaseDescription = "Invalid value for inputparameter \"{parameter}\": {reason}";
            SetParameter("parameter", parameterParameter);
            SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// <para>No product definition specified to evaluate conditions.</para>
    /// <para>Error number: 1301.</para>
    /// </summary>
    public class NoProductDefintionSpecifiedException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoProductDefintionSpecifiedException"/> class.
        /// </summary>
        public NoProductDefintionSpecifiedException() : base(ExceptionConstants.ResourceIds.NoProductDefintionSpecified)
        {
            // This has no placeholders, so no parameters are set.
            BaseDescription = "No product definition specified to evaluate conditions.";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoProductDefintionSpecifiedException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        public NoProductDefintionSpecifiedException(Exception innerException) : base(ExceptionConstants.ResourceIds.NoProductDefintionSpecified, innerException)
        {
            // Same text as the other constructor.
            BaseDescription = "No product definition specified to evaluate conditions.";
        }
    }

    /// <summary>
    /// <para>Condition name is invalid</para>
    /// <para>Error number: 1400.</para>
    /// <para>Example of exception text: Condition name "{conditionname}" is invalid. {reason}.</para>
    /// </summary>
    public class InvalidConditionNameException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidConditionNameException"/> class.
        /// </summary>
        /// <param name="conditionnameParameter">The text which should be inserted in the message for the {conditionname} parameter.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidConditionNameException(String conditionnameParameter, String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionName)
        {
            // Both placeholders, {conditionname} and {reason}, are filled from the keys set below.
            BaseDescription = "Condition name \"{conditionname}\" is invalid. {reason}";
            SetParameter("conditionname", conditionnameParameter);
            SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidConditionNameException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="conditionnameParameter">The text which should be inserted in the message for the {conditionname} parameter.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidConditionNameException(Exception innerException, String conditionnameParameter, String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionName, innerException)
        {
            // Same text and parameters as the other constructor.
            BaseDescription = "Condition name \"{conditionname}\" is invalid. {reason}";
            SetParameter("conditionname", conditionnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// <para>Condition value is invalid</para>
    /// <para>Error number: 1401.</para>
    /// <para>Example of exception text: Condition value "{conditionvalue}" is invalid. {reason}.</para>
    /// </summary>
    public class InvalidConditionValueException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidConditionValueException"/> class.
        /// </summary>
        /// <param name="conditionvalueParameter">The text which should be inserted in the message for the {conditionvalue} parameter.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidConditionValueException(String conditionvalueParameter, String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionValue)
        {
            // Both placeholders, {conditionvalue} and {reason}, are filled from the keys set
            // below.
            BaseDescription = "Condition value \"{conditionvalue}\" is invalid. {reason}";
            SetParameter("conditionvalue", conditionvalueParameter);
            SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidConditionValueException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="conditionvalueParameter">The text which should be inserted in the message for the {conditionvalue} parameter.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InvalidConditionValueException(Exception innerException, String conditionvalueParameter, String reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionValue, innerException)
        {
            // Same text and parameters as the other constructor.
            BaseDescription = "Condition value \"{conditionvalue}\" is invalid. {reason}";
            SetParameter("conditionvalue", conditionvalueParameter);
            SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// <para>Condition name should not contain quotes or other invalid characters</para>
    /// <para>Error number: 1402.</para>
    /// <para>Example of exception text: Condition name "{conditionname}" contains one of the following invalid characters: {invalidchars}.</para>
    /// </summary>
    public class ConditionNameContainsInvalidCharsException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionNameContainsInvalidCharsException"/> class.
        /// </summary>
        /// <param name="conditionnameParameter">The text which should be inserted in the message for the {conditionname} parameter.</param>
        /// <param name="invalidcharsParameter">The text which should be inserted in the message for the {invalidchars} parameter.</param>
        public ConditionNameContainsInvalidCharsException(String conditionnameParameter, String invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionNameContainsInvalidChars)
        {
            // The {invalidchars} placeholder receives the caller's text as given.
            BaseDescription = "Condition name \"{conditionname}\" contains one of the following invalid characters: {invalidchars}";
            SetParameter("conditionname", conditionnameParameter);
            SetParameter("invalidchars", invalidcharsParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionNameContainsInvalidCharsException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="conditionnameParameter">The text which should be inserted in the message for the {conditionname} parameter.</param>
        /// <param name="invalidcharsParameter">The text which should be inserted in the message for the {invalidchars} parameter.</param>
        public ConditionNameContainsInvalidCharsException(Exception innerException, String conditionnameParameter, String invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionNameContainsInvalidChars, innerException)
        {
            // Same text and parameters as the other constructor.
            BaseDescription = "Condition name \"{conditionname}\" contains one of the following invalid characters: {invalidchars}";
            SetParameter("conditionname", conditionnameParameter);
            SetParameter("invalidchars", invalidcharsParameter);
        }
    }

    /// <summary>
    /// <para>Condition value should not contain quotes or other invalid characters.</para>
    /// <para>Error number: 1403.</para>
    /// <para>Example of exception text: Condition value "{conditionvalue}" contains one of the following invalid characters: {invalidchars}.</para>
    /// </summary>
    public class ConditionValueContainsInvalidCharsException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionValueContainsInvalidCharsException"/> class.
        /// </summary>
        /// <param name="conditionvalueParameter">The text which should be inserted in the message for the {conditionvalue} parameter.</param>
        /// <param name="invalidcharsParameter">The text which should be inserted in the message for the {invalidchars} parameter.</param>
        public ConditionValueContainsInvalidCharsException(String conditionvalueParameter, String invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionValueContainsInvalidChars)
        {
            // The {invalidchars} placeholder receives the caller's text as given.
            BaseDescription = "Condition value \"{conditionvalue}\" contains one of the following invalid characters: {invalidchars}";
            SetParameter("conditionvalue", conditionvalueParameter);
            SetParameter("invalidchars", invalidcharsParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionValueContainsInvalidCharsException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="conditionvalueParameter">The text which should be inserted in the message for the {conditionvalue} parameter.</param>
        /// <param name="invalidcharsParameter">The text which should be inserted in the message for the {invalidchars} parameter.</param>
        public ConditionValueContainsInvalidCharsException(Exception innerException, String conditionvalueParameter, String invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionValueContainsInvalidChars, innerException)
        {
            // Same text and parameters as the other constructor.
            BaseDescription = "Condition value \"{conditionvalue}\" contains one of the following invalid characters: {invalidchars}";
            SetParameter("conditionvalue", conditionvalueParameter);
            SetParameter("invalidchars", invalidcharsParameter);
        }
    }

    /// <summary>
    /// <para>Initialization failure.</para>
    /// <para>Error number: 1800.</para>
    /// <para>Example of exception text: Initialization failed. {reason}.</para>
    /// </summary>
    public class InitializationFailureException : ConditionFilterException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InitializationFailureException"/> class.
        /// </summary>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InitializationFailureException(String reasonParameter) : base(ExceptionConstants.ResourceIds.InitializationFailure)
        {
            // The {reason} placeholder is filled from the "reason" parameter.
            BaseDescription = "Initialization failed. {reason}";
            SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitializationFailureException"/> class.
        /// </summary>
        /// <param name="innerException">The original exception to be wrapped.</param>
        /// <param name="reasonParameter">The text which should be inserted in the message for the {reason} parameter.</param>
        public InitializationFailureException(Exception innerException, String reasonParameter) : base(ExceptionConstants.ResourceIds.InitializationFailure, innerException)
        {
            // Same text and parameter as the other constructor.
            BaseDescription = "Initialization failed. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
}
