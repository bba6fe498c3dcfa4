/*
 * Imports a .wnxf note file into the note store from a WPF dialog. Loading asks for a file. The OK
 * button opens it, compares it with any stored note that has the same ID to choose a SaveType, and
 * starts a background worker. The worker writes the note, then each page's record, track,
 * recognition results and rendered images, reporting progress as it goes. Store calls for the note
 * record and for the final replace are queued to the dispatcher, while the worker polls a shared
 * status field until the WATI sentinel is cleared. The completed handler announces or removes the
 * note and closes the window; closing and the Cancel button coordinate suspend and cancel flags
 * with the worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using WNBaseObject;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.IO;
using WelvaDex;
using ObroTix;
using System.Windows.Threading;
using WNBUtility;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace WNAIEFunc
{
    /// <summary>
    ///FileImportDlg.xaml 的互動邏輯
    /// </summary>
    public partial class WNFileImportDlg : Window
    {
        #region enum
        /// <summary>
        /// Outcome codes for an import. SUCCESS is fixed at 1 and the following members count up
        /// from 2. These values are stored in wnfiSuccess and m_wSuccess, which are written and
        /// read from both the UI thread and the worker thread.
        /// </summary>
        public enum WNFIErr
        {
            NONE = 0,
            SUCCESS = 1,
            INTERNAL_FAIL,
            LOAD_FAIL,
            PARAMETER_ERR,
            READ_DATA_FAIL,
            GUIDISNULL,
            SET_PAGE_FAIL,
            SET_NOTE_FAIL,
            DEL_NOTE_FAIL,
            SET_TRACK_FAIL,
            SET_RECOG_FAIL,
            SAVE_Thumb_FAIL,
            PART_INK_SAVE_FAIL,
            REPLACE_FAIL,
            MOVE_FILE_FAIL,
            CANCEL,
            /// <summary>
            /// Sentinel for a pending handshake. A thread sets a status field to WATI, queues work
            /// on the dispatcher, then sleeps in a loop until the queued method overwrites the
            /// field with a real result.
            /// </summary>
            WATI,
            ERROR
        };
        #endregion

        /// <summary>
        /// How an imported note relates to the store. REPLACE_NOTE writes into the temporary store
        /// with the file's own page and recognition IDs, then is moved over the stored note.
        /// REPLACE_NEW_NOTE gives the note a new ID and current times and writes a separate copy to
        /// the main store. NEW_NOTE writes to the main store with fresh page and recognition IDs.
        /// </summary>
        public enum SaveType
        {
            REPLACE_NEW_NOTE,
            REPLACE_NOTE,
            NEW_NOTE,  
        };

        #region VAR
        /// <summary>
        /// Created in Window_Loaded. OK_btn_Click passes this same object as the run argument, and
        /// DoWork reads its IsSuspend, IsCancel and CancellationPending flags through it.
        /// </summary>
        private BackgroundWorkerEx m_bwImport = null;
        /// <summary>
        /// Window_Loaded resets this to Page, so the mode given to either constructor only matters
        /// for code that runs before the window loads.
        /// </summary>
        private ViewMode vGMode = ViewMode.Page;
        /// <summary>
        /// Chosen by OK_btn_Click before the worker starts. It decides the IDs, the target store,
        /// and whether completion is reported as an edit or as a new note.
        /// </summary>
        private WNFileImportDlg.SaveType m_sNoteSaveType = WNFileImportDlg.SaveType.NEW_NOTE;
        /// <summary>
        /// Main and temporary note stores, fetched in Window_Loaded. The main one is also fetched
        /// again on each note add or delete.
        /// </summary>
        private WelvaDex.WNBGrobalFileManager wnbpGManager = null;
        private WelvaDex.WNBGrobalTempFileManager wnbpGTempManager = null;
        /// <summary>
        /// Result of the last note add or delete made by backgroundWorker_DoWorkDelegateMethod;
        /// AddNoteData and AddNoteData2 read it back.
        /// </summary>
        private ePBCtrlReturn epbcGSuccess = ePBCtrlReturn.eFAIL_SQLCMD;
        /// <summary>
        /// The note being imported, set by DoWork as soon as the file is opened. DeleteFile and the
        /// completed handler use it to remove or announce the note; while it is null, DeleteFile
        /// does nothing.
        /// </summary>
        private WNBNote wGDownloadedNote = null;
        /// <summary>
        /// Overall import result. DoWork, the cancel paths and the move-file callback write it. The
        /// completed handler switches on it, and Window_Closing shows the success message when it
        /// is SUCCESS.
        /// </summary>
        public WNFileImportDlg.WNFIErr wnfiSuccess;
        /// <summary>
        /// Existing note that pages are appended to when the mode is not Page; only the
        /// two-argument constructor sets it.
        /// </summary>
        private WNBNote wGBelongNote = null;
        /// <summary>
        /// Image library that renders page, thumbnail, resized and crop images from ink tracks.
        /// </summary>
        private ppJPG jJpgLib = null;
        /// <summary>
        /// IDs of every page fully written in the current run, in page order.
        /// </summary>
        private List<Guid> lPage = null;
        /// <summary>
        /// Handshake field for AddNoteData: it is set to WATI there and overwritten on the
        /// dispatcher by backgroundWorker_DoWorkDelegateMethod.
        /// </summary>
        private WNFileImportDlg.WNFIErr m_wSuccess;
        /// <summary>
        /// Exchange and note opened by OK_btn_Click. When both are set, DoWork and CreateSampleNote
        /// reuse them instead of opening the file again.
        /// </summary>
        private Exchange m_neChange = null;
        private WNBNote m_wNote = null;
        /// <summary>
        /// Localized pieces of the progress text, loaded once in Window_Loaded.
        /// </summary>
        private string sPageStr = "";
        private string sThStr = "";
        private string sTotalStr = "";
        private string sImportStr = "";
        private string sWNoteFileName = null;
        /// <summary>
        /// Current 1-based page and total page count. The worker writes them and the progress
        /// handler reads them to build the status text.
        /// </summary>
        private int iGNowPage = 0;
        private int iGPageCount = 0;
        private int iGAddPageCount = 0;
        /// <summary>
        /// Set by the worker when it stops at a cancel, or when it reaches the end of its run past
        /// the page loop. Window_Closing spins on it after a confirmed cancel.
        /// </summary>
        private bool bIsBreakLoop = false;
        MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC(); 
        #endregion

        #region 宣告委派
        /// <summary>
        /// Delegate types used to queue the methods below onto the dispatcher with BeginInvoke.
        /// </summary>
        delegate void backgroundWorker_DoWorkDelegate_pages(Guid wBelongID, List<Guid> lPageIDs);
        delegate void backgroundWorker_DoWorkDelegate(WNBNote aNote, bool bISADD, bool bISTemp);
        delegate void backgroundWorker_DoWorkDelegate_Disable();
        delegate void backgroundWorker_DoWorkDelegate_DisableBtn();
        delegate void backgroundWorker_DoWorkDelegate_MoveFile(Guid NoteID);
        #endregion

        /// <summary>
        /// Both constructors only build the UI and record the mode; the store managers and the
        /// worker are set up in Window_Loaded.
        /// </summary>
        public WNFileImportDlg(ViewMode vMode)
        {
            InitializeComponent();
            vGMode = vMode;
        }
        public WNFileImportDlg(ViewMode vMode,WNBNote wBelongNote)
        {
            InitializeComponent();
            vGMode = vMode;
            wGBelongNote = wBelongNote;
        }

        #region 取得系統
        /// <summary>
        /// 取得系統
        /// </summary>
        /// <returns>系統指標</returns>
        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }
        #endregion

        #region 視窗事件
        /// <summary>
        /// Sets up the worker and its three handlers, fetches the global and temporary file
        /// managers and the image library, then shows the file dialog.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowInfo_Label.TextWrapping = TextWrapping.Wrap;
            vGMode = ViewMode.Page;
            m_bwImport = new BackgroundWorkerEx();
            m_bwImport.WorkerReportsProgress = true;
            m_bwImport.WorkerSupportsCancellation = true;
            m_bwImport.ProgressChanged += new ProgressChangedEventHandler(m_bwImport_ProgressChanged);
            m_bwImport.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            m_bwImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);
            wnbpGManager = GetSystem().GetGrobalFileSystem();
            wnbpGTempManager = GetSystem().GetGrobalTempFileSystem();
            jJpgLib = GetSystem().GetJpgLib();
            
            lPage = new List<Guid>();

            sWNoteFileName = ShowPahtDialog();
            // Close is only requested here; the rest of this handler still runs and loads the
            // status strings.
            if (sWNoteFileName == null)
            {
                this.Close();
            }

            // Localized words for the progress label; a missing entry comes back as its enum name.
            sPageStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_PAGE);
            sThStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_TH);
            sTotalStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_TOTAL);
            sImportStr = GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_FILEIMPORTING);
        }
      
        #endregion
        #region 取得當地語系
        /// <summary>
        /// Exposes the MLG_WNAIEFUNC instance created with the dialog.
        /// </summary>
        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// Looks the ID up in the WNAIEFUNC.MLG UI strings and passes the text to ReplaceString
        /// with the verbatim four-character sequence backslash, r, backslash, n and a real carriage
        /// return plus line feed. An empty entry falls back to the enum name, so ID_MESSAGE would
        /// yield "ID_MESSAGE". With no WNSystem, the result is an empty string.
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            //判斷文字定義是否存在
            if (WNSystem.GetSystem() != null)
            {
                //取得文字定義
                string tmp = WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                //字串取代
                WNUtility.ReplaceString(@"\r\n", "\r\n", ref tmp);
                //判斷
                if (!string.IsNullOrEmpty(tmp))
                {
                    return tmp;
                }
                else
                {
                    return sID.ToString();
                }
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region  背景工作-刪除暫存檔
        /// <summary>
        /// Queued by DeleteFile onto the dispatcher. It disables Cancel and then blocks the UI
        /// thread for 100 ms.
        /// </summary>
        private void backgroundWorker_DoWorkDelegateMethod_DisableBtn()
        {
            this.Cancel_btn.IsEnabled = false;
            System.Threading.Thread.Sleep(100);
        }
        /// <summary>
        /// Removes the partly imported note after a cancel. In Page mode it deletes
        /// wGDownloadedNote, from the temporary store when the save type is REPLACE_NOTE and from
        /// the main store otherwise, and raises an eDelete collection change. Before the worker has
        /// opened the file, wGDownloadedNote is still null and nothing happens.
        /// </summary>
        private void DeleteFile()
        {
            if (wGDownloadedNote != null)
            {
                // Queued with BeginInvoke, so the button is only disabled when the dispatcher
                // reaches it. When DeleteFile itself runs on the UI thread, that happens after
                // this method returns.
                this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_DisableBtn(backgroundWorker_DoWorkDelegateMethod_DisableBtn), new object[] { });
                bool bIsReplace = false;
                // REPLACE_NOTE imports live in the temporary store, so this flag, passed as
                // bISTemp, selects that store for the delete.
                if (this.m_sNoteSaveType == WNFileImportDlg.SaveType.REPLACE_NOTE)
                {
                    bIsReplace = true;
                }
                if (this.vGMode == ViewMode.Page)
                {
                    this.backgroundWorker_DoWorkDelegateMethod(this.wGDownloadedNote, false, bIsReplace);
                    this.GetSystem().GetEvent().NotifyNoteCollectionChange(this, this.wGDownloadedNote, CollectionArgAction.eDelete, false);
                }
            }
        } 
        #endregion

        #region 背景工作事件
        /// <summary>
        /// Runs on the UI thread after DoWork ends. SUCCESS is announced as eEdit for a replace and
        /// as eNew otherwise. CANCEL does nothing here, while Window_Closing deletes the note
        /// because IsCancel is set. Any other result deletes the note in Page mode, raises eDelete
        /// and shows the failure message. The window then closes, which runs Window_Closing.
        /// </summary>
        private void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bIsReplace = false;
            if (this.m_sNoteSaveType == WNFileImportDlg.SaveType.REPLACE_NOTE)
            {
                bIsReplace = true;
            }
            switch (this.wnfiSuccess)
            {
                case WNFIErr.SUCCESS:
                    {
                        if (this.m_sNoteSaveType == WNFileImportDlg.SaveType.REPLACE_NOTE)
                        {
                            this.GetSystem().GetEvent().NotifyNoteCollectionChange(this, this.wGDownloadedNote, CollectionArgAction.eEdit, false);
                        }
                        else
                        {
                            this.GetSystem().GetEvent().NotifyNoteCollectionChange(this, this.wGDownloadedNote, CollectionArgAction.eNew, false);
                        }
                    }
                    break; 
                case WNFIErr.CANCEL:
                    {
                    }
                    break;
                default:
                    {
                        if (this.vGMode == ViewMode.Page)
                        {
                            // The note may be only partly written; it is deleted from the store
                            // that the current save type wrote to.
                            this.backgroundWorker_DoWorkDelegateMethod(this.wGDownloadedNote, false, bIsReplace);
                            this.GetSystem().GetEvent().NotifyNoteCollectionChange(this, this.wGDownloadedNote, CollectionArgAction.eDelete, false);
                        }
                        // The failure message is shown for every code except SUCCESS and CANCEL,
                        // including NONE and WATI.
                        string msg = this.GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_UNSUCCESS);
                        string title = this.GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                        this.GetSystem().ShowMessageBox(msg, title, MessageBoxButton.OK, this, MessageBoxImage.None);
                    }
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// 呼叫資料庫做刪除筆記、新增筆記
        /// </summary>
        /// <param name="aNote">筆記</param>
        /// <param name="bISADD">是否需要做新增</param>
        /// <param name="bISTemp">是否為暫存</param>
        private void backgroundWorker_DoWorkDelegateMethod(WNBNote aNote,bool bISADD,bool bISTemp)
        {
            // Fetches the global manager again on each call; the temporary manager is the one
            // cached in Window_Loaded. The outcome goes to epbcGSuccess and m_wSuccess. Writing
            // m_wSuccess is what releases the wait loop in AddNoteData when this runs on the
            // dispatcher.
            wnbpGManager = this.GetSystem().GetGrobalFileSystem();
            if (bISTemp == false)
            {
                if (bISADD == true)
                {
                    epbcGSuccess = this.wnbpGManager.addNote(aNote);
                }
                else
                {
                    //刪除筆記
                    epbcGSuccess = this.wnbpGManager.deleteNote(aNote.ID);
                }
            }
            else
            {
                if (bISADD == true)
                {
                    epbcGSuccess = this.wnbpGTempManager.addNote(aNote);
                }
                else
                {
                    //刪除筆記
                    epbcGSuccess = this.wnbpGTempManager.deleteNote(aNote.ID);
                }
            }
            // Both branches replace WATI with a final code; for example, a failed delete gives
            // DEL_NOTE_FAIL and a failed add gives SET_NOTE_FAIL.
            if (epbcGSuccess == ePBCtrlReturn.eSUCCESS)
            {
                this.m_wSuccess = WNFIErr.SUCCESS;
            }
            else
            {
                if (bISADD == true)
                {
                    this.m_wSuccess = WNFIErr.SET_NOTE_FAIL;
                }
                else
                {
                    this.m_wSuccess = WNFIErr.DEL_NOTE_FAIL;
                }
            }
            return;
            
        }

        /// <summary>
        /// Deletes each listed page of the note from the main store, in list order. Results for
        /// individual pages are not checked.
        /// </summary>
        private void backgroundWorker_DoWorkDelegateMethod_pages(Guid wBelongID,List<Guid> lPageIDs)
        {
            foreach (Guid gPID in lPageIDs)
            {
                wnbpGManager.deletePage(wBelongID, gPID);
            }
        }

        /// <summary>
        /// Dispatcher-side half of the step that locks the Cancel button once the page loop is
        /// over.
        /// </summary>
        private void backgroundWorker_DoWorkDelegateMethod_Disable()
        {
            this.Cancel_btn.IsEnabled = false;
        }

        #endregion

        #region 寫資料庫-筆記
        /// <summary>
        /// 新增筆記
        /// </summary>
        /// <param name="wNote">筆記</param>
        /// <param name="bIStemp">是否為暫存</param>
        private WNFileImportDlg.WNFIErr AddNoteData(WNBNote wNote, bool bIStemp)
        {
            // Called from the worker thread. The store call is queued onto the dispatcher with
            // BeginInvoke, and this thread sleeps in 55 ms steps until the queued method replaces
            // WATI in m_wSuccess. The return code is then taken from epbcGSuccess, which that
            // method also set.
            epbcGSuccess = ePBCtrlReturn.eFAIL_SQLCMD;
            object[] args = { wNote, true, bIStemp };
            // Set before queuing, so this assignment cannot overwrite a result the dispatcher has
            // already written.
            this.m_wSuccess = WNFIErr.WATI;
            this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate(backgroundWorker_DoWorkDelegateMethod), args);
            while (m_wSuccess == WNFIErr.WATI)
            {
                System.Threading.Thread.Sleep(55);
            }
             // Any store result other than eSUCCESS is logged and collapsed to SET_NOTE_FAIL.
             if (epbcGSuccess != ePBCtrlReturn.eSUCCESS)
             {
                 this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "Add Note fail " + epbcGSuccess);
                 return WNFIErr.SET_NOTE_FAIL;
             }
             else
             {
                 return WNFIErr.SUCCESS;
             }
        }

        private WNBaseObject.ePBCtrlReturn AddNoteData2(WNBNote wNote, bool bIStemp)
        {
            // Makes the same store call as AddNoteData, but runs it directly on the caller's
            // thread with no dispatcher hop. CreateSampleNote uses it and checks the raw
            // ePBCtrlReturn.
            epbcGSuccess = ePBCtrlReturn.eFAIL_SQLCMD;
            backgroundWorker_DoWorkDelegateMethod(wNote, true, bIStemp);
            return epbcGSuccess;
        }
        #endregion 

        #region 搬移檔案
        private void backgroundWorker_DoWorkDelegateMethod_MoveFile(Guid NoteID)
        {
            // Runs on the dispatcher, queued by the worker after the temporary note was moved.
            // Writing SUCCESS or REPLACE_FAIL to wnfiSuccess ends the worker's 50 ms wait loop.
            ePBCtrlReturn fResult = WNSystem.GetSystem().GetGrobalFileSystem().TempNoteReplace(NoteID);
            if (fResult == ePBCtrlReturn.eSUCCESS)
            {
                this.wnfiSuccess = WNFIErr.SUCCESS;
            }
            else
            {
                this.wnfiSuccess = WNFIErr.REPLACE_FAIL;
                this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "replace fail");
            }
        }
        #endregion

        void OnZipProgressChange(object sender, ZipProgressChangeArgs e)
        {
            // Copies the reported progress straight to the bar.
            progressBar1.Value = e.nProgress;
        }

        #region 匯入主程式
        private void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            // OK_btn_Click starts the worker with the worker itself as the argument. Any other
            // argument makes this null and skips the import body.
            BackgroundWorkerEx worker = e.Argument as BackgroundWorkerEx;
            // One flag per percentage, so each value from 1 to 99 is reported at most once. For
            // 200 pages, page 1 gives 0 and is skipped, page 2 gives 1 and is reported, and page 3
            // also gives 1 and is skipped.
            bool[] bIsProgress = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                bIsProgress[i] = false;
            }

            if (worker != null)
            {
                Exchange neChange = null;
                string sTempPath = "";
                string sOld = "";
                string sNewThumb = "";
                string sNewPage = "";
                string sNewResize = "";

                int iProgress = 0;

                ePBCtrlReturn epbcSuccess = ePBCtrlReturn.eFAIL_SQLCMD;
                ppJPG.ppJPGEErr jppEResult;
                WNBNote wNote = null;
                // Working folder for the file reader: the eWNBZIP product folder plus Temp\.
                sTempPath = GetSystem().GetProduct().GetPath(ProductFolderID.eWNBZIP) + @"Temp\";
                WorldnoteFile.WFCnvErr wfcErr = WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS;
                // OK_btn_Click has normally already opened the file and left both fields set. The
                // open here only runs when either field is missing.
                if (this.m_neChange == null || this.m_wNote == null)
                {
                    wfcErr = WorldnoteFile.WNFileReadOpen(sTempPath, sWNoteFileName, out neChange, out wNote);
                }
                else
                {
                    wNote = this.m_wNote;
                    neChange = this.m_neChange;
                }
                // Set before the open result is checked, so cleanup and notifications after a
                // later failure refer to this note.
                wGDownloadedNote = wNote;
                if (wfcErr == WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS)
                {
                    List<Guid> lNewIDs = new List<Guid>();
                    List<WNBPage> lpPages = new List<WNBPage>();
                    WNBPage wPage = null;
                    WNBTrack wTrack = null;
                    WNBRecogResults wRecogResults = null;
                    // Fallback note GUID for Page mode when the file's note has no identifier.
                    // Outside Page mode it is replaced by the target note's ID.
                    Guid wGBelongGuid = Guid.NewGuid();

                    // iPageRow is both the loop bound and the divisor for the progress percentage.
                    int iPageRow = neChange.ZipPagesList.Count;
                    iGAddPageCount = iPageRow;
                    bool bIsTemp = false;
                    if (this.vGMode == ViewMode.Page)
                    {
                        if (neChange.Note.HasIdentifier)
                        {
                            // Guid.Parse throws FormatException for an identifier that is not GUID
                            // text.
                            wGBelongGuid = Guid.Parse(neChange.Note.Identifier);
                        }
                        switch (this.m_sNoteSaveType)
                        {
                            // A replace writes into the temporary store. The loop below also keeps
                            // the file's page and recognition IDs in this case.
                            case WNFileImportDlg.SaveType.REPLACE_NOTE:
                                {
                                    bIsTemp = true;
                                }
                                break;
                            case WNFileImportDlg.SaveType.REPLACE_NEW_NOTE:
                                {
                                    // A new identity and current times, so the copy is stored as a
                                    // second note beside the one that has the file's ID.
                                    wGBelongGuid = System.Guid.NewGuid();
                                    wNote.ID = wGBelongGuid;
                                    wNote.CreateTime = System.DateTime.Now;
                                    wNote.ModifyTime = wNote.CreateTime;
                                    bIsTemp = false;
                                }
                                break;
                            default:
                                {
                                    bIsTemp = false;
                                }
                                break;
                        }
                        // If the note record cannot be stored, the run ends with SET_NOTE_FAIL,
                        // and the completed handler then deletes the note.
                        if (AddNoteData(wNote, bIsTemp) != WNFIErr.SUCCESS)
                        {
                            this.wnfiSuccess = WNFIErr.SET_NOTE_FAIL;
                            return;
                        }
                    }
                    else
                    {
                        // Outside Page mode no note record is written; pages are appended to the
                        // existing note.
                        wGBelongGuid = wGBelongNote.ID;
                    }
                    iGPageCount = iPageRow;
                    for (int i = 0; i < iPageRow; i++)
                    {
                        // 1-based, for the progress text.
                        iGNowPage = i + 1;
                        // Cancel is only checked here, between pages, so a page already being
                        // written finishes first.
                        if (worker.CancellationPending == true)
                        {
                            bIsBreakLoop = true;
                            worker.IsCancel = true;
                            this.wnfiSuccess = WNFileImportDlg.WNFIErr.CANCEL;
                            break;
                        }
                        // While a confirm box from Cancel or Closing is open, the worker parks
                        // here. Resuming after a Yes lets this page through, and the cancel is
                        // seen on the next iteration.
                        if (worker.IsSuspend == true)
                        {
                            while (worker.IsSuspend == true)
                            {
                                System.Threading.Thread.Sleep(55);
                            }
                        }
                        // Reads page i from the opened exchange into a page, its ink track and
                        // optional recognition results.
                        wfcErr = WorldnoteFile.WNFileReadWriteData(neChange, sTempPath, i, out wPage, out wTrack, out wRecogResults);
                        // A cancel code from the reader ends the run at once with SUCCESS, so the
                        // completed handler announces the note as imported.
                        if (wfcErr == WorldnoteFile.WFCnvErr.WFCONNECT_CANCELE)
                        {
                            this.wnfiSuccess = WNFIErr.SUCCESS;
                            return;
                        }
                        if (wfcErr != WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS)
                        {
                            this.wnfiSuccess = WNFIErr.READ_DATA_FAIL;
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "WNFileReadWriteData fail");
                            return;
                        }
                        // Every mode except REPLACE_NOTE gives the page a new ID; a replace keeps
                        // the ID from the file.
                        if (this.m_sNoteSaveType != WNFileImportDlg.SaveType.REPLACE_NOTE)
                        {
                            wPage.ID = Guid.NewGuid();
                        }
                        lNewIDs.Add(wPage.ID);
                        wPage.BelongNoteID = wGBelongGuid;

                        // Record file names come from the false variants. In the temporary-store
                        // case, the images are rendered below to the true-variant names while the
                        // record keeps these names.
                        wPage.PageThumbFile = wPage.GetDefaultThumbFileName(false);

                        wPage.PageFile = wPage.GetDefaultFileName(false);

                        wPage.PageResizeFile = wPage.GetDefaultResizeFileName(false);

                        // Each page is written in the order record, track, recognition results,
                        // images. The first failure is logged, sets the matching error code and
                        // ends the run.
                        if (bIsTemp == true)
                        {
                            epbcSuccess = this.wnbpGTempManager.addPage(wGBelongGuid, wPage);
                        }
                        else
                        {
                            epbcSuccess = this.wnbpGManager.addPage(wGBelongGuid, wPage);
                        }
                        if (epbcSuccess != ePBCtrlReturn.eSUCCESS)
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "addPage fail");
                            this.wnfiSuccess = WNFIErr.SET_PAGE_FAIL;
                            return;
                        }
                        if (bIsTemp == true)
                        {
                            epbcSuccess = this.wnbpGTempManager.addTrack(wGBelongGuid, wPage.ID, wTrack);
                        }
                        else
                        {
                            epbcSuccess = this.wnbpGManager.addTrack(wGBelongGuid, wPage.ID, wTrack);
                        }
                        if (epbcSuccess != ePBCtrlReturn.eSUCCESS)
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "addTrack fail");
                            this.wnfiSuccess = WNFIErr.SET_TRACK_FAIL;
                            return;
                        }
                        if (wRecogResults != null)
                        {
                            // Outside REPLACE_NOTE, each result gets a new ID before its crop
                            // image path is built, because that path is derived from the note,
                            // page and result IDs.
                            for (int iNo = 0; iNo < wRecogResults.Results.Count; iNo++)
                            {
                                if (this.m_sNoteSaveType != WNFileImportDlg.SaveType.REPLACE_NOTE)
                                {
                                    wRecogResults.Results[iNo].ID = Guid.NewGuid();
                                    wRecogResults.BelongPageID = wPage.ID;
                                }
                                wRecogResults.Results[iNo].CropImageFile = WNBNotes.GetRecogResultPath(wGBelongGuid,wPage.ID,wRecogResults.Results[iNo].ID,false) +"PartInk.png";

                                if (bIsTemp == true)
                                {
                                    epbcSuccess = this.wnbpGTempManager.addRecog(wGBelongGuid, wPage.ID, wRecogResults.Results[iNo]);
                                }
                                else
                                {
                                    epbcSuccess = this.wnbpGManager.addRecog(wGBelongGuid, wPage.ID, wRecogResults.Results[iNo]);
                                }
                                if (epbcSuccess != ePBCtrlReturn.eSUCCESS)
                                {
                                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "addRecog fail");
                                    this.wnfiSuccess = WNFIErr.SET_RECOG_FAIL;
                                    return;
                                }

                                if (bIsTemp == true)
                                {
                                    // Temporary imports render the crop image to the true-variant
                                    // recognition path, while CropImageFile in the record keeps
                                    // the false-variant path.
                                    sOld = WNBNotes.GetRecogResultPath(wGBelongGuid, wPage.ID, wRecogResults.Results[iNo].ID, true) + "PartInk.png";
                                    jppEResult = jJpgLib.GetPartInkPng(wPage, wTrack, sOld, wRecogResults.Results[iNo].FullFrame, wRecogResults.Results[iNo]);
                                }
                                else
                                {
                                    jppEResult = jJpgLib.GetPartInkPng(wPage, wTrack, wRecogResults.Results[iNo].CropImageFile, wRecogResults.Results[iNo].FullFrame, wRecogResults.Results[iNo]);
                                }
                                if (jppEResult != ppJPG.ppJPGEErr.PPJ_SUCCESS)
                                {
                                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "GetPartInkPng fail");
                                    this.wnfiSuccess = WNFIErr.PART_INK_SAVE_FAIL;
                                    return;
                                }
                            }

                        }

                        if (bIsTemp == true)
                        {
                            sNewThumb = wPage.GetDefaultThumbFileName(true);
                            sNewPage = wPage.GetDefaultFileName(true);
                            sNewResize = wPage.GetDefaultResizeFileName(true);
                            // Renders the page image, thumbnail and resized image from the track
                            // in one call.
                            jppEResult = jJpgLib.OfflineInkToThumbFile(wPage, wTrack, sNewPage, sNewThumb, sNewResize);
                        }
                        else
                        {
                            jppEResult = jJpgLib.OfflineInkToThumbFile(wPage, wTrack, wPage.PageFile, wPage.PageThumbFile, wPage.PageResizeFile);
                        }
                        if (jppEResult != ppJPG.ppJPGEErr.PPJ_SUCCESS)
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "save thumb fail");
                            this.wnfiSuccess = WNFIErr.SAVE_Thumb_FAIL;
                            return;
                        }
                        lpPages.Add(wPage);
                        // Percentage done after page i+1, truncated. With 3 pages the values are
                        // 33, 66, then 100. The 100 fails the below-100 test and is reported after
                        // the file is closed instead.
                        iProgress = (int)(((float)(i + 1) / (float)iPageRow) * 100);
                        if (iProgress > 0 && iProgress < 100 && bIsProgress[iProgress - 1] == false)
                        {
                            bIsProgress[iProgress - 1] = true;
                            worker.ReportProgress(iProgress);
                        }
                        // Added only after every step for this page succeeded.
                        lPage.Add(wPage.ID);
                    }
                    // IsCancel is set by the in-loop cancel check and by both cancel dialogs.
                    if (worker.IsCancel == false)
                    {
                        // No cancel check follows, so Cancel is disabled before the file is closed
                        // and, for a replace, before the note is moved.
                        this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_Disable(backgroundWorker_DoWorkDelegateMethod_Disable), new object[] { });
                        wfcErr = WorldnoteFile.WNFileReadClose(neChange);
                        if (wfcErr == WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS)
                        {
                            if (bIsTemp == true)
                            {
                                // Moves the temporary note's files; the replace on the main store
                                // is then queued to the dispatcher.
                                epbcSuccess = this.GetSystem().GetGrobalTempFileSystem().moveTempNoteToFilePath(wGBelongGuid);
                                if (epbcSuccess == ePBCtrlReturn.eSUCCESS)
                                {
                                    object[] args = { wGBelongGuid };
                                    // WATI is set before queuing, so the callback's result is not
                                    // overwritten.
                                    this.wnfiSuccess = WNFIErr.WATI;
                                    this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_MoveFile(backgroundWorker_DoWorkDelegateMethod_MoveFile), args);

                                    while (this.wnfiSuccess == WNFIErr.WATI)
                                    {
                                        System.Threading.Thread.Sleep(50);
                                    }
                                    if (this.wnfiSuccess == WNFIErr.SUCCESS)
                                    {
                                        // IsFinish lets Window_Closing show the success message.
                                        this.m_bwImport.IsFinish = true;
                                        this.wnfiSuccess = WNFIErr.SUCCESS;
                                        worker.ReportProgress(100);
                                        System.Threading.Thread.Sleep(50);
                                    }
                                    else
                                    {
                                        this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "replace fail");
                                        this.wnfiSuccess = WNFIErr.REPLACE_FAIL;
                                    }
                                }
                                else
                                {
                                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "move file fail");
                                    this.wnfiSuccess = WNFIErr.MOVE_FILE_FAIL;
                                }
                            }
                            else
                            {
                                // Main-store imports are complete once the exchange closes.
                                worker.ReportProgress(100);
                                System.Threading.Thread.Sleep(50);
                                this.wnfiSuccess = WNFIErr.SUCCESS;
                            }
                        }
                        else
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "WNFileReadClose fail");
                            this.wnfiSuccess = WNFIErr.INTERNAL_FAIL;
                        }
                    }
                    else
                    {
                       this.wnfiSuccess = WNFIErr.CANCEL;
                    }
                }
                else
                {
                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "WNFileReadOpen fail");
                    this.wnfiSuccess = WNFIErr.LOAD_FAIL;
                }
            }
            // If the worker finishes while a cancel confirmation is open, it waits here for the
            // answer before marking the break.
            while (worker.IsSuspend == true)
            {
                System.Threading.Thread.Sleep(55);
            }
            // Releases the wait loop in Window_Closing.
            bIsBreakLoop = true;
        }
        #endregion

        #region 系統建立筆記
        /// <summary>
        /// Copies the sample file to sDestPath. A missing source returns ERROR. An existing
        /// destination is deleted first, ignoring a failed delete; File.Copy without overwrite then
        /// throws if the file is still there, which also gives ERROR.
        /// </summary>
        private WNFileImportDlg.WNFIErr CopyNoteSample(string aNotePath, string sDestPath)
        {
            WNFileImportDlg.WNFIErr wResult;
            if (File.Exists(aNotePath))
            {
                if (File.Exists(sDestPath))
                {
                    try
                    {
                        File.Delete(sDestPath);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    File.Copy(aNotePath, sDestPath);
                    wResult = WNFileImportDlg.WNFIErr.SUCCESS;
                }
                catch
                {
                    wResult = WNFileImportDlg.WNFIErr.ERROR;
                }
            }
            else
            {
                return WNFileImportDlg.WNFIErr.ERROR;
            }
            return wResult;
        }

        /// <summary>
        /// Deletes the note from the main store during CreateSampleNote cleanup. Any exception is
        /// swallowed, so the caller's own error code is the one returned.
        /// </summary>
        private void DeleteCreateSampleNote(WNBNote wNote)
        {
            try
            {
                backgroundWorker_DoWorkDelegateMethod(wNote, false,false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a note from the sample file named after the UI language: a language value L gives
        /// L.wnxf from the eSAMPLE folder. The file is copied into the eWNBZIP Temp folder and
        /// imported synchronously on the caller's thread, with no progress reports. Each failure
        /// after pages start being written calls DeleteCreateSampleNote before returning its code.
        /// An empty eSAMPLE path returns SUCCESS without importing anything.
        /// </summary>
        public WNFileImportDlg.WNFIErr CreateSampleNote()
        {
            string sOldWNoteFolder = this.GetSystem().GetProduct().GetPath(ProductFolderID.eSAMPLE);
            string str2 = sOldWNoteFolder + GetSystem().GetProduct().UILanguage + ".wnxf";

            string sNewPath = this.GetSystem().GetProduct().GetPath(ProductFolderID.eWNBZIP) + @"Temp" + @"\" + GetSystem().GetProduct().UILanguage + ".wnxf";
            if ((!string.IsNullOrEmpty(sOldWNoteFolder) && !string.IsNullOrEmpty(str2)))
            {
                if (CopyNoteSample(str2, sNewPath) != WNFIErr.SUCCESS)
                {
                    return WNFIErr.ERROR;
                }

                // The import below reads the copy, not the sample itself.
                this.sWNoteFileName = sNewPath;

                string sNewThumb = "";
                string sNewPage = "";
                string sNewResize = "";

                // Starts a fresh page list for this run.
                this.lPage = new List<Guid>();

                Exchange neChange = null;

                ePBCtrlReturn epbcSuccess = ePBCtrlReturn.eFAIL_SQLCMD;
                ppJPG.ppJPGEErr jppEResult;
                WNBNote wNote = null;
                string sTempPath = this.GetSystem().GetProduct().GetPath(ProductFolderID.eWNBZIP) + @"Temp\";
                
                WorldnoteFile.WFCnvErr wfcErr = WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS;
                // If the dialog already opened a file through OK_btn_Click, those fields are
                // reused and the copied sample is not read.
                if (this.m_neChange == null || this.m_wNote == null)
                {
                    wfcErr = WorldnoteFile.WNFileReadOpen(sTempPath, this.sWNoteFileName, out neChange, out wNote);
                }
                else
                {
                    wNote = this.m_wNote;
                    neChange = this.m_neChange;
                }

                if (wfcErr == WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS)
                {
                    this.jJpgLib = this.GetSystem().GetJpgLib();
                    List<System.Guid> lGuids = new List<Guid>();
                    List<WNBPage> lpPages = new List<WNBPage>();
                    WNBPage wPage = null;
                    WNBTrack wTrack = null;
                    WNBRecogResults wRecogResults = null;

                    Guid wGBelongGuid = Guid.NewGuid();

                    int iPageRow = neChange.ZipPagesList.Count;

                    string sNew = "";

                    bool bIsTemp = false;
                    if (this.vGMode == ViewMode.Page)
                    {
                        // In Page mode this is always a new note with fresh note, page and
                        // recognition IDs and current times, so repeated calls add separate
                        // copies.
                        this.m_sNoteSaveType = WNFileImportDlg.SaveType.NEW_NOTE;
                        wGBelongGuid = System.Guid.NewGuid();
                        wNote.ID = wGBelongGuid;
                        wNote.CreateTime = System.DateTime.Now;
                        wNote.ModifyTime = wNote.CreateTime;
                        bIsTemp = false;
                        if (AddNoteData2(wNote, bIsTemp) != ePBCtrlReturn.eSUCCESS)
                        {
                            return WNFIErr.SET_NOTE_FAIL;
                        }
                    }
                    else
                    {
                        wGBelongGuid = this.wGBelongNote.ID;
                    }

                    iGPageCount = iPageRow;
                    for (int i = 0; i < iPageRow; i++)
                    {

                        // Same per-page sequence as DoWork, but without cancel or suspend checks
                        // and without progress reports.
                        wfcErr = WorldnoteFile.WNFileReadWriteData(neChange, sTempPath, i, out wPage, out wTrack, out wRecogResults);
                        // A cancel code from the reader returns SUCCESS at once, leaving what was
                        // written so far.
                        if (wfcErr == WorldnoteFile.WFCnvErr.WFCONNECT_CANCELE)
                        {
                            //On Canceled
                            return WNFIErr.SUCCESS;
                        }
                        if (wfcErr != WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS)
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "WNFileReadWriteData fail");
                            DeleteCreateSampleNote(wNote);
                            return WNFIErr.READ_DATA_FAIL;
                        }
                        if (this.m_sNoteSaveType != WNFileImportDlg.SaveType.REPLACE_NOTE)
                        {
                            wPage.ID = Guid.NewGuid();
                        }
                        lGuids.Add(wPage.ID);
                        wPage.BelongNoteID = wGBelongGuid;

                        wPage.PageThumbFile = wPage.GetDefaultThumbFileName(false);

                        wPage.PageFile = wPage.GetDefaultFileName(false);

                        wPage.PageResizeFile = wPage.GetDefaultResizeFileName(false);

                        if (bIsTemp == true)
                        {
                            epbcSuccess = this.wnbpGTempManager.addPage(wGBelongGuid, wPage);
                        }
                        else
                        {

                            epbcSuccess = this.wnbpGManager.addPage(wGBelongGuid, wPage);

                        }
                        if (epbcSuccess != ePBCtrlReturn.eSUCCESS)
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "addPage fail");
                            DeleteCreateSampleNote(wNote);
                            return WNFIErr.SET_PAGE_FAIL;
                        }
                        if (bIsTemp == true)
                        {
                            epbcSuccess = this.wnbpGTempManager.addTrack(wGBelongGuid, wPage.ID, wTrack);
                        }
                        else
                        {
                            epbcSuccess = this.wnbpGManager.addTrack(wGBelongGuid, wPage.ID, wTrack);
                        }
                        if (epbcSuccess != ePBCtrlReturn.eSUCCESS)
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "addTrack fail");
                            DeleteCreateSampleNote(wNote);
                            return WNFIErr.SET_TRACK_FAIL;
                        }
                        if (wRecogResults != null)
                        {
                            for (int iNo = 0; iNo < wRecogResults.Results.Count; iNo++)
                            {
                                if (this.m_sNoteSaveType != WNFileImportDlg.SaveType.REPLACE_NOTE)
                                {
                                    wRecogResults.Results[iNo].ID = Guid.NewGuid();
                                    wRecogResults.BelongPageID = wPage.ID;
                                }
                                wRecogResults.Results[iNo].CropImageFile = WNBNotes.GetRecogResultPath(wGBelongGuid, wPage.ID, wRecogResults.Results[iNo].ID, false) + "PartInk.png";

                                if (bIsTemp == true)
                                {
                                    epbcSuccess = this.wnbpGTempManager.addRecog(wGBelongGuid, wPage.ID, wRecogResults.Results[iNo]);
                                }
                                else
                                {
                                    epbcSuccess = this.wnbpGManager.addRecog(wGBelongGuid, wPage.ID, wRecogResults.Results[iNo]);
                                }
                                if (epbcSuccess != ePBCtrlReturn.eSUCCESS)
                                {
                                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "addRecog fail");
                                    DeleteCreateSampleNote(wNote);
                                    return WNFIErr.SET_RECOG_FAIL;
                                }

                                if (bIsTemp == true)
                                {
                                    sNew = WNBNotes.GetRecogResultPath(wGBelongGuid, wPage.ID, wRecogResults.Results[iNo].ID, true) + "PartInk.png";
                                    jppEResult = jJpgLib.GetPartInkPng(wPage, wTrack, sNew, wRecogResults.Results[iNo].FullFrame, wRecogResults.Results[iNo]);
                                }
                                else
                                {
                                    jppEResult = jJpgLib.GetPartInkPng(wPage, wTrack, wRecogResults.Results[iNo].CropImageFile, wRecogResults.Results[iNo].FullFrame, wRecogResults.Results[iNo]);
                                }
                                if (jppEResult != ppJPG.ppJPGEErr.PPJ_SUCCESS)
                                {
                                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "GetPartInkPng fail");
                                    DeleteCreateSampleNote(wNote);
                                    return WNFIErr.PART_INK_SAVE_FAIL;
                                }
                            }
                        }
                        if (bIsTemp == true)
                        {
                            sNewThumb = wPage.GetDefaultThumbFileName(true);
                            sNewPage = wPage.GetDefaultFileName(true);
                            sNewResize = wPage.GetDefaultResizeFileName(true);
                            jppEResult = jJpgLib.OfflineInkToThumbFile(wPage, wTrack, sNewPage, sNewThumb, sNewResize);
                        }
                        else
                        {
                            jppEResult = jJpgLib.OfflineInkToThumbFile(wPage, wTrack, wPage.PageFile, wPage.PageThumbFile, wPage.PageResizeFile);
                        }
                        if (jppEResult != ppJPG.ppJPGEErr.PPJ_SUCCESS)
                        {
                            this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "save thumb fail");
                            DeleteCreateSampleNote(wNote);
                            return WNFIErr.SAVE_Thumb_FAIL;
                        }
                        lpPages.Add(wPage);

                        lPage.Add(wPage.ID);
                    }

                    // Queues the Cancel-button disable on the dispatcher, as DoWork does.
                    this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_Disable(backgroundWorker_DoWorkDelegateMethod_Disable), new object[] { });
                    wfcErr = WorldnoteFile.WNFileReadClose(neChange);
                    if (wfcErr == WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS)
                    {
                        if (bIsTemp == true)
                        {
                            epbcSuccess = this.GetSystem().GetGrobalTempFileSystem().moveTempNoteToFilePath(wGBelongGuid);
                            if (epbcSuccess == ePBCtrlReturn.eSUCCESS)
                            {
                                object[] args = { wGBelongGuid };
                                this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_MoveFile(backgroundWorker_DoWorkDelegateMethod_MoveFile), args);

                                wnfiSuccess = WNFIErr.WATI;
                                while (wnfiSuccess == WNFIErr.WATI)
                                {
                                    System.Threading.Thread.Sleep(50);
                                }
                                if (wnfiSuccess == WNFIErr.SUCCESS)
                                {
                                    this.m_bwImport.IsFinish = true;
                                    return WNFIErr.SUCCESS;
                                }
                                else
                                {
                                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "replace fail");
                                    DeleteCreateSampleNote(wNote);
                                    return WNFIErr.REPLACE_FAIL;
                                }
                            }
                            else
                            {
                                this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "move file fail");
                                DeleteCreateSampleNote(wNote);
                                return WNFIErr.MOVE_FILE_FAIL;
                            }
                        }
                        else
                        {
                            // Main-store imports succeed once the exchange closes. No
                            // collection-change event is raised on this path.
                            return WNFIErr.SUCCESS;
                        }
                    }
                    else
                    {
                        this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "WNFileReadClose fail");
                        DeleteCreateSampleNote(wNote);
                        return WNFIErr.INTERNAL_FAIL;
                    }
                }
                else
                {
                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, "WNFileReadOpen fail");
                    return WNFIErr.LOAD_FAIL;
                }
            }
            else
            {
                return WNFIErr.SUCCESS;
            }
        } 
        #endregion

        /// <summary>
        /// Builds the status text: the percentage and the importing label on one line, then the
        /// current and total page counts. With 3 pages, after page 2 it shows 66 % and page 2 of 3,
        /// in the localized words loaded in Window_Loaded.
        /// </summary>
        private void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.ShowInfo_Label.Text = e.ProgressPercentage.ToString() + " % " + sImportStr + "\n"
                                      + sThStr + " " + iGNowPage.ToString() + " " + sPageStr + " / " + sTotalStr + " " + iGPageCount.ToString() + " " + sPageStr;
            this.progressBar1.Value = e.ProgressPercentage;
        }

        #region 視窗關閉
        private void Window_Closed(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Closing while an import runs does not close at once. The worker is suspended and the
        /// user is asked to confirm. On "No" the previous status text comes back and the import
        /// resumes. On "Yes" this handler blocks the UI thread until the worker reports the
        /// break, then removes the partial note and lets the close go on.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no worker, which Window_Loaded creates, there is nothing to coordinate.
            if (m_bwImport == null)
            {
                return;
            }
            // Only an import that is still running and not yet cancelled gets the confirm prompt.
            // Setting e.Cancel keeps the window open while the user answers.
            if (m_bwImport.IsBusy == true && m_bwImport.IsCancel == false)
            {
                this.Cancel_btn.IsEnabled = false;
                string tmp = this.ShowInfo_Label.Text.ToString();
                ShowInfo_Label.Text = GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_CANCELING);
                e.Cancel = true;
                m_bwImport.IsSuspend = true;
                string msg = this.GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_CANCEL);
                string title = this.GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                MessageBoxResult wResult = this.GetSystem().ShowMessageBox(msg, title, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                if (wResult == MessageBoxResult.Yes)
                {
                    wnfiSuccess = WNFIErr.CANCEL;
                    m_bwImport.IsSuspend = false;
                    m_bwImport.IsCancel = true;
                    m_bwImport.CancelAsync();
                    // This spins until the worker sets bIsBreakLoop, at the cancel check in the
                    // page loop or when it ends past the loop.
                    while (this.bIsBreakLoop != true)
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                    DeleteFile();
                    e.Cancel = false;
                }
                else
                {
                    ShowInfo_Label.Text = tmp;
                    m_bwImport.IsSuspend = false;
                    this.Cancel_btn.IsEnabled = true;

                }
            }
            else if (m_bwImport.IsFinish || this.wnfiSuccess == WNFIErr.SUCCESS)
            {
                string msg = this.GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_SUCCESS);
                string title = this.GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                this.GetSystem().ShowMessageBox(msg, title, MessageBoxButton.OK, this, MessageBoxImage.None);
            }
            // Covers a cancel from the Cancel button or from the save-type query. It also runs
            // after the confirmed cancel above, since IsCancel is set there.
            if (m_bwImport.IsCancel)
            {
                this.ShowInfo_Label.Text = GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_CANCELING);
                DeleteFile();
            }
        }
        #endregion

        #region 按鈕事件
        /// <summary>
        /// While the worker is busy, this pauses it at its next page boundary and asks. Yes marks
        /// CANCEL, lifts the pause and requests cancellation, leaving the close to the completed
        /// handler; No just resumes. When the worker is not busy, this marks the import cancelled
        /// and closes right away.
        /// </summary>
        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            if (m_bwImport.IsBusy==true) 
            {
                m_bwImport.IsSuspend = true;
                string msg = this.GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_CANCEL);
                string title = this.GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                MessageBoxResult wResult = this.GetSystem().ShowMessageBox(msg, title, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                if (wResult == MessageBoxResult.Yes)
                {
                    wnfiSuccess = WNFIErr.CANCEL;
                    ShowInfo_Label.Text = GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_CANCELING);
                    this.Cancel_btn.IsEnabled = false;
                    m_bwImport.IsSuspend = false;
                    m_bwImport.IsCancel = true;
                    m_bwImport.CancelAsync();
                }
                else
                {
                    m_bwImport.IsSuspend = false;
                }
            }
            else
            {
                this.wnfiSuccess = WNFIErr.CANCEL;
                this.m_bwImport.IsCancel = true;
                this.Close();
            }
        }

        /// <summary>
        /// Scans every stored note, filled into wNotes by getNotes, for the imported ID. The out
        /// flag is true when the file's modify time is equal to or earlier than the stored note's,
        /// meaning the stored copy is at least as new. When the file's time is later, the flag
        /// stays false.
        /// </summary>
        private bool NoteExistDB(Guid gImportID, DateTime dNoteModifyTime, out bool bDBNoteModifyTimeIsOld)
        {
            bDBNoteModifyTimeIsOld = false;
            WNBNotes wNotes = null;
            this.GetSystem().GetGrobalFileSystem().getNotes(ref wNotes);
            foreach (WNBNote wNote in wNotes.Notes)
            {
                if (wNote.ID == gImportID)
                {
                    if (dNoteModifyTime <= wNote.ModifyTime)
                    {
                        bDBNoteModifyTimeIsOld = true;
                    }
                    return true;
                }
            }
            return false;
        }
        
        //開始匯入
        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            string sTempPath;
            WorldnoteFile.WFCnvErr err ;
            bool bDBNoteModifyTimeIsOld;
            if (sWNoteFileName != null)
            {
                // OK and Folder are disabled before the file is opened and the worker is started.
                OK_btn.IsEnabled = false;
                this.Folder_btn.IsEnabled = false;
                progressBar1.Visibility = Visibility.Visible;
                System.Threading.Thread.Sleep(50);
               
               
                sTempPath = GetSystem().GetProduct().GetPath(ProductFolderID.eWNBZIP) + @"Temp\";
                // The exchange and note opened here stay in fields, and DoWork reuses them without
                // reopening the file.
                err = WorldnoteFile.WNFileReadOpen(sTempPath, sWNoteFileName, out this.m_neChange, out this.m_wNote);
                if (err == WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS)
                {
                    bDBNoteModifyTimeIsOld = false;
                    // A file without a note always imports as NEW_NOTE.
                    if (this.m_neChange.HasNote == true)
                    {
                      
                        // How the save type is chosen. No stored note with this ID gives NEW_NOTE.
                        // A stored note older than the file gives REPLACE_NOTE without asking. A
                        // stored note at least as new asks the user: a REPLACE_NOTE choice is
                        // kept, and any other choice becomes REPLACE_NEW_NOTE.
                        if (NoteExistDB(this.m_wNote.ID, this.m_wNote.ModifyTime, out bDBNoteModifyTimeIsOld) == true)
                        {
                            if (bDBNoteModifyTimeIsOld == true)
                            {
                                QueryNoteSaveType diaQueryNoteSaveType = new QueryNoteSaveType();
                                diaQueryNoteSaveType.Owner = this;
                                diaQueryNoteSaveType.ShowDialog();
                                if (diaQueryNoteSaveType.bISCancel == false)
                                {
                                    if (diaQueryNoteSaveType.sType == WNFileImportDlg.SaveType.REPLACE_NOTE)
                                    {
                                        this.m_sNoteSaveType = WNFileImportDlg.SaveType.REPLACE_NOTE;
                                    }
                                    else
                                    {
                                        this.m_sNoteSaveType = WNFileImportDlg.SaveType.REPLACE_NEW_NOTE;
                                    }
                                }
                                else
                                {
                                    
                                    // Cancelling the query closes the window before the worker
                                    // runs. wGDownloadedNote is still null, so the cleanup in
                                    // Window_Closing has nothing to delete.
                                    m_bwImport.IsCancel = true;
                                    this.Close();
                                    return;
                                }
                            }
                            else
                            {
                                this.m_sNoteSaveType = WNFileImportDlg.SaveType.REPLACE_NOTE;
                            }
                        }
                        else
                        {
                            this.m_sNoteSaveType = WNFileImportDlg.SaveType.NEW_NOTE;
                        }
                        // The worker is passed as its own argument; DoWork reads its flags through
                        // it.
                        m_bwImport.RunWorkerAsync(m_bwImport);
                    }
                    else
                    {
                        this.m_sNoteSaveType = WNFileImportDlg.SaveType.NEW_NOTE;
                        m_bwImport.RunWorkerAsync(m_bwImport);
                    }
                }
                else
                {
                    // A file that cannot be opened shows the failure message, logs the reader's
                    // error code and closes the window.
                    string msg = this.GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_UNSUCCESS);
                    string title = this.GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    this.GetSystem().ShowMessageBox(msg, title, MessageBoxButton.OK, this, MessageBoxImage.None);
                    this.GetSystem().WriteLog("WNFileImportDlg", LOG_LEVEL.ERR, err.ToString());
                    this.Close();
                }
            }
            else
            {
               // No file has been chosen yet, so the user is prompted for a path and the dialog
               // stays open.
               string tstrStarLoading = this.GetString(MLG_WNAIEFUNC.strID.ID_PLEASE_SELECT_PATH);
               string title = this.GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
               this.GetSystem().ShowMessageBox(tstrStarLoading, title, MessageBoxButton.OK, this, MessageBoxImage.None);
            }
        }

        #region 選擇檔案路徑
        /// <summary>
        /// Shows an open dialog limited to .wnxf files. On OK it enables the OK button, shows the
        /// path and returns it; on cancel or close it returns null.
        /// </summary>
        private string ShowPahtDialog()
        {
            bool? BLength = null;

            OpenFileDialog dia_OpenFile = null;
            dia_OpenFile = new OpenFileDialog();
            dia_OpenFile.FileName = "";
            dia_OpenFile.DefaultExt = ".wnxf";
            dia_OpenFile.Filter = "WNXF |*.wnxf";
            BLength = dia_OpenFile.ShowDialog();

            if (BLength == true)
            {
                OK_btn.IsEnabled = true;
                this.Path_text.Text = dia_OpenFile.FileName;
                return dia_OpenFile.FileName;
            }
            else
            {

                return null;
            }
        }

        private void Select_btn_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling the dialog returns null, so the previously chosen file stays selected.
            string returnPath = ShowPahtDialog();
            if (!string.IsNullOrEmpty(returnPath))
            {
                sWNoteFileName = returnPath;
            }
        } 
        #endregion 
        #endregion
    }
}
