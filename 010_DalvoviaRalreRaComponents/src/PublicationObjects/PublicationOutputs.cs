/*
 * A LevelCardsDictionary of publication outputs, with a lookup by the given output's card id and
 * an enumerator that yields the outputs through the base's IEnumerable<PublicationOutput>
 * implementation.
 */
using Dalvovia.RalreRa.Components.Base;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  public class PublicationOutputs : LevelCardsDictionary<PublicationOutput> {
    #region Overloaded methods
    public bool TryGetValue(PublicationOutput publicationOutput, out PublicationOutput currentPublicationOutput) {
      return this.TryGetValue(publicationOutput.CardId, out currentPublicationOutput);
    }
    new public System.Collections.Generic.IEnumerator<PublicationOutput> GetEnumerator() {
      return ((System.Collections.Generic.IEnumerable<PublicationOutput>)this).GetEnumerator();
    }
    #endregion
  }
}
