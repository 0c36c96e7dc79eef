/*
 * Stream wrapper that ties an inner stream to the DbConnection it came from. Every read, write,
 * seek and property is forwarded to the inner stream. Closing or disposing the wrapper also
 * disposes the connection.
 */
using System.Data.Common;
using System.IO;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class DatabaseStream : Stream, IDatabaseStream
    {
        private readonly DbConnection _dbConnection;

        public DatabaseStream(DbConnection connection, Stream stream)
        {
            this._dbConnection = connection;
            this.Stream = stream;
        }

        public Stream Stream { get; }

        public override bool CanRead
        {
            get { return this.Stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return this.Stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return this.Stream.CanWrite; }
        }

        public override long Length
        {
            get { return this.Stream.Length; }
        }

        public override long Position
        {
            get { return this.Stream.Position; }
            set { this.Stream.Position = value; }
        }

        /// <summary>
        /// Close calls Dispose(true) directly, so closing releases the connection as well as the
        /// inner stream.
        /// </summary>
        public override void Close()
        {
            this.Dispose(true);
        }

        public override void Flush()
        {
            this.Stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return this.Stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return this.Stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            this.Stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.Stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// The connection is disposed before the inner stream and only when disposing is true; the
        /// null-conditional calls allow either one to be null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._dbConnection?.Dispose();
            }
            this.Stream?.Dispose();

            base.Dispose(disposing);
        }
    }
}
