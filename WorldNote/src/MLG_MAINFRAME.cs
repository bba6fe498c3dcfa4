/*
 * Maps a string key to a numeric ID and reads the matching UI string from the MAINFRAME.MLG table
 * via the current WNSystem. The indexer first resolves the key through GetIDByString, then asks
 * the system for the string; with no system instance it returns an empty string. It mirrors
 * MLG_MAINDLG but with its own table and ID set.
 */
namespace WorldNote
{
    using System;
    using WelvaDex;

    public class MLG_MAINFRAME
    {
        public MLG_MAINFRAME()
        {
        }

        public static strID GetIDByString(string oneStr)
        {
            try
            {
                strID id = (strID)Enum.Parse(typeof(strID), oneStr);
                return id;
            }
            catch (Exception)
            {
                // 0 is not a member of strID, so a failed parse still yields an ID, one that names
                // no entry below; callers get whatever GetUIString returns for 0.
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
                    // The cast passes the enum's underlying value, e.g. "ID_DELETE" gives 28 here
                    // but 0x1d (29) in MLG_MAINDLG, so a key resolves only against its own class's
                    // table.
                    return WNSystem.GetSystem().GetUIString("MAINFRAME.MLG", (int)id);
                }
                return "";
            }
        }

        /// <summary>
        /// Values run 1 to 0x4c without gaps, written partly in decimal and partly in hex; the
        /// numbers are passed as they are to GetUIString, so renumbering a member changes which
        /// string it fetches.
        /// </summary>
        public enum strID
        {
            ID_FILE = 1,
            ID_DOWNLOADINK = 2,
            ID_ERASEINK = 3,
            ID_SAVE = 4,
            ID_IMPORTNOTE = 5,
            ID_EXPORT = 6,
            ID_EXPORT_PDF = 7,
            ID_EXPORT_IMG = 8,
            ID_EXPORT_INK = 9,
            ID_SENDMAIL = 10,
            ID_SEND_PDF = 11,
            ID_SEND_IMG = 12,
            ID_SEND_INK = 13,
            ID_SM_TO = 14,
            ID_SM_CC = 15,
            ID_SM_BCC = 16,
            ID_ATTACHMENT = 17,
            ID_PRINT = 18,
            ID_BACKUPRESTORE = 19,
            ID_BACKUP = 20,
            ID_RESTORE = 21,
            ID_CLOSEAPP = 22,
            ID_EDIT = 23,
            ID_CUT = 24,
            ID_COPY = 25,
            ID_PASTE = 26,
            ID_SELECTALL = 27,
            ID_DELETE = 28,
            ID_SETPROPERTY = 29,
            ID_INKRECOG = 30,
            ID_RECOG = 31,
            ID_RECOGHISTORY = 32,
            ID_VIEW = 33,
            ID_GOTO = 34,
            ID_GO_FIRST = 35,
            ID_GO_LAST = 36,
            ID_GO_PRE = 37,
            ID_GO_NEXT = 38,
            ID_ZOOM = 39,
            ID_ZOOM_ACTURE = 40,
            ID_ZOOM_WIDTH_FIT = 41,
            ID_ZOOM_HEIGHT_FIT = 42,
            ID_VIEW_VISIBLE_FIT = 43,
            ID_ABOUT_HELP = 44,
            ID_HELP = 45,
            ID_ABOUT = 46,
            ID_REGISTER = 47,
            ID_VIEWMODE = 48,
            ID_CUSTOM_SERVICE = 49,
            ID_STATRUP_FAIL = 50,
            ID_WND_START_FAIL = 0x33,
            ID_READONLY = 0x34,
            ID_KERNEL_FAIL = 0x35,
            ID_KERNEL_SERIAL_FAIL = 0x36,
            ID_OBJECT_FAIL = 0x37,
            ID_OPENFAIL_MSG = 0x38,
            ID_SELPRJ_CHECK = 0x39,
            ID_CREATE_FAIL = 0x3a,
            ID_SELPRJRIGHT_CHECK = 0x3b,
            ID_OPENEXIST_CHK = 60,
            ID_SELPRJ_CRT_CHK = 0x3d,
            ID_WND_FAIL = 0x3e,
            ID_OPENPRJ_FAIL = 0x3f,
            ID_CREAPRJ_CHECK = 0x40,
            ID_SELRIGHTPATH = 0x41,
            ID_CREATEPRJ_FAIL = 0x42,
            ID_ALREADY_UNREGISTER = 0x43,
            ID_ERASEINK_FAIL = 0x44,
            ID_ZOOM_IN = 0x45,
            ID_ZOOM_OUT = 70,
            ID_INSUFFICIENTPERMISSIONS = 0x47,
            ID_ASKWND = 0x48,
            ID_IFERASEINK = 0x49,
            ID_ZEROINK = 0x4a,
            ID_MAINNAME = 0x4b,
            ID_PRINTFAIL = 0x4c
        }
    }
}
