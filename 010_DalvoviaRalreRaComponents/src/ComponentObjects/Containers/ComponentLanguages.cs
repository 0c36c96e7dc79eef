/*
 * Language cards keyed by card id; TryGetValue looks up the card with the same CardId as the given
 * card, and the enumerator yields the cards themselves.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Containers {
    public class ComponentLanguages : LevelCardsDictionary<ComponentLanguage> {
        public bool TryGetValue(ComponentLanguage componentLanguage, out ComponentLanguage currentComponentLanguage) {
            return base.TryGetValue(componentLanguage.CardId, out currentComponentLanguage);
        }
        /// <summary>
        /// Hides the base enumerator so foreach yields ComponentLanguage items.
        /// </summary>
        new public IEnumerator<ComponentLanguage> GetEnumerator() {
            return ((IEnumerable<ComponentLanguage>)this).GetEnumerator();
        }
    }
}
