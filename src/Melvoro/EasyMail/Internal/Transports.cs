/*
 * Provides two ISmtpConnection implementations that capture message output instead of sending it
 * over a socket. MemoryTransport appends everything written to a StringBuilder, which
 * GetContentString or GetContentBytes return afterwards. StreamTransport writes to a file opened
 * by OpenFile or to a stream passed to AttachStream: text goes through a buffering StreamWriter,
 * and bytes go directly to the stream. In both classes the reading, connecting and socket members
 * return 0, false, null or an empty string, and several explicit interface members forward to the
 * public ones. A StreamTransport needs OpenFile or AttachStream before writing, Flush before
 * direct byte writes to keep text in order, and Close at the end.
 */
using System.Text;
using System.IO;
using System.Net.Sockets;

using Melvoro.EasyMail.Internal.SMTP;

namespace Melvoro.EasyMail.Internal
{
    internal class MemoryTransport : ISmtpConnection
	{
		/// <summary>
		/// Holds everything written so far; the initial capacity of 500 grows as needed.
		/// </summary>
		private StringBuilder _string;

		public MemoryTransport()
		{
			_string = new StringBuilder(500);
		}

		#region ISmtpConnection Members

		/// <summary>
		/// There is never incoming data, so ReadResponse, which forwards here, always gets null and
		/// 0.
		/// </summary>
		public int GetLine(out string stringIn_, int count_)
		{
			stringIn_ = null;
			return 0;
		}

		public long WriteText(string textIn_, bool log_)
		{
			// log_ is ignored and the text is appended verbatim.
			_string.Append(textIn_);
			return 0;
		}

		/// <summary>
		/// encoding_ is ignored: the text is stored as characters and only turned into bytes by
		/// GetContentBytes.
		/// </summary>
		public long WriteTextEncoded(string textIn_, bool log_, Encoding encoding_)
		{
			_string.Append(textIn_);
			return 0;
		}

		public long WriteBytes(byte[] bytesIn_, int count_)
		{
			_string.Append(bytesIn_);
			return 0;
		}

		public virtual void Flush()
		{
		}
		/// <summary>
		/// The explicit interface member forwards to the virtual Flush, so an override is also
		/// reached through ISmtpConnection.
		/// </summary>
		void ISmtpConnection.Flush()
		{
			Flush();
		}

		public string GetContentString()
		{
			return this._string.ToString();
		}

		public byte[] GetContentBytes()
		{
			// ASCII encoding replaces any character outside 7-bit ASCII with '?'.
			Encoding ascii = Encoding.ASCII;
			return ascii.GetBytes(_string.ToString());
		}

		#endregion

        // These next effectively do nothing.

        public void Close() 
        {
        }

        public long Write( string textIn_, int count_)
        {
            return 0;
        }

        public virtual int GetResultCode()
        {
            return 0;
        }
        int ISmtpConnection.GetResultCode()
        {
            return GetResultCode();
        }

        public void Connect(object o)
        {
           return;
        }

        public void Connect(int i)
        {
			return;
        }

        public void ClientShutdown(SocketShutdown ss_)
        {
	        return;
        }

        public int Read(byte[] bytesIn_, int count_, SocketFlags flags_)
        {
	        return 0;
        }

        /// <summary>
        /// Always false, since there is no connection to report.
        /// </summary>
        public virtual bool IsConnected()
        {
            return false;
        }
        bool ISmtpConnection.IsConnected()
        {
            return IsConnected();
        }

        #region ISmtpConnection socket members
        // The transport has no socket, so these forward to the members above or do nothing.

        void ISmtpConnection.FlushStream()
        {
            Flush();
        }

        void ISmtpConnection.SetTimeoutMs(int timeoutMs_)
        {
            return;
        }

        int ISmtpConnection.GetTimeoutMs()
        {
            return 0;
        }

        void ISmtpConnection.SetLogHandler(object handler_)
        {
            return;
        }

        int ISmtpConnection.ReadResponse(out string stringIn_, int count_)
        {
            return GetLine(out stringIn_, count_);
        }

        long ISmtpConnection.SendText(string textIn_, bool log_)
        {
            return WriteText(textIn_, log_);
        }

        long ISmtpConnection.ConnectToHost(string host_, int port_)
        {
            return 0;
        }

        void ISmtpConnection.Shutdown(SocketShutdown ss_)
        {
            ClientShutdown(ss_);
        }

        int ISmtpConnection.Receive(byte[] bytesIn_, int count_, SocketFlags flags_)
        {
            return Read(bytesIn_, count_, flags_);
        }

        #endregion
    }


	#region StreamTransport

	internal class StreamTransport : ISmtpConnection
	{
		/// <summary>
		/// _fs is the underlying stream, and _writer wraps that same stream.
		/// </summary>
		private Stream _fs;
		/// <summary>
		/// Buffers text, so bytes written straight to _fs can land before unflushed text unless
		/// Flush is called first.
		/// </summary>
		private StreamWriter _writer;

