using System;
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
        public void StringEnvironValuesGetReplacesSetVariablesOnly()
        {
            Environment.SetEnvironmentVariable("MAILENGINE_TEST_DIR", "/home/u");
            Assert.Equal("/home/u/a.xml %MAILENGINE_UNSET%",
                JF_ToolsString.StringEnvironValuesGet("%mailengine_test_dir%/a.xml %MAILENGINE_UNSET%"));
        }
    }
}
