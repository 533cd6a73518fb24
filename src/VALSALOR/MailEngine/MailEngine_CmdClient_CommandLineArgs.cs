using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;

using System.Resources;
using Microsoft.VisualBasic;
using VALSALOR.Tools;
using VALSALOR.MailEngine.My;

namespace VALSALOR.MailEngine
{
    namespace CMDClient
    {
       // -------------- ClassDeclaration -------------- ClassDeclaration -------------- ClassDeclaration --------------
        #region ClassDeclaration

        public class MailEngine_CmdClient_CommandLineArgs_cls
        {
        #endregion
       // -------------- ClassDeclaration -------------- ClassDeclaration -------------- ClassDeclaration --------------


        public MailEngine_CmdClient_CommandLineArgs_cls()
        {
            // My.Application.CommandLineArgs holds the arguments without the program name. They
            // are parsed once, here.
            MyAppl_CommandLineArgs_lp = MyProject.Application.CommandLineArgs;
            CommandLineArgsParse();
        }


       // -------------- CommandLineArgsPropertiesCustomAttribute -------------- CommandLineArgsPropertiesCustomAttribute -------------- CommandLineArgsPropertiesCustomAttribute --------------
       #region CommandLineArgsPropertiesCustomAttribute
            
        // definition of a structure for the CommandLineArgs missing out on defining authomation on the following lines
        // se details at: http://stackoverflow.com/questions/571622/best-way-to-define-a-constant-list-in-vb-net-or-c-sharp

        // do use the 'CLIParamAttributeAttribute' to give the defined parameters additional informations and better readability
        // providing more functionality for automated evaluation like automated help pages


        private struct CLIParamPropertyInfo
        {
            /// <summary>
            /// Pairs a parameter's attribute with its property, so help and parsing need only one
            /// reflection pass.
            /// </summary>
            public CLIParamAttribute CLIParam;
            public PropertyInfo PropertyInfo;

            public CLIParamPropertyInfo(CLIParamAttribute CLIParam, PropertyInfo PropertyInfo)
            {
                this.CLIParam = CLIParam;
                this.PropertyInfo = PropertyInfo;
            }
        }


        /// <summary>
        /// Although several may be applied, a property must carry only one. A second would reach
        /// Dictionary.Add with the same name key and throw.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
        private class CLIParamAttribute : System.Attribute
        {
            private object _DefaultValue;
            
            private string Usage_lp;
            private string UsageDescription_lp;

            /// <summary>
            /// DefaultValue is assigned to the property through SetValue before parsing. Its type
            /// must match the property, e.g. "" for string and false for bool, or SetValue throws.
            /// </summary>
            public CLIParamAttribute(object DefaultValue_p, string Usage_p, string UsageDescription_p)
            {
                this.DefaultValue = DefaultValue_p;
                this.Usage = Usage_p;
                this.UsageDescription = UsageDescription_p;
            }

            public object DefaultValue { get { return this._DefaultValue; } set { this._DefaultValue = value; } }
            public string Usage { get { return this.Usage_lp; } set { this.Usage_lp = value; } }
            public string UsageDescription { get { return this.UsageDescription_lp; } set { this.UsageDescription_lp = value; } }



        }

        #endregion
       // -------------- CommandLineArgsPropertiesCustomAttribute -------------- CommandLineArgsPropertiesCustomAttribute -------------- CommandLineArgsPropertiesCustomAttribute --------------







        // -------------- CommandLineArgsProperty -------------- CommandLineArgsProperty -------------- CommandLineArgsProperty --------------
        #region CommandLineArgsProperty

        // define the parameters with the custom attribute 'CLIParamAttribute()'

        private string Sender_lp;
        [CLIParamAttribute("", "\"SenderFirstname.SenderName@Company.com##Sender Firstname Name\"", "Add the sender Name")]
        public string Sender 
            { 
            get {return this.Sender_lp;} 
            // The private setter is still reached through PropertyInfo.SetValue during parsing.
            private set { this.Sender_lp = value; } 
            }

        private string SmtpServer_lp;
        [CLIParamAttribute("", "\"mySmtpServer.com\"", "sets the smtp mail server name or ip adress (replaces Parameter -SmptServer)")]
        public string SmtpServer
        {
            get { return this.SmtpServer_lp; }
            private set { this.SmtpServer_lp = value; }
        }

        private bool sendMail_lp;
        [CLIParamAttribute(false, "", "start sending mail to recipents")]
        public bool MailSend
            {
            get { return this.sendMail_lp; }
            set { this.sendMail_lp = value; }
            }


        private string RecToAdd_lp;
        [CLIParamAttribute("", "\"Firstname.Name@Company.com##Firstname Name\"", "Add a reciver to the 'To' Reciver List")]
        public string RecToAdd
        {
            get { return this.RecToAdd_lp; }
            private set { this.RecToAdd_lp = value; }
        }

