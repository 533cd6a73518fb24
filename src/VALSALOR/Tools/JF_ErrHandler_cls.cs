/*
 * Turns application error codes and exceptions into text and shows them in critical message boxes.
 * Appl_ErrMsg_Enum values map to fixed texts through Appl_ErrMsg_Enum_to_Text, which the
 * error-text builders and both message-box methods use. MyAppl_ExToStr walks an exception and its
 * inner exceptions into a multi-line report. A short application title is kept as a named string
 * in a Unity container: MyAppl_TitleShortSet registers it and MyAppl_TitleShortGet reads it,
 * falling back to a fixed text when nothing is registered. Set therefore has to run before the
 * real title appears in message boxes and info messages.
 */
namespace VALSALOR.Tools {
    using Microsoft.Practices.Unity;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using ralfw.Unity;
    using System;
    
    
    [Microsoft.VisualBasic.CompilerServices.OptionText()]
    public class JF_ErrHandler_cls {
        
        /// <summary>
        /// Error codes whose numbers also appear inside the texts returned by
        /// Appl_ErrMsg_Enum_to_Text; codes 0 to 2 have no text.
        /// </summary>
        public enum Appl_ErrMsg_Enum {
            
            err0000_NoErrorUp = 0,
            
            err0001_NotSpec = 1,
            
            err0002_GeneralException = 2,
            
            err0101_FileNotFound = 101,
            
            err0102_DirNotFound = 102,
            
            err0103_FileSystem = 103,
            
            err0104_FileIsEmpty = 104,
            
            err0105_CanNotReadFile = 105,
            
            err0201_SqlError = 201,
            
            err0301_BackgroudWorkerError = 301,
            
            err0401_ItemSelectNotInList = 401,
            
            err0501_SiteIsInactive = 501,
            
            err0502_SiteIdNotFound = 502,
            
            err0601_ObjectsToProcessNotdetected = 601,
        }
        
        /// <summary>
        /// Info and error codes whose member names, not numbers, appear in MyAppl_InfoMsg_Get
        /// output.
        /// </summary>
        public enum MyAppl_InfoMsg_Enum {

            Inf_100_PSEAnaylse_LevMax = 100,

            Inf_110_PSEAnaylse_CompMax = 110,

            Inf_120_PSEAnaylse_TimeMax = 120,

            Err_130_PSEAnaylse_Ap_isSelfRefererencing = 130,

            Err_131_PSEAnaylse_Ap_isSelfRefererencing_AnlysedByExceedingMaxApLevels = 131,

            Inf_140_DataSetHasMultibleIrReferences = 140,
        }

        public JF_ErrHandler_cls() {

        }
        
