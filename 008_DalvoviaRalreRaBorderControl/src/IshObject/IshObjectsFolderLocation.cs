using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.FolderObjects;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// The folder locations of a list of objects, written as an ishobjects element with one
    /// ishobject (and its folder path) per object.
    /// </summary>
    public class IshObjectsFolderLocation
    {
        /// <summary>
        /// List
        /// </summary>
        public List<IshObjectFolderLocation> List { get; } = new List<IshObjectFolderLocation>();

        /// <summary>
        /// Creates an empty list
        /// </summary>
        public IshObjectsFolderLocation()
        {
        }

        /// <summary>
        /// Creates the list from the folders holding each logical object
        /// </summary>
        /// <param name="folderLogicalObjects"></param>
        public IshObjectsFolderLocation(FolderLogicalObjects folderLogicalObjects)
        {
            foreach (FolderLogicalObject folderLogicalObject in folderLogicalObjects.FolderLogicalObjectList)
            {
                List.Add(new IshObjectFolderLocation(folderLogicalObject));
            }
        }

        /// <summary>
        /// Returns the xml
        /// </summary>
        /// <param name="xmlWriter"></param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobjects");
            foreach (IshObjectFolderLocation folderLocation in List)
            {
                folderLocation.GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
    }
}
