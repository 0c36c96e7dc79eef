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

namespace Dalvovia.RalreRa.Components.IshTableObjects
{
  /// <summary>
  /// Class to represent a record in the ISH_VERSIONOBJECT within the Components assembly
  /// </summary>
  [DebuggerDisplay("{ToString()}")]
  public class IshVersionObject : TableRow, IIdentifiable
  {
    #region Table Definition

    /// <summary>
    /// Static VersionObject table definition
    /// </summary>
    public static TableDefinition VersionObjectTableDefinition
    {
      get { return Configuration.ProjectConfiguration.Current.TableSetup["ISH_VERSIONOBJECT"]; }
    }

    #endregion Table Definition

    #region Properties
    /// <summary>
    /// Key is object-id recorded in ISH_VERSIONOBJECT.VERSIONCARD_ID
    /// </summary>
    public long ObjectId
    {
      // Several version objects share a logical card, so the version card id is what tells rows
      // apart.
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
    /// Sort version
    /// </summary>
    public string SortVersion
    {
      get { return GetRequiredStringValue("SORTVERSION"); }
      private set { SetValue("SORTVERSION", value); }
    }

    /// <summary>
    /// Combination key logicalID=VersionObject
    /// </summary>
    public string CombinationKey
    {
      get { return GetRequiredStringValue("COMBINATIONKEY"); }
      private set { SetValue("COMBINATIONKEY", value); }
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

    private IshVersionObject(
      long logicalCardId,
      string logicalId,
      Dalvovia.RalreRa.Configuration.ISHType ishType,
      long versionCardId,
      IshVersionNumber ishVersionNumber)
      : base(VersionObjectTableDefinition)
    {
      LogicalCardId = logicalCardId;
      LogicalId = logicalId;
      IshType = ishType;
      VersionCardId = versionCardId;
      // The version text is computed once so that the VERSIONNUMBER column and the combination key
      // are built from the same string.
      string versionNumber = ishVersionNumber.ToString();
      VersionNumber = versionNumber;
      BranchNumber = ishVersionNumber.BranchNumber;
      Deleted = false;
      // SortVersion comes from the version number object and is kept separately so versions can be
      // ordered without parsing the version text.
      SortVersion = ishVersionNumber.SortVersion;
      // For example, logical id "X1" with version "2" gives the key "X1=2", one key for each
      // logical and version pair.
      CombinationKey = logicalId + "=" + versionNumber;
    }

    #endregion Constructors

    #region Create / Retrieve methods

    #region Create

    /// <summary>
    /// Creating an IshVersionObject from an initialized ComponentVersionObject
    /// </summary>
    /// <param name="componentVersionObject"></param>
    /// <returns></returns>
    public static IshVersionObject Create(ComponentVersionObject componentVersionObject)
    {
      return IshVersionObject.Create(componentVersionObject.Logical, componentVersionObject.Version);
    }

    /// <summary>
    /// Creating an IshVersionObject from an initialized PublicationObject
    /// </summary>
    /// <param name="publicationObject"></param>
    /// <returns></returns>
    public static IshVersionObject Create(PublicationObject publicationObject)
    {
      return IshVersionObject.Create(publicationObject.Logical, publicationObject.Version);
    }

    /// <summary>
    /// Creating an IshVersionObject from an initialized logical and version card
    /// </summary>
    /// <param name="logicalCard"></param>
    /// <param name="versionCard"></param>
    /// <returns></returns>
    public static IshVersionObject Create(LogicalCard logicalCard, VersionCard versionCard)
    {
      return new IshVersionObject(
        logicalCard.CardId,
        logicalCard.Element,
        logicalCard.IshType,
        versionCard.CardId,
        versionCard.VersionNumber);
    }

    #endregion Create
    #endregion Create / Retrieve methods
  }
}
