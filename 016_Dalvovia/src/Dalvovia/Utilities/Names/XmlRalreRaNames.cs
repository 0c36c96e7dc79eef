namespace Dalvovia.Utilities.Names
{
    /// <summary>
    /// SGML ralrera attribute names, preparation of an API that can be transformed to XTM DTD insteadof SGM
    /// </summary>
    public static class XmlRalreRaNames
    {
        /// <summary>
        /// XML attribute names are case sensitive, so these must stay lowercase. Note that ishref
        /// here does not equal FieldNames.Id, which holds ISHREF.
        /// </summary>
        public const string DataCardId = "ishdataref";
        public const string ElectronicDocumentTypeId = "edt";
        public const string Extension = "fileextension";
        public const string LanguageCardId = "ishlngref";
        public const string LogicalId = "ishref";
        public const string LogicalCardId = "ishlogicalref";
        public const string MimeType = "mimetype";
        public const string Size = "size";
        public const string Type = "ishtype";
        public const string VersionCardId = "ishversionref";
    }
}