        private string RecCcAdd_lp;
        [CLIParamAttribute("", "\"Firstname.Name@Company.com##Firstname Name\"", "Add a reciver to the 'Cc' Reciver List")]
        public string RecCcAdd
        {
            get { return RecCcAdd_lp; }
            private set { RecCcAdd_lp = value; }
        }

        private string RecBcAdd_lp;
        [CLIParamAttribute("", "\"Firstname.Name@Company.com##Firstname Name\"", "Add a reciver to the 'Bc' Reciver List")]
        public string RecBcAdd
        {
            get { return RecBcAdd_lp; }
            private set { RecBcAdd_lp = value; }
        }

        private string Subject_lp;
        [CLIParamAttribute("", "\"Mail subject text\"", "set's the mail subject text")]
        public string Subject
        {
            get { return this.Subject_lp; }
            private set { this.Subject_lp = value; }
        }



        private string BodyTextAddLine_lp;
        [CLIParamAttribute("", "\"new Line in Mail body text\"", "add's a new line to the mail MailBodyText")]
        public string BodyTextAppendNewLine
        {
            get { return BodyTextAddLine_lp; }
            private set { BodyTextAddLine_lp = value; }
        }
        private string BodyTextReadFromFile_lp;
        [CLIParamAttribute("", "\"C:\\temp\\MyMailDataBodyText.txt\"", "read's the the content into the MailBodyText")]
        public string BodyTextReadFromFile
        {
            get { return BodyTextReadFromFile_lp; }
            // Environment variables are expanded and the result trimmed. Usage:
            // "%Userprofile%\b.txt" becomes a full path. The default "" also passes through here.
            private set { this.BodyTextReadFromFile_lp = JF_ToolsString.StringEnvironValuesGet(value).Trim(); }
        }

        private string BodyTextReadFromFileAppendToBodyText_lp;
        [CLIParamAttribute("", "\"C:\\temp\\MyMailDataBodyTextToAppend.txt\"", "appends the content of the Textfile to current MailBodyText (Trims Textfile Content on End)")]
        public string BodyTextReadFromFileAppendToBodyText
        {
            get { return BodyTextReadFromFileAppendToBodyText_lp; }
            private set { this.BodyTextReadFromFileAppendToBodyText_lp = JF_ToolsString.StringEnvironValuesGet(value).Trim(); }
        }
        
        private string MailDataXMLFile_lp;
        [CLIParamAttribute("", "\"C:\\temp\\MyMailData.xml\"", "defines the MailData Xml file. Info:This file stores the mail data")]
        public string MailDataXMLFile
        {
            get { return MailDataXMLFile_lp; }
            // Same expansion and trim as the body-text file paths.
            set { this.MailDataXMLFile_lp = JF_ToolsString.StringEnvironValuesGet(value).Trim(); }
        }



        



        private bool Clear_lp;
        [CLIParamAttribute(false, "", "if this Argument exists all MailData will be clear out")]
        public bool Clear
        {
            get { return Clear_lp; }
            private set { Clear_lp = value; }
        }

        private bool Verbose_lp;
        [CLIParamAttribute(false, "", "print details debug infos to the command window")]
        public bool Verbose
        {
            get { return Verbose_lp; }
            private set { Verbose_lp = value; }
        }

        private bool Help_lp;
        [CLIParamAttribute(false, "", "print help infos to the command window")]
        public bool Help
        {
            get { return Help_lp; }
            private set { Help_lp = value; }
        }

        private bool Pause_lp;
        [CLIParamAttribute(false, "", "Waits after prosessing until pressing 'any key' (do use it for the purpose of debuging")]
        public bool Pause
        {
            get { return Pause_lp; }
            private set { Pause_lp = value; }
        }
















