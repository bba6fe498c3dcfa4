/*
 * Turns a key that names a strID member into a number, then fetches that UI string from the
 * "WEDIT.MLG" table of the running WNSystem.
 */
namespace WNAEdit
{
    using System;
    using System.Windows;

    public class MLG_WEDIT
    {
        public string this[string strKey]
        {
            get
            {
                // For example, "ID_SAVE" parses to 6, so the text comes from entry 6 of the table.
                WNAEdit.MLG_WEDIT.strID id = WNAEdit.MLG_WEDIT.GetIDByString(strKey);
                if (WelvaDex.WNSystem.GetSystem() != null)
                {
                    return WelvaDex.WNSystem.GetSystem().GetUIString("WEDIT.MLG", (int)id);
                }
                // When no system is available, callers get an empty string rather than null.
                return "";
            }
        }

        public static WNAEdit.MLG_WEDIT.strID GetIDByString(string oneStr)
        {
            try
            {
                // Enum.Parse matches names case-sensitively and also accepts numeric strings such
                // as "3".
                return (WNAEdit.MLG_WEDIT.strID)Enum.Parse(typeof(WNAEdit.MLG_WEDIT.strID), oneStr);
            }
            catch (Exception)
            {
                // A key that cannot be parsed, or is null, gives 0, a value that no strID member
                // defines.
                return default(WNAEdit.MLG_WEDIT.strID);
            }
        }

        /// <summary>
        /// The values start at 1 and are passed as ints to GetUIString.
        /// </summary>
        public enum strID
        {
            ID_EDITTITLE = 1,
            ID_SAVEPATHNOTEXIST = 2,
            ID_WRITEFAIL = 3,
            ID_SAVECONFIRM = 4,
            ID_SAVETITLE = 5,
            ID_SAVE = 6,
            ID_CANDIDATE = 7,
            ID_PRE_RELATIVED = 8,
            ID_AFTER_RELATIVED = 9,
            ID_COPYTO_CLIPBOARD = 10,
            ID_COPYTO_MAIL = 11,
            ID_COPYTO_WORD = 12,
            ID_COPYTO_TEXT = 13,
            ID_RELATIVEEXPEND = 14,
            ID_WNRECOG = 15
        }
    }
}
