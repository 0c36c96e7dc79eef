/*
 * Gives plugins a view of a baseline, building on NoneContext. The constructor reads the active
 * flag, the released label and the document release from the baseline's LOV fields, then registers
 * the baseline's read-only and no-access system fields. Those three values later feed the product
 * definition conditions. The longer constructor also wraps the entries to insert, update and
 * delete as BaselineItems for plugins to enumerate. HasBaselineItems reports whether any of the
 * three holds an entry.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Plugins
{
    using Baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline;
    public class BaselineContext: NoneContext, IPluginEngineBaselineItemsContext
    {
        private readonly Configuration.LOVValue _baselineActive;
        private readonly Configuration.LOVValue _baselineLabelReleased;
        private readonly Configuration.LOVValue _baselineName;

        public BaselineContext(Baseline baseline, CurrentAction currentAction)
            : base(baseline, currentAction)
        {
            // Each cast expects the field to hold an LOVFieldValue; a field of another type throws
            // InvalidCastException here.
            _baselineActive = ((LOVFieldValue)baseline.FieldValues["FISHBASELINEACTIVE"]).Value;
            _baselineLabelReleased = ((LOVFieldValue)baseline.FieldValues["FISHLABELRELEASED"]).Value;
            _baselineName = ((LOVFieldValue)baseline.FieldValues["FISHDOCUMENTRELEASE"]).Value;
            InitializeSystemFields();
        }

        public BaselineContext(Baseline baseline, BaselineContentEntries toBeInserted,
                               BaselineContentEntries toBeUpdated, BaselineContentEntries toBeDeleted,
                               CurrentAction currentAction)
            : this(baseline, currentAction)
        {
            // The chained shorter constructor has already run, so the LOV values and system fields
            // are in place before the item lists are built. With the shorter constructor alone,
            // all three lists stay null.
            ToBeInserted = new BaselineItems(toBeInserted);
            ToBeUpdated = new BaselineItems(toBeUpdated);
            ToBeDeleted = new BaselineItems(toBeDeleted);
        }

        protected sealed override void InitializeSystemFields()
        {
            SystemFieldsReadOnly.Add(IshLevel, GetReadOnlyFields());
            SystemFieldsNoAccess.Add(IshLevel, GetNoAccessFields());
        }

        protected override void AddProductDefinitionConditions(Dictionary<string, List<string>> conditions)
        {
            // Each condition offers both the LOV value and its element as candidates. NAME takes
            // its values from FISHDOCUMENTRELEASE.
            conditions.Add("NAME", new List<string> { _baselineName.Value, _baselineName.Element });
            conditions.Add("FISHBASELINEACTIVE", new List<string> { _baselineActive.Value, _baselineActive.Element });
            conditions.Add("FISHLABELRELEASED", new List<string> { _baselineLabelReleased.Value, _baselineLabelReleased.Element });
        }

        private static List<string> GetReadOnlyFields()
        {
            return new List<string>
                   {
                       "FISHDOCUMENTRELEASE",
                       "NAME",
                       "FISHLABELRELEASED",
                       "CREATED-ON",
                       "MODIFIED-ON",
                       "READ-ACCESS",
                       "FUSERGROUP"
                   };
        }

        private static List<string> GetNoAccessFields()
        {
            return new List<string>
                   {
                       "ED"
                   };
        }

        public bool HasBaselineItems
        {
            get
            {
                // Null lists, as left by the shorter constructor, count as empty. For example, one
                // inserted entry with null update and delete lists yields true.
                if (ToBeInserted != null && ToBeInserted.Any())
                    return true;
                if (ToBeUpdated != null && ToBeUpdated.Any())
                    return true;
                if (ToBeDeleted != null && ToBeDeleted.Any())
                    return true;
                return false;
            }
        }

        public IBaselineItems ToBeInserted { get; }

        public IBaselineItems ToBeUpdated { get; }

        public IBaselineItems ToBeDeleted { get; }
    }

    /// <summary>
    /// Wraps one content entry and reads LogicalId and VersionNumber from it on each access.
    /// </summary>
    public class BaselineItem : IBaselineItem
    {
        private readonly BaselineContentEntry _baselineContentEntry;

        public BaselineItem(BaselineContentEntry baselineContentEntry)
        {
            _baselineContentEntry = baselineContentEntry;
        }

        public string LogicalId => _baselineContentEntry.LogicalId;

        public string VersionNumber => _baselineContentEntry.VersionNumber;
    }

    public class BaselineItems : IBaselineItems
    {
        private readonly List<BaselineItem> _items;

        public BaselineItems(BaselineContentEntries baselineContentEntries)
        {
            _items = new List<BaselineItem>();
            // A null source yields an empty collection, not a null one, so enumeration still
            // works.
            if (baselineContentEntries == null)
                return;

            foreach (BaselineContentEntry entry in baselineContentEntries)
                _items.Add(new BaselineItem(entry));
        }

        /// <summary>
        /// Enumerates in the order the source entries were given.
        /// </summary>
        public IEnumerator<IBaselineItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
