/*
 * Main application window: the constructor sets up and initializes the shared WNSystem, and closes
 * the window straight away if that fails. On Loaded it subscribes to the system's events and the
 * ink device's connect and disconnect callbacks, opens the note-manager view, creates the pen and
 * ink-edit windows ahead of time, and runs the first-run dialogs. Commands raised through the
 * system event hub come in at MainWnd_OnCmdRecive and go to the CR* methods, most of which open a
 * modal dialog owned by this window. Menu handlers read the selection from the global file system
 * and act according to m_CurrViewMode. That field also decides which view is shown: the two
 * embedded views, or the separate pen and ink windows, which hide this one. Closing shuts the
 * child windows, and Closed unsubscribes and uninitializes the system.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using WelvaDex;
using WNBaseObject;

namespace WorldNote
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Data
        // Using a DependencyProperty as the backing store for Opreateable.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OpreateableProperty =
            DependencyProperty.Register("Opreateable", typeof(WNOperateable), typeof(MainWindow));

        #endregion

        #region Properties and Fields

        /// <summary>
        /// Created and initialized in the constructor. The rest of the window reaches the system
        /// through the static WNSystem.GetSystem() rather than through this field.
        /// </summary>
        public WelvaDex.WNSystem m_System;

        /// <summary>
        /// Page width in device-independent units, set in the constructor. PrintPages uses it for
        /// the document page size, each FixedPage and each page image.
        /// </summary>
        private int m_PaperWidth;

        /// <summary>
        /// Page height, computed and used the same way as m_PaperWidth.
        /// </summary>
        private int m_PaperHeight;
        #region ''
        /// <summary>
        /// operatement of app
        /// </summary>
        public WNOperateable MainOpera
        {
            // Returns the field set in the constructor, not the Opreateable dependency property.
            // MainWnd_OnOperateChange can later point the property at a different object.
            get { return m_opera; }
        }

        /// <summary>
        /// Viewmode current
        /// </summary>
        private ViewMode m_CurrViewMode;

        /// <summary>
        /// PenWnd
        /// </summary>
        private WNPenWnd m_PenView;

        /// <summary>
        /// Ink Edit
        /// </summary>
        private CalnoZo.WNInkWnd m_InkEdit;

        /// <summary>
        /// Operation
        /// </summary>
        private WNOperateable m_opera;

        /// <summary>
        /// Set first thing in MainWnd_Closed. The dongle connect and disconnect callbacks check it
        /// so a late callback does not update the status bar or the global flag after the window
        /// has closed.
        /// </summary>
        private bool m_bClosed;
        #endregion
        /// <summary>
        /// Exposed through the Text property and indexed by string keys such as "ID_ZEROINK" to get
        /// the message texts shown in this window.
        /// </summary>
        private MLG_MAINFRAME m_Mlg;

        #endregion

        #region Constructor

        /// <summary>
        /// The order is required. The system is registered and initialized before anything else,
        /// and on failure the window closes and returns before InitializeComponent, so the XAML
        /// elements are never created. The operation object is created and stored only after a
        /// successful start.
        /// </summary>
        public MainWindow()
        {
            // Printing paper size in 1/96-inch units (A4's 2480 x 3508 pixels at 300 dpi), used for
            // both the FixedDocument page size and each page's image.
            m_PaperWidth = 2480 * 96 / 300;
            // Integer arithmetic truncates: 2480*96/300 = 238080/300 gives 793 (not 793.6), and
            // 3508*96/300 = 336768/300 gives 1122.
            m_PaperHeight = 3508 * 96 / 300;

            m_Mlg = new MLG_MAINFRAME();
            m_System = new WNSystem();//init system

            // The instance is passed by reference to WNSystem.SetSystem before Initial runs. From
            // here on, the window reaches the system through the static WNSystem.GetSystem().
            WNSystem.SetSystem(ref m_System);
            WNSystem.SystemInit sInit = m_System.Initial();

            // Every result other than SYS_SUCCESS stops start-up. Only the start-window and
            // permission denials show a message first; any other failure closes the window with no
            // message.
            if (sInit != WNSystem.SystemInit.SYS_SUCCESS)
            {
                switch (sInit)
                {
                    case WNSystem.SystemInit.SYS_DENY_STARTWND:
                        {
                            // GetString goes through WNSystem.GetSystem(). If that returns null
                            // here, the message box shows an empty string.
                            MessageBox.Show(GetString(MLG_MAINFRAME.strID.ID_WND_START_FAIL));
                        }
                        break;
                    case WNSystem.SystemInit.SYS_DENY_PERMISSION:
                        {
                            MessageBox.Show(GetString(MLG_MAINFRAME.strID.ID_INSUFFICIENTPERMISSIONS));
                        }
                        break;
                    default:
                        break;
                }

                //shut down
                this.Close();

                //return
                return;
            }

            // Created only on the success path, so on a failed start both m_opera and the
            // Opreateable property stay unset.
            m_opera = new WNOperateable();//init opera
            // Stored before InitializeComponent, so the dependency property already holds the
            // operation object when the XAML and its bindings are loaded.
            this.Opreateable = m_opera;


            this.InitializeComponent();

        }

        #endregion //Constructor

        #region Private Methods
        /// <summary>
        /// Thin wrapper over the static accessor with no null check. Callers rely on the
        /// constructor having registered the system.
        /// </summary>
        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }
        #endregion //Helpers





        #region Public Methods

        /// <summary>
        /// Gives callers indexed access to the message texts, as in Text["ID_PRINTFAIL"].
        /// </summary>
        public MLG_MAINFRAME Text
        {
            get { return this.m_Mlg; }
        }

        /// <summary>
        /// Looks up a UI string from the "MAINFRAME.MLG" table by the enum's integer value. There
        /// are three possible results: an empty string when no system is registered; the looked-up
        /// text when it is non-empty; otherwise the enum member's name, for example
        /// "ID_WND_START_FAIL".
        /// </summary>
        public string GetString(MLG_MAINFRAME.strID sID)
        {
            if (WNSystem.GetSystem() != null)
            {
                string strRlt = WNSystem.GetSystem().GetUIString("MAINFRAME.MLG", (int)sID);

                // The pattern is the four characters backslash, r, backslash, n. Each occurrence
                // is replaced with a real CR LF pair, so table entries can spell line breaks as
                // escape text.
                WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref strRlt);
                if (!string.IsNullOrEmpty(strRlt))
                {
                    return strRlt;
                }
                return sID.ToString();
            }
            return "";
        }
        #endregion //Helpers

        /// <summary>
        /// CLR wrapper over OpreateableProperty. Reads and writes go through GetValue and SetValue,
        /// so bindings to the property see every change.
        /// </summary>
        public WNOperateable Opreateable
        {
            get
            {
                return (WNOperateable)this.GetValue(OpreateableProperty);
            }
            set
            {
                this.SetValue(OpreateableProperty, value);
            }
        }

        #region 初始化委托
        /// <summary>
        /// Called from MainWnd_Loaded and undone by UninitDelgateFunc from MainWnd_Closed. Every
        /// handler added here is removed there.
        /// </summary>
        private void InitDelgateFunc()
        {
            //添加WNSystem事件的消息方式
            GetSystem().GetEvent().OnCmdRecive += new WNBEvent.EventCmdRecive(MainWnd_OnCmdRecive);
            GetSystem().GetEvent().OnDougleConnectChanged += new WNBEvent.EventDougleConnectChanged(MainWindow_OnDougleConnectChanged);
            GetSystem().GetEvent().OnOpreateChange += new EventHandler(MainWnd_OnOperateChange);
            GetSystem().GetEvent().OnStatusvmChange += new WNBEvent.EventStatusvmChange(MainWindow_OnStatusvmChange);
            GetSystem().GetEvent().OnDownloading += new WNBEvent.EventDownloading(MainWindow_OnDownloading);

            // The true flag here and the false flag in UninitDelgateFunc pass the same handler
            // methods, so the two calls pair up.
            GetSystem().GetMyInk().SetConnectDelegate(true, new EventHandler(Dougle_OnConnect));
            GetSystem().GetMyInk().SetDisconnectDelegate(true, new EventHandler(Dougle_OnDisConnect));
        }

        /// <summary>
        /// Copies the download state from the event into the stDownload status element.
        /// </summary>
        void MainWindow_OnDownloading(object sender, DownloadingArgs e)
        {
            stDownload.IsDownload = e.IsDownload;
        }

        /// <summary>
        /// Removal works with new delegate instances because C# delegate equality compares the
        /// target object and method, not the instance. It must run before UnInitial, since it still
        /// calls GetSystem().GetEvent().
        /// </summary>
        private void UninitDelgateFunc()
        {
            //移除WNSystem事件的消息方式
            GetSystem().GetEvent().OnCmdRecive -= new WNBEvent.EventCmdRecive(MainWnd_OnCmdRecive);
            GetSystem().GetEvent().OnDougleConnectChanged -= new WNBEvent.EventDougleConnectChanged(MainWindow_OnDougleConnectChanged);
            GetSystem().GetEvent().OnOpreateChange -= new EventHandler(MainWnd_OnOperateChange);
            GetSystem().GetEvent().OnStatusvmChange -= new WNBEvent.EventStatusvmChange(MainWindow_OnStatusvmChange);
            GetSystem().GetEvent().OnDownloading -= new WNBEvent.EventDownloading(MainWindow_OnDownloading);

            GetSystem().GetMyInk().SetConnectDelegate(false, new EventHandler(Dougle_OnConnect));
            GetSystem().GetMyInk().SetDisconnectDelegate(false, new EventHandler(Dougle_OnDisConnect));
        }

        /// <summary>
        /// Updates both the stInk indicator and the global IsDougneConnect flag, unlike
        /// MainWindow_OnDougleConnectChanged, which only updates the indicator.
        /// </summary>
        private void Dougle_OnConnect(object sender, EventArgs e)
        {
            if (!m_bClosed)
            {
                this.stInk.IsConnect = true;
                GetSystem().GetGlobalObject().IsDougneConnect = true;
            }
        }

        /// <summary>
        /// Mirror of Dougle_OnConnect. It clears the indicator and the global flag, and is guarded
        /// by m_bClosed in the same way.
        /// </summary>
        private void Dougle_OnDisConnect(object sender, EventArgs e)
        {
            if (!m_bClosed)
            {
                this.stInk.IsConnect = false;
                GetSystem().GetGlobalObject().IsDougneConnect = false;
            }
        }

        /// <summary>
        /// Shows the new view mode in the stViewMode status element.
        /// </summary>
        void MainWindow_OnStatusvmChange(object sender, StatusvmChangeArgs e)
        {
            this.stViewMode.ViewMode = e.vm;
        }

        /// <summary>
        /// Leaves the property holding the global object's Opreateable. The intermediate assignment
        /// of m_opera means WPF sees a value change even when the global value is the instance
        /// already stored (as long as m_opera differs from it), so bindings and change callbacks
        /// still run.
        /// </summary>
        void MainWnd_OnOperateChange(object sender, EventArgs e)
        {
            this.Opreateable = this.m_opera;
            this.Opreateable = GetSystem().GetGlobalObject().Opreateable;
        }

        /// <summary>
        /// Only the status indicator follows this event. The global connect flag is left unchanged.
        /// </summary>
        void MainWindow_OnDougleConnectChanged(object sender, DougleConnectChangedArgs e)
        {
            if (e.IsConnected == true)
            {
                this.stInk.IsConnect = true;
            }
            else
            {
                this.stInk.IsConnect = false;
            }
        }

        /// <summary>
        /// Routes each command ID to its handler. Param1 to Param3 are cast to the types each
        /// command expects, so a parameter of the wrong type throws InvalidCastException. IDs not
        /// listed here are ignored.
        /// </summary>
        void MainWnd_OnCmdRecive(object sender, CmdReciveEventArgs e)
        {
            switch (e.ID)
            {
                case CMDID.CMD_CHANGE_VIEW_MODE:
                    {
                        // Unboxes the enum value carried in Param1.
                        ViewMode vm = (ViewMode)e.Param1;
                        this.CMChangeViewMode(vm);
                    }
                    break;
                case CMDID.CMD_EDIT_RECOG_RESULT:
                    {
                        WNBRecogResult rr = (WNBRecogResult)e.Param1;
                        this.CMEditRecogResult(rr);
                    }
                    break;
                case CMDID.CMD_DOWNLOAD_TRACK_FROM_DONGLE:
                    {
                        WNBNote wnN = (WNBNote)e.Param1;
                        this.CRDownloadTrackPointFromDongle(wnN);
                    }
                    break;
                case CMDID.CMD_CLEAR_TRACK_FROM_DONGLE:
                    {
                        this.CRClearTrackPointFromDongle();
                    }
                    break;
                case CMDID.CMD_IMPORT_WN_FILE:
                    {
                        this.CRImportWorldNoteFile();
                    }
                    break;
                // Param1 is the owning note, Param2 the page set and Param3 the file type.
                case CMDID.CMD_EXPORT_SELECTED_PAGES:
                    {
                        WNBNote wnN = (WNBNote)e.Param1;
                        WNBPagesInfo wnPS = (WNBPagesInfo)e.Param2;
                        FileType fType = (FileType)e.Param3;
                        this.CRExportPages(wnN, wnPS, fType);
                    }
                    break;
                case CMDID.CMD_EXPORT_NOTE:
                    {
                        WNBNote wnN = (WNBNote)e.Param1;
                        FileType fType = (FileType)e.Param2;
                        this.CRExportNote(wnN, fType);
                    }
                    break;
                case CMDID.CMD_SEND_MAIL_SELECTED_PAGES:
                    {
                        WNBNote wnN = (WNBNote)e.Param1;
                        WNBPagesInfo wnPS = (WNBPagesInfo)e.Param2;
                        this.CRSendMailPages(wnN, wnPS);
                    }
                    break;
                case CMDID.CMD_SEND_MAIL_NOTE:
                    {
                        WNBNote wnN = (WNBNote)e.Param1;
                        this.CRSendMailNote(wnN);
                    }
                    break;
                case CMDID.CMD_SEND_MAIL_WORD:
                    {
                        string strWord = (string)e.Param1;
                        this.CRSendMailWord(strWord);
                    }
                    break;
                case CMDID.CMD_SET_NOTE_PROPERTY:
                    {
                        WNBNote wnN = (WNBNote)e.Param1;
                        this.CRSetNotePropty(wnN);
                    }
                    break;
                case CMDID.CMD_ABOUT:
                    {
                        this.CRAbout();
                    }
                    break;
                case CMDID.CMD_HELP:
                    {
                        this.CRHelp();
                    }
                    break;
                case CMDID.CMD_OPEN_NOTE:
                    {
                        WNBNote wnN = (WNBNote)e.Param1;
                        this.CROpenNote(wnN);
                    }
                    break;
                case CMDID.CMD_SHOW_RECOG_HISTORY:
                    {
                        this.CRRecogHistory();
                    }
                    break;
                case CMDID.CMD_PRINT_PAGES:
                    {
                        this.PrintPages();
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing unless both a note and a page are selected. The editor gets their IDs
        /// together with the result to edit and runs modally.
        /// </summary>
        void CMEditRecogResult(WNBRecogResult RR)
        {
            if (GetSystem().GetGrobalFileSystem().SelectedNote != null && GetSystem().GetGrobalFileSystem().SelectedPage != null)
            {
                Guid GUIDNote = GetSystem().GetGrobalFileSystem().SelectedNote.ID;
                Guid GUIDPage = GetSystem().GetGrobalFileSystem().SelectedPage.ID;

                WNAEdit.WNATextEdit te = new WNAEdit.WNATextEdit(GUIDNote, GUIDPage, RR);
                te.Owner = this;
                te.ShowDialog();
            }
        }

        /// <summary>
        /// The ChangeTo* helpers run while m_CurrViewMode still holds the old mode, because
        /// RestoreFromSeparateWindow reads it to decide which separate window to hide. For example,
        /// going from VM_NotePen to VM_Pages hides the pen window, shows this window, and only then
        /// stores VM_Pages. Asking for the current mode returns at once without notifying anyone.
        /// </summary>
        void CMChangeViewMode(ViewMode vm)
        {
            ViewMode vmOld = m_CurrViewMode;

            if (vm == m_CurrViewMode)
            {
                return;
            }
            switch (vm)
            {
                case ViewMode.VM_NoteManager:
                    {
                        ChangeToNoteManager();
                    }
                    break;
                case ViewMode.VM_Pages:
                    {
                        ChangeToPages();
                    }
                    break;
                case ViewMode.VM_NotePen:
                    {
                        ChangeToPen();
                    }
                    break;
                case ViewMode.VM_InkEdit:
                    {
                        ChangeToInkEdit();
                    }
                    break;
            }
            // Stored only after the switch, for the reason above. It is then copied to the global
            // object so other components can read it.
            m_CurrViewMode = vm;
            GetSystem().GetGlobalObject().CurrentViewMode = vm;
            // Raised last, with the new and old modes, so listeners see the updated global state.
            GetSystem().GetEvent().NotifyViewModeChanged(this, m_CurrViewMode, vmOld);
        }

        #region CRBelow
        /// <summary>
        /// 从dougle中下载点笔数据
        /// </summary>
        public void CRDownloadTrackPointFromDongle(WNBNote CurrentNote)
        {
            // When the device reports zero or fewer pages, the method shows a message and stops
            // without opening the import dialog.
            if (GetSystem().GetMyInk().GetPageNumber() <= 0)
            {
                GetSystem().ShowMessageBox(Text["ID_ZEROINK"], "WorldNote"
                    , MessageBoxButton.OK, null, MessageBoxImage.None);
                return;
            }
            // With a note given, tracks are imported into that note in pages mode. With null, the
            // dialog is opened in its note-manager form.
            if (CurrentNote != null)
            {
                WNAIEFunc.TrackImportDlg trackDlg = new WNAIEFunc.TrackImportDlg(ViewMode.VM_Pages, CurrentNote);
                trackDlg.Owner = this;
                trackDlg.ShowDialog();
            }
            else
            {
                WNAIEFunc.TrackImportDlg trackDlg = new WNAIEFunc.TrackImportDlg(ViewMode.VM_NoteManager);
                trackDlg.Owner = this;
                trackDlg.ShowDialog();
            }
        }

        /// <summary>
        /// 清除Dougle中的轨迹信息
        /// </summary>
        public void CRClearTrackPointFromDongle()
        {
            // Same empty-device guard as the download command, so the erase question is never
            // asked when there is nothing to erase.
            if (GetSystem().GetMyInk().GetPageNumber() <= 0)
            {
                GetSystem().ShowMessageBox(Text["ID_ZEROINK"], "WorldNote"
                    , MessageBoxButton.OK, null, MessageBoxImage.None);
                return;
            }
            string strInfo = Text["ID_IFERASEINK"];
            string strTitle = Text["ID_ASKWND"];
            // The erase runs only after an explicit Yes. Any other answer leaves the device
            // untouched.
            MessageBoxResult rltMsg = GetSystem().ShowMessageBox(strInfo, strTitle
                , MessageBoxButton.YesNo, null, MessageBoxImage.None);
            if (rltMsg == MessageBoxResult.Yes)
            {
                // A false return shows a failure message. The method returns nothing either way.
                bool bRlt = GetSystem().GetMyInk().EraseMyInkAllPage();
                if (bRlt == false)
                {
                    GetSystem().ShowMessageBox(Text["ID_ERASEINK_FAIL"], "WorldNote"
                        , MessageBoxButton.OK, null, MessageBoxImage.None);
                }
            }
        }

        /// <summary>
        /// 导入WorldNote文件，
        /// </summary>
        public void CRImportWorldNoteFile()
        {
            // The import target follows the current selection: the selected note in pages mode, or
            // the note-manager form when nothing is selected.
            WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
            if (CurrentNote != null)
            {
                WNAIEFunc.WNFileImportDlg FileDlg = new WNAIEFunc.WNFileImportDlg(ViewMode.VM_Pages, CurrentNote);
                FileDlg.Owner = this;
                FileDlg.ShowDialog();
            }
            else
            {
                WNAIEFunc.WNFileImportDlg FileDlg = new WNAIEFunc.WNFileImportDlg(ViewMode.VM_NoteManager);
                FileDlg.Owner = this;
                FileDlg.ShowDialog();
            }
        }

        /// <summary>
        /// 导出pages
        /// </summary>
        /// <param name="BelongNote">page所属的Note</param>
        /// <param name="exportPages">page集</param>
        /// <param name="ft">导出类型</param>
        public void CRExportPages(WNBNote BelongNote, WNBPagesInfo exportPages, FileType ft)
        {
            // Picks the export dialog by file type. File types not listed here do nothing.
            switch (ft)
            {
                case FileType.FT_FILE_WORLDNOTE:
                    {
                        WNAIEFunc.WNFileExportDlg FileDlg = new WNAIEFunc.WNFileExportDlg(BelongNote, exportPages);
                        FileDlg.Owner = this;
                        FileDlg.ShowDialog();
                    }
                    break;
                case FileType.FT_FILE_JPG:
                    {
                        WNAIEFunc.JpegFileExportDlg FileDlg = new WNAIEFunc.JpegFileExportDlg(BelongNote, exportPages);
                        FileDlg.Owner = this;
                        FileDlg.ShowDialog();
                    }
                    break;
                case FileType.FT_FILE_PDF:
                    {
                        WNAIEFunc.PDFFileExportDlg FileDlg = new WNAIEFunc.PDFFileExportDlg(BelongNote, exportPages);
                        FileDlg.Owner = this;
                        FileDlg.ShowDialog();
                    }
                    break;
            }
        }

        /// <summary>
        /// 导出note
        /// </summary>
        /// <param name="CurrentNote">Note</param>
        /// <param name="ft">导出类型</param>
        public void CRExportNote(WNBNote CurrentNote, FileType ft)
        {
            // Same type switch as CRExportPages, but each dialog is built from the note alone, so
            // the whole note is exported.
            switch (ft)
            {
                case FileType.FT_FILE_WORLDNOTE:
                    {
                        WNAIEFunc.WNFileExportDlg FileDlg = new WNAIEFunc.WNFileExportDlg(CurrentNote);
                        FileDlg.Owner = this;
                        FileDlg.ShowDialog();
                    }
                    break;
                case FileType.FT_FILE_JPG:
                    {
                        WNAIEFunc.JpegFileExportDlg FileDlg = new WNAIEFunc.JpegFileExportDlg(CurrentNote);
                        FileDlg.Owner = this;
                        FileDlg.ShowDialog();
                    }
                    break;
                case FileType.FT_FILE_PDF:
                    {
                        WNAIEFunc.PDFFileExportDlg FileDlg = new WNAIEFunc.PDFFileExportDlg(CurrentNote);
                        FileDlg.Owner = this;
                        FileDlg.ShowDialog();
                    }
                    break;
            }
        }

        /// <summary>
        /// 发送Pages到邮箱
        /// </summary>
        /// <param name="BelongNote">page所属的Note</param>
        /// <param name="exportPages">page集</param>
        public void CRSendMailPages(WNBNote BelongNote, WNBPagesInfo exportPages)
        {
            // Opens the mail dialog for the given pages of the note.
            WNAIEFunc.SendMailDlg MailDlg = new WNAIEFunc.SendMailDlg(BelongNote, exportPages);
            MailDlg.Owner = this;
            MailDlg.ShowDialog();
        }

        /// <summary>
        /// 发送note到email
        /// </summary>
        public void CRSendMailNote(WNBNote CurrentNote)
        {
            // Opens the mail dialog for the whole note.
            WNAIEFunc.SendMailDlg MailDlg = new WNAIEFunc.SendMailDlg(CurrentNote);
            MailDlg.Owner = this;
            MailDlg.ShowDialog();
        }


        /// <summary>
        /// 发送Word到邮箱
        /// </summary>
        public void CRSendMailWord(string strWord)
        {
            // Passes the word straight to the system's mail call, with no dialog.
            GetSystem().SendMail(strWord);
        }

        /// <summary>
        /// 设置Note属性
        /// </summary>
        public void CRSetNotePropty(WNBNote CurrentNote)
        {
            // Passes the note straight to the property dialog without checking it.
            WNAIEFunc.WNProptyDlg DLG = new WNAIEFunc.WNProptyDlg(CurrentNote);
            DLG.Owner = this;
            DLG.ShowDialog();
        }

       
        /// <summary>
        /// Needs both a selected note and a selected page, like CMEditRecogResult. Otherwise it
        /// does nothing.
        /// </summary>
        public void CRRecogHistory()
        {
            if (GetSystem().GetGrobalFileSystem().SelectedNote != null
             && GetSystem().GetGrobalFileSystem().SelectedPage != null)
            {
                Guid GUIDNote = GetSystem().GetGrobalFileSystem().SelectedNote.ID;
                Guid GUIDPage = GetSystem().GetGrobalFileSystem().SelectedPage.ID;

                RecogHistoryWnd DLG = new RecogHistoryWnd(GUIDNote, GUIDPage);
                DLG.Owner = this;
                DLG.ShowDialog();
            }
        }

        /// <summary>
        /// 帮助
        /// </summary>
        public void CRHelp()
        {
            // Picks the help document by UI language: simplified Chinese, traditional Chinese, and
            // English for every other language.
            switch (GetSystem().GetProduct().UILanguage)
            {
                case WCUI_CharSet.WCUI_CHAR_SET_CHS:
                    GetSystem().GoURL("ftp://ftp.vendor.example/public/download/WorldNote/WorldNote_v1_CHS.pdf");
                    break;
                case WCUI_CharSet.WCUI_CHAR_SET_CHT:
                    GetSystem().GoURL("ftp://ftp.vendor.example/public/download/WorldNote/WorldNote_v1_CHT.pdf");
                    break;
                default:
                    GetSystem().GoURL("ftp://ftp.vendor.example/public/download/WorldNote/WorldNote_v1_ENG.pdf");
                    break;
            }
        }

        /// <summary>
        /// 关于
        /// </summary>
        public void CRAbout()
        {
            // Shows the about window modally, owned by this window.
            AboutProductWnd DLG = new AboutProductWnd();
            DLG.Owner = this;
            DLG.ShowDialog();
        }

        /// <summary>
        /// 打开笔记
        /// </summary>
        public void CROpenNote(WNBNote CurrentNote)
        {
            // The selection is set before the mode change, so the note is already selected when
            // the view-mode notification goes out. If the pages view is already current,
            // CMChangeViewMode returns early and only the selection changes.
            GetSystem().GetGrobalFileSystem().SelectedNote = CurrentNote;
            CMChangeViewMode(ViewMode.VM_Pages);//切换到page视图
        }

        /// <summary>
        /// Forwards a recognition result for the note and page IDs to the global file system.
        /// </summary>
        public void CRSaveRecog(Guid guidNote, Guid guidPage, WNBRecogResult recog)
        {
            GetSystem().GetGrobalFileSystem().setRecog(guidNote, guidPage, recog);
        }
        #endregion

        #endregion

        #region Implementation
        /// <summary>
        /// Runs after MainWnd_Closing, so the child windows are already closed. The flag is set
        /// first to silence late dongle callbacks, then the handlers are removed, and the system is
        /// uninitialized last.
        /// </summary>
        private void MainWnd_Closed(object sender, EventArgs e)
        {
            this.m_bClosed = true;
            this.UninitDelgateFunc();
            GetSystem().UnInitial();
        }

        /// <summary>
        /// 创建样品笔记
        /// </summary>
        private void CreateSampleNote()
        {
            // Runs only while the project has no sample note. It uses an import dialog that is
            // never shown, just to call its CreateSampleNote.
            if (GetSystem().GetCrrentProject().Setting.IsHaveSampleNote == false)
            {
                WNAIEFunc.WNFileImportDlg FileDlg = new WNAIEFunc.WNFileImportDlg(ViewMode.VM_NoteManager);
                try
                {
                    FileDlg.CreateSampleNote();
                    // Set only if CreateSampleNote did not throw. After a failure the flag stays
                    // false and the next call tries again.
                    GetSystem().GetCrrentProject().Setting.IsHaveSampleNote = true;
                }
                catch { }
                
                try
                {
                    // Closed in its own try block, so a failure while creating the note does not
                    // stop the close, and a failure while closing is swallowed.
                    FileDlg.Close();
                }
                catch { }
                FileDlg = null;
            }
        }
        
        /// <summary>
        /// Start-up sequence: subscribe to events, open the note manager, record the dongle state,
        /// create the child windows, run the first-run or registration dialogs, then publish this
        /// window and the OS family.
        /// </summary>
        private void MainWnd_Loaded(object sender, RoutedEventArgs e)
        {

            this.InitDelgateFunc();
            // This goes through CMChangeViewMode, so the global mode is stored and the view-mode
            // event is raised.
            this.CMChangeViewMode(ViewMode.VM_NoteManager);




            //初始化dongle状态
            if (GetSystem().GetMyInk().MyInkIsConnected() == true)
            {
                // Written to the global object here, before the status indicator is set further
                // down.
                GetSystem().GetGlobalObject().IsDougneConnect = true;
            }
            else
            {
                GetSystem().GetGlobalObject().IsDougneConnect = false;
            }


                //初始化对象PenWnd，加载窗体会导致页面切换的迟滞，先加载对象
            if (this.m_PenView == null)
            {
                // Created hidden, with no Owner set and no Show call. ChangeToPen later finds it
                // non-null and only makes it visible.
                this.m_PenView = new WNPenWnd();
                this.m_PenView.Height = SystemParameters.PrimaryScreenHeight - 60;
                // Width is 0.6 of the height. For example, a 1080-pixel screen gives height 1020
                // and width 612.
                this.m_PenView.Width = this.m_PenView.Height * 0.6;
                this.m_PenView.Visibility = Visibility.Hidden;
            }

            if (this.m_InkEdit == null)//添加轨迹编辑
            {
                // Created but not shown. ChangeToInkEdit takes the existing-window branch for it.
                this.m_InkEdit = new CalnoZo.WNInkWnd();
                // Width-to-height ratio of about 0.599. For example, height 1020 gives a width of
                // about 610.8.
                double d = 1500.0 / 2505.0;
                this.m_InkEdit.Height = SystemParameters.PrimaryScreenHeight - 60;
                this.m_InkEdit.Width = this.m_InkEdit.Height * d;
            }

            if (GetSystem().GetMyInk().MyInkIsConnected() == true)
            {
                // Sets the status indicator from a second connection query.
                this.stInk.IsConnect = true;
            }
            else
            {
                this.stInk.IsConnect = false;
            }

            // Projects whose IsUnlockMyInk is false take the first-run path. It creates the sample
            // note, asks about registration, shows the introduction, and may offer a download.
            if (GetSystem().GetCrrentProject() != null)
            {
                if (GetSystem().GetCrrentProject().IsUnlockMyInk == false)
                {
                    CreateSampleNote();

                        ShowRegMsg();
                        WNAIEFunc.IntroductionDlg dlg1 = new WNAIEFunc.IntroductionDlg();
                        dlg1.Owner = this;
                        dlg1.ShowDialog();

                        // Both flags are marked done before the introduction dialog's result is
                        // checked.
                        GetSystem().GetCrrentProject().Setting.IsFirstRun = false;
                        GetSystem().GetCrrentProject().IsUnlockMyInk = true;

                        // If the user asked to quit in the introduction dialog, both flags are set
                        // back, so the first-run path runs again on the next launch, and the
                        // window is closed.
                        if (dlg1.bCloseMainW == true)
                        {
                            //shut down
                            GetSystem().GetCrrentProject().Setting.IsFirstRun = true;
                            GetSystem().GetCrrentProject().IsUnlockMyInk = false;
                            this.Close();
                        }

                        // Opens the track import dialog in note-manager form when the user asked
                        // for a download from the introduction.
                        if (dlg1.bISDownload == true)
                        {
                            WNAIEFunc.TrackImportDlg trackDlg = new WNAIEFunc.TrackImportDlg(ViewMode.VM_NoteManager);
                            trackDlg.Owner = this;
                            trackDlg.ShowDialog();
                        }

                }
                else
                {
                    // Projects past the first run only see the registration prompt, which
                    // ShowRegMsg shows only while IsShowRegMsg is true.
                    ShowRegMsg();
                }
            }

            // Registered only at the end of Loaded, after the first-run dialogs.
            GetSystem().GetGlobalObject().MainWnd = this;

            bool bIsXP = WNBUtility.WNUtility.IsXpOS();
            // Tells the recognizer the OS family, using the two checks from the utility class.
            GetSystem().GetRecog().SetXpOrWin78(bIsXP, WNBUtility.WNUtility.IsWin78());
        }

        /// <summary>
        /// Shows the registration dialog only while IsShowRegMsg is true. If the user opts out, the
        /// flag is cleared and IfSaveSetting is set.
        /// </summary>
        private void ShowRegMsg()
        {
            if (GetSystem().GetCrrentProject().Setting.IsShowRegMsg == true)
            {
                WNAIEFunc.WNRegistrationDlg dlg2 = new WNAIEFunc.WNRegistrationDlg();
                dlg2.Owner = this;
                dlg2.ShowDialog();

                if (dlg2.IsNeverShowRegMsg == true)
                {
                    GetSystem().GetCrrentProject().Setting.IsShowRegMsg = false;
                    GetSystem().GetCrrentProject().IfSaveSetting = true;
                }
            }
        }

        /// <summary>
        /// Shows the embedded note-manager view and hides the pages view.
        /// </summary>
        private void ChangeToNoteManager()
        {
            vmNM.Visibility = Visibility.Visible;
            vmPages.Visibility = Visibility.Hidden;
            RestoreFromSeparateWindow();
        }

        /// <summary>
        /// Shows the embedded pages view and hides the note-manager view.
        /// </summary>
        private void ChangeToPages()
        {
            vmNM.Visibility = Visibility.Hidden;
            vmPages.Visibility = Visibility.Visible;
            RestoreFromSeparateWindow();
        }

        /// <summary>
        /// The pen view and the ink editor hide the main window, so it is restored when leaving
        /// either of those modes.
        /// </summary>
        private void RestoreFromSeparateWindow()
        {
            // m_CurrViewMode still holds the mode being left here, because CMChangeViewMode
            // updates it afterwards.
            if (m_CurrViewMode == ViewMode.VM_NotePen)
            {
                if (this.m_PenView != null)
                {
                    this.m_PenView.Hide();
                }
                this.Visibility = Visibility.Visible;
            }
            else if (m_CurrViewMode == ViewMode.VM_InkEdit)
            {
                if (this.m_InkEdit != null)
                {
                    this.m_InkEdit.Hide();
                }
                this.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// If the pen window already exists (usually created in MainWnd_Loaded), it is resized and
        /// made visible. Otherwise a new one is created with this window as Owner and shown. In
        /// both cases it gets the selected note, and this window is then hidden.
        /// </summary>
        private void ChangeToPen()
        {
            if (this.m_PenView != null)
            {
                // The size is recomputed each time, so the current primary screen height is used.
                this.m_PenView.Height = SystemParameters.PrimaryScreenHeight  - 60;
                this.m_PenView.Width = this.m_PenView.Height * 0.6;
                this.m_PenView.Visibility = Visibility.Visible;
                if (WNSystem.GetSystem() != null)
                {
                    this.m_PenView.m_wBelongNote = WNSystem.GetSystem().GetGrobalFileSystem().SelectedNote;
                }
            }
            else
            {
                this.m_PenView = new WNPenWnd();
                this.m_PenView.Owner = this;
                this.m_PenView.Height = SystemParameters.PrimaryScreenHeight - 60;
                this.m_PenView.Width = this.m_PenView.Height * 0.6;
                this.m_PenView.Topmost = false;
                if (WNSystem.GetSystem() != null)
                {
                    this.m_PenView.m_wBelongNote = WNSystem.GetSystem().GetGrobalFileSystem().SelectedNote;
                }
                this.m_PenView.Show();
            }
            this.Visibility = Visibility.Hidden;
           
        }

        /// <summary>
        /// Same pattern as ChangeToPen, with the ink editor's 1500:2505 width ratio. A newly
        /// created editor gets no Owner and no note.
        /// </summary>
        private void ChangeToInkEdit()
        {
            if (this.m_InkEdit != null)
            {
                double d = 1500.0/2505.0;
                this.m_InkEdit.Height = SystemParameters.PrimaryScreenHeight - 60;
                this.m_InkEdit.Width = this.m_InkEdit.Height * d;
                this.m_InkEdit.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_InkEdit = new CalnoZo.WNInkWnd();
                double d = 1500.0 / 2505.0;
                this.m_InkEdit.Height = SystemParameters.PrimaryScreenHeight - 60;
                this.m_InkEdit.Width = this.m_InkEdit.Height * d;
                this.m_InkEdit.Topmost = false;
                this.m_InkEdit.Show();
            }
            this.Visibility = Visibility.Hidden;
        }

        #endregion



        #region 窗体和菜单事件
        /// <summary>
        /// Each child window gets CanbeClose set to true before Close is called, and its reference
        /// is cleared so nothing later reuses a closed window.
        /// </summary>
        private void MainWnd_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.m_PenView != null)
            {
                this.m_PenView.CanbeClose = true;
                this.m_PenView.Close();
                this.m_PenView = null;
            }
            if (this.m_InkEdit != null)
            {
                this.m_InkEdit.CanbeClose = true;
                this.m_InkEdit.Close();
                this.m_InkEdit = null;
            }
        }

        /// <summary>
        /// 获取轨迹
        /// </summary>
        private void CMDownload_Click(object sender, RoutedEventArgs e)
        {
            // A null selection is passed on, which makes the download open in note-manager form.
            WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
            CRDownloadTrackPointFromDongle(CurrentNote);
        }

        /// <summary>
        /// 【3】导入WorldNote文件
        /// </summary>
        private void CMImport_Click(object sender, RoutedEventArgs e)
        {
            CRImportWorldNoteFile();
        }

        /// <summary>
        /// 【4】导出PDF
        /// </summary>
        private void CMExportPDF_Click(object sender, RoutedEventArgs e)
        {
            // In the note manager the whole selected note is exported. In the pages view the
            // selected pages are exported with the selected note, and only the pages are checked
            // for null. In any other mode the click does nothing.
            if (m_CurrViewMode == ViewMode.VM_NoteManager)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                if (CurrentNote != null)
                {
                    CRExportNote(CurrentNote, FileType.FT_FILE_PDF);
                }
            }
            else if (m_CurrViewMode == ViewMode.VM_Pages)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                WNBPagesInfo Pages = GetSystem().GetGrobalFileSystem().SelectedPages;
                if (Pages != null)
                {
                    CRExportPages(CurrentNote, Pages, FileType.FT_FILE_PDF);
                }
            }
        }

        /// <summary>
        /// 【5】导出JPG
        /// </summary>
        private void CMExportJPG_Click(object sender, RoutedEventArgs e)
        {
            // Same mode-based choice as CMExportPDF_Click, exporting as JPG.
            if (m_CurrViewMode == ViewMode.VM_NoteManager)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                if (CurrentNote != null)
                {
                    CRExportNote(CurrentNote, FileType.FT_FILE_JPG);
                }
            }
            else if (m_CurrViewMode == ViewMode.VM_Pages)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                WNBPagesInfo Pages = GetSystem().GetGrobalFileSystem().SelectedPages;
                if (Pages != null)
                {
                    CRExportPages(CurrentNote, Pages, FileType.FT_FILE_JPG);
                }
            }
        }


        /// <summary>
        /// 【6】导出World Note
        /// </summary>
        private void CMExportWorldNote_Click(object sender, RoutedEventArgs e)
        {
            // Same mode-based choice, exporting in the WorldNote file format.
            if (m_CurrViewMode == ViewMode.VM_NoteManager)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                if (CurrentNote != null)
                {
                    CRExportNote(CurrentNote, FileType.FT_FILE_WORLDNOTE);
                }
            }
            else if (m_CurrViewMode == ViewMode.VM_Pages)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                WNBPagesInfo Pages = GetSystem().GetGrobalFileSystem().SelectedPages;
                if (Pages != null)
                {
                    CRExportPages(CurrentNote, Pages, FileType.FT_FILE_WORLDNOTE);
                }
            }
        }

        /// <summary>
        /// 【7】发送到邮箱
        /// </summary>
        private void CMSendMail_Click(object sender, RoutedEventArgs e)
        {
            // Same mode-based choice, sending the whole note or the selected pages by mail.
            if (m_CurrViewMode == ViewMode.VM_NoteManager)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                if (CurrentNote != null)
                {
                    CRSendMailNote(CurrentNote);
                }
            }
            else if (m_CurrViewMode == ViewMode.VM_Pages)
            {
                WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
                WNBPagesInfo Pages = GetSystem().GetGrobalFileSystem().SelectedPages;
                if (Pages != null)
                {
                    CRSendMailPages(CurrentNote, Pages);
                }
            }
        }

        /// <summary>
        /// 【8】打印Page
        /// </summary>
        private void CMPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintPages();
        }


        /// <summary>
        /// Prints only in the pages view. It builds a FixedDocument with one paper-sized page per
        /// non-null selected page, each showing that page's image file. It returns true only when
        /// the system reports a successful print. In every other mode it returns false without
        /// printing.
        /// </summary>
        public bool PrintPages()
        {
            FixedDocument doc = new FixedDocument();
            System.Windows.Size ssPage = new System.Windows.Size(m_PaperWidth, m_PaperHeight);
            doc.DocumentPaginator.PageSize = ssPage;    //宽,高
            int iAdd = 0;
            if (this.m_CurrViewMode == WelvaDex.ViewMode.VM_Pages)
            {
                if (GetSystem().GetGrobalFileSystem().SelectedPages != null && GetSystem().GetGrobalFileSystem().SelectedPages.Pages != null)
                {
                    // iAdd is the number of selected pages. With no selection it stays 0, which
                    // matches the empty document, so PrintDocument is still called with no pages.
                    iAdd = GetSystem().GetGrobalFileSystem().SelectedPages.Pages.Count;

                    if (iAdd > 0)
                    {
                        WNBPageBase wnBP = null;

                        for (int i = 0; i < iAdd; i++)
                        {
                            wnBP = GetSystem().GetGrobalFileSystem().SelectedPages.Pages[i];
                            if (wnBP != null)
                            {
                                //创建FixedPage
                                FixedPage page = new FixedPage();
                                page.Height = m_PaperHeight;
                                page.Width = m_PaperWidth;
                                page.Margin = new Thickness(0, 0, 0, 0);//x, y 0,0 为上下左右偏移间距， auto 看窗体大小自适应;

                                //创建Image容器           
                                System.Windows.Controls.Image iSource = new System.Windows.Controls.Image();
                                iSource.Width = m_PaperWidth;
                                iSource.Height = m_PaperHeight;
                                iSource.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                iSource.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                try
                                {
                                    BitmapImage bi = new BitmapImage();
                                    bi.BeginInit();
                                    // Uri requires an absolute path or URI. A relative or
                                    // malformed PageFile throws here, and the catch below skips
                                    // that page.
                                    bi.UriSource = new Uri(wnBP.PageFile);
                                    bi.EndInit();

                                    iSource.Source = bi;

                                    page.Children.Add(iSource);//iSource加入到page中

                                    //创建PageContent  
                                    System.Windows.Documents.PageContent oPage = new System.Windows.Documents.PageContent();
                                    ((System.Windows.Markup.IAddChild)oPage).AddChild(page);
                                    doc.Pages.Add(oPage);
                                    wnBP = null;
                                }
                                catch (Exception e)
                                {
                                    // A failed page shows the print failure message and writes the
                                    // exception message to the log. The loop then continues with
                                    // the next page.
                                    GetSystem().ShowMessageBox(Text["ID_PRINTFAIL"], "WorldNote"
                                        , MessageBoxButton.OK, null, MessageBoxImage.None);
                                    GetSystem().WriteLog("MainWnd", WNBUtility.LOG_LEVEL.LOG_ECEPTION
                                        , "Print Error" + e.Message);
                                }
                            }
                        }
                    }
                }

                // Prints only if every counted page made it into the document. For example, with 3
                // selected pages and one image failing to load, the document has 2 pages, 2 is not
                // 3, and the method returns false without printing. Null entries in the selection
                // also lower the count.
                if (doc.Pages.Count == iAdd)
                {
                    PrintIOManager IOM = new PrintIOManager();
                    if (GetSystem().PrintDocument(doc) == true)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Closing here runs the same Closing and Closed handlers as closing the window itself.
        /// </summary>
        private void CMCloseAPP_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Passes the selection to CRSetNotePropty, even when it is null.
        /// </summary>
        private void CMSetPrpoty_Click(object sender, RoutedEventArgs e)
        {
            WNBNote CurrentNote = GetSystem().GetGrobalFileSystem().SelectedNote;
            CRSetNotePropty(CurrentNote);
        }

        /// <summary>
        /// This and the navigation and zoom handlers below call the pages view directly, whatever
        /// the current mode.
        /// </summary>
        private void CMRunRecog_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.Recognize();
        }

        private void CMShowRecogHistory_Click(object sender, RoutedEventArgs e)
        {
            CRRecogHistory();
        }

        private void CMNoteManager_Click(object sender, RoutedEventArgs e)
        {
            this.CMChangeViewMode(ViewMode.VM_NoteManager);
        }

        private void CMGotoFirst_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.GotoFirst();
        }

        private void CMGotoLast_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.GotoLast();
        }

        private void CMGoPre_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.GotoPrev();
        }

        private void CMGoNext_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.GotoNext();
        }

        private void CMZoomWidthFit_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.FitWidth();
        }

        private void CMZoomVisibleFit_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.FitImg();
        }

        private void CMZoomIn_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.ZoomIn();
        }

        private void CMZoomOut_Click(object sender, RoutedEventArgs e)
        {
            this.vmPages.ZoomOut();
        }

        private void ID_HELP_Click(object sender, RoutedEventArgs e)
        {
            CRHelp();
        }

        private void ID_ABOUT_Click(object sender, RoutedEventArgs e)
        {
            CRAbout();
        }
        /// <summary>
        /// Runs the same guarded erase as the clear-dongle command.
        /// </summary>
        private void CMClearDoungle_Click(object sender, RoutedEventArgs e)
        {
            CRClearTrackPointFromDongle();
        }

        /// <summary>
        /// Cut is done only in the pages view. The note-manager case and all other modes do
        /// nothing.
        /// </summary>
        private void CMCUT_Click(object sender, RoutedEventArgs e)
        {
            switch (this.m_CurrViewMode)
            {
                case ViewMode.VM_NoteManager:
                    break;
                case ViewMode.VM_Pages:
                    this.vmPages.CutPages();
                    break;
            }
        }

        /// <summary>
        /// Copies notes in the note manager and pages in the pages view. The pen and ink-edit modes
        /// do nothing.
        /// </summary>
        private void CMCOPY_Click(object sender, RoutedEventArgs e)
        {
            switch (this.m_CurrViewMode)
            {
                case ViewMode.VM_NoteManager:
                    this.vmNM.CopyNotes();
                    break;
                case ViewMode.VM_Pages:
                    this.vmPages.CopyPages();
                    break;
            }
        }

        /// <summary>
        /// Pastes into whichever embedded view matches the current mode. Other modes do nothing.
        /// </summary>
        private void CMPASTE_Click(object sender, RoutedEventArgs e)
        {
            switch (this.m_CurrViewMode)
            {
                case ViewMode.VM_NoteManager:
                    this.vmNM.PasteNotes();
                    break;
                case ViewMode.VM_Pages:
                    this.vmPages.PastePages();
                    break;
            }
        }

        /// <summary>
        /// Selects all notes or all pages, depending on the mode.
        /// </summary>
        private void CMSELECTALL_Click(object sender, RoutedEventArgs e)
        {
            switch (this.m_CurrViewMode)
            {
                case ViewMode.VM_NoteManager:
                    this.vmNM.SelectAllNotes();
                    break;
                case ViewMode.VM_Pages:
                    this.vmPages.SelectAllPage();
                    break;
            }
        }

        /// <summary>
        /// Deletes the selected notes or pages, depending on the mode. No confirmation is asked for
        /// here.
        /// </summary>
        private void CMDelete_Click(object sender, RoutedEventArgs e)
        {
            switch (this.m_CurrViewMode)
            {
                case ViewMode.VM_NoteManager:
                    this.vmNM.DeleteNotes();
                    break;
                case ViewMode.VM_Pages:
                    this.vmPages.DeletePages();
                    break;
            }
        }

        #endregion
    }
}
