namespace WNBaseObject
{
    /// <summary>
    /// Result of every store call. The parts spell one result several ways; each spelling is a
    /// member of the same value, so a result returned under one name compares equal under all.
    /// </summary>
    public enum ePBCtrlReturn
    {
        S_OK = 0,
        PBCTRL_SUCCESS = S_OK,
        SUCCESS = S_OK,
        Success = S_OK,
        eSUCCESS = S_OK,
        WNB_OK = S_OK,
        OK = S_OK,
        NormalEnd = S_OK,
        ePBCTRPASS = S_OK,
        NO_ERROR = S_OK,
        eCtrl_Success = S_OK,
        epbSuccess = S_OK,

        S_FALSE = 1,

        S_ErrorSetting = 2,
        PBCTRL_EXCEPTIONFAIL = S_ErrorSetting,
        eFSCtrl_Exp = S_ErrorSetting,

        S_FileNotFind = 3,
        PBCTRL_NOTFIND = S_FileNotFind,

        S_InvalidParameter = 4,

        S_ReadWriteFailed = 5,
        CACHE_READ_FAIL = S_ReadWriteFailed,
        ePBCTWRITEFILEERROR = S_ReadWriteFailed,

        PBCTRL_NOTEXIST = 6,
        PATHNOTEXIST = PBCTRL_NOTEXIST,

        PBCTRL_NOWRITEPERMISSION = 7,

        NO_DATA = 8,
        NO_RECORD = NO_DATA,

        UnknownError = 9,
        ERR_INTERNAL = UnknownError,
        eFAIL_SQLCMD = UnknownError,
    }

    public enum eProgressMsg
    {
        PROGRESSMSG_START = 0,
        PROGRESSMSG_RUNNING = 1,
        PROGRESSMSG_COMPLETE = 2,
        COPY_END = PROGRESSMSG_COMPLETE,
        eFinished = PROGRESSMSG_COMPLETE,
    }

    /// <summary>
    /// Note cover. The property dialog shows NFS_WN1..5 as combo items 0..4.
    /// </summary>
    public enum NoteFaceStyle
    {
        NFS_WN1 = 1,
        ONE_STRIP = NFS_WN1,
        Style1 = NFS_WN1,
        NFS_WN2 = 2,
        NFS_WN3 = 3,
        NFS_WN4 = 4,
        NFS_WN5 = 5,
    }

    /// <summary>
    /// State of a track point. PS_DOWN/PS_MOVE/PS_UP carry the values of the stored track
    /// format. The up state marks the stroke break point (-1,-1) that closes a stroke (and the
    /// (-1,0) that closes a track).
    /// </summary>
    public enum WNBPointStatus
    {
        PS_DOWN = 1,
        wPenDown = PS_DOWN,
        BEGIN_POINT = PS_DOWN,
        BEG = PS_DOWN,
        Start = PS_DOWN,
        PenDown = PS_DOWN,
        ePSDown = PS_DOWN,

        PS_MOVE = 2,
        wPenMove = PS_MOVE,
        VALID_POINT = PS_MOVE,
        MOVE = PS_MOVE,
        Move = PS_MOVE,
        PenMove = PS_MOVE,
        ePSMove = PS_MOVE,

        PS_UP = 3,
        PS_SENTINEL = PS_UP,
        wPenUp = PS_UP,
        END_POINT = PS_UP,
        FINISH = PS_UP,
        End = PS_UP,
        PenUp = PS_UP,
    }

    /// <summary>
    /// Recognition language. The language dialog, the recogniser and the recognition dialog each
    /// name the languages their own way; Traditional (Taiwan) is the default.
    /// </summary>
    public enum EMRecogCharset
    {
        RECOGCHARSET_TC = 1,
        Traditional = RECOGCHARSET_TC,
        Chinese_Word = RECOGCHARSET_TC,
        RCN14 = RECOGCHARSET_TC,
        RECOGCHARSET_TC_HK = 2,
        TraditionalHK = RECOGCHARSET_TC_HK,
        RECOGCHARSET_SC = 3,
        Simplified = RECOGCHARSET_SC,
        RECOGCHARSET_EN = 4,
        English_Word = RECOGCHARSET_EN,
        RECOGCHARSET_JA = 5,
        Japan = RECOGCHARSET_JA,
        Japanese_Word = RECOGCHARSET_JA,
        RECOGCHARSET_KO = 6,
        Korean = RECOGCHARSET_KO,
        RECOGCHARSET_CO = 7,
        Croatian = RECOGCHARSET_CO,
        RECOGCHARSET_CZ = 8,
        Czech = RECOGCHARSET_CZ,
        RECOGCHARSET_DA = 9,
        Danish = RECOGCHARSET_DA,
        RECOGCHARSET_NL = 10,
        Dutch = RECOGCHARSET_NL,
        RECOGCHARSET_FI = 11,
        Finnish = RECOGCHARSET_FI,
        RECOGCHARSET_FR = 12,
        French = RECOGCHARSET_FR,
        RECOGCHARSET_DE = 13,
        German = RECOGCHARSET_DE,
        RECOGCHARSET_IT = 14,
        Italian = RECOGCHARSET_IT,
        RECOGCHARSET_NO = 15,
        Norwegian = RECOGCHARSET_NO,
        RECOGCHARSET_PL = 16,
        Polish = RECOGCHARSET_PL,
        RECOGCHARSET_PT_BR = 17,
        PortugueseBR = RECOGCHARSET_PT_BR,
        RECOGCHARSET_PT = 18,
        Portuguese = RECOGCHARSET_PT,
        RECOGCHARSET_RO = 19,
        Romanian = RECOGCHARSET_RO,
        RECOGCHARSET_RU = 20,
        Russian = RECOGCHARSET_RU,
        RECOGCHARSET_SR_CYRL_CS = 21,
        Serbian = RECOGCHARSET_SR_CYRL_CS,
        RECOGCHARSET_ES = 22,
        Spanish = RECOGCHARSET_ES,
        RECOGCHARSET_SV = 23,
        Swedish = RECOGCHARSET_SV,
        RECOGCHARSET_MYSCRIPT = 24,
        MyScript = RECOGCHARSET_MYSCRIPT,
        English_PowerWord = 25,
        Straightforward_Word = 26,
        RECOGCHARSET_UTF_8 = 27,
    }

    /// <summary>
    /// What the clipboard holds: copied or cut notes/pages.
    /// </summary>
    public enum Action
    {
        COPY = 1,
        A_COPY = COPY,
        CUT = 2,
    }
}
