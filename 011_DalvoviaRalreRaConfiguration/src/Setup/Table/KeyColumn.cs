namespace Dalvovia.RalreRa.Configuration.Setup.Table
{
    /// <summary>
    /// The key role of a table column.
    /// </summary>
    public enum KeyColumn
    {
        None,
        PrimaryKey,
        UniqueKey,
        CombinedKey,
        ForeignKey,
        IndexKey
    }
}
