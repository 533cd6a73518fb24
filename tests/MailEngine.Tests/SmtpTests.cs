using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Melvoro.EasyMail.Internal;
using Melvoro.EasyMail.Internal.SMTP;
using Melvoro.FreeSMTP;
using Xunit;

namespace MailEngine.Tests
{
    /// <summary>
    /// Drives the facade and the engine against an SMTP peer on 127.0.0.1. Sending begins behind
    /// the licence check, so the session is created past it here, in the tests alone.
    /// </summary>
    public class SmtpTests
    {
        // The engine connects to port 25; this socket goes to the peer's port instead.
        class PortSocket : SmtpSocket, ISmtpConnection
        {
            public int Port;
            long ISmtpConnection.ConnectToHost(string host, int port) { return ConnectToHost(host, Port); }
        }

        static SmtpSession Session(int port)
        {
            SmtpSession session = (SmtpSession)FormatterServices.GetUninitializedObject(typeof(SmtpSession));
            typeof(SmtpSession).GetField("licensed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, true);
            session.Connection = new PortSocket { Port = port };
            return session;
        }

        // Answers each command in one write; mailFromReply is the reply to MAIL FROM. With
        // pipelined > 0 it offers PIPELINING and holds the MAIL FROM and RCPT TO replies until that
        // many RCPT TO lines came, then writes them in one packet, the first recipient's as 251.
        static TcpListener Peer(StringBuilder received, string mailFromReply, int pipelined = 0)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string held = "";
                    int rcpts = 0;
                    Action<string> reply = text => { byte[] b = Encoding.ASCII.GetBytes(held + text + "\r\n"); held = ""; stream.Write(b, 0, b.Length); };
                    reply("220 peer ready");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lock (received) received.Append(line).Append("\n");
                        if (line.StartsWith("MAIL FROM") && pipelined > 0) held += mailFromReply + "\r\n";
                        else if (line.StartsWith("MAIL FROM")) reply(mailFromReply);
                        else if (line.StartsWith("EHLO") && pipelined > 0) reply("250-peer\r\n250 PIPELINING");
                        else if (line.StartsWith("RCPT") && pipelined > 0)
                        {
                            string answer = ++rcpts == 1 ? "251 forwarded" : "250 ok";
                            if (rcpts < pipelined) held += answer + "\r\n";
                            else reply(answer);
                        }
                        else if (line == "DATA")
                        {
                            reply("354 go ahead");
                            while ((line = reader.ReadLine()) != null && line != ".")
                                lock (received) received.Append(line).Append("\n");
                            reply("250 queued");
                        }
                        else if (line == "QUIT") { reply("221 bye"); break; }
                        else reply("250 ok");
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static EmailMessage Message()
        {
            EmailMessage message = new EmailMessage { Subject = "Greetings" };
            message.From.Email = "bob@x.org";
            message.From.Name = "Bob";
            message.BodyParts.Add("Hello Ann", BodyPartFormat.Plain);
            message.Recipients.Add("ann@x.org", "Ann", RecipientType.To);
            message.Recipients.Add("cid@x.org", "Cid", RecipientType.CC);
            message.Recipients.Add("dan@x.org", "Dan", RecipientType.BCC);
            return message;
        }

        [Fact]
        public void SendWritesEnvelopeHeadersAndBody()
        {
            StringBuilder received = new StringBuilder();
            TcpListener listener = Peer(received, "250 ok");
            SMTP smtp = new SMTP();
            smtp.SMTPServers.Add("127.0.0.1");
            List<long[]> status = new List<long[]>();
            smtp.SMTPStatus += (sent, total) => status.Add(new[] { sent, total });

            smtp.Send(Message(), Session(((IPEndPoint)listener.LocalEndpoint).Port));
            listener.Stop();
            string dialog = received.ToString();

            Assert.Contains("MAIL FROM:<bob@x.org>", dialog);
            Assert.Contains("RCPT TO:<ann@x.org>", dialog);
            Assert.Contains("RCPT TO:<cid@x.org>", dialog);
            Assert.Contains("RCPT TO:<dan@x.org>", dialog);
            string data = dialog.Substring(dialog.IndexOf("DATA\n"));
            Assert.Contains("From:", data);
            Assert.Contains("bob@x.org", data);
            Assert.Contains("ann@x.org", data);
            Assert.Contains("cid@x.org", data);
            Assert.DoesNotContain("dan@x.org", data);
            Assert.Contains("Subject: Greetings", data);
            Assert.Contains("Hello Ann", data);
            long[] last = status[status.Count - 1];
            Assert.Equal(last[1], last[0]);
        }

        [Fact]
        public void PipelinedSendReadsEveryReplyAndLeavesOutUnofferedDsn()
        {
            StringBuilder received = new StringBuilder();
            TcpListener listener = Peer(received, "250 ok", 3);
            SmtpSession session = Session(((IPEndPoint)listener.LocalEndpoint).Port);
            session.SetTimeoutSeconds(5);
            MimeWriter writer = new MimeWriter();
            writer.From.Add("bob@x.org", "Bob");
            foreach (string name in new[] { "ann", "cid", "dan" })
                writer.Recipients.Add(name + "@x.org", name, RecipientKind.To);
            writer.Parts.Add(new TextContentSource { Path = "Hello all", Charset = Encoding.UTF8, Encoding = TransferEncoding.QuotedPrintable });

            session.ConnectAndGreet("127.0.0.1", 25, "me", 0);
            session.SendEnvelope(writer, 0, new SmtpSendOptions { UsePipelining = true, EnvelopeId = "e1" });
            session.Disconnect();
            listener.Stop();

            Assert.Contains("MAIL FROM:<bob@x.org>\n", received.ToString());
            Assert.Contains("Hello all", received.ToString());
        }

        [Fact]
        public void EncodedWordsKeepEachCharacterWhole()
        {
            string subject = "a" + new string('\u00fc', 30);
            string[] words = new MimeWriter().EncodedWordEncode(subject, Encoding.UTF8).Split(new[] { "\r\n\t" }, StringSplitOptions.None);
            Assert.Equal(subject, string.Concat(words.Select(word =>
                Encoding.UTF8.GetString(Convert.FromBase64String(word.Substring(10, word.Length - 12))))));
        }

        [Fact]
        public void MissingBase64BodyFileFailsTheMessage()
        {
            MimeWriter writer = new MimeWriter();
            writer.From.Add("bob@x.org", "Bob");
            writer.Parts.Add(new TextContentSource { Path = "/tmp/no-such-body-file.bin", Flags = SourceFlags.FromFile, Encoding = TransferEncoding.Base64 });
            Assert.Throws<FileAccessException>(() => writer.WriteTo(new MemoryStream()));
        }

        [Fact]
        public void RefusedSenderIsProtocolException()
        {
            StringBuilder received = new StringBuilder();
            TcpListener listener = Peer(received, "550 not here");
            SMTP smtp = new SMTP();
            smtp.SMTPServers.Add("127.0.0.1");
            Assert.Throws<SMTPProtocolException>(() => smtp.Send(Message(), Session(((IPEndPoint)listener.LocalEndpoint).Port)));
            listener.Stop();
        }

        [Fact]
        public void NoServerIsConnectionException()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            SMTP smtp = new SMTP();
            smtp.SMTPServers.Add("127.0.0.1");
            Assert.Throws<SMTPConnectionException>(() => smtp.Send(Message(), Session(port)));
        }
    }
}
