/*
 * Builds a MIME message from sender and recipient entries, text bodies and file attachments, and
 * writes it to a file, a stream or an SMTP connection. WriteTo and the internal Generate overload
 * both rewind the address, part and attachment collections, write the top-level headers through
 * WriteHeaders, and then call the private Generate. The private Generate writes the MIME-Version
 * header and nests up to three multipart levels: mixed for plain attachments, related for inline
 * files and alternative for more than one text body. Each body or file goes through a WritePart
 * overload, which writes the part headers and hands the content to MessageEncoder while advancing
 * a shared byte offset used for progress reports. EncodedWordEncode turns header text that holds
 * control or non-ASCII characters into base64 encoded words in the Charset encoding.
 */
namespace Melvoro.EasyMail.Internal
{
	using System;
	using System.IO;
	using Melvoro.EasyMail.Internal.SMTP;

	/// <summary>
	/// Writes the message components to a file or stream in MIME format.
	/// </summary>
	internal class MimeWriter
	{
		/// <summary>
		/// Preamble placed after the outermost multipart header. Generate writes it once: under
		/// mixed when there are attachments, otherwise under related, and not at all for
		/// alternative-only or single-part messages.
		/// </summary>
		private const string cMIMEMessage = "This message is in MIME format. Since your mail reader does not understand\r\nthis format, some or all of this message may not be legible.\r\n\r\n";
		#region init: Declarations

		private TextContentCollection m_Parts;
		private string m_sMessageId;
		private PlainHeaderAdder m_From;
		private TypedHeaderAdder m_Recipients;
		private FileContentCollection m_Attachments;
		private string m_sSubject;
		private string m_sPriority;
		private string m_sCustomHeaders;
		private System.Text.Encoding m_Charset;
		/// <summary>
		/// With None, every header is written except BCC, which needs the Bcc flag.
		/// </summary>
		private MimeOptions m_Options = MimeOptions.None;

		#endregion

		/// <summary>
		/// Constructor for the MimeWriter class.
		/// </summary>
		public MimeWriter()
		{
			m_From = new PlainHeaderAdder();
			m_Recipients = new TypedHeaderAdder();
			m_Attachments = new FileContentCollection();
			m_Parts = new TextContentCollection();

			// Encoded words in the subject, address display names and file names use this encoding
			// until Charset is changed, and its WebName appears in each encoded word.
			Charset = System.Text.Encoding.ASCII;
		}

		/// <summary>
		/// Writes the message components in MIME format to a file.
		/// </summary>
		/// <param name="sFileName">The path name of the file to write into. The file must not exist.</param>
		public void SaveToFile(string sFileName)
		{
			try
			{
				// CreateNew makes the constructor throw if the file already exists, and
				// FileShare.Read lets others read the file while it is being written.
				using (FileStream fileStream = new FileStream(sFileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.Read))
				{
					WriteTo(fileStream);
				}
			}
			catch (Exception exception)
			{
				// Any failure, whether opening the file or writing the message, is rethrown as
				// FileAccessException with the original exception as inner.
				throw new FileAccessException("Error creating file.", exception);
			}
		}

		/// <summary>
		/// Writes to a stream the message components in MIME format.
		/// </summary>
		/// <param name="sr">The stream to write into.</param>
		public void WriteTo(Stream sr)
		{
			// Every collection is rewound so that repeated writes start again from the first
			// entry.
			this.Recipients.Reset();
			this.From.Reset();
			this.Parts.Reset();
			this.Attachments.Reset();
			this.From.MoveNext();

			// StreamTransport is passed where an ISmtpConnection is expected, so the same header
			// and part writers serve both stream output and sending.
			StreamTransport oFeeder = new StreamTransport();
			oFeeder.AttachStream(sr);

			WriteHeaders(oFeeder, null);
			long nOffset = 0;
			// A null progress handler and a zero message size are passed, so nothing is reported
			// while writing to a stream.
			this.Generate(oFeeder, null, ref nOffset, 0);

			oFeeder.Flush();
			oFeeder.Dispose();
		}

