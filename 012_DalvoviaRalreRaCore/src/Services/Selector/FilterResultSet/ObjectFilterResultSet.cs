using System.Collections;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet
{
  /// <summary>
  /// The ObjectFilterResultSet contains a collection of entries with:
  /// - LOGICAL_CARD_ID/VERSION_CARD_ID/LNG_CARD_ID/ISHTYPE: level='lng'
  /// - LOGICAL_CARD_ID/VERSION_CARD_ID/ISHTYPE: level='version'
  /// - LOGICAL_CARD_ID/ISHTYPE: level='logical'
  /// - NONE_CARD_ID/ISHTYPE: level='none'
  ///</summary>
  public class ObjectFilterResultSet : Base.FilterResultSet, IEnumerator<ObjectFilterResultSetEntry>
  {
    #region Public Functions

    /// <summary> Accessor (read) -> ObjectFilterResultSetEntry. </summary>
    ///
    /// <value> The ObjectFilterResultSetEntry at desired offset index </value>
    public ObjectFilterResultSetEntry this[int index] {
      // Every read wraps the row in a new entry object, so the row is parsed again on each access
      // and two reads of one index give distinct instances.
      get { return new ObjectFilterResultSetEntry(this.ResultSet.Tables[0].Rows[index]); } 
    }

    #endregion
    #region Internal Construction/Destruction

    /// <summary> Default constructor. </summary>
    ///
    /// <param name="requestedLevel"> The requested level. </param>
    internal ObjectFilterResultSet(ISHLevel requestedLevel)
      : base(requestedLevel)
    {
    }

    #endregion
    #region FilterResultSet Overrides

    /// <summary> Gets the possible levels. </summary>
    ///
    /// <returns> The possible levels. </returns>
    public override List<ISHLevel> GetPossibleLevels()
    {
      var possibleLevels = new List<ISHLevel>();
      // Each requested level allows itself and every coarser level above it, so a 'lng' request
      // also accepts 'version' and 'logical', while 'none' stands alone. Any other value yields an
      // empty list, which makes CheckLevel reject every level.
      switch (RequestedLevel)
      {
        case ISHLevel.None:
          possibleLevels.Add(ISHLevel.None);
          break;
        case ISHLevel.Logical:
          possibleLevels.Add(ISHLevel.Logical);
          break;
        case ISHLevel.Version:
          possibleLevels.Add(ISHLevel.Logical);
          possibleLevels.Add(ISHLevel.Version);
          break;
        case ISHLevel.Language:
          possibleLevels.Add(ISHLevel.Logical);
          possibleLevels.Add(ISHLevel.Version);
          possibleLevels.Add(ISHLevel.Language);
          break;
      }
      return possibleLevels;
    }

    /// <summary> Gets an enumerator. </summary>
    ///
    /// <returns> An enumerator. </returns>
    public IEnumerator<ObjectFilterResultSetEntry> GetEnumerator()
    {
      // The set is its own enumerator, so every call rewinds the same shared cursor; two
      // enumerations running at once interfere with each other.
      Reset();
      return this;
    }

    #endregion 

    #region Internal Related Functions

    /// <summary> Deletes duplicate entries on the same level. </summary>
    internal void RemoveDuplicates()
    {
      if (Count <= 0)
        return;

      // Keep the unique ids in a separate collection
      Dictionary<long, long> idColl = new Dictionary<long, long>();

      DataRowCollection rows = ResultSet.Tables[0].Rows;
      long totalTblCount = rows.Count;
      long removedRecordCount = 0;

      string columnName = GetColumnName(RequestedLevel);
      // A result with no matches arrives as a single row whose id column is DBNull, so only the
      // first row is tested and the method returns before any id conversion is attempted.
      if (rows[0].IsNull(columnName))
        return; //empty result from the sp with a single row containing DBNull
      foreach (DataRow row in rows)
      {
        long curCardId = IshConverter.ToLong(columnName, row[columnName]);

        // The first row seen for an id is kept and later ones are marked deleted, so the surviving
        // order follows the original row order. For ids 5, 7, 5 the third row is removed and 2/3
        // remain.
        if (idColl.ContainsKey(curCardId))
        {
          removedRecordCount++;
          // Delete only marks the row, which keeps the foreach over the collection valid; the rows
          // are physically removed by AcceptChanges afterwards.
          row.Delete();
        }
        else
        {
          idColl.Add(curCardId, curCardId);
        }
      }
      if (removedRecordCount > 0)
      {
        // AcceptChanges is only needed when something was marked, and it must run before Count or
        // indexing is used, or deleted rows would still be counted.
        ResultSet.Tables[0].AcceptChanges();

        LogService.Debug(string.Format("Remaining cards after duplicate filter: {0}/{1}",
          ResultSet.Tables[0].Rows.Count, totalTblCount));
      }
    }

    /// <summary> Gets the name of the column for a ISHLevel. </summary>
    ///
    /// <param name="level"> The level. </param>
    /// <exception cref="InvalidParameterException"> The level conflicts with the requested level. </exception>
    /// <exception cref="NotImplementedException"> An unsupported ISHLevel was supplied. </exception>
    /// <returns> The name of the column. </returns>
    protected override string GetColumnName(ISHLevel level)
    {
      // The level is validated against the requested level first, so asking for a finer column
      // than was requested throws InvalidParameterException rather than returning a column that
      // holds no data.
      CheckLevel(level);

      switch (level)
      {
        case ISHLevel.Logical:
          return "LOGICAL_CARD_ID";
        case ISHLevel.Version:
          return "VERSION_CARD_ID";
        case ISHLevel.Language:
          return "LNG_CARD_ID";
        case ISHLevel.None:
          return "NONE_CARD_ID";
        default:
          throw new NotImplementedException(string.Format("Unsupported ISHLevel '{0}'", level));
      }
    }

    /// <summary> Raises the exception on invalid level. </summary>
    ///
    /// <param name="level"> The level. </param>
    private void CheckLevel(ISHLevel level)
    {
      if (GetPossibleLevels().Contains(level))
        return;

      throw new InvalidParameterException("ISHLevel", level.ToString(),
        string.Format("The level conflicts with the requested level '{0}", RequestedLevel));
    }
    #endregion

    #region FilterResultSet Overrides

    /// <summary> Initializes the data source to receive the data. </summary>
    protected override void InitializeDataSet()
    {
      var table = new DataTable();

      table.Columns.Add(CreateColumn("LOGICAL_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("VERSION_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("LNG_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("NONE_CARD_ID", "System.Int64"));
      table.Columns.Add(CreateColumn("ISHTYPE", "System.String"));

      ResultSet = new DataSet();
      ResultSet.Tables.Add(table);
    }

    #endregion

    #region Iterator implementation

    public ObjectFilterResultSetEntry Current { get { return new ObjectFilterResultSetEntry((DataRow)FilterResultSetEnumerator.Current); } }
    public void Dispose() { }
    /// <summary>
    /// The non-generic Current always throws, so this enumerator cannot be consumed through the
    /// non-generic IEnumerator interface.
    /// </summary>
    object IEnumerator.Current { get { throw new NotImplementedException("Use the 'Current' property returning ObjectFilterResultSetEntry"); } }

    #endregion
  }

  /// <summary> Entry in a filterResultSet containing Ids as long </summary>
  public class ObjectFilterResultSetEntry : FilterResultSetEntry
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
    /// <summary> Gets the identifier of the None card if provided otherwise 0/null. </summary>
    /// <value> Identifier of the None card.</value>
    public long NoneCardId { get; }

    /// <summary> Gets the ISHLevel as defined in the DataSet (simulates an enumeration/easy evaluation). </summary>
    /// <value> The ISHLevel enumerator constant so subsequent code is readable. </value>
    public ISHLevel IshLevel { get; }

    /// <summary> Default constructor. </summary>
    ///
    /// <param name="resultSetEntry"> The result set entry. </param>
    public ObjectFilterResultSetEntry(DataRow resultSetEntry)
      : base(resultSetEntry)
    {
      IshType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHType(ResultSetEntry["ISHTYPE"].ToString());
      // A non-null NONE_CARD_ID takes precedence over every other column, and the logical, version
      // and language ids then stay 0.
      if (!ResultSetEntry.IsNull("NONE_CARD_ID"))
      {
        IshLevel = ISHLevel.None;
        NoneCardId = IshConverter.ToLong("NONE_CARD_ID", ResultSetEntry["NONE_CARD_ID"]);
        return;
      }
      // Every row that is not of level 'none' must at least carry a logical id; the finer levels
      // are then detected by which of the remaining id columns are non-null.
      if (ResultSetEntry.IsNull("LOGICAL_CARD_ID"))
      {
        throw new SystemFailureException("The ObjectFilterResultSet should either contain objects of level 'none' or level 'logical'.");
      }
      LogicalCardId = IshConverter.ToLong("LOGICAL_CARD_ID", ResultSetEntry["LOGICAL_CARD_ID"]);
      if (!ResultSetEntry.IsNull("VERSION_CARD_ID"))
      {
        VersionCardId = IshConverter.ToLong("VERSION_CARD_ID", ResultSetEntry["VERSION_CARD_ID"]);
        // The language id is only read when the version id is present, so a row with a language id
        // but no version id is classified as 'logical'.
        if (!ResultSetEntry.IsNull("LNG_CARD_ID"))
        {
          LanguageCardId = IshConverter.ToLong("LNG_CARD_ID", ResultSetEntry["LNG_CARD_ID"]);
          IshLevel = ISHLevel.Language;
        }
        else
        {
          IshLevel = ISHLevel.Version;
        }
      }
      else
      {
        IshLevel = ISHLevel.Logical;
      }
    }
  }
}
