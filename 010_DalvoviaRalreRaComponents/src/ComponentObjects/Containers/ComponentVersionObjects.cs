/*
 * Version objects keyed by the card id of their version card. The indexer, Add and TryGetValue
 * take that key from the object or version, and Add throws ArgumentException on a repeated version
 * card id. String lookups scan all values by logical id, and optionally version number, and return
 * the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Containers {
    public class ComponentVersionObjects : Dictionary<long, ComponentVersionObject> {
        public ComponentVersionObject this[ComponentVersionObject componentVersionObject] {
            get {
                return base[componentVersionObject.Version.CardId];
            }
        }

        public void Add(ComponentVersionObject componentVersionObject) {
            base.Add(componentVersionObject.Version.CardId, componentVersionObject);
        }

        public bool TryGetValue(ComponentVersionObject componentVersionObject, out ComponentVersionObject currentComponentVersionObject) {
            return base.TryGetValue(componentVersionObject.Version.CardId, out currentComponentVersionObject);
        }
        public bool TryGetValue(ComponentVersion componentVersion, out ComponentVersionObject currentComponentVersionObject) {
            return base.TryGetValue(componentVersion.CardId, out currentComponentVersionObject);
        }

        /// <summary>
        /// Several versions can share a logical id; the first one that enumeration of Values yields
        /// is returned, not a chosen version.
        /// </summary>
        public bool TryGetValue(string logicalId, out ComponentVersionObject componentVersionObject) {
            componentVersionObject = null;
            List<ComponentVersionObject> componentVersionObjects = Values.Where(component => component.LogicalId == logicalId).ToList();
            if (!componentVersionObjects.Any()) {
                return false;
            }
            componentVersionObject = componentVersionObjects.First();
            return true;
        }
        /// <summary>
        /// The version number is compared as text with VersionNumber.ToString(), so versionNumber
        /// must be in exactly the form that ToString produces for a match.
        /// </summary>
        public bool TryGetValue(string logicalId, string versionNumber, out ComponentVersionObject componentVersionObject) {
            componentVersionObject = null;
            List<ComponentVersionObject> componentVersionObjects = Values.Where(component => component.LogicalId == logicalId && component.VersionNumber.ToString() == versionNumber).ToList();
            if (!componentVersionObjects.Any()) {
                return false;
            }
            componentVersionObject = componentVersionObjects.First();
            return true;
        }
        /// <summary>
        /// Yields the stored objects rather than key/value pairs.
        /// </summary>
        new public IEnumerator<ComponentVersionObject> GetEnumerator() {
            return Values.GetEnumerator();
        }
    }
}
