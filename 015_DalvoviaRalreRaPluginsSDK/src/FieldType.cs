namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Data type of a metadata field.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Each Multi member pairs with the matching GetMulti or SetMulti accessor.
        /// </summary>
        Number = 0,
        DateTime = 1,
        String = 2,
        MultiNumber = 3,
        MultiDateTime = 4,
        MultiString = 5
    }
}
