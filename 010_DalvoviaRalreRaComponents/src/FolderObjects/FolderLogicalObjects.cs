/*
 * Bundles what GenerateFolderLogicalObjects builds: the logical information set, the folder set
 * and the folder–logical pairs. The constructor stores the references as given and exposes them
 * through read-only properties.
 */
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Components.FolderObjects
{
    public class FolderLogicalObjects
    {
        /// <summary>
        /// Typed as the base InformationSet because it holds either a ComponentInformationSet or a
        /// PublicationInformationSet.
        /// </summary>
        private InformationSet _logicalInformationSet;
        public InformationSet LogicalInformationSet
        {
            get { return this._logicalInformationSet; }
        }

        private FolderInformationSet _folderInformationSet;
        public FolderInformationSet FolderInformationSet
        {
            get { return this._folderInformationSet; }
        }

        /// <summary>
        /// Each pair's Folder and Logical come from the two sets above.
        /// </summary>
        private UniqueList<FolderLogicalObject> _folderLogicalObjectList;
        public UniqueList<FolderLogicalObject> FolderLogicalObjectList
        {
            get { return this._folderLogicalObjectList; }
        }

        public FolderLogicalObjects(InformationSet logicalInformationSet, FolderInformationSet folderInformationSet, UniqueList<FolderLogicalObject> folderLogicalObjectList)
        {
            this._logicalInformationSet = logicalInformationSet;
            this._folderInformationSet = folderInformationSet;
            this._folderLogicalObjectList = folderLogicalObjectList;
        }
    }
}
