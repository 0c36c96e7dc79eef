/*
 * Defines the exceptions for objects in the Repository: no version selected, object missing,
 * object not released, invalid against its DTD, and unresolved variables, conrefs, hyperlinks and
 * links. As with the condition exceptions, each constructor hands a resource id, and optionally an
 * inner exception, to DalvoviaException, sets a braced template and binds each placeholder with
 * SetParameter. In addition, each constructor appends one or two related-info objects to the
 * base's RelatedInfo collection after the parameters are set, so one exception carries both
 * message values and separate related-info items. Both constructors of a class bind the same keys
 * and add the same related-info items in the same order.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// rep - No version selected for object "<object>".
    /// </summary>
    [Serializable]
    public class NoVersionSelectedException : DalvoviaException
    {
        /// <summary>
        /// Binds only the object name, since the template has no version slot, and adds
        /// relatedInfoLogical as the single related-info entry.
        /// </summary>
        public NoVersionSelectedException(
            string objectParameter, RelatedInfoLogical relatedInfoLogical)
        : base(ExceptionConstants.ResourceIds.NoVersionSelected)
        {
            this.BaseDescription = "No version selected for object \"{object}\".";
            this.SetParameter("object", objectParameter);
            // The item is added exactly as the caller passed it; this constructor performs no null
            // check before adding.
            this.RelatedInfo.Add(relatedInfoLogical);
        }

        /// <summary>
        /// Inner-exception form; binds object and adds the logical related-info item just as the
        /// plain constructor does.
        /// </summary>
        public NoVersionSelectedException(
            Exception innerException, string objectParameter, RelatedInfoLogical relatedInfoLogical)
        : base(ExceptionConstants.ResourceIds.NoVersionSelected, innerException)
        {
            this.BaseDescription = "No version selected for object \"{object}\".";
            this.SetParameter("object", objectParameter);
            this.RelatedInfo.Add(relatedInfoLogical);
        }
    }

    /// <summary>
    /// rep - The object "<object><version><lng><res>" is not available in the Repository.
    /// </summary>
    [Serializable]
    public class ObjectMissingException : DalvoviaException
    {
        /// <summary>
        /// Takes four identifying strings and one related-info item; for example "Manual", "3",
        /// "de" and "high" would be bound under object, version, language and resolution, and the
        /// RelatedInfoLanguageIncomplete item is then added.
        /// </summary>
        public ObjectMissingException(
            string objectParameter, string versionParameter, string languageParameter, string resolutionParameter, 
            RelatedInfoLanguageIncomplete relatedInfoLanguageIncomplete)
        : base(ExceptionConstants.ResourceIds.ObjectMissing)
        {
            // The summary's tags lng and res appear in the template as language and resolution;
            // the SetParameter keys below follow the template, not the summary.
            this.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not available in the Repository.";
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.SetParameter("resolution", resolutionParameter);
            this.RelatedInfo.Add(relatedInfoLanguageIncomplete);
        }

        /// <summary>
        /// Inner-exception form; the four strings and the related-info item keep the order of the
        /// plain constructor after innerException.
        /// </summary>
        public ObjectMissingException(
            Exception innerException, string objectParameter, string versionParameter, string languageParameter, string resolutionParameter, 
            RelatedInfoLanguageIncomplete relatedInfoLanguageIncomplete)
        : base(ExceptionConstants.ResourceIds.ObjectMissing, innerException)
        {
            this.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not available in the Repository.";
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.SetParameter("resolution", resolutionParameter);
            this.RelatedInfo.Add(relatedInfoLanguageIncomplete);
        }
    }

    /// <summary>
    /// rep - The object "<object><version><lng><res>" is not released, its current status is "<status>".
    /// </summary>
    [Serializable]
    public class ObjectNotReleasedException : DalvoviaException
    {
        /// <summary>
        /// Adds a status key to the four identifying values and takes
        /// RelatedInfoLanguageWithStatus, not the incomplete variant used by
        /// ObjectMissingException.
        /// </summary>
        public ObjectNotReleasedException(string objectParameter, string versionParameter, string languageParameter, string resolutionParameter, string statusParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
        : base(ExceptionConstants.ResourceIds.ObjectNotReleased)
        {
            this.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not released, its current status is \"{status}\".";
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.SetParameter("resolution", resolutionParameter);
            this.SetParameter("status", statusParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }

        /// <summary>
        /// Inner-exception form; binds the same five keys and adds the same related-info item.
        /// </summary>
        public ObjectNotReleasedException(Exception innerException, string objectParameter, string versionParameter, string languageParameter, string resolutionParameter, string statusParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
        : base(ExceptionConstants.ResourceIds.ObjectNotReleased, innerException)
        {
            this.BaseDescription = "The object \"{object} v {version} {language} {resolution}\" is not released, its current status is \"{status}\".";
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.SetParameter("resolution", resolutionParameter);
            this.SetParameter("status", statusParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }
    }

    /// <summary>
    /// rep - The object "<object><version><lng>" is invalid against its DTD. (<parseerror>)
    /// </summary>
    [Serializable]
    public class InvalidAccordingToDTDException : DalvoviaException
    {
        /// <summary>
        /// Binds no resolution, unlike the two classes above; the parse error text goes into the
        /// parenthesised parseerror slot, and two related-info items are added, the
        /// language-with-status one first and the XML parse error second.
        /// </summary>
        public InvalidAccordingToDTDException(
            string objectParameter, string versionParameter, string languageParameter, string parseerrorParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoXmlParseError relatedInfoXmlParseError)
        : base(ExceptionConstants.ResourceIds.InvalidAccordingToDTD)
        {
            this.BaseDescription = "The object \"{object} v {version} {language}\" is invalid against its DTD. ({parseerror})";
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.SetParameter("parseerror", parseerrorParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoXmlParseError);
        }

        /// <summary>
        /// Inner-exception form; keys and the order of the two related-info additions match the
        /// plain constructor.
        /// </summary>
        public InvalidAccordingToDTDException(
            Exception innerException, string objectParameter, string versionParameter, string languageParameter, string parseerrorParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoXmlParseError relatedInfoXmlParseError)
        : base(ExceptionConstants.ResourceIds.InvalidAccordingToDTD, innerException)
        {
            this.BaseDescription = "The object \"{object} v {version} {language}\" is invalid against its DTD. ({parseerror})";
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.SetParameter("parseerror", parseerrorParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoXmlParseError);
        }
    }

    /// <summary>
    /// rep - The variable "<variable>" used in object "<object><version><lng>" could not be resolved.
    /// </summary>
    [Serializable]
    public class VariableNotResolvedException : DalvoviaException
    {
        /// <summary>
        /// The variable name is bound first, then the object, version and language that identify
        /// where it was used; RelatedInfoLanguageWithStatus is added before RelatedInfoVariable.
        /// </summary>
        public VariableNotResolvedException(string variableParameter, string objectParameter, string versionParameter, string languageParameter,
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoVariable relatedInfoVariable)
        : base(ExceptionConstants.ResourceIds.VariableNotResolved)
        {
            this.BaseDescription = "The variable \"{variable}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("variable", variableParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoVariable);
        }

        /// <summary>
        /// Inner-exception form; same keys and the same two related-info items in the same order.
        /// </summary>
        public VariableNotResolvedException(Exception innerException, string variableParameter, string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoVariable relatedInfoVariable)
        : base(ExceptionConstants.ResourceIds.VariableNotResolved, innerException)
        {
            this.BaseDescription = "The variable \"{variable}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("variable", variableParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoVariable);
        }
    }

    /// <summary>
    /// rep - The conref "<conref>" used in object "<object><version><lng>" could not be resolved.
    /// </summary>
    [Serializable]
    public class ConrefNotResolvedException : DalvoviaException
    {
        /// <summary>
        /// Same shape as VariableNotResolvedException, with a conref key in place of variable and a
        /// RelatedInfoConRef as the second related-info item.
        /// </summary>
        public ConrefNotResolvedException(string conrefParameter, string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoConRef relatedInfoConRef)
        : base(ExceptionConstants.ResourceIds.ConrefNotResolved)
        {
            this.BaseDescription = "The conref \"{conref}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("conref", conrefParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoConRef);
        }

        /// <summary>
        /// Inner-exception form; binds conref, object, version and language, then adds both
        /// related-info items as the plain constructor does.
        /// </summary>
        public ConrefNotResolvedException(Exception innerException, string conrefParameter, string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoConRef relatedInfoConRef)
        : base(ExceptionConstants.ResourceIds.ConrefNotResolved, innerException)
        {
            this.BaseDescription = "The conref \"{conref}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("conref", conrefParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoConRef);
        }
    }

    /// <summary>
    /// rep - The hyperlink "<hyperlink>" used in object "<object><version><lng>" could not be resolved.
    /// </summary>
    [Serializable]
    public class HyperlinkTargetMissingException : DalvoviaException
    {
        /// <summary>
        /// Same shape again, with a hyperlink key, the HyperlinkTargetMissing resource id and a
        /// RelatedInfoHyperlink as the second related-info item.
        /// </summary>
        public HyperlinkTargetMissingException(string hyperlinkParameter, string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoHyperlink relatedInfoHyperlink)
        : base(ExceptionConstants.ResourceIds.HyperlinkTargetMissing)
        {
            this.BaseDescription = "The hyperlink \"{hyperlink}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("hyperlink", hyperlinkParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoHyperlink);
        }

        /// <summary>
        /// Inner-exception form; keys, template and related-info items match the plain constructor.
        /// </summary>
        public HyperlinkTargetMissingException(Exception innerException, string hyperlinkParameter, string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoHyperlink relatedInfoHyperlink)
        : base(ExceptionConstants.ResourceIds.HyperlinkTargetMissing, innerException)
        {
            this.BaseDescription = "The hyperlink \"{hyperlink}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("hyperlink", hyperlinkParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoHyperlink);
        }
    }

    /// <summary>
    /// rep - The link "<link>" used in object "<object><version><lng>" could not be resolved.
    /// </summary>
    [Serializable]
    public class LinkTargetMissingException : DalvoviaException
    {
        /// <summary>
        /// Differs from HyperlinkTargetMissingException only in the key name link, the
        /// LinkTargetMissing resource id, the template wording and the RelatedInfoLink type added
        /// second.
        /// </summary>
        public LinkTargetMissingException(string linkParameter, string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoLink relatedInfoLink)
        : base(ExceptionConstants.ResourceIds.LinkTargetMissing)
        {
            this.BaseDescription = "The link \"{link}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("link", linkParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoLink);
        }

        /// <summary>
        /// Inner-exception form; binds link, object, version and language, then adds the
        /// language-with-status item before the link item.
        /// </summary>
        public LinkTargetMissingException(Exception innerException, string linkParameter, string objectParameter, string versionParameter, string languageParameter, 
            RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoLink relatedInfoLink)
        : base(ExceptionConstants.ResourceIds.LinkTargetMissing, innerException)
        {
            this.BaseDescription = "The link \"{link}\" used in object \"{object} v {version} {language}\" could not be resolved.";
            this.SetParameter("link", linkParameter);
            this.SetParameter("object", objectParameter);
            this.SetParameter("version", versionParameter);
            this.SetParameter("language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoLink);
        }
    }
}
