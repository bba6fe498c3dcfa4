/*
 * Declares handler delegates for mouse-pen, margin-reset and run-button events, plus enums for
 * command state, input mode, message kind and error codes; some enums add second names sharing
 * existing values.
 */
using System.Windows;
using System.Windows.Ink;
using ObroTix;
using WNBUtility;

namespace CalnoZo {
    public delegate void MosuePenHandle(object sender, MousePenEventArgs e);
    public delegate void ResetMarginEventHandle(object sender, ResetMarginEventArgs e);
    public delegate void RunBtnEventHandle(object sender, RunBtnEventArgs e);

    //命令執行狀態
    public enum HandleState {
        NONE = 0,  //無狀態
        DELETE,        //刪除一筆命令
        DELETE_ALL,    //刪除全部
        DELETE_LAST_ONE,//刪除最後一筆
        INSERT,        //插入一筆命令
        FORSAKE,       //捨棄一筆命令
        Delete = DELETE,
        ClearAll = DELETE_ALL,
        /// <summary>
        /// DeleteAll takes the value of DELETE_LAST_ONE (3), not DELETE_ALL (2), so it compares
        /// equal to DELETE_LAST_ONE.
        /// </summary>
        DeleteAll = DELETE_LAST_ONE,
        Insert = INSERT
    };   

    public enum RunMode {
        HAND = 0,
        PEN = 1,
        MOUSEPEN = 2,
        CLEAR = 3,
        Pen = PEN,
        Erase = CLEAR
    }

    public enum MsgType {
        SIZE_CHANGE = 0,
        MYINK_WRITE = 1,
        MOUSE_WRITE = 2,
        CLEAR=3
    };

    public enum CalnoZoErr {
        NONE = 0,
        SUCCESS = 1,
        PAGE_NULL = 2,
        DB_FAIL = 3,
        RECOG_LIB_NULL = 4,
        DELETE_FAIL = 5,
        INSERT_FAIL = 6,
        UNDO_FAIL = 7,
        REDO_FAIL = 8,
        REORDER_FAIL = 9,
        Success = SUCCESS,
        /// <summary>
        /// Exception shares value 6 with INSERT_FAIL, so the two cannot be told apart at run time.
        /// </summary>
        Exception = INSERT_FAIL
    };

}
