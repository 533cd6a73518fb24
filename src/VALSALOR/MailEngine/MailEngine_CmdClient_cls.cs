using System;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Practices.Unity;
using ralfw.Unity;
 
using VALSALOR.MailEngine.ComponentMapper;
using VALSALOR.MailEngine.Contracts;
using VALSALOR.MailEngine.DomainModel;
using static VALSALOR.MailEngine.DomainModel.Recipients;

// for Environment Variables %...% - Usage: JF_ToolsString.StringEnvironValuesGet("%Userprofile%")
using VALSALOR.Tools;

using VALSALOR.MailEngine.CMDClient;    // for CLI Param Attribute

namespace VALSALOR.MailEngine
{
    namespace CMDClient
    {
        /// <summary>
        /// Entry class. All the work is done by the nested MainAppl_cls; this class only starts it.
        /// </summary>
        public class MailEngine_CmdClient_cls
        {
            
            private class MainAppl_cls
            {


                // -------------- Config -------------- Config -------------- Config --------------
                #region Config

                private MailEngine_CmdClient_CommandLineArgs_cls MyAppl_CmdArgs;

                #endregion
                // -------------- Config -------------- Config -------------- Config --------------


                public MainAppl_cls()
                {
                    // Building the args object reads and parses the command line at once, so every
                    // argument value is fixed before Main runs.
                    MyAppl_CmdArgs = new MailEngine_CmdClient_CommandLineArgs_cls();
                }



                public void Main()
                {
                    
                    // This must run before the Resolve calls below, which take the three contracts
                    // from the shared container.
                    MailEngine_ComponentMapper_cls.Map();

                    IMailData MyMailDataContract = ContainerProvider.Get().Resolve<IMailData>();
                    IMailServerConfig MyMailServerConfigServiceContract = ContainerProvider.Get().Resolve<IMailServerConfig>();
                    IMailAction MyMailActionServiceContract = ContainerProvider.Get().Resolve<IMailAction>();

                    MailEngine_CmdClient_CommandLineArgs_cls ArgsRead = MyAppl_CmdArgs;

                    // Help does not end the run, so the steps below still execute for whatever was
                    // given. With no recognised argument every value keeps its default and nothing
                    // else happens.
                    if (ArgsRead.Help | (ArgsRead.hasAnyValideArguments == false))
                    {

                        Console.WriteLine(MyAppl_CmdArgs.HelpAutoDocu);

                    }

                    if (ArgsRead.Verbose)
                    {

                        Console.WriteLine(MyAppl_CmdArgs.CommandLineArgsInfoAbout);

                    }

                    // The file is loaded first and written back after all edits, so changes from
                    // this run accumulate in it. -Clear comes after the load and empties what was
                    // read.
                    if (ArgsRead.MailDataXMLFile != "")
                    {
                        MyMailDataContract.MailData_LoadFromXMLFile(ArgsRead.MailDataXMLFile);
                    }

                    if (ArgsRead.Clear == true)
                    {
                        MyMailDataContract.MailData_Clear();
                    }

                    // Only the address and name of the parsed recipient are used, so the type
                    // passed here has no effect on the sender.
                    if (ArgsRead.Sender != "")
                    {
                        Recipient_cls MySender = RecipentParse(ArgsRead.Sender, RecipientType.BcRec);
                        MyMailDataContract.SenderSet(MySender.MailAddress, MySender.RealName);
                    }

                    if (ArgsRead.Subject != "")
                    {
                        MyMailDataContract.ContentSet(ArgsRead.Subject, "");
                    }

                    if (ArgsRead.BodyTextAppendNewLine != "")
                    {
                        MyMailDataContract.BodyTextAppendNewLine(ArgsRead.BodyTextAppendNewLine);
                    }

                    if (ArgsRead.BodyTextReadFromFile != "")
                    {
                        MyMailDataContract.BodyTextReadFromFile(ArgsRead.BodyTextReadFromFile, false);
                    }

                    if (ArgsRead.BodyTextReadFromFileAppendToBodyText != "")
                    {
                        MyMailDataContract.BodyTextReadFromFile(ArgsRead.BodyTextReadFromFileAppendToBodyText, true);
                    }

                    if (ArgsRead.RecToAdd != "")
                    {
                        MyMailDataContract.RecipientAdd(RecipentParse(ArgsRead.RecToAdd, RecipientType.ToRec));
                    }
                    if (ArgsRead.RecCcAdd != "")
                    {
                        MyMailDataContract.RecipientAdd(RecipentParse(ArgsRead.RecCcAdd, RecipientType.CcRec)); 
                    }
                    if (ArgsRead.RecBcAdd != "")
                    {
                        MyMailDataContract.RecipientAdd(RecipentParse(ArgsRead.RecBcAdd, RecipientType.BcRec));
                    }


                    // Saved after all edits but before the SMTP server is set and before sending,
                    // so the file holds the mail data only.
                    if (ArgsRead.MailDataXMLFile != "")
                    {
                        MyMailDataContract.MailData_WriteToXML_DPNE(ArgsRead.MailDataXMLFile);
                    }

                    if (ArgsRead.SmtpServer != "")
                    {
                        MyMailServerConfigServiceContract.MailServerConfig_Obj.MailServerType = MailServerConfig_cls.MailServerType_Enum.SMTP;
                        MyMailServerConfigServiceContract.MailServerConfig_Obj.Smtp.Server = ArgsRead.SmtpServer;
                    }

                    if (ArgsRead.MailSend)
                    {
                        // MailSend takes both objects by ref. Copying them back makes any instance
                        // replaced by the call the contract's current one.
                        MailData_cls MyMailData = MyMailDataContract.MailData_Obj;
                        MailServerConfig_cls MyMailServerConfig = MyMailServerConfigServiceContract.MailServerConfig_Obj;
                        MyMailActionServiceContract.MailSend(ref MyMailData, ref MyMailServerConfig);
                        MyMailServerConfigServiceContract.MailServerConfig_Obj = MyMailServerConfig;
                        MyMailDataContract.MailData_Obj = MyMailData;
                    }

                    if (ArgsRead.Verbose)
                    {
                        Console.WriteLine("Result MailData  : " + MyMailDataContract.Result_LastAction.ResultMsgEvaluate);
                        Console.WriteLine("Result MailAction: " + MyMailActionServiceContract.Result_Last_MailAction.ResultMsgEvaluate);
                    }

                    if (ArgsRead.Pause)
                    {
                        Console.WriteLine("Pause is aktive continue after pressing 'any key'");
                        Console.ReadKey();
                    }

                }