		/// <summary>
		/// Writes headers and body to an open connection and passes oGenericParameter through to
		/// the progress handler.
		/// </summary>
		internal void Generate(ISmtpConnection oFeeder, ProgressHandler DataFeedProgress, ref long nOffset, long lTotal, object oGenericParameter)
		{
			this.Recipients.Reset();
			this.From.Reset();
			this.Parts.Reset();
			this.Attachments.Reset();
			this.From.MoveNext();

			// Send options are passed as null here, so the stored MessageId is not used, a new
			// Message-ID is generated, and no MessageId progress event is raised.
			WriteHeaders(oFeeder, null);

			// The offset is advanced by a fixed 400 before the first report; starting from 0, the
			// first progress call reports 400 of lTotal.
			nOffset = nOffset + 400;

			if (DataFeedProgress != null)
			{
				DataFeedProgress("", ProgressEvents.Progress, nOffset, lTotal, 0, oGenericParameter, 0L);
			}

			this.Generate(oFeeder, DataFeedProgress, ref nOffset, lTotal);
		}

		/// <summary>
		/// Containers nest outermost first: mixed when any file lacks the Inline flag, related when
		/// any file has it, alternative when there are two or more text parts. For example, one
		/// HTML body and one plain body with one inline image and one other file give mixed &gt;
		/// related &gt; alternative. The method always returns 0.
		/// </summary>
		private long Generate(ISmtpConnection oFeeder, ProgressHandler DataFeedProgress, ref long nOffset, long nMessageSize)
		{
			int nAttachmentCount = 0;
			// The return value counts files with the Inline flag, and nAttachmentCount receives
			// the count of all other files.
			int nInlineCount = CountFiles(out nAttachmentCount);

			oFeeder.WriteText("MIME-Version: 1.0\r\n", false);

			string sMixedBounder = null;

			if (nAttachmentCount > 0)
			{
				// The boundary header parameter leaves out the first two characters of the
				// generated string, while delimiter lines write it whole and closing delimiters
				// append "--".
				sMixedBounder = MessageEncoder.CreateMimeBoundary("");
				oFeeder.WriteText("Content-Type: multipart/mixed; \r\n\tboundary=\"", false);
				oFeeder.WriteText(sMixedBounder.Substring(2), false);
				oFeeder.WriteText("\"\r\n\r\n", false);
				oFeeder.WriteText(cMIMEMessage, false);
				oFeeder.WriteText(sMixedBounder, false);
				oFeeder.WriteText("\r\n", false);
			}

			string sRelatedBounder = null;

			if (nInlineCount > 0)
			{
				sRelatedBounder = MessageEncoder.CreateMimeBoundary("");
				oFeeder.WriteText("Content-Type: multipart/related; \r\n\tboundary=\"", false);
				oFeeder.WriteText(sRelatedBounder.Substring(2), false);
				oFeeder.WriteText("\"\r\n\r\n", false);

				// The preamble is written only once, under the outermost container.
				if (nAttachmentCount == 0)
				{
					oFeeder.WriteText(cMIMEMessage, false);
				}

				oFeeder.WriteText(sRelatedBounder + "\r\n", false);
			}

			string sAlternativeBounder = null;

			// A single text part gets no alternative container, so its headers follow the
			// enclosing delimiter directly.
			if (this.Parts.Count > 1)
			{
				sAlternativeBounder = MessageEncoder.CreateMimeBoundary("");
				oFeeder.WriteText("Content-Type: multipart/alternative; \r\n\tboundary=\"", false);
				oFeeder.WriteText(sAlternativeBounder.Substring(2), false);
				oFeeder.WriteText("\"\r\n\r\n", false);
				oFeeder.WriteText(sAlternativeBounder, false);
				oFeeder.WriteText("\r\n", false);
			}

			// The comparison in the loop is by reference, so it relies on GetLastItem returning
			// the same object that the enumeration yields.
			TextContentSource oLastPart = (TextContentSource)this.Parts.GetLastItem();

			foreach (TextContentSource oPart in this.Parts)
			{
				WritePart(oPart, oFeeder, DataFeedProgress, ref nOffset, nMessageSize);

				if (this.Parts.Count > 1)
				{
					oFeeder.WriteText(sAlternativeBounder, false);

					if (oPart == oLastPart) //last body part
					{
						oFeeder.WriteText("--", false);
					}

					oFeeder.WriteText("\r\n", false);
				}
			}

			// Inline files go inside related after the text parts, each preceded by the related
			// delimiter, and the related closing delimiter follows the last one.
			if (nInlineCount > 0)
			{
				foreach (FileContentSource oFile in this.Attachments)
				{
					if ((oFile.Flags & SourceFlags.Inline) != 0)
					{
						// This CRLF puts the delimiter on its own line after the preceding
						// content.
						oFeeder.WriteText("\r\n", false);
						oFeeder.WriteText(sRelatedBounder, false);
						oFeeder.WriteText("\r\n", false);
						WritePart(oFile, oFeeder, DataFeedProgress, ref nOffset, nMessageSize, this.Charset);
					}
				}

				oFeeder.WriteText("\r\n", false);
				oFeeder.WriteText(sRelatedBounder, false);
				oFeeder.WriteText("--\r\n", false);
			}

			// Non-inline files follow inside mixed as siblings of the related or alternative
			// block, and the mixed closing delimiter ends the message body.
			if (nAttachmentCount > 0)
			{
				foreach (FileContentSource oFile in this.Attachments)
				{
					if ((oFile.Flags & SourceFlags.Inline) == 0)
					{
						oFeeder.WriteText("\r\n", false);
						oFeeder.WriteText(sMixedBounder, false);
						oFeeder.WriteText("\r\n", false);
						WritePart(oFile, oFeeder, DataFeedProgress, ref nOffset, nMessageSize, this.Charset);
					}
				}

				oFeeder.WriteText("\r\n", false);
				oFeeder.WriteText(sMixedBounder, false);
				oFeeder.WriteText("--\r\n", false);
			}

			// The connection stays open: the caller ends the data and reads the reply.
			oFeeder.Flush();

			return 0;
		}

