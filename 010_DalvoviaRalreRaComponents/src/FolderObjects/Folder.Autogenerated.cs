using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.FolderObjects
{
    /// <summary>
    /// This class is responsible for representing the Folders logic on client side. Additional to the standard Card stuff it encapsulated behaviours towards subfolders, parentfolder ... . Eight standard fields are exposed through properties; others are accessible via the standard Card.FieldValues dictionary.
    /// </summary>
    public partial class Folder : NoneCard
    {
    }
}
