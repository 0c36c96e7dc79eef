using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    /// <summary> Container for ExtensionXmlConfiguration otherwise known as the hexagon</summary>
    public class ExtensionConfiguration : XmlConfiguration
    {
        public const string ExpectedVersion = "2.0";
        public ExtensionXmlConfiguration XmlConfiguration { get; }
        private ExtensionConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) :
            base(Settings.Base.XmlConfiguration.ConfigurationType.IshExtensionConfiguration, fieldValue, ExpectedVersion, configuration) {
            // The XML text comes from the base class after it has loaded the field value.
            XmlConfiguration = new ExtensionXmlConfiguration(ToString());
        }

        /// <summary>Determines whether the specified LOV value is used.</summary>
        /// <param name="lovValue">The LOV value.</param>
        /// <returns><c>true</c> if the specified LOV value is used; otherwise, <c>false</c>.</returns>
        public override bool IsUsed(LovValue lovValue) {
            return false;
        }

        /// <summary>Adds the value.</summary>
        /// <param name="lovValue">The lov value.</param>
        public override void AddValue(LovValue lovValue) {
        }

        /// <summary>Sets the value.</summary>
        /// <param name="lovValue">The lov value.</param>
        public override void SetValue(LovValue lovValue) {
        }

        /// <summary>Removes the value.</summary>
        /// <param name="lovValue">The lov value.</param>
        public override void RemoveValue(LovValue lovValue) {
        }

        /// <summary>Validates this instance.</summary>
        public override void Validate() {
            base.Validate();
            // Once the base has marked the instance as validated, the checks below are skipped.
            if (Validated)
                return; // base.Validate() may have validated the XML version already
            foreach (MetadataBinding mb in XmlConfiguration.MetadataBindings) {
                // Every metadata binding must point to a declared source.
                if (!XmlConfiguration.Sources.ContainsKey(mb.SourceRef))
                    throw new ConfigurationRequiredParameterValueNotCorrectException("sourceref", mb.SourceRef, "There is no matching 'source' element with id=" + mb.SourceRef);
                // Verify the ishfieldname in all the metadata bindings existing
                IFieldDefinition ishField;
                try {
                    // An unknown field is reported as a configuration error instead of a field
                    // error.
                    ishField = Configuration.GetFieldDefinition(mb.IshFieldName);
                } catch (InvalidFieldException) {
                    throw new ConfigurationRequiredParameterValueNotCorrectException("ishfieldname", mb.IshFieldName, $"Field '{mb.IshFieldName}' doesn't exist.");
                }

                // Only string fields can be bound to a source.
                if (ishField.Type != FieldType.Text) {
                    throw new ConfigurationRequiredParameterValueNotCorrectException("ishfieldname", mb.IshFieldName,
                        $"Field type is '{ishField.Type}' which is different from the only allowed type '{FieldType.Text}'.");
                }

                // Smart tagging needs a multi-value field.
                if (mb.IsSmartTaggable && !ishField.IsMultiValue()) {
                    throw new ConfigurationRequiredParameterValueNotCorrectException("ishfieldname", mb.IshFieldName, $"In order to be smart taggable the field '{mb.IshFieldName}' must be multi value.");
                }
            }
            // Query enhancements must also refer to declared sources.
            foreach (QueryEnhance qe in XmlConfiguration.Search) {
                if (!XmlConfiguration.Sources.ContainsKey(qe.SourceRef))
                    throw new ConfigurationRequiredParameterValueNotCorrectException("sourceref", qe.SourceRef, "There is no matching 'source' element with id=" + qe.SourceRef);
            }
        }

        /// <summary>instance factory method, going from FieldValue to object</summary>
        /// <param name="fieldValue">FieldValue of a string type</param>
        /// <param name="configuration">projectconfiguration to use while validation</param>
        /// <returns>a distinct copy</returns>
        public static ExtensionConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null) {
            // Creating an instance always validates it, so an invalid configuration throws here
            // and is never returned.
            ExtensionConfiguration ec = new ExtensionConfiguration(fieldValue, configuration);
            ec.Validate();
            return ec;
        }


        /// <summary>
        /// Get the ExtensionConfiguration singleton, call ties out to ConfigurationCard.Get(), why not extention, also to define the field/insert mapping
        /// </summary>
        new public static ExtensionConfiguration Get() {
            ConfigurationCard configurationCard = ConfigurationCard.Get(out InformationSet informationSet);
            // When the card has not yet loaded the extension field, it is populated first so that
            // ExtensionConfiguration can be read.
            if (configurationCard.FieldValues.ContainsKey("FISHEXTENSIONCONFIG"))
                return configurationCard.ExtensionConfiguration;
            // Guarantee the field lookup
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHEXTENSIONCONFIG", true);
            Core.Services.Populator.PopulatorService service = new Core.Services.Populator.PopulatorService();
            service.Fill(informationSet, fieldSet);
            return configurationCard.ExtensionConfiguration;
        }

        // Methods
        protected override string GetSchema() {
            return Resources.Schema_IshExtensionConfiguration;
        }
    }
}
