/*
 * Pairs one Folder with one logical card it holds; both references are set by the constructor and
 * only read afterward.
 */
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.FolderObjects
{
    public class FolderLogicalObject
    {
        private Folder _folder;
        public Folder Folder
        {
            get { return this._folder; }
        }
        
        private LogicalCard _logical;
        public LogicalCard Logical
        {
            get { return this._logical; }
        }

        public FolderLogicalObject(Folder folder, LogicalCard logical)
        {
            this._folder = folder;
            this._logical = logical;
        }
    }
}
