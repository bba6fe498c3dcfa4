namespace WorldNote
{
    /// <summary>
    /// Entry numbers of the pen window's "MLG_WNPENWND.MLG" table, which WNPenWnd.GetString reads;
    /// its XAML reads them by name through the indexer.
    /// </summary>
    public class MLG_WNPENWND
    {
        public string this[string strKey]
        {
            get
            {
                if (WelvaDex.WNSystem.GetSystem() == null)
                {
                    return "";
                }
                return WelvaDex.WNSystem.GetSystem().GetUIString("MLG_WNPENWND.MLG", (int)(strID)System.Enum.Parse(typeof(strID), strKey));
            }
        }

        public enum strID
        {
            ID_MSG = 1,
            ID_INKCONFIRM = 2,
            ID_NOTE = 3,
            ID_CLEAR_MSG = 4,
            ID_EXPORT_SUCCESS = 5,
            ID_EXPORT_FAIL = 6,
            ID_SAVE_SUCCESS = 7,
            ID_SAVE_FAIL = 8,
            ID_CLEAR = 9,
            ID_EXIT = 10,
            ID_TITLE = 11,
            ID_SAVE = 12,
            ID_PEN = 13,
            ID_ERASER = 14,
            ID_UNDO = 15,
            ID_REDO = 16,
            ID_PDF = 17,
            ID_JPEG = 18
        }
    }
}