		/// <summary>
		/// Both fields are still null here, so this Close call does nothing. Writes need OpenFile
		/// or AttachStream first.
		/// </summary>
		public StreamTransport()
		{
			this.Close();
		}

		/// <summary>
		/// Only closes the current streams; nothing is opened again.
		/// </summary>
		public void Reopen()
		{
			this.Close();
		}

		/// <summary>
		/// The number of bytes actually read is discarded, and 0 is returned.
		/// </summary>
		public int ReadBytes(byte[] bytesIn_, int count_)
		{
			_fs.Read(bytesIn_, 0, count_);
			return 0;
		}

		public int ReadLine(out string stringIn_, int count_)
		{
			stringIn_ = "";
			return 0;
		}

		public virtual void Flush()
		{
			if (_writer != null)
			{
				_writer.Flush();
			}
		}

		void ISmtpConnection.Flush()
		{
			Flush();
		}

		public long WriteBytes(byte[] bytesIn_, int count_)
		{
			_fs.Write(bytesIn_, 0, count_);
			return 0;
		}

		public long WriteText(string textIn_, bool log_)
		{
			_writer.Write(textIn_);
			return 0;
		}

		/// <summary>
		/// Writes straight to _fs, bypassing the text still buffered in _writer.
		/// </summary>
		public long WriteTextEncoded(string textIn_, bool log_, Encoding Encoding_)
		{
			byte[] bytes = Encoding_.GetBytes(textIn_);
			_fs.Write(bytes, 0, bytes.Length);
			return 0;
		}

		/// <summary>
		/// Drops both references without closing or flushing; Close is what flushes and closes
		/// them.
		/// </summary>
		public void Dispose()
		{
			_writer = null;
			_fs = null;
		}

		/// <summary>
		/// FileMode.Create truncates an existing file. NewLine affects only WriteLine calls;
		/// WriteText writes its text as given.
		/// </summary>
		public int OpenFile(string textIn_)
		{
			_fs = new FileStream(textIn_, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
			_writer = new StreamWriter(_fs);
			_writer.NewLine = "\r\n";

			return 0;
		}

        /// <summary>
        /// A null stream clears _fs but leaves any earlier _writer in place.
        /// </summary>
        public int AttachStream(Stream fs_)
        {
            _fs = fs_;

            if (_fs != null)
            {
                _writer = new StreamWriter(_fs);
                _writer.NewLine = "\r\n";
            }

            return 0;
        }

		/// <summary>
		/// Closing _writer first flushes its buffered text into _fs before the streams are closed.
		/// </summary>
		public virtual void Close()
		{
			if (_writer != null)
			{
				_writer.Close();
			}
			if (_fs != null)
			{
				_fs.Close();
			}
		}

		void ISmtpConnection.Close()
		{
			Close();
		}
		
		public long Write(string textIn_, int count_)
		{
			return 0;
		}

		public virtual int GetResultCode()
		{
			return 0;
		}
		int ISmtpConnection.GetResultCode()
		{
			return GetResultCode();
		}
		
		public void Connect(object o)
		{
			return;
		}

		public void Connect(int i)
		{
			return;
		}

		public void ClientShutdown(SocketShutdown ss_)
		{
			return;
		}

		public int Read(byte[] bytesIn_, int count_, SocketFlags flags_)
		{
			return 0;
		}

		public virtual bool IsConnected()
		{
			return false;
		}
		bool ISmtpConnection.IsConnected()
		{
			return IsConnected();
		}

	#region ISmtpConnection socket members
	// The transport has no socket, so these forward to the members above or do nothing.

	void ISmtpConnection.FlushStream()
	{
	    Flush();
	}

	void ISmtpConnection.SetTimeoutMs(int timeoutMs_)
	{
	    return;
	}

	int ISmtpConnection.GetTimeoutMs()
	{
	    return 0;
	}

	void ISmtpConnection.SetLogHandler(object handler_)
	{
	    return;
	}

	/// <summary>
	/// Always yields an empty string and 0.
	/// </summary>
	int ISmtpConnection.ReadResponse(out string stringIn_, int count_)
	{
	    return ReadLine(out stringIn_, count_);
	}

	long ISmtpConnection.SendText(string textIn_, bool log_)
	{
	    return WriteText(textIn_, log_);
	}

	long ISmtpConnection.ConnectToHost(string host_, int port_)
	{
	    return 0;
	}

	void ISmtpConnection.Shutdown(SocketShutdown ss_)
	{
	    ClientShutdown(ss_);
	}

	int ISmtpConnection.Receive(byte[] bytesIn_, int count_, SocketFlags flags_)
	{
	    return Read(bytesIn_, count_, flags_);
	}

	#endregion
	}
	#endregion StreamTransport
}
