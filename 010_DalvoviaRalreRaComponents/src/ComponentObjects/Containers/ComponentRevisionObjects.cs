/*
 * Revision objects keyed by the Element string of their Revision. Add hides the base Add and takes
 * the key from the object, so a second object with the same revision element throws
 * ArgumentException. Lookups take a revision, another revision object, or a language card id.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Containers {
    public class ComponentRevisionObjects : Dictionary<string, ComponentRevisionObject> {
        public new void Add(ComponentRevisionObject componentRevisionObject) {
            Add(componentRevisionObject.Revision.Element, componentRevisionObject);
        }
        public bool TryGetValue(Revision revision, out ComponentRevisionObject currentComponentRevisionObject) {
            return base.TryGetValue(revision.Element, out currentComponentRevisionObject);
        }
        public bool TryGetValue(ComponentRevisionObject componentRevisionObject, out ComponentRevisionObject currentComponentRevisionObject) {
            return base.TryGetValue(componentRevisionObject.Revision.Element, out currentComponentRevisionObject);
        }
        /// <summary>
        /// Scans every value and returns the first whose language card id equals lngRef. On a miss
        /// the out value is null and the result is false.
        /// </summary>
        public bool TryGetValue(long lngRef, out ComponentRevisionObject componentRevisionObject) {
            componentRevisionObject = null;
            foreach (ComponentRevisionObject value in Values) {
                if (value.Language.CardId == lngRef) {
                    componentRevisionObject = value;
                    return true;
                }
            }
            return false;
        }
        new public IEnumerator<ComponentRevisionObject> GetEnumerator() {
            return Values.GetEnumerator();
        }
    }
}
