namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Folder type. Each folder in the ISHRepository can only contain the same type objects. So a module folder can only contain modules.
    /// Acceptable values: "masterdoc", "module", "illustration", "publication", "reference", "baseline", "reusedobj", "template",
    /// "library"and "none".
    /// </summary>
    public enum IshFolderType
    {
        /// <summary>
        /// No type at all, this only makes sense for empty root folders. 
        /// </summary>
        ISHNone = 0, //LowestValue, 
        /// <summary>
        /// Maps are always in a MasterDoc folder, for example Data/Maps/Modulae folder. In the repository level GetObject, GetObject.LogicalIdentity.DocumentType = ISHMasterDoc.
        /// </summary>
        ISHModule = 1,        
        /// <summary>
        /// Folder type for folders for maps exist in a topic folder, for example Data/Modulae/Maps folder. In the repository level GetObject, GetObject.LogicalIdentity.DocumentType = ISHModule. 
        /// </summary>
        ISHMasterDoc = 2,
        /// <summary>
        /// Library folders aren't used in current data model (they are though set through the ISHType enumeration).
        /// </summary>
        ISHLibrary = 3,
        /// <summary>
        /// Folder of topics that are called templates. Data/Templates. In the repository level GetObject, GetObject.LogicalIdentity.DocumentType = ISHTemplate. 
        /// </summary>
        ISHTemplate = 4,
        /// <summary>
        /// Folder of topics that are called illustrations (multimedia). Data/Illustrations. In the repository level GetObject, GetObject.LogicalIdentity.DocumentType = ISHIllustration.
        /// </summary>
        ISHIllustration = 5,
        /// <summary>
        /// Folder for publications. Data/Publications. In the repository level GetObject, GetObject.LogicalIdentity.DocumentType = ISHMasterDoc. Will hold a Baseline transaction type at some day
        /// </summary>
        ISHPublication = 6,
        /// <summary>
        /// Folder for references. lost somewhere in DataModel 2.5...
        /// </summary>
        ISHReference = 7, //HighestValue,
    }
}
