using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Components.PreferenceObjects.Helpers;

using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.PreferenceObjects
{
    /// <summary>
    /// A database row of the ISH_PREFERENCESET table, exposing SETID, CARD_ID and NAME as typed
    /// properties over the underlying column values.
    /// </summary>
    public class PreferenceSet : TableRow
    {
        /// <summary>
        /// ISH_PREFERENCESET table definition
        /// </summary>
        public readonly static TableDefinition IshPreferenceSetTableDefinition = ProjectConfiguration.Current.TableSetup["ISH_PREFERENCESET"];

        /// <summary>
        /// Values of zero or below mean the id has not been read yet, so the Id getter falls back
        /// to the SETID column.
        /// </summary>
        private long _id = -1;

        #region Constructors

        /// <summary>
        /// Constructor for building a new PreferenceSet.
        /// </summary>
        /// <param name="cardId">cardId</param>
        /// <param name="name">name of the preferenceSet</param>
        public PreferenceSet(long cardId, string name) : base(IshPreferenceSetTableDefinition)
        {
            // Every column of the table definition gets a field value before CardId and Name are
            // set, so the setters always find their columns.
            InitializeNewRecord(cardId, name);
        }
        /// <summary>
        /// Constructor based upon the data the result selector gave and filled into FilterResultSetEntry.
        /// </summary>
        /// <param name="filterResultSetEntry">entry found by filter result set</param>
        public PreferenceSet(FilterResultSetEntry filterResultSetEntry)
                                                                : base(IshPreferenceSetTableDefinition)
        {
            // Only the first value per column name is kept; a later duplicate column in the entry
            // is skipped rather than added twice.
            foreach (TableFieldValue value in filterResultSetEntry.Values)
            {
                if (!Values.ContainsKey(value.ColumnDefinition.Name))
                    Add(value);
            }
        }

        #endregion

        #region Public fields

        /// <summary>
        /// The SETID column value, the database SETID number.
        /// </summary>
        public long Id
        {
            get
            {
                // Reads SETID once and caches it; a row whose SETID is still zero or negative is
                // read from the column again on every call.
                if (_id <= 0)
                {
                    // Throws through GetRequiredNumberValue when the SETID column holds no value,
                    // for example on a new row that was never stored.
                    _id = GetRequiredNumberValue("SETID");
                }
                return _id;
            }
            private set
            {
                _id = value;
                // The cached id and the SETID column are set together so the two never disagree
                // after a set.
                SetValue("SETID", value);
            }
        }

        /// <summary>
        /// The CARD_ID column value.
        /// </summary>
        public long CardId
        {
            get
            {
                return GetRequiredNumberValue("CARD_ID");
            }
            private set
            {
                SetValue("CARD_ID", value);
            }
        }

        /// <summary>
        /// The NAME column value.
        /// </summary>
        public string Name
        {
            get
            {
                return GetStringValue("NAME");
            }
            private set
            {
                SetValue("NAME", value);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initialize a new preferenceSet record including the table column names.
        /// </summary>
        /// <param name="cardId">cardId</param>
        /// <param name="name">name</param>
        private void InitializeNewRecord(long cardId, string name)
        {
            foreach (ColumnDefinition columnDefinition in TableDefinition)
            {
                // Each value is created empty from its column definition, so a new row carries
                // every column even when only CARD_ID and NAME are filled.
                TableFieldValue value = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                Add(value);
            }

            CardId = cardId;
            Name = name;
        }
        #endregion
    }

    /// <summary>
    /// Describes PreferenceSets, a list where the key is the preferenceSet name.
    /// </summary>
    public class PreferenceSets : Dictionary<string, PreferenceSet>
    {
        public PreferenceSets(FilterResultSet resultSet)
        {
            Initialize(resultSet);
        }

        /// <summary>
        /// Initialize the registered preferenceSets from the given resultSet.
        /// </summary>
        private void Initialize(FilterResultSet resultSet)
        {
            foreach (FilterResultSetEntry fResultSetEntry in resultSet)
            {
                PreferenceSet preferenceSet = new PreferenceSet(fResultSetEntry);
                // Keys are set names, so two rows with the same NAME in one result set make Add
                // throw an ArgumentException.
                this.Add(preferenceSet.Name, preferenceSet);
            }
        }

        /// <summary>
        /// Get the PreferenceSets by the given cardId and setNames.
        /// </summary>
        /// <param name="cardId">cardId</param>
        /// <param name="setNames">settings names</param>
        /// <returns>PreferenceSets</returns>
        public static PreferenceSets GetByCardId(long cardId, List<string> setNames = null)
        {
            //Create filter
            TableDefinition fPrefSetTableDefinition = PreferenceSet.IshPreferenceSetTableDefinition;
            FilterTableFieldValues fValues = new FilterTableFieldValues();
            // The card id filter is always applied; the name filter only narrows the result within
            // that card.
            fValues.Add(new NumberFilterTableFieldValue(fPrefSetTableDefinition["CARD_ID"], new UniqueStringList(cardId.ToString()), FilterFieldValueOperator.Equal));
            // A null or empty list means no name filter, so every set of the card is returned.
            if (setNames != null && setNames.Count > 0)
            {
                fValues.Add(new StringFilterTableFieldValue(fPrefSetTableDefinition["NAME"], new UniqueStringList(setNames), FilterFieldValueOperator.In));
            }

            //Retrieve resultset and create PreferenceSets
            FilterResultSet resultSet = new TableSelector().Retrieve(fPrefSetTableDefinition, fValues, PreferenceHelper.GenerateIshPreferenceSetsRequestedMetadata());
            return new PreferenceSets(resultSet);
        }

        /// <summary>
        /// Get the PreferenceSets by the given cardId and setNamesFilter.
        /// </summary>
        /// <param name="cardId">cardId</param>
        /// <param name="setNameFilter">settings name filter</param>
        /// <returns>PreferenceSets</returns>
        public static PreferenceSets GetByCardIdAndFilter(long cardId, string setNameFilter = null)
        {
            //Create filter
            TableDefinition fPrefSetTableDefinition = PreferenceSet.IshPreferenceSetTableDefinition;
            FilterTableFieldValues fValues = new FilterTableFieldValues();
            fValues.Add(new NumberFilterTableFieldValue(fPrefSetTableDefinition["CARD_ID"], new UniqueStringList(cardId.ToString()), FilterFieldValueOperator.Equal));

            if (!string.IsNullOrEmpty(setNameFilter))
            {
                // A name containing the percent wildcard is matched with Like, any other name must
                // match exactly; a null or empty filter returns every set of the card.
                if (setNameFilter.Contains("%"))
                {
                    fValues.Add(new StringFilterTableFieldValue(fPrefSetTableDefinition["NAME"], new UniqueStringList(setNameFilter), FilterFieldValueOperator.Like));

                }
                else
                {
                    fValues.Add(new StringFilterTableFieldValue(fPrefSetTableDefinition["NAME"], new UniqueStringList(setNameFilter), FilterFieldValueOperator.Equal));
                }
            }

            //Retrieve resultset and create PreferenceSets
            FilterResultSet resultSet = new TableSelector().Retrieve(fPrefSetTableDefinition, fValues, PreferenceHelper.GenerateIshPreferenceSetsRequestedMetadata());
            return new PreferenceSets(resultSet);
        }
    }
}