                private Recipient_cls RecipentParse(string RecipentStringToParse, RecipientType RecipientTypeIn)
                {
                    Recipient_cls RecipentParseOut = new Recipient_cls();
                    string[] RecParse = RecipentStringToParse.Split(new string[] { "##", "#" }, StringSplitOptions.None);
                    RecipentParseOut.RecipentType = RecipientTypeIn;
                    // With a separator, the first part is the address only if it holds '@'.
                    // Otherwise the second part is taken as the address without any check. Parts
                    // after the second are dropped.
                    if (RecParse.Length > 1)
                    {
                        if (RecParse[0].Contains("@"))
                        {
                            RecipentParseOut.MailAddress = RecParse[0];
                            RecipentParseOut.RealName = RecParse[1];
                        }
                        else
                        {
                            RecipentParseOut.MailAddress = RecParse[1];
                            RecipentParseOut.RealName = RecParse[0];
                        }
                    }
                    else
                    {
                        // Without a separator the whole string is the address and the real name is
                        // empty.
                        RecipentParseOut.MailAddress = RecipentStringToParse;
                        RecipentParseOut.RealName = "";
                    }

                    return RecipentParseOut;

                }


            }



            /// <summary>
            /// Runs the main thread in a single-threaded COM apartment.
            /// </summary>
            [STAThread]
            public static void Main()
            {
                MainAppl_cls MainAppl = new MainAppl_cls();
                MainAppl.Main();
            }

        }

    }
}
