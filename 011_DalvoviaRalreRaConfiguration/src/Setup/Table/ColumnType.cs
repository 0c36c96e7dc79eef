namespace Dalvovia.RalreRa.Configuration.Setup.Table
{
    /// <summary>
    /// The data type of a table column.
    /// </summary>
    public enum ColumnType
    {
        String,
        Number,
        Date,
        Blob
    }
}
