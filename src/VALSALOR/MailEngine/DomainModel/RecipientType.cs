/*
 * Lists the three kinds a mail recipient can be added as.
 */
namespace VALSALOR.MailEngine.DomainModel
    {
    public enum RecipientType
        {
        BcRec,
        CcRec,
        ToRec
        }

    }
