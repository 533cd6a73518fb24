/*
 * Holds the settings for reaching a mail server: a server type plus an SMTP block with server,
 * user and password. MailSend in MailIplementsContracts goes on to send only when the type is
 * SMTP, so callers must set MailServerType and Smtp.Server before sending.
 */
namespace VALSALOR.MailEngine.DomainModel
{
    public class MailServerConfig_cls
    {

        public enum MailServerType_Enum
        {
            SMTP = 0,
            IMAP_not_jet_implemented = 1,
            MAPI_not_jet_implemented = 2,
            notSet_or_unknown = 3
        }


        private Smtp_cls Smtp_lp = new Smtp_cls();
        public Smtp_cls Smtp
        {
            get
            {
                return Smtp_lp;
            }
            set
            {
                Smtp_lp = value;
            }
        }

        private MailServerType_Enum MailServerType_enum_lp;
        public MailServerType_Enum MailServerType
        {
            get
            {
                return MailServerType_enum_lp;
            }
            set
            {
                MailServerType_enum_lp = value;
            }
        }

        public MailServerConfig_cls()
        {
            // SMTP has the value 0, which is also what an unassigned enum field holds; setting
            // notSet_or_unknown here keeps a new config from counting as SMTP.
            MailServerType = MailServerType_Enum.notSet_or_unknown;
        }


        /// <summary>
        /// Server, User and Password start as null until assigned.
        /// </summary>
        public class Smtp_cls
        {

            private string Server_lp;
            public string Server
            {
                get
                {
                    return Server_lp;
                }
                set
                {
                    Server_lp = value;
                }
            }

            private string User_lp;
            public string User
            {
                get
                {
                    return User_lp;
                }
                set
                {
                    User_lp = value;
                }
            }

            private string Password_lp;
            public string Password
            {
                get
                {
                    return Password_lp;
                }
                set
                {
                    Password_lp = value;
                }
            }

        }

    }
}
