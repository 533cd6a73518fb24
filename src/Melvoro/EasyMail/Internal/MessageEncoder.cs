/*
 * Encodes message bodies and attachments for sending through an ISmtpConnection: base64 in
 * fixed-size chunks, quoted-printable with soft line breaks, or raw bytes, taken from strings or
 * from files. The encoders share one progress contract: the caller passes a running total by ref,
 * each method adds what it consumed and, when a handler is given, reports the new total against
 * tProgressTotal_. The file encoders report file-open failures as FileAccessException. The helpers
 * look up content types in the registry, strip parenthesised comments, build GUID-based ids and
 * MIME boundaries, and wrap text at spaces or newlines.
 */
using System;
using System.Text;
using System.IO;
using Microsoft.Win32;

using Melvoro.EasyMail.Internal.SMTP;

namespace Melvoro.EasyMail.Internal
{
	/// <summary>
	/// Contains internal routines used to encode message content
	/// and write it to a connection.
	/// </summary>

    internal class MessageEncoder
	{
        public MessageEncoder()
		{}

        /// <summary>
        /// Encodes the whole text with the given encoding, then writes each 75-byte slice as its
        /// own base64 line of 100 characters followed by CRLF. The last slice shrinks to what
        /// remains, and empty text writes nothing. Progress advances by bytes, but the return value
        /// is the string's character count, which differs from the byte count for multi-byte
        /// encodings.
        /// </summary>
        internal static long EncodeBase64Text(string text, ISmtpConnection writer, ProgressHandler progress_, ref long tProgressDone_, long tProgressTotal_, Encoding encoding)
        {
			int bytes = 75;
			byte[] stringBytes = encoding.GetBytes(text);
			int length = stringBytes.Length;
			int pos = 0;

			for(;;)
			{
				if( length == 0 )
					break;

				if( length < bytes )
					bytes = length;

				writer.WriteText( Convert.ToBase64String(stringBytes, pos, bytes), false );	
				writer.WriteText("\r\n", false);
				length -= bytes;
				pos += bytes;

				if (progress_ != null)
				{
					tProgressDone_ += bytes;
					progress_("", ProgressEvents.Progress, tProgressDone_, tProgressTotal_, 0, 0, 0);
				}			
			}

			return text.Length;
		}

		/// <summary>
		/// Write the raw bytes of a file to the writer.
		/// </summary>
        public static long EncodeBinaryFile(string fileName, ISmtpConnection writer, ProgressHandler progress_, ref long tProgressDone_, long tProgressTotal_)
        {
			// Reads up to 3072 bytes per pass. The loop ends on the first zero-byte read, and that
			// read is still passed to WriteBytes with a count of zero.
			int bufferSize = 3072;
			byte[] buffer = new byte[bufferSize + 1];
			FileStream in_Stream = null;

			try
			{
				// Flushes text already written through WriteText so it reaches the output before
				// the raw bytes. In StreamTransport those bytes bypass the StreamWriter's buffer.
				writer.Flush();
				in_Stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				int bytesRead = 1;

				while (bytesRead > 0)
				{
					bytesRead = in_Stream.Read(buffer, 0, bufferSize);
					writer.WriteBytes(buffer, bytesRead);
					if (progress_ != null)
					{
						tProgressDone_ += bytesRead;
						progress_("", ProgressEvents.Progress, tProgressDone_, tProgressTotal_, 0, 0, 0);
					}
				}
			}
			catch(Exception e)
			{
				// Any error inside the try, whether opening, reading or writing, is rethrown as
				// FileAccessException with the original as its inner exception.
				throw new FileAccessException("Error reading file: " + fileName, e);
			}
			finally
			{
				if( in_Stream != null )
					in_Stream.Close();
			}

			// Always returns 0; the byte count shows only through tProgressDone_.
			return 0;
		}

		/// <summary>
		/// Formats a value as '=' plus at least two uppercase hex digits, e.g. 61 gives "=3D" and 9
		/// gives "=09".
		/// </summary>
		private static string EscapeByte(int value)
		{
			string escaped = "=" + value.ToString("X2");
			return escaped;
		}

