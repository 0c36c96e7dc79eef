/*
 * Version cards keyed by card id; TryGetValue looks up the card with the same CardId as the given
 * card, and the enumerator yields the cards.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Containers {
    public class ComponentVersions : LevelCardsDictionary<ComponentVersion> {
        public bool TryGetValue(ComponentVersion componentVersion, out ComponentVersion currentComponentVersion) {
            return base.TryGetValue(componentVersion.CardId, out currentComponentVersion);
        }
        new public IEnumerator<ComponentVersion> GetEnumerator() {
            return ((IEnumerable<ComponentVersion>)this).GetEnumerator();
        }
    }
}
