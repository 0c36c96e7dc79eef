/*
 * Wraps one file path in a FileInfo and exposes its name, directory, size, access time, read-only
 * flag and version data, mostly by reading the FileInfo on each call. The constructor checks once
 * whether the file exists, so Exists does not follow later changes on disk. Version info and the
 * dotted version string are computed on first use and then kept in private fields.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Dalvovia.Utilities.Common {
   /// <summary>
   /// Provides static methods for the creation, copying, deletion, moving, and opening of a single file (logging aware).
   /// </summary>
   public class FileObject {
      /// <summary>
      /// Gets <c>true</c> if the file exists during construction (caching); otherwise, 'false'.
      /// </summary>
      public bool Exists { get; private set; }
      /// <summary>
      /// Stays null when the constructor gets a null or empty path, and the properties that read it
      /// then cannot be used.
      /// </summary>
      public FileInfo FileInfo { get; private set; }

      public string FilePath {
         get {
            return this.FileInfo.FullName;
         }
      }

      public string Name {
         get {
            return this.FileInfo.Name;
         }
      }

      public string Extension {
         get {
            return this.FileInfo.Extension;
         }
      }

      public string DirectoryName {
         get {
            return this.FileInfo.Directory.FullName;
         }
      }

      public DirectoryInfo Directory {
         get {
            return this.FileInfo.Directory;
         }
      }

      public string NameWithoutExtension {
         get {
            return Path.GetFileNameWithoutExtension(this.FileInfo.Name);
         }
      }

      public DateTime LastAccessTime {
         get {
            return this.FileInfo.LastAccessTime;
         }
      }

      public bool ReadOnly {
         get {
            return this.FileInfo.IsReadOnly;
         }
         set {
            // Setting this changes the file's attribute on disk at once.
            this.FileInfo.IsReadOnly = value;
         }
      }

      public FileVersionInfo FileVersionInfo {
         get {
            if (_fileVersionInfo == null) {
               _fileVersionInfo = FileVersionInfo.GetVersionInfo(this.FileInfo.FullName);
            }
            return _fileVersionInfo;
         }
      }
      public string FileVersion {
         get {
            if (_fileVersion == String.Empty) {
               _fileVersion = this.FileVersionInfo.FileMajorPart.ToString()
                  + "." + this.FileVersionInfo.FileMinorPart.ToString()
                  + "." + this.FileVersionInfo.FileBuildPart.ToString()
                  + "." + this.FileVersionInfo.FilePrivatePart.ToString();
            }
            return _fileVersion;
         }
      }

      public long FileSize {
         get {
            return this.FileInfo.Length;
         }
      }

      #region private members
      private string _originalFilePath;
      private FileVersionInfo _fileVersionInfo;
      string _fileVersion = String.Empty;
      #endregion

      /// <summary>
      /// Initializes a new instance of the <see cref="FileObject"/> class.
      /// </summary>
      /// <param name="filePath">The file path.</param>
      public FileObject(string filePath) {
         _originalFilePath = filePath;
         // File.Exists returns false for a null or empty path, so this can run before the check
         // below without throwing.
         this.Exists = File.Exists(_originalFilePath);
         if (!String.IsNullOrEmpty(_originalFilePath)) {
            this.FileInfo = new FileInfo(_originalFilePath);
         }
      }
   }
}