		/// <summary>
		/// Encode a string as quoted-printable and write it to the writer.
		/// </summary>
        public static long EncodeQuotedPrintableText(string text, ISmtpConnection writer, ProgressHandler progress_, ref long tProgressDone_, long tProgressTotal_, Encoding encoding)
        {
			// Works byte by byte on the encoded text, buffering one output line in line while
			// lineLength counts its characters. A space is not written when it is read. It is held
			// in previous and resolved on the next byte, so a space before a line end becomes
			// "=20" and never trails a line.
			byte[] textBytes = encoding.GetBytes(text);
			int lineLength = 0;
			byte previous = 0;
			StringBuilder line = new StringBuilder(76);

			foreach (byte current in textBytes)
			{
				// Progress counts every input byte, but the handler is only called when a line is
				// written out.
				tProgressDone_ += 1;

				if (previous == 32)
				{
					if (current == 13 || current == 10)
					{
						line.Append(EscapeByte(32));
						lineLength += 3;
					}
					else
					{
						line.Append(" ");
						lineLength += 1;
					}
				}

				// A CR or LF ends the current line. CRLF is written for a CR, or for an LF not
				// preceded by CR, so "a\r\nb", "a\nb" and "a\rb" each produce a, CRLF, b.
				if (current == 13 || current == 10)
				{
					if (lineLength != 0)
					{
						writer.WriteText(line.ToString(), false);
						lineLength = 0;
						if (progress_ != null)
						{
							progress_("", ProgressEvents.Progress, tProgressDone_, tProgressTotal_, 0, 0, 0);
						}
						line.Remove(0, line.Length);
					}

					if (current == 13 || previous != 13)
					{
						writer.WriteText("\r\n", false);
					}

					previous = current;
					continue;
				}

				// The soft-break check runs before the next character is added. A written line
				// therefore holds at most 74 characters (70, plus one 3-character escape, plus a
				// pending space) before the "=" marker, which stays within the 76-character
				// quoted-printable limit.
				if (lineLength > 70)
				{
					writer.WriteText(line.ToString(), false);
					lineLength = 0;
					if (progress_ != null)
					{
						progress_("", ProgressEvents.Progress, tProgressDone_, tProgressTotal_, 0, 0, 0);
					}
					line.Remove(0, line.Length);
					writer.WriteText("=\r\n", false);
				}

				previous = current;
				// The space is deferred here and resolved at the top of the next iteration or
				// after the loop.
				if (current == 32)
					continue;

				// Escapes '=', '.', every control byte and every byte of 127 or more. A space also
				// matches <= 32 but never reaches this point. Because '.' is always escaped, no
				// output line can begin with a period.
				if (current == 61 || current == 46 || current <= 32 || current >= 127)
				{
					line.Append(EscapeByte(current));
					lineLength += 3;
				}
				else
				{
					line.Append((char)current);
					lineLength += 1;
				}
			}

			// A space at the very end of the input is escaped so it does not trail the last line.
			if (previous == 32)
			{
				line.Append(EscapeByte(32));
				lineLength += 1;
			}

			if (lineLength > 0)
			{
				writer.WriteText(line.ToString(), false);
			}

			// Returns the character count of text, not the number of bytes or output characters.
			return text.Length;
		}

