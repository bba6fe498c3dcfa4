namespace WNAIEFunc.Properties {
    using System;
    
    
    /// <summary>
    ///   一個強型別的資源類別，用以尋找當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動利用 Stongly Typed Resource Builder
    // 類別透過類似 ResGen 或 Visual Studio 的工具
    // 所產生的。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後
    // 重新執行 ResGen (利用 /str 選項) ，或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WNAIEFunc.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用這個強型別資源類別，為所有資源查閱
        ///   覆寫目前執行緒的 CurrentUICulture 屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
namespace WNAIEFunc
{
    using System;

    using System.Collections.Generic;



    using System.Runtime.InteropServices;



    public class MLG_WNAIEFUNC
    {
        public const string CMultiLanguageFileName = "WNAIEFUNC.MLG";

        public enum strID
        {

            ID_OK = 1,
            ID_CANCEL = 2,
            ID_SAVE_SUCCESS = 3,
            ID_SAVE_UNSUCCESS = 4,
            ID_SAVE = 5,
            ID_CLOSE = 6,
            ID_MESSAGE = 7,
            ID_WORNG = 8,
            ID_ERROR = 9,
            ID_SELECT = 10,
            ID_FILE_PATH = 11,
            ID_QUERY_SAVE = 12,
            ID_OUTPUT_SUCCESS = 13,
            ID_OUTPUT_UNSUCCESS = 14,
            ID_NOTE = 15,
            ID_PLEASE_SELECT_PATH = 16,
            ID_WORD_OFAIL = 17,
            ID_WORD_WFAIL = 18,
            ID_TXT_NONAME = 19,
            ID_TXT_FAIL = 20,
            ID_WNSHARE = 21,
            ID_SAVE_ATTENTION1=22,
            ID_SPACE_FULL = 23,

            ID_PROPTY_TITLE = 101,
            ID_PROPTY_NAME = 102,
            ID_PROPTY_STYLE = 103,
            ID_PROPTY_KEYWORD = 104,
            ID_PROPTY_DESCRIPTION = 105,
            ID_PROPTY_CREATETIME = 106,
            ID_PROPTY_MODIFYTIME = 107,
            ID_PROPTY_NAME_EMPTY = 108,
            ID_PROPTY_STYLE_APPLE_GREEN = 109,
            ID_PROPTY_OCEAN_BLUE = 110,
            ID_PROPTY_ORANGE = 111,
            ID_PROPTY_JEWELRY_RED = 112,
            ID_PROPTY_ROMANCE_PURPLE = 113,
            ID_PROPTY_ROMANCE_QUERY = 114,
            

            ID_PDF_TITLE = 201,
            ID_PDF_CANCEL = 202,

            ID_DOWNLOAD_TITLE = 301,
            ID_DOWNLOAD_SUCCESS = 302,
            ID_DOWNLOAD_UNSUCCESS = 303,
            ID_DOWNLOAD_CANCEL = 304,
            ID_DOWNLOAD_DOWNLOADING = 305,
            ID_DOWNLOAD_PAGE = 306,
            ID_DOWNLOAD_TH = 307,
            ID_DOWNLOAD_TOTAL = 308,
            ID_DOWNLOAD_READ = 309,
            ID_DOWNLOAD_NEW_NTOE = 310,
            ID_DOWNLOAD_APPEND_NTOE = 311,
            ID_DOWNLOAD_SELECT_SAVE = 312,
            ID_DOWNLOAD_CONNECT_MSG = 313,
            ID_DOWNLOAD_CONNECT_PC = 314,
            ID_DOWNLOAD_CANCELING = 315,
            ID_DOWNLOAD_CLEAR_FAIL = 316,
            ID_DOWNLOAD_CLEAR = 317,
            ID_DOWNLOAD_RANGE= 318,
            ID_DOWNLOAD_ALL = 319,
            ID_DOWNLOAD_PAGES= 320,
            ID_DOWNLOAD_EXAMPLE = 321,
            ID_DOWNLOAD_RANGEERR = 322,
            ID_DOWNLOAD_NOKEYIN = 323,
            ID_DOWNLOAD_FORMAT = 324,

            ID_FILEEXPORT_TITLE = 401,
            ID_FILEEXPORT_CANCEL = 402,
            ID_FILEEXPORT_SUCCESS = 403,
            ID_FILEEXPORT_UNSUCCESS = 404,

            ID_JPEGEXPORT_TITLE = 501,
            ID_JPEGEXPORT_CANCEL = 502,
            ID_JPEGEXPORT_SUCCESS = 503,
            ID_JPEGEXPORT_UNSUCCESS = 504,
            ID_JPEGEXPORT_PART_SUCCESS = 505,

            ID_RECOG_TITLE = 601,
            ID_RECOG_ING = 602,
            ID_RECOG_SUCCESS = 603,
            ID_RECOG_UNSUCCESS = 604,
            ID_RECOG_CANCEL = 605,
            ID_RECOG_NOWORD = 606,
            ID_RECOG_WRITE_FAIL = 607,

            ID_FILEIMPORT_TITLE = 701,
            ID_FILEIMPORT_CANCEL = 702,
            ID_FILEIMPORT_SUCCESS = 703,
            ID_FILEIMPORT_UNSUCCESS = 704,
            ID_FILEIMPORT_MSG1 = 705,
            ID_FILEIMPORT_MSG2 = 706,
            ID_FILEIMPORT_NEW_NOTE = 707,
            ID_FILEIMPORT_REPLEACE_NOTE = 708,
            ID_FILEIMPORT_FILEIMPORTING = 709,
            ID_FILEIMPORT_CANCELING = 710,



            ID_MAIL_TITLE = 801,
            ID_MAIL_CANCEL = 802,
            ID_MAIL_PDF = 803,
            ID_MAIL_IAMGE = 804,
            ID_MAIL_WNFILE = 805,
            ID_MAIL_TYPE = 806,
            ID_MAIL_SEND_FAIL = 807,
            ID_MAIL_SUCCESS = 808,
            ID_MAIL_SENDING = 809,

            ID_INTRODUCTION_CONNECT = 901,
            ID_INTRODUCTION_PD = 902,
            ID_INTRODUCTION_BN = 903,
            ID_INTRODUCTION_DN = 904,
            ID_INTRODUCTION_HOWTOUSE = 905,

            ID_REG_MSG1 = 1001,
            ID_REG_MSG2 = 1002,
            ID_REG_MSG3 = 1003,
            ID_NO_SHOW_REG = 1004,
            ID_REG_ALREADY = 1005,
            ID_REG_NOW = 1006,
            ID_REG_LATER = 1007,
            ID_REG_TITLE = 1008,

            ID_MYSCRIPT_READ_FAIL = 1101,
            ID_MYSCRIPT_START_FAIL = 1102,

        }

        public static strID GetIDByString(string oneStr)
        {
            try
            {
                strID oneID = (strID)(Enum.Parse(typeof(strID), oneStr));
                return oneID;
            }
            catch(Exception)
            {
                return default(strID);
            }
            
        }
        public string this[string strKey]
        {

            get
            {
                
                strID oneID=GetIDByString(strKey);
                if(WelvaDex.WNSystem.GetSystem()==null)
                    return "";
                return WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG",(int)oneID);
               
            }
        }


    }
};


namespace WNAIEFunc {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// OnlineSaveTrackDlg
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public partial class OnlineSaveTrackDlg : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        public enum SaveType
        {
            NEWNOTE,
            APPEND,
            NewNote = NEWNOTE,
            AddToNote = APPEND
        }

        public bool bISCancel;
        private bool m_bISOkClick = false;
        public SaveType m_sType;
        private MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        

        
        public OnlineSaveTrackDlg(SaveType m_sType)
        {
            InitializeComponent();
        }
      
        public MLG_WNAIEFUNC Text
        {
            get
            {

                return m_Mlg;
            }
        }

        private string GetString(MLG_WNAIEFUNC.strID sID)
        {

            if (WelvaDex.WNSystem.GetSystem()==null)
                return "";
            string sText = WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
            WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref sText);
            if (String.IsNullOrEmpty(sText))
                return sID.ToString();
            else
                return sText;
        }
   
        // 取得 WNSystem 物件
        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
             Msg_textBlock.TextWrapping = TextWrapping.Wrap;
             Msg_textBlock.Text = GetString(MLG_WNAIEFUNC.strID.ID_SAVE_ATTENTION1);


        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_bISOkClick)
                bISCancel = true;
        }

        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            
            m_bISOkClick = true;
            if (NEW_NTOE.IsChecked.Value)
                m_sType = SaveType.NEWNOTE;
            else
                m_sType = SaveType.APPEND;
            

            Close();
        }

        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            
            bISCancel = true;
           
            Close();
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Reflection;

    [ComImport, Guid("0002096C-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("Item")]
    public interface Documents : IEnumerable
    {
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Document Add([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Template, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object NewTemplate, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object DocumentType, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Visible);
    }

    [ComImport, TypeIdentifier, Guid("0002095E-0000-0000-C000-000000000046"), DefaultMember("Text")]
    public interface Range
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Text { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0)] set; }
    }

    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        [DispId(6)]
        Documents Documents { [DispId(6)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(23)]
        bool Visible { [DispId(23)] get; [param: In] [DispId(23)] set; }
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document
    {
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046"), DefaultMember("Name"), TypeIdentifier]
    public interface _Document
    {
        [DispId(41)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Range Content { [DispId(0x29)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}

namespace WNAIEFunc
{
    public enum MyScriptErr
    {
        SUCCESS = 0,     //辨識成功
        PARAMETER_ERR,             //參數錯誤
        CREATE_PNT_FAIL,                 // 剖析檔開啟失敗
        UNKNOW_ERR,           // 未知錯誤
        NOPOINT,   //無筆跡
        MYSCRIPT_NO_EXIST,//myscript辨識元件不存在
        PROCESS_START_FAIL,//MyScript 辨識例行程式執行失敗
        PAGE_NULL,//筆記為空白
        DB_FAIL,//存取筆記失敗
        ERROR,//其他錯誤

    };
}
