/*
 * Plain data holders describe one outgoing mail: a sender, a recipient list, subject and body
 * text, and a list of attachment file paths, all grouped under MailData_cls. Each member is a
 * get/set property over a private field. The container properties start with new empty objects, so
 * a fresh MailData_cls can be filled in place without first creating Sender, Recipients, Content
 * or Attchments.
 */
using System;
using System.Collections.Generic;

namespace VALSALOR.MailEngine.DomainModel
{
    public class MailData_cls
    {

        private string _MyVersionStamp = "";
        public string MyVersionStamp
        {
            get
            {
                // A non-empty stored stamp is returned as is; otherwise the version from
                // MailEngine.My.MyProject.Application.Info is returned, so setting null or ""
                // brings that fallback back.
                if (!string.IsNullOrEmpty(_MyVersionStamp))
                {
                    return _MyVersionStamp;
                }
                return MailEngine.My.MyProject.Application.Info.Version.ToString();
            }
            set
            {
                _MyVersionStamp = value;
            }
        }

        //Sender
        private Sender_cls Sender_lp = new Sender_cls();
        public Sender_cls Sender
        {
            get
            {
                return Sender_lp;
            }
            set
            {
                Sender_lp = value;
            }
        }

        //Recipients
        private Recipients Recipients_lp = new Recipients();
        public Recipients Recipients
        {
            get
            {
                return Recipients_lp;
            }
            set
            {
                Recipients_lp = value;
            }
        }

        //Content
        private Contents_cls Contents_lp = new Contents_cls();
        public Contents_cls Content
        {
            get
            {
                return Contents_lp;
            }
            set
            {
                Contents_lp = value;
            }
        }

        //Attchments
        private Attchments_cls Attchments_lp = new Attchments_cls();
        public Attchments_cls Attchments
        {
            get
            {
                return Attchments_lp;
            }
            set
            {
                Attchments_lp = value;
            }
        }

    }


    /// <summary>
    /// Both fields start as null and stay null until set, because unlike Contents_cls there is no
    /// constructor that fills in empty strings.
    /// </summary>
    public class Sender_cls
    {

        private string MailAddress_lp;
        public string MailAddress
        {
            get
            {
                return MailAddress_lp;
            }
            set
            {
                MailAddress_lp = value;
            }
        }

        private string RealName_lp;
        public string RealName
        {
            get
            {
                return RealName_lp;
            }
            set
            {
                RealName_lp = value;
            }
        }

    }


    /// <summary>
    /// Recipients is itself a List, so callers add, remove and enumerate Recipient_cls items
    /// directly; the list accepts duplicate addresses, which RecipientAdd in MailIplementsContracts
    /// checks for before adding.
    /// </summary>
    public class Recipients : List<Recipients.Recipient_cls>
    {

        public class Recipient_cls
        {

            private RecipientType RecipentType_lp;
            public RecipientType RecipentType
            {
                get
                {
                    return RecipentType_lp;
                }
                set
                {
                    RecipentType_lp = value;
                }
            }

            private string RealName_lp;
            public string RealName
            {
                get
                {
                    return RealName_lp;
                }
                set
                {
                    RealName_lp = value;
                }
            }

            private string MailAddress_lp;
            public string MailAddress
            {
                get
                {
                    return MailAddress_lp;
                }
                set
                {
                    MailAddress_lp = value;
                }
            }

            /// <summary>
            /// A recipient built this way is a To recipient with empty name and address.
            /// </summary>
            public Recipient_cls()
            {
                MailAddress = "";
                RealName = "";
                RecipentType = RecipientType.ToRec;
            }

            /// <summary>
            /// Values are stored exactly as given, so a null address passed here stays null.
            /// </summary>
            public Recipient_cls(string MailAddress, string RealName, RecipientType RecipientType)
            {
                this.MailAddress = MailAddress;
                this.RealName = RealName;
                this.RecipentType = RecipientType;
            }

        }

    }


    /// <summary>
    /// Each attachment entry carries only a file path string in attachment_file_DPNE.
    /// </summary>
    public class Attchments_cls : List<Attchments_cls.attachment>
    {

        public class attachment
        {

            private string attachment_file_DPNE_lp;
            public string attachment_file_DPNE
            {
                get
                {
                    return attachment_file_DPNE_lp;
                }
                set
                {
                    attachment_file_DPNE_lp = value;
                }
            }


        }

    }


    public class Contents_cls
    {

        private string BodyText_lp;
        public string BodyText
        {
            get
            {
                return BodyText_lp;
            }
            set
            {
                BodyText_lp = value;
            }
        }

        private string Subject_lp;
        public string Subject
        {
            get
            {
                return Subject_lp;
            }
            set
            {
                Subject_lp = value;
            }
        }


        /// <summary>
        /// Both texts start as empty strings, so appending to a fresh body starts from "" and not
        /// null; for example BodyTextAppendNewLine("Hi") on a new object gives "\r\nHi".
        /// </summary>
        public Contents_cls()
        {
            BodyText = "";
            Subject = "";
        }

    }
}
