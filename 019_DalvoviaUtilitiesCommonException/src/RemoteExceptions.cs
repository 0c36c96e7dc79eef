/*
 * Defines one exception type per error condition around baselines, publications, objects, workflow
 * status, folder security, index terms, plug-ins, translation and configuration, each deriving
 * from DalvoviaException. Every constructor passes a fixed id from ExceptionConstants.ResourceIds
 * to the base constructor, then assigns BaseDescription an English message template in its own
 * body. Where the template has names in braces, it calls SetParameter once per name, using that
 * name as the key and the matching caller argument as the value. Every type has a constructor
 * without and one with an inner exception, and in the latter the inner exception is always the
 * first argument. None of these types keeps fields of its own; all state goes through the base
 * members.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// Thrown when the object is in use on a publication so it can't be deleted
    /// </summary>
    public class ObjectUsedAsResourceException : DalvoviaException
    {
        /// <summary>
        /// Arguments map in order to the object, title and version keys. Because the template
        /// already writes "v." before {version}, a caller passes only the version value, for
        /// example "Intro", "Manual", "2" rather than "v.2".
        /// </summary>
        public ObjectUsedAsResourceException(string objectParameter, string titleParameter, string versionParameter) :
            base(ExceptionConstants.ResourceIds.ObjectUsedAsResource)
        {
            // BaseDescription is set after the base constructor has run with the resource id, so
            // the id and the text belong to the same instance. This text is repeated word for word
            // in the inner-exception overload below, and the two copies must be edited together.
            BaseDescription = "The object \"{object}\" cannot be deleted, because it is used as a resource on the publication \"{title} v.{version}\".";
            // The key strings must match the brace names in the template exactly, including case;
            // "object" here pairs with {object} above.
            SetParameter("object", objectParameter);
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);
        }
        /// <summary>
        /// Same mapping as the three-argument constructor, with the caught exception placed first
        /// and handed to the base together with the resource id.
        /// </summary>
        public ObjectUsedAsResourceException(Exception innerException, string objectParameter, string titleParameter, string versionParameter) :
            base(ExceptionConstants.ResourceIds.ObjectUsedAsResource, innerException)
        {
            // Duplicate of the template in the first constructor; keeping both identical means the
            // message does not depend on which overload was used.
            BaseDescription = "The object \"{object}\" cannot be deleted, because it is used as a resource on the publication \"{title} v.{version}\".";
            SetParameter("object", objectParameter);
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);
        }
    }
    /// <summary>
    /// Thrown when the start baseline is not valid
    /// </summary>
    public class InvalidStartBaselineException : DalvoviaException
    {
        /// <summary>
        /// Takes no arguments because the template has no placeholders, so no SetParameter calls
        /// follow.
        /// </summary>
        public InvalidStartBaselineException() : base(ExceptionConstants.ResourceIds.InvalidStartBaseline)
        {
            // The wording, including "doesn't exists", is the text callers receive; any change
            // must be made in both constructors of this type.
            BaseDescription = "The given StartBaseline doesn't exists.";
        }
        /// <summary>
        /// Wraps a lower-level failure while keeping the same resource id and description as the
        /// parameterless form.
        /// </summary>
        public InvalidStartBaselineException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.InvalidStartBaseline, innerException)
        {
            BaseDescription = "The given StartBaseline doesn't exists.";
        }
    }
    /// <summary>
    /// Thrown when the start baseline is not released
    /// </summary>
    public class StartBaselineNotReleasedException : DalvoviaException
    {
        /// <summary>
        /// Shares the StartBaseline wording style of the type above but uses its own resource id,
        /// so callers can tell a missing baseline from an unreleased one.
        /// </summary>
        public StartBaselineNotReleasedException() : base(ExceptionConstants.ResourceIds.StartBaselineNotReleased)
        {
            BaseDescription = "The given StartBaseline is not released.";
        }
        /// <summary>
        /// The inner exception is forwarded unchanged to the base constructor; this type adds only
        /// the fixed description.
        /// </summary>
        public StartBaselineNotReleasedException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.StartBaselineNotReleased, innerException)
        {
            BaseDescription = "The given StartBaseline is not released.";
        }
    }
    /// <summary>
    /// Thrown when a freeze baseline request came with an xml which has already 'freezed' status
    /// </summary>
    public class BaselineAlreadyReleasedException : DalvoviaException
    {
        /// <summary>
        /// Uses the BaselineAlreadyReleased id, while the description speaks of "frozen", so
        /// released and frozen refer to the same baseline state in these messages.
        /// </summary>
        public BaselineAlreadyReleasedException() : base(ExceptionConstants.ResourceIds.BaselineAlreadyReleased)
        {
            BaseDescription = "The Baseline is already frozen.";
        }

        /// <summary>
        /// Overload for rethrowing with the cause attached; the description stays identical to the
        /// parameterless form.
        /// </summary>
        public BaselineAlreadyReleasedException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.BaselineAlreadyReleased, innerException)
        {
            BaseDescription = "The Baseline is already frozen.";
        }
    }
    /// <summary>
    /// Thrown when a freeze baseline request came with an xml where not all objects have a version
    /// </summary>
    public class NotAllObjectsVersionedException : DalvoviaException
    {
        /// <summary>
        /// No detail about which objects lack a version is carried; the message is fixed, and the
        /// caller has no way to add object names.
        /// </summary>
        public NotAllObjectsVersionedException() : base(ExceptionConstants.ResourceIds.NotAllObjectsVersioned)
        {
            BaseDescription = "There is no version chosen in the Baseline XML for one or more objects.";
        }

        /// <summary>
        /// Same fixed message as above; only the inner exception differs between the two
        /// constructors.
        /// </summary>
        public NotAllObjectsVersionedException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.NotAllObjectsVersioned, innerException)
        {
            BaseDescription = "There is no version chosen in the Baseline XML for one or more objects.";
        }
    }
    /// <summary>
    /// Thrown when a freeze baseline request came with an xml where not all objects are released in source language(s) or in the required resolution
    /// </summary>
    public class NotAllObjectsReleasedException : DalvoviaException
    {
        /// <summary>
        /// The single message covers two conditions, source-language release and required
        /// resolution, so it cannot tell a caller which check failed.
        /// </summary>
        public NotAllObjectsReleasedException() : base(ExceptionConstants.ResourceIds.NotAllObjectsReleased)
        {
            BaseDescription = "Not all objects are released in the source language(s) or in the required resolution.";
        }

        /// <summary>
        /// Keeps the same combined message while chaining the underlying exception through the base
        /// constructor.
        /// </summary>
        public NotAllObjectsReleasedException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.NotAllObjectsReleased, innerException)
        {
            BaseDescription = "Not all objects are released in the source language(s) or in the required resolution.";
        }
    }
    /// <summary>
    /// Thrown when a freeze baseline request came with an xml where not all objects in that Baseline exist
    /// </summary>
    public class NotAllObjectsExistException : DalvoviaException
    {
        /// <summary>
        /// Parameterless: the message names no object, so whoever throws it cannot report which
        /// object is missing.
        /// </summary>
        public NotAllObjectsExistException() : base(ExceptionConstants.ResourceIds.NotAllObjectsExist)
        {
            BaseDescription = "Not all objects used in the Baseline exist in the database.";
        }

        /// <summary>
        /// Mirrors the parameterless constructor with an inner exception added as the first and
        /// only argument.
        /// </summary>
        public NotAllObjectsExistException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.NotAllObjectsExist, innerException)
        {
            BaseDescription = "Not all objects used in the Baseline exist in the database.";
        }
    }
    /// <summary>
    /// Thrown when a delete object request came for an object that is part of a frozen baseline
    /// </summary>
    public class ObjectUsedOnFrozenBaselineException : DalvoviaException
    {
        /// <summary>
        /// Pairs with NotPossibleOnFrozenBaselineException further down, which covers status
        /// changes rather than deletion of objects on a frozen baseline.
        /// </summary>
        public ObjectUsedOnFrozenBaselineException() : base(ExceptionConstants.ResourceIds.ObjectUsedOnFrozenBaseline)
        {
            BaseDescription = "The object is used on a frozen Baseline and cannot be deleted.";
        }

        /// <summary>
        /// Inner-exception overload; the description must stay in step with the one above.
        /// </summary>
        public ObjectUsedOnFrozenBaselineException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.ObjectUsedOnFrozenBaseline, innerException)
        {
            BaseDescription = "The object is used on a frozen Baseline and cannot be deleted.";
        }
    }
    /// <summary>
    /// Thrown when a calc variables request came with a variables xml where there are more than 1 assignments to a variable
    /// </summary>
    public class DuplicateVariableAssignmentException : DalvoviaException
    {
        /// <summary>
        /// No variable name is passed in, so the message cannot say which variable has several
        /// assignments.
        /// </summary>
        public DuplicateVariableAssignmentException() : base(ExceptionConstants.ResourceIds.DuplicateVariableAssignment)
        {
            BaseDescription = "Variable has more than one assignment.";
        }
        /// <summary>
        /// Same fixed text as the parameterless constructor, chaining the cause.
        /// </summary>
        public DuplicateVariableAssignmentException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.DuplicateVariableAssignment, innerException)
        {
            BaseDescription = "Variable has more than one assignment.";
        }
    }
    /// <summary>
    /// Thrown when a calc variables request came with a variables xml where there are no assignments to a variable
    /// </summary>
    public class VariableNotAssignedException : DalvoviaException
    {
        /// <summary>
        /// Counterpart of DuplicateVariableAssignmentException for a variable with zero
        /// assignments; both carry only fixed text.
        /// </summary>
        public VariableNotAssignedException() : base(ExceptionConstants.ResourceIds.VariableNotAssigned)
        {
            BaseDescription = "The variable has no assignment.";
        }

        /// <summary>
        /// Overload that forwards the cause; nothing else differs from the parameterless
        /// constructor.
        /// </summary>
        public VariableNotAssignedException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.VariableNotAssigned, innerException)
        {
            BaseDescription = "The variable has no assignment.";
        }
    }
    /// <summary>
    /// Thrown when the fragments used in a fragment link are missing in the object
    /// </summary>
    public class MissingObjectFragmentsException : DalvoviaException
    {
        /// <summary>
        /// The single argument fills {object}, the name of the object whose fragments are missing.
        /// </summary>
        public MissingObjectFragmentsException(string objectParameter) :
            base(ExceptionConstants.ResourceIds.MissingObjectFragments)
        {
            // Only one placeholder exists here, so exactly one SetParameter call follows; a new
            // brace name would need its own call in both constructors.
            BaseDescription = "The fragments used in a fragment link are missing in the object \"{object}\".";
            SetParameter("object", objectParameter);
        }
        /// <summary>
        /// Inner exception first, then the object value, which is the argument order used by every
        /// parameterised overload in this set.
        /// </summary>
        public MissingObjectFragmentsException(Exception innerException, string objectParameter) :
            base(ExceptionConstants.ResourceIds.MissingObjectFragments, innerException)
        {
            BaseDescription = "The fragments used in a fragment link are missing in the object \"{object}\".";
            SetParameter("object", objectParameter);
        }
    }
    /// <summary>
    /// Raised for an index term entry that has no primary term; it is the first of four index-term
    /// types that all carry only fixed text.
    /// </summary>
    public class PrimaryIndexTermMandatoryException : DalvoviaException
    {
        /// <summary>
        /// The base call sits on the next line, unlike the one-line form used by several types
        /// above; the effect is the same.
        /// </summary>
        public PrimaryIndexTermMandatoryException() :
            base(ExceptionConstants.ResourceIds.PrimaryIndexTermMandatory)
        {
            BaseDescription = "The primary Index term is mandatory.";
        }
        /// <summary>
        /// Carries a cause through to the base while keeping the fixed description.
        /// </summary>
        public PrimaryIndexTermMandatoryException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.PrimaryIndexTermMandatory, innerException)
        {
            BaseDescription = "The primary Index term is mandatory.";
        }
    }
    /// <summary>
    /// Covers the case where a tertiary index term is set but the secondary one is empty, as the
    /// description states.
    /// </summary>
    public class SecondaryIndexTermMandatoryWhenTertiaryException : DalvoviaException
    {
        /// <summary>
        /// No placeholders, so the constructor sets only the resource id and the description.
        /// </summary>
        public SecondaryIndexTermMandatoryWhenTertiaryException() :
            base(ExceptionConstants.ResourceIds.SecondaryIndexTermMandatoryWhenTertiary)
        {
            BaseDescription = "Secondary index term mandatory when a tertiary term is set.";
        }
        /// <summary>
        /// Inner-exception overload with the same wording as the parameterless one.
        /// </summary>
        public SecondaryIndexTermMandatoryWhenTertiaryException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.SecondaryIndexTermMandatoryWhenTertiary, innerException)
        {
            BaseDescription = "Secondary index term mandatory when a tertiary term is set.";
        }
    }
    /// <summary>
    /// Raised when an index term has no anchor; like the other index-term types it takes no detail
    /// arguments.
    /// </summary>
    public class IndexTermAssignedWithoutAnchorException : DalvoviaException
    {
        /// <summary>
        /// Sets the IndexTermAssignedWithoutAnchor id and a fixed message.
        /// </summary>
        public IndexTermAssignedWithoutAnchorException() :
            base(ExceptionConstants.ResourceIds.IndexTermAssignedWithoutAnchor)
        {
            BaseDescription = "Index term assigned without an anchor.";
        }
        /// <summary>
        /// Chains the cause; the description must be kept identical to the constructor above.
        /// </summary>
        public IndexTermAssignedWithoutAnchorException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.IndexTermAssignedWithoutAnchor, innerException)
        {
            BaseDescription = "Index term assigned without an anchor.";
        }
    }
    /// <summary>
    /// The most general of the index-term types; its message does not say which part of the term is
    /// invalid.
    /// </summary>
    public class InvalidIndexTermException : DalvoviaException
    {
        /// <summary>
        /// Fixed description only; callers that need to name the term have no parameter for it
        /// here.
        /// </summary>
        public InvalidIndexTermException() :
            base(ExceptionConstants.ResourceIds.InvalidIndexTerm)
        {
            BaseDescription = "Invalid Index Term.";
        }
        /// <summary>
        /// Same text as the parameterless form, with the cause forwarded.
        /// </summary>
        public InvalidIndexTermException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.InvalidIndexTerm, innerException)
        {
            BaseDescription = "Invalid Index Term.";
        }
    }
    /// <summary>
    /// First of four folder and object security rule types; each carries a fixed message with no
    /// user group or folder name.
    /// </summary>
    public class SecurityRuleViolatedOnOwnerAccessException : DalvoviaException
    {
        /// <summary>
        /// The description states the rule directly: an object's owner must keep read access.
        /// </summary>
        public SecurityRuleViolatedOnOwnerAccessException() :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedOnOwnerAccess)
        {
            BaseDescription = "Owner should have read access on the object.";
        }
        /// <summary>
        /// Inner-exception overload, same rule text.
        /// </summary>
        public SecurityRuleViolatedOnOwnerAccessException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedOnOwnerAccess, innerException)
        {
            BaseDescription = "Owner should have read access on the object.";
        }
    }
    /// <summary>
    /// Covers revoking read access on a folder while subfolders still grant it to that user group.
    /// </summary>
    public class SecurityRuleViolatedInSubFoldersException : DalvoviaException
    {
        /// <summary>
        /// The message tells the user the order of steps to follow: revoke on the subfolders first,
        /// then on this folder.
        /// </summary>
        public SecurityRuleViolatedInSubFoldersException() :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInSubFolders)
        {
            // Long user-facing text; it is duplicated in the overload below and must be changed in
            // both places.
            BaseDescription = "Revoking read access is not allowed: One or more subfolders have granted read access to this user group. Please revoke the read access on the subfolders first.";
        }
        /// <summary>
        /// Same message with the underlying exception attached.
        /// </summary>
        public SecurityRuleViolatedInSubFoldersException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInSubFolders, innerException)
        {
            BaseDescription = "Revoking read access is not allowed: One or more subfolders have granted read access to this user group. Please revoke the read access on the subfolders first.";
        }
    }
    /// <summary>
    /// The opposite direction of the subfolder rule: read access on a subfolder may not exceed that
    /// of its parent folder.
    /// </summary>
    public class SecurityRuleViolatedInParentFolderException : DalvoviaException
    {
        /// <summary>
        /// Fixed text only; the parent folder and user groups are not passed in.
        /// </summary>
        public SecurityRuleViolatedInParentFolderException() :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInParentFolder)
        {
            // The text states the rule that subfolder read access must be the same as or stronger
            // than the parent's; changes here must be mirrored in the overload below.
            BaseDescription = "Granting read access to user groups that have no read access on the parent folder is not allowed. The read access on the subfolder must be the same or stronger than the read access on the parent folder.";
        }
        /// <summary>
        /// Inner-exception overload carrying the same rule text.
        /// </summary>
        public SecurityRuleViolatedInParentFolderException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInParentFolder, innerException)
        {
            BaseDescription = "Granting read access to user groups that have no read access on the parent folder is not allowed. The read access on the subfolder must be the same or stronger than the read access on the parent folder.";
        }
    }
    /// <summary>
    /// Covers a move of an object where source and target folder security settings conflict.
    /// </summary>
    public class SecurityRuleViolatedInTargetFolderException : DalvoviaException
    {
        /// <summary>
        /// No folder names are taken, so the message speaks only of "the target folder" and "the
        /// source folder".
        /// </summary>
        public SecurityRuleViolatedInTargetFolderException() :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInTargetFolder)
        {
            // Template without braces; unlike the other move-related checks, there is nothing to
            // pass to SetParameter.
            BaseDescription = "You cannot move the object: the target folder security settings are conflicting with the ones of the source folder.";
        }
        /// <summary>
        /// Chains the cause while keeping the move-conflict text.
        /// </summary>
        public SecurityRuleViolatedInTargetFolderException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInTargetFolder, innerException)
        {
            BaseDescription = "You cannot move the object: the target folder security settings are conflicting with the ones of the source folder.";
        }
    }
    /// <summary>
    /// Thrown when a plug-in returned an error
    /// </summary>
    public class ErrorRunningPluginException : DalvoviaException
    {
        /// <summary>
        /// Arguments fill {pluginname} and {reason} in that order; the reason is whatever error
        /// text the plug-in produced, placed inside quotes by the template.
        /// </summary>
        public ErrorRunningPluginException(string pluginnameParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ErrorRunningPlugin)
        {
            // Both placeholders are quoted in the template, so callers pass the bare name and
            // reason without adding quotes of their own.
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: \"{reason}\"";
            // Key "pluginname" is written in lower case and as one word, matching {pluginname};
            // the same key is used by the other plug-in types below.
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Same two values after the inner exception, matching the key order of the constructor
        /// above.
        /// </summary>
        public ErrorRunningPluginException(Exception innerException, string pluginnameParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ErrorRunningPlugin, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: \"{reason}\"";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Thrown when a plug-in encountered a value more than once for a field
    /// </summary>
    public class PluginDuplicateValueException : DalvoviaException
    {
        /// <summary>
        /// Three values fill {pluginname}, {value} and {field}; note the constructor order puts
        /// value before field, while the sentence names the value first and the field last.
        /// </summary>
        public PluginDuplicateValueException(string pluginnameParameter, string valueParameter, string fieldParameter) :
            base(ExceptionConstants.ResourceIds.PluginDuplicateValue)
        {
            // All three placeholders are quoted, so the caller passes raw text for each.
            BaseDescription = "The plug-in \"{pluginname}\" encountered the value \"{value}\" more than once for field \"{field}\".";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("value", valueParameter);
            SetParameter("field", fieldParameter);
        }
        /// <summary>
        /// The inner exception comes first and the three strings follow in the same order as the
        /// plain constructor; swapping value and field would put them in the wrong places in the
        /// sentence.
        /// </summary>
        public PluginDuplicateValueException(Exception innerException, string pluginnameParameter, string valueParameter, string fieldParameter) :
            base(ExceptionConstants.ResourceIds.PluginDuplicateValue, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" encountered the value \"{value}\" more than once for field \"{field}\".";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("value", valueParameter);
            SetParameter("field", fieldParameter);
        }
    }
    /// <summary>
    /// Thrown when a conref range on an element only contains a conrefend attribute and is missing the conref attribute
    /// </summary>
    public class PluginMissingConrefBeginException : DalvoviaException
    {
        /// <summary>
        /// Seven strings map in order to pluginname, object, version, language, xmlelementname,
        /// xmlattributevalue and reason. For example, arguments "P", "Topic", "3", "en", "step",
        /// "#x", "" put Topic, 3 and en together as "Topic v 3 en" inside one pair of quotes.
        /// </summary>
        public PluginMissingConrefBeginException(string pluginnameParameter, string objectParameter, string versionParameter, string languageParameter, string xmlelementnameParameter, string xmlattributevalueParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.PluginMissingConrefBegin)
        {
            // {reason} is the only unquoted placeholder and sits after the last sentence, so it is
            // appended as extra text after the fixed part of the message.
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: The conref range used in object \"{object} v {version} {language}\" on the \"{xmlelementname}\" element is missing a conref attribute; it only contains a conrefend with value \"{xmlattributevalue}\". {reason}";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("object", objectParameter);
            SetParameter("version", versionParameter);
            SetParameter("language", languageParameter);
            SetParameter("xmlelementname", xmlelementnameParameter);
            SetParameter("xmlattributevalue", xmlattributevalueParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Same seven values after the inner exception; any new placeholder in the template needs a
        /// parameter and a SetParameter call in both constructors.
        /// </summary>
        public PluginMissingConrefBeginException(Exception innerException, string pluginnameParameter, string objectParameter, string versionParameter, string languageParameter, string xmlelementnameParameter, string xmlattributevalueParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.PluginMissingConrefBegin, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: The conref range used in object \"{object} v {version} {language}\" on the \"{xmlelementname}\" element is missing a conref attribute; it only contains a conrefend with value \"{xmlattributevalue}\". {reason}";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("object", objectParameter);
            SetParameter("version", versionParameter);
            SetParameter("language", languageParameter);
            SetParameter("xmlelementname", xmlelementnameParameter);
            SetParameter("xmlattributevalue", xmlattributevalueParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    ///  Thrown when the object data contains a reference to a reusable object that cannot be found.
    /// </summary>
    public class InvalidReusableObjectReferenceException : DalvoviaException
    {
        /// <summary>
        /// Fixed message with no reference id, so the missing reusable object cannot be named in
        /// the error.
        /// </summary>
        public InvalidReusableObjectReferenceException() :
            base(ExceptionConstants.ResourceIds.InvalidReusableObjectReference)
        {
            BaseDescription = "The object data contains a reference to a non-existing reusable reference.";
        }
        /// <summary>
        /// Forwards the cause while keeping the same description.
        /// </summary>
        public InvalidReusableObjectReferenceException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.InvalidReusableObjectReference, innerException)
        {
            BaseDescription = "The object data contains a reference to a non-existing reusable reference.";
        }
    }

    /// <summary>
    ///  Thrown when element reuse is started from a version that is not the latest version.
    /// </summary>
    public class ReuseNotOnLatestVersionException : DalvoviaException
    {
        /// <summary>
        /// Carries only the rule text: reuse starts from the latest version of a library topic.
        /// </summary>
        public ReuseNotOnLatestVersionException() :
            base(ExceptionConstants.ResourceIds.ReuseNotOnLatestVersion)
        {
            BaseDescription = "Element reuse may only be started from the latest version of a library topic.";
        }
        /// <summary>
        /// Inner-exception overload of the same rule.
        /// </summary>
        public ReuseNotOnLatestVersionException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.ReuseNotOnLatestVersion, innerException)
        {
            BaseDescription = "Element reuse may only be started from the latest version of a library topic.";
        }
    }

    /// <summary>
    ///  Thrown when the language is not found for the reused element.
    /// </summary>
    public class LanguageNotAvailableUnderLatestVersionOfReusableObjectException : DalvoviaException
    {
        /// <summary>
        /// No language code is passed, so the message does not say which language is missing.
        /// </summary>
        public LanguageNotAvailableUnderLatestVersionOfReusableObjectException() :
            base(ExceptionConstants.ResourceIds.LanguageNotAvailableUnderLatestVersionOfReusableObject)
        {
            BaseDescription = "Language not found for the reused element.";
        }
        /// <summary>
        /// Same short message as above, with the cause chained through the base constructor.
        /// </summary>
        public LanguageNotAvailableUnderLatestVersionOfReusableObjectException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.LanguageNotAvailableUnderLatestVersionOfReusableObject, innerException)
        {
            BaseDescription = "Language not found for the reused element.";
        }
    }
    /// <summary>
    /// Raised when translation management cannot start because no object is released in a source
    /// language.
    /// </summary>
    public class NoReleasedSourceDocumentFoundException : DalvoviaException
    {
        /// <summary>
        /// The message names Translation Management directly, so it is meant for that start-up
        /// path.
        /// </summary>
        public NoReleasedSourceDocumentFoundException() :
            base(ExceptionConstants.ResourceIds.NoReleasedSourceDocumentFound)
        {
            BaseDescription = "Translation Management could not be started. No released object found in the source language(s).";
        }
        /// <summary>
        /// Inner-exception overload with the identical translation-start text.
        /// </summary>
        public NoReleasedSourceDocumentFoundException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.NoReleasedSourceDocumentFound, innerException)
        {
            BaseDescription = "Translation Management could not be started. No released object found in the source language(s).";
        }
    }

    /// <summary>
    ///  Thrown when request to set a system field.
    /// </summary>
    public class SystemFieldCannotBeSetException : DalvoviaException
    {
        /// <summary>
        /// No field name is taken, so the message cannot say which system field was targeted.
        /// </summary>
        public SystemFieldCannotBeSetException() :
            base(ExceptionConstants.ResourceIds.SystemFieldCannotBeSet)
        {
            BaseDescription = "Unable to set a system field.";
        }
        /// <summary>
        /// Chains the cause; the text is the same as the parameterless form.
        /// </summary>
        public SystemFieldCannotBeSetException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.SystemFieldCannotBeSet, innerException)
        {
            BaseDescription = "Unable to set a system field.";
        }
    }

    /// <summary>
    /// This exception is thrown when a user tries to use an Application whilst Not allowed for him/her.
    /// </summary>
    public class NotEnoughRightsException : DalvoviaException
    {
        /// <summary>
        /// The message speaks of starting "the application" without naming it.
        /// </summary>
        public NotEnoughRightsException() :
            base(ExceptionConstants.ResourceIds.NotEnoughRights)
        {
            BaseDescription = "You do not have enough rights to start the application.";
        }
        /// <summary>
        /// Same rights message, with the inner exception forwarded.
        /// </summary>
        public NotEnoughRightsException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.NotEnoughRights, innerException)
        {
            BaseDescription = "You do not have enough rights to start the application.";
        }
    }

    /// <summary>
    /// This exception is thrown to signal that the user has been logged out.
    /// </summary>
    public class SuccessfullyLoggedOutException : DalvoviaException
    {
        /// <summary>
        /// Although derived from DalvoviaException, the message reports a successful logout rather
        /// than a failure, so a handler has to recognise this type to avoid treating it as an
        /// error.
        /// </summary>
        public SuccessfullyLoggedOutException() :
            base(ExceptionConstants.ResourceIds.SuccessfullyLoggedOut)
        {
            BaseDescription = "You have successfully been logged out.";
        }
        /// <summary>
        /// Inner-exception overload with the same logout text.
        /// </summary>
        public SuccessfullyLoggedOutException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.SuccessfullyLoggedOut, innerException)
        {
            BaseDescription = "You have successfully been logged out.";
        }
    }

    /// <summary>
    /// This exception is thrown when a particular part of the configuration ({value}) done for the application ({object}) is invalid.
    /// </summary>
    public class InvalidConfigurationPartException : DalvoviaException
    {
        /// <summary>
        /// {object} appears in the template without quotes and in front of a quoted {value}, so the
        /// first argument is a word naming a kind of setting and the second is the configured
        /// value, for example "field" and "Title".
        /// </summary>
        public InvalidConfigurationPartException(string objectParameter, string valueParameter) :
            base(ExceptionConstants.ResourceIds.InvalidConfigurationPart)
        {
            // The message ends by sending the user to a system administrator; it has no room for a
            // technical reason.
            BaseDescription = "The {object} \"{value}\" is configured incorrect. Please contact your system administrator.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
        /// <summary>
        /// Inner exception first, then object and value in the same order as the plain constructor.
        /// </summary>
        public InvalidConfigurationPartException(Exception innerException, string objectParameter, string valueParameter) :
            base(ExceptionConstants.ResourceIds.InvalidConfigurationPart, innerException)
        {
            BaseDescription = "The {object} \"{value}\" is configured incorrect. Please contact your system administrator.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
    }
    /// <summary>
    /// This exception is thrown when an error was raised without an error number.
    /// </summary>
    public class NoErrorNumberException : DalvoviaException
    {
        /// <summary>
        /// Used where an error arrived without a number, so the message itself carries no number.
        /// </summary>
        public NoErrorNumberException() :
            base(ExceptionConstants.ResourceIds.NoErrorNumber)
        {
            BaseDescription = "An error was raised, but no error number was available.";
        }
        /// <summary>
        /// Same fixed text, with the original exception chained.
        /// </summary>
        public NoErrorNumberException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.NoErrorNumber, innerException)
        {
            BaseDescription = "An error was raised, but no error number was available.";
        }
    }
    /// <summary>
    /// This exception is thrown every time RegisterEvent or RegisterMail is called from a pro-active process to send a signal.  Therefor it is considered safest when all (background) processes consider this exception as "proper behaviour", as else we risk our background processes to stop working.
    /// </summary>
    public class RegisterEventException : DalvoviaException
    {
        /// <summary>
        /// The single argument fills {eventtype}; the message reports that a background process was
        /// launched, so it describes an outcome that already happened.
        /// </summary>
        public RegisterEventException(string eventtypeParameter) :
            base(ExceptionConstants.ResourceIds.RegisterEvent)
        {
            // {eventtype} is quoted in the template, so the caller passes the plain event type
            // name.
            BaseDescription = "The event \"{eventtype}\" is raised. The corresponding background process is launched.";
            SetParameter("eventtype", eventtypeParameter);
        }
        /// <summary>
        /// Same event type key, with the inner exception in front as in the other overloads.
        /// </summary>
        public RegisterEventException(Exception innerException, string eventtypeParameter) :
            base(ExceptionConstants.ResourceIds.RegisterEvent, innerException)
        {
            BaseDescription = "The event \"{eventtype}\" is raised. The corresponding background process is launched.";
            SetParameter("eventtype", eventtypeParameter);
        }
    }
    
    /// <summary>
    /// This exception is thrown when an action is completed but errors or warnings were logged
    /// </summary>
    public class TerminatedWithErrorsOrWarningsException : DalvoviaException
    {
        /// <summary>
        /// The message marks the action as completed while reporting logged problems, so catching
        /// code should not assume the action was undone.
        /// </summary>
        public TerminatedWithErrorsOrWarningsException() :
            base(ExceptionConstants.ResourceIds.TerminatedWithErrorsOrWarnings)
        {
            BaseDescription = "The action is completed but errors or warnings are logged...";
        }

        /// <summary>
        /// Inner-exception overload with the identical completion text.
        /// </summary>
        public TerminatedWithErrorsOrWarningsException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.TerminatedWithErrorsOrWarnings, innerException)
        {
            BaseDescription = "The action is completed but errors or warnings are logged...";
        }
    }

    /// <summary>
    /// This exception is thrown when user tries to update an object that is in a status where it may not be updated.
    /// </summary>
    public class UpdateViolatedWorkflowException : DalvoviaException
    {
        /// <summary>
        /// The status argument fills {status}, which is not quoted in the template and ends the
        /// sentence before its final full stop.
        /// </summary>
        public UpdateViolatedWorkflowException(string statusParameter) :
            base(ExceptionConstants.ResourceIds.UpdateViolatedWorkflow)
        {
            // One placeholder, one SetParameter call; both constructors must stay in step.
            BaseDescription = "You are not allowed to update this object in this stage of the workflow. The object is currently in the status {status}.";
            SetParameter("status", statusParameter);
        }
        /// <summary>
        /// Cause first, then the status value.
        /// </summary>
        public UpdateViolatedWorkflowException(Exception innerException, string statusParameter) :
            base(ExceptionConstants.ResourceIds.UpdateViolatedWorkflow, innerException)
        {
            BaseDescription = "You are not allowed to update this object in this stage of the workflow. The object is currently in the status {status}.";
            SetParameter("status", statusParameter);
        }
    }
    /// <summary>
    /// This exception is thrown when user tries to create an object whilst not having rights or no initial status is defined.
    /// </summary>
    public class CreateViolatedWorkflowException : DalvoviaException
    {
        /// <summary>
        /// The single message covers two causes, missing create rights or no initial status, so a
        /// caller cannot tell them apart from this type.
        /// </summary>
        public CreateViolatedWorkflowException() :
            base(ExceptionConstants.ResourceIds.CreateViolatedWorkflow)
        {
            BaseDescription = "You have either insufficient rights to create new objects in this status or no initial status is defined.";
        }
        /// <summary>
        /// Inner-exception overload with the same combined message.
        /// </summary>
        public CreateViolatedWorkflowException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.CreateViolatedWorkflow, innerException)
        {
            BaseDescription = "You have either insufficient rights to create new objects in this status or no initial status is defined.";
        }
    }
    
    /// <summary>Used when Terminology is not highest version</summary>
    public class TerminologyUpdateFailedException : DalvoviaException
    {
        /// <summary>
        /// The description explains the rule: terminology updates apply only to the highest version
        /// in the branch.
        /// </summary>
        public TerminologyUpdateFailedException() :
            base(ExceptionConstants.ResourceIds.TerminologyUpdateFailed)
        {
            BaseDescription = "The terminology update can only be performed on the highest version in the branch.";
        }
        /// <summary>
        /// Chains the cause and keeps the same rule text.
        /// </summary>
        public TerminologyUpdateFailedException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.TerminologyUpdateFailed, innerException)
        {
            BaseDescription = "The terminology update can only be performed on the highest version in the branch.";
        }
    }
    
    /// <summary>This exception is thrown when user tries to update the status of an object which is checked out.</summary>
    public class InvalidStatusTransitionDueToCheckoutException : DalvoviaException
    {
        /// <summary>
        /// The object argument fills the quoted {object} in the checked-out message.
        /// </summary>
        public InvalidStatusTransitionDueToCheckoutException(string objectParameter) :
            base(ExceptionConstants.ResourceIds.InvalidStatusTransitionDueToCheckout)
        {
            // Exactly one placeholder, set on the next line.
            BaseDescription = "The object \"{object}\" cannot be moved to the requested status because it is checked out.";
            SetParameter("object", objectParameter);
        }
        /// <summary>
        /// Cause first, then the object value, matching the other object-bearing overloads.
        /// </summary>
        public InvalidStatusTransitionDueToCheckoutException(Exception innerException, string objectParameter) :
            base(ExceptionConstants.ResourceIds.InvalidStatusTransitionDueToCheckout, innerException)   
        {
            BaseDescription = "The object \"{object}\" cannot be moved to the requested status because it is checked out.";
            SetParameter("object", objectParameter);
        }
    }
    /// <summary>This exception is thrown when user tries to update the status of an object to a draft status</summary>
    public class OnlyPossibleOnSourceLanguageException : DalvoviaException
    {
        /// <summary>
        /// The message states the blocked transition: a translated object cannot go from a released
        /// status back to a draft status.
        /// </summary>
        public OnlyPossibleOnSourceLanguageException() :
            base(ExceptionConstants.ResourceIds.OnlyPossibleOnSourceLanguage)
        {
            BaseDescription = "Moving a translated object from a released status to a draft status is not possible.";
        }
        /// <summary>
        /// Inner-exception overload of the same message.
        /// </summary>
        public OnlyPossibleOnSourceLanguageException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.OnlyPossibleOnSourceLanguage, innerException)
        {
            BaseDescription = "Moving a translated object from a released status to a draft status is not possible.";
        }
    }
    /// <summary>This exception is thrown when user tries to move an object to a new status (due to the workflow definition) when object is already part of a released baseline.</summary>
    public class NotPossibleOnFrozenBaselineException : DalvoviaException
    {
        /// <summary>
        /// The delete counterpart is ObjectUsedOnFrozenBaselineException above; this one covers
        /// status changes.
        /// </summary>
        public NotPossibleOnFrozenBaselineException() :
            base(ExceptionConstants.ResourceIds.NotPossibleOnFrozenBaseline)
        {
            BaseDescription = "The object cannot be moved to the new status because it is part of a frozen Baseline.";
        }
        /// <summary>
        /// Same frozen-baseline text with the cause attached.
        /// </summary>
        public NotPossibleOnFrozenBaselineException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.NotPossibleOnFrozenBaseline, innerException)
        {
            BaseDescription = "The object cannot be moved to the new status because it is part of a frozen Baseline.";
        }
    }
    /// <summary>This exception is thrown when the update would result in a release without source.</summary>
    public class ReplaceAllLanguagesNotAllowedException : DalvoviaException
    {
        /// <summary>
        /// Both arguments are whole language values, old then new; the message requires at least
        /// one language to appear in both.
        /// </summary>
        public ReplaceAllLanguagesNotAllowedException(string oldvalueParameter, string newvalueParameter) :
            base(ExceptionConstants.ResourceIds.ReplaceAllLanguagesNotAllowed)
        {
            // The two placeholders are quoted, so callers pass the raw language values without
            // quotes.
            BaseDescription = "You are not allowed to replace ALL existing languages \"{oldvalue}\" with a completely new value \"{newvalue}\". At least one language should be in the old and new value.";
            SetParameter("oldvalue", oldvalueParameter);
            SetParameter("newvalue", newvalueParameter);
        }
        /// <summary>
        /// Cause first, then old and new values in the same order as the plain constructor.
        /// </summary>
        public ReplaceAllLanguagesNotAllowedException(Exception innerException, string oldvalueParameter, string newvalueParameter) :
            base(ExceptionConstants.ResourceIds.ReplaceAllLanguagesNotAllowed, innerException)
        {
            BaseDescription = "You are not allowed to replace ALL existing languages \"{oldvalue}\" with a completely new value \"{newvalue}\". At least one language should be in the old and new value.";
            SetParameter("oldvalue", oldvalueParameter);
            SetParameter("newvalue", newvalueParameter);
        }
    }
    
    /// <summary>This exception is thrown when user tries to make a change which is not allowed because of the status.</summary>
    public class InvalidStatusForActionException : DalvoviaException
    {
        /// <summary>
        /// Generic status block with no status name, unlike UpdateViolatedWorkflowException, which
        /// reports the current status.
        /// </summary>
        public InvalidStatusForActionException() :
            base(ExceptionConstants.ResourceIds.InvalidStatusForAction)
        {
            BaseDescription = "The status of this object prevents to complete this operation.";
        }
        /// <summary>
        /// Same generic message, with the inner exception forwarded.
        /// </summary>
        public InvalidStatusForActionException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.InvalidStatusForAction, innerException)
        {
            BaseDescription = "The status of this object prevents to complete this operation.";
        }
    }
    
    /// <summary>This exception is thrown when user tries to make a change which is not allowed because the object is released.</summary>
    public class ObjectIsReleasedException : DalvoviaException
    {
        /// <summary>
        /// Chains to the two-argument constructor with string.Empty as the reason, so the template
        /// and SetParameter calls for this path live in one place.
        /// </summary>
        public ObjectIsReleasedException(string objectParameter) :
            this(objectParameter, string.Empty)
        {
        }
        /// <summary>
        /// Sets both keys, so the reason key is always given a value even when the one-argument
        /// form is used.
        /// </summary>
        public ObjectIsReleasedException(string objectParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ObjectIsReleased)
        {
            // {reason} follows the fixed sentence, so the caller can add an explanation after the
            // statement that the object is released.
            BaseDescription = "The object \"{object}\" is released. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Does not chain to the other constructors, because those cannot pass the inner exception;
        /// its template must be kept identical by hand.
        /// </summary>
        public ObjectIsReleasedException(Exception innerException, string objectParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ObjectIsReleased, innerException)
        {
            BaseDescription = "The object \"{object}\" is released. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    
    /// <summary>This exception is thrown when an object has not the expected type.</summary>
    public class InvalidObjectTypeException : DalvoviaException
    {
        /// <summary>
        /// First argument fills {object} with the type that was found, second fills {expected} with
        /// the type that was required; swapping them would reverse the meaning of the message.
        /// </summary>
        public InvalidObjectTypeException(string objectParameter, string expectedParameter) :
            base(ExceptionConstants.ResourceIds.InvalidObjectType)
        {
            // Both placeholders are quoted, so the caller passes the bare type names.
            BaseDescription = "Invalid object type \"{object}\". Expected \"{expected}\" type.";
            SetParameter("object", objectParameter);
            SetParameter("expected", expectedParameter);
        }
        /// <summary>
        /// Cause first, then the found and expected types in the same order as the plain
        /// constructor.
        /// </summary>
        public InvalidObjectTypeException(Exception innerException, string objectParameter, string expectedParameter) :
            base(ExceptionConstants.ResourceIds.InvalidObjectType, innerException)
        {
            BaseDescription = "Invalid object type \"{object}\". Expected \"{expected}\" type.";
            SetParameter("object", objectParameter);
            SetParameter("expected", expectedParameter);
        }
    }
    /// <summary>
    ///  Thrown when a baseline cannot be frozen because no map is added to the publication
    /// </summary>
    public class FreezeFailureMasterRefMissingException : DalvoviaException
    {
        /// <summary>
        /// Four values map in order to title, version, cardid and cardelement; the last two are
        /// written after the "c:" and "ce:" prefixes in the template, so callers pass bare values
        /// such as "123" and "45".
        /// </summary>
        public FreezeFailureMasterRefMissingException(string titleParameter, string versionParameter, string cardidParameter, string cardelementParameter) :
            base(ExceptionConstants.ResourceIds.FreezeFailureMasterRefMissing)
        {
            // The bracketed part at the end holds the two identifiers after the readable sentence
            // about the publication.
            BaseDescription = "Unable to freeze Baseline. No map is added to publication \"{title} v.{version}\". [c:{cardid} ce:{cardelement}]";
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);
            SetParameter("cardid", cardidParameter);
            SetParameter("cardelement", cardelementParameter);
        }
        /// <summary>
        /// Same four values after the inner exception; order matters because all four are plain
        /// strings and the compiler cannot catch a swap.
        /// </summary>
        public FreezeFailureMasterRefMissingException(Exception innerException, string titleParameter, string versionParameter, string cardidParameter, string cardelementParameter) :
            base(ExceptionConstants.ResourceIds.FreezeFailureMasterRefMissing, innerException)
        {
            BaseDescription = "Unable to freeze Baseline. No map is added to publication \"{title} v.{version}\". [c:{cardid} ce:{cardelement}]";
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);
            SetParameter("cardid", cardidParameter);
            SetParameter("cardelement", cardelementParameter);
        }
    }
    /// <summary>
    /// Thrown when the object is added as map on a publication so it can't be deleted
    /// </summary>
    public class ObjectUsedAsMasterRefException : DalvoviaException
    {
        /// <summary>
        /// Same argument order as ObjectUsedAsResourceException at the top, but for an object added
        /// as a map rather than used as a resource.
        /// </summary>
        public ObjectUsedAsMasterRefException(string objectParameter, string titleParameter, string versionParameter) :
            base(ExceptionConstants.ResourceIds.ObjectUsedAsMasterRef)
        {
            // As in the resource variant, "v." is part of the template, so the caller passes only
            // the version value.
            BaseDescription = "The object \"{object}\" cannot be deleted, because it is added as map on the publication \"{title} v.{version}\".";
            SetParameter("object", objectParameter);
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);
        }
        /// <summary>
        /// Cause first, then object, title and version.
        /// </summary>
        public ObjectUsedAsMasterRefException(Exception innerException, string objectParameter, string titleParameter, string versionParameter) :
            base(ExceptionConstants.ResourceIds.ObjectUsedAsMasterRef, innerException)
        {
            BaseDescription = "The object \"{object}\" cannot be deleted, because it is added as map on the publication \"{title} v.{version}\".";
            SetParameter("object", objectParameter);
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);
        }
    }
    /// <summary>Thrown when an identifier exceeds the maximum length</summary>
    public class LogicalIdTooLongException : DalvoviaException
    {
        /// <summary>
        /// The length is taken as a string, so the caller formats the limit itself, for example
        /// passing "50" for a 50-character limit; the template supplies the word "characters".
        /// </summary>
        public LogicalIdTooLongException(string valueParameter, string lengthParameter) :
            base(ExceptionConstants.ResourceIds.LogicalIdTooLong)
        {
            // {value} is quoted and {length} is not, so the identifier is shown in quotes and the
            // limit as a plain number.
            BaseDescription = "The identifier \"{value}\" exceeds the limit of {length} characters.";
            SetParameter("value", valueParameter);
            SetParameter("length", lengthParameter);
        }
        /// <summary>
        /// Cause first, then the identifier and the limit string, as in the plain constructor.
        /// </summary>
        public LogicalIdTooLongException(Exception innerException, string valueParameter, string lengthParameter) :
            base(ExceptionConstants.ResourceIds.LogicalIdTooLong, innerException)
        {
            BaseDescription = "The identifier \"{value}\" exceeds the limit of {length} characters.";
            SetParameter("value", valueParameter);
            SetParameter("length", lengthParameter);
        }
    }

    /// <summary>
    /// Thrown when there is no FromLanguage specified for the requested language(s)
    /// </summary>
    public class TranslationMgmtFromLanguageMissingException : DalvoviaException
    {
        /// <summary>
        /// The value fills the quoted list of requested languages that lack a FromLanguage in the
        /// Translation Management XML.
        /// </summary>
        public TranslationMgmtFromLanguageMissingException(string valueParameter) :
            base(ExceptionConstants.ResourceIds.TranslationMgmtFromLanguageMissing)
        {
            // The inner quotes around FromLanguage are escaped, so that word appears in quotes in
            // the message as well as the value.
            BaseDescription = "There is no \"FromLanguage\" specified in the Translation Management XML for the requested language(s) \"{value}\".";
            SetParameter("value", valueParameter);
        }
        /// <summary>
        /// Inner exception first, then the language value.
        /// </summary>
        public TranslationMgmtFromLanguageMissingException(Exception innerException, string valueParameter) :
            base(ExceptionConstants.ResourceIds.TranslationMgmtFromLanguageMissing, innerException)
        {
            BaseDescription = "There is no \"FromLanguage\" specified in the Translation Management XML for the requested language(s) \"{value}\".";
            SetParameter("value", valueParameter);
        }
    }
    /// <summary>
    /// Thrown when the Inbox configuration has been modified by another user in the meanwhile
    /// </summary>
    public class InboxConfModifiedByOtherUserException : DalvoviaException
    {
        /// <summary>
        /// Fixed message with no user name, so the other user is not identified.
        /// </summary>
        public InboxConfModifiedByOtherUserException() : base(ExceptionConstants.ResourceIds.InboxConfModifiedByOtherUser)
        {
            BaseDescription = "The Inbox configuration has been modified by another user in the meanwhile.";
        }
        /// <summary>
        /// Same concurrent-modification message, with the cause forwarded.
        /// </summary>
        public InboxConfModifiedByOtherUserException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.InboxConfModifiedByOtherUser, innerException)
        {
            BaseDescription = "The Inbox configuration has been modified by another user in the meanwhile.";
        }
    }
    /// <summary>
    /// Thrown when a freeze baseline was cancelled while the baseline was not yet frozen.
    /// </summary>
    public class BaselineNotReleasedException : DalvoviaException
    {
        /// <summary>
        /// Opposite of BaselineAlreadyReleasedException above: one reports a frozen baseline, this
        /// one a baseline that is not frozen.
        /// </summary>
        public BaselineNotReleasedException() : base(ExceptionConstants.ResourceIds.BaselineNotReleased)
        {
            BaseDescription = "The Baseline is not frozen.";
        }
        /// <summary>
        /// Inner-exception overload with the same text.
        /// </summary>
        public BaselineNotReleasedException(Exception innerException) :
            base(ExceptionConstants.ResourceIds.BaselineNotReleased, innerException)
        {
            BaseDescription = "The Baseline is not frozen.";
        }
    }
    /// <summary>
    /// This exception is thrown when the release update would result in a language being changed to another language.
    /// </summary>
    public class ReplaceLanguageNotAllowedException : DalvoviaException
    {
        /// <summary>
        /// Only the old language is taken, unlike ReplaceAllLanguagesNotAllowedException, which
        /// also reports the new value.
        /// </summary>
        public ReplaceLanguageNotAllowedException(string oldvalueParameter) :
            base(ExceptionConstants.ResourceIds.ReplaceLanguageNotAllowed)
        {
            // A single quoted placeholder; the replacement language is not part of the message.
            BaseDescription = "You are not allowed to replace existing language \"{oldvalue}\".";
            SetParameter("oldvalue", oldvalueParameter);
        }
        /// <summary>
        /// Cause first, then the old language value.
        /// </summary>
        public ReplaceLanguageNotAllowedException(Exception innerException, string oldvalueParameter) :
            base(ExceptionConstants.ResourceIds.ReplaceLanguageNotAllowed, innerException)
        {
            BaseDescription = "You are not allowed to replace existing language \"{oldvalue}\".";
            SetParameter("oldvalue", oldvalueParameter);
        }
    }
}
