/*
 * Runs the mail workflow around one current MailData_cls: setting sender, recipients and text,
 * loading and saving it as XML, and sending it over SMTP. Most actions come in pairs, where the
 * ref overload works on a caller's object and the parameterless one passes the internal
 * MailData_Obj_lp field by ref to it. Body-file and XML outcomes go to Result_LastAction, while
 * MailSend writes a text report into Result_Last_MailAction. During a send the SMTP library's
 * progress event updates shared counters, and MailSend judges success from them after Send returns
 * or throws.
 */
using System;
using VALSALOR.Tools;
using VALSALOR.MailEngine.Contracts;
using VALSALOR.MailEngine.DomainModel;

using Melvoro.FreeSMTP;

namespace VALSALOR.MailEngine
{
    public class MailIplementsContracts : IMailData, IMailAction, IMailServerConfig
    {

        #region IMailServerConfig interface

        //(IMailServerConfig interface)
        private DomainModel.MailServerConfig_cls _MailServerConfig_Obj = new DomainModel.MailServerConfig_cls();
        public DomainModel.MailServerConfig_cls MailServerConfig_Obj
        {
            get
            {
                return _MailServerConfig_Obj;
            }
            set
            {
                _MailServerConfig_Obj = value;
            }
        }

        #endregion

        #region IMailAction interface

        //(IMailAction interface)
        private VALSALOR.Tools.JF_Return_cls ResultLast_MailDataAction_lp = new VALSALOR.Tools.JF_Return_cls();
        /// <summary>
        /// This result covers body-file reading and XML load and save; MailSend reports into the
        /// separate Result_Last_MailAction.
        /// </summary>
        public VALSALOR.Tools.JF_Return_cls Result_LastAction
        {
            get
            {
                return ResultLast_MailDataAction_lp;
            }
            set
            {
                ResultLast_MailDataAction_lp = value;
            }
        }

        //(IMailAction interface)
        public void MailData_Clear(ref DomainModel.MailData_cls MailData_Obj_p)
        {
            // Because the parameter is ref, the caller's variable now points at a fresh
            // MailData_cls; any other reference to the old object still sees the old data.
            MailData_Obj_p = null;
            MailData_Obj_p = new DomainModel.MailData_cls();
        }

        //(IMailAction interface)
        public void MailData_Clear()
        {
            // Passing the backing field by ref replaces the object that MailData_Obj returns
            // afterwards.
            MailData_Clear(ref MailData_Obj_lp);
        }

        //(IMailAction interface)
        public void SenderSet(ref DomainModel.MailData_cls MailData_Obj_p, string SenderMailAddress, string SenderRealName)
        {
            // Both sender fields are overwritten in place on the existing Sender object.
            MailData_Obj_p.Sender.MailAddress = SenderMailAddress;
            MailData_Obj_p.Sender.RealName = SenderRealName;
        }

        //(IMailAction interface)
        public void SenderSet(string SenderMailAddress, string SenderRealName)
        {
            SenderSet(ref MailData_Obj_lp, SenderMailAddress, SenderRealName);
        }

