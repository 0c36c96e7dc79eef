/*
 * Lists the V-prefixed value strings for folder content types, one constant per kind of folder.
 */
namespace Dalvovia.Utilities.Names.Lovs
{
    /// <summary>
    /// FolderContentTypeNames
    /// </summary>
    /// <remarks>
    /// Naming convention: [LOV == FolderContentType]\w+FolderContentType[Name]
    /// </remarks>
    public static class FolderContentTypeNames
    {
        public const string Illustration = "VDOCTYPEILLUSTRATION";
        public const string Library = "VDOCTYPELIB";
        public const string Master = "VDOCTYPEMASTER";
        /// <summary>
        /// Module maps to VDOCTYPEMAP, not a MODULE spelling.
        /// </summary>
        public const string Module = "VDOCTYPEMAP";
        public const string None = "VDOCTYPENONE";
        public const string Publication = "VDOCTYPEPUBLICATION";
        public const string Query = "VDOCTYPEQUERY";
        public const string References = "VDOCTYPEREFERENCE";
        public const string Template = "VDOCTYPETEMPLATE";
        /// <summary>
        /// LanguageEnglish holds a language value rather than a VDOCTYPE one.
        /// </summary>
        public const string LanguageEnglish = "VLANGUAGEEN";
    }
}
