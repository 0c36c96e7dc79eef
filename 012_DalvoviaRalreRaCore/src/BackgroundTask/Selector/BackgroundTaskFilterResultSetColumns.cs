/*
 * Builds, for one DataSet, a BackgroundTaskFilterResultSetColumn for each column of the first
 * table, keys them by column name and lets callers enumerate the column objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
    /// <summary>Encapsulates in a iterator the resulting columns of the generated query.</summary>
	public class BackgroundTaskFilterResultSetColumns
	{

		private Dictionary<string, BackgroundTaskFilterResultSetColumn> _columns;

		/// <summary>Constructor.</summary>
		public BackgroundTaskFilterResultSetColumns(DataSet dataSet)
		{
			Initialize(dataSet);
		}

		/// <summary>Returns instance of the DictionaryEntry.</summary>
		public IEnumerator<BackgroundTaskFilterResultSetColumn> GetEnumerator()
		{
			return new DictionaryEnumerator<string, BackgroundTaskFilterResultSetColumn>(_columns);
		}

		private void Initialize(DataSet dataSet)
		{
			_columns = new Dictionary<string, BackgroundTaskFilterResultSetColumn>();
			// Only the first table is read. A failing column constructor, for example an alias
			// with an unknown prefix, aborts the whole set. The DataTable keeps its column names
			// unique, so Add meets no duplicate key.
			foreach (DataColumn dataColumn in dataSet.Tables[0].Columns)
				_columns.Add(dataColumn.ColumnName, new BackgroundTaskFilterResultSetColumn(dataColumn));
		}
	}
}
