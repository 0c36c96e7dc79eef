/*
 * Pairs a publication object (logical, version and baseline) with one of its outputs. Shortcut
 * properties are forwarded to one side or the other. The constructor sets the output's Ancestor to
 * the publication object, so the output's object name can include the logical id and version
 * number. GetRelatedInfo describes the output for exception details, and adds the status only when
 * it has been loaded. Get loads one output by its card id through a language-level selector. It
 * returns that output from the resulting information set, or throws or returns null depending on
 * throwIfNotFound.
 */
using System;

using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  /// <summary>
  /// This object hold every Logical/Version/Baseline/PublicationOutput reference and API logic for the user
  /// </summary>
  public class PublicationOutputObject {
    public PublicationOutput PublicationOutput { get; }
    public PublicationObject PublicationObject { get; }
    public PublicationLogical Logical { get { return PublicationObject.Logical; } }
    public PublicationVersion Version { get { return PublicationObject.Version; } }
    public Baseline Baseline { get { return PublicationObject.Baseline; } }

    public string LogicalId { get { return PublicationObject.LogicalId; } }
    public ISHType IshType {
      get {
        return Logical.IshType; //An publication is not locale-dependent
      }
    }
    public StringFieldValue VersionNumber {
      get { return PublicationObject.VersionNumber; }
    }
    public string LanguageCombination { get { return PublicationOutput.LanguageCombination; } }
    public CardFieldValue OutputFormat { get { return PublicationOutput.OutputFormatFieldValue;  } }
    public MultiCardFieldValue UserGroup {
      get {
        return PublicationOutput.UserGroup;
      }
    }

    public string ObjectName { get { return PublicationOutput.ObjectName; } }

    public BaseRelatedInfo GetRelatedInfo() {
      // TryGetValue is used because status may not be loaded. That decides which of the two
      // related-info types is built.
      if(this.PublicationOutput.FieldValues.TryGetValue("FISHPUBSTATUS", out Core.FieldValueObjects.Base.FieldValue fieldValue)) {
        // Status is populated!
        string status;
        // The only difference between the branches is the second ToString argument, chosen by
        // whether the status field was updated.
        if(fieldValue.IsUpdated()) {
          status = fieldValue.ToString(IshValueType.element, true);
        } else {
          status = fieldValue.ToString(IshValueType.element, false);
        }
        // The third argument is passed as an empty string in both branches.
        return
          new RelatedInfoPublicationOutputWithStatus(
            this.LogicalId,
            ISHType.ISHPublication.ToString(),
            "",
            this.Logical.CardId.ToString(),
            this.Version.CardId.ToString(),
            this.VersionNumber.ToString(),
            this.PublicationOutput.CardId.ToString(),
            this.PublicationOutput.LanguageCombination,
            this.PublicationOutput.OutputFormatFieldValue.ToString(),
            status
            );
      } else {
        // Status is not populated, do not mention the status info.
        return
          new RelatedInfoPublicationOutput(
            this.LogicalId,
            ISHType.ISHPublication.ToString(),
            "",
            this.Logical.CardId.ToString(),
            this.Version.CardId.ToString(),
            this.VersionNumber.ToString(),
            this.PublicationOutput.CardId.ToString(),
            this.PublicationOutput.LanguageCombination,
            this.PublicationOutput.OutputFormatFieldValue.ToString()
            );
      }
    }

    public PublicationOutputObject(PublicationObject publicationObject, PublicationOutput publicationOutput) {
      PublicationObject = publicationObject;
      PublicationOutput = publicationOutput;
      // Links the output back to its publication, which the output's GetObjectName relies on.
      PublicationOutput.Ancestor = PublicationObject;
    }
    /// <summary> New method to lazy initialize publicationOutputObject </summary>
    public static PublicationOutputObject Create(PublicationObject publicationObject, long cardId) {
      PublicationOutput publicationOutput = new PublicationOutput(cardId);
      PublicationOutputObject publicationOutputObject = new PublicationOutputObject(publicationObject, publicationOutput);
      publicationOutput.Ancestor = publicationOutputObject.PublicationObject;
      return publicationOutputObject;
    }
    /// <summary> Create method, shouldn't be used anymore, can be used as container for UI requests </summary>
    [Obsolete("Using new lazy initialize methode")]
    public static PublicationOutputObject Create(PublicationObject publicationObject, string logicalId, CardValue outputFormat, string languageCombination, LOVValues language) {
      // The version card creates the new language card, which is then linked and wrapped.
      PublicationOutput publicationOutput = publicationObject.Version.CreateNewLanguage(logicalId, outputFormat, languageCombination, language);
      publicationOutput.Ancestor = publicationObject;
      return new PublicationOutputObject(publicationObject, publicationOutput);
    }

    public static PublicationOutputObject Get(long lngRef, bool throwIfNotFound, out PublicationInformationSet informationSet) {
      ObjectFilterResultSet result;
      // Filters at language level on the given card id.
      new PublicationOutputSelectorService(ISHLevel.Language).Filter(out result, lngRef, ISHLevel.Language);
      informationSet = InformationSetFactory.GeneratePublicationInformationSet(result);
      PublicationOutputObject publicationOutputObject;
      if(informationSet.PublicationOutputObjects.TryGetValue(lngRef, out publicationOutputObject)) {
        return publicationOutputObject;
      }
      // informationSet is assigned even when nothing is found, whether this then throws or returns
      // null.
      if(throwIfNotFound) {
        throw new ObjectNotFoundException("publication output", lngRef.ToString(), "c", lngRef.ToString());
      }
      return null;
    }
  }
}
