using System.Collections;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet
{
  public class RevisionObjectFilterResultSet : Base.FilterResultSet, IEnumerator<RevisionObjectFilterResultSetEntry>
  {
    #region Public Functions

    /// <summary> Accessor (read) -> RevisionObjectFilterResultSetEntry. </summary>
    ///
    /// <value> The RevisionObjectFilterResultSetEntry at desired offset index </value>
    public RevisionObjectFilterResultSetEntry this[int index]
    {
      get { return new RevisionObjectFilterResultSetEntry(ResultSet.Tables[0].Rows[index]); }
    }

    #endregion
    #region Internal Construction/Destruction

    /// <summary> Default constructor. </summary>
    ///
    /// <param name="requestedLevel"> The requested level. </param>
    internal RevisionObjectFilterResultSet(ISHLevel requestedLevel)
      : base(requestedLevel)
    {
    }
    #endregion
    #region FilterResultSet Overrides

    /// <summary>
    /// Gets the possible levels.
    /// </summary>
    /// <returns>
    /// The possible levels.
    /// </returns>
    public override List<ISHLevel> GetPossibleLevels()
    {
      // Unlike the object result set, this list does not depend on the requested level; all four
      // levels are always accepted.
      return new List<ISHLevel>() { ISHLevel.Logical, ISHLevel.Version, ISHLevel.Language, ISHLevel.Revision };
    }

    /// <summary>
    /// Gets an enumerator.
    /// </summary>
    /// <returns>
    /// An enumerator.
    /// </returns>
    public IEnumerator<RevisionObjectFilterResultSetEntry> GetEnumerator()
    {
      Reset();
      return this;
    }

    #endregion 
    #region BaseFilterResultSet overrides
    /// <summary>
    /// Initializes the data source to receive the data.
    /// </summary>
    protected override void InitializeDataSet()
    {
      var table = new DataTable();

      table.Columns.Add(CreateColumn("LOGICAL_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("VERSION_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("LNG_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("ISHTYPE", "System.String"));
      table.Columns.Add(CreateColumn("REVISION_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("REVISIONID", "System.String"));

      ResultSet = new DataSet();
      ResultSet.Tables.Add(table);
    }
    #endregion

    #region BaseFilterResultSet abstract method implementation

    /// <summary>
    /// Gets the name of the column for a ISHLevel.
    /// </summary>
    /// <param name="level">The level.</param>
    /// <exception cref="NotImplementedException"> An unsupported ISHLevel was supplied. </exception>
    /// <returns>
    /// The name of the column.
    /// </returns>
    protected override string GetColumnName(ISHLevel level)
    {
      // This override performs no level check, so any of the four listed levels maps to its column
      // whatever level was requested, and any other level throws.
      switch (level)
      {
        case ISHLevel.Logical:
          return "LOGICAL_CARD_ID";
        case ISHLevel.Version:
          return "VERSION_CARD_ID";
        case ISHLevel.Language:
          return "LNG_CARD_ID";
        case ISHLevel.Revision:
          return "REVISION_CARD_ID";
        default:
          throw new NotImplementedException(string.Format("Unsupported ISHLevel '{0}'", level));
      }
    }
    #endregion

    #region Iterator implementation

    /// <summary>
    /// A new entry is built from the current row on every access to Current, so repeated reads give
    /// separate objects.
    /// </summary>
    public RevisionObjectFilterResultSetEntry Current { get { return new RevisionObjectFilterResultSetEntry((DataRow)FilterResultSetEnumerator.Current); } }
    public void Dispose() { }
    /// <summary>
    /// Only the typed Current works; reading the non-generic Current always throws.
    /// </summary>
    object IEnumerator.Current { get { throw new NotImplementedException("Use the 'Current' property returning RevisionObjectFilterResultSetEntry"); } }

    #endregion
  }

  /// <summary> Entry in a filterResultSet containing Ids as long </summary>
  public class RevisionObjectFilterResultSetEntry : FilterResultSetEntry
  {
    /// <summary> Gets the identifier of the logical card if provided otherwise 0/null. </summary>
    /// <value> Identifier of the logical card. </value>
    public long LogicalCardId { get; }

    /// <summary> Gets the identifier of the version card if provided otherwise 0/null.</summary>
    /// <value> Identifier of the version card. </value>
    public long VersionCardId { get; }

    /// <summary> Gets the identifier of the Lng card if provided otherwise 0/null. </summary>
    /// <value> Identifier of the Lng card.</value>
    public long LanguageCardId { get; }

    /// <summary> Gets the revision identifier. </summary>
    /// <value> Identifier of the revision.</value>
    public string RevisionId { get; }
    /// <summary> Gets the identifier of the Revision card. </summary>
    /// <value> Identifier of the Revision card.</value>
    public long RevisionCardId { get; }

    /// <summary> Gets the ISHLevel as defined in the DataSet (simulates an enumeration/easy evaluation). </summary>
    /// <value> The ISHLevel enumerator constant so subsequent code is readable. </value>
    public ISHLevel IshLevel { get { return ISHLevel.Revision; } }

    /// <summary> Default constructor. </summary>
    ///
    /// <param name="resultSetEntry"> The result set entry. </param>
    public RevisionObjectFilterResultSetEntry(DataRow resultSetEntry)
      : base(resultSetEntry)
    {
      IshType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHType(ResultSetEntry["ISHTYPE"].ToString());
      // All four id columns are read without a null check, so each row is expected to carry a full
      // logical/version/language/revision id set.
      LogicalCardId = IshConverter.ToLong("LOGICAL_CARD_ID", ResultSetEntry["LOGICAL_CARD_ID"]);
      VersionCardId = IshConverter.ToLong("VERSION_CARD_ID", ResultSetEntry["VERSION_CARD_ID"]);
      LanguageCardId = IshConverter.ToLong("LNG_CARD_ID", ResultSetEntry["LNG_CARD_ID"]);
      // The revision id is stored as text as it comes from the row, unlike the card ids, which are
      // converted to long.
      RevisionId = ResultSetEntry["REVISIONID"].ToString();
      RevisionCardId = IshConverter.ToLong("REVISION_CARD_ID", ResultSetEntry["REVISION_CARD_ID"]);
    }
  }
}