        // ------------------------------ List out the CommandLineArgs used from application and parameters recognised --------------------------------
        public string CommandLineArgsInfoAbout
        {
            // Raw arguments are paired by position, not by name. "-Subject Hi -Verbose" gives the
            // line "-Subject Hi" and then "-Verbose" on an open line. A flag placed before a named
            // value shifts the pairs.
            get
            {

                StringBuilder CommandLineArgsReport = new StringBuilder("CommandLineArgs transmitted:");
                CommandLineArgsReport.AppendLine();
                int KennziffernBreak2 = 0;
                foreach (string strMyArgLoop in MyAppl_CommandLineArgs)
                {
                    KennziffernBreak2++;

                    if (KennziffernBreak2 % 2 == 0)
                    {
                        CommandLineArgsReport.AppendLine(" " + strMyArgLoop);
                    }
                    else
                    {
                        CommandLineArgsReport.Append(strMyArgLoop);
                    }
                }

                // Closes the last line when the argument count is odd and separates the two
                // reports.
                CommandLineArgsReport.AppendLine(" " + Strings.StrDup(45, "-"));


                CommandLineArgsReport.AppendLine("CommandLineArgs determined:");
                if (MailDataXMLFile != "")
                {
                    CommandLineArgsReport.AppendLine(" -MailDataXMLFile=[" +  MailDataXMLFile + "]");
                }

                if (RecToAdd != "")
                {
                    CommandLineArgsReport.AppendLine(" -RecToAdd=[" + RecToAdd + "]");
                }
                if (RecCcAdd != "")
                {
                    CommandLineArgsReport.AppendLine(" -RecCcAdd=[" + RecCcAdd + "]");
                }
                if (RecBcAdd != "")
                {
                    CommandLineArgsReport.AppendLine(" -RecBcAdd=[" + RecBcAdd + "]");
                }



                if (Subject != "")
                {
                    CommandLineArgsReport.AppendLine(" -Subject=[" + Subject + "]");
                }




                if (BodyTextAppendNewLine != "")
                {
                    CommandLineArgsReport.AppendLine(" -BodyTextAddLine=[" + BodyTextAppendNewLine + "]");

                }
                if (BodyTextReadFromFile != "")
                {
                    CommandLineArgsReport.AppendLine(" -BodyTextAddLine=[" + BodyTextReadFromFile + "]");

                }
                if (BodyTextReadFromFileAppendToBodyText != "")
                {
                    CommandLineArgsReport.AppendLine(" -BodyTextAddLine=[" + BodyTextReadFromFileAppendToBodyText + "]");

                }

                if (Pause == true)
                {
                    CommandLineArgsReport.AppendLine(" -Pause=[" + Pause.ToString() + "]");
                }

                if (Help == true)
                {
                    CommandLineArgsReport.AppendLine(" -Help=[" + Help.ToString() + "]");
                }
                if (Verbose == true)
                {
                    CommandLineArgsReport.AppendLine(" -Verbose=[" + Verbose.ToString() + "]");
                }

                if (Sender != "")
                {
                    CommandLineArgsReport.AppendLine(" -Sender=[" + Sender + "]");
                }
                
                if (Subject != "")
                { 
                    CommandLineArgsReport.AppendLine(" -Subject=[" + Subject + "]"); 
                }

                if (SmtpServer != "")
                {
                    CommandLineArgsReport.AppendLine(" -SmtpServer=[" + SmtpServer + "]");
                }

                if (MailSend == true)
                {
                    CommandLineArgsReport.AppendLine(" -MailSend=[" + MailSend.ToString() + "]");
                }

                return CommandLineArgsReport.ToString();
            }
        }






        public string HelpAutoDocu
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {

                StringBuilder AutoDocuText = new StringBuilder();

                AutoDocuText.AppendLine("Help   :" + MyProject.Application.Info.ProductName);
                AutoDocuText.AppendLine("Version:" + MyProject.Application.Info.Version.ToString() + " " + MyProject.Application.Info.Copyright);
                AutoDocuText.AppendLine(" " + Strings.StrDup(45, "-"));



                // false here, so building the help does not reset the parsed values to their
                // defaults. The order follows GetProperties, which .NET does not guarantee.
                foreach (CLIParamPropertyInfo CLIParamObj in GetCLIParamProperties(false).Values)
                {
                    AutoDocuText.AppendLine(" Parameter  : -" + CLIParamObj.PropertyInfo.Name);
                    AutoDocuText.AppendLine(" Description: " + CLIParamObj.CLIParam.UsageDescription);
                    // Switches have an empty Usage, so their example shows the parameter name
                    // alone.
                    AutoDocuText.AppendLine(" Example    : -" + CLIParamObj.PropertyInfo.Name + " " + CLIParamObj.CLIParam.Usage);
                    AutoDocuText.AppendLine(" " + Strings.StrDup(45, "-"));
                }


                return AutoDocuText.ToString();
            }
        }














        private bool hasAnyArguments_lp;
        /// <summary>
        /// True once any recognised "-Name" is seen, even when its value is missing. It carries no
        /// CLIParam, so it cannot be set from the command line.
        /// </summary>
        public bool hasAnyValideArguments
        {
            get { return hasAnyArguments_lp; }
            set { hasAnyArguments_lp = value; }
        }



        #endregion
       // -------------- CommandLineArgsProperty -------------- CommandLineArgsProperty -------------- CommandLineArgsProperty --------------








       // -------------- ConstructorSubFunctions -------------- ConstructorSubFunctions -------------- ConstructorSubFunctions --------------
        #region ConstructorSubFunctions



