/*
 * Defines the configuration error types raised by this assembly, each as a small subclass of
 * ConfigurationException that fills in a message template and its values. Every constructor passes
 * its matching ExceptionConstants.ResourceIds entry to the base class, sets BaseDescription to a
 * text with {name} placeholders, and then calls SetParameter once for each placeholder. Some
 * constructors also attach RelatedInfo objects to the base list. Each class has a plain
 * constructor and a second one that takes an inner exception first, so a caught failure can be
 * wrapped. The two constructors repeat the same template and the same steps in the same order.
 */
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.RalreRa.Configuration
{
    #region Configuration

    /// <summary>
    /// Reports a token in a condition where an operator was expected. The token, where it was found
    /// and the condition text are stored as message values and are not parsed further here.
    /// </summary>
    internal class MissingOperatorException : ConfigurationException
    {
        /// <summary>
        /// Every argument is a string, including the position, so the caller formats the number
        /// before the call. The three values are stored under keys that match the template's
        /// placeholders.
        /// </summary>
        public MissingOperatorException(string tokenParameter, string positionParameter,
            string conditionparselocationParameter)
            : base(ExceptionConstants.ResourceIds.MissingOperator)
        {
            // The template names the placeholders token, position and conditionparselocation, and
            // the SetParameter keys below use exactly these names. If a placeholder here is
            // renamed without changing its key, the template and its stored value no longer share
            // a name.
            base.BaseDescription = "Missing operator, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            // Keys are written in the order they appear in the template, but each value is stored
            // under its own name, so that order is only for readability.
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Wrapping overload: the inner exception is passed to the base constructor together with
        /// the same resource id, so the cause stays attached while the message stays identical to
        /// the plain constructor.
        /// </summary>
        public MissingOperatorException(System.Exception innerException, string tokenParameter,
            string positionParameter, string conditionparselocationParameter)
            : base(ExceptionConstants.ResourceIds.MissingOperator, innerException)
        {
            // This literal must be kept identical to the one in the plain constructor above. Both
            // constructors set their own copy, so editing only one would give the same error two
            // different texts depending on whether a cause was wrapped.
            base.BaseDescription = "Missing operator, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }

    /// <summary>
    /// General failure during initialization, carrying one free-text reason and no related info.
    /// </summary>
    internal class InitializationFailureException : ConfigurationException
    {
        public InitializationFailureException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InitializationFailure)
        {
            // The reason is appended after a fixed first sentence. For a reason of "Settings file
            // not found." the template would read "Initialization failed. Settings file not
            // found." once the placeholder is filled, so callers should supply a complete
            // sentence.
            base.BaseDescription = "Initialization failed. {reason}";
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Same message as the plain constructor, with the caught exception forwarded to the base
        /// as the inner exception.
        /// </summary>
        public InitializationFailureException(System.Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InitializationFailure, innerException)
        {
            base.BaseDescription = "Initialization failed. {reason}";
            base.SetParameter("reason", reasonParameter);
        }
    }

    #endregion Configuration

    #region GeneralExceptions

    /// <summary>
    /// Raised for an object for which no version was chosen. Besides the object name it carries one
    /// RelatedInfoLogical entry, which is added to the base RelatedInfo list.
    /// </summary>
    internal class NoVersionSelectedException : ConfigurationException
    {
        public NoVersionSelectedException(string objectParameter, RelatedInfoLogical relatedInfoLogical)
            : base(ExceptionConstants.ResourceIds.NoVersionSelected)
        {
            base.BaseDescription = "No version selected for object \"{object}\".";
            base.SetParameter("object", objectParameter);
            // The related info object is added as it is received. This constructor does not check
            // it for null.
            base.RelatedInfo.Add(relatedInfoLogical);
        }

        public NoVersionSelectedException(System.Exception innerException, string objectParameter,
            RelatedInfoLogical relatedInfoLogical)
            : base(ExceptionConstants.ResourceIds.NoVersionSelected, innerException)
        {
            base.BaseDescription = "No version selected for object \"{object}\".";
            base.SetParameter("object", objectParameter);
            base.RelatedInfo.Add(relatedInfoLogical);
        }
    }

    /// <summary>
    /// Reports an object that the Repository does not have in the requested version, language and
    /// resolution. The four identity values become message values, and a
    /// RelatedInfoLanguageIncomplete entry is attached.
    /// </summary>
    internal class ObjectMissingException : ConfigurationException
    {
        public ObjectMissingException(string objectParameter, string versionParameter, string languageParameter,
            string resolutionParameter, RelatedInfoLanguageIncomplete relatedInfoLanguageIncomplete)
            : base(ExceptionConstants.ResourceIds.ObjectMissing)
        {
            // The four values appear in the fixed order object, v, version, language, resolution.
            // For object "Intro", version "3", language "en" and resolution "300" the quoted span
            // would read "Intro v 3 en 300".
            base.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not available in the Repository.";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("resolution", resolutionParameter);
            // This is the only related info entry for this error, and both constructors attach it
            // as their final step.
            base.RelatedInfo.Add(relatedInfoLanguageIncomplete);
        }

        public ObjectMissingException(System.Exception innerException, string objectParameter,
            string versionParameter, string languageParameter, string resolutionParameter,
            RelatedInfoLanguageIncomplete relatedInfoLanguageIncomplete)
            : base(ExceptionConstants.ResourceIds.ObjectMissing, innerException)
        {
            base.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not available in the Repository.";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("resolution", resolutionParameter);
            base.RelatedInfo.Add(relatedInfoLanguageIncomplete);
        }
    }

    /// <summary>
    /// Reports an object that exists but is not released. It carries the same four identity values
    /// as the missing-object error plus the object's current status, and attaches a
    /// RelatedInfoLanguageWithStatus entry.
    /// </summary>
    internal class ObjectNotReleasedException : ConfigurationException
    {
        public ObjectNotReleasedException(string objectParameter, string versionParameter, string languageParameter,
            string resolutionParameter, string statusParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
            : base(ExceptionConstants.ResourceIds.ObjectNotReleased)
        {
            // The status is a plain string, so whatever text the caller passes appears verbatim
            // inside the trailing quotes.
            base.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not released, its current status is \"{status}\".";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("resolution", resolutionParameter);
            base.SetParameter("status", statusParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }

        /// <summary>
        /// Parameter order matches the plain constructor after the leading inner exception, so a
        /// call can be switched to the wrapping form by adding the cause as the first argument.
        /// </summary>
        public ObjectNotReleasedException(System.Exception innerException, string objectParameter, string versionParameter, string languageParameter, 
            string resolutionParameter, string statusParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
            : base(ExceptionConstants.ResourceIds.ObjectNotReleased, innerException)
        {
            base.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not released, its current status is \"{status}\".";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("resolution", resolutionParameter);
            base.SetParameter("status", statusParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }
    }

    /// <summary>
    /// Reports an object whose XML fails validation against its DTD. Unlike the missing and
    /// not-released errors, it has no resolution value. It attaches two related info entries: the
    /// language and status of the object and the XML parse error.
    /// </summary>
    internal class InvalidAccordingToDTDException : ConfigurationException
    {
        public InvalidAccordingToDTDException(string objectParameter, string versionParameter, string languageParameter,
            string parseerrorParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, 
            RelatedInfoXmlParseError relatedInfoXmlParseError)
            : base(ExceptionConstants.ResourceIds.InvalidAccordingToDTD)
        {
            // The parse error text is placed in parentheses after the main sentence, so a long
            // parser message only extends the end of the description.
            base.BaseDescription = "The object \"{object} v {version} {language}\" is invalid against its DTD. ({parseerror})";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("parseerror", parseerrorParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            // Both constructors add the language-with-status entry first and the parse error
            // second. Any change to this sequence should be made in both.
            base.RelatedInfo.Add(relatedInfoXmlParseError);
        }

        public InvalidAccordingToDTDException(System.Exception innerException, string objectParameter,
            string versionParameter, string languageParameter, string parseerrorParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoXmlParseError relatedInfoXmlParseError)
            : base(ExceptionConstants.ResourceIds.InvalidAccordingToDTD, innerException)
        {
            base.BaseDescription = "The object \"{object} v {version} {language}\" is invalid against its DTD. ({parseerror})";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("parseerror", parseerrorParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoXmlParseError);
        }
    }

    /// <summary>
    /// Reports a variable used in an object that could not be resolved. The variable name and the
    /// object identity are stored as values. Related info holds the object's language and status
    /// followed by the variable entry.
    /// </summary>
    internal class VariableNotResolvedException : ConfigurationException
    {
        public VariableNotResolvedException(string variableParameter, string objectParameter, string versionParameter,
            string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, 
            RelatedInfoVariable relatedInfoVariable)
            : base(ExceptionConstants.ResourceIds.VariableNotResolved)
        {
            base.BaseDescription = "The variable \"{variable}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("variable", variableParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            // The variable entry comes after the language-with-status entry, the same order used
            // by the other "used in object" errors below.
            base.RelatedInfo.Add(relatedInfoVariable);
        }

        public VariableNotResolvedException(System.Exception innerException, string variableParameter,
            string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoVariable relatedInfoVariable)
            : base(ExceptionConstants.ResourceIds.VariableNotResolved, innerException)
        {
            base.BaseDescription = "The variable \"{variable}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("variable", variableParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoVariable);
        }
    }

    /// <summary>
    /// Same shape as the unresolved-variable error, but for a conref reference. The conref text is
    /// stored under "conref", and the RelatedInfoConRef entry comes after the language-with-status
    /// entry.
    /// </summary>
    internal class ConrefNotResolvedException : ConfigurationException
    {
        public ConrefNotResolvedException(string conrefParameter, string objectParameter, string versionParameter,
            string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoConRef relatedInfoConRef)
            : base(ExceptionConstants.ResourceIds.ConrefNotResolved)
        {
            base.BaseDescription = "The conref \"{conref}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("conref", conrefParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoConRef);
        }

        public ConrefNotResolvedException(System.Exception innerException, string conrefParameter,
            string objectParameter, string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, 
            RelatedInfoConRef relatedInfoConRef)
            : base(ExceptionConstants.ResourceIds.ConrefNotResolved, innerException)
        {
            base.BaseDescription = "The conref \"{conref}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("conref", conrefParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoConRef);
        }
    }

    /// <summary>
    /// Reports a hyperlink in an object whose target is missing. The template says "could not be
    /// resolved", like the variable, conref and link errors, and only the first placeholder name
    /// and the second related info type differ.
    /// </summary>
    internal class HyperlinkTargetMissingException : ConfigurationException
    {
        public HyperlinkTargetMissingException(string hyperlinkParameter, string objectParameter,
            string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, 
            RelatedInfoHyperlink relatedInfoHyperlink)
            : base(ExceptionConstants.ResourceIds.HyperlinkTargetMissing)
        {
            base.BaseDescription = "The hyperlink \"{hyperlink}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("hyperlink", hyperlinkParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoHyperlink);
        }

        public HyperlinkTargetMissingException(System.Exception innerException, string hyperlinkParameter,
            string objectParameter, string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, 
            RelatedInfoHyperlink relatedInfoHyperlink)
            : base(ExceptionConstants.ResourceIds.HyperlinkTargetMissing, innerException)
        {
            base.BaseDescription = "The hyperlink \"{hyperlink}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("hyperlink", hyperlinkParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoHyperlink);
        }
    }

    /// <summary>
    /// Link variant of the missing-target error. It pairs the link string with a RelatedInfoLink
    /// entry after the language-with-status entry.
    /// </summary>
    internal class LinkTargetMissingException : ConfigurationException
    {
        public LinkTargetMissingException(string linkParameter, string objectParameter, string versionParameter,
            string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoLink relatedInfoLink)
            : base(ExceptionConstants.ResourceIds.LinkTargetMissing)
        {
            base.BaseDescription = "The link \"{link}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("link", linkParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoLink);
        }

        public LinkTargetMissingException(System.Exception innerException, string linkParameter,
            string objectParameter, string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, 
            RelatedInfoLink relatedInfoLink)
            : base(ExceptionConstants.ResourceIds.LinkTargetMissing, innerException)
        {
            base.BaseDescription = "The link \"{link}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            base.SetParameter("link", linkParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoLink);
        }
    }

    /// <summary>
    /// Reports a variable whose value is assigned in this object and also somewhere else. Only this
    /// object's identity is carried; the other assignment location is not a parameter, so the
    /// message cannot name it.
    /// </summary>
    internal class DuplicateVariableAssignmentInPublicationException : ConfigurationException
    {
        public DuplicateVariableAssignmentInPublicationException(string variableParameter, string objectParameter,
            string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, 
            RelatedInfoVariable relatedInfoVariable)
            : base(ExceptionConstants.ResourceIds.DuplicateVariableAssignmentInPublication)
        {
            // The placeholders are variable, object, version and language, which are the four keys
            // set below. No resolution value is used.
            base.BaseDescription = "The value for variable \"{variable}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            base.SetParameter("variable", variableParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoVariable);
        }

        public DuplicateVariableAssignmentInPublicationException(System.Exception innerException,
            string variableParameter, string objectParameter, string versionParameter, string languageParameter,
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoVariable relatedInfoVariable)
            : base(ExceptionConstants.ResourceIds.DuplicateVariableAssignmentInPublication, innerException)
        {
            base.BaseDescription = "The value for variable \"{variable}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            base.SetParameter("variable", variableParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            base.RelatedInfo.Add(relatedInfoVariable);
        }
    }

    /// <summary>
    /// Has no parameters and no related info: the description is a fixed sentence stating that the
    /// publication is a valid release candidate, so this type carries a positive status under the
    /// same exception mechanism.
    /// </summary>
    internal class PublicationIsValidReleaseCandidateException : ConfigurationException
    {
        public PublicationIsValidReleaseCandidateException()
            : base(ExceptionConstants.ResourceIds.PublicationIsValidReleaseCandidate)
        {
            // The only state set is the fixed text. The resource id passed to the base selects
            // this message.
            base.BaseDescription = "This publication is a valid release candidate.";
        }

        public PublicationIsValidReleaseCandidateException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.PublicationIsValidReleaseCandidate, innerException)
        {
            base.BaseDescription = "This publication is a valid release candidate.";
        }
    }

    /// <summary>
    /// Fixed-text message stating that the publication is a draft, with no parameters.
    /// </summary>
    internal class PublicationIsDraftException : ConfigurationException
    {
        public PublicationIsDraftException()
            : base(ExceptionConstants.ResourceIds.PublicationIsDraft)
        {
            base.BaseDescription = "This publication is a draft.";
        }

        public PublicationIsDraftException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.PublicationIsDraft, innerException)
        {
            base.BaseDescription = "This publication is a draft.";
        }
    }

    /// <summary>
    /// Fixed-text message for a publication that has no status report.
    /// </summary>
    internal class PublicationContainsNoStatusReportException : ConfigurationException
    {
        public PublicationContainsNoStatusReportException()
            : base(ExceptionConstants.ResourceIds.PublicationContainsNoStatusReport)
        {
            base.BaseDescription = "This publication contains no status report.";
        }

        public PublicationContainsNoStatusReportException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.PublicationContainsNoStatusReport, innerException)
        {
            base.BaseDescription = "This publication contains no status report.";
        }
    }

    /// <summary>
    /// Reports an image that is unavailable in a given resolution. It takes the same four identity
    /// values as the missing-object error, but the text says "Image" and no related info entry is
    /// attached.
    /// </summary>
    internal class ResolutionUnavailableException : ConfigurationException
    {
        public ResolutionUnavailableException(string objectParameter, string versionParameter, string languageParameter, 
            string resolutionParameter)
            : base(ExceptionConstants.ResourceIds.ResolutionUnavailable)
        {
            // Same "object v version language resolution" layout as the repository messages, so
            // all three render an identity in one shape.
            base.BaseDescription = "Image \"{object} v {version} {language} {resolution}\" is unavailable.";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("resolution", resolutionParameter);
        }

        public ResolutionUnavailableException(System.Exception innerException, string objectParameter,
            string versionParameter, string languageParameter, string resolutionParameter)
            : base(ExceptionConstants.ResourceIds.ResolutionUnavailable, innerException)
        {
            base.BaseDescription = "Image \"{object} v {version} {language} {resolution}\" is unavailable.";
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.SetParameter("resolution", resolutionParameter);
        }
    }

    /// <summary>
    /// Reports a key definition that is also assigned elsewhere. Unlike the duplicate variable
    /// error, it attaches only the language-with-status entry and no key-specific related info, so
    /// the key appears only as the "key" message value.
    /// </summary>
    internal class DuplicateKeyDefinitionInPublicationException : ConfigurationException
    {
        public DuplicateKeyDefinitionInPublicationException(
            string keyParameter, string objectParameter, string versionParameter, string languageParameter,
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
            : base(ExceptionConstants.ResourceIds.DuplicateKeyDefinitionInPublication)
        {
            // The key name goes in the first quoted span and the object identity in the second,
            // following the duplicate variable template.
            base.BaseDescription = "The value for key definition \"{key}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            base.SetParameter("key", keyParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }

        public DuplicateKeyDefinitionInPublicationException(System.Exception innerException, string keyParameter, 
            string objectParameter, string versionParameter, string languageParameter,
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
            : base(ExceptionConstants.ResourceIds.DuplicateKeyDefinitionInPublication, innerException)
        {
            base.BaseDescription = "The value for key definition \"{key}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            base.SetParameter("key", keyParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("language", languageParameter);
            base.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }
    }

    /// <summary>
    /// The StatusReport types that follow take no values and explain how to read a status report.
    /// This one states that the report covers only the objects used in this output.
    /// </summary>
    internal class StatusReportException : ConfigurationException
    {
        public StatusReportException()
            : base(ExceptionConstants.ResourceIds.StatusReport)
        {
            base.BaseDescription = "This report contains only information about the objects used in this output.";
        }

        public StatusReportException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StatusReport, innerException)
        {
            base.BaseDescription = "This report contains only information about the objects used in this output.";
        }
    }

    /// <summary>
    /// Fixed note that the Baseline is shared with other publications, so draft objects outside
    /// this output can still block its release.
    /// </summary>
    internal class StatusReportSharedBaselineException : ConfigurationException
    {
        public StatusReportSharedBaselineException()
            : base(ExceptionConstants.ResourceIds.StatusReportSharedBaseline)
        {
            base.BaseDescription = "The Baseline is shared with other publications. Draft objects that are part of the Baseline but not included in this output will prevent the release of this output.";
        }

        public StatusReportSharedBaselineException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StatusReportSharedBaseline, innerException)
        {
            base.BaseDescription = "The Baseline is shared with other publications. Draft objects that are part of the Baseline but not included in this output will prevent the release of this output.";
        }
    }

    /// <summary>
    /// Fixed note that the output's resolution differs from the publication's working resolution,
    /// so draft images in the working resolution can block release.
    /// </summary>
    internal class StatusReportDifferentResolutionException : ConfigurationException
    {
        public StatusReportDifferentResolutionException()
            : base(ExceptionConstants.ResourceIds.StatusReportDifferentResolution)
        {
            base.BaseDescription = "The resolution used in the output format differs from the working resolution of the publication. Draft images in the working resolution will prevent the release of this output.";
        }

        public StatusReportDifferentResolutionException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StatusReportDifferentResolution, innerException)
        {
            base.BaseDescription = "The resolution used in the output format differs from the working resolution of the publication. Draft images in the working resolution will prevent the release of this output.";
        }
    }

    /// <summary>
    /// Fixed note that the working language is not part of the output, so drafts in that language
    /// can block release.
    /// </summary>
    internal class StatusReportDifferentLanguageException : ConfigurationException
    {
        public StatusReportDifferentLanguageException()
            : base(ExceptionConstants.ResourceIds.StatusReportDifferentLanguage)
        {
            base.BaseDescription = "The working language of the publication is not used in the output. Draft objects in the working language will prevent the release of this output.";
        }

        public StatusReportDifferentLanguageException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StatusReportDifferentLanguage, innerException)
        {
            base.BaseDescription = "The working language of the publication is not used in the output. Draft objects in the working language will prevent the release of this output.";
        }
    }

    /// <summary>
    /// Fixed note that conditional filtering dropped objects from the output, so excluded drafts
    /// can still block release.
    /// </summary>
    internal class StatusReportCondionalFilteringException : ConfigurationException
    {
        public StatusReportCondionalFilteringException()
            : base(ExceptionConstants.ResourceIds.StatusReportCondionalFiltering)
        {
            base.BaseDescription = "Conditional filtering removed some objects from this output. Draft objects not included in this output will prevent the release of this output.";
        }

        public StatusReportCondionalFilteringException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StatusReportCondionalFiltering, innerException)
        {
            base.BaseDescription = "Conditional filtering removed some objects from this output. Draft objects not included in this output will prevent the release of this output.";
        }
    }

    /// <summary>
    /// The StoreResult types report that a result could not be stored, each naming one cause in
    /// fixed text: an invalid context here, then an invalid file location, then an invalid
    /// publication output.
    /// </summary>
    internal class StoreResultInvalidContextException : ConfigurationException
    {
        public StoreResultInvalidContextException()
            : base(ExceptionConstants.ResourceIds.StoreResultInvalidContext)
        {
            base.BaseDescription = "Unable to store the result: Invalid context.";
        }

        public StoreResultInvalidContextException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StoreResultInvalidContext, innerException)
        {
            base.BaseDescription = "Unable to store the result: Invalid context.";
        }
    }

    /// <summary>
    /// Fixed-text message for an invalid file location when storing the result.
    /// </summary>
    internal class StoreResultInvalidFileException : ConfigurationException
    {
        public StoreResultInvalidFileException()
            : base(ExceptionConstants.ResourceIds.StoreResultInvalidFile)
        {
            base.BaseDescription = "Unable to store the result: Invalid file location.";
        }

        public StoreResultInvalidFileException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StoreResultInvalidFile, innerException)
        {
            base.BaseDescription = "Unable to store the result: Invalid file location.";
        }
    }

    /// <summary>
    /// Fixed-text message for an invalid publication output when storing the result.
    /// </summary>
    internal class StoreResultInvalidPubOutputException : ConfigurationException
    {
        public StoreResultInvalidPubOutputException()
            : base(ExceptionConstants.ResourceIds.StoreResultInvalidPubOutput)
        {
            base.BaseDescription = "Unable to store the result: Invalid publication output.";
        }

        public StoreResultInvalidPubOutputException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.StoreResultInvalidPubOutput, innerException)
        {
            base.BaseDescription = "Unable to store the result: Invalid publication output.";
        }
    }
    #endregion GeneralExceptions

    #region OutputExceptions

    /// <summary>
    /// Reports that a publish post-process plugin ended with RejectReleaseCandidate. The text does
    /// not name the plugin, and the constructors take no parameter that could carry it.
    /// </summary>
    internal class PluginDetectedRejectReleaseCandidateException : ConfigurationException
    {
        public PluginDetectedRejectReleaseCandidateException()
            : base(ExceptionConstants.ResourceIds.PluginDetectedRejectReleaseCandidate)
        {
            // This text, unlike the others, has no closing period. It is repeated verbatim in the
            // wrapping constructor below, so both copies should be changed together.
            base.BaseDescription = "One of the publish post process plugins ended with RejectReleaseCandidate";
        }

        public PluginDetectedRejectReleaseCandidateException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.PluginDetectedRejectReleaseCandidate, innerException)
        {
            base.BaseDescription = "One of the publish post process plugins ended with RejectReleaseCandidate";
        }
    }

    #endregion OutputExceptions
}
