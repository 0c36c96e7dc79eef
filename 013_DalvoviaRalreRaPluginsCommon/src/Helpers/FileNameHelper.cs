/*
 * Builds file names for repository objects and publication outputs in the form
 * "prefix=...=field=field=field=field.ext". It also strips invalid characters from directory paths
 * before creating them. Each field has '=' removed by Encode, so that character only ever appears
 * as a separator. The joined name then passes through EscapeFileName. PrependPrefixParts fits the
 * title parts in front of the name within a length budget: 260 characters for the full path when
 * the path is rooted, and 120 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Dalvovia.RalreRa.Plugins.Common.Helpers
{
    public class FileNameHelper
    {
        /// <summary>
        /// The full-path budget applies when the target path is rooted. The file-name budget
        /// applies to relative or empty paths.
        /// </summary>
        private const int MaximumFilePathSize = 260;
        private const int MaximumFileNameSize = 120;

        /// <summary>
        /// These are the platform's invalid path characters plus quote and wildcard characters,
        /// without duplicates. They are used only by EscapePath, so drive colons and directory
        /// separators are kept.
        /// </summary>
        private static readonly char[] _invalidChars =
            Path.GetInvalidPathChars().Concat(new[] { '"', '*', '<', '>', '?' }).Distinct().ToArray();

        #region Public methods

        /// <summary>
        /// Example: path "", parts ["My Title"], logicalId "GUID-1", version "2", language "en",
        /// resolution "", extension ".xml" gives "GUID-1=2=en=.xml". The budget is
        /// 120-(12+4+1)-1=102, and the title fits, so the result is "My Title=GUID-1=2=en=.xml".
        /// Resolution may be empty but not null, and a null path throws ArgumentException rather
        /// than ArgumentNullException.
        /// </summary>
        public static string GetObjectFileName(string path, List<string> prefixParts, string logicalId, string version, string language, string resolution, string extension)
        {
            if (path == null)
                throw new ArgumentException("path");

            if (string.IsNullOrEmpty(logicalId))
                throw new ArgumentException("logicalId");

            if (string.IsNullOrEmpty(version))
                throw new ArgumentException("version");

            if (string.IsNullOrEmpty(language))
                throw new ArgumentException("language");

            if (resolution == null)
                throw new ArgumentException("resolution");

            if (string.IsNullOrEmpty(extension))
                throw new ArgumentException("extension");

            var fileName = string.Format("{0}={1}={2}={3}.{4}",
                Encode(logicalId),
                Encode(version),
                Encode(language),
                Encode(resolution),
                extension.Trim(new[] { ' ', '.' }));
            // The joined name is escaped before prefixing. Prefix parts are escaped one by one
            // inside PrependPrefixParts.
            fileName = PrependPrefixParts(path, EscapeFileName(fileName), prefixParts);

            return path.Length > 0 ? Path.Combine(path, fileName) : fileName;
        }

        /// <summary>
        /// Wraps the single title as the only prefix part. An empty title is allowed and still
        /// produces a leading "=".
        /// </summary>
        public static string GetObjectFileName(string path, string title, string logicalId, string version, string language, string resolution, string extension)
        {
            if (title == null)
                throw new ArgumentException("title");

            return GetObjectFileName(path, new List<string>(new[] { title }), logicalId, version, language, resolution, extension);
        }

        /// <summary>
        /// The path is escaped first, so a path such as "C:\out\a?b" creates "C:\out\ab". The
        /// returned full name reflects the escaped path, and an existing directory is not an error.
        /// </summary>
        public static string CreateDirectory(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
                throw new ArgumentNullException("folderPath");

            var directoryInfo = Directory.CreateDirectory(EscapePath(folderPath));
            return directoryInfo.FullName;
        }

        public static string EscapePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            var sb = new StringBuilder(path.Length);
            foreach (var fileNameChar in path)
            {
                // Characters with a code above 124 are kept without checking. Only lower codes are
                // tested against the invalid set.
                if (fileNameChar > 124)
                {
                    sb.Append(fileNameChar);
                    continue;
                }

                if (!_invalidChars.Contains(fileNameChar))
                    sb.Append(fileNameChar);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Directory separators that the platform forbids in names are removed too, so "a/b"
        /// becomes "ab".
        /// </summary>
        public static string EscapeFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;

            char[] invalidChars = Path.GetInvalidFileNameChars();
            var sb = new StringBuilder(fileName.Length);
            foreach (var fileNameChar in fileName)
            {
                if (fileNameChar > 124)
                {
                    sb.Append(fileNameChar);
                    continue;
                }

                if (!invalidChars.Contains(fileNameChar))
                    sb.Append(fileNameChar);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Same scheme as GetObjectFileName, with outputFormat and a language combination in place
        /// of language and resolution. The title is required to be non-empty here.
        /// </summary>
        public static string GetPublicationOutputFileName(string path, string title, string logicalId, string version, string outputFormat, string languageCombination, string extension)
        {
            if (path == null)
                throw new ArgumentException("path");

            if (string.IsNullOrEmpty(title))
                throw new ArgumentException("title");

            if (string.IsNullOrEmpty(logicalId))
                throw new ArgumentException("logicalId");

            if (string.IsNullOrEmpty(version))
                throw new ArgumentException("version");

            if (string.IsNullOrEmpty(outputFormat))
                throw new ArgumentException("outputFormat");

            if (string.IsNullOrEmpty(languageCombination))
                throw new ArgumentException("languageCombination");

            if (string.IsNullOrEmpty(extension))
                throw new ArgumentException("extension");

            // Truncation happens before Encode. Removing '=' afterwards can therefore leave fewer
            // than 12 characters, e.g. "en-US@fr-FR@de-DE" becomes "en-US@fr-FR@".
            if (languageCombination.Length > 12)
            {
                // Cut off string after 12 characters
                languageCombination = languageCombination.Substring(0, 12);
            }

            var fileName = string.Format(
                "{0}={1}={2}={3}.{4}",
                Encode(logicalId),
                Encode(version),
                Encode(outputFormat),
                Encode(languageCombination),
                extension.Trim(new[] { ' ', '.' }));
            fileName = PrependPrefixParts(path, EscapeFileName(fileName), new List<string>(new[] { title }));

            return path.Length > 0 ? Path.Combine(path, fileName) : fileName;
        }

        /// <summary>
        /// The character is removed rather than escaped, so "a=b" and "ab" give the same part. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public static string Encode(string stringToEncode)
        {
            // In metadata file names the '=' character is a field separator.
            return stringToEncode.Replace("=", string.Empty);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Tries to place each part of the prefix into the path name but keeps in mind the maximum path/file name length and backs up if needed.
        /// Parts of the name are separated by '='.
        /// </summary>
        /// <param name="path">Rooted directory path, a relative dependency on the file name, or empty; must not be null</param>
        /// <param name="fileName">Just the file name, may not contain the path</param>
        /// <param name="prefixParts">If null or empty, file name will be returned unmodified</param>
        private static string PrependPrefixParts(string path, string fileName, IList<string> prefixParts)
        {
            if (prefixParts == null || prefixParts.Count == 0 || fileName == null)
                return fileName;

            var fileBase = Path.GetFileNameWithoutExtension(fileName).Length; // name without extension
            // At least four characters are reserved even for a shorter extension, e.g. ".js" still
            // reserves 4.
            var extension = Math.Max(Path.GetExtension(fileName).Length, ".met".Length); // expected extension which may not be included in the file name
            int prefixLength;

            if (Path.IsPathRooted(path))
            {
                // path + `\` + fileBase + `.` + extension
                prefixLength = MaximumFilePathSize - (path.Length + fileBase + extension + 2);
            }
            else if (path.Length > 0)
            {
                // path + `=` + fileBase + `.` + extension
                prefixLength = MaximumFileNameSize - (path.Length + fileBase + extension + 2);
            }
            else
            {
                // fileBase + `.` + extension
                prefixLength = MaximumFileNameSize - (fileBase + extension + 1);
            }

            // One '=' is reserved for each part, whether or not that part receives any text.
            prefixLength -= prefixParts.Count; // be sure we have room for delimiters, which fill up the space

            // With no room left, the name is returned with no prefix and no delimiters at all.
            if (prefixLength <= 0)
                return fileName;

            var fittedPrefixParts = new List<string>();
            foreach (var prefixPart in prefixParts)
            {
                // Each part is stripped of '=' and escaped before its length is measured, so the
                // measured length matches the text that is appended.
                var fittedPrefixPart = EscapeFileName(Encode(prefixPart));

                if (prefixLength <= 0)
                    break;

                // The part that overflows is cut to the remaining length and the loop stops. Later
                // parts get no text.
                if (prefixLength < fittedPrefixPart.Length)
                {
                    fittedPrefixParts.Add(fittedPrefixPart.Substring(0, prefixLength));
                    break;
                }

                fittedPrefixParts.Add(fittedPrefixPart);
                prefixLength -= fittedPrefixPart.Length;
            }

            var prefix = string.Empty;
            // The loop runs over all parts, not only the fitted ones, so every part still emits
            // its '='. Example: parts ["Long","B"] with room for 2 characters give "Lo==" before
            // the name.
            for (int i = 0; i < prefixParts.Count; i++)
            {
                if (fittedPrefixParts.Count > i)
                    prefix += fittedPrefixParts[i];
                prefix += "=";
            }

            return prefix + fileName;
        }

        #endregion
    }
}
