/*
 * A dictionary of publication objects keyed by each object's version card id. Its overloads accept
 * the object itself, or search linearly by logical id and optionally by version. Get loads every
 * publication version whose FISHBASELINE field is one of the given baselines, validates the
 * resulting information set and returns that set's list.
 */
using System.Collections.Generic;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Components.Factories;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  public class PublicationObjectList : Dictionary<long, PublicationObject> {
    #region Overloaded properties & operators
    public PublicationObject this[PublicationObject publicationObject] {
      get {
        // Keyed by the version card id, so the Dictionary indexer throws KeyNotFoundException when
        // that card is absent.
        return this[publicationObject.Version.CardId];
      }
    }
    #endregion
    #region Overloaded methods
    public void Add(PublicationObject publicationObject) {
      // Dictionary.Add throws ArgumentException when an object with the same version card id is
      // already present.
      this.Add(publicationObject.Version.CardId, publicationObject);
    }
    public bool TryGetValue(PublicationObject publicationObject, out PublicationObject currentPublicationObject) {
      return this.TryGetValue(publicationObject.Version.CardId, out currentPublicationObject);
    }
    public bool TryGetValue(string logicalId, out PublicationObject publicationObject) {
      publicationObject = null;
      // A linear scan that returns the first match in enumeration order. When several versions of
      // one logical are present, the logical id alone does not decide which one is returned.
      foreach(PublicationObject item in this.Values) {
        if(item.LogicalId == logicalId) {
          publicationObject = item;
          return true;
        }
      }
      return false;
    }
    public bool TryGetValue(string logicalId, string versionNumber, out PublicationObject publicationObject) {
      publicationObject = null;
      foreach(PublicationObject item in this.Values) {
        if(item.LogicalId == logicalId && item.VersionNumber.ToString() == versionNumber) {
          publicationObject = item;
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Hides the Dictionary enumerator, so a foreach over a variable typed as this class yields
    /// objects instead of key/value pairs. Through the base or interface types, it still yields
    /// pairs.
    /// </summary>
    public new IEnumerator<PublicationObject> GetEnumerator() {
      return this.Values.GetEnumerator();
    }
    #endregion
    #region Static methods
    public static PublicationObjectList Get(CardValues baselines, out PublicationInformationSet informationSet) {
      var filterFieldValues = new FilterFieldValues();
      filterFieldValues.Add(1, FilterFieldValueFactory.Generate("FISHBASELINE", ISHLevel.Version, baselines, FilterFieldValueOperator.In));
      ObjectFilterResultSet result;
      // There is no logical id list or version filter here; the baseline filter at position 1 is
      // the only restriction.
      new PublicationOutputSelectorService(ISHLevel.Version).Filter(out result, null, null, filterFieldValues);
      informationSet = InformationSetFactory.GeneratePublicationInformationSet(result);
      // Validates the loaded set before its list is returned to the caller.
      informationSet.Validate();
      return informationSet.PublicationObjects;
    }
    #endregion
  }
}
