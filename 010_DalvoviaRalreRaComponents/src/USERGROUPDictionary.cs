namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// Field names of the user group card.
    /// </summary>
    public static class USERGROUPDictionary
    {
        public static class FieldId
        {
            public const string UserGroupName = "FISHUSERGROUPNAME";
        }
    }
}
