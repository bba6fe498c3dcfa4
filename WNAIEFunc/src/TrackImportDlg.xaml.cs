/*
 * Imports pages from m_MyInk into the note store. A BackgroundWorkerEx downloads the selected
 * pages, removes fly points and writes each page, its track and its image files, either into a new
 * note or appended to an existing note. Progress reaches the label and bar from two sources:
 * m_MyInk's read events and the worker's ReportProgress. Cancelling, from the button or by
 * closing, first suspends the worker while the user is asked, then cancels it and deletes what
 * this run wrote. After a successful close the dialog offers to erase the pages on m_MyInk and
 * selects the imported note and pages in the global file system.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObroTix;
using System.ComponentModel;
using WNBUtility;
using WNBaseObject;
using WelvaDex;

namespace WNAIEFunc
{
    /// <summary>
    /// TrackImportDlg.xaml 的互動邏輯
    /// </summary>
    public partial class TrackImportDlg : Window
    {
        public enum DownloadErr
        {
            SUCESS,
            CANCEL,
            INTERNAL_FAIL
        };

        /// <summary>
        /// Global file manager taken in Window_Loaded; all note, page and track adds and deletes in
        /// this dialog go through it.
        /// </summary>
        private WNBGrobalFileManager wnbpGManager;

        /// <summary>
        /// Runs the download and write. Its IsSuspend, IsSuppended, IsCancel and IsFinish flags are
        /// shared between the UI thread and the worker to pause, cancel and mark completion.
        /// </summary>
        private BackgroundWorkerEx m_bwImport;
        private pelleTor.MyInkCS m_MyInk;
        /// <summary>
        /// SINGLE together with a null wGBelongNote selects the new-note path in m_bwImport_DoWork;
        /// any other combination appends to wGBelongNote.
        /// </summary>
        private ViewMode vGMode = ViewMode.SINGLE;
        /// <summary>
        /// One-based number of the page being written; together with iGPageCount it is shown by
        /// m_bwImport_ProgressChanged.
        /// </summary>
        private int iGNowPage;
        private int iGPageCount;
        private ppJPG jGJpgLib;
        private string sDownloadingStr;
        private string sPageStr;
        private string sThStr;
        private string sTotalStr;
        /// <summary>
        /// Result codes of an import run. WAIT is only a placeholder that WriteData polls on while
        /// the note is added on the UI thread.
        /// </summary>
        public enum tImportErr
        {
            SUCCESS,
            CANCEL,
            INTERNAL_FAIL,
            WRITE_FAIL,
            DB_ERR,
            JPG_SAVE_FAIL,
            DOWNLOAD_FAIL,
            WAIT
        };
        /// <summary>
        /// Overall result of the run, set by the worker or by a cancel, and read in Window_Closed
        /// to decide what to show.
        /// </summary>
        private tImportErr tiSuccess;
        private ePBCtrlReturn epbcGSuccess = ePBCtrlReturn.CACHE_READ_FAIL;
        /// <summary>
        /// Note that received the pages. For a new note it is set as soon as WriteData creates it,
        /// so DeleteFile can remove it after a cancel.
        /// </summary>
        private WNBNote wGDownloadedNote;
        /// <summary>
        /// Existing note to append to; null means a new note is created.
        /// </summary>
        private WNBNote wGBelongNote;
        /// <summary>
        /// IDs of the pages appended to wGBelongNote in this run, so a cancel can delete just
        /// those.
        /// </summary>
        private List<Guid> lGPageIDs;

        MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        /// <summary>
        /// Set when m_MyInk reports reading at 100%. Before that, a cancel stops the download;
        /// after it, a cancel may have written data to delete.
        /// </summary>
        private bool bReadMemIsFinish;
        /// <summary>
        /// Guards the page deletion so it runs at most once.
        /// </summary>
        private bool bIsDelete;
        /// <summary>
        /// Cleared when a write loop starts and set when the worker leaves it, whether by
        /// finishing, cancelling or reaching the end of m_bwImport_DoWork; Window_Closing blocks on
        /// it before deleting.
        /// </summary>
        private bool bIsBreakLoop;
        /// <summary>
        /// Page count of wGBelongNote before the import, which is also the zero-based index of the
        /// first appended page.
        /// </summary>
        private int iOldPageCount;
        /// <summary>
        /// Set after the first page is fully written; DeleteFile does nothing without it.
        /// </summary>
        private bool bHaveWriteData;
        private ObroTix.ppRecog rRecogLib;
        /// <summary>
        /// Per-page selection passed to m_MyInk.DownLoads; OK_btn_Click marks every page.
        /// </summary>
        private bool[] m_Selected;

        /// <summary>
        /// Handshake value for the note add run through the Dispatcher in WriteData.
        /// </summary>
        private tImportErr m_tSuccess;


        private delegate void backgroundWorker_DoWorkDelegate(WNBNote aNote, bool bISADD);
        private delegate void backgroundWorker_DoWorkDelegate_pages(Guid wBelongID, List<Guid> lPageIDs, int iNowPage);

        /// <summary>
        /// Creates the dialog for a new note only: the choice between a new and an appended note is
        /// disabled, and wGBelongNote stays null.
        /// </summary>
        public TrackImportDlg(ViewMode vMode)
        {
            InitializeComponent();
            vGMode = vMode;
            this.DownloadGruop.IsEnabled = false;
        }

        /// <summary>
        /// Allows an append only when the note's current pages plus those on m_MyInk total at most
        /// 199. For example, 150 + 49 gives true and 150 + 50 gives false.
        /// </summary>
        private bool CheckPageSize(int iOldPage, int iAddPage)
        {

            if (iOldPage + iAddPage > 199)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Creates the dialog offering to append to wBelongNote. Append is preset only when
        /// SelectNotes is null or holds exactly one note, and the pages fit CheckPageSize.
        /// Otherwise the choice is disabled and a new note will be created.
        /// </summary>
        public TrackImportDlg(ViewMode vMode, WNBNote wBelongNote)
        {
            InitializeComponent();

            int iNoteCount = 1;            
            if (GetSystem().GetGrobalFileSystem().SelectNotes != null)
            {
                iNoteCount = (int)GetSystem().GetGrobalFileSystem().SelectNotes.Notes.Count;
            }
            if (iNoteCount == 1)
            {
                m_MyInk = WNSystem.GetSystem().GetMyInk();
                int iRemotePageCount = m_MyInk.GetPageNumber();

                if (CheckPageSize((int)wBelongNote.PageCount, iRemotePageCount))
                {                    
                    vGMode = vMode;
                    wGBelongNote = wBelongNote;
                    NEW_NTOE.IsChecked = false;
                    APPEND_NTOE.IsChecked = true;
                    // Kept so Window_Closed can jump to the first appended page.
                    iOldPageCount = (int)wBelongNote.PageCount;
                }
                else
                {
                    vGMode = ViewMode.SINGLE;                    
                    this.DownloadGruop.IsEnabled = false;
                }
            }
            else
            {
                vGMode = ViewMode.SINGLE;                
                this.DownloadGruop.IsEnabled = false;
            }
        }

        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// 取得字串 
        /// </summary>
        /// <param name="sID">字串ID</param>
        /// <returns>回傳取得字串，如果都沒有設定，會回傳"[ID]XX"</returns>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            // Fetches the localized text for sID and turns each literal backslash-r-backslash-n
            // pair into a real line break. An empty result falls back to the enum member's name;
            // with no system, an empty string is returned.
            if (WNSystem.GetSystem() != null)
            {
                string sTemp = WNSystem.GetSystem().GetUIString(MLG_WNAIEFUNC.CMultiLanguageFileName, (int)sID);
                //取代字串
                WNUtility.ReplaceString("\\r\\n", "\r\n", ref sTemp);

                if (!string.IsNullOrEmpty(sTemp))
                {
                    return sTemp;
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
        
        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }
        /// <summary>
        /// Wires the worker's events, caches the libraries and the label strings used by progress
        /// updates, and subscribes to m_MyInk's read-progress and connection events. It must run
        /// before OK_btn_Click starts m_bwImport.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowInfo_Lable.TextWrapping = TextWrapping.Wrap;
            progressBar1.Visibility = Visibility.Hidden;


            m_bwImport = new BackgroundWorkerEx();
            m_bwImport.WorkerReportsProgress = true;
            m_bwImport.WorkerSupportsCancellation = true;
            m_bwImport.ProgressChanged += new ProgressChangedEventHandler(m_bwImport_ProgressChanged);
            m_bwImport.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            m_bwImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);
            wnbpGManager = WNSystem.GetSystem().GetGrobalFileSystem();
            m_MyInk = WNSystem.GetSystem().GetMyInk();
            m_MyInk.OnProgressChange += new pelleTor.MyInkCS.EventHandleProgressChange(TrackImportDlg_OnProgressChange);
            jGJpgLib = GetSystem().GetJpgLib();
            rRecogLib = GetSystem().GetRecog();
            lGPageIDs = new List<Guid>();
            sDownloadingStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_DOWNLOADING);
            sPageStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_PAGE);
            sThStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_TH);
            sTotalStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_TOTAL);

            if (m_MyInk != null)
            {
                m_MyInk.OnConnectedChange += new pelleTor.MyInkCS.EventHandleConnectedChange(ConnectChanged);
            }
        }

        /// <summary>
        /// Reloads the pages of wNote, makes them the selected page set, corrects wNote.PageCount
        /// to the stored count, and selects the page at index iGotoPage. For an append to a note
        /// that had 5 pages, iGotoPage is 5, the first new page. A null note does nothing.
        /// </summary>
        private void SetSelectPages(WNBNote wNote, int iGotoPage)
        {
            if (wNote != null)
            {
                WNBPagesInfo wInfo = null;

                GetSystem().GetGrobalFileSystem().getPagesInfo(wNote.ID, ref wInfo);

                GetSystem().GetGrobalFileSystem().SelectedPages = wInfo;


                wNote.PageCount = (uint)wInfo.Pages.Count;

                WNBPage wdatapage1 = null;
                GetSystem().GetGrobalFileSystem().getPage(wNote.ID, wInfo.Pages[iGotoPage].ID, ref wdatapage1);
                wdatapage1.ID = wInfo.Pages[iGotoPage].ID;
                GetSystem().GetGrobalFileSystem().SelectedPage = wdatapage1;
            }
        }
        /// <summary>
        /// Closing here runs Window_Closing and Window_Closed, which clean up after a cancel or
        /// present the result.
        /// </summary>
        private void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Shows m_MyInk's read progress during DownLoads as a read percentage. Reaching 100 marks
        /// the read as finished, which changes how a later cancel behaves; events arriving after a
        /// cancel are ignored.
        /// </summary>
        private void TrackImportDlg_OnProgressChange(object sender, pelleTor.ProgressChangeArgs e)
        {
            if (m_bwImport.IsCancel == false)
            {
                progressBar1.Value = e.nProgress;
                ShowInfo_Lable.Text = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_READ) + " " + e.nProgress + "%";
                
                if (e.nProgress == 100)
                {
                    bReadMemIsFinish = true;
                }
            }

        }

        /// <summary>
        /// 進行增加或刪除WNBNote檔案
        /// </summary>
        /// <param name="aNote">增加或刪除的WNBNote</param>
        /// <param name="bISADD">true為增加，false為刪除</param>
        private void backgroundWorkerAddNote_DoWorkDelegateMethod(WNBNote aNote, bool bISADD)
        {

            // Adds or deletes aNote through wnbpGManager and records the outcome in m_tSuccess as
            // SUCCESS or DB_ERR. WriteData runs this on the UI thread via the Dispatcher and waits
            // on m_tSuccess; DeleteFile calls it directly. A null note returns without setting
            // m_tSuccess.
            if (aNote == null)
                return;

            if (bISADD == true)
            {
                epbcGSuccess = wnbpGManager.addNote(aNote);
            }
            else
            {
                epbcGSuccess = wnbpGManager.deleteNote(aNote.ID);
            }

            if (epbcGSuccess != ePBCtrlReturn.NO_ERROR)
            {
                m_tSuccess = tImportErr.DB_ERR;
            }
            else
            {
                m_tSuccess = tImportErr.SUCCESS;
            }
        }


        /// <summary>
        /// 刪除已寫入的WNBPage檔案
        /// </summary>
        /// <param name="wBelongID">所屬筆記ID</param>
        private void backgroundWorkerAddNote_DoWorkDelegateMethod_pages(Guid wBelongID, List<Guid> lPageIDs, int iNowPage)
        {
            // Runs once per dialog: bIsDelete turns later calls into no-ops.
            if (bIsDelete != true)
            {
                // When the pages were appended to an existing note, only those pages are deleted.
                // Otherwise the whole note this run created is deleted.
                if (wGBelongNote != null)
                {
                    for (int i = 0; i < (int)lPageIDs.Count; i++)
                    {
                        wnbpGManager.deletePage(wBelongID, lPageIDs[i]);
                    }
                    // Removes the first element once per original entry, so the list ends empty.
                    for (int i = 0, iSize = lPageIDs.Count; i < iSize; i++)
                    {
                        lPageIDs.RemoveAt(0);
                    }
                }
                else
                {
                    wnbpGManager.deleteNote(wBelongID);
                }
                bIsDelete = true;
            }
        }
        /// <summary>
        /// Creates a new note, adds it, then writes each downloaded page with its track and image
        /// files into it. Returns the first failure, or SUCCESS. The name is the ID_NOTE text
        /// followed by the project's ImportNoteSeq, which Window_Closed increments after a
        /// successful import.
        /// </summary>
        private tImportErr WriteData(BackgroundWorkerEx bwWorker, List<pelleTor.RawPage> lrPage, out WNBNote wNote)
        {

            bIsBreakLoop = false;
            ppJPG.ppJPGEErr iErr = ppJPG.ppJPGEErr.NO_ERR;
            // One flag per percent value from 1 to 100, so each value is reported at most once.
            bool[] aNotepercent = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                aNotepercent[i] = false;
            }
            int iP = 0;
            int i_dwCount = lrPage.Count;
            iGPageCount = i_dwCount;

            wNote = new WNBNote();
                        
            wNote.ID = System.Guid.NewGuid();
            wNote.CreateTime = System.DateTime.Now; ;
            wNote.ModifyTime = wNote.CreateTime;
            wNote.PageCount = (uint)i_dwCount;
            wNote.Style = NoteFaceStyle.ONE_STRIP;
            wNote.Description = "";
            wNote.KeyWord = "";
            wGDownloadedNote = wNote;
            wNote.Name = GetString(MLG_WNAIEFUNC.strID.ID_NOTE) + GetSystem().GetCrrentProject().Setting.ImportNoteSeq;

            epbcGSuccess = ePBCtrlReturn.CACHE_READ_FAIL;
            // Arguments for backgroundWorkerAddNote_DoWorkDelegateMethod: add this note.
            Object[] wArray = new Object[] { wNote, true };
            m_tSuccess = tImportErr.WAIT;
            this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate(backgroundWorkerAddNote_DoWorkDelegateMethod), wArray);

            // The note record is added on the UI thread through the Dispatcher, and this worker
            // thread polls until that call moves m_tSuccess off WAIT. The value must be set to
            // WAIT before the call is queued, or it could overwrite that call's result, and a
            // result left over from an earlier call would end the wait at once.
            while (m_tSuccess == tImportErr.WAIT)
            {
                System.Threading.Thread.Sleep(55);
            }
            epbcGSuccess = ePBCtrlReturn.NO_ERROR;

            if (m_tSuccess != tImportErr.SUCCESS)
            {
                GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "AddNote Fail");
                return tImportErr.DB_ERR;
            }

            for (int h = 0; h < i_dwCount; h++)
            {
                iGNowPage = h + 1;

                // Cancellation is checked only before each page, so a page already started is
                // written completely first.
                if (bwWorker.CancellationPending == true)
                {
                    bIsBreakLoop = true;
                    bwWorker.IsCancel = true;
                    return tImportErr.CANCEL;
                }
                
                // While the UI asks whether to cancel, the worker parks here; IsSuppended records
                // that it has stopped between pages.
                if (bwWorker.IsSuspend == true)
                {
                    bwWorker.IsSuppended = true;
                    while (bwWorker.IsSuspend == true)
                    {
                        System.Threading.Thread.Sleep(55);
                    }
                }
                // Each page and track gets a fresh ID, and the track's points are tied to the new
                // page ID before the page is stored.
                lrPage[h].wPage.ID = System.Guid.NewGuid();
                lrPage[h].wPage.BelongNoteID = wNote.ID;
                lrPage[h].wTrack.points.BelongPageID = lrPage[h].wPage.ID;
                lrPage[h].wPage.PageThumbFile = lrPage[h].wPage.GetDefaultThumbFileName(false);
                lrPage[h].wPage.PageFile = lrPage[h].wPage.GetDefaultFileName(false);
                lrPage[h].wPage.PageResizeFile = lrPage[h].wPage.GetDefaultResizeFileName(false);


                lrPage[h].wTrack.ID = System.Guid.NewGuid();
                epbcGSuccess = wnbpGManager.addPage(wNote.ID, lrPage[h].wPage);
                if (epbcGSuccess != ePBCtrlReturn.NO_ERROR)
                {
                    GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "addPage fail");
                    return tImportErr.DB_ERR;
                }
                epbcGSuccess = wnbpGManager.addTrack(wNote.ID, lrPage[h].wPage.ID, lrPage[h].wTrack);
                if (epbcGSuccess != ePBCtrlReturn.NO_ERROR)
                {
                    GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "addTrack fail");
                    return tImportErr.DB_ERR;
                }

                // Renders the page's track into the page, thumbnail and resized image files named
                // above.
                iErr = jGJpgLib.OfflineInkToThumbFile(lrPage[h].wPage, lrPage[h].wTrack, lrPage[h].wPage.PageFile, lrPage[h].wPage.PageThumbFile, lrPage[h].wPage.PageResizeFile);

                if (iErr != ppJPG.ppJPGEErr.NO_ERR)
                {
                    GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "image save fail");
                    return tImportErr.JPG_SAVE_FAIL;
                }

                // Truncated percentage of pages done. With 3 pages this gives 33, 66 and 100. With
                // 200 pages the first page gives 0, which is not reported, and a percent reached
                // by two pages is reported only once.
                iP = (int)(((float)(h + 1) / i_dwCount) * 100);
                if (iP > 0 && iP <= 100)
                {
                    if (aNotepercent[iP - 1] == false)
                    {
                        aNotepercent[iP - 1] = true;
                        bwWorker.ReportProgress(iP);
                    }
                }
                bHaveWriteData = true;
            }

            // A suspend requested near the end is held here until the user answers, before the run
            // is marked finished.
            while (bwWorker.IsSuspend == true)
            {
                System.Threading.Thread.Sleep(55);
            }
            bIsBreakLoop = true;
            bwWorker.IsFinish = true;
            return tImportErr.SUCCESS;
        }

        /// <summary>
        /// Appends each downloaded page with its track and images to wBelongNote. Unlike the
        /// new-note overload, no note is added, and the image is rendered before the addPage result
        /// is checked. An image failure is reported only after addPage and addTrack succeed.
        /// </summary>
        private tImportErr WriteData(BackgroundWorkerEx bwWorker, List<pelleTor.RawPage> lrPage, WNBNote wBelongNote)
        {
            bIsBreakLoop = false;
            ppJPG.ppJPGEErr iErr = ppJPG.ppJPGEErr.NO_ERR;
            bool[] aNotepercent = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                aNotepercent[i] = false;
            }
            int iP = 0;
            int i_dwCount = lrPage.Count;
            iGPageCount = i_dwCount;
            ePBCtrlReturn eIsOk = ePBCtrlReturn.CACHE_READ_FAIL;


            for (int h = 0; h < i_dwCount; h++)
            {
                iGNowPage = h + 1;
                if (bwWorker.CancellationPending == true)
                {
                    bIsBreakLoop = true;
                    bwWorker.IsCancel = true;
                    tiSuccess = tImportErr.CANCEL;
                    return tImportErr.CANCEL;
                }
                if (bwWorker.IsSuspend == true)
                {
                    bwWorker.IsSuppended = true;
                    while (bwWorker.IsSuspend == true)
                    {
                        System.Threading.Thread.Sleep(55);
                    }
                }

                Guid wNewGuid = System.Guid.NewGuid();
                lrPage[h].wPage.ID = wNewGuid;
                // Recorded before the store call, so the list also holds the ID of a page whose
                // write was interrupted.
                lGPageIDs.Add(wNewGuid);
                lrPage[h].wPage.BelongNoteID = wBelongNote.ID;

                lrPage[h].wTrack.points.BelongPageID = wNewGuid;

                lrPage[h].wTrack.ID = System.Guid.NewGuid();
                lrPage[h].wPage.PageThumbFile = lrPage[h].wPage.GetDefaultThumbFileName(false);
                lrPage[h].wPage.PageFile = lrPage[h].wPage.GetDefaultFileName(false);
                lrPage[h].wPage.PageResizeFile = lrPage[h].wPage.GetDefaultResizeFileName(false);

                eIsOk = wnbpGManager.addPage(wBelongNote.ID, lrPage[h].wPage);

                iErr = jGJpgLib.OfflineInkToThumbFile(lrPage[h].wPage, lrPage[h].wTrack, lrPage[h].wPage.PageFile, lrPage[h].wPage.PageThumbFile, lrPage[h].wPage.PageResizeFile);

                if (eIsOk != ePBCtrlReturn.NO_ERROR)
                {
                    GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "addPage fail");
                    return tImportErr.DB_ERR;
                }
                else
                {
                    eIsOk = wnbpGManager.addTrack(wBelongNote.ID, lrPage[h].wPage.ID, lrPage[h].wTrack);
                    if (eIsOk != ePBCtrlReturn.NO_ERROR)
                    {
                        GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "addTrack fail");
                        return tImportErr.DB_ERR;
                    }
                    if (iErr != ppJPG.ppJPGEErr.NO_ERR)
                    {
                        GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "image save fail");
                        return tImportErr.JPG_SAVE_FAIL;
                    }
                }

                iP = (int)(((float)(h + 1) / i_dwCount) * 100);
                if (iP > 0 && iP <= 100)
                {
                    if (aNotepercent[iP - 1] == false)
                    {
                        aNotepercent[iP - 1] = true;
                        bwWorker.ReportProgress(iP);
                    }
                }
                bHaveWriteData = true;
            }

            while (bwWorker.IsSuspend == true)
            {
                System.Threading.Thread.Sleep(55);
            }
            bIsBreakLoop = true;
            bwWorker.IsFinish = true;
            return tImportErr.SUCCESS;
        }

        /// <summary>
        /// Runs rRecogLib.RemoveFlyPoint over every page's track points before anything is written.
        /// </summary>
        private void RemoveInkFlyPoint(ref List<pelleTor.RawPage> lrPages)
        {
            for (int i = 0; i < lrPages.Count; i++)
            {
                rRecogLib.RemoveFlyPoint(lrPages[i].wTrack.points);
            }
        }

        /// <summary>
        /// Empties the downloaded page list and sets the caller's reference to null; a null list is
        /// left alone.
        /// </summary>
        private void ClearTempRawInk(ref List<pelleTor.RawPage> lrPages)
        {
            if (lrPages != null)
            {
                for (int i = 0, iSize = lrPages.Count; i < iSize; i++)
                {
                    lrPages.RemoveAt(0);
                }
                lrPages = null;
            }
        }


        /// <summary>
        /// Runs on the worker thread; e.Argument is m_bwImport itself, as passed by OK_btn_Click.
        /// DownLoads reads the selected pages while m_MyInk raises read progress. Unless suspended
        /// or cancelled, the pages then get their fly points removed and are written to a new or
        /// existing note. tiSuccess receives the result, DOWNLOAD_FAIL when DownLoads returns null.
        /// </summary>
        private void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {

            BackgroundWorkerEx bwWorker = e.Argument as BackgroundWorkerEx;

            if (bwWorker != null)
            {
                List<pelleTor.RawPage> lrPages = m_MyInk.DownLoads(m_Selected);
                // Resets the bar to 0 before the write phase reports its own percentages.
                bwWorker.ReportProgress(0);

                WNBNote wNote = null;

                // Holds while a cancel question is open, so a Yes given during the read is seen by
                // the check that follows.
                while (bwWorker.IsSuspend == true)
                {
                    bwWorker.IsSuppended = true;
                    System.Threading.Thread.Sleep(55);
                }
                if (bwWorker.CancellationPending == true)
                {
                    bIsBreakLoop = true;
                    tiSuccess = tImportErr.CANCEL;
                    bwWorker.IsCancel = true;
                    return;
                }
                if (lrPages != null)
                {
                    RemoveInkFlyPoint(ref lrPages);
                    // New note only in SINGLE mode with no note to append to; OK_btn_Click clears
                    // wGBelongNote when the user picks a new note.
                    if (vGMode == ViewMode.SINGLE && wGBelongNote == null)
                    {
                        tiSuccess = WriteData(bwWorker, lrPages, out wNote);
                        if (tiSuccess == tImportErr.SUCCESS)
                        {
                            wGDownloadedNote = wNote;

                        }
                    }
                    else
                    {
                        tiSuccess = WriteData(bwWorker, lrPages, wGBelongNote);
                        if (tiSuccess == tImportErr.SUCCESS)
                        {
                            wGDownloadedNote = wGBelongNote;
                        }
                    }
                }
                else
                {
                    tiSuccess = tImportErr.DOWNLOAD_FAIL;
                }
                // Lets the wait in Window_Closing end whatever the outcome.
                bIsBreakLoop = true;
                ClearTempRawInk(ref lrPages);
            }

            while (bwWorker.IsSuspend == true)
            {
                System.Threading.Thread.Sleep(55);
            }
        }

        /// <summary>
        /// Shows text such as "33 % &lt;downloading&gt;", then "&lt;th&gt; 1 &lt;page&gt; /
        /// &lt;total&gt; 3 &lt;page&gt;" on a second line, using strings cached in Window_Loaded.
        /// Updates that arrive while IsSuspend is set leave the label and bar unchanged, so the
        /// canceling text stays visible. At 100 every page is written, so Cancel is disabled.
        /// </summary>
        private void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (m_bwImport.IsSuspend == false)
            {
                ShowInfo_Lable.Text = e.ProgressPercentage + " % " + sDownloadingStr + "\n" + sThStr + " " + iGNowPage + " " + sPageStr + " / " + sTotalStr + " " + iGPageCount + " " + sPageStr;
                progressBar1.Value = e.ProgressPercentage;
                if (e.ProgressPercentage == 100)
                {
                    Cancel_btn.IsEnabled = false;
                }
            }

        }
        /// <summary>
        /// Acts on tiSuccess once the window has closed. After a successful, uncancelled import it
        /// offers to erase all pages on m_MyInk if still connected, then selects and shows the
        /// imported pages. It switches SINGLE view to MULTI, or otherwise signals added pages. A
        /// cancel shows nothing; any other result shows the failure message.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            m_MyInk.OnConnectedChange -= new pelleTor.MyInkCS.EventHandleConnectedChange(ConnectChanged);
            switch (tiSuccess)
            {
                case tImportErr.SUCCESS:
                    if (!m_bwImport.IsCancel)
                    {
                        string sAskStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_CLEAR);
                        string sTitStr = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                        MessageBoxResult messageBoxResult;
                        if (m_MyInk.MyInkIsConnected() == true)
                        {
                             messageBoxResult = GetSystem().ShowMessageBox(sAskStr, sTitStr,MessageBoxButton.YesNo, this);
                            Cancel_btn.IsEnabled = false;
                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                if (m_MyInk.EraseMyInkAllPage() == false)
                                {
                                    sAskStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_CLEAR_FAIL);
                                    GetSystem().ShowMessageBox(sAskStr, sTitStr, MessageBoxButton.OK, this);
                                }
                            }
                        }

                        // Append: select the existing note and jump to the first appended page at
                        // index iOldPageCount.
                        if (wGBelongNote != null)
                        {
                            
                            GetSystem().GetGrobalFileSystem().SelectedNote = wGBelongNote;
                            SetSelectPages(wGBelongNote, iOldPageCount);
                            if (GetSystem().GetGlobalObject().CurrentViewMode == ViewMode.SINGLE)
                            {
                                GetSystem().GetCommand().RunSwitchViewMode(ViewMode.MULTI);
                            }
                            else
                            {
                                GetSystem().GetEvent().NotifyPageCollectionChange(this, null, CollectionArgAction.ADD);
                            }
                        }
                        else
                        {
                            // New note: bump ImportNoteSeq so the next import gets a different
                            // name, and make this note the only selected note.
                            int iSeq = GetSystem().GetCrrentProject().Setting.ImportNoteSeq + 1;
                            GetSystem().GetCrrentProject().Setting.ImportNoteSeq = iSeq;

                            GetSystem().GetGrobalFileSystem().SelectedNote = wGDownloadedNote;
                            WNBNotes wTemp = new WNBNotes();
                            wTemp.Notes.Add(wGDownloadedNote);
                            GetSystem().GetGrobalFileSystem().SelectNotes = wTemp;
                            SetSelectPages(wGDownloadedNote, 0);
                            if (GetSystem().GetGlobalObject().CurrentViewMode == ViewMode.SINGLE)
                            {
                                GetSystem().GetCommand().RunSwitchViewMode(ViewMode.MULTI);
                            }
                            else
                            {
                                GetSystem().GetEvent().NotifyPageCollectionChange(this, null, CollectionArgAction.ADD);
                            }
                        }
                    }
                    break;
                case tImportErr.CANCEL:
                    break;
                default:
                    string sHStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_UNSUCCESS);
                    string sHTitStr = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    GetSystem().ShowMessageBox(sHStr, sHTitStr, MessageBoxButton.OK, this);
                    break;
            }
            // Pairs with the NotifyDownloading(true) sent in OK_btn_Click.
            GetSystem().GetEvent().NotifyDownloading(this, false);
        }

        /// <summary>
        /// Removes what the run wrote, but only after the read finished and at least one page was
        /// written. A new note is deleted whole on the calling thread and a removal notice is
        /// raised; an append deletes only the pages in lGPageIDs.
        /// </summary>
        private void DeleteFile()
        {
            if (bReadMemIsFinish == true && bHaveWriteData == true)
            {
                if (wGBelongNote == null)
                {
                    backgroundWorkerAddNote_DoWorkDelegateMethod(wGDownloadedNote, false);
                    GetSystem().GetEvent().NotifyNoteCollectionChange(this, wGDownloadedNote, CollectionArgAction.REMOVE, false);
                }
                else
                {
                    backgroundWorkerAddNote_DoWorkDelegateMethod_pages(wGBelongNote.ID, lGPageIDs, iGNowPage);
                }
            }
        }
        /// <summary>
        /// 按下關閉時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing while the worker runs is turned into a cancel question, with the worker
            // suspended meanwhile. On Yes the worker is cancelled, the UI thread waits for it to
            // leave its loop, the written data is deleted and the close proceeds. On No the label
            // and worker are restored, and the window stays open because e.Cancel remains true.
            if (m_bwImport.IsBusy == true && m_bwImport.IsCancel == false)
            {
                if (m_bwImport.CancellationPending == false)
                {
                    Cancel_btn.IsEnabled = false;
                    String sTmp = ShowInfo_Lable.Text.ToString();
                    ShowInfo_Lable.Text = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_CANCELING);

                    e.Cancel = true;
                    m_bwImport.IsSuspend = true;
                    String sAskStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_CANCEL);
                    String sTitStr = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    MessageBoxResult messageBoxResult = GetSystem().ShowMessageBox(sAskStr, sTitStr, MessageBoxButton.YesNo, this);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        if (bReadMemIsFinish == false)
                        {
                            // Stops the read on m_MyInk only while it is still in progress.
                            m_MyInk.StopDownLoad();
                        }
                        Cancel_btn.IsEnabled = false;
                        m_bwImport.IsSuspend = false;

                        m_bwImport.IsCancel = true;
                        m_bwImport.CancelAsync();
                        // Blocks the UI thread until the worker sets bIsBreakLoop, so DeleteFile
                        // does not start while a page is still being written.
                        while (bIsBreakLoop != true)
                        {
                            System.Threading.Thread.Sleep(50);
                        }
                        DeleteFile();
                        e.Cancel = false;
                        tiSuccess = tImportErr.CANCEL;
                    }
                    else
                    {
                        ShowInfo_Lable.Text = sTmp;
                        Cancel_btn.IsEnabled = true;
                        m_bwImport.IsSuspend = false;
                    }
                }
            }
            else
            {
                // Reached after a cancel from Cancel_btn_Click, once the worker has completed, or
                // when the worker is idle; data is deleted only if the read had finished.
                if (m_bwImport.IsCancel == true)
                {
                    Cancel_btn.IsEnabled = false;
                    if (bReadMemIsFinish == true)
                    {
                        DeleteFile();
                    }
                }
                // Any close before the worker set IsFinish counts as a cancel, so Window_Closed
                // skips the success handling.
                if (m_bwImport.IsFinish == false)
                {
                    m_bwImport.IsCancel = true;
                }
            }
            
        }

        /// <summary>
        /// While the worker runs, suspends it and asks. On Yes it stops an unfinished read, marks
        /// the worker cancelled and requests cancellation. The window then closes from
        /// m_bwImport_RunWorkerCompleted, and Window_Closing deletes the written data. On No the
        /// worker resumes. With the worker idle, the dialog just closes as cancelled.
        /// </summary>
        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            if (m_bwImport.IsBusy == true)
            {
                m_bwImport.IsSuspend = true;
                String sAskStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_CANCEL);
                String sTitStr = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                MessageBoxResult messageBoxResult = MessageBoxResult.Yes;
                
                messageBoxResult = GetSystem().ShowMessageBox(sAskStr, sTitStr, MessageBoxButton.YesNo, this);
                
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    if (bReadMemIsFinish == false)
                    {
                        m_MyInk.StopDownLoad();
                    }
                    ShowInfo_Lable.Text = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_CANCELING);
                    m_bwImport.IsSuspend = false;
                    
                    
                    m_bwImport.IsCancel = true;
                    Cancel_btn.IsEnabled = false;
                    m_bwImport.CancelAsync();
                    
                    tiSuccess = tImportErr.CANCEL;

                }
                else
                {
                    m_bwImport.IsSuspend = false;
                }
            }
            else
            {
                m_bwImport.IsCancel = true;
                this.Close();
            }
        }

        /// <summary>
        /// Starts an import of every page m_MyInk reports, with all entries of m_Selected set. The
        /// worker is started with itself as argument, which m_bwImport_DoWork expects. With zero
        /// pages a failure message is shown and nothing starts.
        /// </summary>
        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {                        
            int iPageCount = m_MyInk.GetPageNumber();
            if (iPageCount > 0)
            {
                m_Selected = new bool[iPageCount];

                for (int i = 0; i < iPageCount; ++i)
                {
                    m_Selected[i] = true;
                }

                if (this.DownloadGruop.IsEnabled == true)
                {
                    // Choosing a new note clears wGBelongNote and sets SINGLE, which routes
                    // m_bwImport_DoWork to the new-note path; disabling the group then fixes the
                    // choice for this run.
                    if (NEW_NTOE.IsChecked == true)
                    {
                        vGMode = ViewMode.SINGLE;
                        wGBelongNote = null;
                    }
                    this.DownloadGruop.IsEnabled = false;
                }

                GetSystem().GetEvent().NotifyDownloading(this, true);

                this.OK_btn.IsEnabled = false;
                ShowInfo_Lable.Visibility = Visibility.Visible;
                ShowInfo_Lable.Text = this.GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_READ) + " 0%";
                progressBar1.Visibility = Visibility.Visible;
                m_bwImport.IsSuppended = false;
                m_bwImport.RunWorkerAsync(m_bwImport);
            }
            else
            {
                string sTStr = GetString(MLG_WNAIEFUNC.strID.ID_DOWNLOAD_UNSUCCESS);
                string sTitStr = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                GetSystem().ShowMessageBox(sTStr, sTitStr, MessageBoxButton.OK, this);
                GetSystem().WriteLog("TrackImportDlg", LOG_LEVEL.ERROR, "page count  = 0");
            }

        }
        /// <summary>
        /// Enables OK only while m_MyInk reports a connection, checked after a 50 ms pause.
        /// </summary>
        public void ConnectChanged(object sender, pelleTor.ConnectedChangeArgs e)
        {
            if (m_MyInk != null)
            {
                System.Threading.Thread.Sleep(50);
                if (m_MyInk.MyInkIsConnected())
                {
                    OK_btn.IsEnabled = true;
                }
                else
                {
                    OK_btn.IsEnabled = false;
                }
            }
        }
    }
}
