using System;
using System.Diagnostics;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.IshTableObjects
{
  /// <summary>
  /// Class to represent a record in the ISH_PUBLICATIONOUTPUTOBJECT within the Components assembly
  /// </summary>
  [DebuggerDisplay("{ToString()}")]
  public class IshPublicationOutputObject : TableRow, IIdentifiable
  {
    #region Table Definition

    /// <summary>
    /// Static PublicationOutputObject table definition
    /// </summary>
    public static TableDefinition PublicationOutputObjectTableDefinition
    {
      // This is resolved from the current project configuration on each access, like the other
      // table definitions.
      get { return Configuration.ProjectConfiguration.Current.TableSetup["ISH_PUBLICATIONOUTPUTOBJECT"]; }
    }

    #endregion Table Definition

    #region Properties
    /// <summary>
    /// Key is object-id recorded in ISH_PUBLICATIONOUTPUTOBJECT.VERSIONCARD_ID
    /// </summary>
    public long ObjectId
    {
      // The identity of the row is its version card id, so several outputs of one version share
      // the same ObjectId.
      get { return VersionCardId; }
    }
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
      // A missing ISHTYPE reads as the enum default instead of throwing.
      get { return GetValue<Dalvovia.RalreRa.Configuration.ISHType>("ISHTYPE", default(Dalvovia.RalreRa.Configuration.ISHType)); }
      // The type is stored at the logical level because ISHType belongs to the logical card.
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
      // This holds the card id of the publication output passed to Create, not of a language card.
      get { return GetRequiredNumberValue("LNG_CARD_ID"); }
      private set { SetValue("LNG_CARD_ID", value); }
    }

    /// <summary>
    /// PUBLICATIONOUTPUT/OUTPUTFORMAT Output format card ID
    /// </summary>
    public long OutputFormat
    {
      // Only the LOV id of the output format is stored; the label is not kept in this row.
      get { return GetRequiredNumberValue("OUTPUTFORMAT"); }
      private set { SetValue("OUTPUTFORMAT", value); }
    }

    /// <summary>
    /// Language combination that caused this object to be visible
    /// </summary>
    public string LanguageCombination
    {
      get { return GetRequiredStringValue("LNGCOMBINATION"); }
      private set { SetValue("LNGCOMBINATION", value); }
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
        // Any value other than "Y" reads as not deleted.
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

    #endregion Properties

    #region Constructors

    private IshPublicationOutputObject(
      long logicalCardId,
      string logicalId,
      Dalvovia.RalreRa.Configuration.ISHType ishType,
      long versionCardId,
      IshVersionNumber ishVersionNumber,
      long languageCardId,
      long outputFormat,
      string languageCombination)
      : base(PublicationOutputObjectTableDefinition)
    {
      LogicalCardId = logicalCardId;
      LogicalId = logicalId;
      IshType = ishType;
      VersionCardId = versionCardId;
      VersionNumber = ishVersionNumber.ToString();
      BranchNumber = ishVersionNumber.BranchNumber;
      LanguageCardId = languageCardId;
      OutputFormat = outputFormat;
      LanguageCombination = languageCombination;

      // New rows always start undeleted, with DeletedOn unset.
      Deleted = false;
    }

    #endregion Constructors

    #region Create / Retrieve methods

    #region Create

    /// <summary>
    /// Creating an IshPublicationOutputObject from an initialized PublicationOutputObject
    /// </summary>
    /// <param name="publicationOutputObject"></param>
    /// <returns></returns>
    public static IshPublicationOutputObject Create(PublicationObjects.PublicationOutputObject publicationOutputObject)
    {
      return IshPublicationOutputObject.Create(publicationOutputObject.Logical, publicationOutputObject.Version, publicationOutputObject.PublicationOutput);
    }

    /// <summary>
    /// Creating an IshPublicationOutputObject from an initialized PublicationLogical, PublicationVersion and PublicationOutput
    /// </summary>
    /// <param name="publicationLogical"></param>
    /// <param name="publicationVersion"></param>
    /// <param name="publicationOutput"></param>
    /// <returns></returns>
    public static IshPublicationOutputObject Create(PublicationLogical publicationLogical, PublicationVersion publicationVersion, PublicationOutput publicationOutput)
    {
      // The output's OutputFormatFieldValue must already hold a value, because its Value.Id is
      // read directly.
      return new IshPublicationOutputObject(
        publicationLogical.CardId,
        publicationLogical.Element,
        publicationLogical.IshType,
        publicationVersion.CardId,
        publicationVersion.VersionNumber,
        publicationOutput.CardId,
        publicationOutput.OutputFormatFieldValue.Value.Id,
        publicationOutput.LanguageCombination);
    }

    #endregion Create
    #endregion Create / Retrieve methods

  }
}
