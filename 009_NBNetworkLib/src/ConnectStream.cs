using System;
using System.IO;

namespace NBNetworkLib
{
    /// <summary>
    /// Stream of an outgoing request or its response. Forwards every call to the wrapped stream;
    /// a System.Net.WebException or IOException from a read or write becomes WebExceptionImpl, so
    /// callers see only the library exception type.
    /// </summary>
    class ConnectStream : Stream
    {
        Stream _s;

        public ConnectStream(Stream s)
        {
            if (s == null) throw new ArgumentNullException("s");
            _s = s;
        }

        public override bool CanRead
        {
            get { return _s.CanRead; }
        }

        public override bool CanSeek
        {
            get { return _s.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return _s.CanWrite; }
        }

        public override long Length
        {
            get { return _s.Length; }
        }

        public override long Position
        {
            get { return _s.Position; }
            set { _s.Position = value; }
        }

        public override void Flush()
        {
            _s.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                return _s.Read(buffer, offset, count);
            }
            catch (System.Net.WebException ex)
            {
                throw new WebExceptionImpl(ex);
            }
            catch (IOException ex)
            {
                throw new WebExceptionImpl(ex);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            try
            {
                _s.Write(buffer, offset, count);
            }
            catch (System.Net.WebException ex)
            {
                throw new WebExceptionImpl(ex);
            }
            catch (IOException ex)
            {
                throw new WebExceptionImpl(ex);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _s.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _s.SetLength(value);
        }

        /// <summary>
        /// Closing this wrapper closes the wrapped stream.
        /// </summary>
        public override void Close()
        {
            _s.Close();
        }
    }
}
