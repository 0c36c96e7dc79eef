/*
 * Declares the configuration library's typed exceptions, each a ConfigurationException subclass
 * that passes one ExceptionConstants.ResourceIds entry to the base constructor and then builds a
 * message template. Every class has a pair of constructors, one without and one with an inner
 * exception. The inner-exception overload hands the cause to the base together with the same
 * resource id. The bodies assign BaseDescription a string whose brace-delimited names match the
 * keys then passed to SetParameter, so a template and its key list must change together. All
 * arguments are strings, so callers convert counts, limits and identifiers before throwing.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// ExceptionId -24001: The publish job was cancelled.
    /// </summary>
    internal class PluginDetectedUserCancelException : ConfigurationException
    {
        /// <summary>
        /// Takes no arguments because its template has no placeholders. This is the only class in
        /// the file whose constructors never call SetParameter, so it carries nothing beyond its
        /// resource id and fixed text.
        /// </summary>
        public PluginDetectedUserCancelException() : base(ExceptionConstants.ResourceIds.PluginDetectedUserCancel)
        {
			// The same sentence is repeated word for word in the inner-exception overload below.
			// Edit both, or the message will depend on which constructor a caller happened to
			// pick.
			BaseDescription = "One of the publish post process plugins detected that the publish job was cancelled by the user";
        }

        /// <summary>
        /// Wraps a caught exception and passes it to the base with the same resource id as the
        /// parameterless form. Both overloads therefore report under one id and differ only by the
        /// attached cause.
        /// </summary>
        public PluginDetectedUserCancelException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.PluginDetectedUserCancel, innerException)
        {
			BaseDescription = "One of the publish post process plugins detected that the publish job was cancelled by the user";
        }
    }
    /// <summary>
    /// ExceptionId -24002: No output file.
    /// </summary>
    internal class CannotLocatePublishResultFileException : ConfigurationException
    {
        /// <summary>
        /// Both arguments are stored unchanged under keys matching the template. For example, a
        /// pattern "*.xml" searched in folder "output" pairs "*.xml" with {filePattern} and
        /// "output" with {folder}.
        /// </summary>
        public CannotLocatePublishResultFileException(string filePatternParameter, string folderParameter) : base(ExceptionConstants.ResourceIds.CannotLocatePublishResultFile)
        {
			// There is no $ prefix, so the braces stay literal inside BaseDescription. Adding $
			// would make {filePattern} and {folder} C# interpolation holes, and the build would
			// fail because no variables of those names exist.
			BaseDescription = "File matching the pattern \"{filePattern}\" was not found in the folder \"{folder}\"";
			// The key's spelling, including its camel case, matches the brace name in the template
			// exactly. That text match is the only link between them shown here, so renaming one
			// without the other breaks the pairing.
			this.SetParameter("filePattern", filePatternParameter);
			this.SetParameter("folder", folderParameter);
        }

        /// <summary>
        /// The innerException argument comes first, ahead of the message arguments, and every
        /// inner-exception overload in this file follows that order. Keep the order when adding
        /// overloads so call sites stay uniform.
        /// </summary>
        public CannotLocatePublishResultFileException(System.Exception innerException, string filePatternParameter, string folderParameter) : base(ExceptionConstants.ResourceIds.CannotLocatePublishResultFile, innerException)
        {
			// The template is identical to the one in the constructor above and is assigned after
			// the base constructor has run, as in every constructor of this file.
			BaseDescription = "File matching the pattern \"{filePattern}\" was not found in the folder \"{folder}\"";
			this.SetParameter("filePattern", filePatternParameter);
			this.SetParameter("folder", folderParameter);
        }
    }
    /// <summary>
    /// ExceptionId -24003: File name too long.
    /// </summary>
    internal class FileNameTooLongException : ConfigurationException
    {
        /// <summary>
        /// Both arguments are strings, so a numeric limit such as 255 is passed as "255". The file
        /// name is stored unchanged under the fileName key.
        /// </summary>
        public FileNameTooLongException(string fileNameParameter, string maxLengthParameter) : base(ExceptionConstants.ResourceIds.FileNameTooLong)
        {
			// The wording "would become" describes a name that exceeds the limit, not one that
			// already exists. The file-path class below uses the same wording and differs only in
			// the fileName versus filePath key.
			BaseDescription = "The file name \"{fileName}\" would become too long (maxlength: {maxLength})";
			this.SetParameter("fileName", fileNameParameter);
			this.SetParameter("maxLength", maxLengthParameter);
        }

        /// <summary>
        /// The cause comes first, then the name and the limit in the same order as in the simple
        /// constructor. Positional callers can switch between the overloads by adding or removing
        /// only the leading argument.
        /// </summary>
        public FileNameTooLongException(System.Exception innerException, string fileNameParameter, string maxLengthParameter) : base(ExceptionConstants.ResourceIds.FileNameTooLong, innerException)
        {
			BaseDescription = "The file name \"{fileName}\" would become too long (maxlength: {maxLength})";
			this.SetParameter("fileName", fileNameParameter);
			this.SetParameter("maxLength", maxLengthParameter);
        }
    }
    /// <summary>
    /// ExceptionId -24004: File path too long.
    /// </summary>
    internal class FilePathTooLongException : ConfigurationException
    {
        /// <summary>
        /// Kept separate from FileNameTooLongException so that a whole path and a single name map
        /// to different resource ids. Both classes take the limit as text under the same maxLength
        /// key.
        /// </summary>
        public FilePathTooLongException(string filePathParameter, string maxLengthParameter) : base(ExceptionConstants.ResourceIds.FilePathTooLong)
        {
			// The filePath and maxLength keys set below match the two brace names here. maxLength
			// is quoted nowhere in the template, whereas filePath is.
			BaseDescription = "The file path \"{filePath}\" would become too long (maxlength: {maxLength})";
			this.SetParameter("filePath", filePathParameter);
			this.SetParameter("maxLength", maxLengthParameter);
        }

        /// <summary>
        /// The cause is attached first. The path and limit then follow in the same order as in the
        /// two-argument constructor above.
        /// </summary>
        public FilePathTooLongException(System.Exception innerException, string filePathParameter, string maxLengthParameter) : base(ExceptionConstants.ResourceIds.FilePathTooLong, innerException)
        {
			BaseDescription = "The file path \"{filePath}\" would become too long (maxlength: {maxLength})";
			this.SetParameter("filePath", filePathParameter);
			this.SetParameter("maxLength", maxLengthParameter);
        }
    }
    /// <summary>
    /// ExceptionId -100001: Library specific unexpected exception.
    /// </summary>
    internal class InternalErrorException : ConfigurationException
    {
        /// <summary>
        /// InternalErrorException and InternalWarningException have identical shapes and differ
        /// only in resource id and template prefix. Choosing between the two classes is the
        /// caller's only means of marking which of them applies.
        /// </summary>
        public InternalErrorException(string reasonParameter) : base(ExceptionConstants.ResourceIds.InternalError)
        {
			BaseDescription = "Internal error: {reason}";
			// reason is the only parameter, placed directly after the fixed "Internal error: "
			// prefix, with no quotes around it.
			this.SetParameter("reason", reasonParameter);
        }

        public InternalErrorException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.InternalError, innerException)
        {
			BaseDescription = "Internal error: {reason}";
			this.SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// ExceptionId -100002: Library specific unexpected exception.
    /// </summary>
    internal class InternalWarningException : ConfigurationException
    {
        /// <summary>
        /// Mirrors InternalErrorException but uses the InternalWarning resource id. A single
        /// free-text reason is the only detail it records.
        /// </summary>
        public InternalWarningException(string reasonParameter) : base(ExceptionConstants.ResourceIds.InternalWarning)
        {
			BaseDescription = "Internal warning: {reason}";
			this.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// The cause is passed to the base with the InternalWarning id, so a wrapped failure keeps
        /// the warning classification chosen at the throw site.
        /// </summary>
        public InternalWarningException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.InternalWarning, innerException)
        {
			BaseDescription = "Internal warning: {reason}";
			this.SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101001: Thrown when two objects combined result in a failure.
    /// </summary>
    internal class ConfigurationInvalidCombinationException : ConfigurationException
    {
        /// <summary>
        /// Five strings describe two conflicting settings and where they were found. object1/value1
        /// and object2/value2 are positional pairs; for example "Mode" with "Fast" and "Cache" with
        /// "Off". Swapping two arguments would pair a setting name with the other setting's value.
        /// </summary>
        public ConfigurationInvalidCombinationException(string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationInvalidCombination)
        {
			// Each of the five placeholders appears once in the template and is set exactly once
			// below, with every name and value quoted.
			BaseDescription = "Invalid combination of \"{object1}\" \"{value1}\" and \"{object2}\" \"{value2}\" in \"{location}\".";
			this.SetParameter("object1", object1Parameter);
			this.SetParameter("value1", value1Parameter);
			this.SetParameter("object2", object2Parameter);
			this.SetParameter("value2", value2Parameter);
			this.SetParameter("location", locationParameter);
        }

        /// <summary>
        /// Same argument order as the constructor above, preceded by the cause.
        /// </summary>
        public ConfigurationInvalidCombinationException(System.Exception innerException, string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationInvalidCombination, innerException)
        {
			BaseDescription = "Invalid combination of \"{object1}\" \"{value1}\" and \"{object2}\" \"{value2}\" in \"{location}\".";
			this.SetParameter("object1", object1Parameter);
			this.SetParameter("value1", value1Parameter);
			this.SetParameter("object2", object2Parameter);
			this.SetParameter("value2", value2Parameter);
			this.SetParameter("location", locationParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101002: Thrown when a parameter element or key is missing.
    /// </summary>
    internal class ConfigurationRequiredParameterNotFoundException : ConfigurationException
    {
        /// <summary>
        /// Covers an absent element or key. object names what was looked for and location names
        /// where the search happened; both are quoted in the template.
        /// </summary>
        public ConfigurationRequiredParameterNotFoundException(string objectParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterNotFound)
        {
			BaseDescription = "The required parameter \"{object}\" was not found in \"{location}\".";
			this.SetParameter("object", objectParameter);
			this.SetParameter("location", locationParameter);
        }

        public ConfigurationRequiredParameterNotFoundException(System.Exception innerException, string objectParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterNotFound, innerException)
        {
			BaseDescription = "The required parameter \"{object}\" was not found in \"{location}\".";
			this.SetParameter("object", objectParameter);
			this.SetParameter("location", locationParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101003: Thrown when the Application name cannot be read.
    /// </summary>
    internal class ConfigurationRegistryCannotReadApplicationNameKeyException : ConfigurationException
    {
        /// <summary>
        /// The applicationname key is lower case in both the key and the template, unlike the
        /// camel-case keys of the file exceptions above. When copying a SetParameter line between
        /// classes, keep the case matching that class's own template.
        /// </summary>
        public ConfigurationRegistryCannotReadApplicationNameKeyException(string applicationnameParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationRegistryCannotReadApplicationNameKey)
        {
			BaseDescription = "Application name \"{applicationname}\" cannot be read or does not exist in \"{location}\".";
			this.SetParameter("applicationname", applicationnameParameter);
			this.SetParameter("location", locationParameter);
        }

        public ConfigurationRegistryCannotReadApplicationNameKeyException(System.Exception innerException, string applicationnameParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationRegistryCannotReadApplicationNameKey, innerException)
        {
			BaseDescription = "Application name \"{applicationname}\" cannot be read or does not exist in \"{location}\".";
			this.SetParameter("applicationname", applicationnameParameter);
			this.SetParameter("location", locationParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101004: Thrown when a resource directory was not found or is not accessable.
    /// </summary>
    internal class ConfigurationResourceDirectoryDoesNotExistException : ConfigurationException
    {
        /// <summary>
        /// The directory variant of the pair of resource exceptions. It takes the directory and the
        /// location where it was expected, in that order.
        /// </summary>
        public ConfigurationResourceDirectoryDoesNotExistException(string resourcedirectoryParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationResourceDirectoryDoesNotExist)
        {
			BaseDescription = "Resource directory \"{resourcedirectory}\" cannot be read or does not exist in \"{location}\".";
			this.SetParameter("resourcedirectory", resourcedirectoryParameter);
			this.SetParameter("location", locationParameter);
        }

        public ConfigurationResourceDirectoryDoesNotExistException(System.Exception innerException, string resourcedirectoryParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationResourceDirectoryDoesNotExist, innerException)
        {
			BaseDescription = "Resource directory \"{resourcedirectory}\" cannot be read or does not exist in \"{location}\".";
			this.SetParameter("resourcedirectory", resourcedirectoryParameter);
			this.SetParameter("location", locationParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101005: Thrown when a resource file was not found or is not accessable.
    /// </summary>
    internal class ConfigurationResourceFileDoesNotExistException : ConfigurationException
    {
        /// <summary>
        /// The file counterpart of the directory exception above. Only the key name resourcefile
        /// and the resource id differ; the argument order is the same.
        /// </summary>
        public ConfigurationResourceFileDoesNotExistException(string resourcefileParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationResourceFileDoesNotExist)
        {
			BaseDescription = "Resource file \"{resourcefile}\" cannot be read or does not exist in \"{location}\".";
			this.SetParameter("resourcefile", resourcefileParameter);
			this.SetParameter("location", locationParameter);
        }

        public ConfigurationResourceFileDoesNotExistException(System.Exception innerException, string resourcefileParameter, string locationParameter) : base(ExceptionConstants.ResourceIds.ConfigurationResourceFileDoesNotExist, innerException)
        {
			BaseDescription = "Resource file \"{resourcefile}\" cannot be read or does not exist in \"{location}\".";
			this.SetParameter("resourcefile", resourcefileParameter);
			this.SetParameter("location", locationParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101006: Thrown when a required parameter value is not valid.
    /// </summary>
    internal class ConfigurationRequiredParameterValueNotCorrectException : ConfigurationException
    {
        /// <summary>
        /// The parameter name and value are quoted in the template, while reason follows the
        /// sentence unquoted. reason can therefore carry a full explanatory sentence, for example
        /// why "abc" is rejected where a number is expected.
        /// </summary>
        public ConfigurationRequiredParameterValueNotCorrectException(string parameterParameter, string valueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterValueNotCorrect)
        {
			BaseDescription = "The required parameter \"{parameter}\" contains an incorrect value \"{value}\". {reason}";
			this.SetParameter("parameter", parameterParameter);
			this.SetParameter("value", valueParameter);
			this.SetParameter("reason", reasonParameter);
        }

        public ConfigurationRequiredParameterValueNotCorrectException(System.Exception innerException, string parameterParameter, string valueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterValueNotCorrect, innerException)
        {
			BaseDescription = "The required parameter \"{parameter}\" contains an incorrect value \"{value}\". {reason}";
			this.SetParameter("parameter", parameterParameter);
			this.SetParameter("value", valueParameter);
			this.SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101007: Thrown when the database structure is not correct compared to what is expected.
    /// </summary>
    internal class DatabaseConfigurationInvalidColumnException : ConfigurationException
    {
        /// <summary>
        /// Takes one database error text, which the template quotes.
        /// InvalidDatabaseConfigurationException below inserts its reason unquoted. Both templates
        /// end with the same advice about upgrade scripts.
        /// </summary>
        public DatabaseConfigurationInvalidColumnException(string databaseerrorParameter) : base(ExceptionConstants.ResourceIds.DatabaseConfigurationInvalidColumn)
        {
			BaseDescription = "Invalid database configuration: \"{databaseerror}\". Make sure that all necessary, upgrade script are executed successfully.";
			this.SetParameter("databaseerror", databaseerrorParameter);
        }

        public DatabaseConfigurationInvalidColumnException(System.Exception innerException, string databaseerrorParameter) : base(ExceptionConstants.ResourceIds.DatabaseConfigurationInvalidColumn, innerException)
        {
			BaseDescription = "Invalid database configuration: \"{databaseerror}\". Make sure that all necessary, upgrade script are executed successfully.";
			this.SetParameter("databaseerror", databaseerrorParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101008: Thrown when the database structure is not correct compared to what is expected.
    /// </summary>
    internal class InvalidDatabaseConfigurationException : ConfigurationException
    {
        /// <summary>
        /// Same shape as the column exception above but under its own resource id. The single
        /// reason is embedded unquoted before the upgrade-script advice.
        /// </summary>
        public InvalidDatabaseConfigurationException(string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidDatabaseConfiguration)
        {
			BaseDescription = "Invalid database configuration: {reason}. Make sure that all necessary, upgrade script are executed successfully.";
			this.SetParameter("reason", reasonParameter);
        }

        public InvalidDatabaseConfigurationException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidDatabaseConfiguration, innerException)
        {
			BaseDescription = "Invalid database configuration: {reason}. Make sure that all necessary, upgrade script are executed successfully.";
			this.SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// ExceptionId -101009: Thrown when a feature is not supported for this instance of the objects.
    /// </summary>
    internal class NotSupportedException : ConfigurationException
    {
        /// <summary>
        /// Inside this namespace, an unqualified NotSupportedException resolves to this class
        /// rather than System.NotSupportedException. C# finds types of the enclosing namespace
        /// before those imported by using directives, so code that means the system type must write
        /// it fully qualified.
        /// </summary>
        public NotSupportedException(string reasonParameter) : base(ExceptionConstants.ResourceIds.NotSupported)
        {
			BaseDescription = "The object is not supported: {reason}";
			this.SetParameter("reason", reasonParameter);
        }

        public NotSupportedException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.NotSupported, innerException)
        {
			BaseDescription = "The object is not supported: {reason}";
			this.SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102001: Thrown when an object is requested with a value that doesn't exist.
    /// </summary>
    internal class InvalidObjectException : ConfigurationException
    {
        /// <summary>
        /// Four strings fill two parts of the template. {object} {value} are printed unquoted,
        /// followed by a bracketed paramname:"paramvalue" pair. For example, object "card" and
        /// value "42" looked up by paramname "id" and paramvalue "42" fill all four slots.
        /// </summary>
        public InvalidObjectException(string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter) : base(ExceptionConstants.ResourceIds.InvalidObject)
        {
			BaseDescription = "The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
			this.SetParameter("object", objectParameter);
			this.SetParameter("value", valueParameter);
			this.SetParameter("paramname", paramnameParameter);
			this.SetParameter("paramvalue", paramvalueParameter);
        }

        public InvalidObjectException(System.Exception innerException, string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter) : base(ExceptionConstants.ResourceIds.InvalidObject, innerException)
        {
			BaseDescription = "The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
			this.SetParameter("object", objectParameter);
			this.SetParameter("value", valueParameter);
			this.SetParameter("paramname", paramnameParameter);
			this.SetParameter("paramvalue", paramvalueParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102002: Thrown when a nessecary cardtype has no card type definition.
    /// </summary>
    internal class MissingCardTypeDefinitionException : ConfigurationException
    {
        /// <summary>
        /// object is the container searched and value is the card type it lacks, both quoted. The
        /// order matches the template's reading order.
        /// </summary>
        public MissingCardTypeDefinitionException(string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.MissingCardTypeDefinition)
        {
			BaseDescription = "The \"{object}\" contains no card type definition for card type \"{value}\".";
			this.SetParameter("object", objectParameter);
			this.SetParameter("value", valueParameter);
        }

        public MissingCardTypeDefinitionException(System.Exception innerException, string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.MissingCardTypeDefinition, innerException)
        {
			BaseDescription = "The \"{object}\" contains no card type definition for card type \"{value}\".";
			this.SetParameter("object", objectParameter);
			this.SetParameter("value", valueParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102003: Thrown when a caller tries to retrieve an object that has no value.
    /// </summary>
    internal class ObjectNotInitializedException : ConfigurationException
    {
        /// <summary>
        /// Takes the kind of object before its name. ObjectAlreadyInitializedException below has
        /// only the single object argument and no objecttype slot.
        /// </summary>
        public ObjectNotInitializedException(string objecttypeParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.ObjectNotInitialized)
        {
			BaseDescription = "The {objecttype} \"{object}\" cannot be returned, because it is not initialized.";
			this.SetParameter("objecttype", objecttypeParameter);
			this.SetParameter("object", objectParameter);
        }

        public ObjectNotInitializedException(System.Exception innerException, string objecttypeParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.ObjectNotInitialized, innerException)
        {
			BaseDescription = "The {objecttype} \"{object}\" cannot be returned, because it is not initialized.";
			this.SetParameter("objecttype", objecttypeParameter);
			this.SetParameter("object", objectParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102004: Thrown when a caller tries to initialize an object a second time.
    /// </summary>
    internal class ObjectAlreadyInitializedException : ConfigurationException
    {
        /// <summary>
        /// One quoted object name is the whole payload. The two initialization exceptions report
        /// opposite states under separate resource ids.
        /// </summary>
        public ObjectAlreadyInitializedException(string objectParameter) : base(ExceptionConstants.ResourceIds.ObjectAlreadyInitialized)
        {
			BaseDescription = "The \"{object}\" cannot be set, because it is already initialized.";
			this.SetParameter("object", objectParameter);
        }

        public ObjectAlreadyInitializedException(System.Exception innerException, string objectParameter) : base(ExceptionConstants.ResourceIds.ObjectAlreadyInitialized, innerException)
        {
			BaseDescription = "The \"{object}\" cannot be set, because it is already initialized.";
			this.SetParameter("object", objectParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102005: Thrown when the value is invalid (fails regex validation, allowed values, value doesn't fit into existing range...)
    /// </summary>
    internal class InvalidValueLevelCardException : ConfigurationException
    {
        /// <summary>
        /// Takes twelve positional strings, with value first. The trailing eight fill the bracketed
        /// block of card and field identifiers plus the min and max bounds, all as text, so a
        /// numeric id such as 7 is passed as "7".
        /// </summary>
        public InvalidValueLevelCardException(string valueParameter, string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter) : base(ExceptionConstants.ResourceIds.InvalidValueLevelCard)
        {
			// Each of the twelve placeholders appears once and is set once. The bracket labels
			// before each brace are fixed text, so only the values inside the braces vary between
			// throws.
			BaseDescription = "Value \"{value}\" is invalid for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("value", valueParameter);
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmin", fieldminParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
        }

        /// <summary>
        /// The cause is prepended; the remaining twelve strings keep the same order as the
        /// constructor above, which matters because every argument has the same type.
        /// </summary>
        public InvalidValueLevelCardException(System.Exception innerException, string valueParameter, string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter) : base(ExceptionConstants.ResourceIds.InvalidValueLevelCard, innerException)
        {
			BaseDescription = "Value \"{value}\" is invalid for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("value", valueParameter);
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmin", fieldminParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102006: Thrown when the value is missing (no value specified for mandatory field, parent field with mandatory child field listing, ...)
    /// </summary>
    internal class MissingValueLevelCardException : ConfigurationException
    {
        /// <summary>
        /// Has the same argument list as InvalidValueLevelCardException minus the leading value,
        /// since there is no value to report. The remaining eleven arguments keep their relative
        /// order.
        /// </summary>
        public MissingValueLevelCardException(string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter) : base(ExceptionConstants.ResourceIds.MissingValueLevelCard)
        {
			// The template starts with "Value is missing" and contains no {value} placeholder, so
			// no "value" key is set below.
			BaseDescription = "Value is missing for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmin", fieldminParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
        }

        public MissingValueLevelCardException(System.Exception innerException, string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter) : base(ExceptionConstants.ResourceIds.MissingValueLevelCard, innerException)
        {
			BaseDescription = "Value is missing for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmin", fieldminParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102007: Thrown when value's element count is lower than required (lowerbound)
    /// </summary>
    internal class NotEnoughValuesLevelCardException : ConfigurationException
    {
        /// <summary>
        /// The argument order differs from TooManyValuesLevelCardException. Here fieldmin follows
        /// fieldvaluecount and fieldmax comes last; the upper-bound class swaps the two. With
        /// fourteen same-typed strings, named arguments guard against mixing them up.
        /// </summary>
        public NotEnoughValuesLevelCardException(string valueParameter, string fieldnameParameter, string objectParameter, string valueseparatorParameter, string fieldvaluecountParameter, string fieldminParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldmaxParameter) : base(ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard)
        {
			// fieldmin appears twice in this template, once in the sentence and once in the
			// bracketed block, but one key serves both. For example, value "a;b" with separator
			// ";" gives fieldvaluecount "2" against fieldmin "3", and that single "3" is the entry
			// stored for both occurrences.
			BaseDescription = "Value \"{value}\" contains not enough values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values not exceeding {fieldmin}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("value", valueParameter);
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("valueseparator", valueseparatorParameter);
			this.SetParameter("fieldvaluecount", fieldvaluecountParameter);
			// This is the only SetParameter call for fieldmin, even though the template contains
			// two {fieldmin} placeholders.
			this.SetParameter("fieldmin", fieldminParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
        }

        /// <summary>
        /// Same fourteen strings in the same lower-bound order, after the cause.
        /// </summary>
        public NotEnoughValuesLevelCardException(System.Exception innerException, string valueParameter, string fieldnameParameter, string objectParameter, string valueseparatorParameter, string fieldvaluecountParameter, string fieldminParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldmaxParameter) : base(ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard, innerException)
        {
			BaseDescription = "Value \"{value}\" contains not enough values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values not exceeding {fieldmin}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("value", valueParameter);
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("valueseparator", valueseparatorParameter);
			this.SetParameter("fieldvaluecount", fieldvaluecountParameter);
			this.SetParameter("fieldmin", fieldminParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102008: Thrown when value's element count is higher than allowed (upperbound)
    /// </summary>
    internal class TooManyValuesLevelCardException : ConfigurationException
    {
        /// <summary>
        /// This is the mirror of the lower-bound class. fieldmax sits right after fieldvaluecount
        /// and fieldmin moves to the end of the list.
        /// </summary>
        public TooManyValuesLevelCardException(string valueParameter, string fieldnameParameter, string objectParameter, string valueseparatorParameter, string fieldvaluecountParameter, string fieldmaxParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter) : base(ExceptionConstants.ResourceIds.TooManyValuesLevelCard)
        {
			// Here fieldmax occurs twice in the template and is set once. For example, value
			// "a;b;c;d" split on ";" gives fieldvaluecount "4" against fieldmax "3".
			BaseDescription = "Value \"{value}\" contains too many values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values exceeding {fieldmax}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("value", valueParameter);
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("valueseparator", valueseparatorParameter);
			this.SetParameter("fieldvaluecount", fieldvaluecountParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmin", fieldminParameter);
        }

        /// <summary>
        /// The cause comes first, then the upper-bound ordering used by the constructor above.
        /// </summary>
        public TooManyValuesLevelCardException(System.Exception innerException, string valueParameter, string fieldnameParameter, string objectParameter, string valueseparatorParameter, string fieldvaluecountParameter, string fieldmaxParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter) : base(ExceptionConstants.ResourceIds.TooManyValuesLevelCard, innerException)
        {
			BaseDescription = "Value \"{value}\" contains too many values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values exceeding {fieldmax}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
			this.SetParameter("value", valueParameter);
			this.SetParameter("fieldname", fieldnameParameter);
			this.SetParameter("object", objectParameter);
			this.SetParameter("valueseparator", valueseparatorParameter);
			this.SetParameter("fieldvaluecount", fieldvaluecountParameter);
			this.SetParameter("fieldmax", fieldmaxParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
			this.SetParameter("fieldid", fieldidParameter);
			this.SetParameter("fieldelement", fieldelementParameter);
			this.SetParameter("fieldtype", fieldtypeParameter);
			this.SetParameter("fieldmin", fieldminParameter);
        }
    }
    /// <summary>
    /// ExceptionId -102009: Thrown when metadata element is readonly and caller tries to alter it.
    /// </summary>
    internal class ObjectIsReadOnlyException : ConfigurationException
    {
        /// <summary>
        /// Takes six strings: the kind of metadata (object), its name, a reason and the three card
        /// identifiers. Unlike the value exceptions above, it has no field-level or bound slots.
        /// </summary>
        public ObjectIsReadOnlyException(string objectParameter, string objectnameParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter) : base(ExceptionConstants.ResourceIds.ObjectIsReadOnly)
        {
			// The bracketed block holds only the three card placeholders. Each of the six brace
			// names here has exactly one matching SetParameter call below.
			BaseDescription = "Unable to complete your request, you are not allowed to alter {object} \"{objectname}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype}]";
			this.SetParameter("object", objectParameter);
			this.SetParameter("objectname", objectnameParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
        }

        /// <summary>
        /// This is the last inner-exception overload. Like all the others, it prepends the cause
        /// and then repeats the template and the key calls of the simple constructor.
        /// </summary>
        public ObjectIsReadOnlyException(System.Exception innerException, string objectParameter, string objectnameParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter) : base(ExceptionConstants.ResourceIds.ObjectIsReadOnly, innerException)
        {
			BaseDescription = "Unable to complete your request, you are not allowed to alter {object} \"{objectname}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype}]";
			this.SetParameter("object", objectParameter);
			this.SetParameter("objectname", objectnameParameter);
			this.SetParameter("reason", reasonParameter);
			this.SetParameter("cardid", cardidParameter);
			this.SetParameter("cardelement", cardelementParameter);
			this.SetParameter("cardtype", cardtypeParameter);
        }
    }
}
