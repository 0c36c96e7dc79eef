/*
 * Logical cards keyed by card id, with lookups by logical id string, by another logical card, or
 * by the logical card of a version object.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Containers {
    public class ComponentLogicals : LevelCardsDictionary<ComponentLogical> {
        /// <summary>
        /// Scans every value and returns the first whose Id equals logicalId. On a miss the out
        /// value is null and the result is false.
        /// </summary>
        public bool TryGetValue(string logicalId, out ComponentLogical componentLogical) {
            componentLogical = null;
            foreach (ComponentLogical value in Values) {
                if (value.Id == logicalId) {
                    componentLogical = value;
                    return true;
                }
            }
            return false;
        }
        public bool TryGetValue(ComponentLogical componentLogical, out ComponentLogical currentComponentLogical) {
            return base.TryGetValue(componentLogical.CardId, out currentComponentLogical);
        }
        /// <summary>
        /// Uses the card id of the version object's Logical, so it finds the logical that owns that
        /// version.
        /// </summary>
        public bool TryGetValue(ComponentVersionObject componentVersionObject, out ComponentLogical currentComponentLogical) {
            return base.TryGetValue(componentVersionObject.Logical.CardId, out currentComponentLogical);
        }

        new public IEnumerator<ComponentLogical> GetEnumerator() {
            return ((IEnumerable<ComponentLogical>)this).GetEnumerator();
        }
    }
}
