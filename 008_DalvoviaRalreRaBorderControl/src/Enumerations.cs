/*
 * Turns loosely cased request strings, and one internal enum, into the typed values the service
 * layer works with, and looks up schema text by name. Most of the string converters lower-case
 * their input with the invariant culture before matching, which is why the case labels are written
 * in lower case. CnvTemplateTypeToIshTranslationJobType compares its input exactly as given, and
 * CnvSearchSortOrder looks only at the first letter. Each converter throws on an unknown value
 * instead of falling back, except the sort order, which defaults to ascending. The methods keep no
 * state and do not call one another, so they can be used in any order.
 */
using System;
using System.Globalization;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// This static class translates a value to the appropriate object, if the value is not recognised an exception will be thrown.
    /// Example: ToLogType("Info") returns LogType.info
    /// </summary>
    public static class Enumerations
    {
        /// <summary>
        /// Retrieves the version filter, which should be used to search objects in a given folder. Either 'LatestVersions', returning the most up to date version of an object,
        /// or 'AllVersions' which will return all the versions of an object in a folder.
        /// </summary>
        /// <param name="value">The string value representing the version filter.</param>
        public static IshVersionFilter ToIshVersionFilter(this string value)
        {
            // Lower-casing with the invariant culture makes matching case-insensitive and
            // independent of the thread culture, so "AllVersions" becomes "allversions". Because
            // this is an extension method, a null value can reach this call; it then raises
            // NullReferenceException rather than the ArgumentOutOfRangeException below.
            switch (value.ToLowerInvariant())
            {
                case "allversions":
                    return IshVersionFilter.AllVersions;
                // Only the singular spelling matches here. "LatestVersion" in any casing maps to
                // this case, while "LatestVersions" falls to the default branch and throws.
                case "latestversion":
                    return IshVersionFilter.LatestVersion;
                default:
                    // The message quotes the original, un-lowered input, so callers see exactly
                    // what was sent.
                    throw new ArgumentOutOfRangeException(nameof(value), $"Unknown IshVersionFilter '{value}' was requested.");
            }
        }
        /// <summary>
        /// Retrieves the search operator from a string value
        /// </summary>
        /// <param name="value">The string value representing the search operator.</param>
        public static IshSearchOperator ToIshSearchOperator(this string value)
        {
            // Operators must be single run-together words after lower-casing. "NotEqual" or
            // "NOTEQUAL" map to notequal, while "not equal" or "!=" fall through and throw.
            switch (value.ToLowerInvariant())
            {
                case "contains":
                    return IshSearchOperator.contains;
                case "notcontains":
                    return IshSearchOperator.notcontains;
                case "equal":
                    return IshSearchOperator.equal;
                case "notequal":
                    return IshSearchOperator.notequal;
                case "greaterthan":
                    return IshSearchOperator.greaterthan;
                case "lessthan":
                    return IshSearchOperator.lessthan;
                case "greaterthanorequal":
                    return IshSearchOperator.greaterthanorequal;
                case "lessthanorequal":
                    return IshSearchOperator.lessthanorequal;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), $"Unknown IshSearchOperator '{value}' was requested.");
            }
        }

        /// <summary>
        /// Retrieves the LogType from a given string value; this is used in search and indicates the severity of an event.
        /// </summary>
        /// <param name="value">The string value containing the <see cref="LogType"/>. For example 'Error'.</param>
        public static LogType ToLogType(string value)
        {
            // Unlike the two converters above, this is not an extension method and must be called
            // as Enumerations.ToLogType(...). For example, "Warning" lowers to "warning" and
            // returns LogType.warning, and a null value throws NullReferenceException here.
            switch (value.ToLowerInvariant())
            {
                case "error":
                    return LogType.error;
                case "info":
                    return LogType.info;
                case "message":
                    return LogType.message;
                case "warning":
                    return LogType.warning;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), $"Unknown LogType '{value}' was requested.");
            }
        }

        /// <summary>
        /// Retrieves the specific template by the name
        /// </summary>
        /// <param name="schemaId">The name of the template to look for.</param>
        public static string GetSchema(string schemaId)
        {
            // ToLower with the invariant culture gives the same result as ToLowerInvariant, so
            // "ISHObjects" and "ishobjects" both return Resources.Schema_ISHObjects. The result is
            // the resource string itself, handed back unparsed.
            switch (schemaId.ToLower(CultureInfo.InvariantCulture))
            {
                case "common":
                    return Resources.Schema_Common;
                case "ishobjects":
                    return Resources.Schema_ISHObjects;
                case "ishobject":
                    return Resources.Schema_ISHObject;
                // Keys drop the underscores and reorder the parts of the resource name:
                // "ishgeneralfields" maps to Schema_General_ISHFields. A new key therefore cannot
                // be derived mechanically from its resource name.
                case "ishgeneralfields":
                    return Resources.Schema_General_ISHFields;
                case "ishgeneralrequestedfields":
                    return Resources.Schema_General_ISHRequestedFields;
                case "ishgeneralfilterfields":
                    return Resources.Schema_General_ISHFilterFields;
                case "ishnonefields":
                    return Resources.Schema_None_ISHFields;
                case "ishnonerequestedfields":
                    return Resources.Schema_None_ISHRequestedFields;
                case "ishnonefilterfields":
                    return Resources.Schema_None_ISHFilterFields;
                case "ishannotationfields":
                    return Resources.Schema_Annotation_ISHFields;
                case "ishannotationrequestedfields":
                    return Resources.Schema_Annotation_ISHRequestedFields;
                case "ishannotationfilterfields":
                    return Resources.Schema_Annotation_ISHFilterFields;
                case "ishobjectsedt":
                    return Resources.Schema_ISHObjects_EDT;
                case "ishobjectsoutputformat":
                    return Resources.Schema_ISHObjects_OutputFormat;
                case "ishobjectsbaseline":
                    return Resources.Schema_ISHObjects_Baseline;
                case "ishobjectsfolderlocation":
                    return Resources.Schema_ISHObjects_FolderLocation;
                case "ishobjectsuser":
                    return Resources.Schema_ISHObjects_User;
                case "ishobjectsusergroup":
                    return Resources.Schema_ISHObjects_UserGroup;
                case "ishobjectsuserrole":
                    return Resources.Schema_ISHObjects_UserRole;
                case "ishobjectsconfiguration":
                    return Resources.Schema_ISHObjects_Configuration;
                case "ishobjectsrevisioninfo":
                    return Resources.Schema_ISHObjects_RevisionInfo;
                case "ishobjectsannotation":
                    return Resources.Schema_ISHObjects_Annotation;
                // These three keys differ only by a suffix, so a missing or extra "s" returns a
                // different schema rather than raising an error.
                case "ishdata":
                    return Resources.Schema_ISHData;
                case "ishdataobject":
                    return Resources.Schema_ISHDataObject;
                case "ishdataobjects":
                    return Resources.Schema_ISHDataObjects;
                case "ishfolders":
                    return Resources.Schema_ISHFolders;
                case "ishfolder":
                    return Resources.Schema_ISHFolder;
                case "ishfolderquery":
                    return Resources.Schema_ISHFolderQuery;
                case "ishbaselinecommon":
                    return Resources.Schema_ISHBaseline_Common;
                case "ishbaselinecontent":
                    return Resources.Schema_ISHBaselineContent;
                // Where a schema exists for both directions, the "_in" or "_out" suffix is part of
                // the key and must be supplied by the caller, as in "ishbaselinereport_in".
                case "ishbaselinereport_in":
                    return Resources.Schema_ISHBaselineReport_In;
                case "ishbaselinereport_out":
                    return Resources.Schema_ISHBaselineReport_Out;
                case "ishbaselinemodifications":
                    return Resources.Schema_ISHBaselineModifications;
                case "ishbaselinefreezereport":
                    return Resources.Schema_ISHBaselineFreezeReport;
                case "ishlogobject":
                    return Resources.Schema_ISHLogObject;
                case "ishsearchquery":
                    return Resources.Schema_ISHSearchQuery;
                case "ishsearchresults":
                    return Resources.Schema_ISHSearchResults;
                case "ishevents":
                    return Resources.Schema_ISHEvents;
                case "isheventrequestedfields":
                    return Resources.Schema_ISHEventRequestedFields;
                case "isheventfilterfields":
                    return Resources.Schema_ISHEventFilterFields;
                case "ishapplicationsettings":
                    return Resources.Schema_ISHApplicationSettings;
                case "ishlovs":
                    return Resources.Schema_ISHLovs;
                case "ishlovvalues":
                    return Resources.Schema_ISHLovValues;
                case "ishobjectstranslationjob":
                    return Resources.Schema_ISHObjects_TranslationJob;
                case "ishtranslationjobcommon":
                    return Resources.Schema_ISHTranslationJob_Common;
                case "ishtranslationjobcontainers_out":
                    return Resources.Schema_ISHTranslationJobContainers_Out;
                case "ishtranslationjobworkflows_out":
                    return Resources.Schema_ISHTranslationJobWorkflows_Out;
                case "ishtranslationjobcontainers_in":
                    return Resources.Schema_ISHTranslationJobContainers_In;
                case "ishtranslationjobworkflows_in":
                    return Resources.Schema_ISHTranslationJobWorkflows_In;
                case "ishtranslationjobitems":
                    return Resources.Schema_ISHTranslationJobItems;
                case "ishtranslationjobitemfields":
                    return Resources.Schema_ISHTranslationJobItemFields;
                case "ishtranslationtemplates_out":
                    return Resources.Schema_ISHTranslationTemplates_Out;
                case "ishtranslationtemplates_in":
                    return Resources.Schema_ISHTranslationTemplates_In;
                // This key is shorter than its resource name
                // Schema_ISHTranslationJobExternalTranslationJobs, and callers must use the key as
                // written here.
                case "ishtranslationjobexternaljobs":
                    return Resources.Schema_ISHTranslationJobExternalTranslationJobs;
                case "ishtranslationstatuses":
                    return Resources.Schema_ISHTranslationStatuses;
                case "ishbackgroundtasks":
                    return Resources.Schema_ISHBackgroundTasks;
                case "ishbackgroundtaskfields":
                    return Resources.Schema_ISHBackgroundTaskFields;
                case "ishbackgroundtaskfilterfields":
                    return Resources.Schema_ISHBackgroundTaskFilterFields;
                case "ishfieldtags_out":
                    return Resources.Schema_ISHFieldTags_Out;
                case "ishfieldtags_in":
                    return Resources.Schema_ISHFieldTags_In;
                case "ishsmarttagfieldtags_in":
                    return Resources.Schema_ISHSmartTagFieldTags_In;
                case "ishfieldtagvalidations_out":
                    return Resources.Schema_ISHFieldTagValidations_Out;
                case "ishmetadatabindingfields":
                    return Resources.Schema_MetadataBinding_ISHFields;
                case "ishfieldsetup":
                    return Resources.Schema_ISHFieldSetup;
                case "ishpreferences":
                    return Resources.Schema_ISHPreferences;
                case "ishpublishlogobjects":
                    return Resources.Schema_ISHPublishLogObjects;
                case "ishpublishreportdataobjects":
                    return Resources.Schema_ISHPublishReportDataObjects;
                case "ishparameters":
                    return Resources.Schema_ISHParameters;
                case "ishbackgroundtaskdataobjects":
                    return Resources.Schema_ISHBackgroundTaskDataObjects;
                default:
                    // Unknown names raise NotImplementedException, not the
                    // ArgumentOutOfRangeException used by the converters above, so a caller that
                    // catches only the latter will not catch this one.
                    throw new NotImplementedException("No schema present for '" + schemaId + "'");
            }
        }

        /// <summary>
        /// Converts a folder content type to IshFolder type so that the RenderResponse can use it.
        /// </summary>
        /// <param name="folderContentType">The folder content type to be converted.</param>
        public static IshFolderType CnvFolderContentTypeToIshFolderType(this FolderContentType folderContentType)
        {
            // The switch has no default branch. Any value without a case, including an integer
            // cast to FolderContentType that names no member, leaves the switch and reaches the
            // throw after it.
            switch (folderContentType)
            {
                // None maps to ISHNone, so a folder without a content type still yields a valid
                // IshFolderType.
                case FolderContentType.None:
                    return IshFolderType.ISHNone;
                // The other cases map names one to one into the ISH-prefixed form, for example
                // MasterDocuments to ISHMasterDoc and DocumentReferences to ISHReference.
                case FolderContentType.MasterDocuments:
                    return IshFolderType.ISHMasterDoc;
                case FolderContentType.Modules:
                    return IshFolderType.ISHModule;
                case FolderContentType.Illustrations:
                    return IshFolderType.ISHIllustration;
                case FolderContentType.Templates:
                    return IshFolderType.ISHTemplate;
                case FolderContentType.Libraries:
                    return IshFolderType.ISHLibrary;
                case FolderContentType.Publications:
                    return IshFolderType.ISHPublication;
                case FolderContentType.DocumentReferences:
                    return IshFolderType.ISHReference;
                case FolderContentType.Query:
                    return IshFolderType.ISHQuery;
            }
            // C# requires every path to return or throw, and this throw covers each value the
            // switch leaves unhandled.
            throw new NotImplementedException("Unknown FolderContentType");
        }

        /// <summary>
        /// Converts a template type to a translation job type.
        /// </summary>
        public static ISHTranslationJobType CnvTemplateTypeToIshTranslationJobType(string templateType)
        {
            // Matching is exact and case-sensitive, with no lower-casing, so "WS" maps to
            // WorldServer but "ws" throws. A null string matches no case and goes to the default
            // branch.
            switch (templateType)
            {
                case "WS":
                    return ISHTranslationJobType.WorldServer;

                case "TMS":
                    return ISHTranslationJobType.Tms;

                case "FS":
                    return ISHTranslationJobType.FileSystem;

                default:
                    // Unlike the other converters in this class, the message does not include the
                    // rejected value.
                    throw new NotImplementedException("Unknown templateType");
            }
        }

        /// <summary>
        /// Returns ascending order, if not descending is provided
        /// Returns descending order, if descending is provided
        /// </summary>
        public static IshSearchSortOrder CnvSearchSortOrder(string ishSortOrder)
        {
            // Only the first character decides the result. "desc", "Descending" and "D" all give
            // desc, while "asc", an empty string or any other text gives asc. A null argument
            // throws NullReferenceException from StartsWith.
            if (ishSortOrder.StartsWith("d", StringComparison.InvariantCultureIgnoreCase))
                return IshSearchSortOrder.desc;
            else
                return IshSearchSortOrder.asc;
        }
    }
}
