/*
 * Turns requested-field lists for events, translation job items and background tasks into
 * TableFieldValues naming the columns to read. Each field's column definition becomes one table
 * field value, and a column already present is skipped; for events and background tasks this check
 * is made per level. For events, a DATETIMEKIND column is also added at the Progress and Detail
 * levels when date columns are requested there without it.
 */
using System;
using System.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.BackgroundTask;
using Dalvovia.RalreRa.BorderControl.IshTranslationJob;
using Dalvovia.RalreRa.Components.TranslationJobObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Enumerations = Dalvovia.RalreRa.Configuration.Enumerations;

namespace Dalvovia.RalreRa.Business.Factories
{
    internal static class CoreTableFieldValueFactory
    {
        /// <summary>
        /// Event fields are checked by column and level name, so the same column may appear once
        /// for each level.
        /// </summary>
        public static TableFieldValues GenerateFieldValues(IshEventRequestedFields ishFields)
        {
            TableFieldValues tableFieldValues = new TableFieldValues();
            foreach (IshEventRequestedField ishFilterField in ishFields)
            {
                var tableFieldValue =
                    TableFieldValueFactory.GenerateTableFieldValue(ishFilterField.ColumnDefinition);
                var level = Enumerations.ToStringFast(ishFilterField.Level);
                if (tableFieldValues.Contains(tableFieldValue,level) == false)
                {
                    tableFieldValues.Add(tableFieldValue,level);
                }
            }

            // Running after the loop places any added DATETIMEKIND columns after all requested
            // ones in the result.
            CoreTableFieldValueFactory.AddDateTimeKindColumnIfNotRequested(ishFields,
                new[] {"CREATIONDATE", "MODIFICATIONDATE"},
                ISHEventMonitorLevel.Progress, tableFieldValues);
            CoreTableFieldValueFactory.AddDateTimeKindColumnIfNotRequested(ishFields,
                new[] {"CREATIONDATE"},
                ISHEventMonitorLevel.Detail, tableFieldValues);
            return tableFieldValues;
        }
        
        /// <summary>
        /// Translation job item fields carry only an element name. It is resolved to a column of
        /// the translation job item table in the current configuration, and duplicates are checked
        /// without a level.
        /// </summary>
        public static TableFieldValues GenerateFieldValues(IshTranslationJobItemFields ishFields)
        {
            TableFieldValues tableFieldValues = new TableFieldValues();
            foreach (IshTranslationJobItemField ishFilterField in ishFields)
            {
                var tableFieldValue =
                    TableFieldValueFactory.GenerateTableFieldValue(
                        ProjectConfiguration.Current.GetColumnDefinition(
                            TranslationJobItem.ItemTableDefinition.Name, ishFilterField.Element
                        ));
                if (tableFieldValues.Contains(tableFieldValue) == false)
                {
                    tableFieldValues.Add(tableFieldValue);
                }
            }

            return tableFieldValues;
        }

        /// <summary>
        /// Same per-level duplicate check as the event overload, without the extra DATETIMEKIND
        /// columns.
        /// </summary>
        public static TableFieldValues GenerateFieldValues(IshBackgroundTaskRequestedFields ishFields)
        {
            TableFieldValues tableFieldValues = new TableFieldValues();
            foreach (IshBackgroundTaskRequestedField ishFilterField in ishFields)
            {
                var tableFieldValue =
                    TableFieldValueFactory.GenerateTableFieldValue(ishFilterField.ColumnDefinition);
                var level = Enumerations.ToStringFast(ishFilterField.Level);
                if (tableFieldValues.Contains(tableFieldValue, level) == false)
                {
                    tableFieldValues.Add(tableFieldValue, level);
                }
            }

            return tableFieldValues;
        }

        /// <summary>
        /// Adds the DATETIMEKIND column of the level's table only if that level was requested,
        /// DATETIMEKIND is not already requested there, and at least one of hasThoseColumns is.
        /// Example: Detail requested with CREATIONDATE but no DATETIMEKIND adds the column. Detail
        /// requested with only other columns adds nothing.
        /// </summary>
        private static void AddDateTimeKindColumnIfNotRequested(IshEventRequestedFields requestedFields,
            string[] hasThoseColumns,
            ISHEventMonitorLevel atTheLevel, TableFieldValues toFieldValues)
        {
            if (requestedFields.HasLevel(atTheLevel) == false)
                return;
            if (requestedFields.Contains("DATETIMEKIND", atTheLevel))
                return;
            var result = hasThoseColumns.Any(column => requestedFields.Contains(column, atTheLevel));
            if (result == false)
                return;
            var tableFieldValue =
                TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(
                    Enumerations.ToTableName(atTheLevel), "DATETIMEKIND"));
            toFieldValues.Add(tableFieldValue, atTheLevel.ToString());
        }
    }
}
