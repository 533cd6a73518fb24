using static VALSALOR.MailEngine.DomainModel.Recipients;
using VALSALOR.Tools;


namespace VALSALOR.MailEngine.Contracts
    {
    /// <summary>
    /// Interface specifying actions to be performed with MailData in conjunction with application example "windows forms"
    /// Mostly these are overloads that operate on the "standardized" object (meaning ref MailData_cls MailData_Obj)
    /// , but must be explicitely specified to fit loaded MailData instead
    /// </summary>
    public interface IMailData
        {
        #region Standardized-Default-Parameters -------------------------------------------------- STANDARD MailObj
        /// <summary>
        /// The standard object that the overloads without a MailData argument act on.
        /// </summary>
        VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj { get; set; }
        #endregion


        #region IMailDataContent startup ## -------------------------------------------------------------- _LOAD FROM XML FILE / /
        /// <summary>
        /// The ref parameter lets an implementation replace the caller's object with the loaded
        /// one.
        /// </summary>
        void MailData_LoadFromXMLFile ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, string XMLFile_DPNE );
        void MailData_LoadFromXMLFile ( string XMLFile_DPNE );
        #endregion


        #region IMailDataContent shutdown -------------------------------------------------------------- _WRITE TO FILE / /
        void MailData_WriteToXML_DPNE ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, string XMLFile_DPNE );
        void MailData_WriteToXML_DPNE ( string XMLFile_DPNE );
        #endregion


        /// <summary>
        /// Clears either the given object or the standard one.
        /// </summary>
        void MailData_Clear ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj );
        void MailData_Clear ();



        #region IMailData tweaking --------------------------------------------------------------- _TWEAK METHODS

        //Sender
        void SenderSet ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, string SenderMailAddress, string SenderRealName );
        void SenderSet ( string SenderMailAddress, string SenderRealName );


        //Recipient add
        void RecipientAdd ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, string MailAddress, string RealName, VALSALOR.MailEngine.DomainModel.RecipientType RecipientType );
        /// <summary>
        /// The RecipientType decides whether the address is used as To, Cc or Bcc.
        /// </summary>
        void RecipientAdd ( string MailAddress, string RealName, VALSALOR.MailEngine.DomainModel.RecipientType RecipientType );

        void RecipientAdd ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, DomainModel.Recipients.Recipient_cls Recipient );
        void RecipientAdd ( DomainModel.Recipients.Recipient_cls Recipient );



        //MailContent
        void ContentSet ( ref VALSALOR.MailEngine.DomainModel.MailData_cls MailData_Obj, string Subject, string BodyText );
        void ContentSet ( string Subject, string BodyText );



        //readFromFile / textEdit
        void BodyTextAppendNewLine ( string BodyTextLine );
        /// <summary>
        /// With Append false, the existing body text is replaced by the file's text.
        /// </summary>
        void BodyTextReadFromFile ( string BodyTextReadFromFile_DPNE, bool Append );
        #endregion



        #region Properties ...
        /// <summary>
        /// collecting all results, errors, warnings here for both inherited layers - result of last action e.g. send mail
        /// </summary>
        /// <returns>JF_Return_cls</returns>
        JF_Return_cls Result_LastAction { get; set; }
        #endregion


        }
    }