		/// <summary>
		/// Writes one file part: headers that SourceFlags can each suppress, a blank line, then the
		/// encoded content. When FromFile is clear, Path holds the content text itself rather than
		/// a file path. The method always returns 0.
		/// </summary>
		private long WritePart(FileContentSource oFile, ISmtpConnection writer, ProgressHandler DataFeedProgress, ref long nOffset, long nMessageSize, System.Text.Encoding oTextEncoding)
		{
			if ((oFile.Flags & SourceFlags.NoContentType) == 0)
			{
				writer.WriteText("Content-type: ", false);

				if ((oFile.Flags & SourceFlags.OctetStream) != 0)
				{
					writer.WriteText("application/octet-stream", false);
				}
				else
				{
					// The MIME type is looked up from the file name.
					writer.WriteText(MessageEncoder.GetMimeType(oFile.FileName), false);
				}

				writer.WriteText("\r\n", false);
			}

			if ((oFile.Flags & SourceFlags.NoTransferEncoding) == 0)
			{
				// QuotedPrintable is tested by equality and Base64 by bit, and any other encoding
				// value produces the 7bit header.
				if (oFile.Encoding == TransferEncoding.QuotedPrintable)
				{
					writer.WriteText("Content-Transfer-Encoding: quoted-printable\r\n", false);
				}
				else if ((oFile.Encoding & TransferEncoding.Base64) != 0)
				{
					writer.WriteText("Content-Transfer-Encoding: base64\r\n", false);
				}
				else
				{
					writer.WriteText("Content-Transfer-Encoding: 7bit\r\n", false);
				}
			}

			if ((oFile.Flags & SourceFlags.NoDescription) == 0)
			{
				writer.WriteText("Content-Description: ", false);
				writer.WriteText(EncodedWordEncode(oFile.FileName, oTextEncoding), false);
				writer.WriteText("\r\n", false);
			}

			if ((oFile.Flags & SourceFlags.NoDisposition) == 0)
			{
				// The filename is in encoded-word form when the name has control or non-ASCII
				// characters, otherwise it is the name as given.
				writer.WriteText("Content-Disposition: attachment;\r\n\tfilename=\"", false);
				writer.WriteText(EncodedWordEncode(oFile.FileName, oTextEncoding), false);
				writer.WriteText("\"\r\n", false);
			}

			// The text is written raw, so it must end with its own CRLF; otherwise the CRLF below
			// ends that header line instead of giving the blank line.
			if (oFile.CustomHeaders != null)
			{
				if (oFile.CustomHeaders.Length > 0)
				{
					writer.WriteText(oFile.CustomHeaders, false);
				}
			}

			// This blank line ends the part headers.
			writer.WriteText("\r\n", false);

			if (oFile.Encoding == TransferEncoding.SevenBit)
			{
				if ((oFile.Flags & SourceFlags.FromFile) == 0)
				{
					// We need to change any <CrLf>.<?> to <CrLf>..<?>
					writer.WriteText(oFile.Path.Replace("\r\n.", "\r\n.."), false);
					// The offset grows by the part size and, when a handler is set, is capped at
					// nMessageSize; for example, offset 900 with size 800 becomes 800 and is
					// reported as 800.
					nOffset = nOffset + oFile.GetSize();

					if (DataFeedProgress != null)
					{
						if (nOffset > nMessageSize)
						{
							nOffset = nMessageSize;
						}

						DataFeedProgress("", ProgressEvents.Progress, nOffset, nMessageSize, 0, 0, 0L);
					}
				}
				else
				{
					MessageEncoder.EncodeBinaryFile(oFile.Path, writer, DataFeedProgress, ref nOffset, nMessageSize);
				}
			}
			else if (oFile.Encoding == TransferEncoding.Base64)
			{
				if ((oFile.Flags & SourceFlags.FromFile) == 0)
				{
					// The text is converted with the system default encoding before base64, not
					// with Charset.
					MessageEncoder.EncodeBase64Text(oFile.Path, writer, DataFeedProgress, ref nOffset, nMessageSize, System.Text.Encoding.Default);
				}
				else
				{
					try
					{
						MessageEncoder.EncodeBase64File(oFile.Path, writer, DataFeedProgress, ref nOffset, nMessageSize);
					}
					catch (Exception exception)
					{
						// The new exception keeps the encoder's message but takes that exception's
						// own inner exception as its inner, not the caught exception.
						throw new FileAccessException(exception.Message, exception.InnerException);
					}
				}
			}
			else if (oFile.Encoding == TransferEncoding.QuotedPrintable)
			{
				if ((oFile.Flags & SourceFlags.FromFile) == 0)
				{
					MessageEncoder.EncodeQuotedPrintableText(oFile.Path, writer, DataFeedProgress, ref nOffset, nMessageSize, System.Text.Encoding.Default);
				}
				else
				{
					MessageEncoder.EncodeQuotedPrintableFile(oFile.Path, writer, DataFeedProgress, ref nOffset, nMessageSize);
				}
			}

			return 0;
		}

