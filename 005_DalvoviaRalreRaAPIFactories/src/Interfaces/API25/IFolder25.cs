/*
 * Declares API25 folder operations: reading folder metadata, contents and subfolders, locating a
 * folder, creating, renaming, moving and deleting folders, and adding, removing or moving objects
 * by logical id. A folder is addressed by a long folder reference, by a BaseFolder, or by a
 * BaseFolder with a path of folder names.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 Folder service that the factory hands out.
    /// </summary>
    public interface IFolder25 : IBaseAPI25
    {
        void GetMetadata(BaseFolder baseFolder, string xmlRequestedMetadata, out string xmlFolderList);
        string GetMetadata(BaseFolder baseFolder, string xmlRequestedMetadata);
        void GetMetadata(long folderRef, string xmlRequestedMetadata, out string xmlFolderList);
        string GetMetadata(long folderRef, string xmlRequestedMetadata);
        void GetMetadata(BaseFolder baseFolder, List<string> folderPath, string xmlRequestedMetadata, out string xmlFolderList);
        string GetMetadata(BaseFolder baseFolder, List<string> folderPath, string xmlRequestedMetadata);
        void GetContents(long folderRef, out string xmlObjectList);
        string GetContents(long folderRef);
        void GetSubFolders(BaseFolder baseFolder, out string xmlFolderList);
        string GetSubFolders(BaseFolder baseFolder);
        void GetSubFolders(long folderRef, out string xmlFolderList);
        string GetSubFolders(long folderRef);
        void RetrieveMetadata(List<long> folderRefs, string xmlRequestedMetadata, out string xmlFolderList);
        string RetrieveMetadata(List<long> folderRefs, string xmlRequestedMetadata);
        /// <summary>
        /// FolderLocation hands out the base folder, the path names and the folder references
        /// through three out parameters.
        /// </summary>
        void FolderLocation(long folderRef, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs);
        /// <summary>
        /// The two Create overloads differ only in their last parameter, an IshFolderType or an
        /// xmlQuery string; Update likewise has an overload that adds xmlQuery.
        /// </summary>
        long Create(long parentFolderRef, string folderName, string ownedBy, List<string> readAccess, IshFolderType ishFolderType);
        long Create(long parentFolderRef, string folderName, string ownedBy, List<string> readAccess, string xmlQuery);
        void Update(long folderRef, string newFolderName, List<string> readAccess);
        void Update(long folderRef, string newFolderName, List<string> readAccess, string xmlQuery);
        void Rename(long folderRef, string newFolderName);
        void Move(long folderRef, long toFolderRef);
        void Delete(long folderRef);
        /// <summary>
        /// The shortcut and MoveObjects calls take logical ids and yield an xmlErrorReport, out or
        /// returned; MoveObjects also names the source folder by fromFolderRef.
        /// </summary>
        void AddShortCuts(long folderRef, List<string> logicalIds, out string xmlErrorReport);
        string AddShortCuts(long folderRef, List<string> logicalIds);
        void RemoveShortCuts(long folderRef, List<string> logicalIds, out string xmlErrorReport);
        string RemoveShortCuts(long folderRef, List<string> logicalIds);
        void MoveObjects(long toFolderRef, List<string> logicalIds, long fromFolderRef, out string xmlErrorReport);
        string MoveObjects(long toFolderRef, List<string> logicalIds, long fromFolderRef);
    }
}
