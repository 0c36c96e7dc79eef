/*
 * Declares folder operations where a folder is addressed by a long folder reference, with lookups
 * also possible from a BaseFolder or a path of names. Reads take an IshRequestedFields that
 * selects the fields to return, and bulk reads take a UniqueLongList of references. Objects inside
 * folders are addressed by string logicalId instead. MEF exports implementers under IFolder.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary> Business provides a centralized logical layer of Save work. It also centralizes a repeatable set of operations for WorkflowCleanup, Scheduler and BorderControl. </summary>
    /// <remarks>Root naming conventions: PathUsage='Publication' -> VersionedFolder; PathUsage='Folder' -> Folder</remarks>
    /// <remarks>Logical naming conventions: VersionId -> VersionedLogicalId, IshVersion -> VersionedIshVersion, VersionRef -> VersionedIshRef, ContainerId -> Folderudblogicalid, FolderRef -> IshRef</remarks>
    [InheritedExport(typeof(IFolder))]
    public interface IFolder : IBusinessClass {
        /// <summary>
        /// Three overloads reach folder metadata from a BaseFolder, a numeric reference or a path
        /// of folder names.
        /// </summary>
        IIshFolder GetMetadata(BaseFolder baseFolder, IshRequestedFields ishFields);
        IIshFolder GetMetadata(long folderRef, IshRequestedFields ishFields);
        IIshFolder GetMetadata(List<string> folderPath, IshRequestedFields ishFields);
        IIshFolder GetSubFolders(long folderRef, IshRequestedFields ishFields);
        void Delete(long folderRef);
        /// <summary>
        /// Create returns the new folder's long reference, which the other members take as
        /// folderRef.
        /// </summary>
        long Create(long parentFolderRef, string folderName, IshLovValue ownedBy, IshLovValues readAccess, IshLovValue folderContentType);
        void Update(long folderRef, string newFolderName, IshLovValues readAccess);
        void Rename(long folderRef, string newFolderName);
        IList<IIshFolder> GetLocation(long folderRef, IshRequestedFields ishFields);
        IshFolders GetLocations(UniqueLongList folderRefs, IshRequestedFields ishFields);
        /// <summary>
        /// FolderLocation gives its result through four out parameters instead of a return value;
        /// includeBaseInPaths is optional and false unless passed.
        /// </summary>
        void FolderLocation(long folderRef, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs, bool includeBaseInPaths = false);
        IshObjects GetContents(long folderRef);
        /// <summary>
        /// The optional flags default to false and ishParentFolder to null, so a caller can pass
        /// only references and fields.
        /// </summary>
        IshFolders RetrieveMetadata(UniqueLongList folderRefs, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, bool includeBaseFolder = false, IIshFolder ishParentFolder = null);
        IIshFolder GetSubFolders(BaseFolder baseFolder, IshRequestedFields ishFields);
        /// <summary>
        /// Shortcuts and MoveObject address objects by string logicalId, while folders are
        /// addressed by long reference.
        /// </summary>
        void AddShortCut(long toFolderRef, string logicalId);
        void RemoveShortCut(long toFolderRef, string logicalId);
        void Move( long folderRef, long toFolderRef );
        void MoveObject( long toFolderRef, string logicalId );
    }
}
