/*
 * A table row with a numeric identifier; CreateStream reads its stream content and SetStream
 * replaces it.
 */
using System.IO;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Table.FieldValues;

namespace Dalvovia.RalreRa.Core.Table
{
    public interface IBlobTableRow : ITableRow
    {
        NumberTableFieldValue Identifier { get; }
        IDatabaseStream CreateStream();
        void SetStream(Stream inStream);
    }
}
