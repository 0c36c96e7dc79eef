/*
 * A language-level publication card, one for each output format and language combination, whose
 * data lives in its field values. It gives typed access to those fields and builds a new card with
 * its initial fields. It also checks status transitions and decides read-only access from the user
 * group. CreateRevision and CreateReport remember the new Revision or PublicationReport card.
 * UpdateRelationFields later writes their card values into the ED and FISHPUBREPORT fields. Static
 * helpers turn a "+"-separated language combination into LOV values or rootwords, and object names
 * join the ancestor's logical id and version with the output format and combination.
 */
using System.Text;

using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.PublicationObjects {
  /// <summary>
  /// Publication Output objects are languagecards known in the API able to lock and write you components
  /// </summary>
  public class PublicationOutput : LevelCard {

    /// <summary>
    /// Used both to split stored combinations and to join rootwords, so both directions share the
    /// same format.
    /// </summary>
    public const string PublicationLanguageCombinationSeparator = "+";
    /// <summary>
    /// Set by CreateRevision and read in UpdateRelationFields, which writes the card value of this
    /// revision into ED.
    /// </summary>
    private Revision _newDocumentCard = null;
    private PublicationReport _newPublishReport = null;

    /// <summary>
    /// Assigned by the PublicationOutputObject constructor. GetObjectName uses it, and when it is
    /// null the base object name is used.
    /// </summary>
    internal PublicationObject Ancestor { get; set; }

    public string LanguageCombination { get { return this.LanguageCombinationFieldValue.ToString(); } }
    /// <summary>
    /// These properties index and cast the field directly, unlike CurrentRevision, so they assume
    /// the field has been loaded.
    /// </summary>
    public StringFieldValue LanguageCombinationFieldValue { get { return ((StringFieldValue)this.FieldValues["FISHPUBLNGCOMBINATION"]); } }
    public CardFieldValue OutputFormatFieldValue { get { return ((CardFieldValue)this.FieldValues["FISHOUTPUTFORMATREF"]); } }
    public LOVFieldValue Status { get { return ((LOVFieldValue)this.FieldValues["FISHPUBSTATUS"]); } }
    /// <summary>
    /// CurrentRevision could be NULL if non-existing
    /// </summary>
    public CardValue CurrentRevision {
      get {
        CardValue cardValue = null;
        // Keep this TryGetValue, there is no guarantee this populated
        if(this.FieldValues.TryGetValue("ED", out Core.FieldValueObjects.Base.FieldValue fieldValue) && !fieldValue.IsEmpty(false)) {
          cardValue = ((CardFieldValue)fieldValue).Value;
        }
        return cardValue;
      }
    }
    public DateFieldValue ModifiedOn {
      get { return ((DateFieldValue)this.FieldValues["FISHMODIFIEDON"]); }
    }

    /// <summary>
    /// This method is meant for populator updating
    /// </summary>
    public PublicationOutput(long cardId) : base(cardId, CardTypeElement.CTPUBLICATIONOUTPUT) {
    }
    public PublicationOutput(long cardId, Configuration.Interfaces.IProjectConfiguration configuration) : base(cardId, CardTypeElement.CTPUBLICATIONOUTPUT, configuration) { }
    /// <summary>
    /// This method is meant for creation of a new Publication PublicationOutput
    /// </summary>
    public PublicationOutput(string logicalId, CardValue outputFormat, string languageCombination, LOVValues language)
      : base(new ElementName("LanguageCard").ToString(), ISHType.ISHPublication, ISHLevel.Language) {
      // Registers FANCESTOR as a relation field before the language check, so it is added even
      // when the constructor throws.
      this.RelationFields.Add("FANCESTOR");
      // At least one language is required. The check runs before any field value is set.
      if (language.Count == 0) {
        throw new LanguageIsMandatoryException();
      }

      FieldValueFactory fieldFactory = new FieldValueFactory();
      // The publisher is the user of the current authorization context.
      string userId = Authorization.Current.UserId;
      this.SetFieldValue(fieldFactory.CreateFieldValue("NAME", this.Element));
      this.SetFieldValue(fieldFactory.CreateFieldValue("DOC-LANGUAGE", language));
      this.SetFieldValue(fieldFactory.CreateFieldValue("FISHOUTPUTFORMATREF", outputFormat));
      this.SetFieldValue(fieldFactory.CreateFieldValue("FISHPUBLNGCOMBINATION", languageCombination));
      this.SetFieldValue(fieldFactory.CreateFieldValue("FMAPID", logicalId));
      // A new output starts with revision counter 1 and FISHPUBISDEPLOYED set to "FALSE".
      this.SetFieldValue(fieldFactory.CreateFieldValue("FISHREVCOUNTER", 1));
      this.SetFieldValue(fieldFactory.CreateFieldValue("FISHPUBLISHER", userId, true));
      this.SetFieldValue(fieldFactory.CreateFieldValue("FISHPUBISDEPLOYED", "FALSE", true));
    }

    public void CheckValidStatusTransition(Lov allowedStatuses) {
      LOVFieldValue statusFieldValue = this.Status;
      // Only an updated status is checked, so an unchanged status passes whatever allowedStatuses
      // holds.
      if(CheckFieldValueStatus(statusFieldValue) == FieldValueStatus.Updated) {
        bool validTransition = false;
        // Membership test against the allowed values. With an empty list, any updated status
        // throws.
        foreach(LovValue lovValue in allowedStatuses.Values) {
          // Reads the current status value, which is the same field held in statusFieldValue.
          if(this.Status.Value.Equals(lovValue)) {
            validTransition = true;
            break;
          }
        }
        if(!validTransition) {
          throw new InvalidStatusTransitionException(this.ObjectName);
        }
      }
    }
    public override bool ReadOnly() {
      // The card is read-only when the current user lacks write access on its FUSERGROUP value.
      MultiCardFieldValue usergroupFieldValue = (MultiCardFieldValue)this.FieldValues["FUSERGROUP"];
      return !Authorization.Current.HasWriteAccessOn(usergroupFieldValue);
    }
    
    /// <summary>
    /// Need to perform revision via Publication - PublicationOutput - Revision due to dynamic state of concurrent CurrentRevision
    /// </summary>
    public Revision CreateRevision(EDT edt) {
      // Replaces any revision created earlier on this object, and flags the card as update
      // pending. UpdateRelationFields then writes the new revision's card value into ED.
      _newDocumentCard = new Revision(this, edt);
      this.FlagForUpdatePending();
      return _newDocumentCard;
    }
    /// <summary>
    /// Need to perform revision via Publication - PublicationOutput - Revision due to dynamic state of concurrent CurrentRevision
    /// </summary>
    public PublicationReport CreateReport() {
      // Reports are always created with the EDTXML type.
      _newPublishReport = new PublicationReport(this, EDT.Get("EDTXML"));
      this.FlagForUpdatePending();
      return _newPublishReport;
    }
    
    public override void UpdateRelationFields() {
      // The base relation fields are set first, and then ED and FISHPUBREPORT are overwritten for
      // whichever pending cards exist. The pending references are not cleared here.
      base.UpdateRelationFields();
      if(_newDocumentCard != null) {
        // Gets the card value for the new revision's card type and id, so the field can be stored
        // as a card reference.
        CardValue revisionCardValueAsParameter = Core.Management.CardValueManagement.Create(_newDocumentCard.CardTypeElement).GetCardValue(_newDocumentCard.CardId, false);
        this.SetFieldValue(new FieldValueFactory().CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("ED"), revisionCardValueAsParameter));
      }
      if(_newPublishReport != null) {
        CardValue revisionCardValueAsParameter = Core.Management.CardValueManagement.Create(_newPublishReport.CardTypeElement).GetCardValue(_newPublishReport.CardId, false);
        this.SetFieldValue(new FieldValueFactory().CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FISHPUBREPORT"), revisionCardValueAsParameter));
      }
    }

    public bool TryGetReport(PublicationInformationSet informationSet, out PublicationReport publicationReport) {
      publicationReport = null;
      // When FISHPUBREPORT was not loaded, the populator fills it for the whole information set
      // before the indexed read below.
      if(!this.FieldValues.ContainsKey("FISHPUBREPORT")) {
        FieldSet fieldSet = new FieldSet();
        fieldSet.Add(CardTypeElement.CTPUBLICATIONOUTPUT, "FISHPUBREPORT", true);
        PopulatorService populatorService = new PopulatorService();
        populatorService.Fill(informationSet, fieldSet);
      }
      CardFieldValue cardFieldValue = ((CardFieldValue)this.FieldValues["FISHPUBREPORT"]);
      // No report card is linked, so the method returns false and publicationReport stays null.
      if(cardFieldValue.Value == null) {
        return false;
      }

      publicationReport = new PublicationReport(this, cardFieldValue.Value);
      /*Validate*/ InformationSet informationSetValidate = new InformationSet();
      informationSetValidate.Add(publicationReport);
      informationSetValidate.Validate();

      return true;
    }

    /// <summary>
    /// Maps each language element to its rootword and rejoins them with the separator. For "A+B"
    /// the result is the rootword of A, then "+", then the rootword of B.
    /// </summary>
    internal static string ConvertPublicationLanguageCombinationToRootword(string languageCombination) {
      LOVValues publicationLanguageCombination = GetPublicationLanguageCombination(languageCombination);
      StringBuilder languageCombinationRootword = new StringBuilder();
      foreach(LOVValue lovValue in publicationLanguageCombination) {
        if(languageCombinationRootword.Length > 0) {
          languageCombinationRootword.Append(PublicationLanguageCombinationSeparator);
        }
        languageCombinationRootword.Append(lovValue.Rootword);
      }
      return languageCombinationRootword.ToString();
    }
    internal static LOVValues GetPublicationLanguageCombination(string languageCombination) {
      // RemoveEmptyEntries drops the gaps, so "+A++B" yields only A and B, in their original
      // order.
      string[] languageCombinationArray = languageCombination.Split(new string[] { PublicationLanguageCombinationSeparator }, System.StringSplitOptions.RemoveEmptyEntries);
      LOVValues lovValues = new LOVValues();
      LOVValueManagement management = new LOVValueManagement();
      // Every element is looked up as a value of the DLANGUAGE list of values.
      long lovDefinitionId = ProjectConfiguration.Current.GetLOVDefinition("DLANGUAGE").Id;
      foreach(string languageElement in languageCombinationArray) {
        lovValues.Add(management.GetLOVValue(lovDefinitionId, languageElement));
      }
      return lovValues;
    }

    protected override string GetObjectName() {
      try {
        // Without an ancestor there is no logical id or version to build from, so the base name is
        // used.
        if(this.Ancestor == null) { return base.GetObjectName(); }
        return GetObjectName(
          this.Ancestor.LogicalId,
          this.Ancestor.VersionNumber.ToString(),
          this.OutputFormatFieldValue.ToString(IshValueType.element, false),
          this.LanguageCombination);
      } catch {
        // Any exception while building the combined name, such as a field that is not loaded,
        // falls back to the base name.
        return base.GetObjectName();
      }
    }

    public static string GetObjectName(string logicalId, string versionNumber, LOVValue outputFormat, string languageCombination) {
      // A null output format becomes an empty string, so its slot in the name is left blank.
      return GetObjectName(logicalId, versionNumber, outputFormat == null ? string.Empty : outputFormat.Value, languageCombination);
    }
    public static string GetObjectName(string logicalId, string versionNumber, string outputFormat, string languageCombination) {
      // The four parts are joined with "=". For example, "L1", "2", "F", "a+b" gives "L1=2=F=a+b".
      return logicalId + "=" + versionNumber + "=" + outputFormat + "=" + languageCombination;
    }
  }
}
