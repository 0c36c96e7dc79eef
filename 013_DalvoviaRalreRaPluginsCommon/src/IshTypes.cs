/*
 * Shared constants for filtering by field emptiness and for object type names. The enum values are
 * fixed explicitly at 0 and 1, and each type constant is a literal string, so callers compare them
 * by exact text.
 */
namespace Dalvovia.RalreRa.Plugins.Common
{
    public enum FieldOperator
    {
        IsEmpty   = 0,
        IsNotEmpty = 1
    }
    public static class IshTypes
    {
        /// <summary>
        /// Both IshTypeNone and IshTypeNotFound sit beside the real type names, so they can be held
        /// in the same string variables.
        /// </summary>
        public const string IshTypeNone = "ISHNone";
        public const string IshTypeNotFound  = "ISHNotFound";
        public const string IshTypeModule  = "ISHModule";
        public const string IshTypeMasterDoc  = "ISHMasterDoc";
        public const string IshTypeLibrary  = "ISHLibrary";
        public const string IshTypeTemplate  = "ISHTemplate";
        public const string IshTypeIllustration               = "ISHIllustration";
        public const string IshTypePublication   = "ISHPublication";
        public const string IshTypeAnnotation = "ISHAnnotation";
        public const string IshTypeProject     = "ISHProject";
        public const string IshTypeBaseline     = "ISHBaseline";
    }
}
