/*
 * Defines the exceptions raised for condition handling: unsupported object types, evaluation and
 * parse failures, invalid product definitions, schema reading and XML validation failures, bad
 * input parameters, invalid condition names and values, and token-level parser errors. Each class
 * derives from DalvoviaException and has two constructors, one plain and one taking an inner
 * exception first, and both pass the same ExceptionConstants.ResourceIds entry to the base. Each
 * constructor then sets BaseDescription to an English template with braced placeholders and calls
 * SetParameter once per placeholder, using the placeholder's name as the key and the caller's
 * string as the value. Classes whose template has no placeholder set only the template.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// cond - The object type <objecttype> is not supported
    /// </summary>
    [Serializable]
    public class NotSupportedObjectTypeException : DalvoviaException
    {
        /// <summary>
        /// Passes only the resource id to the base, so no inner exception is attached; the single
        /// argument is bound under the key objecttype, the same name that appears braced and quoted
        /// in the template.
        /// </summary>
        public NotSupportedObjectTypeException(string objecttypeParameter) : base(ExceptionConstants.ResourceIds.NotSupportedObjectType)
        {
            // The key passed to SetParameter below is the braced name without its braces; a change
            // to the placeholder name has to be made in both places, and in the other constructor
            // as well.
            this.BaseDescription = "Object type \"{objecttype}\" is not supported.";
            this.SetParameter("objecttype", objecttypeParameter);
        }

        /// <summary>
        /// Differs from the one-argument constructor only in handing innerException to the base
        /// along with the resource id; in every inner-exception overload in this file the inner
        /// exception is the first parameter.
        /// </summary>
        public NotSupportedObjectTypeException(Exception innerException, string objecttypeParameter) : base(ExceptionConstants.ResourceIds.NotSupportedObjectType, innerException)
        {
            // The template text is repeated here rather than shared with the other constructor, so
            // a wording change has to be made in both constructors to keep them identical.
            this.BaseDescription = "Object type \"{objecttype}\" is not supported.";
            this.SetParameter("objecttype", objecttypeParameter);
        }
    }

    /// <summary>
    /// cond - Error during condition evaluation
    /// </summary>
    [Serializable]
    public class ConditionEvaluationErrorException : DalvoviaException
    {
        /// <summary>
        /// Takes no arguments because the template has no placeholder; only the resource id and the
        /// fixed text are set, and no SetParameter call follows.
        /// </summary>
        public ConditionEvaluationErrorException() : base(ExceptionConstants.ResourceIds.ConditionEvaluationError)
        {
            this.BaseDescription = "Error during condition evaluation.";
        }

        /// <summary>
        /// Wraps an underlying exception; since the template has no placeholder, that inner
        /// exception is the only detail this type carries beyond its resource id.
        /// </summary>
        public ConditionEvaluationErrorException(Exception innerException) : base(ExceptionConstants.ResourceIds.ConditionEvaluationError, innerException)
        {
            this.BaseDescription = "Error during condition evaluation.";
        }
    }

    /// <summary>
    /// cond - Error during condition parsing
    /// </summary>
    [Serializable]
    public class ConditionParseErrorException : DalvoviaException
    {
        /// <summary>
        /// Parameterless like the evaluation error; the token-level classes further down carry
        /// token, position and condition text, while this general parse error carries none.
        /// </summary>
        public ConditionParseErrorException() : base(ExceptionConstants.ResourceIds.ConditionParseError)
        {
            this.BaseDescription = "Error during condition parsing.";
        }

        /// <summary>
        /// The fixed template is set in the constructor body, after the base constructor has
        /// received the resource id and inner exception.
        /// </summary>
        public ConditionParseErrorException(Exception innerException) : base(ExceptionConstants.ResourceIds.ConditionParseError, innerException)
        {
            this.BaseDescription = "Error during condition parsing.";
        }
    }

    /// <summary>
    /// cond - The product definition is invalid: <reason>
    /// </summary>
    [Serializable]
    public class InvalidProductDefinitionException : DalvoviaException
    {
        /// <summary>
        /// The reason string is bound under the key reason, which sits after the colon in the
        /// template; it is stored as given, with no check here for null or length.
        /// </summary>
        public InvalidProductDefinitionException(string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidProductDefinition)
        {
            this.BaseDescription = "The product definition is invalid: {reason}";
            this.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Inner-exception form; binds the same reason key as the plain constructor, so both
        /// produce the same parameter set.
        /// </summary>
        public InvalidProductDefinitionException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidProductDefinition, innerException)
        {
            this.BaseDescription = "The product definition is invalid: {reason}";
            this.SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// cond - Error while reading schema: <reason>
    /// </summary>
    [Serializable]
    public class SchemaConfigurationErrorException : DalvoviaException
    {
        /// <summary>
        /// Uses the same reason key as InvalidProductDefinitionException and differs from it only
        /// in the resource id and the template wording about reading a schema.
        /// </summary>
        public SchemaConfigurationErrorException(string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaConfigurationError)
        {
            this.BaseDescription = "Error while reading schema: {reason}";
            this.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Inner-exception form of the schema reading error; the key and template match the plain
        /// constructor.
        /// </summary>
        public SchemaConfigurationErrorException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaConfigurationError, innerException)
        {
            this.BaseDescription = "Error while reading schema: {reason}";
            this.SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// cond - XML validation failed: <reason>
    /// </summary>
    [Serializable]
    public class SchemaValidationErrorException : DalvoviaException
    {
        /// <summary>
        /// Same one-reason shape as the schema configuration error, with its own resource id,
        /// SchemaValidationError, and a template about XML validation.
        /// </summary>
        public SchemaValidationErrorException(string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationError)
        {
            this.BaseDescription = "XML validation failed: {reason}";
            this.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Inner-exception form; binds reason exactly as the plain constructor does.
        /// </summary>
        public SchemaValidationErrorException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationError, innerException)
        {
            this.BaseDescription = "XML validation failed: {reason}";
            this.SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// cond - Invalid value for inputparameter "<parameter>": <reason>
    /// </summary>
    [Serializable]
    public class InvalidInputParametersException : DalvoviaException
    {
        /// <summary>
        /// Takes the parameter name first and the reason second; each value is bound to the key
        /// written below and nothing checks it, so swapping the arguments at a call site would
        /// store the reason under the parameter key.
        /// </summary>
        public InvalidInputParametersException(string parameterParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidInputParameters)
        {
            // Only parameter is quoted in the template; reason follows the colon unquoted, and
            // both keys are set below in the same order as the constructor's arguments.
            this.BaseDescription = "Invalid value for inputparameter \"{parameter}\": {reason}";
            this.SetParameter("parameter", parameterParameter);
            this.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Inner-exception form; the two string arguments keep the same order as the plain
        /// constructor, after innerException.
        /// </summary>
        public InvalidInputParametersException(Exception innerException, string parameterParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidInputParameters, innerException)
        {
            this.BaseDescription = "Invalid value for inputparameter \"{parameter}\": {reason}";
            this.SetParameter("parameter", parameterParameter);
            this.SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// cond - No product definition specified to evaluate conditions.
    /// </summary>
    [Serializable]
    public class NoProductDefintionSpecifiedException : DalvoviaException
    {
        /// <summary>
        /// No parameters: the template only states that no product definition was given, so there
        /// is nothing to bind.
        /// </summary>
        public NoProductDefintionSpecifiedException() : base(ExceptionConstants.ResourceIds.NoProductDefintionSpecified)
        {
            this.BaseDescription = "No product definition specified to evaluate conditions.";
        }

        /// <summary>
        /// Inner-exception form; like the plain constructor it sets only the fixed template.
        /// </summary>
        public NoProductDefintionSpecifiedException(Exception innerException) : base(ExceptionConstants.ResourceIds.NoProductDefintionSpecified, innerException)
        {
            this.BaseDescription = "No product definition specified to evaluate conditions.";
        }
    }

    /// <summary>
    /// cond - Condition name "<conditionname>" is invalid. <reason>
    /// </summary>
    [Serializable]
    public class InvalidConditionNameException : DalvoviaException
    {
        /// <summary>
        /// Name and reason are kept under two separate keys; the template places reason after the
        /// quoted name as a sentence of its own.
        /// </summary>
        public InvalidConditionNameException(string conditionnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionName)
        {
            this.BaseDescription = "Condition name \"{conditionname}\" is invalid. {reason}";
            this.SetParameter("conditionname", conditionnameParameter);
            this.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Inner-exception form; binds conditionname and reason in the same order as the plain
        /// constructor.
        /// </summary>
        public InvalidConditionNameException(Exception innerException, string conditionnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionName, innerException)
        {
            this.BaseDescription = "Condition name \"{conditionname}\" is invalid. {reason}";
            this.SetParameter("conditionname", conditionnameParameter);
            this.SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// cond - Condition value "<conditionvalue>" is invalid. <reason>
    /// </summary>
    [Serializable]
    public class InvalidConditionValueException : DalvoviaException
    {
        /// <summary>
        /// Counterpart of InvalidConditionNameException for values, using the key conditionvalue in
        /// place of conditionname and its own resource id.
        /// </summary>
        public InvalidConditionValueException(string conditionvalueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionValue)
        {
            this.BaseDescription = "Condition value \"{conditionvalue}\" is invalid. {reason}";
            this.SetParameter("conditionvalue", conditionvalueParameter);
            this.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Inner-exception form; key names and order match the plain constructor.
        /// </summary>
        public InvalidConditionValueException(Exception innerException, string conditionvalueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionValue, innerException)
        {
            this.BaseDescription = "Condition value \"{conditionvalue}\" is invalid. {reason}";
            this.SetParameter("conditionvalue", conditionvalueParameter);
            this.SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// cond - Condition name "<conditionname>" contains one of the following invalid characters: <invalidchars>
    /// </summary>
    [Serializable]
    public class ConditionNameContainsInvalidCharsException : DalvoviaException
    {
        /// <summary>
        /// invalidchars is a single string, so a caller holding several characters joins them into
        /// one string before constructing; it is bound as passed and placed after the colon in the
        /// template.
        /// </summary>
        public ConditionNameContainsInvalidCharsException(string conditionnameParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionNameContainsInvalidChars)
        {
            this.BaseDescription = "Condition name \"{conditionname}\" contains one of the following invalid characters: {invalidchars}";
            this.SetParameter("conditionname", conditionnameParameter);
            this.SetParameter("invalidchars", invalidcharsParameter);
        }

        /// <summary>
        /// Inner-exception form; the condition name and the invalid characters keep the same order
        /// after innerException.
        /// </summary>
        public ConditionNameContainsInvalidCharsException(Exception innerException, string conditionnameParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionNameContainsInvalidChars, innerException)
        {
            this.BaseDescription = "Condition name \"{conditionname}\" contains one of the following invalid characters: {invalidchars}";
            this.SetParameter("conditionname", conditionnameParameter);
            this.SetParameter("invalidchars", invalidcharsParameter);
        }
    }

    /// <summary>
    /// cond - Condition value "<conditionvalue>" contains one of the following invalid characters: <invalidchars>
    /// </summary>
    [Serializable]
    public class ConditionValueContainsInvalidCharsException : DalvoviaException
    {
        /// <summary>
        /// Counterpart for condition values: same invalidchars key, with conditionvalue in place of
        /// conditionname and a separate resource id.
        /// </summary>
        public ConditionValueContainsInvalidCharsException(string conditionvalueParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionValueContainsInvalidChars)
        {
            this.BaseDescription = "Condition value \"{conditionvalue}\" contains one of the following invalid characters: {invalidchars}";
            this.SetParameter("conditionvalue", conditionvalueParameter);
            this.SetParameter("invalidchars", invalidcharsParameter);
        }

        /// <summary>
        /// Inner-exception form; binds the same two keys as the plain constructor.
        /// </summary>
        public ConditionValueContainsInvalidCharsException(Exception innerException, string conditionvalueParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionValueContainsInvalidChars, innerException)
        {
            this.BaseDescription = "Condition value \"{conditionvalue}\" contains one of the following invalid characters: {invalidchars}";
            this.SetParameter("conditionvalue", conditionvalueParameter);
            this.SetParameter("invalidchars", invalidcharsParameter);
        }
    }

    /// <summary>
    /// cond - Found unexpected token "<token>", expected "<expected>" at position <position> in condition "<conditionparselocation>".
    /// </summary>
    [Serializable]
    public class UnexpectedTokenException : DalvoviaException
    {
        /// <summary>
        /// All four details arrive as strings, position included, so a caller with an integer index
        /// such as 12 passes "12"; this constructor converts nothing and binds each string under
        /// its own key.
        /// </summary>
        public UnexpectedTokenException(string tokenParameter, string expectedParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.UnexpectedToken)
        {
            // The template holds four placeholders, token, expected, position and
            // conditionparselocation, and each gets one SetParameter call below, in the order they
            // appear in the text.
            this.BaseDescription = "Found unexpected token \"{token}\", expected \"{expected}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("expected", expectedParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Inner-exception form; the four strings follow innerException in the same order as the
        /// plain constructor.
        /// </summary>
        public UnexpectedTokenException(Exception innerException, string tokenParameter, string expectedParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.UnexpectedToken, innerException)
        {
            this.BaseDescription = "Found unexpected token \"{token}\", expected \"{expected}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("expected", expectedParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }

    /// <summary>
    /// cond - Missing condition name, found "<token>" at position <position> in condition "<conditionparselocation>".
    /// </summary>
    [Serializable]
    public class MissingConditionNameException : DalvoviaException
    {
        /// <summary>
        /// Unlike UnexpectedTokenException there is no expected argument: the class itself names
        /// what is missing, so only the found token, its position and the condition text are bound.
        /// </summary>
        public MissingConditionNameException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionName)
        {
            this.BaseDescription = "Missing condition name, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Inner-exception form; binds the same three keys as the plain constructor.
        /// </summary>
        public MissingConditionNameException(Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionName, innerException)
        {
            this.BaseDescription = "Missing condition name, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }

    /// <summary>
    /// cond - Missing condition value, found "<token>" at position <position> in condition "<conditionparselocation>".
    /// </summary>
    [Serializable]
    public class MissingConditionValueException : DalvoviaException
    {
        /// <summary>
        /// Same three-key shape as MissingConditionNameException, with its own resource id,
        /// MissingConditionValue, and a template naming the condition value as the missing part.
        /// </summary>
        public MissingConditionValueException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionValue)
        {
            this.BaseDescription = "Missing condition value, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Inner-exception form; keys and argument order match the plain constructor.
        /// </summary>
        public MissingConditionValueException(Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionValue, innerException)
        {
            this.BaseDescription = "Missing condition value, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }

    /// <summary>
    /// cond - Missing "(", found "<token>" at position <position> in condition "<conditionparselocation>".
    /// </summary>
    [Serializable]
    public class MissingOpenBracketException : DalvoviaException
    {
        /// <summary>
        /// The quoted "(" in the template is literal text escaped in the C# string, not a
        /// placeholder; only token, position and conditionparselocation are bound.
        /// </summary>
        public MissingOpenBracketException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingOpenBracket)
        {
            this.BaseDescription = "Missing \"(\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Inner-exception form; sets the same template and the same three keys.
        /// </summary>
        public MissingOpenBracketException(Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingOpenBracket, innerException)
        {
            this.BaseDescription = "Missing \"(\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }

    /// <summary>
    /// cond - Missing ")", found "<token>" at position <position> in condition "<conditionparselocation>".
    /// </summary>
    [Serializable]
    public class MissingCloseBracketException : DalvoviaException
    {
        /// <summary>
        /// Mirrors MissingOpenBracketException with a literal ")" in the template and the
        /// MissingCloseBracket resource id; the bound keys are identical.
        /// </summary>
        public MissingCloseBracketException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingCloseBracket)
        {
            this.BaseDescription = "Missing \")\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Inner-exception form; keys and template match the plain constructor.
        /// </summary>
        public MissingCloseBracketException(Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingCloseBracket, innerException)
        {
            this.BaseDescription = "Missing \")\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }

    /// <summary>
    /// cond - Missing operator, found "<token>" at position <position> in condition "<conditionparselocation>".
    /// </summary>
    [Serializable]
    public class MissingOperatorException : DalvoviaException
    {
        /// <summary>
        /// Same three keys as the other Missing classes; the template names an operator as the
        /// missing part, and the resource id is MissingOperator.
        /// </summary>
        public MissingOperatorException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingOperator)
        {
            this.BaseDescription = "Missing operator, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Inner-exception form; the token, position and condition text follow innerException in
        /// the usual order.
        /// </summary>
        public MissingOperatorException(Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingOperator, innerException)
        {
            this.BaseDescription = "Missing operator, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            this.SetParameter("token", tokenParameter);
            this.SetParameter("position", positionParameter);
            this.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }
}
