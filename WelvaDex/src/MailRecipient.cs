/*
 * Holds one mail recipient and converts it to a MapiRecipDesc, carrying the enum value as the MAPI
 * recipient class.
 */
namespace WelvaDex
{
    public class MailRecipient
    {
        public string _emailAddress;
        public string _displayName;
        public MailRecipientType _mailRecipientType=MailRecipientType.To;

        public MailRecipient(string emailAddress, string displayName, MailRecipientType mailRecipientType)
        {
            _emailAddress = emailAddress;
            _displayName = displayName;
            _mailRecipientType = mailRecipientType;
        }

        public MapiRecipDesc GetMapiRecipDesc()
        {
            MapiRecipDesc recipient = new MapiRecipDesc();
            // Without a display name, the address is placed in Name and Address stays unset.
            if (_displayName==null)
                recipient.Name=_emailAddress;
            else
            {
                recipient.Name=_displayName;
                recipient.Address=_emailAddress;
            }
            recipient.RecipientClass=(int)_mailRecipientType;
            
            return recipient;
        }

        /// <summary>
        /// Values run To=1, CC=2, BCC=3, ATT=4, and the cast in GetMapiRecipDesc passes them
        /// through unchanged, so CC becomes 2.
        /// </summary>
        public enum MailRecipientType
        {
            To=1,
            CC,
            BCC,
            ATT
        }
        
    }
}
