/*
 * Loads the preference items of one preference set from the ISH_PREFERENCEITEM table into a
 * dictionary keyed by item name. Both static queries filter on SETID, and the second may also
 * filter on NAME. Each query sends its filter to a new TableSelector with the requested metadata
 * from PreferenceHelper. The constructor then wraps every returned row in a PreferenceItem.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.PreferenceObjects.Helpers;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.PreferenceObjects
{
    public class PreferenceItems : Dictionary<string, PreferenceItem>
    {
        public PreferenceItems(FilterResultSet resultSet)
        {
            Initialize(resultSet);
        }

        private void Initialize(FilterResultSet resultSet)
        {
            foreach (FilterResultSetEntry entry in resultSet)
            {
                var preferenceItem = new PreferenceItem(entry);
                // Dictionary.Add throws when two rows share a name or a name is null, so item
                // names must be unique and present within a set.
                Add(preferenceItem.Name, preferenceItem);
            }
        }

        public static PreferenceItems GetBySetId(long setId)
        {
            TableDefinition tableDefinition = PreferenceItem.IshPreferenceItemTableDefinition;
            var filter = new FilterTableFieldValues();
            // The numeric set id is passed as its string form inside a UniqueStringList. For
            // example, set 42 becomes the single value "42" compared with Equal.
            filter.Add(new NumberFilterTableFieldValue(tableDefinition["SETID"], new UniqueStringList(setId.ToString()), FilterFieldValueOperator.Equal));
            return new PreferenceItems(new TableSelector().Retrieve(tableDefinition, filter, PreferenceHelper.GenerateIshPreferenceItemsRequestedMetadata()));
        }

        public static PreferenceItems GetBySetIdAndFilter(long setId, string itemNameFilter = null)
        {
            TableDefinition tableDefinition = PreferenceItem.IshPreferenceItemTableDefinition;
            var filter = new FilterTableFieldValues();
            filter.Add(new NumberFilterTableFieldValue(tableDefinition["SETID"], new UniqueStringList(setId.ToString()), FilterFieldValueOperator.Equal));
            // A null or empty name filter adds no NAME condition, so the result matches GetBySetId
            // for the same set.
            if (!string.IsNullOrEmpty(itemNameFilter))
            {
                // A name containing % is treated as a pattern, so "color%" matches any name
                // starting with "color". Any other name must match exactly.
                if (itemNameFilter.Contains("%"))
                {
                    filter.Add(new StringFilterTableFieldValue(tableDefinition["NAME"], new UniqueStringList(itemNameFilter), FilterFieldValueOperator.Like));
                }
                else
                {
                    filter.Add(new StringFilterTableFieldValue(tableDefinition["NAME"], new UniqueStringList(itemNameFilter), FilterFieldValueOperator.Equal));
                }
            }
            return new PreferenceItems(new TableSelector().Retrieve(tableDefinition, filter, PreferenceHelper.GenerateIshPreferenceItemsRequestedMetadata()));
        }
    }
}
