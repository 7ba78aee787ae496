/*
 * A decorator stream that forwards every member to the stream it wraps, first passing Log a text
 * that names the call and its arguments. It adds no buffering or transformation, so data and
 * positions are exactly those of the wrapped stream. HttpRequest and HttpResponse place it
 * directly around each body stream from HttpWebRequest and HttpWebResponse.
 */
using System;
using System.IO;

namespace NBNetworkLib
{
	class LogStream : Stream
	{
        /// <summary>
        /// The wrapped stream. This wrapper owns it and closes it in Close.
        /// </summary>
        Stream _s;

        private void Log(string message)
        {
        }

        public LogStream(Stream s)
        {
            _s = s;
            Log("LogStream()");
        }

        #region properties

		public override bool CanRead 
        { 
            get { Log("get_CanRead"); return _s.CanRead; } 
        }

        public override bool CanSeek
        {
            get { Log("get_CanSeek"); return _s.CanSeek; }
        }

        public override bool CanWrite
        {
            get { Log("get_CanWrite"); return _s.CanWrite; }
        }

		public override long Length 
        { 
            get { Log("get_Length"); return _s.Length; }
        }

		public override long Position
		{
			get { Log("get_Position"); return _s.Position;}
			// Logged as, for example, "set_Position(42)" before the wrapped stream moves.
			set { Log(string.Format("set_Position({0})", value)); _s.Position = value ; }
		}

        public override bool CanTimeout
        {
            get { Log("get_CanTimeout"); return _s.CanTimeout; }
        }

        public override int ReadTimeout
        {
            get { Log("get_ReadTimeout"); return _s.ReadTimeout; }
            set { Log(string.Format("put_ReadTimeout({0}", value)); _s.ReadTimeout = value; }
        }

        public override int WriteTimeout
        {
            get { Log("get_WriteTimeout"); return _s.WriteTimeout; }
            set { Log(string.Format("put_WriteTimeout({0}", value)); _s.WriteTimeout = value; }
        }

        #endregion properties


		public override void Flush()
		{
            Log("Flush()");
            _s.Flush();
		}


		/// <summary>
		/// Returns the wrapped stream's count unchanged, including 0 at the end of the stream.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{

            Log(String.Format("Read(offset={0}, count={1})", offset, count));
            return _s.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
            Log(String.Format("Seek(offset={0}, origin={1})", offset, origin));
            return _s.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			Log(String.Format("SetLength({0})", value));
			_s.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
            Log(String.Format("Write(offset={0}, count={1})", offset, count));
			_s.Write(buffer, offset, count);
		}

        /// <summary>
        /// The async calls are forwarded as well, so the wrapped stream's own asynchronous I/O is
        /// used rather than Stream's default, which runs Read or Write on another thread.
        /// </summary>
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            Log(String.Format("BeginRead(offset={0}, count={1})", offset, count));
            return _s.BeginRead(buffer, offset, count, callback, state);
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            Log(String.Format("BeginWrite(offset={0}, count={1})", offset, count));
            return _s.BeginWrite(buffer, offset, count, callback, state);
        }

        /// <summary>
        /// Stream.Dispose calls Close, so disposing or closing this wrapper also closes the wrapped
        /// stream.
        /// </summary>
        public override void Close()
        {
            Log("Close()");
            _s.Close();
        }

        /// <summary>
        /// Must receive the IAsyncResult returned by BeginRead here, because that result belongs to
        /// the wrapped stream.
        /// </summary>
        public override int EndRead(IAsyncResult asyncResult)
        {
            Log("EndRead()");
            return _s.EndRead(asyncResult);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            Log("EndWrite()");
            _s.EndWrite(asyncResult);
        }

        /// <summary>
        /// Overridden so that single-byte calls log once and go straight to the wrapped stream
        /// instead of through Read.
        /// </summary>
        public override int ReadByte()
        {
            Log("ReadByte()");
            return _s.ReadByte();
        }

        public override void WriteByte(byte value)
        {
            Log(string.Format("WriteByte({0})", value));
            _s.WriteByte(value);
        }
	}
}
