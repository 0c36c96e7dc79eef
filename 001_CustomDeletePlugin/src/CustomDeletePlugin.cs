/*
 * Records each object deletion as a JSON-shaped audit entry. The class is exported through MEF as
 * a delete-metadata plugin, with a new instance per import. Initialize must run before Run: it
 * keeps the configuration and reads the log directory, and throws if that directory is missing.
 * Run then writes the entry to the platform log and appends it to a file in that directory.
 */
using System;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.Plugins.SDK;

namespace CustomDeletePlugin
{
    /// <summary>
    /// Example plugin that is called upon deleting an object in RalreRa.
    /// </summary>
    [Export("CustomDeletePlugin", typeof(IDeleteMetadataPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class CustomDeletePlugin : IDeleteMetadataPlugin
    {
        public string Name { get; set; }

        /// <summary>
        /// Directory from the LogDirectoryPath parameter; Run adds the file name.
        /// </summary>
        private string _path;
        private IPluginConfiguration _configuration;

        public void Initialize(IPluginConfiguration configuration)
        {
            this._configuration = configuration;
            // TryGetValue fills _path directly; a missing key is logged and rethrown, so Run never
            // sees a null directory.
            if (!this._configuration.Parameters.TryGetValue("LogDirectoryPath", out this._path))
            {
                var exn = new InvalidOperationException("LogDirectoryPath parameter was not provided");
                this._configuration.LogService.ErrorException("Plugin '" + this.Name + "' failed", exn);
                throw exn;
            }
        }

        public void Run(IDeleteMetadataContext context)
        {
            var log = new System.Text.StringBuilder();
            log.AppendLine("{");
            // UTC time to milliseconds, with a literal Z suffix.
            log.AppendLine(String.Format("  \"timestamp\": \"{0:yyyy-MM-ddTHH:mm:ss.fffZ}\",", DateTime.UtcNow));
            log.AppendLine("  \"event\": \"Delete\",");
            log.AppendLine("  \"data\": {");
            log.AppendLine("    \"userName\": \"" + context.CurrentUserName + "\",");
            log.AppendLine("    \"action\": \"" + context.CurrentAction + "\",");
            log.AppendLine("    \"logicalId\": \"" + context.LogicalId + "\",");
            log.AppendLine(String.Format("    \"ishVersionRef\": \"{0}\",", context.IshVersionRef));
            log.AppendLine(String.Format("    \"ishLngRef\": \"{0}\",", context.IshLngRef));
            // Last field has no trailing comma, so the object stays well-formed.
            log.AppendLine(String.Format("    \"ishType\": \"{0}\"", context.IshType));
            log.AppendLine("  }");
            log.AppendLine("}");

            // Logged before the file write, so the entry survives a failed append.
            this._configuration.LogService.Warn(log.ToString());

            try
            {
                var filePath = System.IO.Path.Combine(this._path, "CustomDeletePlugin.log");
                // Creates the file if absent; the extra newline separates entries.
                System.IO.File.AppendAllText(filePath, log.ToString() + Environment.NewLine);
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is swallowed, so Run returns
                // normally.
                this._configuration.LogService.Error("Failed to write to custom log file: " + ex.Message);
            }
        }

        public void Dispose()
        {
        }
    }
}
