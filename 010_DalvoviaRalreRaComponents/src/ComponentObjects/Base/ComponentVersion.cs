using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using System;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Base
{
    /// <summary>
    /// ComponentVersion (BINARY VERSION)
    /// </summary>
    public abstract class ComponentVersion : VersionCard {
        #region Public Properties/Methods (Virtual)
        /// <summary>
        /// FANCESTOR = ComponentVersion belongs to a ComponentLogical
        /// </summary>
        internal ComponentLogical Ancestor { get; set; }
        /// <summary>
        /// LNG-VERSION = ComponentVersion collection of subcard ComponentLanguage
        /// </summary>
        public MultiCardFieldValue LanguageReferences { get { return ((MultiCardFieldValue)(FieldValues["LNG-VERSION"])); } }

        /// <summary>
        /// Generates a component language card with IshType and Version context
        /// </summary>
        /// <returns></returns>
        protected abstract ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution);

        /// <summary>
        /// Convenience method, hiding away the direct API.AppendSubCard for the Component domain
        /// Straightforward create a component language card with all the right context, tie them together and return the component language card
        /// </summary>
        /// <returns></returns>
        public ComponentLanguage CreateNewLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution) {
            // Mirrors ComponentLogical.CreateNewVersion one level down: generate, append under
            // LNG-VERSION, then track for FANCESTOR stamping.
            ComponentLanguage componentLanguage = GenerateComponentLanguage(logicalId, language, sourceLanguage, resolution);
            AppendSubCard("LNG-VERSION", componentLanguage);
            // Tracked so UpdateRelationFields can point each new language at this version's
            // CardValue before saving.
            _newLanguageCards.Add(componentLanguage);
            return componentLanguage;
        }
        #endregion


        #region Instance fields
        private List<ComponentLanguage> _newLanguageCards = new List<ComponentLanguage>();
        #endregion
        #region Public Virtual Methods (can be replaced by component specific pieces)
        /// <summary>
        /// Ensures that FANCESTOR is translated into proper cardIds before save
        /// </summary>
        public override void UpdateRelationFields() {
            // Only languages added since the last call are stamped, then the list is cleared so a
            // repeated save skips them.
            if (_newLanguageCards.Count > 0) {
                foreach (ComponentLanguage componentLanguage in _newLanguageCards) {
                    componentLanguage.SetFieldValue(new FieldValueFactory().CreateFieldValue("FANCESTOR", CardValue));
                }
                _newLanguageCards.Clear();
            }
            base.UpdateRelationFields();
        }

        /// <summary>
        /// Converts the ObjectName to ComponentLogicalId=ComponentVersion, this will make logging more readable
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectName() {
            try {
                // Without an ancestor the logical id is unknown, so the base name is used instead.
                if (Ancestor == null) {
                    return base.GetObjectName();
                }
                return GetObjectName(Ancestor.Element, this.Version.ToString());
            } catch {
                return base.ObjectName;
            }
        }
        #endregion
        #region Public Methods/Static (can't live without):ObjectName;
        public static string GetObjectName(string logicalId, string versionNumber) {
            // Example: logical "L1" with version "2" gives "L1=2==", the prefix of the
            // "LogicalId=Version==Language" object name.
            return logicalId + "=" + versionNumber + "==";
        }

        #endregion
        #region Constructor(s)

        internal ComponentVersion(long cardId, ISHType ishType) : base(cardId, ishType) { }
        /// <summary>
        /// Creates a known ComponentVersion within the current context (new ishType, new versionNumber) 
        /// </summary>
        /// <param name="versionNumber"></param>
        internal ComponentVersion(ISHType ishType, IshVersionNumber versionNumber) : base(ishType, versionNumber) {
            // Only new versions get FANCESTOR as a relation field; UpdateRelationFields on the
            // logical card fills it in.
            RelationFields.Add("FANCESTOR");
        }

        /// <summary>
        /// Needed for getting all the ComponentVersions from the configuration
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="ishType"></param>
        protected ComponentVersion(long cardId, ISHType ishType, IProjectConfiguration configuration)
            : base(cardId, ishType, configuration) { }
        #endregion
    }
}