		/// <summary>
		/// Writes a text body part: Content-type with charset, an optional transfer-encoding
		/// header, custom headers, a blank line, the encoded content and a closing CRLF. Unlike
		/// file parts, no header is written for 7-bit, and text conversion uses the part's own
		/// Charset.
		/// </summary>
		private long WritePart(TextContentSource oPart, ISmtpConnection writer, ProgressHandler DataFeedProgress, ref long nOffset, long nMessageSize)
		{
			if ((oPart.Flags & SourceFlags.NoContentType) == 0)
			{
				writer.WriteText("Content-type: ", false);

				// text/plain is used when ContentType is null. The charset defaults to US-ASCII.
				if (oPart.ContentType == null)
				{
					writer.WriteText("text/plain", false);
				}
				else
				{
					writer.WriteText(oPart.ContentType, false);
				}

				writer.WriteText("; charset=", false);

				if (oPart.Charset == null)
				{
					writer.WriteText("US-ASCII", false);
				}
				else
				{
					// WebName gives the charset label, for example utf-8 for Encoding.UTF8.
					writer.WriteText(oPart.Charset.WebName, false);
				}

				writer.WriteText("\r\n", false);
			}

			if ((oPart.Flags & SourceFlags.NoTransferEncoding) == 0)
			{
				if (oPart.Encoding == TransferEncoding.QuotedPrintable)
				{
					writer.WriteText("Content-Transfer-Encoding: quoted-printable\r\n", false);
				}
				else if ((oPart.Encoding & TransferEncoding.Base64) != 0)
				{
					writer.WriteText("Content-Transfer-Encoding: base64\r\n", false);
				}
			}

			if (oPart.CustomHeaders != null)
			{
				if (oPart.CustomHeaders.Length > 0)
				{
					writer.WriteText(oPart.CustomHeaders, false);
				}
			}

			writer.WriteText("\r\n", false);

			if (oPart.Encoding == TransferEncoding.SevenBit)
			{
				if ((oPart.Flags & SourceFlags.FromFile) == 0)
				{
					// We need to change any <CrLf>.<?> to <CrLf>..<?>
					writer.WriteText(oPart.Path.Replace("\r\n.", "\r\n.."), false);
					nOffset = nOffset + oPart.GetSize();

					if (DataFeedProgress != null)
					{
						if (nOffset > nMessageSize)
						{
							nOffset = nMessageSize;
						}

						DataFeedProgress("", ProgressEvents.Progress, nOffset, nMessageSize, 0, 0, 0L);
					}
				}
				else
				{
					MessageEncoder.EncodeBinaryFile(oPart.Path, writer, DataFeedProgress, ref nOffset, nMessageSize);
				}
			}
			else if (oPart.Encoding == TransferEncoding.Base64)
			{
				if ((oPart.Flags & SourceFlags.FromFile) == 0)
				{
					// The text is converted with the part's Charset, the same encoding named in
					// the charset parameter above.
					MessageEncoder.EncodeBase64Text(oPart.Path, writer, DataFeedProgress, ref nOffset, nMessageSize, oPart.Charset);
				}
				else
				{
					MessageEncoder.EncodeBase64File(oPart.Path, writer, DataFeedProgress, ref nOffset, nMessageSize);
				}
			}
			else if (oPart.Encoding == TransferEncoding.QuotedPrintable)
			{
				if ((oPart.Flags & SourceFlags.FromFile) == 0)
				{
					MessageEncoder.EncodeQuotedPrintableText(oPart.Path, writer, DataFeedProgress, ref nOffset, nMessageSize, oPart.Charset);
				}
				else
				{
					MessageEncoder.EncodeQuotedPrintableFile(oPart.Path, writer, DataFeedProgress, ref nOffset, nMessageSize);
				}
			}

			// This trailing CRLF keeps the next alternative delimiter on its own line.
			writer.WriteText("\r\n", false);

			return 0;
		}

