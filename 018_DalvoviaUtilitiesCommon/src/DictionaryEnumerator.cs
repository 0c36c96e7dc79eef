/*
 * Exposes only the values of a dictionary as an IEnumerator: each member forwards to the
 * dictionary's own key/value enumerator, and Current returns the Value of its current pair.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dalvovia.Utilities.Common {
   public class DictionaryEnumerator<TKey, TValue> : IEnumerator<TValue> {
      Dictionary<TKey, TValue> _dictionary;
      IEnumerator<KeyValuePair<TKey, TValue>> _enumerator;

      public DictionaryEnumerator(Dictionary<TKey, TValue> dictionary) {
         _dictionary = dictionary;
         _enumerator = _dictionary.GetEnumerator();
      }

      TValue IEnumerator<TValue>.Current {
         get {
            return _enumerator.Current.Value;
         }
      }

      object IEnumerator.Current {
         get {
            return _enumerator.Current.Value;
         }
      }

      void System.IDisposable.Dispose() {
         _enumerator.Dispose();
      }

      bool IEnumerator.MoveNext() {
         return _enumerator.MoveNext();
      }

      /// <summary>
      /// The inner enumerator is disposed and a fresh one taken from the dictionary, because it is
      /// replaced rather than rewound.
      /// </summary>
      void IEnumerator.Reset() {
         _enumerator.Dispose();
         _enumerator = _dictionary.GetEnumerator();
      }
   }
}
