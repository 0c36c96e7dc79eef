/*
 * A dictionary of publication output objects keyed by each output's card id, with overloads that
 * accept the object itself. A linear search finds an output by logical id, version number, output
 * format element and language combination.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  public class PublicationOutputObjects : Dictionary<long, PublicationOutputObject> {
    #region Overloaded properties & operators
    public PublicationOutputObject this[PublicationOutputObject publicationOutputObject] {
      get {
        return this[publicationOutputObject.PublicationOutput.CardId];
      }
    }
    #endregion
    #region Overloaded methods
    public void Add(PublicationOutputObject publicationOutputObject) {
      this.Add(publicationOutputObject.PublicationOutput.CardId, publicationOutputObject);
    }
    public bool TryGetValue(PublicationOutputObject publicationOutputObject, out PublicationOutputObject currentPublicationOutputObject) {
      return this.TryGetValue(publicationOutputObject.PublicationOutput.CardId, out currentPublicationOutputObject);
    }
    public bool TryGetValue(string logicalId, string versionNumber, string outputFormatId, string languageCombination, out PublicationOutputObject publicationOutputObject) {
      publicationOutputObject = null;
      foreach(PublicationOutputObject poo in this.Values) {
        if(poo.LogicalId == logicalId) {
          // An empty version number matches any version, and the first output in enumeration order
          // wins. For example, ("L", "", "F", "a+b") returns the first output of L with format F
          // and combination a+b, whatever its version.
          if(versionNumber == string.Empty) {
            if(poo.PublicationOutput.LanguageCombination == languageCombination.ToString() && poo.PublicationOutput.OutputFormatFieldValue.Value.Element == outputFormatId) {
              publicationOutputObject = poo;
              return true;
            }
          } else if(poo.VersionNumber.ToString() == versionNumber && poo.PublicationOutput.LanguageCombination == languageCombination.ToString() && poo.PublicationOutput.OutputFormatFieldValue.Value.Element == outputFormatId) {
            publicationOutputObject = poo;
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Hides the Dictionary enumerator so that a foreach over this type yields output objects.
    /// </summary>
    public new IEnumerator<PublicationOutputObject> GetEnumerator() {
      return this.Values.GetEnumerator();
    }
    #endregion
  }
}
