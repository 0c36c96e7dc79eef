using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// The languagepaths element can contain one or more languagepath elements.
    /// </summary>
    public class LanguagePaths
    {
        internal const string ElementName = "languagepaths";

        #region Public Properties

        /// <summary>
        /// Contains the xml of the languagepaths element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// The languagepath elements contained in the languagepaths element.
        /// </summary>
        public List<LanguagePath> LanguagePathList { get; }

        #endregion

        /// <summary>
        /// Reads the languagepath elements of the given languagepaths element.
        /// </summary>
        public LanguagePaths(XElement xml)
        {
            Xml = xml;
            LanguagePathList = new List<LanguagePath>();
            foreach (var element in Xml.Elements(LanguagePath.ElementName))
            {
                LanguagePathList.Add(new LanguagePath(element));
            }
        }

        /// <summary>
        /// Returns the string representation of the Xml of this Languagepaths element.
        /// </summary>
        public override string ToString()
        {
            return Xml.ToString();
        }

        /// <summary>
        /// Returns true when a source language is specified in the configuration.
        /// </summary>
        public bool ContainsSourceLanguage(string language)
        {
            // Exact, case-sensitive comparison against the from attribute.
            return LanguagePathList.Any(x => x.From == language);
        }

        /// <summary>
        /// Returns a list of possible language to translate from when the specified targetLanguage is given.
        /// </summary>
        public List<string> GetPossibleSourceLanguages(string targetLanguage)
        {
            // Keeps duplicates and document order. An unknown target gives an empty list.
            return LanguagePathList.Where(x => x.To == targetLanguage).Select(x => x.From).ToList();
        }

        /// <summary>
        /// Returns a list of all source languages in this configuration.
        /// </summary>
        public List<string> GetPossibleSourceLanguages()
        {
            // Distinct drops repeated sources. A path without a from attribute contributes null.
            return LanguagePathList.Select(x => x.From).Distinct().ToList();
        }

        /// <summary>
        /// Only language list values can be referenced here. A value counts as used when it appears
        /// as either end of any path.
        /// </summary>
        internal bool IsUsed(
            LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovDefinition.Element != "DLANGUAGE") return false;
            foreach (LanguagePath languagePath in LanguagePathList)
            {
                if (languagePath.From == lovValue.Value) return true;
                if (languagePath.To == lovValue.Value) return true;
            }

            return false;
        }

        internal void AddValue(LOVDefinition lovDefinition, LovValue lovValue)
        {
        }

        /// <summary>
        /// Renames a language value in both attributes of every path that still holds the original
        /// value, writing into the XML. For example, renaming "en" to "en-US" turns from="en"
        /// to="nl" into from="en-US" to="nl".
        /// </summary>
        internal void SetValue(LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovDefinition.Element != "DLANGUAGE") return;
            foreach (LanguagePath languagePath in LanguagePathList)
            {
                if (languagePath.From == lovValue.OriginalValue)
                    languagePath.From = lovValue.Value;
                if (languagePath.To == lovValue.OriginalValue)
                    languagePath.To = lovValue.Value;
            }
        }

        internal void RemoveValue(LOVDefinition lovDefinition, LovValue lovValue)
        {
        }

    }
}
