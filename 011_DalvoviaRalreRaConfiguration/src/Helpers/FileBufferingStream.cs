/*
 * Forwards every Stream member to the current buffer, starting with a MemoryStream. When a write
 * or SetLength would go past the threshold, MoveToFile copies the content into a new temporary
 * file and swaps it in for good. Reads, seeks and position behave the same afterwards. Disposing
 * disposes the buffer, and the file, opened with DeleteOnClose, is removed then.
 */
using System;
using System.IO;

namespace Dalvovia.RalreRa.Configuration.Helpers
{
    /// <summary>
    /// Read/write stream that keeps its content in memory and moves it to a temporary file once it
    /// grows beyond the memory threshold. The temporary file is deleted when the stream is closed.
    /// </summary>
    public class FileBufferingStream : Stream
    {
        /// <summary>
        /// 1,048,576 bytes.
        /// </summary>
        private const int MemoryThreshold = 1024 * 1024;
        /// <summary>
        /// Called only at the first move to file, so no folder is asked for while the content stays
        /// in memory.
        /// </summary>
        private readonly Func<string> _tempFolderProvider;
        private Stream _buffer;
        private bool _inMemory;

        public FileBufferingStream(Func<string> tempFolderProvider)
        {
            _tempFolderProvider = tempFolderProvider;
            _buffer = new MemoryStream();
            _inMemory = true;
        }

        public override bool CanRead
        {
            get { return _buffer.CanRead; }
        }

        public override bool CanSeek
        {
            get { return _buffer.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return _buffer.CanWrite; }
        }

        public override long Length
        {
            get { return _buffer.Length; }
        }

        public override long Position
        {
            get { return _buffer.Position; }
            set { _buffer.Position = value; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _buffer.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Tests where the write will end, not the current length. At position 1,048,000, a
            // write of 1,000 bytes ends at 1,049,000, which is over 1,048,576, so the move happens
            // before writing. A write ending exactly at the threshold stays in memory.
            if (_inMemory && _buffer.Position + count > MemoryThreshold)
            {
                MoveToFile();
            }
            _buffer.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            _buffer.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _buffer.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            // Growing the length past the threshold also moves the content to the file first.
            if (_inMemory && value > MemoryThreshold)
            {
                MoveToFile();
            }
            _buffer.SetLength(value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _buffer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void MoveToFile()
        {
            string fileName = Path.Combine(_tempFolderProvider(), Guid.NewGuid().ToString("N") + ".tmp");
            // CreateNew on a random name fails rather than reuse an existing file. FileShare.None
            // keeps other handles out.
            FileStream fileStream = new FileStream(fileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            // The caller's position is kept, so reading or writing continues at the same offset in
            // the file.
            long position = _buffer.Position;
            _buffer.Position = 0;
            _buffer.CopyTo(fileStream);
            fileStream.Position = position;
            _buffer.Dispose();
            _buffer = fileStream;
            _inMemory = false;
        }
    }
}
