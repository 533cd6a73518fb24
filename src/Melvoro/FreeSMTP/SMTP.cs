using System.Collections.Generic;
using Melvoro.EasyMail.Internal;
using Melvoro.EasyMail.Internal.SMTP;

namespace Melvoro.FreeSMTP
{
    /// <summary>
    /// Progress of a send: the bytes sent so far and the estimated total.
    /// </summary>
    public delegate void SMTPStatus(long TotalSent, long TotalSize);

    /// <summary>
    /// Sends an EmailMessage through the SMTP engine to the first of SMTPServers, port 25.
    /// </summary>
    public class SMTP
    {
        public List<string> SMTPServers { get; } = new List<string>();

        /// <summary>
        /// Path of the session log; null writes no log.
        /// </summary>
        public string LogFile { get; set; }

        public event SMTPStatus SMTPStatus;

        public void Send(EmailMessage message)
        {
            Send(message, new SmtpSession(null));
        }

        internal void Send(EmailMessage message, SmtpSession session)
        {
            MimeWriter writer = new MimeWriter();
            writer.Charset = System.Text.Encoding.UTF8;
            writer.Subject = message.Subject;
            writer.From.Add(message.From.Email, message.From.Name);
            foreach (Recipient recipient in message.Recipients)
            {
                writer.Recipients.Add(recipient.Email, recipient.Name,
                    recipient.Type == RecipientType.To ? RecipientKind.To : recipient.Type == RecipientType.CC ? RecipientKind.Cc : RecipientKind.Bcc);
            }
            foreach (BodyPart part in message.BodyParts)
            {
                writer.Parts.Add(new TextContentSource { Path = part.Text, Charset = System.Text.Encoding.UTF8, Encoding = TransferEncoding.QuotedPrintable });
            }

            SmtpSendOptions options = new SmtpSendOptions();
            options.Progress = OnProgress;
            try
            {
                session.SetLogFilePath(LogFile);
                session.ConnectAndGreet(SMTPServers[0], 25, System.Net.Dns.GetHostName(), 0);
                session.SendEnvelope(writer, 0, options);
            }
            catch (FileAccessException ex)
            {
                throw new FileIOException(ex.Message, ex);
            }
            catch (ConnectionFaultException ex)
            {
                throw new SMTPConnectionException(ex.Message, ex);
            }
            catch (ProtocolFaultException ex)
            {
                throw new SMTPProtocolException(ex.Message, ex);
            }
            finally
            {
                session.CloseLogFile();
            }
        }

        // A refused recipient fails the send.
        private long OnProgress(string text, ProgressEvents progressEvent, object value, long total, long reserved, object userState, long reservedLong)
        {
            if (progressEvent == ProgressEvents.RecipientFailed)
            {
                return 1;
            }
            if (progressEvent == ProgressEvents.Progress && SMTPStatus != null)
            {
                SMTPStatus(System.Convert.ToInt64(value), total);
            }
            return 0;
        }
    }
}
