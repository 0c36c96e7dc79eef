/*
 * Base for a field element read from configuration XML, turning subclass-supplied strings into
 * typed properties. The constructor stores the element and immediately derives Name, Operator,
 * IshValueType and Level from the overridable getters, once. Value is not cached and calls
 * GetValue or SetValue on every access.
 */
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.Settings.Base
{
    public abstract class ISHField 
    {
        public XElement Xml { get; }

        public string Name { get; private set; }

        public string Value
        {
            get => GetValue();
            set => SetValue(value);
        }

        public IshValueType IshValueType { get; private set; }

        public FilterFieldValueOperator Operator { get; private set; }

        public string Level { get; private set; }

        protected abstract string GetName();

        protected virtual string GetOperator()
        {
            return string.Empty;
        }

        protected virtual string GetIshValueType()
        {
            return string.Empty;
        }

        protected abstract string GetValue();
        protected abstract void SetValue(string value);

        protected virtual string GetLevel()
        {
            return string.Empty;
        }

        protected ISHField(XElement xml)
        {
            Xml = xml;
            // Initialize calls overridable members from the base constructor, so overrides run
            // before any derived constructor body and can rely only on Xml.
            Initialize();
        }

        public override string ToString() => Xml.ToString();

        private void Initialize()
        {
            Name = GetName();

            var filterOperator = GetOperator();
            // An empty operator string maps to None; any other text is converted by
            // ToFilterFieldValueOperator.
            Operator = string.IsNullOrEmpty(filterOperator) ? FilterFieldValueOperator.None : filterOperator.ToFilterFieldValueOperator();

            var ishValueType = GetIshValueType();
            if (string.IsNullOrEmpty(ishValueType))
            {
                IshValueType = IshValueType.value;
            }
            else
            {
                try
                {
                    IshValueType = ishValueType.ToIshValueType();
                }
                catch
                {
                    // When conversion throws, isrcElement is treated as element and any other
                    // unrecognized text falls back to value; an empty type also yields value.
                    IshValueType = ishValueType == "isrcElement" ? IshValueType.element : IshValueType.value;
                }
            }

            Level = GetLevel();
        }
    }
}
