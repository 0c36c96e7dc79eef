/*
 * Builds the lists of columns that preference queries ask for. Each list holds one table field
 * value per column, created from the column definition that ProjectConfiguration.Current holds for
 * that table and column name. PreferenceSets passes the set list as the requested metadata to
 * TableSelector.Retrieve.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.PreferenceObjects.Helpers
{
    internal static class PreferenceHelper
    {
        #region internal methods

        /// <summary>
        /// Package method to generate requested data for PreferenceSets
        /// </summary>
        internal static TableFieldValues GenerateIshPreferenceSetsRequestedMetadata()
        {
            // A new list is built on each call, so a caller may change it without affecting later
            // calls.
            TableFieldValues requestedMetadata = new TableFieldValues();
            string tableName = "ISH_PREFERENCESET";
            AppendMetadataField(requestedMetadata, tableName, "SETID");
            AppendMetadataField(requestedMetadata, tableName, "CARD_ID");
            AppendMetadataField(requestedMetadata, tableName, "NAME");
            return requestedMetadata;
        }

        /// <summary>
        /// Package method to generate requested data for PreferenceItems
        /// </summary>
        internal static TableFieldValues GenerateIshPreferenceItemsRequestedMetadata()
        {
            TableFieldValues requestedMetadata = new TableFieldValues();
            string tableName = "ISH_PREFERENCEITEM";
            AppendMetadataField(requestedMetadata, tableName, "ITEMID");
            AppendMetadataField(requestedMetadata, tableName, "SETID");
            AppendMetadataField(requestedMetadata, tableName, "NAME");
            AppendMetadataField(requestedMetadata, tableName, "VALUE");
            return requestedMetadata;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Looks the column up in the current project configuration and turns it into a field value
        /// through TableFieldValueFactory. The order of the calls above sets the order of entries
        /// in the list.
        /// </summary>
        private static void AppendMetadataField(TableFieldValues requestedMetadata, string tableName, string columnName)
        {
            requestedMetadata.Add(TableFieldValueFactory.GenerateTableFieldValue(
                ProjectConfiguration.Current.GetColumnDefinition(tableName, columnName)));
        }

        #endregion
    }
}
