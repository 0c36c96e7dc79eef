/*
 * Hands out a stream that callers can read and seek but never change. Reads and seeks go straight
 * to the wrapped stream, so its position moves with them, while SetLength and Write always throw
 * NotSupportedException.
 */
using System;
using System.IO;

namespace Dalvovia.RalreRa.Plugins.Host
{
    /// <summary>
    /// Wraps a stream so it can be read and positioned but not written; disposing it disposes the
    /// wrapped stream.
    /// </summary>
    public class ReadOnlyStream : Stream
    {
        private readonly Stream _stream;

        public ReadOnlyStream(Stream stream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        public override bool CanRead => _stream.CanRead;

        public override bool CanSeek => _stream.CanSeek;

        /// <summary>
        /// Fixed at false whatever the wrapped stream allows, so callers that check CanWrite first
        /// never reach Write.
        /// </summary>
        public override bool CanWrite => false;

        public override long Length => _stream.Length;

        public override long Position
        {
            get => _stream.Position;
            set => _stream.Position = value;
        }

        /// <summary>
        /// Left empty because nothing is ever written through this wrapper; the wrapped stream is
        /// not flushed.
        /// </summary>
        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("The stream is read-only.");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("The stream is read-only.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposed only on an explicit Dispose, not from a finalizer, as the standard
                // dispose pattern requires.
                _stream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
