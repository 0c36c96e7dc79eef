using Dalvovia.RalreRa.Configuration.Setup.Folder;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// Model for the FolderStructure.xml file
    /// </summary>
    public interface IFolderSetup
    {
        /// <summary>
        /// Root folders that other folders are placed under.
        /// </summary>
        BaseFolderCardValue BaseFolderCard { get; }
        BaseFolderCardValue SystemFolderCard { get; }
        /// <summary>
        /// Used to refer to the context sensitive help of Blaze/Author
        /// </summary>
        BaseFolderCardValue EditorTemplateFolderCard { get; }
    }
}
