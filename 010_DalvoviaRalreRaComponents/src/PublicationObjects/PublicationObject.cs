/*
 * Bundles a publication's logical card and one of its version cards, and forwards shortcut
 * properties such as the logical id, version number, user group and object name to them. Both
 * constructors set the version's Ancestor to the logical, so the version can reach its parent. The
 * baseline is built lazily from the version's baseline field unless the three-argument constructor
 * supplies one. Get and TryGetPublicationObject run a version-level selector filter for one
 * logical id and version string. They turn the result into a PublicationInformationSet that is
 * handed back to the caller, then look the pair up in its PublicationObjects list. Get throws
 * ObjectNotFoundException when that lookup fails.
 */
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Components.Factories;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  /// <summary>
  /// This object hold every Logical/Version/Baseline reference and API logic for the user
  /// </summary>
  public class PublicationObject {
    private Baseline _baseline = null;
    public Baseline Baseline {
      get {
        // Built at most once, from the Id of the version's baseline field value. If the
        // three-argument constructor was given null, the baseline is still built here on first
        // read.
        if (_baseline == null) { _baseline = new Baseline(Version.BaselineFieldValue.Value.Id); }
        return _baseline;
      }
    }

    public PublicationLogical Logical { get; }
    public PublicationVersion Version { get; }

    public string LogicalId { get { return Logical.Element; } }
    public ISHType IshType {
      get {
        return Logical.IshType; //An publication is not locale-dependent
      }
    }
    public StringFieldValue VersionNumber {
      get { return Version.Version; }
    }
    public MultiCardFieldValue UserGroup {
      get {
        return Version.UserGroup;
      }
    }
    public string ObjectName { get { return Version.ObjectName; } }

    /// <summary>
    /// Chains to the two-argument constructor first, so Logical, Version and the Ancestor link are
    /// set before the supplied baseline is stored.
    /// </summary>
    public PublicationObject(PublicationLogical logical, PublicationVersion version, Baseline baseline) : this(logical, version) {
      _baseline = baseline;
    }
    public PublicationObject(PublicationLogical logical, PublicationVersion version) {
      Logical = logical;
      Version = version;
      Version.Ancestor = Logical;
    }
    /// <summary> New method to lazy initialize publication </summary>
    public static PublicationObject Create(PublicationLogical publicationLogical, long cardId) {
      PublicationVersion version = new PublicationVersion(cardId);
      PublicationObject publicationObject = new PublicationObject(publicationLogical, version);
      version.Ancestor = publicationLogical;
      return publicationObject;
    }
    /// <summary> Create method, can be used as container for UI requests </summary>
    public static PublicationObject Create(PublicationLogical publicationLogical, IshVersionNumber versionNumber) {
      // The logical card makes the new version card, and it is then wrapped together with that
      // logical.
      PublicationVersion version = publicationLogical.CreateNewVersion(versionNumber);
      version.Ancestor = publicationLogical;
      return new PublicationObject(publicationLogical, version);
    }

    public static PublicationObject Get(string logicalId, string version, out PublicationInformationSet informationSet) {
      PublicationObject publicationObject;
      if(!TryGetPublicationObject(logicalId, version, out informationSet, out publicationObject)) {
        throw new ObjectNotFoundException("publication", logicalId, "ce", logicalId);
      }
      return publicationObject;
    }
    public static bool TryGetPublicationObject(string logicalId, string version, out PublicationInformationSet informationSet, out PublicationObject publicationObject) {
      StringFilterFieldValue filterVersion = FilterFieldValueFactory.Generate("VERSION", ISHLevel.Version, version) as StringFilterFieldValue;
      ObjectFilterResultSet result;
      // Narrows the version-level search to the single logical id, filtered on the VERSION field.
      new PublicationOutputSelectorService(ISHLevel.Version).Filter(out result, new UniqueStringList(logicalId), filterVersion);
      informationSet = InformationSetFactory.GeneratePublicationInformationSet(result);

      // The version must equal VersionNumber.ToString() exactly. informationSet is assigned even
      // when this returns false.
      return informationSet.PublicationObjects.TryGetValue(logicalId, version, out publicationObject);
    }
  }
}
