/*
 * Collects the outcome of one operation in a single object that callers pass back instead of
 * throwing. It holds a success flag, numeric and text result codes, an error flag with message and
 * error code, a captured exception, accumulated result messages, and typed payloads such as a
 * string, a number, a flag or ADO.NET tables. Setting Ex or a non-empty ErrMsg raises the matching
 * flag, and ResultIsEverythingOk combines the flags and codes into one verdict. ResultMsgEvaluate
 * turns the state into one line of text, using JF_ErrHandler_cls for error and exception details.
 * The reset methods put an instance back into a success state for reuse, and Copy builds a second
 * instance that duplicates the tables but shares the stopwatch and data row.
 */
namespace VALSALOR.Tools {
    
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Data;
    
    
    [Microsoft.VisualBasic.CompilerServices.OptionText()]
    public class JF_Return_cls {
        
        /// <summary>
        /// Measures the operation's duration. Its Name decides whether ResultMsgEvaluate appends a
        /// duration, and Copy hands this same instance to the copy.
        /// </summary>
        private JF_Stopwatch_cls _DurationStopWatch;
        
        private int _ResultCode;
        
        private bool _ResultHasWarning;
        
        private string _ResultCodeAsString;
        
        /// <summary>
        /// Most recent text passed to ResultMsgAdd or ResultMsgAddToBegin, whether blank or not.
        /// </summary>
        private string ResultMsgLast_lp;
        
        /// <summary>
        /// Most recent of those texts that is not blank after trimming; a whitespace-only message
        /// leaves it unchanged.
        /// </summary>
        private string ResultMsgLastNotEmpty_lp;
        
        private string _ResultMsg;
        
        private bool ResultBol_lp;
        
        private System.Exception Ex_lp;
        
        private bool ExUp_lp;
        
        private string ExMsg_lp;
        
        private string ExitMsg_lp;
        
        private bool ErrUp_lp;
        
        private string ErrorMsg_lp;
        
        private string ReturnString_lp;
        
        private long ReturnLong_lp;
        
        private long ReturnProcessId_lp;
        
        private bool ReturnBol_lp;
        
        private System.Data.DataTable ReturnDataTable_lp;
        
        private System.Data.DataRow ReturnDataRow_lp;
        
        private System.Data.DataSet ReturnDataSet_lp;
        
        private JF_ErrHandler_cls.Appl_ErrMsg_Enum ReturnErrMsg_enum_lp;
        
        /// <summary>
        /// Starts in the success state set by ResetToDefaultValues, with ReturnBol false.
        /// </summary>
        public JF_Return_cls() {
            this.DurationStopWatch = new JF_Stopwatch_cls("");
            this.ResultMsgLast_lp = "";
            this.ResultMsgLastNotEmpty_lp = "";
            this.ResetToDefaultValues();
        }
        
        /// <summary>
        /// Does the same reset as the parameterless constructor, then sets both ReturnBol and
        /// ResultBol to the given default, so passing false starts the instance as not OK.
        /// </summary>
        public JF_Return_cls(bool ReturnBolDefault) {
            this.DurationStopWatch = new JF_Stopwatch_cls("");
            this.ResultMsgLast_lp = "";
            this.ResultMsgLastNotEmpty_lp = "";
            this.ResetToDefaultValues();
            this.ReturnBol = ReturnBolDefault;
            this.ResultBol = ReturnBolDefault;
        }
        
        /// <summary>
        /// Unlike the other constructors this one does not call ResetToDefaultValues. Only the
        /// stopwatch, the two last-message fields and the three given flags are set here, and ErrUp
        /// is taken as given rather than derived from ErrMsg.
        /// </summary>
        public JF_Return_cls(bool ReturnBolDefault, bool ErrUpDefault) {
            this.DurationStopWatch = new JF_Stopwatch_cls("");
            this.ResultMsgLast_lp = "";
            this.ResultMsgLastNotEmpty_lp = "";
            this.ReturnBol = ReturnBolDefault;
            this.ResultBol = ReturnBolDefault;
            this.ErrUp = ErrUpDefault;
        }
        
