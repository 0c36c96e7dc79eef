/*
 * Exposes a Stream with both an explicit Close and IDisposable disposal.
 */
using System;
using System.IO;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    public interface IDatabaseStream : IDisposable
    {
        Stream Stream { get; }
        void Close();
    }
}
