/*
 * Looks up the text of an exception in a given language from resource files in one directory, and
 * falls back to the exception's own message. FindResourceFile probes for {prefix}_{language} with
 * each extension in turn. GetTexts reads a found file once under a lock and caches its key/text
 * table by path. GetMessage combines the two and lets the exception fill the template's variables.
 * GetSupportedLanguages and GetResourceFile work on the same naming scheme. Entries are only ever
 * added to the cache, so a file changed after its first read is not read again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text.Json;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Exception texts per language, read from the resource directory. A resource file is named
    /// {prefix}_{language}.resources or {prefix}_{language}.json and maps the resource key of an
    /// exception ("RalreRaServerException_ErrorCodes_" + resource id name) to a message template.
    /// Loaded texts are kept per file.
    /// </summary>
    public class ExceptionResources : IExceptionResources
    {
        /// <summary>
        /// Joined with the exception's Resource value to form the lookup key, so a Resource of X is
        /// looked up as "RalreRaServerException_ErrorCodes_X".
        /// </summary>
        private const string ResourceKeyPrefix = "RalreRaServerException_ErrorCodes_";
        /// <summary>
        /// The order matters: .resources is probed before .json, so when both exist for a language
        /// the .resources file is used.
        /// </summary>
        private static readonly string[] Extensions = { ".resources", ".json" };
        private readonly string _resourceDir;
        /// <summary>
        /// Keyed by full file path, compared case-insensitively. The inner tables compare keys
        /// ordinally, so resource keys are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _texts = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();

        public ExceptionResources(string resourceDir)
        {
            // A null directory becomes empty, and Directory.Exists("") is false. GetMessage then
            // falls back, GetSupportedLanguages returns an empty list, and GetResourceFile throws.
            _resourceDir = resourceDir ?? string.Empty;
        }

        /// <summary>
        /// The text of the exception in the language; without a resource file or text for it, the
        /// exception's own message.
        /// </summary>
        public string GetMessage(string language, DalvoviaException dalvoviaException)
        {
            // The prefix here is fixed to "isAuthor". A null or empty language, or a missing
            // directory, gives null, and the exception's own message is returned.
            string resourceFile = FindResourceFile(language, "isAuthor");
            if (resourceFile != null)
            {
                Dictionary<string, string> texts = GetTexts(resourceFile);
                // An empty template counts as absent, so the exception's message is used instead.
                if (texts.TryGetValue(ResourceKeyPrefix + dalvoviaException.Resource, out string template) && !string.IsNullOrEmpty(template))
                {
                    return dalvoviaException.ResolveVariables(template);
                }
            }
            return dalvoviaException.Message;
        }

        public List<string> GetSupportedLanguages(string resourceFilePrefix = "isAuthor")
        {
            List<string> languages = new List<string>();
            // A missing directory yields an empty list here, while GetResourceFile throws for the
            // same case.
            if (!Directory.Exists(_resourceDir))
            {
                return languages;
            }
            foreach (string extension in Extensions)
            {
                foreach (string file in Directory.GetFiles(_resourceDir, resourceFilePrefix + "_*" + extension))
                {
                    // Skips the prefix and the underscore. For example, "isAuthor_en_US.json"
                    // gives "isAuthor_en_US", and Substring(9) gives "en_US".
                    string language = Path.GetFileNameWithoutExtension(file).Substring(resourceFilePrefix.Length + 1);
                    // A language with both a .resources and a .json file is listed once.
                    if (!languages.Contains(language))
                    {
                        languages.Add(language);
                    }
                }
            }
            return languages;
        }

        /// <summary>
        /// The full path of the resource file of the language.
        /// </summary>
        public string GetResourceFile(string language, string resourceFilePrefix = "isAuthor")
        {
            if (!Directory.Exists(_resourceDir))
            {
                throw new ConfigurationResourceDirectoryDoesNotExistException(_resourceDir, "ResourceDir");
            }
            string resourceFile = FindResourceFile(language, resourceFilePrefix);
            if (resourceFile == null)
            {
                throw new ConfigurationResourceFileDoesNotExistException(resourceFilePrefix + "_" + language, _resourceDir);
            }
            return resourceFile;
        }

        private string FindResourceFile(string language, string resourceFilePrefix)
        {
            if (string.IsNullOrEmpty(language) || !Directory.Exists(_resourceDir))
            {
                return null;
            }
            foreach (string extension in Extensions)
            {
                string file = Path.Combine(_resourceDir, resourceFilePrefix + "_" + language + extension);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        private Dictionary<string, string> GetTexts(string resourceFile)
        {
            // The check, the load and the insert all happen under one lock. This makes each file
            // read once even with concurrent callers, and other callers wait while it is read.
            lock (_lock)
            {
                if (!_texts.TryGetValue(resourceFile, out Dictionary<string, string> texts))
                {
                    texts = new Dictionary<string, string>(StringComparer.Ordinal);
                    if (resourceFile.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    {
                        // The JSON must be a flat object of string values, and a JSON null gives
                        // an empty table. If reading or parsing throws, nothing is cached and the
                        // next call tries again.
                        Dictionary<string, string> read = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(resourceFile));
                        if (read != null)
                        {
                            texts = new Dictionary<string, string>(read, StringComparer.Ordinal);
                        }
                    }
                    else
                    {
                        using (ResourceReader reader = new ResourceReader(resourceFile))
                        {
                            foreach (DictionaryEntry entry in reader)
                            {
                                // Non-string resources are skipped.
                                if (entry.Value is string text)
                                {
                                    texts[(string)entry.Key] = text;
                                }
                            }
                        }
                    }
                    _texts.Add(resourceFile, texts);
                }
                return texts;
            }
        }
    }
}
