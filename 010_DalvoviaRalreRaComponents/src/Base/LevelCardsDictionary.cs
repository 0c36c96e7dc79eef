using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Interfaces;

namespace Dalvovia.RalreRa.Components.Base
{
    /// <summary>
    /// Dictionary extended with ILevelCard.CardId awareness. Used by InformationSets.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LevelCardsDictionary<T> : Dictionary<long, T>, IEnumerable<T> where T : ILevelCard {

        /// <summary>
        /// Based upon ILevelCard.CardId
        /// </summary>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        public T this[T levelCard] {
            // Throws KeyNotFoundException when no entry has this card's CardId, as the base
            // indexer does.
            get { return base[levelCard.CardId]; }
        }

        /// <summary>
        /// Based upon ILevelCard.CardId
        /// </summary>
        /// <param name="levelCard"></param>
        public void Add(T levelCard) {
            // Keyed by CardId: adding a second card with the same id throws ArgumentException, as
            // Dictionary.Add does.
            base.Add(levelCard.CardId, levelCard);
        }

        /// <summary>
        /// Based upon ILevelCard.CardId
        /// </summary>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        public void Remove(T levelCard) {
            // Removal goes by CardId, so any stored card with that id is removed, not only this
            // same instance.
            base.Remove(levelCard.CardId);
        }
        /// <summary>
        /// Based upon ILevelCard.CardId
        /// </summary>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        public bool ContainsKey(T levelCard) {
            return base.ContainsKey(levelCard.CardId);
        }
        /// <summary>
        /// Compatibillity
        /// </summary>
        /// <returns></returns>
        IEnumerator<T> IEnumerable<T>.GetEnumerator() {
            // Plain enumeration of this interface yields the card values instead of key/value
            // pairs.
            return base.Values.GetEnumerator();
        }
    }
}
