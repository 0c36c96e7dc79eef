/*
 * Defines one exception type per error condition. Each type derives from DalvoviaException and is
 * tied to its own entry in ExceptionConstants.ResourceIds. Every constructor passes that resource
 * id to the base constructor, then assigns an English message template to BaseDescription. The
 * template's {name} placeholders are each matched by a SetParameter call that stores the caller's
 * string under the same key. Each class has a pair of constructors with the same template and
 * keys; the second takes an inner exception first and hands it to the base constructor along with
 * the resource id.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    #region Api Exceptions

    /// <summary>
    /// Raised for a field name that the named type does not define. Both constructors register
    /// exactly two keys, "field" and "type", which are the only placeholders in the template.
    /// </summary>
    public class InvalidFieldForTypeException : DalvoviaException
    {
        /// <summary>
        /// Worked example: fieldParameter "Title" and typeParameter "Card" register field=Title and
        /// type=Card against a template that quotes both values. The argument order matches the
        /// template order: field first, then type.
        /// </summary>
        public InvalidFieldForTypeException(string fieldParameter, string typeParameter) : base(ExceptionConstants.ResourceIds.InvalidFieldForType)
        {
            BaseDescription = "The provided field \"{field}\" is not defined on type \"{type}\".";
            SetParameter("field", fieldParameter);
            SetParameter("type", typeParameter);
        }
        /// <summary>
        /// The inner exception goes to the base constructor together with the same resource id. The
        /// template and keys are copied by hand from the constructor above, so any edit to the
        /// wording or keys has to be made in both places.
        /// </summary>
        public InvalidFieldForTypeException(System.Exception innerException, string fieldParameter, string typeParameter) : base(ExceptionConstants.ResourceIds.InvalidFieldForType, innerException)
        {
            BaseDescription = "The provided field \"{field}\" is not defined on type \"{type}\".";
            SetParameter("field", fieldParameter);
            SetParameter("type", typeParameter);
        }
    }
    /// <summary>
    /// Raised when a value being deleted is still referenced from a configuration XML. Four strings
    /// are taken; the first names the value element and also fills the bracketed tag list.
    /// </summary>
    public class LovValueUsedOnConfigurationXmlException : DalvoviaException
    {
        public LovValueUsedOnConfigurationXmlException(string lovvalueelementParameter, string configurationxmlParameter, string lovelementParameter, string lovvalueParameter) : base(ExceptionConstants.ResourceIds.LovValueUsedOnConfigurationXml)
        {
            // {lovvalueelement} appears twice in this template, once quoted in the sentence and
            // once after the lve tag. Only one SetParameter call registers that key, so both
            // occurrences refer to the single value passed as lovvalueelementParameter. The le,
            // lve and lv tags in brackets carry identifiers next to the readable sentence.
            BaseDescription = "The value \"{lovvalueelement}\" you try to delete is still used on \"{configurationxml}\" [le:{lovelement} lve:{lovvalueelement} lv:{lovvalue}]";
            SetParameter("lovvalueelement", lovvalueelementParameter);
            SetParameter("configurationxml", configurationxmlParameter);
            SetParameter("lovelement", lovelementParameter);
            SetParameter("lovvalue", lovvalueParameter);
        }
        /// <summary>
        /// Mirrors the constructor above, including the repeated {lovvalueelement} placeholder. It
        /// also chains innerException to the base constructor, so the underlying failure stays
        /// attached.
        /// </summary>
        public LovValueUsedOnConfigurationXmlException(System.Exception innerException, string lovvalueelementParameter, string configurationxmlParameter, string lovelementParameter, string lovvalueParameter) : base(ExceptionConstants.ResourceIds.LovValueUsedOnConfigurationXml, innerException)
        {
            BaseDescription = "The value \"{lovvalueelement}\" you try to delete is still used on \"{configurationxml}\" [le:{lovelement} lve:{lovvalueelement} lv:{lovvalue}]";
            SetParameter("lovvalueelement", lovvalueelementParameter);
            SetParameter("configurationxml", configurationxmlParameter);
            SetParameter("lovelement", lovelementParameter);
            SetParameter("lovvalue", lovvalueParameter);
        }
    }

    #endregion Api Exceptions



    #region General Exceptions

    /// <summary>
    /// General-purpose rejection of a single parameter. It carries the parameter's name, the
    /// offending value and a free-text reason.
    /// </summary>
    public class InvalidParameterException : DalvoviaException
    {
        public InvalidParameterException(string  objectParameter, string  valueParameter, string  reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidParameter)
        {
            // In this template the object name appears unquoted, the value appears in quotes, and
            // the reason follows as a separate sentence after the period. Example: object
            // "pageSize", value "-1" and reason "Must be positive." register object=pageSize,
            // value=-1 and reason=Must be positive.
            BaseDescription = "The parameter {object} with value \"{value}\" is invalid. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// The extra leading parameter is the only difference from the constructor above. The three
        /// strings keep the same order: object, value, reason.
        /// </summary>
        public InvalidParameterException(System.Exception innerException, string objectParameter, string valueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidParameter, innerException)
        {
            BaseDescription = "The parameter {object} with value \"{value}\" is invalid. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Raised when the XML of a named object fails validation against an identified schema. The key
    /// "schemaId" uses camel case, unlike most keys in this group, and is spelled the same way in
    /// the template and in the SetParameter call.
    /// </summary>
    public class SchemaValidationFailureException : DalvoviaException
    {
        /// <summary>
        /// The parameter order is object, schemaId, reason, which is the order in which the
        /// placeholders appear in the message.
        /// </summary>
        public SchemaValidationFailureException(string objectParameter, string schemaIdParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationFailure)
        {
            BaseDescription = "The XML of {object} did not pass schema {schemaId} validation. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("schemaId", schemaIdParameter);
            SetParameter("reason", reasonParameter);
        }
        public SchemaValidationFailureException(System.Exception innerException, string objectParameter, string schemaIdParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationFailure, innerException)
        {
            BaseDescription = "The XML of {object} did not pass schema {schemaId} validation. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("schemaId", schemaIdParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Raised when two parameters are invalid together. It takes the two parameter names, one
    /// shared value and a reason.
    /// </summary>
    public class InvalidParameterCombinationException : DalvoviaException
    {
        /// <summary>
        /// The positional order is object1, object2, value, reason. InvalidCombinationException
        /// below uses object1, value1, object2, value2 instead. All arguments are strings, so
        /// swapping these two call shapes still compiles but places names where values belong.
        /// </summary>
        public InvalidParameterCombinationException(string object1Parameter, string object2Parameter, string valueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidParameterCombination)
        {
            // Only one quoted value appears, after both names. Callers that have two values to
            // report have the pair-based InvalidCombinationException available.
            BaseDescription = "Parameters {object1} and {object2} with value \"{value}\" is not a valid combination. {reason}";
            SetParameter("object1", object1Parameter);
            SetParameter("object2", object2Parameter);
            SetParameter("value", valueParameter);
            SetParameter("reason", reasonParameter);
        }
        public InvalidParameterCombinationException(System.Exception innerException, string object1Parameter, string object2Parameter, string valueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidParameterCombination, innerException)
        {
            BaseDescription = "Parameters {object1} and {object2} with value \"{value}\" is not a valid combination. {reason}";
            SetParameter("object1", object1Parameter);
            SetParameter("object2", object2Parameter);
            SetParameter("value", valueParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Raised when a required child element is absent from a named object. The key "elementName" is
    /// camel-cased and must stay spelled the same in the template and in SetParameter.
    /// </summary>
    public class MissingXmlElementException : DalvoviaException
    {
        public MissingXmlElementException(string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlElement)
        {
            // Worked example: elementName "Fields" and object "card.xml" register
            // elementName=Fields and object=card.xml. Both values appear in quotes in the message.
            BaseDescription = "The required element \"{elementName}\" was not found in \"{object}\".";
            SetParameter("elementName", elementNameParameter);
            SetParameter("object", objectParameter);
        }
        public MissingXmlElementException(System.Exception innerException, string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlElement, innerException)
        {
            BaseDescription = "The required element \"{elementName}\" was not found in \"{object}\".";
            SetParameter("elementName", elementNameParameter);
            SetParameter("object", objectParameter);
        }
    }
    /// <summary>
    /// Attribute counterpart of MissingXmlElementException. It adds the element on which the
    /// attribute was expected, and the three strings are ordered attribute, element, object.
    /// </summary>
    public class MissingXmlAttributeException : DalvoviaException
    {
        public MissingXmlAttributeException(string attributeNameParameter, string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlAttribute)
        {
            // The template quotes all three values. Its keys attributeName and elementName are
            // camel-cased, and elementName is spelled the same as in MissingXmlElementException.
            BaseDescription = "The required attribute \"{attributeName}\" was not found on the \"{elementName}\" element in \"{object}\".";
            SetParameter("attributeName", attributeNameParameter);
            SetParameter("elementName", elementNameParameter);
            SetParameter("object", objectParameter);
        }
        public MissingXmlAttributeException(System.Exception innerException, string attributeNameParameter, string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlAttribute, innerException)
        {
            BaseDescription = "The required attribute \"{attributeName}\" was not found on the \"{elementName}\" element in \"{object}\".";
            SetParameter("attributeName", attributeNameParameter);
            SetParameter("elementName", elementNameParameter);
            SetParameter("object", objectParameter);
        }
    }
    /// <summary>
    /// Raised when a value type is not allowed on a field. It takes six strings: three for the
    /// readable sentence and three for the bracketed tag list.
    /// </summary>
    public class InvalidValueTypeForFieldTypeException : DalvoviaException
    {
        /// <summary>
        /// The parameter order follows each placeholder's first appearance in the template:
        /// valuetype, fieldname, reason, and then fieldid, fieldelement and fieldtype for the f, fe
        /// and ft tags.
        /// </summary>
        public InvalidValueTypeForFieldTypeException(string  valuetypeParameter, string  fieldnameParameter, string  reasonParameter, string  fieldidParameter, string  fieldelementParameter, string  fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidValueTypeForFieldType)
        {
            // The reason sits between the sentence and the bracketed tags without quotes. The f,
            // fe and ft tag names are fixed text; only the values after each colon come from
            // parameters.
            BaseDescription = "Value type \"{valuetype}\" is not allowed on field \"{fieldname}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            SetParameter("valuetype", valuetypeParameter);
            SetParameter("fieldname", fieldnameParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("fieldid", fieldidParameter);
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("fieldtype", fieldtypeParameter);
        }
        public InvalidValueTypeForFieldTypeException(System.Exception innerException, string  valuetypeParameter, string  fieldnameParameter, string  reasonParameter, string  fieldidParameter, string  fieldelementParameter, string  fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidValueTypeForFieldType, innerException)
        {
            BaseDescription = "Value type \"{valuetype}\" is not allowed on field \"{fieldname}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            SetParameter("valuetype", valuetypeParameter);
            SetParameter("fieldname", fieldnameParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("fieldid", fieldidParameter);
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("fieldtype", fieldtypeParameter);
        }
    }

    /// <summary>
    /// Raised when a field is given more than once on the same level. It registers the keys
    /// "fieldelement" and "level", with both values quoted in the message.
    /// </summary>
    public class FieldAlreadySpecifiedException : DalvoviaException
    {
        /// <summary>
        /// The fieldelement key is spelled the same as in the bracketed tag lists of the field
        /// exceptions above, but here it is quoted inside the sentence rather than placed after a
        /// tag.
        /// </summary>
        public FieldAlreadySpecifiedException(string  fieldelementParameter, string  levelParameter) : base(ExceptionConstants.ResourceIds.FieldAlreadySpecified)
        {
            BaseDescription = "The field \"{fieldelement}\" can only be specified once on level \"{level}\".";
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("level", levelParameter);
        }
        public FieldAlreadySpecifiedException(System.Exception innerException, string fieldelementParameter, string levelParameter) : base(ExceptionConstants.ResourceIds.FieldAlreadySpecified, innerException)
        {
            BaseDescription = "The field \"{fieldelement}\" can only be specified once on level \"{level}\".";
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("level", levelParameter);
        }
    }
    
    /// <summary>
    /// Raised for a preference set name that appears more than once. The name is the only
    /// parameter.
    /// </summary>
    public class PreferenceSetAlreadySpecifiedException : DalvoviaException
    {
        public PreferenceSetAlreadySpecifiedException(string preferencesetnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceSetAlreadySpecified)
        {
            BaseDescription = "The preference set \"{preferencesetname}\" can only be specified once.";
            SetParameter("preferencesetname", preferencesetnameParameter);
        }
        public PreferenceSetAlreadySpecifiedException(System.Exception innerException, string preferencesetnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceSetAlreadySpecified, innerException)
        {
            BaseDescription = "The preference set \"{preferencesetname}\" can only be specified once.";
            SetParameter("preferencesetname", preferencesetnameParameter);
        }
    }

    /// <summary>
    /// Same shape as PreferenceSetAlreadySpecifiedException, but for a duplicated preference item
    /// name under the key "preferenceitemname".
    /// </summary>
    public class PreferenceItemAlreadySpecifiedException : DalvoviaException
    {
        public PreferenceItemAlreadySpecifiedException(string preferenceitemnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceItemAlreadySpecified)
        {
            BaseDescription = "The preference item \"{preferenceitemname}\" can only be specified once.";
            SetParameter("preferenceitemname", preferenceitemnameParameter);
        }
        public PreferenceItemAlreadySpecifiedException(System.Exception innerException, string preferenceitemnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceItemAlreadySpecified, innerException)
        {
            BaseDescription = "The preference item \"{preferenceitemname}\" can only be specified once.";
            SetParameter("preferenceitemname", preferenceitemnameParameter);
        }
    }
    
    /// <summary>
    /// Raised for two object/value pairs that are invalid together. In the message each object name
    /// stands bare and each value is quoted.
    /// </summary>
    public class InvalidCombinationException : DalvoviaException
    {
        /// <summary>
        /// Worked example: object1 "status", value1 "Closed", object2 "action" and value2 "Edit"
        /// register four pairs in that order. The message then names status "Closed" and action
        /// "Edit".
        /// </summary>
        public InvalidCombinationException(string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter) : base(ExceptionConstants.ResourceIds.InvalidCombination)
        {
            BaseDescription = "Invalid combination of {object1} \"{value1}\" and {object2} \"{value2}\".";
            SetParameter("object1", object1Parameter);
            SetParameter("value1", value1Parameter);
            SetParameter("object2", object2Parameter);
            SetParameter("value2", value2Parameter);
        }
        public InvalidCombinationException(System.Exception innerException, string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter) : base(ExceptionConstants.ResourceIds.InvalidCombination, innerException)
        {
            BaseDescription = "Invalid combination of {object1} \"{value1}\" and {object2} \"{value2}\".";
            SetParameter("object1", object1Parameter);
            SetParameter("value1", value1Parameter);
            SetParameter("object2", object2Parameter);
            SetParameter("value2", value2Parameter);
        }
    }
    
    /// <summary>
    /// Raised when a request cannot finish because its target object has been replaced by another
    /// one. It takes the object description and a reason.
    /// </summary>
    public class ObjectHasBeenReplacedException : DalvoviaException
    {
        public ObjectHasBeenReplacedException(string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectHasBeenReplaced)
        {
            // {object} sits unquoted after the word "the", so callers pass a plain noun phrase.
            // The reason follows as its own sentence.
            BaseDescription = "Unable to complete your request, because the {object} has been replaced with another one. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
        public ObjectHasBeenReplacedException(System.Exception innerException, string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectHasBeenReplaced, innerException)
        {
            BaseDescription = "Unable to complete your request, because the {object} has been replaced with another one. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Raised when a user with the stated write access cannot create an object in a user group. Six
    /// strings are taken.
    /// </summary>
    public class UserCannotCreateObjectException : DalvoviaException
    {
        /// <summary>
        /// The order is username, writeaccess, usergroup, reason, and then cardelement and cardtype
        /// for the ce and ct tags. This is the same order in which the placeholders appear in the
        /// message.
        /// </summary>
        public UserCannotCreateObjectException(string usernameParameter, string writeaccessParameter, string usergroupParameter, string reasonParameter, string cardelementParameter, string cardtypeParameter) : base(ExceptionConstants.ResourceIds.UserCannotCreateObject)
        {
            BaseDescription = "User \"{username}\" having write access to \"{writeaccess}\" cannot create an object in usergroup \"{usergroup}\". {reason} [ce:{cardelement} ct:{cardtype}]";
            SetParameter("username", usernameParameter);
            SetParameter("writeaccess", writeaccessParameter);
            SetParameter("usergroup", usergroupParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("cardelement", cardelementParameter);
            SetParameter("cardtype", cardtypeParameter);
        }
        public UserCannotCreateObjectException(System.Exception innerException, string usernameParameter, string writeaccessParameter, string usergroupParameter, string reasonParameter, string cardelementParameter, string cardtypeParameter) : base(ExceptionConstants.ResourceIds.UserCannotCreateObject, innerException)
        {
            BaseDescription = "User \"{username}\" having write access to \"{writeaccess}\" cannot create an object in usergroup \"{usergroup}\". {reason} [ce:{cardelement} ct:{cardtype}]";
            SetParameter("username", usernameParameter);
            SetParameter("writeaccess", writeaccessParameter);
            SetParameter("usergroup", usergroupParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("cardelement", cardelementParameter);
            SetParameter("cardtype", cardtypeParameter);
        }
    }
    
    /// <summary>
    /// Raised when a baseline cannot be deleted because publications still use it. Apart from the
    /// single reason, the message text is fixed.
    /// </summary>
    public class BaselineStillInUseException : DalvoviaException
    {
        public BaselineStillInUseException(string reasonParameter) : base(ExceptionConstants.ResourceIds.BaselineStillInUse)
        {
            BaseDescription = "The Baseline cannot be deleted, because it is still used by one or more publication. {reason}";
            SetParameter("reason", reasonParameter);
        }
        public BaselineStillInUseException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.BaselineStillInUse, innerException)
        {
            BaseDescription = "The Baseline cannot be deleted, because it is still used by one or more publication. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Raised when a base folder would be moved. It takes the folder name plus the two identifiers
    /// shown after the c and ce tags.
    /// </summary>
    public class CannotMoveBaseFolderException : DalvoviaException
    {
        /// <summary>
        /// The parameter order object, cardid, cardelement matches the template. The folder name is
        /// quoted, while the identifiers appear bare inside the brackets.
        /// </summary>
        public CannotMoveBaseFolderException(string objectParameter, string cardidParameter, string cardelementParameter) : base(ExceptionConstants.ResourceIds.CannotMoveBaseFolder)
        {
            BaseDescription = "Folder \"{object}\" cannot be moved, because it is a basefolder. [c:{cardid} ce:{cardelement}]";
            SetParameter("object", objectParameter);
            SetParameter("cardid", cardidParameter);
            SetParameter("cardelement", cardelementParameter);
        }
        public CannotMoveBaseFolderException(System.Exception innerException, string objectParameter, string cardidParameter, string cardelementParameter) : base(ExceptionConstants.ResourceIds.CannotMoveBaseFolder, innerException)
        {
            BaseDescription = "Folder \"{object}\" cannot be moved, because it is a basefolder. [c:{cardid} ce:{cardelement}]";
            SetParameter("object", objectParameter);
            SetParameter("cardid", cardidParameter);
            SetParameter("cardelement", cardelementParameter);
        }
    }
    
    /// <summary>
    /// Raised when read access is missing on the folder being moved or on one of its subfolders. It
    /// takes two card identifiers, shown after the folderc and subfolderc tags.
    /// </summary>
    public class MissingReadAccessOnSourceFolderException : DalvoviaException
    {
        /// <summary>
        /// Both identifiers are always registered. The sentence itself does not say whether the
        /// folder or the subfolder lacked access; only the tag values tell them apart.
        /// </summary>
        public MissingReadAccessOnSourceFolderException(string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingReadAccessOnSourceFolder)
        {
            BaseDescription = "You are missing read access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            SetParameter("foldercardid", foldercardidParameter);
            SetParameter("subfoldercardid", subfoldercardidParameter);
        }
        public MissingReadAccessOnSourceFolderException(System.Exception innerException, string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingReadAccessOnSourceFolder, innerException)
        {
            BaseDescription = "You are missing read access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            SetParameter("foldercardid", foldercardidParameter);
            SetParameter("subfoldercardid", subfoldercardidParameter);
        }
    }
    
    /// <summary>
    /// Write-access counterpart of MissingReadAccessOnSourceFolderException. It uses the same two
    /// keys and the same bracket layout, and differs only in the resource id and the word "write".
    /// </summary>
    public class MissingWriteAccessOnSourceFolderException : DalvoviaException {        
        public MissingWriteAccessOnSourceFolderException(string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingWriteAccessOnSourceFolder)
        {
            BaseDescription = "You are missing write access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            SetParameter("foldercardid", foldercardidParameter);
            SetParameter("subfoldercardid", subfoldercardidParameter);
        }
        public MissingWriteAccessOnSourceFolderException(System.Exception innerException, string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingWriteAccessOnSourceFolder, innerException)
        {
            BaseDescription = "You are missing write access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            SetParameter("foldercardid", foldercardidParameter);
            SetParameter("subfoldercardid", subfoldercardidParameter);
        }
    }
    
    /// <summary>
    /// Raised when creating a folder whose content type is not allowed under the favorites folder
    /// or its subfolders. It takes three quoted strings: folder name, content type and the
    /// favorites folder.
    /// </summary>
    public class CannotCreateContentFolderInFavoritesException : DalvoviaException
    {
        public CannotCreateContentFolderInFavoritesException(string foldernameParameter, string foldertypeParameter, string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotCreateContentFolderInFavorites)
        {
            BaseDescription = "The folder \"{foldername}\" with content type \"{foldertype}\" cannot be created in folder \"{favoritesfolder}\" or one of its subfolders.";
            SetParameter("foldername", foldernameParameter);
            SetParameter("foldertype", foldertypeParameter);
            SetParameter("favoritesfolder", favoritesfolderParameter);
        }
        public CannotCreateContentFolderInFavoritesException(System.Exception innerException, string foldernameParameter, string foldertypeParameter, string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotCreateContentFolderInFavorites, innerException)
        {
            BaseDescription = "The folder \"{foldername}\" with content type \"{foldertype}\" cannot be created in folder \"{favoritesfolder}\" or one of its subfolders.";
            SetParameter("foldername", foldernameParameter);
            SetParameter("foldertype", foldertypeParameter);
            SetParameter("favoritesfolder", favoritesfolderParameter);
        }
    }
    
    /// <summary>
    /// Raised when a folder move targets the favorites folder or any of its subfolders. The
    /// favorites folder name is the only parameter.
    /// </summary>
    public class CannotMoveFolderToFavoritesException : DalvoviaException {       
        public CannotMoveFolderToFavoritesException(string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotMoveFolderToFavorites)
        {
            BaseDescription = "Moving folders to \"{favoritesfolder}\" folder or one of its subfolders is not possible.";
            SetParameter("favoritesfolder", favoritesfolderParameter);
        }
        public CannotMoveFolderToFavoritesException(System.Exception innerException, string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotMoveFolderToFavorites, innerException)
        {
            BaseDescription = "Moving folders to \"{favoritesfolder}\" folder or one of its subfolders is not possible.";
            SetParameter("favoritesfolder", favoritesfolderParameter);
        }
    }

    /// <summary>
    /// Raised when progress information cannot be deleted because of its event's status. It
    /// registers the keys "progressid" and "status", both quoted in the message.
    /// </summary>
    public class CannotDeleteEventException : DalvoviaException
    {
        public CannotDeleteEventException(string progressidParameter, string statusParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteEvent)
        {
            BaseDescription = "The progress information cannot be deleted, because the event \"{progressid}\" has status \"{status}\".";
            SetParameter("progressid", progressidParameter);
            SetParameter("status", statusParameter);
        }
        public CannotDeleteEventException(System.Exception innerException, string progressidParameter, string statusParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteEvent, innerException)
        {
            BaseDescription = "The progress information cannot be deleted, because the event \"{progressid}\" has status \"{status}\".";
            SetParameter("progressid", progressidParameter);
            SetParameter("status", statusParameter);
        }
    }
    
    /// <summary>
    /// Raised when write access to a system object is denied. The object type is inserted unquoted
    /// before the quoted object name, followed by a free-text reason.
    /// </summary>
    public class NoWriteAccessOnSystemObjectException : DalvoviaException
    {
        /// <summary>
        /// The order is objecttype, object, reason. For example, "field", "Title" and "Locked."
        /// register objecttype=field, object=Title and reason=Locked.
        /// </summary>
        public NoWriteAccessOnSystemObjectException(string objecttypeParameter, string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.NoWriteAccessOnSystemObject)
        {
            BaseDescription = "You have no write access to system {objecttype} \"{object}\". {reason}";
            SetParameter("objecttype", objecttypeParameter);
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
        public NoWriteAccessOnSystemObjectException(System.Exception innerException, string objecttypeParameter, string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.NoWriteAccessOnSystemObject, innerException)
        {
            BaseDescription = "You have no write access to system {objecttype} \"{object}\". {reason}";
            SetParameter("objecttype", objecttypeParameter);
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Raised when an expected metadata value supplied by the caller does not match the value
    /// currently stored. The message tells the reader that the operation was rolled back, but
    /// nothing in this class performs a rollback.
    /// </summary>
    public class InvalidCurrentMetadataException : DalvoviaException
    {
        /// <summary>
        /// requiredvalue is the value the caller expected and actualvalue is the stored one. For
        /// example, "3" and "4" register requiredvalue=3 and actualvalue=4, followed by the field
        /// identifiers for the f, fe and ft tags.
        /// </summary>
        public InvalidCurrentMetadataException(string requiredvalueParameter, string actualvalueParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentMetadata)
        {
            BaseDescription = "The supplied expected metadata value \"{requiredvalue}\" does not match the current database value \"{actualvalue}\" so we rolled back your operation. To make the operation work you should make sure your value matches the latest database value. [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            SetParameter("requiredvalue", requiredvalueParameter);
            SetParameter("actualvalue", actualvalueParameter);
            SetParameter("fieldid", fieldidParameter);
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("fieldtype", fieldtypeParameter);
        }
        public InvalidCurrentMetadataException(System.Exception innerException, string requiredvalueParameter, string actualvalueParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentMetadata, innerException)
        {
            BaseDescription = "The supplied expected metadata value \"{requiredvalue}\" does not match the current database value \"{actualvalue}\" so we rolled back your operation. To make the operation work you should make sure your value matches the latest database value. [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            SetParameter("requiredvalue", requiredvalueParameter);
            SetParameter("actualvalue", actualvalueParameter);
            SetParameter("fieldid", fieldidParameter);
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("fieldtype", fieldtypeParameter);
        }
    }
    
    /// <summary>
    /// Folder counterpart of InvalidCurrentMetadataException. It reuses the keys "requiredvalue"
    /// for the caller's stated source folder and "actualvalue" for the current folder, without any
    /// bracketed tags.
    /// </summary>
    public class InvalidCurrentFolderException : DalvoviaException
    {
        public InvalidCurrentFolderException(string requiredvalueParameter, string actualvalueParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentFolder)
        {
            BaseDescription = "The supplied from folder \"{requiredvalue}\" does not match the current folder \"{actualvalue}\".";
            SetParameter("requiredvalue", requiredvalueParameter);
            SetParameter("actualvalue", actualvalueParameter);
        }
        public InvalidCurrentFolderException(System.Exception innerException, string requiredvalueParameter, string actualvalueParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentFolder, innerException)
        {
            BaseDescription = "The supplied from folder \"{requiredvalue}\" does not match the current folder \"{actualvalue}\".";
            SetParameter("requiredvalue", requiredvalueParameter);
            SetParameter("actualvalue", actualvalueParameter);
        }
    }
    
    /// <summary>
    /// Raised when a field has no metadata binding. The only parameter is the field, which is
    /// quoted at the very end of the template; the template has no closing period.
    /// </summary>
    public class MissingMetadataBindingException : DalvoviaException
    {
        public MissingMetadataBindingException(string fieldParameter) : base(ExceptionConstants.ResourceIds.MissingMetadataBinding)
        {
            BaseDescription = "There is no metadata binding specified for field \"{field}\"";
            SetParameter("field", fieldParameter);
        }
        public MissingMetadataBindingException(System.Exception innerException, string fieldParameter) : base(ExceptionConstants.ResourceIds.MissingMetadataBinding, innerException)
        {
            BaseDescription = "There is no metadata binding specified for field \"{field}\"";
            SetParameter("field", fieldParameter);
        }
    }
    
    /// <summary>
    /// Raised when the metadata binding handler fails to initialise. Unlike the execution and
    /// disposal variants below, it takes only a reason and no handler name.
    /// </summary>
    public class MetadataBindingHandlerInitializationFailureException : DalvoviaException
    {
        public MetadataBindingHandlerInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerInitializationFailure)
        {
            // Here the reason is wrapped in quotes. In exceptions such as
            // InvalidParameterException it is appended bare.
            BaseDescription = "The initialization of the metadata binding handler failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
        public MetadataBindingHandlerInitializationFailureException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerInitializationFailure, innerException)
        {
            BaseDescription = "The initialization of the metadata binding handler failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Raised when a named metadata binding handler reports an error while running. It takes the
    /// handler name and the reason, both quoted in the message.
    /// </summary>
    public class MetadataBindingHandlerExecutionFailureException : DalvoviaException
    {
        public MetadataBindingHandlerExecutionFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerExecutionFailure)
        {
            BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
        public MetadataBindingHandlerExecutionFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerExecutionFailure, innerException)
        {
            BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Disposal counterpart of MetadataBindingHandlerExecutionFailureException. It uses the same
    /// handlername and reason keys, and the message text adds "while disposing".
    /// </summary>
    public class MetadataBindingHandlerDisposalFailureException : DalvoviaException {        
        public MetadataBindingHandlerDisposalFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerDisposalFailure)
        {
            BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
        public MetadataBindingHandlerDisposalFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerDisposalFailure, innerException)
        {
            BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Mirrors MetadataBindingHandlerInitializationFailureException for the target XML file
    /// handler. It takes a reason only.
    /// </summary>
    public class TargetXmlFileHandlerInitializationFailureException : DalvoviaException
    {
        public TargetXmlFileHandlerInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerInitializationFailure)
        {
            BaseDescription = "The initialization of the target xml file handler failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
        public TargetXmlFileHandlerInitializationFailureException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerInitializationFailure, innerException)
        {
            BaseDescription = "The initialization of the target xml file handler failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Mirrors the metadata binding execution failure for the target XML file handler. It takes the
    /// handler name and the reason.
    /// </summary>
    public class TargetXmlFileHandlerExecutionFailureException : DalvoviaException
    {
        public TargetXmlFileHandlerExecutionFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerExecutionFailure)
        {
            BaseDescription = "The target xml file handler \"{handlername}\" returned the following error: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
        public TargetXmlFileHandlerExecutionFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerExecutionFailure, innerException)
        {
            BaseDescription = "The target xml file handler \"{handlername}\" returned the following error: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>
    /// Mirrors the metadata binding disposal failure for the target XML file handler, with the same
    /// two keys.
    /// </summary>
    public class TargetXmlFileHandlerDisposalFailureException : DalvoviaException
    {
        public TargetXmlFileHandlerDisposalFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerDisposalFailure)
        {
            BaseDescription = "The target xml file handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
        public TargetXmlFileHandlerDisposalFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerDisposalFailure, innerException)
        {
            BaseDescription = "The target xml file handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("handlername", handlernameParameter);
            SetParameter("reason", reasonParameter);
        }
    }

    /// <summary>
    /// Raised when no database token can be leased. It takes a reason and four identifiers for the
    /// bracketed tag list.
    /// </summary>
    public class LeaseNotAvailableException : DalvoviaException
    {
        /// <summary>
        /// The order is reason, cardelement, fieldelement, tokenname, tokenvalue. The first value
        /// is quoted in the sentence, and the other four follow the ce, fe, tokenname and
        /// tokenvalue tags.
        /// </summary>
        public LeaseNotAvailableException(string reasonParameter, string cardelementParameter, string fieldelementParameter, string tokennameParameter, string tokenvalueParameter) : base(ExceptionConstants.ResourceIds.LeaseNotAvailable)
        {
            BaseDescription = "No database token available for lease. \"{reason}\" [ce:{cardelement} fe:{fieldelement} tokenname:{tokenname} tokenvalue:{tokenvalue}]";
            SetParameter("reason", reasonParameter);
            SetParameter("cardelement", cardelementParameter);
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("tokenname", tokennameParameter);
            SetParameter("tokenvalue", tokenvalueParameter);
        }
        public LeaseNotAvailableException(System.Exception innerException, string reasonParameter, string cardelementParameter, string fieldelementParameter, string tokennameParameter, string tokenvalueParameter) : base(ExceptionConstants.ResourceIds.LeaseNotAvailable, innerException)
        {
            BaseDescription = "No database token available for lease. \"{reason}\" [ce:{cardelement} fe:{fieldelement} tokenname:{tokenname} tokenvalue:{tokenvalue}]";
            SetParameter("reason", reasonParameter);
            SetParameter("cardelement", cardelementParameter);
            SetParameter("fieldelement", fieldelementParameter);
            SetParameter("tokenname", tokennameParameter);
            SetParameter("tokenvalue", tokenvalueParameter);
        }
    }
    
    /// <summary>
    /// Raised when unpublishing a publication that is not deployed. The key "objectName" is
    /// camel-cased and must keep that spelling in both the template and SetParameter.
    /// </summary>
    public class PublicationNotDeployedException : DalvoviaException
    {
        public PublicationNotDeployedException(string objectNameParameter) : base(ExceptionConstants.ResourceIds.PublicationNotDeployed)
        {
            BaseDescription = "You are not allowed to unpublish publication \"{objectName}\", because it is not deployed.";
            SetParameter("objectName", objectNameParameter);
        }
        /// <summary>
        /// Like the other inner-exception overloads, this one keeps the same template and key as
        /// the constructor above and passes innerException to the base constructor.
        /// </summary>
        public PublicationNotDeployedException(System.Exception innerException, string objectNameParameter) : base(ExceptionConstants.ResourceIds.PublicationNotDeployed, innerException)
        {
            BaseDescription = "You are not allowed to unpublish publication \"{objectName}\", because it is not deployed.";
            SetParameter("objectName", objectNameParameter);
        }
    }

    #endregion General Exceptions
}
