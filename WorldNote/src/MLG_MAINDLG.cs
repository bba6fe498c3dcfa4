/*
 * Turns a string key into a numeric text ID and fetches the matching UI string from the
 * MAINDLG.MLG table through the current WNSystem instance. The indexer calls GetIDByString, then
 * GetUIString, and yields an empty string when no system instance exists.
 */
namespace WorldNote
{
    using System;
    using WelvaDex;

    public class MLG_MAINDLG
    {
        public MLG_MAINDLG()
        {
        }

        public static strID GetIDByString(string oneStr)
        {
            // Enum.Parse matches names case-sensitively and also accepts numeric text, so "17"
            // gives ID_SUPPORT_MAIL (0x11); null, empty or unknown names throw and end in the
            // catch.
            try
            {
                strID id = (strID)Enum.Parse(typeof(strID), oneStr);
                return id;
            }
            catch (Exception)
            {
                return (strID)0;
            }
        }

        public string this[string strKey]
        {
            get
            {
                strID id = GetIDByString(strKey);
                if (WNSystem.GetSystem() != null)
                {
                    return WNSystem.GetSystem().GetUIString("MAINDLG.MLG", (int)id);
                }
                return "";
            }
        }

        public enum strID
        {
            ID_MSG_OK = 1,
            ID_MSG_CLOSE = 2,
            ID_PCINFO = 3,
            ID_SUPPORT_MAIL = 0x11,
            ID_COPYRIGHT1 = 0x12,
            ID_COPYRIGHT2 = 0x13,
            ID_SUPPORT_RECIVE = 0x15,
            ID_DOWNLOADING = 0x16,
            ID_CONNECTINK_OK = 0x17,
            ID_CONNECTINK_FAIL = 0x18,
            ID_NOTEMODE = 0x19,
            ID_SINGLEPAGEMODE = 0x1a,
            ID_MULTIPAGEMODE = 0x1b,
            ID_PENWRITEMODE = 0x1c,
            ID_DELETE = 0x1d,
            ID_RECOGHISTORY = 0x20,
            ID_INKEDITMODE = 0x21
        }
    }
}