        /// <summary>
        /// Builds a fresh instance and transfers the state onto it. DataSet and DataTable are
        /// duplicated with their Copy methods, so changing the copy's tables leaves the source's
        /// tables alone. The DataRow, exception and stopwatch references are shared.
        /// </summary>
        public JF_Return_cls Copy() {
            JF_Return_cls Return_copy = new JF_Return_cls();
            // ErrMsg is assigned before ErrUp, and Ex before ExUp, because those setters can raise
            // the flags. The later explicit assignments then carry over the source's flag values
            // unchanged.
            Return_copy.ErrMsg = this.ErrMsg;
            Return_copy.ErrMsg_enum = this.ErrMsg_enum;
            Return_copy.ErrUp = this.ErrUp;
            Return_copy.Ex = this.Ex;
            Return_copy.ExitMsg = this.ExitMsg;
            Return_copy.ExMsg = this.ExMsg;
            Return_copy.ExUp = this.ExUp;
            Return_copy.ResultCode = this.ResultCode;
            Return_copy.ResultCodeAsString = this.ResultCodeAsString;
            Return_copy.ResultBol = this.ResultBol;
            Return_copy.ResultMsg = this.ResultMsg;
            Return_copy.ResultHasWarning = this.ResultHasWarning;
            Return_copy.ReturnBol = this.ReturnBol;
            Return_copy.ReturnDataRow = this.ReturnDataRow;
            if ((this.ReturnDataSet != null)) {
                Return_copy.ReturnDataSet = this.ReturnDataSet.Copy();
            }
            else {
                Return_copy.ReturnDataSet = null;
            }
            if ((this.ReturnDataTable != null)) {
                Return_copy.ReturnDataTable = this.ReturnDataTable.Copy();
            }
            else {
                Return_copy.ReturnDataTable = null;
            }
            Return_copy.ReturnLong = this.ReturnLong;
            Return_copy.ReturnProcessId = this.ReturnProcessId;
            Return_copy.ReturnString = this.ReturnString;
            // The stopwatch is shared, not duplicated, so stopping or renaming it through either
            // instance affects both.
            Return_copy.DurationStopWatch = this.DurationStopWatch;
            return Return_copy;
        }
        
        /// <summary>
        /// Clears error, exception and result-code state and sets ResultBol true, so
        /// ResultIsEverythingOk becomes true. The returned payloads and ResultMsg are kept.
        /// ErrMsg_enum goes back to err0001_NotSpec, whose text from Appl_ErrMsg_Enum_to_Text is
        /// empty.
        /// </summary>
        public void ResetResultValuesToOk() {
            // The Ex setter only raises ExUp for a non-null value, so assigning null does not
            // lower it; ExUp has to be cleared separately on the next line.
            this.Ex = null;
            this.ExUp = false;
            this.ExMsg = "";
            this.ErrMsg_enum = JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0001_NotSpec;
            this.ErrUp = false;
            this.ErrMsg = "";
            this.ResultCode = 0;
            this.ResultCodeAsString = "";
            this.ResultBol = true;
            this.ResultHasWarning = false;

        }
        
        /// <summary>
        /// Full reset for reuse: first the result state through ResetResultValuesToOk, then the
        /// string, table, row, flag and long payloads and ResultMsg, and finally the stopwatch is
        /// stopped. ReturnDataSet, ReturnProcessId and ExitMsg keep their values.
        /// </summary>
        public void ResetToDefaultValues() {
            this.ResetResultValuesToOk();
            this.ReturnString = "";
            this.ReturnDataTable = null;
            this.ReturnDataRow = null;
            this.ReturnBol = false;
            this.ReturnLong = 0;

            this.ResultMsgClear();
            this.DurationStopWatch.Stop();
       }
        
        public void ResultMsgClear() {
            this.ResultMsg = "";
        }
        
        public JF_Stopwatch_cls DurationStopWatch {
            get {
                return this._DurationStopWatch;
            }
            set {
                this._DurationStopWatch = value;
            }
        }
        
        public int ResultCode {
            get {
                return this._ResultCode;
            }
            set {
                this._ResultCode = value;
            }
        }
        
        public bool ResultHasWarning {
            get {
                return this._ResultHasWarning;
            }
            set {
                this._ResultHasWarning = value;
            }
        }
        
        public string ResultCodeAsString {
            get {
                return this._ResultCodeAsString;
            }
            set {
                this._ResultCodeAsString = value;
            }
        }
        
        public string ResultMsgLast {
            get {
                return this.ResultMsgLast_lp;
            }
        }
        
        public string ResultMsgLastNotEmpty {
            get {
                return this.ResultMsgLastNotEmpty_lp;
            }
        }
        
