namespace WelvaDex
{
    /// <summary>
    /// Every command has two names with one value, so CMAbout and CMD_ABOUT compare equal. They
    /// cannot both be case labels in one switch, and ToString on such a value may return either
    /// name.
    /// </summary>
    public enum CMDID
    {
        CMSWitchView = 1,
        CMEditRecogResult = 2,
        CMDownloadTrack = 3,
        CMClearTrack = 4,
        CMImportWN = 5,
        CMExportPages = 6,
        CMExportNote = 7,
        CMSendMailPages = 8,
        CMSendMailNote = 9,
        CMSendMailWord = 10,
        CMSetNotePropty = 11,
        CMAbout = 12,
        CMHelp = 13,
        CMOpenNote = 14,
        CMRecogHistory = 15,
        CMPrintPages = 16,
        /// <summary>
        /// The CMD_ names add no new values; each maps one for one onto 1 through 16 above.
        /// </summary>
        CMD_CHANGE_VIEW_MODE = CMSWitchView,
        CMD_EDIT_RECOG_RESULT = CMEditRecogResult,
        CMD_DOWNLOAD_TRACK_FROM_DONGLE = CMDownloadTrack,
        CMD_CLEAR_TRACK_FROM_DONGLE = CMClearTrack,
        CMD_IMPORT_WN_FILE = CMImportWN,
        CMD_EXPORT_SELECTED_PAGES = CMExportPages,
        CMD_EXPORT_NOTE = CMExportNote,
        CMD_SEND_MAIL_SELECTED_PAGES = CMSendMailPages,
        CMD_SEND_MAIL_NOTE = CMSendMailNote,
        CMD_SEND_MAIL_WORD = CMSendMailWord,
        CMD_SET_NOTE_PROPERTY = CMSetNotePropty,
        CMD_ABOUT = CMAbout,
        CMD_HELP = CMHelp,
        CMD_OPEN_NOTE = CMOpenNote,
        CMD_SHOW_RECOG_HISTORY = CMRecogHistory,
        CMD_PRINT_PAGES = CMPrintPages,
    }

    /// <summary>
    /// There are three actions; the other six names are aliases. Parsing "eNew", "Add" or "ADD" all
    /// yield 1, and "UPD" or "eEdit" yield 2.
    /// </summary>
    public enum CollectionArgAction
    {
        ADD = 1,
        Modify = 2,
        Delete = 3,
        Add = ADD,
        eNew = ADD,
        UPD = Modify,
        eEdit = Modify,
        REMOVE = Delete,
        eDelete = Delete,
    }

    /// <summary>
    /// PNG shares value 1 with FT_JPG and FT_FILE_JPG, so a value-based branch cannot tell a PNG
    /// request from a JPG one.
    /// </summary>
    public enum FileType
    {
        FT_JPG = 1,
        FT_PDF = 2,
        FT_WorldNote = 3,
        FT_FILE_JPG = FT_JPG,
        FT_FILE_PDF = FT_PDF,
        FT_FILE_WORLDNOTE = FT_WorldNote,
        PNG = FT_JPG,
        PDF = FT_PDF,
        WN = FT_WorldNote,
    }

    /// <summary>
    /// PMS_NONE is 0, so an unassigned PageModeSelected field reads as no selection.
    /// </summary>
    public enum PageModeSelected
    {
        PMS_NONE = 0,
        PMS_Single = 1,
        PMS_Multi = 2,
        /// <summary>
        /// EDIT_MANUSCRIPT equals PMS_Single (1), and CLIENT equals PMS_Multi (2).
        /// </summary>
        EDIT_MANUSCRIPT = PMS_Single,
        CLIENT = PMS_Multi,
    }

    /// <summary>
    /// Keys for WNProduct.GetPath. Start-up reads MSG, DEFAULT_WORK_PROJECT, MAIN and LOG through
    /// it.
    /// </summary>
    public enum ProductFolderID
    {
        WCPF_MAIN = 1,
        WCPF_LOG = 2,
        WCPF_MSG = 3,
        WCPF_PRODUCT_SETTING = 4,
        WCPF_DEFAULT_WORK_PROJECT = 5,
        WCPF_DEFAULT_EXPORT = 6,
        WCPF_NOTE_TEMPLATE = 7,
        /// <summary>
        /// These seven names all hold 5, so passing TEMP or UserData to GetPath sends the same key
        /// as WCPF_DEFAULT_WORK_PROJECT.
        /// </summary>
        APP_DATA = WCPF_DEFAULT_WORK_PROJECT,
        UserData = WCPF_DEFAULT_WORK_PROJECT,
        ID_PATH_USER = WCPF_DEFAULT_WORK_PROJECT,
        TEMP = WCPF_DEFAULT_WORK_PROJECT,
        PFID_AIEMTMP = WCPF_DEFAULT_WORK_PROJECT,
        PALM_INK_PACKAGE_PATH = WCPF_DEFAULT_WORK_PROJECT,
        eWNBZIP = WCPF_DEFAULT_WORK_PROJECT,
        /// <summary>
        /// These three names hold 6, the value of WCPF_DEFAULT_EXPORT.
        /// </summary>
        USER_INK_PACKAGE_PATH = WCPF_DEFAULT_EXPORT,
        ID_PATH_SHARE_PDF = WCPF_DEFAULT_EXPORT,
        PF_JPEGCACHE = WCPF_DEFAULT_EXPORT,
        eSAMPLE = WCPF_NOTE_TEMPLATE,
    }

