using System;
using System.Diagnostics;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.IshTableObjects
{
  /// <summary>
  /// Class to represent a record in the ISH_CONTENTOBJECT within the Components assembly
  /// </summary>
  [DebuggerDisplay("{ToString()}")]
  public class IshContentObject : TableRow
  {
    #region Table Definition

    /// <summary>
    /// Static ContentObject table definition
    /// </summary>
    public static TableDefinition ContentObjectTableDefinition
    {
      // The definition is looked up in the current project configuration on every access, so a
      // configuration without ISH_CONTENTOBJECT fails here rather than at type load.
      get { return Configuration.ProjectConfiguration.Current.TableSetup["ISH_CONTENTOBJECT"]; }
    }
    #endregion Table Definition

    #region Properties

    /// <summary>
    /// Logical card id
    /// </summary>
    public long LogicalCardId
    {
      get { return GetRequiredNumberValue("LOGICAL_CARD_ID"); }
      private set { SetValue("LOGICAL_CARD_ID", value); }
    }
    /// <summary>
    /// Logical id
    /// </summary>
    public string LogicalId
    {
      get { return GetRequiredStringValue("LOGICALID"); }
      private set { SetValue("LOGICALID", value); }
    }
    /// <summary>
    /// ISHType such as FMContent or MapContent
    /// </summary>
    public Dalvovia.RalreRa.Configuration.ISHType IshType
    {
      // A row without ISHTYPE reads as the enum default instead of throwing, unlike the required
      // card and id columns.
      get { return GetValue<Dalvovia.RalreRa.Configuration.ISHType>("ISHTYPE", default(Dalvovia.RalreRa.Configuration.ISHType)); }
      // The type value is stored at the logical level, because ISHType belongs to the logical card
      // even though this row is at level C.
      private set { SetValue("ISHTYPE", value, Dalvovia.RalreRa.Configuration.ISHLevel.Logical); }
    }

    /// <summary>
    /// Version card id
    /// </summary>
    public long VersionCardId
    {
      get { return GetRequiredNumberValue("VERSION_CARD_ID"); }
      private set { SetValue("VERSION_CARD_ID", value); }
    }
    /// <summary>
    /// Version number
    /// </summary>
    public string VersionNumber
    {
      get { return GetRequiredStringValue("VERSIONNUMBER"); }
      private set { SetValue("VERSIONNUMBER", value); }
    }
    /// <summary>
    /// Branch number
    /// </summary>
    public string BranchNumber
    {
      get { return GetRequiredStringValue("BRANCHNUMBER"); }
      private set { SetValue("BRANCHNUMBER", value); }
    }

    /// <summary>
    /// Language card ID
    /// </summary>
    public long LanguageCardId
    {
      get { return GetRequiredNumberValue("LNG_CARD_ID"); }
      private set { SetValue("LNG_CARD_ID", value); }
    }
    /// <summary>
    /// Language value
    /// </summary>
    public LOVValue Language
    {
      get { return GetLOVValue("DLANGUAGE", "LNG"); }
      // Only the id is written to LNG; the getter reads the label back from DLANGUAGE, so a
      // freshly created row may have no display text until it is retrieved.
      private set { SetValue("LNG", value.Id); }
    }

    /// <summary>
    /// Language Resolution value of DRESOLUTION
    /// </summary>
    public LOVValue Resolution
    {
      get { return GetLOVValue("DRESOLUTION", "RESOLUTION"); }
      // A null resolution is stored as a null RESOLUTION id instead of dereferencing the value, so
      // non-graphic rows can carry an empty column.
      private set { SetValue("RESOLUTION", value==null?(Int64?)null:value.Id); }
    }

    #region Deletion

    /// <summary>
    /// Is deleted
    /// </summary>
    /// <remarks>
    /// The back-end is using a Y/N solution for this but to avoid mistakes in the database we'll always work via the native bool language constructs
    /// </remarks>
    public bool Deleted
    {
      get
      {
        // Any value other than "Y", including an unexpected code, reads as not deleted.
        if (GetRequiredStringValue("DELETED") == "Y")
          return true;
        return false;
      }
      set
      {
        if (value)
          SetValue("DELETED", "Y");
        else
          SetValue("DELETED", "N");
      }
    }
    /// <summary>
    /// Deleted on stamp
    /// </summary>
    public DateTime? DeletedOn
    {
      get { return GetDateTimeValue("DELETED_ON"); }
      set { SetValue("DELETED_ON", value); }
    }

    #endregion Deletion

    #region Special level properties

    #region Document Card Element

    /// <summary>
    /// Level string as found in level factory, such as F for folder, L for logical and C for asset version
    /// </summary>
    public static readonly string Level = ISHLevel.C.ToStringFast();

    #endregion Document Card Element

    #endregion Special level properties

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Used only for FMGraphic objects, the one type whose rows carry a resolution.
    /// </summary>
    private IshContentObject(
      long logicalCardId,
      string logicalId,
      Dalvovia.RalreRa.Configuration.ISHType ishType,
      long versionCardId,
      IshVersionNumber ishVersionNumber,
      long languageCardId,
      LOVValue language,
      LOVValue resolution)
      : base(ContentObjectTableDefinition)
    {
      LogicalCardId = logicalCardId;
      LogicalId = logicalId;
      IshType = ishType;
      VersionCardId = versionCardId;
      // VersionNumber holds the full text of the version number, while the branch is also kept
      // separately so it can be filtered without parsing.
      VersionNumber = ishVersionNumber.ToString();
      BranchNumber = ishVersionNumber.BranchNumber;
      LanguageCardId = languageCardId;
      Language = language;
      Resolution = resolution;

      // New rows always start undeleted; DeletedOn is left unset.
      Deleted = false;
    }

    /// <summary>
    /// Every type except FMGraphic uses this constructor, so RESOLUTION is never set for those
    /// rows.
    /// </summary>
    private IshContentObject(
      long logicalCardId,
      string logicalId,
      Dalvovia.RalreRa.Configuration.ISHType ishType,
      long versionCardId,
      IshVersionNumber ishVersionNumber,
      long languageCardId,
      LOVValue language)
      : base(ContentObjectTableDefinition)
    {
      LogicalCardId = logicalCardId;
      LogicalId = logicalId;
      IshType = ishType;
      VersionCardId = versionCardId;
      VersionNumber = ishVersionNumber.ToString();
      BranchNumber = ishVersionNumber.BranchNumber;
      LanguageCardId = languageCardId;
      Language = language;

      Deleted = false;
    }

    /// <summary>
    /// Retrieve object from a FilteredResultSetEntry, as Retrieve methods exposed by specific Components.*Objects might not always be available or representable.
    /// </summary>
    /// <param name="filterResultSetEntry"></param>
    public IshContentObject(FilterResultSetEntry filterResultSetEntry)
      : base(ContentObjectTableDefinition)
    {
      // Copies every returned column as-is, so properties whose column was not requested will fail
      // or default when read.
      foreach (TableFieldValue tableFieldValue in filterResultSetEntry.Values)
        Add(tableFieldValue);
    }

    #endregion Constructors

    #region Create / Retrieve methods

    #region Create

    /// <summary>
    /// Creating an IshContentObject from an initialized ComponentObject
    /// </summary>
    /// <param name="componentObject"></param>
    /// <param name="language"></param>
    /// <returns></returns>
    public static IshContentObject Create(ComponentObject componentObject, LOVValue language)
    {
      return IshContentObject.Create(componentObject.Logical, componentObject.Version, componentObject.Language, language);
    }

    /// <summary>
    /// Creating an IshContentObject from an initialized ComponentLogical, ComponentVersion and ComponentLanguage
    /// </summary>
    /// <param name="componentLogical"></param>
    /// <param name="componentVersion"></param>
    /// <param name="componentLanguage"></param>
    /// <param name="language"></param>
    /// <returns></returns>
    public static IshContentObject Create(ComponentLogical componentLogical, ComponentVersion componentVersion, ComponentLanguage componentLanguage, LOVValue language)
    {
      // The resolution is taken only for graphics; reading ResolutionFieldValue for other types is
      // avoided entirely.
      if( componentLogical.IshType == Dalvovia.RalreRa.Configuration.ISHType.ISHIllustration)
      {
        return new IshContentObject(
        componentLogical.CardId,
        componentLogical.Element,
        componentLogical.IshType,
        componentVersion.CardId,
        componentVersion.VersionNumber,
        componentLanguage.CardId,
        language,
        componentLanguage.ResolutionFieldValue.Value);
      }
      else
      {
        return new IshContentObject(
        componentLogical.CardId,
        componentLogical.Element,
        componentLogical.IshType,
        componentVersion.CardId,
        componentVersion.VersionNumber,
        componentLanguage.CardId,
        language);
      }
    }

    #endregion Create

    #region Retrieve

    /// <summary>
    /// Retrieving an IdhContentObject that represents the database state of a Component*Object
    /// </summary>
    /// <param name="componentObject"></param>
    /// <param name="language"></param>
    /// <returns></returns>
    public static IshContentObject Get(ComponentObject componentObject, LOVValue language)
    {


      var tableSelector = new TableSelector();

      #region Criteria

      FilterTableFieldValues criteria = new FilterTableFieldValues();

      // The row is matched by language card id and language id together; the logical and version
      // ids are not part of the filter.
      criteria.Add(new NumberFilterTableFieldValue(ContentObjectTableDefinition["LNG_CARD_ID"], new UniqueStringList { componentObject.Language.CardId.ToString() }, FilterFieldValueOperator.Equal));
      criteria.Add(new NumberFilterTableFieldValue(ContentObjectTableDefinition["LNG"], new UniqueStringList { language.Id.ToString() }, FilterFieldValueOperator.Equal));

      #endregion Criteria

      #region Requested values

      TableFieldValues requestedValues = new TableFieldValues();

      AddRequestedValues(requestedValues, "LOGICAL_CARD_ID");
      AddRequestedValues(requestedValues, "LOGICALID");
      AddRequestedValues(requestedValues, "ISHTYPE");
      AddRequestedValues(requestedValues, "VERSION_CARD_ID");
      AddRequestedValues(requestedValues, "VERSIONNUMBER");
      AddRequestedValues(requestedValues, "BRANCHNUMBER");
      AddRequestedValues(requestedValues, "LNG_CARD_ID");
      AddRequestedValues(requestedValues, "LNG");
      // RESOLUTION is requested only for graphics, matching how rows are created, so Resolution on
      // a retrieved non-graphic row has no loaded value.
      if (componentObject.IshType == Dalvovia.RalreRa.Configuration.ISHType.ISHIllustration)
      {
        AddRequestedValues(requestedValues, "RESOLUTION");
      }
      AddRequestedValues(requestedValues, "DELETED");
      AddRequestedValues(requestedValues, "DELETED_ON");

      #endregion Requested values

      FilterResultSet filterResultSet = tableSelector.Retrieve(ContentObjectTableDefinition, criteria, requestedValues);
      // No match raises ObjectNotFoundException keyed by the language card id; if several rows
      // match, only the first is kept.
      if (filterResultSet.Count == 0)
        throw new ObjectNotFoundException("content object", componentObject.Language.CardId.ToString(), "c", componentObject.Language.CardId.ToString());
      else
        return new IshContentObject(filterResultSet[0]);

    }

    private static void AddRequestedValues(TableFieldValues requestedValues, string columnName)
    {
      // Each requested column gets an empty field value of the type declared in the table
      // definition, which tells the selector which columns to return.
      requestedValues.Add(TableFieldValueFactory.GenerateTableFieldValue(ContentObjectTableDefinition[columnName]));
    }

    #endregion Retrieve

    #endregion Create / Retrieve methods
  }
}
