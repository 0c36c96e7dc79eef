using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    /// <summary>The OutputFormatSelectorService is responsible for provide querying between logicalid, version and language tables.</summary>
    public class OutputFormatSelectorService : SelectorService
    {
        /// <summary>Card types to be selected.</summary>
        private static Configuration.Setup.CardTypeSetup.CardTypes CardTypes { get { return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTOUTPUTFORMAT); } }

        /// <summary>Constructor</summary>
        public OutputFormatSelectorService() : base(ISHLevel.None, null)
        { }

        /// <summary>Fill list with a single id</summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, string id)
        {
            // A single id is wrapped in a one item unique list so it takes the same path as a
            // multi id filter.
            FilterByIds(out objectFilterResultSet, new UniqueStringList(id), CardTypes);
        }

        /// <summary>Fill list with a single id, filtered by an existing set</summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids, FilterFieldValue filterFieldValue)
        {
            // The ids are narrowed further by the one field value.
            FilterByIds(out objectFilterResultSet, ids, CardTypes, filterFieldValue);
        }

        /// <summary>Fill list with all the objects, filtered by the set</summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, FilterFieldValues filterFieldValues)
        {
            // Without ids, every output format card is scanned and then limited by the filter
            // values.
            FilterByCardTypes(out objectFilterResultSet, CardTypes, filterFieldValues);
        }
    }
}
