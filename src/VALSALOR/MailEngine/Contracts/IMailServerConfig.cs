namespace VALSALOR.MailEngine.Contracts
    {
    /// <summary>
    /// Interface specifying actions to be performed with ServerConfig in conjunction with application example "windows forms"
    /// Mostly these are overloads that operate on the "standardized" object (meaning ref MailServerConfig_cls MailServerConfig_Obj)
    /// , but must be explicitely specified to fit loaded MailData instead
    /// </summary>
    public interface IMailServerConfig
        {
        #region Standardized-Default-Parameters -------------------------------------------------- STANDARD ConfigObj
        /// <summary>
        /// The standard server configuration that operations use when none is passed explicitly.
        /// </summary>
        VALSALOR.MailEngine.DomainModel.MailServerConfig_cls MailServerConfig_Obj { get; set; }
        #endregion
        }
    }
