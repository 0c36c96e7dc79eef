using Dalvovia.RalreRa.Components.PreferenceObjects;

namespace Dalvovia.RalreRa.BorderControl.Preferences
{
    /// <summary>
    /// One named preference value, written as an item element with a name attribute and the value as text.
    /// </summary>
    public class IshPreferenceItem
    {
        public string Name { get; }
        public string Value { get; }

        public IshPreferenceItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public IshPreferenceItem(PreferenceItem preferenceItem) : this(preferenceItem.Name, preferenceItem.Value)
        {
        }
    }
}
