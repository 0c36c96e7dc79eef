namespace Dalvovia.Utilities.Common.Services
{
    /// <summary>Service responsible for operating file system.</summary>
    public interface IFileSystemService
    {
        /// <summary>Creates directory by provided path in case it does not exists and ensures there are no unnecessary artifacts inside.</summary>
        void CleanUpDirectory(string path);
    }
}
