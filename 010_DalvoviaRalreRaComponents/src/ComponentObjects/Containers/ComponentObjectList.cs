/*
 * Component objects keyed by the card id of their language card. The indexer, Add and TryGetValue
 * all take that key from the object. Add uses Dictionary.Add, so a second object with the same
 * language card id throws ArgumentException. A separate lookup finds an object by logical id,
 * version, language and, for illustrations, resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using System.Collections;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Components.ComponentObjects.Illustration;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Containers {
    public class ComponentObjectList : Dictionary<long, ComponentObject> {
        public ComponentObject this[ComponentObject componentObject] {
            get {
                return base[componentObject.Language.CardId];
            }
        }

        public void Add(ComponentObject componentObject) {
            base.Add(componentObject.Language.CardId, componentObject);
        }

        public bool TryGetValue(ComponentObject componentObject, out ComponentObject currentComponentObject) {
            return base.TryGetValue(componentObject.Language.CardId, out currentComponentObject);
        }
        /// <summary>
        /// Narrows the objects to those with the logical id, then to those whose document language
        /// field contains language. An empty or null versionNumber matches any version; otherwise
        /// VersionNumber.ToString() must equal it exactly.
        /// </summary>
        public bool TryGetValue(string logicalId, string versionNumber, LOVValue language, LOVValue resolution, out ComponentObject componentObject) {
            componentObject = null;
            List<ComponentObject> componentObjects = Values.Where(component => component.LogicalId == logicalId).ToList();
            if (!componentObjects.Any()) {
                return false;
            }

            //! Any ComponentObject can be used to determine the ISHType, since all ComponentObjects in this collection (based on Values) have the same ishtype
            ISHType ishType = componentObjects.First().IshType;

            IList<ComponentObject> foundComponents;
            if (String.IsNullOrEmpty(versionNumber)) {
                foundComponents = componentObjects.Where(component => component.DocumentLanguageFieldValue.Contains(language)).ToList();
            } else {
                foundComponents = componentObjects.Where(component => component.VersionNumber.ToString() == versionNumber
                                                                    && component.DocumentLanguageFieldValue.Contains(language)).ToList();
            }
            // No match returns false. A single match is accepted unless it is an illustration and
            // a given resolution differs. Several matches throw for non-illustrations; for
            // illustrations they need a resolution and return the first with an equal one. For
            // example, two "en" illustrations of L1 with resolutions low and high, asked for high,
            // return the high one.
            switch (foundComponents.Count) {
                case 0: return false;
                case 1:
                    componentObject = foundComponents.First();
                    if (ishType == ISHType.ISHIllustration && resolution != null && !((IllustrationObject)componentObject).ResolutionFieldValue.Value.Equals(resolution)) {
                        return false;
                    }
                    return true;
                default:
                    if (ishType != ISHType.ISHIllustration) {
                        throw new SystemFailureException("There should be only one language object with LogicalId '" + logicalId + "', version " + versionNumber + " and language " + language.Element);
                    }
                    if (resolution == null) {
                        throw new RequiredParameterNotFoundException("resolution");
                    }
                    foreach (var foundComponent in foundComponents) {
                        if (((IllustrationObject)foundComponent).ResolutionFieldValue.Value.Equals(resolution)) {
                            componentObject = foundComponent;
                            return true;
                        }
                    }
                    return false;
            }
        }

        /// <summary>
        /// Yields the stored objects rather than key/value pairs.
        /// </summary>
        new public IEnumerator<ComponentObject> GetEnumerator() {
            return Values.GetEnumerator();
        }
    }
}