        //(IMailAction interface)
        public void RecipientAdd(ref DomainModel.MailData_cls MailData_Obj_p, string MailAddress,
                                 string RealName,
                                 DomainModel.RecipientType RecipientType_p)
        {

            //** Check if item alraedy exist **
            DomainModel.Recipients.Recipient_cls NewRecipient = new DomainModel.Recipients.Recipient_cls(MailAddress, RealName, RecipientType_p);
            bool OkToAdd = true;
            foreach (DomainModel.Recipients.Recipient_cls Recipient_lp in MailData_Obj_p.Recipients)
            {

                if (Recipient_lp.MailAddress.ToLower() == MailAddress.ToLower())
                {
                    //Update it
                    //an existing To recipient is only updated when the new one is a BC
                    if (!((Recipient_lp.RecipentType == DomainModel.RecipientType.ToRec) && (RecipientType_p != DomainModel.RecipientType.BcRec)))
                    {
                        // The update is skipped only when the stored entry is To and the new type
                        // is not Bc. An existing Cc or Bc entry takes any new type, name and
                        // spelling, while an existing To can only become Bc. Example: with a@x
                        // stored as To, adding a@x as Cc changes nothing, and adding it as Bc
                        // turns it into Bc.
                        Recipient_lp.MailAddress = MailAddress;
                        Recipient_lp.RealName = RealName;
                        Recipient_lp.RecipentType = RecipientType_p;
                    }
                    // A match blocks the add whether or not it was updated, so through this method
                    // an address appears at most once in the list.
                    OkToAdd = false;
                    break; //No need to look more
                }
            }
            // NewRecipient is built before the scan but is only stored when no address matched.
            if (OkToAdd)
            {
                //it is new ==> add
                MailData_Obj_p.Recipients.Add(NewRecipient);
            }

        }

        //(IMailAction interface)
        public void RecipientAdd(string MailAddress, string RealName,
                                 DomainModel.RecipientType RecipientType)
        {
            RecipientAdd(ref MailData_Obj_lp, MailAddress, RealName, RecipientType);
        }

        //(IMailAction interface)
        public void RecipientAdd(ref DomainModel.MailData_cls MailData_Obj_p,
                                 DomainModel.Recipients.Recipient_cls Recipient_p)
        {
            // The recipient's fields are copied into a new entry, so the passed object itself is
            // never put into the list.
            RecipientAdd(ref MailData_Obj_p, Recipient_p.MailAddress, Recipient_p.RealName, Recipient_p.RecipentType);
        }


        //(IMailAction interface)
        public void RecipientAdd(DomainModel.Recipients.Recipient_cls Recipient_p)
        {
            RecipientAdd(ref MailData_Obj_lp, Recipient_p);
        }

        //(IMailAction interface)
        public void ContentSet(ref DomainModel.MailData_cls MailData_Obj_p, string Subject, string BodyText)
        {
            // Each text follows three cases: null clears it to "", "" keeps the current value, and
            // any other value replaces it. Example: ContentSet("Hi", "") sets the subject and
            // leaves the body as it was.
            DomainModel.Contents_cls Content_lp = MailData_Obj_p.Content;
            if (Subject == null)
            {
                Content_lp.Subject = "";
            }
            else if (Subject != "")
            {
                Content_lp.Subject = Subject;
            }

            if (BodyText == null)
            {
                Content_lp.BodyText = "";
            }
            else if (BodyText != "")
            {
                Content_lp.BodyText = BodyText;
            }

        }

        //(IMailAction interface)
        public void ContentSet(string Subject, string BodyText)
        {
            ContentSet(ref MailData_Obj_lp, Subject, BodyText);
        }

        //(IMailAction interface)
        public void BodyTextAppendNewLine(string BodyTextLine)
        {
            // Works only on the internal MailData_Obj and always puts \r\n before the line, so on
            // an empty body the text starts with a line break.
            DomainModel.Contents_cls Content_lp = MailData_Obj.Content;
            Content_lp.BodyText = Content_lp.BodyText + "\r\n" + BodyTextLine;
        }

        //(IMailAction interface)
        public void BodyTextReadFromFile(string BodyTextReadFromFile_DPNE, bool Append)
        {
            try
            {
                // The result is reset before reading; if ReadAllText throws, the exception is
                // stored and the body keeps its previous text.
                Result_LastAction.ResetResultValuesToOk();
                if (Append)
                {
                    DomainModel.Contents_cls Content_lp = MailData_Obj.Content;
                    // TrimEnd drops trailing whitespace and line breaks from the file text, and in
                    // append mode a \r\n separates it from the existing body.
                    Content_lp.BodyText = Content_lp.BodyText + "\r\n" + My.MyProject.Computer.FileSystem.ReadAllText(BodyTextReadFromFile_DPNE).TrimEnd();
                }
                else
                {
                    MailData_Obj.Content.BodyText = My.MyProject.Computer.FileSystem.ReadAllText(BodyTextReadFromFile_DPNE).TrimEnd();
                }
            }
            catch (Exception ex)
            {
                Result_LastAction.Ex = ex;
            }
        }