        private System.Collections.ObjectModel.ReadOnlyCollection<string> MyAppl_CommandLineArgs_lp;
        /// <summary>
        /// Without a CLIParam this property is neither a parameter nor listed in the help.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> MyAppl_CommandLineArgs
        {
            get { return MyAppl_CommandLineArgs_lp; }
            set { MyAppl_CommandLineArgs_lp = value; }
            
        }



        /// <summary>
        /// Retreives all defined properties defined as Attribute CLIParam from CommandLineArgs_cls
        /// </summary>
        private Dictionary<string, CLIParamPropertyInfo> GetCLIParamProperties(bool SetDefault)
        {
            // Keys are upper-cased names and the parser upper-cases each argument too, so
            // "-subject" matches Subject.
            Dictionary<string, CLIParamPropertyInfo> Obj2Return = new Dictionary<string, CLIParamPropertyInfo>();

            // GetProperties returns public properties only, so a CLIParam on a non-public property
            // is never seen.
            PropertyInfo[] PropInfoArr = this.GetType().GetProperties();

            foreach (PropertyInfo MyPropertyInfo in PropInfoArr)
            {
                object[] MyPropertyAttributeArr = MyPropertyInfo.GetCustomAttributes(typeof(CLIParamAttribute), false);

                foreach (CLIParamAttribute MyPropertyAttribute in MyPropertyAttributeArr)
                {
                    Obj2Return.Add(MyPropertyInfo.Name.ToUpper(), new CLIParamPropertyInfo(MyPropertyAttribute, MyPropertyInfo));

                    if (SetDefault == true)
                    {
                        // Every parameter is reset to its attribute default before any argument is
                        // read.
                        MyPropertyInfo.SetValue(this, MyPropertyAttribute.DefaultValue, null);
                    }

                }
            }
            return Obj2Return;
        }


        private void CommandLineArgsParse()
        {
            //execution parameters annotated with the're type like string, bool, int and materilized cast

            Dictionary<string, CLIParamPropertyInfo> CLIParamDictionary = GetCLIParamProperties(true);

            // Index of the current argument, used to look at the following one as its value.
            int MyValCnt = -1;
            this.hasAnyValideArguments = false;

            foreach (string MyCmdArg in this.MyAppl_CommandLineArgs)
            {
                MyValCnt = MyValCnt + 1;

                //Argumente starten mit '-'
                if (MyCmdArg.StartsWith("-"))
                {
                    string testArgName = MyCmdArg.Substring(1).ToUpper();

                    // Unknown names are ignored without notice.
                    if (CLIParamDictionary.ContainsKey(testArgName))
                    {
                        this.hasAnyValideArguments = true;

                        CLIParamPropertyInfo propInfoObj = CLIParamDictionary[testArgName];
                        PropertyInfo InfoObj = propInfoObj.PropertyInfo;

                        if (InfoObj.PropertyType == typeof(bool))
                        {
                            // A bool is a switch. Its presence sets true and no value is consumed,
                            // so "-Clear false" still sets Clear and "false" is ignored.
                            InfoObj.SetValue(this, true, null);
                        }
                        else if (MyValCnt + 1 < this.MyAppl_CommandLineArgs.Count)
                        {
                            if (this.MyAppl_CommandLineArgs[MyValCnt + 1].StartsWith("-") == false)
                            {
                                object myValueObj = ConvertParamStringToPropertyTypeValue(MyAppl_CommandLineArgs[MyValCnt + 1], InfoObj);
                                // null means an unsupported type or a failed number conversion, so
                                // the property keeps its default.
                                if (myValueObj != null)
                                {
                                    InfoObj.SetValue(this, myValueObj, null);
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// get parameter typeof Property and casting value
        /// </summary>
        private object ConvertParamStringToPropertyTypeValue(string ParamString, PropertyInfo pInfo)
        {
            object Parsed2ObjectTypeOut = null;

            // Types are compared by full name. Only Int32, Int64 and String get a value, and any
            // other type returns null.
            string PropertyTypeString = pInfo.PropertyType.ToString();

            if (PropertyTypeString == typeof(Int32).ToString())
            {
                int intValue = 0;
                if (JF_Tools.CTypeTry<int>(ParamString, ref intValue))
                {
                    Parsed2ObjectTypeOut = intValue;
                }
            }
            else if (PropertyTypeString == typeof(Int64).ToString())
            {
                Int64 Int64Value = 0;
                if (JF_Tools.CTypeTry<long>(ParamString, ref Int64Value))
                {
                    Parsed2ObjectTypeOut = Int64Value;
                }
            }
            else if (PropertyTypeString == typeof(String).ToString())
            {
                Parsed2ObjectTypeOut = ParamString;
            }

            return Parsed2ObjectTypeOut;

        }



        #endregion
       // ------- eo: ConstructorSubFunctions -------------------------------------------------
        }
    }
}