		/// <summary>
		/// Encode the contents of a file as quoted-printable and write it to the writer.
		/// </summary>
        public static long EncodeQuotedPrintableFile(string fileName, ISmtpConnection writer, ProgressHandler progress_, ref long tProgressDone_, long tProgressTotal_)
        {
			// Applies the same quoted-printable rules as EncodeQuotedPrintableText, but to
			// characters decoded from the file by a StreamReader rather than to encoded bytes.
			// Only opening the file is wrapped in FileAccessException; errors while reading or
			// writing propagate as thrown.
			FileStream in_Stream = null;
			StreamReader reader;

			try
			{
				// Flushes pending text before the file content follows, as EncodeBinaryFile does.
				writer.Flush();
				in_Stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				reader = new StreamReader(in_Stream);
			}
			catch(Exception e)
			{
				throw new FileAccessException("Error reading from source file: " + fileName, e);
			}

			int lineLength = 0;
			char previous = '\0';
			StringBuilder line = new StringBuilder(76);

			while (reader.Peek() != -1)
			{
				char current = (char)reader.Read();
				tProgressDone_ += 1;

				if (previous == ' ')
				{
					if (current == '\r' || current == '\n')
					{
						line.Append(EscapeByte(32));
						lineLength += 3;
					}
					else
					{
						line.Append(" ");
						lineLength += 1;
					}
				}

				if (current == '\r' || current == '\n')
				{
					if (lineLength != 0)
					{
						writer.WriteText(line.ToString(), false);
						lineLength = 0;
						if (progress_ != null)
						{
							progress_("", ProgressEvents.Progress, tProgressDone_, tProgressTotal_, 0, 0, 0);
						}
						line.Remove(0, line.Length);
					}

					if (current == '\r' || previous != '\r')
					{
						writer.WriteText("\r\n", false);
					}

					previous = current;
					continue;
				}

				if (lineLength > 70)
				{
					writer.WriteText(line.ToString(), false);
					lineLength = 0;
					if (progress_ != null)
					{
						progress_("", ProgressEvents.Progress, tProgressDone_, tProgressTotal_, 0, 0, 0);
					}
					line.Remove(0, line.Length);
					writer.WriteText("=\r\n", false);
				}

				previous = current;
				if (current == ' ')
					continue;

				if (current == '=' || current == '.' || current <= ' ' || current >= 127)
				{
					line.Append(EscapeByte(current));
					lineLength += 3;
				}
				else
				{
					line.Append(current);
					lineLength += 1;
				}
			}

			if (previous == ' ')
			{
				line.Append(EscapeByte(32));
				lineLength += 1;
			}

			if (lineLength > 0)
			{
				writer.WriteText(line.ToString(), false);
			}

			if (in_Stream != null)
				in_Stream.Close();

			// Always returns 0; consumed characters show only through tProgressDone_.
			return 0;
		}

        /// <summary>
        /// Writes each chunk read as its own base64 line plus CRLF, so every line is encoded
        /// independently of the others. Progress is counted in input bytes.
        /// </summary>
        internal static long EncodeBase64File(string fileName, ISmtpConnection writer, ProgressHandler progress_, ref long tProgressDone_, long tProgressTotal_)
        {
			int bufferSize = 57; // This (must be a multiple of 3) * 19 gives lines of length 76 when encoded base64
			byte[] buffer = new byte[bufferSize];
			FileStream in_Stream = null;

			try
			{
				in_Stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				int bytesRead = in_Stream.Read(buffer, 0, bufferSize);

				while (bytesRead > 0)
				{
					writer.WriteText(Convert.ToBase64String(buffer, 0 , bytesRead), false);
					writer.WriteText("\r\n", false);
					if (progress_ != null)
					{
						tProgressDone_ += bytesRead;
						progress_("", ProgressEvents.Progress, tProgressDone_, tProgressTotal_, 0, 0, 0);
					}
					bytesRead = in_Stream.Read(buffer, 0, bufferSize);
				}
			}
			catch(Exception e)
			{
				// The inner exception's full text is also copied into the message, after a CRLF.
				throw new FileAccessException("Error sending base64 file: " + fileName + "\r\n" + e.ToString(), e );
			}
			finally
			{
				if( in_Stream != null )
					in_Stream.Close();
			}

			return 0;
		}

        /// <summary>
        /// ASCIIEncoding turns each non-ASCII character into '?' before encoding, so only 7-bit
        /// text survives a round trip.
        /// </summary>
        internal string ToBase64Ascii(string textIn)
        {
			ASCIIEncoding encoding = new ASCIIEncoding();
			byte[] dataToEncode = encoding.GetBytes(textIn);
			return Convert.ToBase64String(dataToEncode);
		}

		/// <summary>
		/// Get mime content type of a file from its file extension.
		/// This method uses a lookup to the windows registry to 
		/// retrieve the information.
		/// </summary>
		/// <param name="file">Full path to the file to attach.</param>
		/// <returns>String containing the content type associated with the file extension</returns>
		public static string GetMimeType(string file)
		{
			// This fallback is returned whenever no type is found: a path with no dot, no registry
			// key, no "Content Type" value, or any exception, a null path included.
			string ContentType = "application/octet-stream";

			try
			{
				int extensionStart = file.LastIndexOf(".");
				
				if(extensionStart == -1)
					return ContentType;
				else
				{
					// The extension keeps its dot, e.g. "report.pdf" looks up ".pdf" under
					// HKEY_CLASSES_ROOT and reads that key's "Content Type" value.
					string extension = file.Substring(extensionStart);			
					RegistryKey RegKey = Registry.ClassesRoot;			
					RegistryKey FileKey = RegKey.OpenSubKey(extension);
					if(FileKey != null)
					{
						string regVal = (string)FileKey.GetValue("Content Type");
						if(regVal != null)
						{
							return regVal;
						}
						else
							return ContentType;
					}
					else
						return ContentType;
				}

			}
			catch(Exception)
			{
				return ContentType;
			}
		}

