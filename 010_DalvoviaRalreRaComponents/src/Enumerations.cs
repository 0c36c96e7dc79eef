/*
 * Converts enumerations of the components to and from text forms, and maps folder content types to
 * object types. Each string-to-enum method is a switch over constant strings and throws
 * ArgumentOutOfRangeException for any other input, so text handed in must match a constant
 * exactly. The enum-to-string methods are the reverse switches over the same constants and throw
 * for members they do not list, so a member added to an enumeration needs a case in both
 * directions. ToISHType alone never throws and falls back to ISHNone.
 */
using System;

namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// Conversions between the enumerations of the components and their text forms.
    /// </summary>
    public static class Enumerations
    {
        #region BaselineEntrySource
        /// <summary>
        /// Converts the text form (see the BaselineEntrySource constants) to the baseline entry source.
        /// </summary>
        public static BaselineEntrySource ToBaselineEntrySource(string value)
        {
            // A string switch compares ordinally and with case, so a value that differs from a
            // constant only by letter case or surrounding blanks falls to default and throws. Case
            // labels must be distinct, so no two of these constants can share a text, and each
            // text maps to one member.
            switch (value)
            {
                case Constants.BaselineEntrySourceManual:
                    return BaselineEntrySource.Manual;
                // The Expand family has six sources, None to FirstVersion. The Save family below
                // has eight: it has SaveManual but no SaveNone, and it adds SaveCopy and
                // SaveCreateReuse, which have no Expand counterpart.
                case Constants.BaselineEntrySourceExpandNone:
                    return BaselineEntrySource.ExpandNone;
                case Constants.BaselineEntrySourceExpandLatestAvailable:
                    return BaselineEntrySource.ExpandLatestAvailable;
                case Constants.BaselineEntrySourceExpandLatestReleased:
                    return BaselineEntrySource.ExpandLatestReleased;
                case Constants.BaselineEntrySourceExpandByBaseline:
                    return BaselineEntrySource.ExpandByBaseline;
                case Constants.BaselineEntrySourceExpandCandidate:
                    return BaselineEntrySource.ExpandCandidate;
                case Constants.BaselineEntrySourceExpandFirstVersion:
                    return BaselineEntrySource.ExpandFirstVersion;
                case Constants.BaselineEntrySourceSaveManual:
                    return BaselineEntrySource.SaveManual;
                case Constants.BaselineEntrySourceSaveLatestAvailable:
                    return BaselineEntrySource.SaveLatestAvailable;
                case Constants.BaselineEntrySourceSaveLatestReleased:
                    return BaselineEntrySource.SaveLatestReleased;
                case Constants.BaselineEntrySourceSaveByBaseline:
                    return BaselineEntrySource.SaveByBaseline;
                case Constants.BaselineEntrySourceSaveCandidate:
                    return BaselineEntrySource.SaveCandidate;
                case Constants.BaselineEntrySourceSaveFirstVersion:
                    return BaselineEntrySource.SaveFirstVersion;
                case Constants.BaselineEntrySourceSaveCopy:
                    return BaselineEntrySource.SaveCopy;
                case Constants.BaselineEntrySourceSaveCreateReuse:
                    return BaselineEntrySource.SaveCreateReuse;
                default:
                    // A null value matches none of these constant labels (unless a constant were
                    // itself null) and ends here too. String concatenation treats null as empty,
                    // so the message then shows empty quotes.
                    throw new ArgumentOutOfRangeException("value", "Unknown BaselineEntrySource '" + value + "' was requested.");
            }
        }

        /// <summary>
        /// Converts the baseline entry source to its text form, the value of the DBASELINEENTRYSOURCE list.
        /// None has no text form and throws.
        /// </summary>
        public static string ToBaselineEntrySourceAttribute(BaselineEntrySource baselineEntrySource)
        {
            // The cases mirror ToBaselineEntrySource one to one, so for each of the 15 listed
            // members, converting to text and back returns the same member.
            switch (baselineEntrySource)
            {
                case BaselineEntrySource.Manual:
                    return Constants.BaselineEntrySourceManual;
                case BaselineEntrySource.ExpandNone:
                    return Constants.BaselineEntrySourceExpandNone;
                case BaselineEntrySource.ExpandLatestAvailable:
                    return Constants.BaselineEntrySourceExpandLatestAvailable;
                case BaselineEntrySource.ExpandLatestReleased:
                    return Constants.BaselineEntrySourceExpandLatestReleased;
                case BaselineEntrySource.ExpandByBaseline:
                    return Constants.BaselineEntrySourceExpandByBaseline;
                case BaselineEntrySource.ExpandCandidate:
                    return Constants.BaselineEntrySourceExpandCandidate;
                case BaselineEntrySource.ExpandFirstVersion:
                    return Constants.BaselineEntrySourceExpandFirstVersion;
                case BaselineEntrySource.SaveManual:
                    return Constants.BaselineEntrySourceSaveManual;
                case BaselineEntrySource.SaveLatestAvailable:
                    return Constants.BaselineEntrySourceSaveLatestAvailable;
                case BaselineEntrySource.SaveLatestReleased:
                    return Constants.BaselineEntrySourceSaveLatestReleased;
                case BaselineEntrySource.SaveByBaseline:
                    return Constants.BaselineEntrySourceSaveByBaseline;
                case BaselineEntrySource.SaveCandidate:
                    return Constants.BaselineEntrySourceSaveCandidate;
                case BaselineEntrySource.SaveFirstVersion:
                    return Constants.BaselineEntrySourceSaveFirstVersion;
                case BaselineEntrySource.SaveCopy:
                    return Constants.BaselineEntrySourceSaveCopy;
                case BaselineEntrySource.SaveCreateReuse:
                    return Constants.BaselineEntrySourceSaveCreateReuse;
                default:
                    // Reached by None, by any member added to the enumeration without a case here,
                    // and by an integer cast to the enum that names no member. For the cast case
                    // the message shows the number, because Enum.ToString falls back to the
                    // numeric value.
                    throw new ArgumentOutOfRangeException("baselineEntrySource", "BaselineEntrySource '" + baselineEntrySource + "' has no text form.");
            }
        }
        #endregion

        #region TranslationStatusType
        /// <summary>
        /// Converts the text form (the member name) to the translation status type.
        /// </summary>
        public static TranslationStatusType ToTranslationStatusType(string value)
        {
            // Same exact, case-sensitive matching as ToBaselineEntrySource. Six texts are
            // accepted, and anything else, null included, throws.
            switch (value)
            {
                case Constants.TranslationStatusTypeInitial:
                    return TranslationStatusType.Initial;
                case Constants.TranslationStatusTypeInTranslation:
                    return TranslationStatusType.InTranslation;
                case Constants.TranslationStatusTypeTranslationInReview:
                    return TranslationStatusType.TranslationInReview;
                case Constants.TranslationStatusTypeTranslationApproved:
                    return TranslationStatusType.TranslationApproved;
                case Constants.TranslationStatusTypeTranslationRejected:
                    return TranslationStatusType.TranslationRejected;
                case Constants.TranslationStatusTypeAutomatic:
                    return TranslationStatusType.Automatic;
                default:
                    throw new ArgumentOutOfRangeException("value", "Unknown TranslationStatusType '" + value + "' was requested.");
            }
        }

        /// <summary>
        /// Converts the translation status type to its text form (the member name, see the
        /// TranslationStatusType constants); the inverse of ToTranslationStatusType.
        /// </summary>
        public static string ToTranslationStatusTypeAttribute(this TranslationStatusType translationStatusType)
        {
            // Declared as an extension method, so callers can write
            // status.ToTranslationStatusTypeAttribute(). The opposite direction,
            // ToTranslationStatusType, is an ordinary static call.
            switch (translationStatusType)
            {
                case TranslationStatusType.Initial:
                    return Constants.TranslationStatusTypeInitial;
                case TranslationStatusType.InTranslation:
                    return Constants.TranslationStatusTypeInTranslation;
                case TranslationStatusType.TranslationInReview:
                    return Constants.TranslationStatusTypeTranslationInReview;
                case TranslationStatusType.TranslationApproved:
                    return Constants.TranslationStatusTypeTranslationApproved;
                case TranslationStatusType.TranslationRejected:
                    return Constants.TranslationStatusTypeTranslationRejected;
                case TranslationStatusType.Automatic:
                    return Constants.TranslationStatusTypeAutomatic;
                default:
                    // A cast integer or a member without a case lands here. No fallback text is
                    // returned, so persisting such a value fails at this point.
                    throw new ArgumentOutOfRangeException("translationStatusType", "TranslationStatusType '" + translationStatusType + "' has no text form.");
            }
        }
        #endregion

        #region FolderContentType
        /// <summary>
        /// Converts the element of the folder content type list (FDOCUMENTTYPE) to the folder content type.
        /// </summary>
        public static FolderContentType ToFolderContentType(string element)
        {
            // The input is a list element from FolderContentTypeNames, and its spelling differs
            // from the enum member names. For example, the element Module maps to Modules and
            // References maps to DocumentReferences, so the two spellings must not be mixed. This
            // class has no method converting back to the element.
            switch (element)
            {
                // None is an accepted element here and maps to a real member, whereas
                // BaselineEntrySource.None has no text form above.
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.None:
                    return FolderContentType.None;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.Module:
                    return FolderContentType.Modules;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.Master:
                    return FolderContentType.MasterDocuments;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.Library:
                    return FolderContentType.Libraries;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.Template:
                    return FolderContentType.Templates;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.Illustration:
                    return FolderContentType.Illustrations;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.Publication:
                    return FolderContentType.Publications;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.References:
                    return FolderContentType.DocumentReferences;
                case Dalvovia.Utilities.Names.Lovs.FolderContentTypeNames.Query:
                    return FolderContentType.Query;
                default:
                    // Unlike ToISHType, this direction rejects unknown input instead of falling
                    // back to None.
                    throw new ArgumentOutOfRangeException("element", "Unknown FolderContentType '" + element + "' was requested.");
            }
        }

        /// <summary>
        /// The object type a folder of this content type holds; ISHNone for folders that hold no objects
        /// of one type (None, DocumentReferences, Query).
        /// </summary>
        public static Dalvovia.RalreRa.Configuration.ISHType ToISHType(this FolderContentType folderContentType)
        {
            // Only the six folder types that hold objects of a single type get a mapping; every
            // other value falls to ISHNone.
            switch (folderContentType)
            {
                // Modules, master documents and libraries are the three types for which
                // EDT.IsSupported accepts only the XML EDT.
                case FolderContentType.Modules:
                    return Dalvovia.RalreRa.Configuration.ISHType.ISHModule;
                case FolderContentType.MasterDocuments:
                    return Dalvovia.RalreRa.Configuration.ISHType.ISHMasterDoc;
                case FolderContentType.Libraries:
                    return Dalvovia.RalreRa.Configuration.ISHType.ISHLibrary;
                case FolderContentType.Templates:
                    return Dalvovia.RalreRa.Configuration.ISHType.ISHTemplate;
                case FolderContentType.Illustrations:
                    return Dalvovia.RalreRa.Configuration.ISHType.ISHIllustration;
                case FolderContentType.Publications:
                    return Dalvovia.RalreRa.Configuration.ISHType.ISHPublication;
                // Covers None, DocumentReferences and Query, plus any value not listed above. This
                // method never throws, so callers must test for ISHNone themselves rather than
                // catch an exception.
                default:
                    return Dalvovia.RalreRa.Configuration.ISHType.ISHNone;
            }
        }
        #endregion
    }
}
