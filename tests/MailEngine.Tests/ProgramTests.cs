using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using VALSALOR.MailEngine.DomainModel;
using Xunit;

namespace MailEngine.Tests
{
    /// <summary>
    /// Runs the program as a user does: mono, the built exe and its switches.
    /// </summary>
    public class ProgramTests
    {
        internal static string Run(string input, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono")
            {
                Arguments = "\"" + new Uri(typeof(VALSALOR.MailEngine.CMDClient.MailEngine_CmdClient_cls).Assembly.CodeBase).LocalPath + "\" "
                            + string.Join(" ", args.Select(a => "\"" + a + "\"")),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }

        static string NewXmlPath()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        }

        static MailData_cls ReadXml(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return (MailData_cls)new XmlSerializer(typeof(MailData_cls)).Deserialize(stream);
        }

        [Fact]
        public void HelpAndUnknownArgumentPrintHelpText()
        {
            foreach (string arg in new[] { "-Help", "-NoSuchSwitch" })
            {
                string output = Run("", arg);
                Assert.Contains("Help   :VALSALOR MailEngine CmdClient", output);
                Assert.Contains("Version:1.0.0.0", output);
                Assert.Contains("-MailDataXMLFile", output);
            }
        }

        [Fact]
        public void VerbosePrintsArgumentsAndResults()
        {
            string output = Run("", "-Subject", "Hi", "-Verbose");
            Assert.Contains("CommandLineArgs transmitted:", output);
            Assert.Contains(" -Subject=[Hi]", output);
            Assert.Contains("Result MailData  : OK", output);
            Assert.Contains("Result MailAction: OK", output);
        }

        [Fact]
        public void PauseWaitsForKey()
        {
            string output = Run("\n", "-Subject", "Hi", "-Pause");
            Assert.Contains("Pause is aktive", output);
        }

        [Fact]
        public void SecondRunAddsToXmlFileOfFirst()
        {
            string path = NewXmlPath();
            Run("", "-MailDataXMLFile", path, "-Sender", "Bob Smith##bob@x.org", "-Subject", "Hello",
                "-BodyTextAppendNewLine", "line1", "-RecToAdd", "a@x.org##Ann", "-RecCcAdd", "c@x.org");
            Run("", "-MailDataXMLFile", path, "-RecBcAdd", "Dan##d@x.org", "-BodyTextAppendNewLine", "line2");
            MailData_cls data = ReadXml(path);
            File.Delete(path);

            Assert.Equal("bob@x.org", data.Sender.MailAddress);
            Assert.Equal("Bob Smith", data.Sender.RealName);
            Assert.Equal("Hello", data.Content.Subject);
            Assert.Contains("line1", data.Content.BodyText);
            Assert.Contains("line2", data.Content.BodyText);
            Assert.Equal(new[] { "ToRec Ann a@x.org", "CcRec  c@x.org", "BcRec Dan d@x.org" },
                data.Recipients.Select(r => r.RecipentType + " " + r.RealName + " " + r.MailAddress));
        }

        [Fact]
        public void SenderParseForms()
        {
            string path = NewXmlPath();
            foreach (string[] form in new[] { new[] { "bob@x.org##Bob", "Bob" }, new[] { "bob@x.org", "" } })
            {
                Run("", "-MailDataXMLFile", path, "-Sender", form[0]);
                MailData_cls data = ReadXml(path);
                Assert.Equal("bob@x.org", data.Sender.MailAddress);
                Assert.Equal(form[1], data.Sender.RealName);
            }
            File.Delete(path);
        }

        [Fact]
        public void ClearEmptiesLoadedData()
        {
            string path = NewXmlPath();
            Run("", "-MailDataXMLFile", path, "-Sender", "bob@x.org", "-RecToAdd", "a@x.org", "-BodyTextAppendNewLine", "x");
            Run("", "-MailDataXMLFile", path, "-Clear", "-Subject", "S2");
            MailData_cls data = ReadXml(path);
            File.Delete(path);

            Assert.Empty(data.Recipients);
            Assert.True(string.IsNullOrEmpty(data.Sender.MailAddress));
            Assert.True(string.IsNullOrEmpty(data.Content.BodyText));
            Assert.Equal("S2", data.Content.Subject);
        }

        [Fact]
        public void BodyTextReadFromFileAndAppend()
        {
            string path = NewXmlPath();
            string body = Path.GetTempFileName();
            File.WriteAllText(body, "from file");
            Run("", "-MailDataXMLFile", path, "-BodyTextAppendNewLine", "old", "-BodyTextReadFromFile", body);
            Assert.Equal("from file", ReadXml(path).Content.BodyText);
            Run("", "-MailDataXMLFile", path, "-BodyTextReadFromFileAppendToBodyText", body);
            Assert.Equal("from filefrom file", ReadXml(path).Content.BodyText.Replace("\r", "").Replace("\n", ""));
            File.Delete(path);
            File.Delete(body);
        }

        [Fact]
        public void MissingBodyFileGivesErrorResult()
        {
            string output = Run("", "-BodyTextReadFromFile", "/tmp/no-such-body-file.txt", "-Verbose");
            Assert.Contains("Result MailData  : --- Ex.Details:", output);
            Assert.Contains("FileNotFound", output);
        }

        [Fact]
        public void MailSendWithoutServerReportsServerTypeNotSet()
        {
            string output = Run("", "-MailSend", "-Verbose");
            Assert.Contains("Result MailAction: --- Err: Msg:[MailServerType: Not set", output);
        }

        [Fact]
        public void MailSendStopsAtLicenceCheck()
        {
            string output = Run("", "-SmtpServer", "127.0.0.1", "-Sender", "bob@x.org", "-RecToAdd", "a@x.org", "-MailSend", "-Verbose");
            Assert.Contains("Result MailAction: --- Ex.Details:", output);
            Assert.Contains("Error invalid signature key.", output);
        }
    }
}
