using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.Folder
{
    /// <summary>Card definition with id and element</summary>
    public class BaseFolderCardValue
    {
        /// <summary>Gets the cardId of a Card Element</summary>
        public long Id { get; }

        /// <summary>Gets the Card Element</summary>
        public string Element { get; }

        /// <summary>Initializes a new instance of the <see cref="BaseFolderCardValue" /> class.</summary>
        /// <param name="cardId">The card id.</param>
        /// <param name="element">The card element.</param>
        public BaseFolderCardValue(long cardId, string element)
        {
            this.Id = cardId;
            this.Element = element;
        }
    }

    /// <summary>
    /// Folder setup access support methods.
    /// </summary>
    public class FolderSetup : IFolderSetup
    {
        /// <summary>
        /// access to _data object
        /// </summary>
        private readonly FolderSetupData _folderSetupData;

        /// <summary>Base folder card value identification</summary>
        public BaseFolderCardValue BaseFolderCard { get; }

        /// <summary>System folder card value identification</summary>
        public BaseFolderCardValue SystemFolderCard { get; }

        /// <summary>Editor Templates folder card value identification</summary>
        public BaseFolderCardValue EditorTemplateFolderCard { get; }

        /// <summary>
        /// Internal constructor that creates the folder setup data from the database configuration
        /// </summary>
        internal FolderSetup(IDatabaseConfiguration databaseConfiguration) : this(DatabaseFactory.GenerateFolderSetupData(databaseConfiguration))
        {
        }

        /// <summary>
        /// Constructor that reads the base folders through the given folder setup data
        /// </summary>
        public FolderSetup(FolderSetupData folderSetupData)
        {
            _folderSetupData = folderSetupData;
            // The three lookups run in this order. The first element that cannot be found throws,
            // and the later folders are then never read.
            BaseFolderCard = InitializeBaseFolder("CISREPROOT");
            SystemFolderCard = InitializeBaseFolder("CISHFOLDERSYSTEM");
            EditorTemplateFolderCard = InitializeBaseFolder("CISHEDITORTEMPLATES");
        }

        /// <summary>
        /// Creates a base folder card value by element
        /// </summary>
        private BaseFolderCardValue InitializeBaseFolder(string element)
        {
            // ValidateDataSet returns false when the query gives no usable rows. A missing base
            // folder therefore stops construction instead of leaving the property null.
            if (!DatabaseCommand.ValidateDataSet(_folderSetupData.GetBaseFolderInformation(element), out DataColumnCollection getBaseFolderColumnCollection, out DataRowCollection getBaseFolderRowCollection))
            {
                throw new InvalidObjectException("folder", element, "ce", element);
            }
            // Only the ID column is required to exist. If several rows match, only the first one
            // is used.
            DatabaseCommand.ValidateColumnCollection(getBaseFolderColumnCollection, new List<string> { "ID" });
            // The element name is stored with the id, so the card can later be recognised by the
            // name that was looked up.
            return new BaseFolderCardValue(IshConverter.ToLong("BaseFolderCardId", getBaseFolderRowCollection[0]["ID"]), element);
        }
    }
}
