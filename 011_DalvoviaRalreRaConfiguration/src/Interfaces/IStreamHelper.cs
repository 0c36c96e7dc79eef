using System.IO;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// Helps with streams read from the database.
    /// </summary>
    public interface IStreamHelper
    {

        /// <summary>
        /// Oracle connector 12.1 and lower are requiring a seekable stream.
        /// Ultimately we should convert this class to a stream extension and
        /// append with "and you're not being opened by Oracle .NET connector".
        /// </summary>
        /// <returns></returns>
        Stream CreateBufferingStream();
    }
}
