/*
 * Parses a translation configuration xml string into a tree and exposes its sections as typed
 * wrappers. Parameters, status groups, translation object, language paths and the feature report
 * are each built on first access and cached. The wrappers hold XElements of the same tree, so
 * edits made through them, such as renamed values, show up in ToString. Get produces a separate
 * instance with the product definition's conditions applied to a copy.
 * RunTranslationManagementOnResolution reads the ResolutionRestriction parameter.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// The ITranslationXmlConfiguration object represents the translationconfiguration object saved on the levelcard.
    /// </summary>
    public class TranslationXmlConfiguration
    {
        private readonly XDocument _xml;
        private Parameters _parameters;
        private List<TranslationStatuses> _translationStatusesGroups;
        private TranslationObject _translationObject;
        private LanguagePaths _languagePaths;
        private FeatureReport _featureReport;

        public Parameters Parameters
        {
            get {
                // Built once from the root's parameters child and reused by later calls, so later
                // edits affect the same objects.
                return _parameters ?? (_parameters = new Parameters(
                           _xml.Root?.Element(Settings.Translation.Parameters.ElementName)));
            }
        }

        public List<TranslationStatuses> TranslationStatusesGroups
        {
            get
            {
                if (_translationStatusesGroups != null)
                    return _translationStatusesGroups;
                _translationStatusesGroups = new List<TranslationStatuses>();
                // Each translationstatuses element becomes one group. A document with none yields
                // an empty list, which TranslationConfiguration.IsUsed treats as meaning the
                // default statuses apply.
                foreach (XElement translationStatusesElement in _xml.Root.Elements(Settings.Translation.TranslationStatuses.ElementName))
                {
                    _translationStatusesGroups.Add(new TranslationStatuses(translationStatusesElement));
                }
                return _translationStatusesGroups;
            }
        }

        public TranslationObject TranslationObject
        {
            get
            {
                // Cached after first access. TranslationObject in turn reads the copyfromsource
                // child of this element.
                return _translationObject ?? (_translationObject = new TranslationObject(
                           _xml.Root?.Element(Settings.Translation.TranslationObject.ElementName)));
            }
        }

        public LanguagePaths LanguagePaths
        {
            get
            {
                // Cached after first access. The language path wrappers write their from and to
                // attributes back into this tree.
                return _languagePaths ?? (_languagePaths = new LanguagePaths(
                           _xml.Root?.Element(Settings.Translation.LanguagePaths.ElementName)));
            }
        }

        /// <summary>
        /// FeatureReport of the context specific localized translationconfiguration. 
        /// </summary>
        public FeatureReport FeatureReport
        {
            get
            {
                if (_featureReport == null)
                {
                    // Built on first access from the xml as it stands at that moment, then reused.
                    InitializeFeatureReport();
                }
                return _featureReport;
            }
        }

        public TranslationXmlConfiguration(string translationConfiguration)
        {
            // A null or empty string is rejected before parsing.
            if (string.IsNullOrEmpty(translationConfiguration))
                throw new RequiredParameterNotFoundException("Translation Configuration", "");
            // Whitespace is kept so that ToString reproduces the original layout.
            _xml = XDocument.Parse(translationConfiguration, LoadOptions.PreserveWhitespace);
        }

        public bool RunTranslationManagementOnResolution(Configuration.LOVValue lovValue)
        {
            // Without a ResolutionRestriction parameter, translation management runs for every
            // resolution.
            if (Parameters.TryGetValue("ResolutionRestriction", out Parameter resolutionParameter))
            {
                foreach(Resolution resolution in resolutionParameter.Resolutions)
                {
                    // Returns false as soon as a listed resolution matches. Element-type entries
                    // compare Element and others compare Value. For example, a value-type entry
                    // "Low" stops translation management only for the value whose Value is "Low".
                    if (resolution.IshValueType == "element")
                    {
                        if (resolution.Value == lovValue.Element) return false;
                    }
                    else
                    {
                        if (resolution.Value == lovValue.Value) return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the string representation of the translationconfiguration.
        /// </summary>
        public override string ToString()
        {
            return _xml.ToString();
        }

        private void InitializeFeatureReport()
        {
            // Reads the current tree through a string so that ConditionFilter receives an
            // XmlReader.
            using (StringReader stringReader = new StringReader(_xml.ToString()))
            {
                // DTDs are ignored and no resolver is set. Comments, processing instructions and
                // whitespace are passed through to the reader.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    ConformanceLevel = ConformanceLevel.Auto,
                    DtdProcessing = DtdProcessing.Ignore,
                    ValidationType = ValidationType.None,
                    XmlResolver = null,
                    IgnoreComments = false,
                    IgnoreProcessingInstructions = false,
                    IgnoreWhitespace = false,
                    CloseInput = false
                };
                _featureReport = new FeatureReport();

                // Try to extend the shared featureReport using the XmlReader
                using (XmlReader xmlReader = XmlReader.Create(stringReader, settings))
                {
                    // Starts from an empty FeatureReport and fills it from the document.
                    ConditionFilter.ExtendFeatureReportWithDocument(_featureReport, xmlReader);
                }
            }
        }

        /// <summary>
        /// Public factory to retrieve a context specific localized translationconfiguration as TranslationXmlConfiguration object for a given ProductDefinition
        /// </summary>
        /// <param name="translationConfiguration">Translation configuration</param>
        /// <param name="productDefinition">Information product to select against</param>
        /// <returns>Context specific localized translationconfiguration</returns>
        public static TranslationXmlConfiguration Get(TranslationXmlConfiguration translationConfiguration, ProductDefinition productDefinition)
        {
            XmlDocument xml = new XmlDocument();
            // Works on a copy loaded from the string form, so the given configuration is not
            // changed.
            xml.LoadXml(translationConfiguration.ToString());
            // Applies the product definition's conditions to the copy before it is parsed into a
            // new instance.
            ConditionFilter.EvaluateDocument(productDefinition, xml);
            return new TranslationXmlConfiguration(xml.OuterXml);
        }
    }
}
