/*
 * Holds the parameter elements of the translation configuration, keyed by their name attribute, in
 * the ContainerElement base. It answers list-of-values questions about the resolution values those
 * parameters reference. IsUsed and SetValue act only for the DRESOLUTION list definition. Each
 * resolution is compared either by the list value's element name or by its value text, depending
 * on its ishvaluetype attribute. AddValue and RemoveValue leave the xml untouched.
 */
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// List of all parameters in the translation configuration.
    /// </summary>
    public class Parameters : ContainerElement<Parameter>
    {
        internal const string ElementName = "parameters";
        /// <summary>
        /// List of all parameters in the translation configuration.
        /// </summary>
        /// <param name="xml">Xml of element parameters</param>
        public Parameters(XElement xml) : base(xml)
        {
            foreach (XElement element in Xml.Elements(Parameter.ElementName))
            {
                var parameter = new Parameter(element);
                // The key is the parameter's name attribute, which is null when the attribute is
                // absent.
                Add(parameter.Name, parameter);
            }
        }

        internal bool IsUsed(
            LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovDefinition.Element != "DRESOLUTION") return false;
            foreach (Parameter parameter in List.Values)
            {
                foreach (Resolution resolution in parameter.Resolutions)
                {
                    // A resolution marked "element" is matched against the list value's Element.
                    // Any other resolution is matched against its Value. For example, an
                    // element-type resolution holding "VRESHIGH" counts as a use only of the value
                    // whose Element is VRESHIGH.
                    if (resolution.IshValueType == "element")
                    {
                        if (resolution.Value == lovValue.Element) return true;
                    }
                    else
                    {
                        if (resolution.Value == lovValue.Value) return true;
                    }
                }
            }

            return false;
        }

        internal void AddValue(
            LOVDefinition lovDefinition, LovValue lovValue)
        {
        }

        internal void SetValue(
            LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovDefinition.Element != "DRESOLUTION") return;

            foreach (Parameter parameter in List.Values)
            {
                foreach (Resolution resolution in parameter.Resolutions)
                {
                    // Only value-type resolutions whose text equals the old OriginalValue are
                    // rewritten to the new Value. Because Resolution.Value writes straight to the
                    // XElement, the change lands in the shared configuration xml.
                    if (resolution.IshValueType != "element")
                        if (resolution.Value == lovValue.OriginalValue)
                            resolution.Value = lovValue.Value;
                }
            }
        }

        internal void RemoveValue(
            LOVDefinition lovDefinition, LovValue lovValue)
        {
        }
    }

}
