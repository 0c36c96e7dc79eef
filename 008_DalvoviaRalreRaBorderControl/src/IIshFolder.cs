using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Represents any RalreRa Folder
    /// </summary>
    public interface IIshFolder : IBaseIshObject
    {
        /// <summary>
        /// Returns the card Id
        /// </summary>
        long FolderCardId { get; }

        /// <summary>
        /// Returns the underlying folder object
        /// </summary>
        Folder Folder { get; }

        /// <summary>
        /// Returns the type of folder
        /// </summary>
        IshFolderType FolderType { get; }

        /// <summary>
        /// Returns a list of subfolders
        /// </summary>
        System.Collections.Generic.List<IIshFolder> SubFolders { get; }

        /// <summary>
        /// Returns the name of the folder
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the base folder that this folder is part of
        /// </summary>
        BaseFolder BaseFolder { get; }

        /// <summary>
        /// Returns true if this folder part of a base folder
        /// </summary>
        bool IsBaseFolder { get; }

        /// <summary>
        /// Returns a node with informations about the folder
        /// </summary>
        /// <param name="requestedMetadata">Filter for requested fields</param>
        /// <param name="includeSubFolders"><c>true</c> to include sub folders</param>
        /// <returns>XML node with information about the folder</returns>
        string ToString(IshRequestedFields requestedMetadata, bool includeSubFolders);
    }

    /// <summary>
    /// Defines where a folder is located
    /// </summary>
    public enum IshFolderType
    {
        /// <summary>
        /// Members rely on implicit values from 0 upward, so inserting a member shifts every later
        /// value.
        /// </summary>
        ISHNone,
        ISHModule,
        ISHMasterDoc,
        ISHLibrary,
        ISHTemplate,
        ISHIllustration,
        ISHPublication,
        ISHReference,
        ISHQuery,
        ISHBaseline
    }
}
