namespace Dalvovia.RalreRa.Configuration.Common
{
    /// <summary>
    /// Names of application settings.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The appSettings key, and environment variable override, holding the application name.
        /// </summary>
        public const string AppSettingKeyApplicationName = "ApplicationName";
    }
}
