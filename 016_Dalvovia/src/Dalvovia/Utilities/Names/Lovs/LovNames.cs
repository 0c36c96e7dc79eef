using System;

namespace Dalvovia.Utilities.Names.Lovs
{
    /// <summary>
    /// LovNames
    /// </summary>
    /// <remarks>
    /// These are present in both the LOVNAME constant and content Lists.lov file
    /// Naming convention: [LOV == LovName]\w+LovName[Name]
    /// </remarks>
    public static class LovNames
    {
        public const string BaselineName = "DDOCUMENTRELEASE";
        public const string Boolean = "BOOLEAN";
        public const string ElectronicDocumentTypeName = "DEDTNAME";
        public const string FolderContentType = "DDOCTYPE";
        public const string Language = "DLANGUAGE";
        public const string OutputFormatName = "DOUTPUTFORMATNAME";
        public const string PublicationOutputStatus = "DPUBSTATUS";
        public const string Resolution = "DRESOLUTION";
        public const string Status = "DSTATUS";
        public const string UserGroupName = "DUSERGROUP";
        /// <summary>
        /// USERNAME is also the value of FieldNames.UserName, so the same string serves as both
        /// list name and field name.
        /// </summary>
        public const string UserName = "USERNAME";
        public const string UserRoleName = "DUSERROLE";
    }
}
