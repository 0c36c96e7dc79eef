/*
 * A dictionary of output revision objects keyed by the Element string of each object's Revision.
 * Lookups work by object, by Revision, or by the output card id through a linear scan.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  public class PublicationOutputRevisionObjects : Dictionary<string, PublicationOutputRevisionObject> {
    #region Overloaded methods
    public void Add(PublicationOutputRevisionObject publicationOutputRevisionObject) {
      // Keyed by Revision.Element, so adding a second object with the same element throws
      // ArgumentException.
      this.Add(publicationOutputRevisionObject.Revision.Element, publicationOutputRevisionObject);
    }
    public bool TryGetValue(PublicationOutputRevisionObject publicationOutputRevisionObject, out PublicationOutputRevisionObject currentPublicationOutputRevisionObject) {
      return this.TryGetValue(publicationOutputRevisionObject.Revision.Element, out currentPublicationOutputRevisionObject);
    }
    public bool TryGetValue(Revision revision, out PublicationOutputRevisionObject currentPublicationOutputRevisionObject) {
      return this.TryGetValue(revision.Element, out currentPublicationOutputRevisionObject);
    }
    /// <summary>
    /// A linear scan comparing each entry's output card id, which returns the first match in
    /// enumeration order.
    /// </summary>
    public bool TryGetValue(long lngRef, out PublicationOutputRevisionObject publicationOutputRevisionObject) {
      publicationOutputRevisionObject = null;
      foreach(PublicationOutputRevisionObject item in this.Values) {
        if(item.PublicationOutput.CardId == lngRef) {
          publicationOutputRevisionObject = item;
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Hides the Dictionary enumerator so that a foreach yields revision objects.
    /// </summary>
    public new IEnumerator<PublicationOutputRevisionObject> GetEnumerator() {
      return this.Values.GetEnumerator();
    }
    #endregion
  }
}