        /// <summary>
        /// Appends a message to ResultMsg and puts the separator only between messages. Example:
        /// starting from an empty ResultMsg, adding "A" and then "B" gives "A\r\nB".
        /// </summary>
        public void ResultMsgAdd(string MsgText_p, string AddSeperator_op = "\r\n") {
            this.ResultMsgLast_lp = MsgText_p;
            // A text that is blank after trimming updates ResultMsgLast but not
            // ResultMsgLastNotEmpty.
            if ((Operators.CompareString(MsgText_p.Trim(), "", true) != 0)) {
                this.ResultMsgLastNotEmpty_lp = MsgText_p;
            }
            // CompareString treats a null ResultMsg like an empty string, so the first message
            // goes in without a leading separator.
            if ((Operators.CompareString(this.ResultMsg, "", true) == 0)) {
                this.ResultMsg = (this.ResultMsg + MsgText_p);
            }
            else {
                this.ResultMsg = ((this.ResultMsg 
                            + (AddSeperator_op + MsgText_p)));
            }
        }
        
        /// <summary>
        /// Works like ResultMsgAdd but prepends, so the newest message comes first: adding "A" and
        /// then "B" gives "B\r\nA".
        /// </summary>
        public void ResultMsgAddToBegin(string MsgText_p, string AddSeperator_op = "\r\n") {
            this.ResultMsgLast_lp = MsgText_p;
            if ((Operators.CompareString(MsgText_p.Trim(), "", true) != 0)) {
                this.ResultMsgLastNotEmpty_lp = MsgText_p;
            }
            if ((Operators.CompareString(this.ResultMsg, "", true) == 0)) {
                this.ResultMsg = MsgText_p;
            }
            else {
                this.ResultMsg = ((MsgText_p 
                            + (AddSeperator_op + this.ResultMsg)));
            }
        }
        
        public string ResultMsg {
            get {
                return this._ResultMsg;
            }
            set {
                this._ResultMsg = value;
            }
        }
        
        /// <summary>
        /// Builds a one-line summary. A fully OK result reads "OK". Otherwise the parts for the
        /// code, the code string and a false ResultBol are joined; ErrUp replaces them with the
        /// MyAppl_ErrToStr text, and ExUp in turn replaces that with the MyAppl_ExToStr text, so an
        /// exception takes precedence. Duration and ResultMsg are appended in both cases.
        /// </summary>
        public string ResultMsgEvaluate {
            get {
                string ResultMsgEvaluate_rstr = "";
                if (this.ResultIsEverythingOk) {
                    ResultMsgEvaluate_rstr = "OK";
                }
                else {
                    if ((this.ResultCode != 0)) {
                        // The "#" format writes the code without padding or separators, so 42
                        // becomes "42".
                        ResultMsgEvaluate_rstr = string.Format("ErrCode:[{0}]", this.ResultCode.ToString("#"));
                    }
                    if ((Operators.CompareString(this.ResultCodeAsString, "0", true) != 0) && (Operators.CompareString(this.ResultCodeAsString, "", true) != 0)) {
                        ResultMsgEvaluate_rstr = (ResultMsgEvaluate_rstr + string.Format(" ErrCodeStr:[{0}]", this.ResultCodeAsString));
                    }
                    if ((this.ResultBol == false)) {
                        ResultMsgEvaluate_rstr = (ResultMsgEvaluate_rstr + string.Format(" ErrResBolean:[{0}]", this.ResultBol));
                    }
                    if ((this.ErrUp == true)) {
                        ResultMsgEvaluate_rstr = JF_ErrHandler_cls.MyAppl_ErrToStr(this.ErrMsg_enum, this.ErrMsg);
                    }
                    if ((this.ExUp == true)) {
                        ResultMsgEvaluate_rstr = JF_ErrHandler_cls.MyAppl_ExToStr(this.ErrMsg_enum, this.Ex, this.ExMsg);
                    }
                    // Fallback so that a failed result never evaluates to an empty string.
                    if ((Operators.CompareString(ResultMsgEvaluate_rstr, "", true) == 0)) {
                        ResultMsgEvaluate_rstr = string.Format("Err: {0}", "-9999 !undefined Err:2.1057!");
                    }
                    ResultMsgEvaluate_rstr = ResultMsgEvaluate_rstr.Trim();
                }
                // A duration is added only when the stopwatch has a name, so instances that keep
                // the default unnamed stopwatch report no duration.
                if ((Operators.CompareString(this.DurationStopWatch.Name, "", true) != 0)) {
                    ResultMsgEvaluate_rstr = (ResultMsgEvaluate_rstr + string.Format(" duration:[{0}]", this.DurationStopWatch.TimeUsed_str()));
                }
                if ((Operators.CompareString(this.ResultMsg, "", true) != 0)) {
                    ResultMsgEvaluate_rstr = (ResultMsgEvaluate_rstr + (" Msg:[" + (this.ResultMsg + "]")));
                }
                return ResultMsgEvaluate_rstr;
            }
        }
        
