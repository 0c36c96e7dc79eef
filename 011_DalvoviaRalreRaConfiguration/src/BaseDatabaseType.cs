namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The supported database vendors. The default value (0) is neither, so an unset type is
    /// rejected.
    /// </summary>
    public enum BaseDatabaseType
    {
        Oracle = 1,
        SQLServer = 2
    }
}
