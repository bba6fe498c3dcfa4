namespace WorldNote
{
    /// <summary>
    /// Entry numbers of the pen window's "MLG_WNPENWND.MLG" table, which WNPenWnd.GetString reads.
    /// </summary>
    public class MLG_WNPENWND
    {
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
            ID_EXIT = 10
        }
    }
}