        /// <summary>
        /// True only when ResultBol is true, neither the error flag nor the exception flag is up,
        /// ResultCode is 0, and ResultCodeAsString is empty or "0". The non-short-circuit operators
        /// evaluate every condition.
        /// </summary>
        public bool ResultIsEverythingOk {
            get {
                return ((((this.ResultBol & (this.ErrUp == false)) 
                            & (this.ExUp == false)) 
                            & (this.ResultCode == 0)) 
                            & ((Operators.CompareString(this.ResultCodeAsString, "", true) == 0) 
                                | (Operators.CompareString(this.ResultCodeAsString, "0", true) == 0)));
            }
        }
        
        public bool ResultBol {
            get {
                return this.ResultBol_lp;
            }
            set {
                this.ResultBol_lp = value;
            }
        }
        
        public System.Exception Ex {
            get {
                return this.Ex_lp;
            }
            // A non-null exception raises ExUp. Assigning null leaves ExUp as it was, so clearing
            // an exception also needs ExUp set to false.
            set {
                if ((value != null)) {
                    this.ExUp = true;
                }
                this.Ex_lp = value;
            }
        }
        
        public bool ExUp {
            get {
                return this.ExUp_lp;
            }
            set {
                this.ExUp_lp = value;
            }
        }
        
        public string ExMsg {
            get {
                return this.ExMsg_lp;
            }
            set {
                this.ExMsg_lp = value;
            }
        }
        
        public string ExitMsg {
            get {
                return this.ExitMsg_lp;
            }
            set {
                this.ExitMsg_lp = value;
            }
        }
        
        /// <summary>
        /// False for an empty or null ExitMsg, since CompareString treats null as empty.
        /// </summary>
        public bool ExitMsgExist {
            get {
                if ((Operators.CompareString(this.ExitMsg, "", true) == 0)) {
                    return false;
                }
                return true;
            }
        }
        
        public bool ErrUp {
            get {
                return this.ErrUp_lp;
            }
            set {
                this.ErrUp_lp = value;
            }
        }
        
        public string ErrMsg {
            get {
                return this.ErrorMsg_lp;
            }
            // A non-empty message raises ErrUp; setting an empty one does not lower it.
            set {
                this.ErrorMsg_lp = value;
                if ((Operators.CompareString(value, "", true) != 0)) {
                    this.ErrUp = true;
                }
            }
        }
        
        public string ReturnString {
            get {
                return this.ReturnString_lp;
            }
            set {
                this.ReturnString_lp = value;
            }
        }
        
        public long ReturnLong {
            get {
                return this.ReturnLong_lp;
            }
            set {
                this.ReturnLong_lp = value;
            }
        }
        
        public long ReturnProcessId {
            get {
                return this.ReturnProcessId_lp;
            }
            set {
                this.ReturnProcessId_lp = value;
            }
        }
        
        public bool ReturnBol {
            get {
                return this.ReturnBol_lp;
            }
            set {
                this.ReturnBol_lp = value;
            }
        }
        
        public System.Data.DataTable ReturnDataTable {
            get {
                return this.ReturnDataTable_lp;
            }
            set {
                this.ReturnDataTable_lp = value;
            }
        }
        
        public System.Data.DataRow ReturnDataRow {
            get {
                return this.ReturnDataRow_lp;
            }
            set {
                this.ReturnDataRow_lp = value;
            }
        }
        
        public System.Data.DataSet ReturnDataSet {
            get {
                return this.ReturnDataSet_lp;
            }
            set {
                this.ReturnDataSet_lp = value;
            }
        }
        
        public JF_ErrHandler_cls.Appl_ErrMsg_Enum ErrMsg_enum {
            get {
                return this.ReturnErrMsg_enum_lp;
            }
            set {
                this.ReturnErrMsg_enum_lp = value;
            }
        }
        
        /// <summary>
        /// Returns the same one-line summary as ResultMsgEvaluate.
        /// </summary>
        public override string ToString() {
            return this.ResultMsgEvaluate;
        }
    }
}
