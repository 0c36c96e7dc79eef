/*
 * Describes one translation target: a target language paired with the source-language component
 * object it is translated from. Most properties read through SourceLanguageObject. Version number,
 * source language, resolution and card types are computed on first read and cached, while IshType,
 * LogicalId and UserGroup are read afresh each time. InitializeRevisionObject must run before EDT
 * or GetProductDefinition, because both read SourceRevisionObject, which stays null until then.
 * GetProductDefinition turns the collected values into named bindings.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.ConditionFilter;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Helpers.TranslationManagement
{
    using EDT = Dalvovia.RalreRa.Components.EDT;
    internal class TargetLanguageObject
    {
        private IshVersion _ishVersion;
        private string _versionNumber;
        private LOVValue _sourceLanguage;
        private LOVValue _resolution;
        private CardTypes _cardTypes;

        /// <summary>
        /// Builds a new wrapper on every read, so callers never share one instance.
        /// </summary>
        public IshLovValue IshTargetLanguage
        {
            get { return new IshLovValue(new LovValue(TargetLanguage)); }
        }

        public LOVValue TargetLanguage { get; private set; }

        public ISHType IshType
        {
            get { return SourceLanguageObject.Logical.IshType; }
        }

        public string LogicalId
        {
            get { return SourceLanguageObject.Logical.Element; }
        }

        /// <summary>
        /// Cached after the first read, so a later change to the source version is not reflected
        /// here.
        /// </summary>
        public IshVersion IshVersion
        {
            get
            {
                if (_ishVersion == null)
                {
                    _ishVersion = new IshVersion("VersionNumber", VersionNumber, false);
                }

                return _ishVersion;
            }
        }

        public string VersionNumber
        {
            get
            {
                // The cache test is emptiness rather than null, so an empty result is recomputed
                // on the next read.
                if (string.IsNullOrEmpty(_versionNumber))
                {
                    _versionNumber = SourceLanguageObject.Version.VersionNumber.ToString();
                }

                return _versionNumber;
            }
        }

        public IshLovValue IshSourceLanguage
        {
            get { return new IshLovValue(new LovValue(SourceLanguage)); }
        }

        public LOVValue SourceLanguage
        {
            get
            {
                if (_sourceLanguage == null)
                {
                    // Takes only the first value of the document language field, whereas
                    // GetProductDefinition lists all of them.
                    _sourceLanguage = SourceLanguageObject.Language.DocumentLanguageFieldValue.Value[0];
                }

                return _sourceLanguage;
            }
        }

        public IshLovValue IshResolution => Resolution == null
            ? new IshLovValue()
            : new IshLovValue(new LovValue(Resolution));

        public LOVValue Resolution
        {
            get
            {
                // Only illustrations carry a resolution. Other types yield null, which
                // IshResolution turns into an empty IshLovValue and GetProductDefinition leaves
                // out.
                if (IshType == ISHType.ISHIllustration)
                {
                    if (_resolution == null)
                    {
                        _resolution = SourceLanguageObject.Language.ResolutionFieldValue.Value;
                    }

                    return _resolution;
                }

                return null;
            }
        }

        public CardValues UserGroup => SourceLanguageObject.Logical.UserGroup.Value;

        public ComponentObject SourceLanguageObject { get; private set; }

        public ComponentRevisionObject SourceRevisionObject { get; private set; }

        /// <summary>
        /// EDT comes from the revision object built in InitializeRevisionObject, not from the
        /// language object directly.
        /// </summary>
        public EDT EDT => SourceRevisionObject.Revision.EDT;

        public CardTypes CardTypes
        {
            get
            {
                if (_cardTypes == null)
                {
                    _cardTypes = CardTypes.Get(SourceLanguageObject.Logical.CardType);
                }

                return _cardTypes;
            }
        }

        /// <summary>
        /// Only stores the two inputs; no lookups happen until a property or method is used.
        /// </summary>
        public TargetLanguageObject(LOVValue targetLanguage, ComponentObject sourceLanguageObject)
        {
            TargetLanguage = targetLanguage;
            SourceLanguageObject = sourceLanguageObject;
        }

        /// <summary>
        /// The source object is registered first so the populator can fill its current revision
        /// when that is missing. The revision object is then built from that language state and
        /// added before Validate checks the whole set.
        /// </summary>
        public void InitializeRevisionObject()
        {
            ComponentInformationSet componentInformationSet = new ComponentInformationSet();
            componentInformationSet.Add(SourceLanguageObject);
            if (SourceLanguageObject.Language.CurrentRevision == null)
            {
                new PopulatorService().FillCurrentRevision(componentInformationSet);
            }
            SourceRevisionObject = ComponentObjectFactory.GenerateComponentRevisionObject(SourceLanguageObject, new Revision(SourceLanguageObject.Language));
            componentInformationSet.Add(SourceRevisionObject);
            componentInformationSet.Validate();
        }

        public ProductDefinition GetProductDefinition()
        {
            Dictionary<string, List<string>> bindings = new Dictionary<string, List<string>>();
            bindings.Add("ISHType", new List<string> { IshType.ToString() });
            bindings.Add("FMAPID", new List<string> { LogicalId });
            bindings.Add("VERSION", new List<string> { VersionNumber });
            // The value and element of the target language go into one list. The source languages
            // are flattened into value and element pairs in the same way, so two source languages
            // give four entries.
            bindings.Add("DOC-LANGUAGE", new List<string> { TargetLanguage.Value, TargetLanguage.Element });
            List<string> sourceLanguages = new List<string>();
            foreach (var sourceLanguage in SourceLanguageObject.Language.DocumentLanguageFieldValue)
            {
                sourceLanguages.Add(sourceLanguage.Value);
                sourceLanguages.Add(sourceLanguage.Element);
            }
            bindings.Add("FSOURCELANGUAGE", sourceLanguages);
            if (Resolution != null)
            {
                bindings.Add("FRESOLUTION", new List<string> { Resolution.Value, Resolution.Element });
            }
            bindings.Add("EDT", new List<string> { EDT.Element });
            if (UserGroup != null && UserGroup.Count > 0)
            {
                bindings.Add("ISHUserGroup", UserGroup.ToStringList(IshValueType.TypeUser, true));
            }
            return new ProductDefinition(bindings);
        }
    }
}
