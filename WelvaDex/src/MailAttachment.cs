using System.IO;

namespace WelvaDex
{
    /// <summary>
    /// Wraps one file path and turns it into a Simple MAPI file descriptor for sending.
    /// </summary>
    public class MailAttachment
    {
        private string _attachmentFilePath;

        public MailAttachment(string attachmentFilePath)
        {
            _attachmentFilePath = attachmentFilePath;
        }

        public MapiFileDesc GetMapiFileDesc()
        {
            MapiFileDesc f1 = new MapiFileDesc();
            f1.Position = -1; //parameter indicates where the attached document should appear on the message text.  No text content so use -1 
            f1.Path = _attachmentFilePath;
            // Only the file name is shown to the recipient, e.g. "C:\tmp\a.png" becomes "a.png".
            f1.Name = Path.GetFileName(_attachmentFilePath);
                
            return f1;
        }
    }
}