		/// <summary>
		/// Strip any text contained within brackets from a string
		/// </summary>
		/// <param name="strIn">String to strip comments from: input string is unchanged</param>
		/// <returns>String with all comments removed</returns>
		public static string RemoveComments(string strIn)
		{
			// Repeatedly removes everything from the first '(' through the next ')' after it.
			// Nesting is not tracked: "a (b (c) d) e" loses "(b (c)" and returns "a  d) e". A '('
			// with no closing ')' stops the loop and stays in place, and the result is trimmed.
			string returnStr = strIn;

			int startComment = returnStr.IndexOf( "(" );
			
			while( startComment != -1 )
			{
				int endComment = returnStr.IndexOf( ")", startComment);

				if( endComment  == -1 )
					break;

				returnStr = returnStr.Remove(startComment, endComment - startComment +1 );

				startComment = returnStr.IndexOf( "(" );				
			}

			return returnStr.Trim();
		}

		/// <summary>
		/// Generate a unique tag
		/// </summary>
		/// <param name="tagPrefix">The tag letter(s) to use</param>
		/// <returns>Tag</returns>
		public static string CreateUniqueId( string tagPrefix )
		{
			// The GUID's 32 hex digits with hyphens removed, followed by tagPrefix, so the prefix
			// ends up at the end.
			Guid a = Guid.NewGuid();
			return a.ToString().Replace("-","") + tagPrefix;
		}

		/// <summary>
		/// Genarate a mime boundary encoding that is hopefully unqiue
		/// </summary>
		/// <param name="tagPrefix">The tag letter(s) to use</param>
		/// <returns>Tag</returns>
		public static string CreateMimeBoundary( string tagPrefix )
		{
			Guid a = Guid.NewGuid();
			// Hyphens become underscores, and tagPrefix is appended after the GUID.
			return "------=_NextPart_" + a.ToString().Replace("-","_") + tagPrefix;
		}

        public string ToBase64String(byte[] dataIn)
        {
			return Convert.ToBase64String(dataIn);
		}

