using System;
using System.IO;

using Microsoft.Extensions.Logging;

using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Common.Services
{
    /// <summary>Service responsible for operating file system.</summary>
    public class FileSystemService : IFileSystemService
    {
        private readonly ILogger<FileSystemService> _logger;

        public FileSystemService(ILogger<FileSystemService> logger)
        {
            _logger = logger;
        }

        /// <summary>Creates directory by provided path in case it does not exists and ensures there are no unnecessary artifacts inside.</summary>
        public void CleanUpDirectory(string path)
        {
            using (_logger.BeginScope("CleanUpDirectory"))
            {
                // GetDirectories throws on a missing folder, so cleanup only runs when it exists.
                if (Directory.Exists(path))
                {
                    var directoryInfo = new DirectoryInfo(path);
                    CleanUpDirectoryRecursive(directoryInfo);
                }

                _logger.Info("Creating directory '{Path}'", path);
                // This runs even when some items could not be removed, and does nothing if the
                // folder exists. Its errors are not caught.
                Directory.CreateDirectory(path);
            }
        }

            /// <summary>
        /// Cleans out all of a directories content, including readonly and hidden files
        /// </summary>
        /// <param name="directoryInfo">The directory to clean up</param>
        /// <exception cref="System.Exception">The directory referred by name could not be found</exception>
        public void CleanUpDirectoryRecursive(DirectoryInfo directoryInfo)
        {
            foreach (DirectoryInfo subFolderInfo in directoryInfo.GetDirectories())
            {
                _logger.Debug("Cleaning directory '{SubFolderFullName}'.", subFolderInfo.FullName);
                // Clearing the subfolder first strips read-only attributes from the files inside,
                // which could otherwise make the recursive Delete below fail.
                CleanUpDirectoryRecursive(subFolderInfo);
                try
                {
                    _logger.Debug("Removing directory '{SubFolderFullName}'.", subFolderInfo.FullName);
                    subFolderInfo.Delete(true);
                }
                catch (Exception ex)
                {
                    // A failure leaves that folder in place and moves on to the rest, so cleanup
                    // never stops part way.
                    _logger.Warn("Removing directory '{SubFolderFullName}' failed.", subFolderInfo.FullName);
                    _logger.WarnException(ex);
                    //swallow to continue best effort
                }
            }

            foreach (var fileInfo in directoryInfo.GetFiles())
            {
                try
                {
                    _logger.Debug("Deleting file '{FileFullName}'", fileInfo.FullName);
                    // A read-only file can make File.Delete throw, so its attributes are cleared
                    // first. Hidden and system flags are dropped too.
                    if (fileInfo.IsReadOnly) fileInfo.Attributes = fileInfo.Attributes & ~System.IO.FileAttributes.ReadOnly;
                    fileInfo.Attributes = fileInfo.Attributes & ~System.IO.FileAttributes.Hidden;
                    fileInfo.Attributes = fileInfo.Attributes & ~System.IO.FileAttributes.System;
                    File.Delete(fileInfo.FullName);
                }
                catch (Exception ex)
                {
                    _logger.Warn("Deleting file '{FileFullName}' failed.", fileInfo.FullName);
                    _logger.WarnException(ex);
                    //swallow to continue best effort
                }
            }
        }
    }
}
