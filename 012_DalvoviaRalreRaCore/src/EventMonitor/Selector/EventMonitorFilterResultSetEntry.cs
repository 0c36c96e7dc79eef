/*
 * Turns one DataRow of an event monitor query into typed field values grouped by event monitor
 * level, plus the row's progress and detail ids. The constructor records the requested level and
 * creates one list per level up to it. Initialize then fills those lists from the column
 * descriptions in two passes: ids and ordinary fields first, then creation and modification dates
 * once the row's DATETIMEKIND value is known. A column whose level was not requested fails with
 * SystemFailureException.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Configuration;
using System.Data;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    public class EventMonitorFilterResultSetEntry
    {
        /// <summary>
        /// Holds one list per level from Progress down to the requested level. Other levels have no
        /// key, so the indexer throws KeyNotFoundException for them.
        /// </summary>
        private readonly Dictionary<ISHEventMonitorLevel, List<TableFieldValue>> _values;

        public long ProgressId { get; private set; }
        public long DetailId { get; private set; }
        public ISHEventMonitorLevel RequestedLevel { get; }
        public List<TableFieldValue> this[ISHEventMonitorLevel level]
        {
            get { return _values[level]; }
        }

        public EventMonitorFilterResultSetEntry(DataRow resultSetEntry, EventMonitorFilterResultSetColumns columns, ISHEventMonitorLevel requestedLevel)
        {
            RequestedLevel = requestedLevel;
            _values = new Dictionary<ISHEventMonitorLevel, List<TableFieldValue>>();
            Initialize(resultSetEntry, columns);
        }

        private void Initialize(DataRow resultSetEntry, EventMonitorFilterResultSetColumns columns)
        {
            // Example: RequestedLevel Detail creates only the Progress and Detail lists, so a Data
            // column later fails in AddFieldValue.
            switch (RequestedLevel)
            {
                case ISHEventMonitorLevel.Progress:
                    _values.Add(ISHEventMonitorLevel.Progress, new List<TableFieldValue>());
                    break;
                case ISHEventMonitorLevel.Detail:
                    _values.Add(ISHEventMonitorLevel.Progress, new List<TableFieldValue>());
                    _values.Add(ISHEventMonitorLevel.Detail, new List<TableFieldValue>());
                    break;
                case ISHEventMonitorLevel.Data:
                    _values.Add(ISHEventMonitorLevel.Progress, new List<TableFieldValue>());
                    _values.Add(ISHEventMonitorLevel.Detail, new List<TableFieldValue>());
                    _values.Add(ISHEventMonitorLevel.Data, new List<TableFieldValue>());
                    break;
                default:
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException($"Invalid ISHEventMonitorLevel");
            }

            // Stays Unspecified when the columns include no DATETIMEKIND, and the date columns are
            // then built with Unspecified.
            DateTimeKind dateTimeKindValue = DateTimeKind.Unspecified;
            var dateTimeColumns = new List<EventMonitorFilterResultSetColumn>();

            foreach (EventMonitorFilterResultSetColumn monitorColumnResult in columns)
            {
                switch (monitorColumnResult.Name)
                {
                    // PROGRESSID and DETAILID are read by Name, not ColumnAlias, which matches the
                    // plain aliases InitializeSelectClause gives them. They set the properties and
                    // are not added to any level list.
                    case "PROGRESSID":
                        ProgressId = IshConverter.ToLong("ProgressId", resultSetEntry[monitorColumnResult.Name]);
                        break;
                    case "DETAILID":
                        DetailId = IshConverter.ToLong("DetailId", resultSetEntry[monitorColumnResult.Name]);
                        break;
                    case "CREATIONDATE":
                    case "MODIFICATIONDATE":
                        // Deferred so the kind is known whatever the column order. Building these
                        // dates here would use Unspecified whenever DATETIMEKIND came later in the
                        // columns.
                        dateTimeColumns.Add(monitorColumnResult);
                        break;
                    default:
                        // The DATETIMEKIND column is parsed for the date pass and is also kept as
                        // an ordinary field value.
                        if (monitorColumnResult.Name == "DATETIMEKIND")
                        {
                            dateTimeKindValue = Enumerations.ToDateTimeKind((string)resultSetEntry[monitorColumnResult.ColumnAlias]);
                        }
                        TableFieldValue fieldValue = TableFieldValueFactory.GenerateTableFieldValue(monitorColumnResult.ColumnDefinition, resultSetEntry, monitorColumnResult.ColumnAlias, DateTimeKind.Unspecified);
                        AddFieldValue(fieldValue, monitorColumnResult);
                        break;
                }
            }

            // Creation/ModificationDates are handled in a second loop, as their date times have to be
            // created with the DateTimeKind read in the first loop
            foreach (EventMonitorFilterResultSetColumn monitorColumnResult in dateTimeColumns)
            {
                TableFieldValue fieldValue = TableFieldValueFactory.GenerateTableFieldValue(monitorColumnResult.ColumnDefinition, resultSetEntry, monitorColumnResult.ColumnAlias, dateTimeKindValue);
                AddFieldValue(fieldValue, monitorColumnResult);
            }
        }

        private void AddFieldValue(TableFieldValue fieldValue, EventMonitorFilterResultSetColumn column)
        {
            try
            {
                // A missing level key throws here and is rewrapped with the column name and both
                // levels, for example a Data column when only Progress was requested.
                _values[column.Level].Add(fieldValue);
            }
            catch (Exception e)
            {
                throw new SystemFailureException(e, $"Retrieving value for column '{column.Name}' on level '{column.Level.ToString()}' conflicts with the requested level '{RequestedLevel.ToString()}'");
            }
        }
    }
}
