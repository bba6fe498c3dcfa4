/*
 * Turns a key string into a numbered message ID and fetches that ID's text from the "WSYSTEM.MLG"
 * table of the running WNSystem, giving an empty string while no system object exists.
 */
using System;

namespace WelvaDex
{
    public class MLG_WSYSTEM
    {
        public enum strID
        {
            ID_DBPASSWORDNEED = 0x01,
            ID_PASSWORD_ERROR = 0x02,
            ID_SENDMAIL_FAIL = 0x03,
            ID_MSG_OK = 0x04,
            PP_NO_FREE_DISK = 0x05,
            PP_NO_PERMISSION_TO_WRITE = 0x06,
            ID_DB_STEP = 0x07,
            ID_WN_SHARE = 0x08
        }
        public string this[string strKey]
        {
            get
            {
                strID Strid = MLG_WSYSTEM.GetIDByString(strKey);
                if (WNSystem.GetSystem() != null)
                {
                    return WNSystem.GetSystem().GetUIString("WSYSTEM.MLG", (int)Strid);
                }
                return "";
            }
        }

        public static strID GetIDByString(string oneStr)
        {
            strID ret;
            try
            {
                ret = (strID)Enum.Parse(typeof(strID), oneStr);
            }
            catch (Exception)
            {
                // Null, empty or unmatched names make Enum.Parse throw, and the result is then 0,
                // which no named member uses.
                return default(strID);
            }
            return ret;
        }


    }
}