		/// <summary>
		/// Writes the top-level headers in the order From, To, CC, BCC, Message-ID, Date,
		/// X-Priority, Subject, then CustomHeaders. To, CC and BCC appear only when the recipients
		/// hold at least one entry of that kind. The method always returns 0.
		/// </summary>
		private long WriteHeaders(ISmtpConnection oFeeder, SmtpSendOptions oSendOptions)
		{
			// Each option flag suppresses its header, except Bcc, which must be set for BCC to
			// be written.
			if ((this.Options & MimeOptions.NoFrom) == 0)
			{
				oFeeder.WriteText("From: ", false);
				WriteAddresses(this.From, oFeeder, RecipientKind.From, this.Charset);
			}

			if ((this.Options & MimeOptions.NoRecipients) == 0)
			{
				if (this.Recipients.FindByType(RecipientKind.To) != null)
				{
					oFeeder.WriteText("To: ", false);
					WriteAddresses(this.Recipients, oFeeder, RecipientKind.To, this.Charset);
				}

				if (this.Recipients.FindByType(RecipientKind.Cc) != null)
				{
					oFeeder.WriteText("CC: ", false);
					WriteAddresses(this.Recipients, oFeeder, RecipientKind.Cc, this.Charset);
				}

				if ((this.Options & MimeOptions.Bcc) != 0)
				{
					if (this.Recipients.FindByType(RecipientKind.Bcc) != null)
					{
						oFeeder.WriteText("BCC: ", false);
						WriteAddresses(this.Recipients, oFeeder, RecipientKind.Bcc, this.Charset);
					}
				}
			}

			if ((this.Options & MimeOptions.NoMessageId) == 0)
			{
				oFeeder.WriteText("Message-ID: <", false);

				// MessageId is used only with send options; WriteTo passes null,
				// so it always generates one.
				if (oSendOptions != null && this.MessageId.Length > 0)
				{
					oFeeder.WriteText(this.MessageId, false);
				}
				else
				{
					string sDomain = "";
					// From is rewound and advanced so that Current is its first entry, whatever
					// position WriteAddresses left it in.
					this.From.Reset();
					this.From.MoveNext();
					HeaderEntry oSender = (HeaderEntry)this.From.Current;
					int nAt = oSender.Name.LastIndexOf("@");

					if (nAt != -1)
					{
						sDomain = oSender.Name.Substring(nAt);
					}

					string sMessageId = MessageEncoder.CreateUniqueId(sDomain);

					if (oSendOptions != null && oSendOptions.Progress != null)
					{
						// The generated id is reported with ProgressEvents.MessageId before it is
						// written.
						oSendOptions.Progress(sMessageId, ProgressEvents.MessageId, 0, 0, 0, oSendOptions.UserState, 0L);
					}

					oFeeder.WriteText(sMessageId, false);
				}

				oFeeder.WriteText(">\r\n", false);
			}

			if ((this.Options & MimeOptions.NoDate) == 0)
			{
				DateTime oNow = DateTime.Now;
				// A new DateTimeFormatInfo is culture-independent, so day and month names are
				// English abbreviations whatever the current culture.
				System.Globalization.DateTimeFormatInfo oFormat = new System.Globalization.DateTimeFormatInfo();
				string sDate = oNow.ToString("ddd, dd MMM yyyy HH':'mm':'ss", oFormat);
				TimeSpan oUtcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(oNow);
				// An offset of +5:30 gives "05", then "+05", then "30", so "+0530". An offset of
				// -3:30 gives "-03" from the negative hours and Math.Abs(-30) gives "30", so
				// "-0330".
				string sZone = oUtcOffset.Hours.ToString("d2");

				if (!sZone.StartsWith("+") && !sZone.StartsWith("-"))
				{
					sZone = "+" + sZone;
				}

				oFeeder.WriteText("Date: " + sDate + " " + sZone + Math.Abs(oUtcOffset.Minutes).ToString("d2") + "\r\n", false);
			}

			if (this.Priority != null)
			{
				if (this.Priority.Length > 0)
				{
					// The priority is written exactly as set through SetPriority, without
					// encoding.
					oFeeder.WriteText("X-Priority: " + this.Priority + "\r\n", false);
				}
			}

			if (this.Subject != null)
			{
				if (this.Subject.Length > 0)
				{
					oFeeder.WriteText("Subject: " + EncodedWordEncode(this.Subject, this.Charset) + "\r\n", false);
				}
			}

			if (this.CustomHeaders != null)
			{
				if (this.CustomHeaders.Length > 0)
				{
					oFeeder.WriteText(this.CustomHeaders, false);
				}
			}

			return 0;
		}

