using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base
{
    /// <summary>
    /// Wraps one result row; IshType stays ISHNone until a derived class sets it.
    /// </summary>
    public abstract class FilterResultSetEntry : IFilterResultSetEntry
    {
        protected DataRow ResultSetEntry { get; }
        public ISHType IshType {get; protected set;} = ISHType.ISHNone;
        protected FilterResultSetEntry(DataRow resultSetEntry) => this.ResultSetEntry = resultSetEntry;
    }
}
