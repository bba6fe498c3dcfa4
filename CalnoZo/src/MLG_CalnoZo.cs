/*
 * Maps a string-table key name to a numbered id and fetches the localized text for it from the
 * system's UI string table. The indexer is the entry point: it parses the key with GetIDByString,
 * then asks the WNSystem singleton for the string stored under that number in the "CALNOZO.MLG"
 * table. Callers pass the member name itself, so the key must spell a strID member exactly.
 */
using System;
using WelvaDex;

namespace CalnoZo
{
    public class MLG_CALNOZO
    {
        /// <summary>
        /// The numeric values are the ids looked up in the "CALNOZO.MLG" string table, so
        /// renumbering a member changes which text it shows.
        /// </summary>
        public enum strID
        {
            ID_TITLE = 1,
            ID_OK = 2,
            ID_CANCEL = 3,
            ID_SAVE_SUCCESS = 4,
            ID_SAVE_UNSUCCESS = 5,
            ID_SAVEEXIT = 6,
            ID_CLOSE = 7,
            ID_MESSAGE = 8,
            ID_WORNG = 9,
            ID_ERROR = 10,
            ID_UNDO = 11,
            ID_REDO = 12,
            ID_CLEAR = 13,
            ID_SMALL = 14,
            ID_BIG = 15,
            ID_FIT = 16,
            ID_CANCEL_MSG = 17,
            ID_NO_SAVE = 18,
            ID_CONNECT_MYINK = 19,
            ID_READFAIL = 20,
            ID_FINISH = 21,
            ID_ADD_INK = 22,
            ID_VIEW_MOVE = 23,
            ID_WRITE_FAIL = 24,
            ID_MEMFULL = 25,
            ID_WRITE_MYINK = 26,
            ID_WRITE_MOUSE = 27,
            ID_MSG_ROW = 28,
            ID_MSG_SIZE_CHANE = 29,
            ID_MSG_MYINK_WRITE = 30,
            ID_MSG_MOUSE_WRITE = 31,
            ID_MSG_CLEAR = 32,
            ID_MSG_STARTWRITE = 33,
            ID_HD_FULL = 34,
            ID_CLEAR_STROKE = 35,
            ID_CLEAR_POINT = 36,
            ID_SELECT_MODE = 37,
        }
        public static strID GetIDByString(string oneStr)
        {
            // Enum.Parse is case-sensitive here and also accepts a numeric string. A null, empty
            // or unmatched key throws and is caught, so the result is 0, a value that no member is
            // defined for.
            try
            {
                strID oneID = (strID)Enum.Parse(typeof(strID), oneStr);
                return oneID;
            }
            catch (Exception e)
            {
                return 0;
            }
        }
        public string this[string strKey]
        {
            get
            {
                strID ID = GetIDByString(strKey);
                // With no system object there is nothing to look up, so every key yields an empty
                // string.
                if (WNSystem.GetSystem() != null)
                    return WNSystem.GetSystem().GetUIString("CALNOZO.MLG", (int)ID);
                else
                    return "";
            }
        }
    }
}