		/// <summary>
		/// Wrap a line of text
		/// </summary>
		/// <param name="Text">String to wrap</param>
		/// <param name="lineLength">Maximum line length</param>
		/// <param name="wrapFlowedFormat">True to use flowed wrapping; false otherwise</param>
		/// <param name="writer">Writer to write the wrapped text to</param>
		/// <param name="progress_">Progress function</param>
		/// <param name="progressDone_">Progress done so far</param>
		/// <param name="progressOf_">Progress total</param>
        public static int SendWrappedText(string Text, int lineLength, bool wrapFlowedFormat, ISmtpConnection writer, ProgressHandler progress_, long progressDone_, long progressOf_)
		{
			// Normalises CRLF to LF so a line end is one character, then cuts the text into lines
			// of up to lineLength. Within the first lineLength characters it breaks at the earlier
			// of the first newline and the last space. With neither, non-flowed mode uses the
			// first space or newline anywhere, so a long word gives a long line, while flowed mode
			// cuts at lineLength. For example, lineLength 10 and "hello world foo" give "hello",
			// CRLF, "world foo".
			string crlf = "\r\n";
			Text = Text.Replace( crlf, "\n" );
			
			while(Text != "")
			{
				int spacePos;
				int crlfPos;
				int pos1, pos2;
				
				if(Text.Length > lineLength) 
				{
					spacePos = Text.Substring(0, lineLength).LastIndexOf(" ");
					crlfPos = Text.Substring(0, lineLength).IndexOf("\n");

					if (spacePos == -1 && !wrapFlowedFormat)
					{
						spacePos = Text.IndexOf(" ");
					}
					if (crlfPos == -1 && !wrapFlowedFormat)
					{
						crlfPos = Text.IndexOf("\n");
					}

					// A newline at index 0 does not count here; the space or the hard cut decides
					// instead.
					if (spacePos != -1  &&  crlfPos > 0)
					{
						if (crlfPos < spacePos)
						{
							pos1 = crlfPos;
							pos2 = crlfPos + 1;
						}
						else
						{
							pos1 = spacePos;
							pos2 = spacePos + 1;
						}
					}
					else if (spacePos != -1)
					{
						pos1 = spacePos;
						pos2 = spacePos + 1;
					}
					else
					{
						pos1 = lineLength;
						pos2 = lineLength + 1;
					}
						
					string subLine = Text.Substring(0, pos1);
					// TrimStart with an empty array removes all leading white space from the
					// remainder, newlines included.
					Text = Text.Substring(pos2).TrimStart(new char[]{});

					// SMTP dot-stuffing: a line starting with '.' gets an extra '.' so it cannot
					// be read as the end-of-data marker.
					if (subLine.Length > 0 && subLine[0] == '.')
                    {
                        writer.WriteText(".", false);
                    }
					
					writer.WriteText(subLine, false);

					if (progress_ != null)
					{
						// progressDone_ is passed by value, so the running count stays local to
						// this call.
						progressDone_ += subLine.Length;
						progress_("", ProgressEvents.Progress, progressDone_, progressOf_, 0, 0, 0);
					}

					// No CRLF is written after the last piece.
					if(Text != "")
					{
						writer.WriteText(crlf, false);
					}
				}
				else
				{
					string subLine = Text;
					Text = "";
					if (subLine.Length > 0 && subLine[0] == '.')
                    {
                        writer.WriteText(".", false);
                    }
					writer.WriteText(subLine, false);
					if (progress_ != null)
					{
						progressDone_ += subLine.Length;
						progress_("", ProgressEvents.Progress, progressDone_, progressOf_, 0, 0, 0);
					}

				}

			}

			// The loop exits only once Text is empty, so this is always 0.
			return Text.Length;
		}

        public static string WrapText(string text_, int length_, bool wrapFlowedFormat)
        {
			string crlf = "\r\n";
			// Uses the same break rules as SendWrappedText, but collects the lines joined by LF in
			// a builder, without dot-stuffing or progress, and converts every LF to CRLF at the
			// end.
			StringBuilder outStringBuilder = new StringBuilder(text_.Length + 10); 
			text_ = text_.Replace( crlf, "\n" );
			
			while(text_ != "")
			{
				int spacePos;
				int crlfPos;
				int pos1, pos2;
				
				if(text_.Length > length_) 
				{
					spacePos = text_.Substring(0, length_).LastIndexOf(" ");
					crlfPos = text_.Substring(0, length_).IndexOf("\n");

					if (spacePos == -1 && !wrapFlowedFormat)
					{
						spacePos = text_.IndexOf(" ");
					}
					if (crlfPos == -1 && !wrapFlowedFormat)
					{
						crlfPos = text_.IndexOf("\n");
					}

					if (spacePos != -1  &&  crlfPos > 0)
					{
						if (crlfPos < spacePos)
						{
							pos1 = crlfPos;
							pos2 = crlfPos + 1;
						}
						else
						{
							pos1 = spacePos;
							pos2 = spacePos + 1;
						}
					}
					else if (spacePos != -1)
					{
						pos1 = spacePos;
						pos2 = spacePos + 1;
					}
					else
					{
						pos1 = length_;
						pos2 = length_ + 1;
					}
						
					string subLine = text_.Substring(0, pos1);
					text_ = text_.Substring(pos2).TrimStart(new char[]{});
					
					if (outStringBuilder.Length != 0)
					{
						outStringBuilder.Append("\n");
					}
					outStringBuilder.Append(subLine);
				}
				else
				{
					string subLine = text_;
					text_ = "";
					if (outStringBuilder.Length != 0)
					{
						outStringBuilder.Append("\n");
					}
					outStringBuilder.Append(subLine);
				}
			}

			return outStringBuilder.ToString().Replace("\n", crlf);
		}
    }
}
