/*
 * Keeps string fields in two case-insensitive dictionaries keyed by level and field name. One
 * dictionary holds the values as first loaded; the other holds the values plugins read and write.
 * SetOriginal fills both, so a field starts unchanged, while plugin writes touch only the current
 * map, and the change checks compare the two maps. Only string fields work: every number,
 * date-time and multi-value accessor throws NotSupportedException. SubmitAddedTasks only counts
 * its calls, so a test can assert how often it ran.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.Tests.PluginsHost
{
    /// <summary>
    /// In-memory engine context: string fields keyed by name and level, the product definition
    /// built from the current action and the object type, as the server's contexts do.
    /// </summary>
    public sealed class FakePluginEngineContext : IPluginEngineWriteMetadataContext
    {
        /// <summary>
        /// The baseline for IsFieldValueChanged and IsObjectChanged; plugin writes never reach it.
        /// The OrdinalIgnoreCase comparer makes "Logical/FTITLE" and "Logical/ftitle" one entry.
        /// </summary>
        private readonly Dictionary<string, string> _original = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Can hold keys missing from _original when a plugin writes a field that was never seeded,
        /// and IsObjectChanged counts that as a change.
        /// </summary>
        private readonly Dictionary<string, string> _current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public FakePluginEngineContext(CurrentAction currentAction, IshType ishType, string logicalId)
        {
            CurrentAction = currentAction;
            IshType = ishType;
            LogicalId = logicalId;
        }

        public int SubmitAddedTasksCalls { get; private set; }

        /// <summary>
        /// Joins the level's enum name and the field name, e.g. IshLevel.Logical and FTITLE give
        /// "Logical/FTITLE", so the same name at two levels is two separate fields.
        /// </summary>
        private static string Key(string name, IshLevel level) => level + "/" + name;

        /// <summary>
        /// Writing both maps keeps IsFieldValueChanged false until a plugin sets a different value;
        /// calling it again overwrites both and discards any earlier plugin write.
        /// </summary>
        public void SetOriginal(string name, IshLevel level, string value)
        {
            _original[Key(name, level)] = value;
            _current[Key(name, level)] = value;
        }

        public IshType IshType { get; }
        public string LogicalId { get; }
        public long? IshLogicalRef { get; set; }
        public long? IshVersionRef { get; set; }
        public long? IshLngRef { get; set; }
        /// <summary>
        /// Only a default for callers that read it; the field accessors use the level passed to
        /// them, not this one.
        /// </summary>
        public IshLevel IshLevel { get; set; } = IshLevel.Language;
        public CurrentAction CurrentAction { get; }
        public IEventQueue EventQueue => null;
        public string CurrentUserName { get; set; } = "admin";
        public string CurrentUserId { get; set; } = "9";
        public long? HashId { get; set; }
        public string MultiValueSeparator => ", ";
        public string DateTimeFormat => "dd/MM/yyyy HH:mm:ss";

        public string GetLanguage(IshValueType valueType) => "en";

        /// <summary>
        /// Builds a new definition on each call with the keys CurrentAction and ISHType, each
        /// holding the enum name as its only value, e.g. [Update] and [ISHModule], the names the
        /// tests' ishcondition attributes compare against.
        /// </summary>
        public ProductDefinition GetProductDefinition()
        {
            return new ProductDefinition(new Dictionary<string, List<string>>
            {
                { "CurrentAction", new List<string> { CurrentAction.ToString() } },
                { "ISHType", new List<string> { IshType.ToString() } }
            });
        }

        public void SubmitAddedTasks() => SubmitAddedTasksCalls++;

        /// <summary>
        /// A field is available once it is in the current map, whether it was seeded or written by
        /// a plugin.
        /// </summary>
        public bool IsFieldAvailable(string name, IshLevel level) => _current.ContainsKey(Key(name, level));
        public FieldType GetFieldType(string name, IshLevel level) => FieldType.String;

        public string GetFieldValueAsString(string name, IshLevel level) => GetStringFieldValue(name, level);
        /// <summary>
        /// The value type is ignored, so every overload reads the same current string.
        /// </summary>
        public string GetFieldValueAsString(string name, IshLevel level, IshValueType valueType) => GetStringFieldValue(name, level);
        public decimal? GetNumberFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public DateTime? GetDateTimeFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        /// <summary>
        /// A field that was never seeded or written yields null rather than throwing.
        /// </summary>
        public string GetStringFieldValue(string name, IshLevel level) => _current.TryGetValue(Key(name, level), out var value) ? value : null;
        public string GetStringFieldValue(string name, IshLevel level, IshValueType valueType) => GetStringFieldValue(name, level);
        public List<decimal> GetMultiNumberFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public List<DateTime> GetMultiDateTimeFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public List<string> GetMultiStringFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public List<string> GetMultiStringFieldValue(string name, IshLevel level, IshValueType valueType) => throw new NotSupportedException();

        public decimal? GetOriginalNumberFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public DateTime? GetOriginalDateTimeFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        /// <summary>
        /// A field first written by a plugin has no original entry and yields null here.
        /// </summary>
        public string GetOriginalStringFieldValue(string name, IshLevel level) => _original.TryGetValue(Key(name, level), out var value) ? value : null;
        public string GetOriginalStringFieldValue(string name, IshLevel level, IshValueType valueType) => GetOriginalStringFieldValue(name, level);
        public List<decimal> GetOriginalMultiNumberFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public List<DateTime> GetOriginalMultiDateTimeFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level) => throw new NotSupportedException();
        public List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level, IshValueType valueType) => throw new NotSupportedException();
        public string GetOriginalFieldValueAsString(string name, IshLevel level) => GetOriginalStringFieldValue(name, level);
        public string GetOriginalFieldValueAsString(string name, IshLevel level, IshValueType valueType) => GetOriginalStringFieldValue(name, level);

        public void SetNumberFieldValue(string name, IshLevel level, decimal? value) => throw new NotSupportedException();
        public void SetDateTimeFieldValue(string name, IshLevel level, DateTime? value) => throw new NotSupportedException();
        /// <summary>
        /// A null value is still stored as an entry, so the field stays available.
        /// </summary>
        public void SetStringFieldValue(string name, IshLevel level, string value) => _current[Key(name, level)] = value;
        public void SetStringFieldValue(string name, IshLevel level, string value, IshValueType valueType) => SetStringFieldValue(name, level, value);
        public void SetMultiNumberFieldValue(string name, IshLevel level, List<decimal> value) => throw new NotSupportedException();
        public void SetMultiDateTimeFieldValue(string name, IshLevel level, List<DateTime> value) => throw new NotSupportedException();
        public void SetMultiStringFieldValue(string name, IshLevel level, List<string> value) => throw new NotSupportedException();
        public void SetMultiStringFieldValue(string name, IshLevel level, List<string> value, IshValueType valueType) => throw new NotSupportedException();

        /// <summary>
        /// Uses ordinal string comparison: original "Old title" against current "Updated title"
        /// gives true, and a field in neither map compares null with null, which gives false.
        /// </summary>
        public bool IsFieldValueChanged(string name, IshLevel level) => GetOriginalStringFieldValue(name, level) != GetStringFieldValue(name, level);

        /// <summary>
        /// Walks only the current map: a key absent from _original or holding a different value
        /// means changed. Every key SetOriginal adds to _original also goes into _current, and no
        /// code removes entries.
        /// </summary>
        public bool IsObjectChanged()
        {
            foreach (var pair in _current)
            {
                if (!_original.TryGetValue(pair.Key, out var original) || original != pair.Value) return true;
            }
            return false;
        }
    }
}
