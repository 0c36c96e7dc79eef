namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// Values of the user type list (FISHUSERTYPE).
    /// </summary>
    public static class UserTypesDictionary
    {
        public static class LovName
        {
            public const string Internal = "VUSERTYPEINTERNAL";
        }
    }
}