		/// <summary>
		/// Each file counts once, by its Inline flag; for example, two inline images and one other
		/// file return 2 with nAttachmentCount 1.
		/// </summary>
		private int CountFiles(out int nAttachmentCount)
		{
			int nInlineCount = 0;
			nAttachmentCount = 0;

			foreach (FileContentSource oFile in this.Attachments)
			{
				if ((oFile.Flags & SourceFlags.Inline) != 0)
				{
					++nInlineCount;
				}
				else
				{
					++nAttachmentCount;
				}
			}

			return nInlineCount;
		}

		/// <summary>
		/// Writes each entry of kind eKind as its encoded Value in quotes followed by Name in angle
		/// brackets, or Name alone when Value is null or empty. Entries are separated by a comma
		/// and tab, then a line break, then three spaces of indent; for example, To entries a and b
		/// give a line for a ending in ",\t" and an indented line for b.
		/// </summary>
		private void WriteAddresses(AddressCollection oAddresses, ISmtpConnection oFeeder, RecipientKind eKind, System.Text.Encoding oEncoding)
		{
			// The collection is its own enumerator, so it is rewound before the foreach.
			oAddresses.Reset();

			foreach (HeaderEntry oEntry in oAddresses)
			{
				if (oEntry.Kind != eKind)
				{
					continue;
				}

				if (oEntry.Value != null && oEntry.Value.Length > 0)
				{
					oFeeder.WriteText("\"" + EncodedWordEncode(oEntry.Value, oEncoding) + "\" ", false);
				}

				if (oEntry.Name != null && oEntry.Value != null && oEntry.Value.Length > 0)
				{
					oFeeder.WriteText("<" + oEntry.Name + ">", false);
				}
				else if (oEntry.Name != null)
				{
					oFeeder.WriteText(oEntry.Name, false);
				}

				// FindByType scans from the end, so it returns the last entry of this kind, and
				// the reference comparison keeps the separator off that entry.
				object oLastEntry = oAddresses.FindByType(eKind);

				if (oEntry != oLastEntry)
				{
					oFeeder.WriteText(",\t", false);
				}

				oFeeder.WriteText("\r\n", true);

				if (oEntry != oLastEntry)
				{
					oFeeder.WriteText("   ", false);
				}
			}
		}