        #endregion

        #region IMailData interface

        //(IMailData interface)
        private VALSALOR.Tools.JF_ObjectSerialization_cls JF_ObjectSerialization_Obj = new VALSALOR.Tools.JF_ObjectSerialization_cls();

        //(IMailData interface)
        private DomainModel.MailData_cls MailData_Obj_lp = new DomainModel.MailData_cls();
        /// <summary>
        /// The parameterless overloads read and replace this field through ref, so MailData_Obj
        /// shows their changes.
        /// </summary>
        public DomainModel.MailData_cls MailData_Obj
        {
            get
            {
                return MailData_Obj_lp;
            }
            set
            {
                MailData_Obj_lp = value;
            }
        }

        //(IMailData interface)
        public void MailData_LoadFromXMLFile(ref DomainModel.MailData_cls MailData_Obj_p, string ReadFromXMLFile_DPNE)
        {
            Result_LastAction.ResetResultValuesToOk();
            TimeSpan? TimeOut_p = null;
            // If the file does not exist, the serializer is not called and the caller's object is
            // left as it was, yet the result is still taken from the serializer's ReturnValues.
            if (My.MyProject.Computer.FileSystem.FileExists(ReadFromXMLFile_DPNE))
            {
                MailData_Obj_p = JF_ObjectSerialization_Obj.ReadFromXML_DPNE<DomainModel.MailData_cls>(ReadFromXMLFile_DPNE, TimeOut_p);
            }
            // Result_LastAction is replaced by the serializer's object instead of being filled in,
            // so the reset above only touched the object being replaced.
            Result_LastAction = JF_ObjectSerialization_Obj.ReturnValues;
            // A null result is replaced by an empty MailData_cls, so the ref variable is non-null
            // whenever this call returns normally.
            if (MailData_Obj_p == null) MailData_Obj_p = new DomainModel.MailData_cls();
        }

        //(IMailData interface)
        public void MailData_LoadFromXMLFile(string ReadFromXMLFile_DPNE)
        {
            MailData_LoadFromXMLFile(ref MailData_Obj_lp, ReadFromXMLFile_DPNE);
        }

        //(IMailData interface)
        public void MailData_WriteToXML_DPNE(ref DomainModel.MailData_cls MailData_Obj_p, string WriteToXMLFile_DPNE)
        {
            Result_LastAction.ResetResultValuesToOk();
            TimeSpan? TimeOut_p = null;
            JF_ObjectSerialization_Obj.WriteToXML_DPNE(MailData_Obj_p, WriteToXMLFile_DPNE, TimeOut_p);
            Result_LastAction = JF_ObjectSerialization_Obj.ReturnValues;
        }

        //(IMailData interface)
        public void MailData_WriteToXML_DPNE(string WriteToXMLFile_DPNE)
        {
            MailData_WriteToXML_DPNE(ref MailData_Obj_lp, WriteToXMLFile_DPNE);
        }

        #endregion

        #region MailSend

        private VALSALOR.Tools.JF_Return_cls _Result_Last_MailAction = new VALSALOR.Tools.JF_Return_cls();
        public VALSALOR.Tools.JF_Return_cls Result_Last_MailAction
        {
            get
            {
                return _Result_Last_MailAction;
            }
            set
            {
                _Result_Last_MailAction = value;
            }
        }

