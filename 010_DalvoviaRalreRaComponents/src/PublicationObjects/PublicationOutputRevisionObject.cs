using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  /// <summary>
  /// This object hold every Logical/Version/Baseline/DocumentObject/Document(Revision)/Document(EDT) structure and API logic for the user
  /// </summary>
  public class PublicationOutputRevisionObject {
    public PublicationOutputObject PublicationOutputObject { get; }
    public Revision Revision { get; }

    public PublicationLogical Logical { get { return PublicationOutputObject.Logical; } }
    public PublicationVersion Version { get { return PublicationOutputObject.Version; } }
    public Baseline Baseline { get { return PublicationOutputObject.Baseline; } }
    public PublicationOutput PublicationOutput { get { return PublicationOutputObject.PublicationOutput; } }

    public string LogicalId { get { return PublicationOutputObject.LogicalId; } }
    public StringFieldValue VersionNumber {
      get { return PublicationOutputObject.VersionNumber; }
    }

    public string ObjectName { get { return PublicationOutput.ObjectName; } }

    /// <summary> New method to lazy initialize publicationOutputRevisionObject </summary>
    public PublicationOutputRevisionObject(PublicationOutputObject publicationOutputObject, Revision revision) {
      PublicationOutputObject = publicationOutputObject;
      Revision = revision;
    }
    /// <summary> Create method, shouldn't be used anymore, can be used as container for UI requests </summary>
    public PublicationOutputRevisionObject(PublicationOutputObject publicationOutputObject) {
      PublicationOutputObject = publicationOutputObject;
      // Builds the Revision of the output's current revision card, the card Get checks first.
      Revision = new Revision(publicationOutputObject.PublicationOutput);
    }

    public static PublicationOutputRevisionObject Get(long lngRef, string requiredRevisionId, out PublicationInformationSet informationSet) {
      PublicationOutputObject publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out informationSet);
      PopulatorService populatorService = new PopulatorService();
      // The current revision must be filled in before CurrentRevision can be read; without it the
      // property returns null and Get throws.
      populatorService.FillCurrentRevision(informationSet);

      CardValue currentRevision = publicationOutputObject.PublicationOutput.CurrentRevision;
      if(currentRevision == null) { throw new ObjectNotFoundException("revision", "", "ishlngref", lngRef.ToString()); }
      // When a revision id is required and the current one differs, this throws
      // ObjectHasBeenReplacedException; a null or empty id accepts whichever revision is current.
      if(!string.IsNullOrEmpty(requiredRevisionId)) {
        string revisionId = currentRevision.Element;
        if(revisionId != requiredRevisionId) { throw new ObjectHasBeenReplacedException(requiredRevisionId, "(" + requiredRevisionId.ToString() + " is replaced by " + revisionId + ")"); }
      }
      // Adds the result to the caller's information set before validation, so a failed validation
      // throws after the set has already changed.
      PublicationOutputRevisionObject publicationOutputRevisionObject = informationSet.Add(new PublicationOutputRevisionObject(publicationOutputObject));
      informationSet.Validate();
      return publicationOutputRevisionObject;
    }
    /// <summary> Create method, shouldn't be used anymore, can be used as container for UI requests </summary>
    public static PublicationOutputRevisionObject Create(PublicationOutputObject publicationOutputObject, EDT edt) {
      // Goes through the output so that saving it links the new revision as current.
      Revision revision = publicationOutputObject.PublicationOutput.CreateRevision(edt);
      return new PublicationOutputRevisionObject(publicationOutputObject, revision);
    }
  }
}