    /// <summary>
    /// Keys for WNBProject.GetPath. DATA and TEMP_DATA become the roots of the global file
    /// managers.
    /// </summary>
    public enum ProjectFolderID
    {
        WCP_MAIN_PATH = 1,
        WCP_DATA = 2,
        WCP_TEMP_DATA = 3,
        WCP_TEMP_PATH = 4,
        WCP_SETTING = 5,
        /// <summary>
        /// RECOG holds 4, the same key as WCP_TEMP_PATH.
        /// </summary>
        RECOG = WCP_TEMP_PATH,
    }

    /// <summary>
    /// Initial() treats only PIR_NO_RIGHT_TO_WRITE as fatal.
    /// </summary>
    public enum ProjectInitRtn
    {
        /// <summary>
        /// Success is 0, so a default ProjectInitRtn value reads as success.
        /// </summary>
        PIR_SUCCESS = 0,
        PIR_NO_RIGHT_TO_WRITE = 1,
    }

    /// <summary>
    /// The numbers here do not line up with ViewMode's. For example, SSVM_PEN is 2 but VM_Pen is 3,
    /// so casting (ViewMode)SSViewMode.SSVM_PEN gives VM_Pages.
    /// </summary>
    public enum SSViewMode
    {
        SSVM_SINGLEPAGE = 0,
        SSVM_MULTIPAGES = 1,
        SSVM_PEN = 2,
        SSVM_MANAGER = 3,
        VM_INKEDIT = SSVM_SINGLEPAGE,
        /// <summary>
        /// VM_SPAGE maps to the multi-page mode, and VM_MPAGE maps to the manager.
        /// </summary>
        VM_SPAGE = SSVM_MULTIPAGES,
        VM_PENWRITE = SSVM_PEN,
        VM_MPAGE = SSVM_MANAGER,
    }

    public enum ViewMode
    {
        VM_NONE = 0,
        VM_NoteManager = 1,
        VM_Pages = 2,
        VM_Pen = 3,
        VM_InkEdit = 4,
        VM_Main = VM_NoteManager,
        VM_NOTEEXPLORER = VM_NoteManager,
        /// <summary>
        /// SINGLE and Page are 1 (VM_NoteManager), while PAGE and PageView are 2. Names that differ
        /// only in case therefore carry different values.
        /// </summary>
        SINGLE = VM_NoteManager,
        Page = VM_NoteManager,
        VM_PAGEEXPLORER = VM_Pages,
        PAGE = VM_Pages,
        PageView = VM_Pages,
        MULTI = VM_Pages,
        SMALL = VM_Pages,
        PAGE_EDIT = VM_Pages,
        VM_NotePen = VM_Pen,
        PEN = VM_Pen,
        PenWrite = VM_Pen,
        INK = VM_InkEdit,
        PENMODE = VM_InkEdit,
    }

    /// <summary>
    /// These values are Windows language identifiers, not charsets. They are passed to the string
    /// tables as ushort, and their numeric values must not change.
    /// </summary>
    public enum WCUI_CharSet : ushort
    {
        /// <summary>
        /// Most values fall within 1025 to 1058. CHINESE_SC (2052) and PORTUGUESE (2070) lie
        /// outside that span, and every value fits in the ushort underlying type.
        /// </summary>
        ARABIC = 1025,
        CATALAN = 1027,
        CHINESE_TC = 1028,
        CHINESE_SC = 2052,
        CZECH = 1029,
        DANISH = 1030,
        GERMAN = 1031,
        GREECE = 1032,
        ENGLISH = 1033,
        SPANISH = 1034,
        FINNISH = 1035,
        FRENCH = 1036,
        HEBREW = 1037,
        HUNGARIAN = 1038,
        ITALIAN = 1040,
        JAPANESE = 1041,
        KOREAN = 1042,
        DUTCH = 1043,
        NORWEGIAN = 1044,
        POLISH = 1045,
        PORTUGUESE_BZ = 1046,
        PORTUGUESE = 2070,
        ROMANIAN = 1048,
        RUSSIAN = 1049,
        CROATIAN = 1050,
        SLOVAK = 1051,
        SWEDISH = 1053,
        THAI = 1054,
        TURKISH = 1055,
        INDONESIAN = 1057,
        UKRAINIAN = 1058,
        /// <summary>
        /// WCUI_CHAR_SET_CHT and Chinese both equal 1028, the CHINESE_TC value.
        /// </summary>
        WCUI_CHAR_SET_CHT = CHINESE_TC,
        Chinese = CHINESE_TC,
        WCUI_CHAR_SET_CHS = CHINESE_SC,
    }
}
