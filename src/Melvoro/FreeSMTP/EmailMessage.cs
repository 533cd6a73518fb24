using System;
using System.Collections.Generic;

namespace Melvoro.FreeSMTP
{
    public enum BodyPartFormat { Plain }

    public enum RecipientType { To, CC, BCC }

    /// <summary>
    /// A mail address with its display name.
    /// </summary>
    public class EmailAddress
    {
        public string Email { get; set; }
        public string Name { get; set; }
    }

    public class Recipient : EmailAddress
    {
        public RecipientType Type { get; set; }
    }

    public class RecipientCollection : List<Recipient>
    {
        public void Add(string email, string name, RecipientType type)
        {
            Add(new Recipient { Email = email, Name = name, Type = type });
        }
    }

    public class BodyPart
    {
        public string Text { get; set; }
        public BodyPartFormat Format { get; set; }
    }

    public class BodyPartCollection : List<BodyPart>
    {
        public void Add(string text, BodyPartFormat format)
        {
            Add(new BodyPart { Text = text, Format = format });
        }
    }

    /// <summary>
    /// A message to send: subject, plain text bodies, sender and recipients.
    /// </summary>
    public class EmailMessage
    {
        public string Subject { get; set; }
        public BodyPartCollection BodyParts { get; } = new BodyPartCollection();
        public EmailAddress From { get; } = new EmailAddress();
        public RecipientCollection Recipients { get; } = new RecipientCollection();
    }

    public class FileIOException : Exception
    {
        public FileIOException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class SMTPConnectionException : Exception
    {
        public SMTPConnectionException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class SMTPProtocolException : Exception
    {
        public SMTPProtocolException(string message, Exception innerException) : base(message, innerException) { }
    }
}
