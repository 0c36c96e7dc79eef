/*
 * Wraps one row of the ISH_PREFERENCEITEM table as an object with typed ITEMID, SETID, NAME and
 * VALUE properties. It works over the generic TableRow field store. A row is either built new,
 * with a generated value for every column, or copied from a query result entry. Only Value can be
 * set from outside.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;

namespace Dalvovia.RalreRa.Components.PreferenceObjects
{
    public class PreferenceItem : TableRow
    {
        /// <summary>
        /// Resolved once, when the type is first initialised, from the project configuration
        /// current at that moment. All instances and the PreferenceItems queries share it.
        /// </summary>
        public static readonly TableDefinition IshPreferenceItemTableDefinition = ProjectConfiguration.Current.TableSetup["ISH_PREFERENCEITEM"];

        private long _id = -1L;

        public PreferenceItem(long setId, string name, string value) : base(IshPreferenceItemTableDefinition)
        {
            InitializeNewRecord(setId, name, value);
        }

        public PreferenceItem(FilterResultSetEntry filterResultSetEntry) : base(IshPreferenceItemTableDefinition)
        {
            foreach (TableFieldValue fieldValue in filterResultSetEntry.Values)
            {
                // If a column appears more than once in the entry, only its first value is kept.
                // This keeps duplicate column names away from Add.
                if (!Values.ContainsKey(fieldValue.ColumnDefinition.Name))
                {
                    Add(fieldValue);
                }
            }
        }

        public long Id
        {
            get
            {
                // _id starts at -1, so zero or below means not yet loaded and ITEMID is read. The
                // first positive result is cached.
                if (_id <= 0L)
                {
                    _id = GetRequiredNumberValue("ITEMID");
                }
                return _id;
            }
            private set
            {
                _id = value;
                SetValue("ITEMID", (long?)value);
            }
        }

        public long SetId
        {
            get { return GetRequiredNumberValue("SETID"); }
            private set { SetValue("SETID", (long?)value); }
        }

        public string Name
        {
            get { return GetStringValue("NAME"); }
            private set { SetValue("NAME", value); }
        }

        public string Value
        {
            get { return GetStringValue("VALUE"); }
            set { SetValue("VALUE", value); }
        }

        private void InitializeNewRecord(long setId, string name, string value)
        {
            foreach (ColumnDefinition columnDefinition in TableDefinition)
            {
                // Every column gets a generated value before the three setters below run. The
                // setters then overwrite the generated SETID, NAME and VALUE.
                TableFieldValue fieldValue = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                Add(fieldValue);
            }
            SetId = setId;
            Name = name;
            Value = value;
        }
    }
}
