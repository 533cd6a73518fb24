using System;
using System.IO;
using System.Linq;
using VALSALOR.MailEngine;
using VALSALOR.MailEngine.DomainModel;
using VALSALOR.Tools;
using Xunit;

namespace MailEngine.Tests
{
    public class RulesTests
    {
        [Fact]
        public void RecipientAddUpdatesExistingAddressInsteadOfAddingIt()
        {
            MailIplementsContracts contracts = new MailIplementsContracts();
            contracts.RecipientAdd("a@x.org", "Ann", RecipientType.ToRec);
            contracts.RecipientAdd("A@X.org", "Other", RecipientType.CcRec);
            Assert.Equal("ToRec Ann a@x.org", Describe(contracts));

            contracts.RecipientAdd("A@X.org", "Blind", RecipientType.BcRec);
            Assert.Equal("BcRec Blind A@X.org", Describe(contracts));

            contracts.RecipientAdd("a@x.org", "Copy", RecipientType.CcRec);
            Assert.Equal("CcRec Copy a@x.org", Describe(contracts));
        }

        static string Describe(MailIplementsContracts contracts)
        {
            return string.Join("|", contracts.MailData_Obj.Recipients.Select(r => r.RecipentType + " " + r.RealName + " " + r.MailAddress));
        }

        [Fact]
        public void LoadIntoCallersMailDataReplacesIt()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            MailIplementsContracts contracts = new MailIplementsContracts();
            contracts.ContentSet("Saved", "");
            contracts.MailData_WriteToXML_DPNE(path);
            MailData_cls data = new MailData_cls();
            contracts.MailContent_MailData_LoadFromXMLFile(ref data, path);
            File.Delete(path);
            Assert.Equal("Saved", data.Content.Subject);
        }

        [Fact]
        public void EveryTimeDoEvaluateWithoutValuesFollowsTheInterval()
        {
            Assert.True(JF_Tools.EveryTimeDoEvaluate(100, 50));
            Assert.False(JF_Tools.EveryTimeDoEvaluate(9, 50));
        }

        [Fact]
        public void CompareArraysWithNullEntries()
        {
            Assert.True(JF_Tools.CompareArrays(new[] { null, "a" }, new[] { null, "a" }));
            Assert.False(JF_Tools.CompareArrays(new[] { null, "a" }, new[] { "b", "a" }));
        }

        [Fact]
        public void FileViewsAndFailedSave()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "a\r\n\r\n; note\r\nb ; remark\r\n");
            JF_ToolsFile.JF_FileProcessing_cls file = new JF_ToolsFile.JF_FileProcessing_cls(path);
            file.FileReadAllText();
            File.Delete(path);
            // Each lines view is read before its string view.
            Assert.Equal(3, file.ListOfString_LinesWithOutEmpty_TextLines.Count);
            Assert.Equal("a\r\n; note\r\nb ; remark", file.ListOfString_LinesWithOutEmpty_TextString);
            Assert.Equal(2, file.ListOfString_LinesWithOutEmptyOrCommentOut_TextLines.Count);
            Assert.Equal("a\r\nb ; remark", file.ListOfString_LinesWithOutEmptyOrCommentOut_TextString);
            Assert.Equal(2, file.ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines.Count);
            Assert.Equal("a\r\nb", file.ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString);

            file.FileWriteAllText("/no-such-dir/out.txt", false);
            Assert.False(file.Result.ReturnBol);
            Assert.Equal(4, file.nLines);
        }

        class Letter : PropertyChangedNotifyingBase
        {
            public int Code { get { return GetValue<int>(); } set { SetValue(value); } }
            public char AsLetter { get { return GetValue<char>(nameof(Code)); } }
        }

        [Fact]
        public void StoredValueIsConvertedWhenReadAsOtherType()
        {
            Assert.Equal('A', new Letter { Code = 65 }.AsLetter);
        }

        [Fact]
        public void ResultFormatsAsItsSummary()
        {
            Assert.Equal("OK", string.Format("{0}", new JF_Return_cls()));
        }

        [Fact]
        public void PathInsertAddsParentOfExistingEntry()
        {
            string oldPath = Environment.GetEnvironmentVariable("PATH");
            try
            {
                Environment.SetEnvironmentVariable("PATH", "/opt/mailengine/bin:" + oldPath);
                Assert.EndsWith(":/opt/mailengine", JF_Tools_OS.JF_PathInsertPathPart("/opt/mailengine", true));
                Assert.EndsWith(":/opt/mailengine", Environment.GetEnvironmentVariable("PATH"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", oldPath);
            }
        }

        [Fact]
        public void StringEnvironValuesGetReplacesSetVariablesOnly()
        {
            Environment.SetEnvironmentVariable("MAILENGINE_TEST_DIR", "/home/u");
            Assert.Equal("/home/u/a.xml %MAILENGINE_UNSET%",
                JF_ToolsString.StringEnvironValuesGet("%mailengine_test_dir%/a.xml %MAILENGINE_UNSET%"));
        }
    }
}
