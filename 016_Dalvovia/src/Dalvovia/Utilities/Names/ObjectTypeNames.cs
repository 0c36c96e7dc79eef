/*
 * Holds the ISH-prefixed type names that identify each kind of object, such as modules, folders
 * and users, as string constants. The values are mixed case, and an ordinal string comparison
 * treats ISHModule and ISHMODULE as different.
 */
using Dalvovia.Utilities.Names;

namespace Dalvovia.Utilities.Names
{
    /// <summary>
    /// ObjectType constants
    /// </summary>
    /// <remarks>
    /// Related to Dalvovia.ISHRemote.Interfaces.ISHType
    /// </remarks>
    public static class ObjectTypeNames
    {
        public const string Annotation = "ISHAnnotation";
        public const string Baseline = "ISHBaseline";
        public const string BackgroundTask = "ISHBackgroundTask";
        public const string Configuration = "ISHConfiguration";
        public const string Edt = "ISHEDT";
        public const string Event = "ISHEvent";
        public const string Folder = "ISHFolder";
        public const string Illustration = "ISHIllustration";
        public const string Library = "ISHLibrary";
        /// <summary>
        /// Master maps to ISHMasterDoc, so the value is not always ISH plus the member name.
        /// </summary>
        public const string Master = "ISHMasterDoc";
        public const string Module = "ISHModule";
        public const string None = "ISHNone";
        public const string NotFound = "ISHNotFound";
        public const string OutputFormat = "ISHOutputFormat";
        public const string Project = "ISHProject";
        public const string Publication = "ISHPublication";
        public const string PublicationOutput = "ISHPublicationOutput";
        /// <summary>
        /// QueryFolder and ReferenceFolder drop the Folder part: their values are ISHQuery and
        /// ISHReference.
        /// </summary>
        public const string QueryFolder = "ISHQuery";
        public const string ReferenceFolder = "ISHReference";
        /// <summary>
        /// ReusableObject is stored as ISHReusedObj, so search by value when matching incoming
        /// text.
        /// </summary>
        public const string ReusableObject = "ISHReusedObj";
        public const string Revision = "ISHRevision";
        public const string SearchQuery = "ISHSearchQuery";
        public const string Section = "ISHSection";
        public const string Template = "ISHTemplate";
        public const string TranslationJob = "ISHTranslationJob";
        public const string User = "ISHUser";
        public const string UserGroup = "ISHUserGroup";
        public const string UserRole = "ISHUserRole";
    }
}
