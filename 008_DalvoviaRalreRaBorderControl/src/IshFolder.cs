/*
 * Wraps a folder domain object so it can be exposed as an ishfolder and serialized to XML. Its
 * properties read through to the folder, and the field collection is rebuilt from the folder's
 * field values on every access. The XML methods open an ishfolder element with its reference and
 * type attributes, then write either all fields or only the requested fields. They can recurse
 * into subfolders and then close the element. GetFolderPathXml walks the parent chain to describe
 * the path from the base folder down to this folder.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
    public class IshFolder : IIshFolder
    {
        public long FolderCardId { get { return this.Folder.CardId; } }

        /// <summary>
        /// Folder backing this object
        /// </summary>
        public Folder Folder { get; }

        public IshFolderType FolderType
        {
            get { return this.Folder.ContentType.CnvFolderContentTypeToIshFolderType(); }
        }

        public string ObjectTitle { get { return Folder.Name; } }

        public ISHType IshType { get { return this.Folder.IshType; } }

        public string Name { get { return Folder.Name; } }

        /// <summary>
        /// Each access builds a new collection that holds the folder's field values at level None,
        /// so callers that read it repeatedly pay that cost each time.
        /// </summary>
        public IshFields IshFields { get { return new IshFields { { Folder.FieldValues, ISHLevel.None } }; } }

        public string IshRef { get { return FolderCardId.ToString(); } }

        /// <summary>
        /// Throws ObjectNotInitializedException when the folder cannot supply its subfolders;
        /// otherwise only subfolders marked Validated are returned, each wrapped in a new
        /// IshFolder.
        /// </summary>
        public List<IIshFolder> SubFolders
        {
            get
            {
                if (!Folder.TryGetSubFolders(out var subFolders))
                    throw new ObjectNotInitializedException("property", "SubFolders");

                return subFolders.Where(subFolder => subFolder.Validated)
                    .Select(subFolder => new IshFolder(subFolder)).Cast<IIshFolder>().ToList();
            }
        }

        public BaseFolder BaseFolder => Folder.BaseFolder;

        public bool IsBaseFolder => Folder.IsBaseFolder;

        public bool IsReadOnly => this.Folder.ReadOnly();

        public IList<IshAction> AvailableActions { get; set; }

        public string GetFieldValue(string fieldElement, ISHLevel ishLevel, IshValueType ishValueType)
        {
            // Looks the field up at the given level and renders its value in the requested value
            // type.
            return IshFields[fieldElement, ishLevel].FieldValue.ToString(ishValueType, false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IshFolder"/> class.
        /// </summary>
        public IshFolder(Folder folder)
        {
            Folder = folder;
        }

        /// <summary>
        /// Get Xml representation of the folder.
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            GetXml(ref xmlWriter, false);
        }
        
        /// <summary>
        /// Get Xml representation of the folder.
        /// </summary>
        /// <param name="xmlWriter">The xml writer.</param>
        /// <param name="includeSubFolders">Include subfoders.</param>
        public void GetXml(ref IshXmlWriter xmlWriter, bool includeSubFolders)
        {
            // InitializeXml opens the ishfolder element and writes its attributes. Fields and
            // subfolders are written as children, and the element is closed at the end, so this
            // order is required for the XML to be well formed.
            InitializeXml(ref xmlWriter);
            AppendIshFieldsXml(ref xmlWriter);

            if (includeSubFolders)
            {
                AppendSubFolders(ref xmlWriter);
            }

            // Closes the ishfolder element that InitializeXml opened.
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Get Xml representation of the folder.
        /// </summary>
        /// <param name="xmlWriter">The xml writer.</param>
        /// <param name="requestedMetadata">The requested objects metadata.</param>
        /// <param name="includeSubFolders">Include subfoders.</param>
        public void GetXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata, bool includeSubFolders)
        {
            InitializeXml(ref xmlWriter);
            AppendIshFieldsXml(ref xmlWriter, requestedMetadata);

            if (includeSubFolders)
            {
                AppendSubFolders(ref xmlWriter, requestedMetadata);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Get information about the path to a folder. (From basefolder to folder)
        /// </summary>
        /// <param name="xmlWriter">The output xmlwriter.</param>
        public void GetFolderPathXml(ref IshXmlWriter xmlWriter)
        {
            // The list ends up ordered from the root down to this folder. For example, with base
            // folder B, child A and this folder F, it holds B, A, F.
            List<Folder> parentFolders = new List<Folder>();
            Folder folderCursor = Folder;
            parentFolders.Add(folderCursor);

            // Each parent is inserted at the front, which reverses the upward walk into top-down
            // order.
            while (folderCursor.Parent != null)
            {
                folderCursor = folderCursor.Parent;
                parentFolders.Insert(0, folderCursor);
            }

            folderCursor = parentFolders[0];
            // The topmost ancestor must be a base folder; if it is not, SystemFailureException is
            // thrown before anything is written.
            if (!folderCursor.IsBaseFolder)
            {
                throw new SystemFailureException("The first parent folder should be a base folder");
            }

            xmlWriter.WriteStartElement("ishfolderpath");
            xmlWriter.WriteAttributeString("basefolder", folderCursor.BaseFolder.ToString());
            // Index 0 is the base folder, which appears only as an attribute. In the B, A, F
            // example, A is written at depth 1 and F at depth 2. If this folder is itself the base
            // folder, no segments are written.
            for (int i = 1; i < parentFolders.Count; i++)
            {
                folderCursor = parentFolders[i];
                xmlWriter.WriteStartElement("ishfolderpathsegment");
                xmlWriter.WriteAttributeString("depth", i.ToString());
                xmlWriter.WriteAttributeString("ishfolderref", folderCursor.CardId.ToString());
                xmlWriter.WriteString(folderCursor.Name);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        public override string ToString()
        {
            // The writer is closed before its text is read, which finishes any open output before
            // the string is taken.
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        public string ToString(bool includeSubFolders)
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter, includeSubFolders);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        public string ToString(IshRequestedFields requestedMetadata, bool includeSubFolders)
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter, requestedMetadata, includeSubFolders);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        #region Private/protected methods

        private void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            // The folder type attribute uses the same conversion as FolderType.
            xmlWriter.WriteStartElement("ishfolder");
            xmlWriter.WriteAttributeString("ishfolderref", this.Folder.CardId.ToString());
            xmlWriter.WriteAttributeString("ishfoldertype", this.Folder.ContentType.CnvFolderContentTypeToIshFolderType().ToString());
        }

        private void AppendSubFolders(ref IshXmlWriter xmlWriter)
        {
            // When subfolders are not available, nothing is written for them and no exception is
            // raised.
            if (Folder.TryGetSubFolders(out var subFolders))
            {
                foreach (Folder subFolder in subFolders)
                {
                    IshFolder folder = new IshFolder(subFolder);
                    // Passing true makes the recursion cover the whole subtree below this folder.
                    folder.GetXml(ref xmlWriter, true);
                }
            }
        }

        private void AppendSubFolders(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata)
        {
            if (Folder.TryGetSubFolders(out var subFolders))
            {
                foreach (Folder subFolder in subFolders)
                {
                    IshFolder folder = new IshFolder(subFolder);
                    folder.GetXml(ref xmlWriter, requestedMetadata, true);
                }
            }
        }

        private void AppendIshFieldsXml(ref IshXmlWriter xmlWriter)
        {
            IshFields.GetXml(ref xmlWriter);
        }

        private void AppendIshFieldsXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata)
        {
            // Only requested fields that the folder actually has are written, in the order they
            // were requested; a missing field is skipped without error.
            xmlWriter.WriteStartElement("ishfields");
            foreach (IshRequestedField requestedField in requestedMetadata)
            {
                if (IshFields.TryGetValue(requestedField.Element, requestedField.IshLevel, out var field))
                    field.GetXml(ref xmlWriter, requestedField.IshValueType);
            }
            xmlWriter.WriteEndElement();
        }
        #endregion
    }
}