        private Melvoro.FreeSMTP.SMTP _SMTPObj;
        private Melvoro.FreeSMTP.SMTP SMTPObj
        {
            get
            {
                return _SMTPObj;
            }
            // Synchronized locks on this instance for the setter, so two threads cannot swap the
            // SMTP object and its subscription at the same time.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {

                //When use Runtime.CompilerServices.MethodImpl(Runtime.CompilerServices.MethodImplOptions.Synchronized)
                //is important that if event is used that the event is private
                //becouse use of of AddHandler / RemoveHandler on a sync Property -set is numerical exceptions

                //Removed event
                Melvoro.FreeSMTP.SMTPStatus handler = new Melvoro.FreeSMTP.SMTPStatus(smtpObj_SMTPStatus);
                // Removing with a freshly made delegate works because delegates to the same method
                // on the same target compare equal.
                if (_SMTPObj != null)
                {
                    _SMTPObj.SMTPStatus -= handler;
                }

                _SMTPObj = value;

                if (_SMTPObj != null)
                {
                    _SMTPObj.SMTPStatus += handler;
                }
            }
        }

        /// <summary>
        /// Progress state written by the SMTPStatus handler during Send and read in MailSend's
        /// finally block to decide the outcome.
        /// </summary>
        private long smtpObjTotalSent = 0;
        private long smtpObjTotalSize = 0;
        private bool smtpObjAllByteSend = false;
        public void smtpObj_SMTPStatus(long TotalSent, long TotalSize)
        {
            smtpObjTotalSent = TotalSent;
            smtpObjTotalSize = TotalSize;
            // Complete means the two counts are equal: 1200 of 1200 sets the flag, 500 of 1200
            // clears it, and 0 of 0 also counts as complete.
            if (smtpObjTotalSize == smtpObjTotalSent)
            {
                smtpObjAllByteSend = true;
            }
            else
            {
                smtpObjAllByteSend = false;
            }
        }

