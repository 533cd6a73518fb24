namespace Melvoro.EasyMail.Internal
{
	using System.Net.Sockets;

	/// <summary>
	/// A connection the message is written to: the SMTP socket, or a memory or stream transport.
	/// </summary>
	internal interface ISmtpConnection
	{
		long WriteText(string text, bool log);
		long WriteBytes(byte[] buffer, int count);
		void Flush();
		void FlushStream();
		int GetResultCode();
		bool IsConnected();
		void Close();
		void SetTimeoutMs(int timeoutMs);
		int GetTimeoutMs();
		void SetLogHandler(object handler);
		int ReadResponse(out string response, int bufferSize);
		long SendText(string text, bool log);
		long ConnectToHost(string host, int port);
		void Shutdown(SocketShutdown how);
		int Receive(byte[] buffer, int size, SocketFlags socketFlags);
	}

	/// <summary>
	/// Callback for the progress of a send. The third argument is the progress done, or the
	/// server's reply for a failed recipient; a non-zero return rejects that recipient.
	/// </summary>
	internal delegate long ProgressHandler(string text, ProgressEvents progressEvent, object value, long total, long reserved, object userState, long reservedLong);

	internal enum ProgressEvents { Progress, RecipientFailed, MessageId }

	/// <summary>
	/// The step of the SMTP dialog at which the server refused.
	/// </summary>
	internal enum FaultDetails { Greeting, Helo, MailFrom, RcptTo, Data, EndOfData }

	internal enum DsnNotifyMode { None }

	internal enum DsnReturnMode { Default, Headers, Full }

	internal enum RecipientKind { From, To, Cc, Bcc }

	[System.Flags]
	internal enum SourceFlags
	{
		None = 0,
		FromFile = 1,
		Inline = 2,
		NoContentType = 4,
		NoDescription = 8,
		NoDisposition = 16,
		NoTransferEncoding = 32,
		OctetStream = 64,
	}

	[System.Flags]
	internal enum TransferEncoding
	{
		SevenBit = 0,
		QuotedPrintable = 1,
		Base64 = 2,
	}

	internal class ProtocolFaultException : MailException
	{
		public ProtocolFaultException(string message, FaultDetails fault) : base(message)
		{
			Fault = fault;
		}

		public FaultDetails Fault { get; private set; }
	}

	internal class ConnectionFaultException : MailException
	{
		public ConnectionFaultException(string message) : base(message) {}

		public ConnectionFaultException(string message, System.Exception innerException) : base(message, innerException) {}
	}

	internal class FileAccessException : MailException
	{
		public FileAccessException(string message, System.Exception innerException) : base(message, innerException) {}
	}

	internal class ValidationException : MailException
	{
		public ValidationException(string message) : base(message) {}
	}
}
