using VALSALOR.Tools;


namespace VALSALOR.MailEngine.Contracts
    {
    /// <summary>
    /// Interface specifying actions to be performed with MailData in conjunction with application example "windows forms", esp.
    /// Send Mail
    /// Read from xml-file
    /// </summary>
    public interface IMailAction
        {


        #region IMailActionContent ##################################################  LOAD/SAVE
        /// <summary>
        /// This overload loads the content into the caller's MailData object; the ref parameter
        /// lets the loaded object replace it.
        /// </summary>
        void MailContent_MailData_LoadFromXMLFile ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, string XMLFile_DPNE );
        /// <summary>
        /// This overload loads into the standard object held by the implementation.
        /// </summary>
        void MailContent_MailData_LoadFromXMLFile ( string XMLFile_DPNE );

        #endregion


        #region Send-Mail -------------------------------------------------------------------- SEND MAIL NOW
        /// <summary>
        /// Mailversand
        /// </summary>
        void MailSend ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, ref VALSALOR.MailEngine.DomainModel.MailServerConfig_cls MailServerConfig_Obj );
        #endregion


        #region Properties ...
        /// <summary>
        /// collecting all results, errors, warnings here for both inherited layers - result of last mail sent, received etc.
        /// </summary>

        JF_Return_cls Result_Last_MailAction { get; set; }

        #endregion

        }
    }
