namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// Field names of the user role card.
    /// </summary>
    public static class USERROLEDictionary
    {
        public static class FieldId
        {
            public const string UserRoleName = "FISHUSERROLENAME";
        }
    }
}
