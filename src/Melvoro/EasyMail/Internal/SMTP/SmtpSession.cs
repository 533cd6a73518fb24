/*
 * Drives one SMTP conversation over a TCP socket and logs it. SmtpSession connects and greets the
 * server, records whether EHLO advertised DSN or pipelining, then sends either a prepared file or
 * a MimeWriter message through MAIL FROM, RCPT TO and DATA, reporting progress through the
 * caller's callback. Every command and reply passes through an ISmtpConnection, here an SmtpSocket
 * that wraps a System.Net socket with one shared StreamReader and hands each logged line back to
 * SmtpSession.WriteLog. Disconnect and ResetConnection replace the socket with a fresh unconnected
 * one, so ConnectAndGreet must run again before the next send. Collection supplies the
 * self-enumerating lists that MimeWriter exposes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
namespace Melvoro.EasyMail.Internal.SMTP
{
	// Container for the properties used in a single SMTP send.
	internal class SmtpSendOptions
	{
		/// <summary>
		/// Sent as the DSN ENVID parameter of MAIL FROM, and only when the server advertised DSN
		/// and the value is not empty.
		/// </summary>
		public string EnvelopeId = "";			// Envelope Id same as ENVID when mail is sent through SMTP.
		internal DsnNotifyMode DsnNotify = DsnNotifyMode.None;			// DSN notify setting for the send.
		public DsnReturnMode DsnReturn = DsnReturnMode.Default;				// DSN return setting for the send.
		public bool UsePipelining = false;			// If true then pipelining will be used.
		/// <summary>
		/// Called with progress totals and recipient failures; a nonzero return for a failed
		/// recipient makes the send throw.
		/// </summary>
		internal ProgressHandler Progress = null;			// Callback handle.
		/// <summary>
		/// Handed back unchanged as an argument of every progress callback.
		/// </summary>
		public object UserState = null;	// Arbitrary object passed as a parameter.
		public int Attempts = 0;

		public SmtpSendOptions()
		{
			DsnReturn = DsnReturnMode.Default;
			DsnNotify = DsnNotifyMode.None;
			EnvelopeId="";
			UserState = null;
			Attempts = 0;
			UsePipelining = false;
		}
	}


	internal class SmtpSession
	{
		/// <summary>
		/// Passed to ReadResponse, where it sets the initial StringBuilder capacity to 2250
		/// characters (1500 × 1.5); a longer reply still fits because the builder grows.
		/// </summary>
		const int BufferSize = 1500;			// Buffer Size
		const string MimePreamble = "This message is in MIME format. Since your mail reader does not understand\r\nthis format, some or all of this message may not be legible.\r\n\r\n";
		/// <summary>
		/// ConnectAndGreet sends plain HELO only when mode equals this value; any other mode tries
		/// EHLO first.
		/// </summary>
		public const int HeloMode = 1;
		/// <summary>
		/// Cleared at the start of each send; if it is set when a send fails, SendEnvelope reports
		/// a cancellation instead of the original error.
		/// </summary>
		bool cancelRequested = false;						// Set when the running send is canceled.

		public ISmtpConnection Connection;
		bool supportsAuth;						// SMTP Server supports authorization.
		/// <summary>
		/// Set only by ConnectAndGreet from the EHLO reply, and it decides whether SendEnvelope
		/// adds RET and ENVID to MAIL FROM.
		/// </summary>
		bool supportsDsn;						// SMTP Server supports DSN.
		/// <summary>
		/// Pipelining is used only when both this flag and SmtpSendOptions.UsePipelining are true.
		/// </summary>
		bool supportsPipelining;						// SMTP Server supports pipelining.
		string logFilePath;						// SMTP Log file path and name.
		/// <summary>
		/// Opened lazily by WriteLog on the first logged message and kept open until CloseLogFile.
		/// </summary>
		FileStream logStream;			// File stream for SMTP Log file.
		StreamWriter logWriter;			// Stream for writing to SMTP Log file
		bool licensed;

		/// <summary>
		/// The license check runs first, so an invalid key throws before any socket is created.
		/// </summary>
		public SmtpSession (string licenseKey)
		{
			supportsAuth=false;
			supportsDsn=false;
			supportsPipelining=false;
			licensed=false;
			// The key is checked by LicenseValidator; a failed check throws "Error invalid
			// signature key.".
			if(LicenseValidator.CheckLicense(4000,licenseKey))
			{
				licensed=true;
				supportsAuth=false;
				supportsDsn=false;
				supportsPipelining=false;
				logStream=null;					
			}
			else
			{
				throw new Exception("Error invalid signature key.");
			}
			try
			{
				if(Connection!=null)
					Connection.Close();
			}
			catch (Exception )
			{
			}
			// The new socket is unconnected; ConnectAndGreet must run before any send. Its log
			// handler routes everything it logs into WriteLog.
			Connection = new SmtpSocket();
			Connection.SetLogHandler(new SmtpSocket.LogHandler(WriteLog));
		}

		/// <summary>
		/// A bare CRLF is dropped. When logFilePath is null nothing is written. Text that already
		/// contains CRLF is written as is, and other text gets a CRLF appended. Any I/O error
		/// becomes a FileAccessException.
		/// </summary>
		long WriteLog (string message)
		{
			if (message=="\r\n" )
				return 0;
			if(logFilePath!=null)
			{
				try
				{
					if ((logStream==null)&&((logFilePath).Length>0))
					{
						// Append mode keeps earlier sessions in the file, and FileShare.ReadWrite
						// lets other readers and writers open it at the same time.
						logStream = new FileStream(logFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
						logWriter = new StreamWriter (logStream);
						logWriter.AutoFlush = true;
						logWriter.NewLine = "\r\n";
					}
					if (message.IndexOf("\r\n") != -1)
						logWriter.Write(message);
					else
						logWriter.WriteLine(message);
					logWriter.Flush();
				}
				catch (Exception e)
				{
					throw new FileAccessException("Error writing to log file.", e);
				}
			}
			return 0;
		}

		public void SetTimeoutSeconds(int seconds)
		{
			// The same value is applied to both send and receive timeouts, so 30 seconds becomes
			// 30000 ms on each.
			Connection.SetTimeoutMs(seconds*1000);
		}

		public int GetTimeoutSeconds()
		{
			// Only the send timeout is read back. Integer division truncates, so 2500 ms reports 2
			// seconds.
			int i = Connection.GetTimeoutMs();
			if(i>0)
				i=i/1000;
			return i;
		}

		/// <summary>
		/// Any error from the connection's connect or read propagates to the caller. The capability
		/// flags are set only when EHLO succeeds, and the return value is always 0.
		/// </summary>
		public long ConnectAndGreet (string host, int port, string heloName, int mode)
		{
			string s;
			
			//Connect to SMTP server and greet.
			if (licensed)
			{
				// The HELO name is rejected if it contains CR or LF, before any network traffic.
				heloName = CommandArgument(heloName);
				WriteLog("Connect to server. " + host + " Port: " + port.ToString() + " " + DateTime.Now);
				Connection.ConnectToHost(host, port);
				Connection.ReadResponse(out s, BufferSize);
				// Only a 220 greeting is accepted, so a 421 or 554 banner stops the session here.
				if (!s.StartsWith("220"))
					throw new ProtocolFaultException("Bad welcome response from server: " + s, FaultDetails.Greeting);
				//Say HELO.
				if (mode==HeloMode)
				{
					Connection.SendText ("HELO " + heloName + "\r\n", true);
					Connection.ReadResponse (out s, BufferSize);
					if (!s.StartsWith("250"))
						throw new ProtocolFaultException(s, FaultDetails.Helo);
				}
				else
				{
					Connection.SendText ("EHLO " + heloName + "\r\n", true);
					Connection.ReadResponse (out s, BufferSize);
					// DSN and pipelining are detected by their keywords appearing anywhere in the
					// multi-line reply to EHLO. A rejected EHLO falls back to HELO with both flags
					// left false.
					if (s.StartsWith("250"))
					{
						// A plain substring test on the whole reply, so "250-DSN" and "250 DSN" in
						// any line both set the flag.
						if(s.IndexOf("DSN")!=-1)
							supportsDsn=true;
						if(s.IndexOf("PIPELINING")!=-1)
							supportsPipelining=true;
					}
					else
					{
						Connection.SendText ("HELO " + heloName + "\r\n", true);
						Connection.ReadResponse (out s, BufferSize);
						if (!s.StartsWith("250"))
							throw new ProtocolFaultException(s, FaultDetails.Helo);
					}
				}
			}
			else
				throw new Exception("Error invalid signature key.");
			return 0;
		}

		/// <summary>
		/// The old socket is closed and any error is ignored, then a new one takes its place. This
		/// is needed because a closed Socket cannot connect again.
		/// </summary>
		int ResetConnection()
		{
			try
			{
				Connection.Close();
			}
			catch(Exception )
			{
			}
			// The log handler must be attached again because it belongs to the socket instance,
			// not to the session.
			Connection=new SmtpSocket ();
			Connection.SetLogHandler(new SmtpSocket.LogHandler(WriteLog));
			return 0;
		}

		public string GetLogFilePath()
		{
			return logFilePath;
		}

		public void SetLogFilePath(string path)
		{
			logFilePath = path;
		}

		/// <summary>
		/// QUIT is sent before the log closes, so the goodbye exchange is still logged. The finally
		/// blocks make sure both the writer and the stream are closed even if Disconnect throws.
		/// </summary>
		public void CloseLogFile()
		{
			try 
			{
				Disconnect();
			}
			finally
			{
				try 
				{
					if (logWriter != null)
						logWriter.Close();
				}
				finally
				{
					try 
					{
						if (logStream != null)
							logStream.Close();
					}
					catch (Exception )
					{
					}
					// A later log message opens the file again.
					logWriter = null;
					logStream = null;
				}
			}
		}

		//Quit the SMTP session.
		public long Disconnect ()
		{
			//Disconnect
			try
			{
				// QUIT waits for the server's reply, but any error is swallowed so the socket is
				// still reset.
				if (Connection.IsConnected())
				{
					SendCommand ("QUIT\r\n",false);
				}
			}
			catch(Exception )
			{
			}
			ResetConnection();
			return 0;
		}


		//Transfer the file via SMTP DATA
		public void SendMessage (string filePath, string from, string recipients, SmtpSendOptions options)
		{
			// Sends an already encoded file. The progress total is 500 plus the file length, built
			// from fixed steps of 100, 100 and 300 plus what the encoder reports. For a 1000-byte
			// file the total is 1500, and progress is clamped to that at the end.
			cancelRequested = false;

			if (!Connection.IsConnected())
				throw new ConnectionFaultException ("No connection.");

			System.IO.FileInfo smtpFile = new System.IO.FileInfo(filePath);
			// Opening FileInfo here also makes a missing file fail before any command is sent.
			long total = 500 + smtpFile.Length;
			long progress = 0;
			if (options.Progress!=null)
				options.Progress("", ProgressEvents.Progress, progress, total, 0, options.UserState, 0);

			//Say MAIL FROM.
			string s=SendCommand("MAIL FROM:<" + CommandArgument(MessageEncoder.RemoveComments(from)) + ">\r\n", false);
			if (!s.StartsWith("250"))
				throw new ProtocolFaultException(s, FaultDetails.MailFrom);
			progress=progress+100;
			if (options.Progress!=null)
				options.Progress("", ProgressEvents.Progress, progress, total, 0, options.UserState, 0);

			//Say RCPT TO. Loop for each recipient.			
			string[] addressArray = recipients.Split(',');
			foreach(string addr in addressArray)
			{
				s=SendCommand("RCPT TO:<" + CommandArgument(MessageEncoder.RemoveComments(addr)) + ">\r\n", false);
				if ((!s.StartsWith("250"))&&(!s.StartsWith("251")))
					throw new ProtocolFaultException(s, FaultDetails.RcptTo);
			}
			progress=progress+100;
			if (options.Progress!=null)
				options.Progress("", ProgressEvents.Progress, progress, total, 0, options.UserState, 0);

			//Change mode to data.
			s=SendCommand("DATA\r\n");
			if (!s.StartsWith("354"))
				throw new ProtocolFaultException(s, FaultDetails.Data);

			// The encoder writes the body straight to the connection and advances progress by
			// reference.
			MessageEncoder.EncodeBinaryFile(filePath, Connection, options.Progress, ref progress, total);
			// The body is followed by CRLF, a single dot and CRLF, which ends DATA mode; a reply
			// other than 250 means the server rejected the message.
			s=SendCommand("\r\n.\r\n", false);
			if (!s.StartsWith("250"))
				throw new ProtocolFaultException(s, FaultDetails.EndOfData);
			progress=progress+300;
			if (options.Progress!=null)
			{
				if (progress > total)
				{
					progress = total;
				}
				options.Progress("", ProgressEvents.Progress, progress, total, 0, options.UserState, 0);
			}
		}
    
		//Transfer the message via SMTP DATA
		public long SendEnvelope (MimeWriter message, int flags, SmtpSendOptions options)
		{
			if (!licensed)
			{
				throw new Exception("Error invalid signature key.");
			}

			cancelRequested = false;

			if (!Connection.IsConnected())
			{
				throw new ConnectionFaultException("No connection.");
			}

			long totalBytesToTransmit = 1000;
			long progress=0;

			if (options.Progress!=null)
			{
				// Sizes are summed only when a callback exists, because only the callback uses the
				// total.
				message.Parts.Reset();
				message.Attachments.Reset();
				totalBytesToTransmit += message.Recipients.Count * 40;
				foreach(TextContentSource part in message.Parts)
				{
					totalBytesToTransmit += part.GetSize();
				}
				foreach(FileContentSource attachment in message.Attachments)
				{
					totalBytesToTransmit += attachment.GetSize();
				}
				options.Progress("",ProgressEvents.Progress,progress,totalBytesToTransmit,0,options.UserState,0);
			}

			// Every enumerator is rewound because Collection keeps a single shared position that
			// earlier use may have left anywhere.
			message.Recipients.Reset();
			message.From.Reset();
			message.Parts.Reset();
			message.Attachments.Reset();
			// The cursor moves to the first From entry, and Current below reads it.
			message.From.MoveNext();

			try
			{
				//The sender's address. This line is mandatory.
				//RFC 821 mail = "MAIL" SP "FROM:" ("<>" / "<" Mailbox ">") CRLF
				//The DSN extension expands the RFC 821 mail command to include the following elements:
				//
				//MAIL FROM:<reverse-path> [ SP <mail-parameters> ] <CRLF>
				//<mail-parameters> ::= <esmtp-keyword> ["=" <esmtp-value>]
				//                     *(SP <esmtp-keyword> ["=" <esmtp-value>])

				StringBuilder from_bldr = new StringBuilder(BufferSize);
				from_bldr.Append("MAIL FROM:<" + CommandArgument(((HeaderEntry)message.From.Current).Name) + ">");

				if (supportsAuth && (message.Options & MimeWriter.MimeOptions.NoAuth) == 0)
				{
					from_bldr.Append(" AUTH=<" + CommandArgument(((HeaderEntry)message.From.Current).Name) + ">");
				}

				// Example: DsnReturn Headers with EnvelopeId "abc" gives "MAIL FROM:<addr>
				// RET=HDRS ENVID=abc". With Default and an empty id, no parameters are added.
				if (supportsDsn && options != null && (options.DsnReturn != DsnReturnMode.Default || options.EnvelopeId.Length > 0))
				{
					from_bldr.Append(" ");

					if (options.DsnReturn == DsnReturnMode.Headers)
					{
						from_bldr.Append("RET=HDRS");
					}
					else if (options.DsnReturn == DsnReturnMode.Full)
					{
						from_bldr.Append("RET=FULL");
					}

					if (options.DsnReturn != DsnReturnMode.Default)
					{
						if (options.EnvelopeId.Length > 0) from_bldr.Append(" ");
					}

					if (options.EnvelopeId.Length > 0)
					{
						from_bldr.Append("ENVID=");
						from_bldr.Append(CommandArgument(options.EnvelopeId));
					}
				}

				from_bldr.Append("\r\n");

				// When pipelining is active, no reply is read here; the reply to MAIL FROM is read
				// after all RCPT commands.
				string response = SendCommand(from_bldr.ToString(), options.UsePipelining && supportsPipelining);

				if (!(options.UsePipelining && supportsPipelining) && !response.StartsWith("250"))
				{
					throw new ProtocolFaultException(response, FaultDetails.MailFrom);
				}

				foreach (HeaderEntry recipient in message.Recipients)
				{
					response = SendCommand("RCPT TO:<" + CommandArgument(MessageEncoder.RemoveComments(recipient.Name)) + ">\r\n", options.UsePipelining && supportsPipelining);

					// When pipelining is active, replies are not read yet, so neither
					// per-recipient checks nor the 40-per-recipient progress happen in this loop.
					if (options.UsePipelining && supportsPipelining)
						continue;

					if (!response.StartsWith("250") && !response.StartsWith("251"))
					{
						// The caller may accept a rejected recipient.
						if (options == null || options.Progress == null
							|| 0L != options.Progress(recipient.Name, ProgressEvents.RecipientFailed, response, 0, 0, options.UserState, 0))
						{
							throw new ProtocolFaultException(response, FaultDetails.RcptTo);
						}
					}

					progress += 40;
				}

				progress += 10;
				if (options.Progress!=null)
					options.Progress("",ProgressEvents.Progress,progress,totalBytesToTransmit,0,options.UserState,0);

				if (options.UsePipelining && supportsPipelining)
				{
					// The flush pushes MAIL FROM and every RCPT out together. The replies then
					// come back in the same order: first one for MAIL FROM, then one per
					// recipient.
					Connection.FlushStream();
					Connection.ReadResponse(out response, BufferSize);
					if (!response.StartsWith("250"))
						throw new ProtocolFaultException(response, FaultDetails.MailFrom);

					//Read the responses to the recipients.
					int count=message.Recipients.Count;
					int i=0;
					while(i<count)	
					{
						Connection.ReadResponse(out response, BufferSize);
						if (!response.StartsWith("250") && !response.StartsWith("251"))
							throw new ProtocolFaultException(response,FaultDetails.RcptTo);
						i++;
					}
				}

				response = SendCommand("DATA\r\n");

				if (!response.StartsWith("354"))
				{ 
					throw new ProtocolFaultException(response, FaultDetails.Data); 
				}

				progress += 90;
				if (options.Progress!=null)
					options.Progress("",ProgressEvents.Progress,progress,totalBytesToTransmit,0,options.UserState,0);

				// The MIME message is generated directly onto the connection, which adds bytes
				// written to progress.
				message.Generate(Connection, options.Progress, ref progress, totalBytesToTransmit, options.UserState);

				response = SendCommand("\r\n.\r\n", false);
				if (!response.StartsWith("250"))
					throw new ProtocolFaultException(response, FaultDetails.EndOfData);

				progress += 500;

				// Provide final callback
				if (options.Progress!=null)
				{
					if (progress > totalBytesToTransmit)
						progress = totalBytesToTransmit;
					options.Progress("",ProgressEvents.Progress,progress,totalBytesToTransmit,0,options.UserState,0);
				}
			}
			catch (Exception)
			{
				// Any failure is rethrown unchanged unless a cancellation was requested, in which
				// case the flag is cleared and a ValidationException is thrown instead.
				if (cancelRequested)
				{
					cancelRequested = false;
					throw new ValidationException("Operation was canceled.");
				}
				throw;
			}
			return 0;
		}

		//A value placed into a command line must not contain line breaks.
		private static string CommandArgument (string value)
		{
			// A CR or LF inside an address or parameter would end the command line early and start
			// another command, so such values throw. A null value passes through unchanged.
			if (value != null && value.IndexOfAny(new char[] { '\r', '\n' }) != -1)
				throw new ValidationException("Line break in SMTP command argument.");
			return value;
		}

		//Send a command to the SMTP server and test the response.
		private string SendCommand (string command)
		{
			// Reads and returns the server reply.
			return SendCommand(command, false);
		}

		//Send a command, reading the response unless noResponse is set.
		private string SendCommand (string command, bool noResponse)
		{
			string sResult;

			if (licensed)
			{
				try 
				{
					Connection.SendText(command, true);
					if (noResponse==true)
					{
						sResult="";
					}
					else
					{
						string s;
						Connection.FlushStream();
						Connection.ReadResponse(out s, BufferSize);
						sResult = s;
					}
				}
				catch (Exception e)
				{
					throw new ConnectionFaultException("Error communicating with socket", e);
				}
			}
			else
				throw new Exception("Error invalid signature key.");
			return sResult;      
		}

	}  
}

namespace Melvoro.EasyMail.Internal
{
  /// <summary>
  /// A base class for collections that enumerate themselves in a
  /// System.Collections.ArrayList style manner.
  ///
  /// Note: In a foreach() used collection, it must be avoided to call
  /// MoveNext() explicitly.
  /// </summary>
  internal abstract class Collection : System.Collections.IEnumerable
  {
    /// <summary>
    /// Subclasses fill this list; the enumerator reads it by index.
    /// </summary>
    protected System.Collections.ArrayList pArray = new System.Collections.ArrayList();
    /// <summary>
    /// A single position is shared by every enumeration of the same instance, so two loops over one
    /// collection interfere. Callers Reset before iterating.
    /// </summary>
    private int Position = -1;
    

    public Collection()
    {

    }

    /// <summary>
    /// The collection is its own enumerator, so the cast succeeds only when a derived class also
    /// implements IEnumerator.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator ()
    {
      return (System.Collections.IEnumerator)this;
    }

    public bool MoveNext ()
    {
      // Example: with 3 items, the position moves through 0, 1 and 2. The fourth call returns
      // false and rewinds to -1, so the next foreach starts from the beginning.
      if (Position < pArray.Count - 1)
      {
        Position++;
        return true;
      }

      Position = -1;
      return false;
    }

    public void Reset()
    {
      Position = -1;
    }

    public object Current
    {
      get
      {
        return pArray[Position];
      }
    }

    /// <summary>
    /// Returns null when the list is empty, and it does not move the enumeration position.
    /// </summary>
    public object GetLastItem()
    {
      if(pArray.Count == 0)
        return null;
      return pArray[pArray.Count-1];
    }


    public int Count
    {
      get
      {
        return pArray.Count;
      }
    }


    public void Clear ()
    {
      pArray.Clear ();
    }
  }

  /// <summary>
  /// Exception thrown by EasyMail
  /// </summary>
  internal class MailException : Exception
  {
    public MailException(string message) : base(message) {}

    public MailException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
  }

  internal class MailFormatException : Exception
  {
    public MailFormatException(string message) : base(message) {}

    public MailFormatException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }

  internal class MailSecurityException : Exception
  {
    public MailSecurityException(string message) : base(message) {}

    public MailSecurityException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }

 /// <summary>
 /// An IPv4 TCP socket that serves as the SMTP connection. After ConnectToHost it holds one
 /// NetworkStream and one StreamReader for the life of the connection, and it reports what it sends
 /// and receives to the log handler given by SmtpSession.
 /// </summary>
 internal class SmtpSocket : System.Net.Sockets.Socket, ISmtpConnection {
  private const long DefaultTimeoutMs = 500L;
  private System.Net.Sockets.NetworkStream stream;
  private System.IO.StreamReader reader;
  /// <summary>
  /// Public, but nothing in this type reads it; the real timeouts are the socket options set by
  /// SetTimeoutMs.
  /// </summary>
  public int TimeoutMs = 500;
  private LogHandler logHandler = null;

  public SmtpSocket():base(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp){}
  public SmtpSocket(System.Net.Sockets.ProtocolType protocolType):base(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, protocolType){}

  // Use this method to flush stream through NetworkStream instance
  public virtual void FlushStream()
  {
   if(stream!=null)
    stream.Flush();
  }

  void ISmtpConnection.FlushStream()
  {
   FlushStream(); 
  }

  // The message writer's members: text and bytes go straight to the socket.
  public long WriteText(string text, bool log)
  {
   return SendText(text, log);
  }

  public long WriteBytes(byte[] buffer, int count)
  {
   return SendBytes(buffer, count);
  }

  void ISmtpConnection.Flush()
  {
   FlushStream();
  }

  /// <summary>
  /// Always 0; this socket keeps no result code.
  /// </summary>
  int ISmtpConnection.GetResultCode()
  {
   return 0;
  }

  public void SetTimeoutMs(int timeout)
  {
   SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket,System.Net.Sockets.SocketOptionName.SendTimeout,timeout);
   SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket,System.Net.Sockets.SocketOptionName.ReceiveTimeout,timeout);
  }

  public virtual int GetTimeoutMs()
  {
   object o;
   o= GetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket,System.Net.Sockets.SocketOptionName.SendTimeout);
   return Convert.ToInt32 (o);
  }
  int ISmtpConnection.GetTimeoutMs()
  {
   return GetTimeoutMs();
  }

  //For callback function pointer work.
  public void SetLogHandler(object handler)
  {
   // The argument must be a LogHandler, or the cast throws InvalidCastException. Its Invoke is
   // wrapped in a new delegate.
   logHandler = new LogHandler(((LogHandler)handler).Invoke);
  }

  // Read a (multi-line) response from the server.
  public int ReadResponse(out string response, int bufferSize)
  {
   if (this.Connected == false)
   {
    throw new ConnectionFaultException("Socket not connected.  Either you did not call connect or the connection was closed.");
   }
   else
   {
    try
    {
     
     System.Text.StringBuilder sb = new System.Text.StringBuilder((int)(bufferSize*1.5));

     // One StreamReader serves the whole connection, so replies that arrived together, such as
     // pipelined ones, stay buffered for the next call.
     System.IO.StreamReader sr = reader;
     String res = sr.ReadLine();
     if(res!=null)
     {
      // One leading empty line, such as the remains of an earlier CRLF, is skipped before the
      // status line is read.
      if(res.Length==0)
      {
       res = sr.ReadLine();
      }
      sb.Append(res);
      sb.Append("\r\n");
      while(res.Substring(3,1)=="-")
      {
       res = sr.ReadLine();
       sb.Append(res);
       sb.Append("\r\n");
      }
     }
     else
     {
      // ReadLine returns null when the server has closed the stream, which is reported as a
      // receive error.
      throw new ConnectionFaultException("Error receiving data from socket. ");
     }
     response = sb.ToString();

    }
    catch (Exception e)
    {
     if (logHandler!=null)
     {
      // callback
      logHandler("Error receiving data from socket. " + e.ToString());
     }
     throw new ConnectionFaultException("Error receiving data from socket. ", e);
    }
   }
   if (logHandler!=null)
   {
    // callback
    logHandler(response);
   }
   return 0;
  }

  // Send raw bytes; returns the bytes sent.
  public long SendBytes(byte[] buffer, int size)
  {
   long sent;
   try
   {
    sent = Send(buffer, size, System.Net.Sockets.SocketFlags.None);
   }
   catch (Exception e)
   {
    if (logHandler!=null)
    {
     // callback
     logHandler("Error sending data to socket. " + e.ToString());
    }
    throw e;
   }
   return sent;
  }


  // Write a string to the connection; returns the bytes sent.
  public long SendText(string text, bool log)
  {
   // ASCII is the default, so characters outside it are sent as '?' by Encoding.ASCII.
   return SendText(text, log, System.Text.Encoding.ASCII);
  }
  public long SendText(string text, bool log, System.Text.Encoding encoding)
  {
   byte[] bytes = null;
   if (this.Connected)
   {
    try
    {
     bytes = encoding.GetBytes(text.ToCharArray());
     if (logHandler!=null)
     {
      if (log)
      {
       // Text is logged only when the caller asks. The log entry is made before the bytes are
       // sent, so a failed send still leaves the command in the log.
       logHandler(text);
      }
     }
     return Send(bytes, 0, bytes.Length, System.Net.Sockets.SocketFlags.None);
    }
    catch (Exception e)
    {
     if (logHandler!=null)
     {
      // callback
      logHandler("Error sending data to socket. " + e.ToString());
     }
     throw new ConnectionFaultException("Error writing to socket.", e);
    }
   }
   else
   {
    throw new ConnectionFaultException("Socket not connected.  Either you did not call connect or the connection was closed.");
   }


  }
  // True when the host contains no letters, i.e. is given as an IP address.
  private bool IsNumericAddress(string host)
  {
   for (int index = 0; index != host.Length; index++)
   {
    if (char.IsLetter(host,index))
     return false;
   }
   return true;
  }
  public long ConnectToHost(string host, int port)
  {
   System.Net.IPEndPoint endPoint = null;
   if (this.IsNumericAddress(host))
   {
    try
    {
     endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(host), port);
    }
    catch (Exception e)
    {
     throw new ConnectionFaultException("DNS Error IP to endpoint.", e);
    }
   }
   else
   {
    try
    {
     // The first resolved address is used, and any lookup error becomes a
     // ConnectionFaultException.
     System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostByName(host);	// Resolve name.
     if (hostEntry == null)
     {
      if (logHandler!=null)
      {
       // callback
       logHandler("DNS Error GetHostByName. \r\n");
      }
      throw new ConnectionFaultException("DNS Error GetHostByName.");
     }
     endPoint = new System.Net.IPEndPoint(hostEntry.AddressList[0], port);
    }
    catch (Exception e)
    {
     throw new ConnectionFaultException("DNS Error GetHostByName.", e);
    }
   }
   try
   {
    if (endPoint == null)
    {
     if (logHandler!=null)
     {
      // callback
      logHandler("IPEndPoint Error. \r\n");
     }
     throw new ConnectionFaultException("Error invalid IPEndPoint.");
    }
   }
   catch (ArgumentException e)
   {
    if (logHandler!=null)
    {
     // callback
     logHandler("IPEndPoint Error. " + e.ToString() + "\r\n");
    }
    throw new ConnectionFaultException("Error invalid IPEndPoint.", e);
   }

   try
   {
    Connect(endPoint);		// Connect
    // The stream and reader are created only after a successful connect, and ReadResponse depends
    // on them.
    stream = new System.Net.Sockets.NetworkStream (this);
    reader = new System.IO.StreamReader(stream);
   }
   catch (Exception e)
   {
    if (logHandler!=null)
    {
     // callback
     logHandler("Error connecting to server." + e.ToString() + "\r\n");
    }
    throw new ConnectionFaultException("Error connecting to server. " + host, e);
   }
   return 0;
  }
  public virtual bool IsConnected()
  {
   return this.Connected;
  }
  bool ISmtpConnection.IsConnected()
  {
   return IsConnected();
  }
  void ISmtpConnection.Close()
  {
   Close();
  }
  void ISmtpConnection.Shutdown(System.Net.Sockets.SocketShutdown how)
  {
   Shutdown(how);
  }
  int ISmtpConnection.Receive(byte[] buffer, int size, System.Net.Sockets.SocketFlags socketFlags)
  {
   return Receive(buffer, size, socketFlags);
  }

  /// <summary>
  /// Receives each logged line. SmtpSession ignores the returned value.
  /// </summary>
  public delegate long LogHandler(string message);
 }
}