		/// <summary>
		/// Encodes a string as an RFC2047 encoded-word
		/// </summary>
		/// <param name="value">The string to encode</param>
		/// <param name="enc">The encoding to use with the data</param>
		/// <returns>Encoded string ready for the generator</returns>
		public string EncodedWordEncode(string value, System.Text.Encoding enc)
		{
			bool unicode = false;
			string localString = value;

			#region check for string unicode
			// The string needs encoding when any character is below 32 or above 127; otherwise it
			// is returned unchanged, so "Report" stays as it is.
			for (int i=0;i<localString.Length;i++)
			{
				char c = localString[i];
				
				if (c > 127)
				{
					unicode = true;
					break;
				}
				if (c < 32)
				{
					unicode = true;
					break;
				}
			}
            #endregion

            if (unicode)
			{
				System.Text.StringBuilder buffer = new System.Text.StringBuilder();
				// Each word takes whole characters up to 50 encoded bytes, so no character is split
				// between two words. For example, 120 one-byte characters give 3 words of 50, 50 and
				// 20 bytes.
				int currIndex = 0;
				while (currIndex < value.Length)
				{
					int length = 1;
					// The chunk grows while one more character keeps its encoded size within 50
					// bytes, and the first character is always taken even if it alone exceeds 50
					// bytes.
					while (currIndex + length < value.Length && enc.GetByteCount(value.Substring(currIndex, length + 1)) <= 50)
						length++;
					// A surrogate pair stays together in one word.
					if (length > 1 && currIndex + length < value.Length && char.IsLowSurrogate(value[currIndex + length]))
						length--;
					// Each word has the form =?charset?B?base64?= with the encoding's WebName as
					// charset.
					buffer.Append("=?" + enc.WebName + "?B?" + Convert.ToBase64String(enc.GetBytes(value.Substring(currIndex, length))) + "?=");
					currIndex += length;
					if (currIndex < value.Length)
					{
						// Every word after the first goes on a folded continuation line.
						buffer.Append("\r\n\t");				
					}
				}
				return buffer.ToString();
			}
			return value;
		}

		#region Properties
		/// <summary>
		/// Selects which parts of the header are left out.
		/// </summary>
		public MimeOptions Options
		{
			get { return m_Options; }
			set { m_Options = value; }
		}

		/// <summary>
		/// Collection of message bodies.
		/// </summary>
		public TextContentCollection Parts
		{
			get { return m_Parts; }
		}

		/// <summary>
		/// Message-ID written when the message is sent with send options.
		/// </summary>
		public string MessageId
		{
			get { return m_sMessageId; }
			set { m_sMessageId = value; }
		}

		/// <summary>
		/// Sender addresses.
		/// </summary>
		public PlainHeaderAdder From
		{
			get { return m_From; }
		}

		/// <summary>
		/// To, CC and BCC addresses.
		/// </summary>
		public TypedHeaderAdder Recipients
		{
			get { return m_Recipients; }
		}

		/// <summary>
		/// Collection of inline and attached files.
		/// </summary>
		public FileContentCollection Attachments
		{
			get { return m_Attachments; }
		}

		/// <summary>
		/// Subject of the message.
		/// </summary>
		public string Subject
		{
			get { return m_sSubject; }
			set { m_sSubject = value; }
		}

		/// <summary>
		/// Composed value of priority.
		/// </summary>
		public string Priority
		{
			get { return m_sPriority; }
		}

		/// <summary>
		/// Sets the composed value of priority.
		/// </summary>
		public void SetPriority(string sPriority)
		{
			m_sPriority = sPriority;
		}

		/// <summary>
		/// Additional header text written as it stands after the other headers.
		/// </summary>
		public string CustomHeaders
		{
			get { return m_sCustomHeaders; }
			set { m_sCustomHeaders = value; }
		}

		/// <summary>
		/// The encoding used for encoded words in headers and file names.
		/// </summary>
		public System.Text.Encoding Charset
		{
			get { return m_Charset; }
			set { m_Charset = value; }
		}
		#endregion

		/// <summary>
		/// Values combine as bits, and WriteHeaders tests NoFrom, NoRecipients, Bcc, NoMessageId
		/// and NoDate each separately.
		/// </summary>
		[Flags]
		internal enum MimeOptions : int
		{
			None = 0,
			NoFrom = 1,
			NoDate = 2,
			NoMessageId = 4,
			NoRecipients = 8,
			NoAuth = 16,
			Bcc = 32,
		}
	}
}
