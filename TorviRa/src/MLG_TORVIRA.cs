namespace TorviRa
{
    using System;
    using WelvaDex;

    /// <summary>
    /// UI strings of TorviRa from the "TORVIRA.MLG" table, looked up by the strID name.
    /// </summary>
    public class MLG_TORVIRA
    {
        public MLG_TORVIRA()
        {
        }

        /// <summary>
        /// Unknown, empty or null keys fall back to 0, which no member uses. Enum.Parse trims the
        /// key, so "ID_SERBIAN " finds ID_SERBIAN.
        /// </summary>
        public static strID GetIDByString(string oneStr)
        {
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
                    return WNSystem.GetSystem().GetUIString("TORVIRA.MLG", (int)id);
                }
                return "";
            }
        }

        public enum strID
        {
            ID_WORLDNOTE = 1,
            ID_DELETE = 2,
            ID_DELETENOTE_YESNO = 3,
            ID_DELETEPAGE_YESNO = 4,
            ID_EXCEEDMAX = 5,
            ID_NOTPASTE = 6,
            ID_RUNRECOG = 7,
            ID_CANCELRECOG = 8,
            ID_CORSICAN = 9,
            ID_CZECH = 10,
            ID_DANISH = 11,
            ID_NETHERLANDS = 12,
            ID_FRENCH = 13,
            ID_GERMAN = 14,
            ID_ITALIAN = 15,
            ID_JAPANESE = 16,
            ID_KOREAN = 17,
            ID_NORWEGIAN = 18,
            ID_POLISH = 19,
            ID_PORTUGUESE_BRAZIL = 20,
            ID_PORTUGUESE_PORTUGAL = 21,
            ID_ROMANIAN = 22,
            ID_RUSSIAN = 23,
            ID_SERBIAN = 24,
            ID_SPANISH = 25,
            ID_SWEDISH = 26,
            ID_FINNISH = 27,
            ID_PASTE = 28,
            ID_DOWNLOAD = 29,
            ID_CLEARINK = 30,
            ID_IMPORT = 31,
            ID_COPY = 32,
            ID_EXPORTPDF = 33,
            ID_EXPORTIMG = 34,
            ID_EXPORTWN = 35,
            ID_MAIL = 36,
            ID_PENVIEW = 37,
            ID_PROPERTY = 38,
            ID_HELP = 39,
            ID_FITWIDTH = 40,
            ID_FITIMG = 41,
            ID_ZOOMOUT = 42,
            ID_ZOOMIN = 43,
            ID_HISTORY = 44,
            ID_SEARCH = 45,
            ID_CLEAR = 46
        }
    }
}