        //(IMailAction interface)
        public void MailSend(ref DomainModel.MailData_cls MailData_Obj_p, ref DomainModel.MailServerConfig_cls MailServerConfig_Obj_p)
        {
            // The counters are reset before each send so that a completed earlier send cannot mark
            // this one as successful.
            smtpObjTotalSent = 0;
            smtpObjTotalSize = 0;
            smtpObjAllByteSend = false;
            EmailMessage Message = new EmailMessage();
            // Assigning through the property subscribes smtpObj_SMTPStatus to the new SMTP object.
            SMTPObj = new SMTP();


            Result_Last_MailAction.ResetResultValuesToOk();
            // The report is built with ResultMsgAdd, each entry followed by \r\n, starting with a
            // blank line and a timestamp.
            Result_Last_MailAction.ResultMsgAdd("", "\r\n");
            Result_Last_MailAction.ResultMsgAdd("Send Mail Report:" + DateTime.Now.ToString(), "\r\n");

            //** Subject   **
            Message.Subject = MailData_Obj_p.Content.Subject;
            Result_Last_MailAction.ResultMsgAdd("Mail Subject    :" + Message.Subject, "\r\n");

            //** BodyParts   **
            Message.BodyParts.Add(MailData_Obj_p.Content.BodyText, BodyPartFormat.Plain);

            //** Sender   **
            Message.From.Email = MailData_Obj_p.Sender.MailAddress;
            Message.From.Name = MailData_Obj_p.Sender.RealName;
            Result_Last_MailAction.ResultMsgAdd("Mail sender     : '" + Message.From.Name + "'<" + Message.From.Email + ">", "\r\n");

            //** Recipients   **
            foreach (DomainModel.Recipients.Recipient_cls rec_lp in MailData_Obj_p.Recipients)
            {
                // Each recipient is logged first, then its type is mapped to the library's BCC, CC
                // or To.
                Result_Last_MailAction.ResultMsgAdd(rec_lp.RecipentType.ToString() + ": '" + rec_lp.RealName + "' <" + rec_lp.MailAddress + ">", "\r\n");
                switch (rec_lp.RecipentType)
                {
                    case DomainModel.RecipientType.BcRec:
                        Message.Recipients.Add(rec_lp.MailAddress, rec_lp.RealName, Melvoro.FreeSMTP.RecipientType.BCC);
                        break;
                    case DomainModel.RecipientType.CcRec:
                        Message.Recipients.Add(rec_lp.MailAddress, rec_lp.RealName, Melvoro.FreeSMTP.RecipientType.CC);
                        break;
                    case DomainModel.RecipientType.ToRec:
                        Message.Recipients.Add(rec_lp.MailAddress, rec_lp.RealName, Melvoro.FreeSMTP.RecipientType.To);
                        break;
                }
            }

            //** Smtp server   **
            switch (MailServerConfig_Obj_p.MailServerType)
            {
                // Only SMTP adds the configured server; any other type, including the constructor
                // default notSet_or_unknown, goes to the default branch.
                case DomainModel.MailServerConfig_cls.MailServerType_Enum.SMTP:
                    SMTPObj.SMTPServers.Add(MailServerConfig_Obj_p.Smtp.Server);
                    break;
                default:
                    // On this path nothing is sent and the error text goes to the send result,
                    // after the report lines written so far.
                    Result_Last_MailAction.ErrMsg = "MailServerType: Not set (please check settings) " + "\r\n" +
                    "I: used MailServerTye:[" + MailServerConfig_Obj_p.MailServerType.ToString() + "]";
                    // Returning here skips the try and finally below, so the progress flag is not
                    // read.
                    return;
            }

            try
            {
                // The debug log path comes from JF_ToolsString.StringEnvironValuesGet applied to a
                // %temp% pattern and must be set before Send.
                string LogFileDPNE = JF_ToolsString.StringEnvironValuesGet("%temp%\\JFMailCmdSendMail##Debug.txt");
                SMTPObj.LogFile = LogFileDPNE;
                SMTPObj.Send(Message);
            }
            catch (Melvoro.FreeSMTP.FileIOException ex)
            {
                // Library-specific errors store the exception plus a short ExitMsg prefix; any
                // other exception stores only the exception.
                Result_Last_MailAction.Ex = ex;
                Result_Last_MailAction.ExitMsg = "File IO error: ";
            }
            catch (Melvoro.FreeSMTP.SMTPConnectionException ex)
            {
                Result_Last_MailAction.Ex = ex;
                Result_Last_MailAction.ExitMsg = "Connection error: ";
            }
            catch (Melvoro.FreeSMTP.SMTPProtocolException ex)
            {
                Result_Last_MailAction.Ex = ex;
                Result_Last_MailAction.ExitMsg = "SMTP protocol error: ";
            }
            catch (Exception ex)
            {
                Result_Last_MailAction.Ex = ex;
            }
            finally
            {
                // This runs after any catch, and the verdict comes from the progress flag, not
                // from whether an exception was caught. The "# Bytes" format prints 1234 as "1234
                // Bytes" and 0 as " Bytes".
                if (smtpObjAllByteSend)
                {
                    Result_Last_MailAction.ResetResultValuesToOk();
                    Result_Last_MailAction.ResultMsgAdd("Mail send succesfull with:" + smtpObjTotalSent.ToString("# Bytes"), "\r\n");
                }
                else
                {
                    Result_Last_MailAction.ErrMsg = "Mail send unsuccesfull with:" + smtpObjTotalSent.ToString("# Bytes");
                }
            }

        }

        /// <summary>
        /// Both overloads forward to MailData_LoadFromXMLFile, with the same missing-file and null
        /// handling.
        /// </summary>
        public void MailContent_MailData_LoadFromXMLFile(ref DomainModel.MailData_cls MailData_inObj, string XMLFile_DPNE)
        {
            MailData_LoadFromXMLFile(ref MailData_inObj, XMLFile_DPNE);
        }

        public void MailContent_MailData_LoadFromXMLFile(string XMLFile_DPNE)
        {
            MailData_LoadFromXMLFile(XMLFile_DPNE);
        }

        #endregion
    }
}
