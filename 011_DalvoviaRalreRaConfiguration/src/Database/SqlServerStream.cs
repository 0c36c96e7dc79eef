/*
 * Exposes one binary column of the current SQL Server reader row as a Stream that callers read in
 * chunks. Each Read asks the reader for bytes starting at the running position and moves the
 * position by the count actually returned. Seeking, setting Position or Length and writing all
 * throw NotSupportedException.
 */
using System;
using System.IO;
using Microsoft.Data.SqlClient;

namespace Dalvovia.RalreRa.Configuration.Database
{
    /// <summary>
    /// Read-only, forward-only stream over one binary column of a data reader opened with
    /// sequential access. Closing the stream closes the reader.
    /// </summary>
    public class SqlServerStream : Stream
    {
        private readonly SqlDataReader _dataReader;
        private readonly int _columnIndex;
        /// <summary>
        /// Only reported through Length and never used to limit reads, so it relies on the caller
        /// passing the real column size.
        /// </summary>
        private readonly long _length;
        private long _position;

        public SqlServerStream(SqlDataReader dataReader, int columnIndex, long length)
        {
            _dataReader = dataReader;
            _columnIndex = columnIndex;
            _length = length;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { return _length; }
        }

        public override long Position
        {
            get { return _position; }
            set { throw new System.NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // GetBytes returns how many bytes it copied, which is fewer than count near the end
            // and 0 once the column is used up, which tells the caller the stream has ended. For
            // example, a 10-byte column read 4 at a time gives 4, 4, 2 and then 0.
            long read = _dataReader.GetBytes(_columnIndex, _position, buffer, offset, count);
            _position += read;
            // The cast cannot overflow because GetBytes never returns more than count, which is
            // itself an int.
            return (int)read;
        }

        /// <summary>
        /// Empty because the stream never writes, so there is nothing to flush.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new System.NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new System.NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dataReader.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