        /// <summary>
        /// Maps a code to its display text through a chain of equality checks. The three generic
        /// codes return an empty string, which callers treat as having no code text to show. Any
        /// value outside the listed members, such as a cast integer 999, falls through to "9999
        /// unkown error code (999)!!", because Enum.ToString gives the number for undefined values.
        /// </summary>
        public static string Appl_ErrMsg_Enum_to_Text(JF_ErrHandler_cls.Appl_ErrMsg_Enum Appl_ErrMsg_inEnum) {
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0000_NoErrorUp)) {
                return "";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0001_NotSpec)) {
                return "";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0002_GeneralException)) {
                return "";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0101_FileNotFound)) {
                return "0101 file not found!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0102_DirNotFound)) {
                return "0102 dir not found!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0103_FileSystem)) {
                return "0103 file system!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0104_FileIsEmpty)) {
                return "0104 file is empty!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0105_CanNotReadFile)) {
                return "0105 can not read file!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0201_SqlError)) {
                return "0201 sql error!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0301_BackgroudWorkerError)) {
                return "0301 backgroundworker error!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0401_ItemSelectNotInList)) {
                return "0401 selected item not in list!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0501_SiteIsInactive)) {
                return "0501 Site is inactive!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0502_SiteIdNotFound)) {
                return "0502 SiteID not found in SiteDef!!";
            }
            if ((Appl_ErrMsg_inEnum == JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0601_ObjectsToProcessNotdetected)) {
                return "0601 no objects detected to process!!";
            }

            return ("9999 unkown error code (" 
                        + (Appl_ErrMsg_inEnum.ToString() + ")!!"));
        }
        
        /// <summary>
        /// Shows the full MyAppl_ExToStr report for the exception in a critical message box with
        /// the given title.
        /// </summary>
        public static void MyAppl_ExceptionMsgbox_Show(string MsgBoxTitle, System.Exception ex, JF_ErrHandler_cls.Appl_ErrMsg_Enum Appl_ErrMsg_inEnum = JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0001_NotSpec) {
            Microsoft.VisualBasic.Interaction.MsgBox(
                JF_ErrHandler_cls.MyAppl_ExToStr(Appl_ErrMsg_inEnum, ex), 
                Microsoft.VisualBasic.MsgBoxStyle.Critical, MsgBoxTitle);
        }
        
        /// <summary>
        /// Shows an error text in a critical message box. Without a title, the first 60 characters
        /// of the text become the title. The short application title is always prefixed, and line
        /// breaks in the title are replaced by ".. -&gt;" so the title stays on one line.
        /// </summary>
        public static void MyAppl_ErrorMsgbox_Show(string ErrorText_instr, JF_ErrHandler_cls.Appl_ErrMsg_Enum Appl_ErrMsg_inEnum = JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0001_NotSpec, string MsgBoxTitle = "") {
            if ((Operators.CompareString(MsgBoxTitle, "", true) == 0)) {
                MsgBoxTitle = Strings.Left(ErrorText_instr, 60);
            }
            MsgBoxTitle = JF_ErrHandler_cls.MyAppl_TitleShortGet() + " " + MsgBoxTitle;
            MsgBoxTitle = MsgBoxTitle.Replace(Environment.NewLine, ".. ->");
            // The code text goes first, followed by a blank line. For codes 0 to 2 that text is
            // empty, so the body starts with two line breaks.
            ErrorText_instr = JF_ErrHandler_cls.Appl_ErrMsg_Enum_to_Text(Appl_ErrMsg_inEnum) + Environment.NewLine + Environment.NewLine + ErrorText_instr;
            Microsoft.VisualBasic.Interaction.MsgBox(ErrorText_instr, Microsoft.VisualBasic.MsgBoxStyle.Critical, MsgBoxTitle);
        }
        
        /// <summary>
        /// Example: err0101_FileNotFound with "x.txt" gives "--- Err:0101 file not found!!
        /// Msg:[x.txt]". With an empty info text the Msg part is left out.
        /// </summary>
        public static string MyAppl_ErrToStr(JF_ErrHandler_cls.Appl_ErrMsg_Enum Appl_ErrMsg_inEnum, string ErrInfoText) {
            string returnText_str = "--- Err:" + JF_ErrHandler_cls.
                Appl_ErrMsg_Enum_to_Text(Appl_ErrMsg_inEnum);
            if ((Operators.CompareString(ErrInfoText, "", true) != 0)) {
                returnText_str = returnText_str + " Msg:[" + ErrInfoText + "]";
            }
            return returnText_str;
        }

        /// <summary>
        /// Prefixes a plain message with "+++ Msg:", the counterpart of the "--- Err:" marker that
        /// MyAppl_ErrToStr produces.
        /// </summary>
        public static string MyAppl_MsgToStr(string MsgText) {
            string returnText_str = "+++ Msg:" + MsgText;
            return returnText_str;
        }

        /// <summary>
        /// Builds a multi-line exception report in which each detail line starts with a line break
        /// plus "    |-&gt; ". The application text and code text come first. For a non-null
        /// exception it then adds the current local time, the source, and one block per exception
        /// level with type, message, stack trace and Data entries.
        /// </summary>
        public static string MyAppl_ExToStr(JF_ErrHandler_cls.Appl_ErrMsg_Enum Appl_ErrMsg_Enum_p, System.Exception Ex_p, string AppMsgText_p = "") {
            string rText_str = "--- Ex.Details:";
            string nextLineLinkage_str = (Environment.NewLine + "    |-> ");
            if ((Operators.CompareString(AppMsgText_p, "", true) != 0)) {
                rText_str = (rText_str + (nextLineLinkage_str + ("Appl.Msg.: [" + (AppMsgText_p + "]"))));
            }
            // The code text is added on the same line as the header or the application message,
            // and only when it is not empty.
            if ((Operators.CompareString(JF_ErrHandler_cls.Appl_ErrMsg_Enum_to_Text(Appl_ErrMsg_Enum_p), "", true) != 0)) {
                rText_str = (rText_str + (" Appl.Enum: [" + (JF_ErrHandler_cls.Appl_ErrMsg_Enum_to_Text(Appl_ErrMsg_Enum_p) + "]")));
            }
            if ((Ex_p != null)) {
                // +++ Ex-Belscheibung
                rText_str = ((rText_str + (nextLineLinkage_str + "Time.....: ")) + DateAndTime.Now.ToString());
                if ((Ex_p.Source != null)) {
                    rText_str = (rText_str + (nextLineLinkage_str + ("Ex.Source: " + Ex_p.Source.ToString())));
                }
                System.Exception Ex_loc = Ex_p;
                // +++ Ex-Ebende - from low to high
                int ExLevel_Ix = 0;
                // Walks from the given exception down its InnerException chain. Each level is
                // indented by two more spaces, so the third level gets four extra spaces after the
                // linkage marker.
                do  {
                    string nextLineLinkageWithSpace_str = nextLineLinkage_str;
                    if ((ExLevel_Ix > 0)) {
                        nextLineLinkageWithSpace_str = (nextLineLinkageWithSpace_str + Strings.Space((ExLevel_Ix * 2)));
                    }
                    #region +++ Type and Msg
                    rText_str = (rText_str + (nextLineLinkageWithSpace_str + ("Ex.Type..: " + Ex_loc.GetType().Name.Trim())));
                    rText_str = (rText_str + (nextLineLinkageWithSpace_str + ("Ex.Msg...: " + Ex_loc.Message.Trim())));
                    #endregion // type and msg
                    #region origination: Ex.StackTrace
                    if ((Ex_loc.StackTrace != null)) {
                        int trcLine_Ix = 0;
                        // Stack lines are split on line breaks with empty entries dropped. Only
                        // the first line gets the "Ex.Stack.:" label; the rest are aligned under
                        // it.
                        string[] trcLines_strarr = Ex_loc.StackTrace.ToString().Split(new string[] { Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
                        foreach (string trcLine_str in trcLines_strarr) {
                            trcLine_Ix = (trcLine_Ix + 1);
                            if ((trcLine_Ix == 1)) {
                                rText_str = (rText_str + (nextLineLinkageWithSpace_str + ("Ex.Stack.: - " + trcLine_str.Trim())));
                            }
                            else {
                                rText_str = (rText_str + (nextLineLinkageWithSpace_str + ("           - " + trcLine_str.Trim())));
                            }
                        }
                    }
                    #endregion // origination: Ex.StackTrace
                    #region additionam data:Ex.Data
                    if (((Ex_loc.Data != null) 
                                && (Ex_loc.Data.Count > 0))) {
                        rText_str = (rText_str + (nextLineLinkageWithSpace_str + "Ex.Data..: "));
                        System.Collections.IDictionaryEnumerator dicIEnum;
                        dicIEnum = Ex_loc.Data.GetEnumerator();
                        while (dicIEnum.MoveNext()) {
                            // A null entry becomes an empty DictionaryEntry, whose null key and
                            // value make the check below skip it. Entries with a null key or a
                            // null value are skipped the same way.
                            System.Collections.DictionaryEntry DicEntry = (dicIEnum.Current != null) ? ((System.Collections.DictionaryEntry)(dicIEnum.Current)) : new System.Collections.DictionaryEntry();
                            if (((DicEntry.Key != null) 
                                        && (DicEntry.Value != null))) {
                                rText_str = ((((rText_str 
                                            + (nextLineLinkageWithSpace_str + "           - ")) 
                                            + DicEntry.Key.ToString()) 
                                            + (" = " + DicEntry.Value.ToString())));
                            }
                        }
                    }
                    #endregion additionam data:Ex.Data
                    ExLevel_Ix = (ExLevel_Ix + 1);
                    Ex_loc = Ex_loc.InnerException;
                }
                while ((Ex_loc != null));
            }
            else {
                // A null exception still yields a report, with a marker in place of the details.
                rText_str = (rText_str + " [!!ERR:2220 Exeption value is \'nothing\' please inform software development!]");
            }
            return rText_str;
        }
        /// <summary>
        /// Example: with the fallback title this returns "ApplInf::Inf_100_PSEAnaylse_LevMax",
        /// because the enum member name is used.
        /// </summary>
        public static string MyAppl_InfoMsg_Get(JF_ErrHandler_cls.MyAppl_InfoMsg_Enum InfoCode) {
            return (JF_ErrHandler_cls.MyAppl_TitleShortGet() 
                        + (":" + InfoCode.ToString()));
        }
        
        /// <summary>
        /// Appends ": " and the extra text to the result of the single-argument overload.
        /// </summary>
        public static string MyAppl_InfoMsg_Get(JF_ErrHandler_cls.MyAppl_InfoMsg_Enum InfoCode, string InfoTextAddAtEnd) {
            return ((JF_ErrHandler_cls.MyAppl_InfoMsg_Get(InfoCode) + ": ") 
                        + InfoTextAddAtEnd);
        }
        
        /// <summary>
        /// Reads the title registered under the name "MyAppl_TitleShort" from the container that
        /// ContainerProvider.Get returns.
        /// </summary>
        public static string MyAppl_TitleShortGet() {
            string MyAppl_TitleShortGet_rs;
            try {
                MyAppl_TitleShortGet_rs = ContainerProvider.Get().Resolve<string>("MyAppl_TitleShort");
            }
            catch (ResolutionFailedException ext) {
                ProjectData.SetProjectError(ext);
                MyAppl_TitleShortGet_rs = "ApplInf:";
                ProjectData.ClearProjectError();
            }
            return MyAppl_TitleShortGet_rs;

        }
        
        /// <summary>
        /// Registers the title as a named instance with a container-controlled lifetime, so later
        /// MyAppl_TitleShortGet calls on the same container resolve this string.
        /// </summary>
        public static void MyAppl_TitleShortSet(string Appl_TitleShort) {
            ContainerProvider.Get().RegisterInstance("MyAppl_TitleShort", Appl_TitleShort, new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
        }
    }
}
