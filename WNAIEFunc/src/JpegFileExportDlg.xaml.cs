/*
 * Exports a note's pages, or a chosen set of pages, as JPEG files into a folder the user picks,
 * with a progress bar and a cancel prompt. Window_Loaded sets up the background worker and asks
 * for the folder, OK_btn_Click starts the worker, and the DoWork handler gathers page IDs with
 * GetPagesInfo and then writes each page in WriteData. Each page's stored page file is copied when
 * it exists; otherwise its first ink track is rendered to an A4 image along with the note's
 * description, keywords and recognized text. The worker and the UI share jpegfSuccess and the
 * worker's IsSuspend, IsCancel and IsFinish flags, which carry the result and the pause, cancel
 * and finish states between the threads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using WNBaseObject;

using ObroTix;
using WNBUtility;

using System.Windows.Ink;
using System.IO;

using System.ComponentModel;
using System.Runtime.InteropServices;

using System.Threading;

using System.Windows.Forms;
using WelvaDex;

namespace WNAIEFunc
{
    /// <summary>
    /// JpegFileExportDlg.xaml 的互動邏輯
    /// </summary>
    public partial class JpegFileExportDlg : System.Windows.Window
    {
        /// <summary>
        /// Result codes for one export run; CANCEL means the user stopped partway and is reported
        /// as partial success rather than as an error.
        /// </summary>
        public enum JPEGFEErr
        {
            SUCCESS = 0,
            INTERNAL_FAIL,
            SAVE_FAIL,
            PARAMETER_ERR,
            GETPAGESINFO_FAIL,
            GUIDISNULL,
            PAGE_NOT_EXIST,
            GET_TRACK_INFO_FAIL,
            GET_TRACK_FAIL,
            CANCEL
        };
        /// <summary>
        /// Destination folder, kept with a trailing backslash so file names can be appended
        /// directly.
        /// </summary>
        private string sOutputPath = "";
        private WNBGrobalFileManager wnbpGManager;
        MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        /// <summary>
        /// Written by the worker code and read by m_bwImport_RunWorkerCompleted to choose the
        /// closing message.
        /// </summary>
        public JPEGFEErr jpegfSuccess;
        private BackgroundWorkerEx m_bwImport;
        //============
        WNBNote wGNote;
        WNBPagesInfo wGPages;
        string sGNoteName;
        /// <summary>
        /// Note whose name, description and keywords are used for every exported file, in both
        /// export modes.
        /// </summary>
        WNBNote wGBelongNote;
        /// <summary>
        /// Exports every page of the note; wGPages stays null.
        /// </summary>
        public JpegFileExportDlg(WNBNote wNote)
        {
            InitializeComponent();
            wGNote = wNote;
            wGBelongNote = wNote;
        }
        /// <summary>
        /// Exports only the given pages; wGNote stays null, so the note ID is taken from the first
        /// page's BelongNoteID.
        /// </summary>
        public JpegFileExportDlg(WNBNote wBelongNote,WNBPagesInfo wPages)
        {
            InitializeComponent();
            wGPages = wPages;
            sGNoteName = wBelongNote.Name;
            wGBelongNote = wBelongNote;
        }
        //=============
        public MLG_WNAIEFUNC Text
        {
            get
            {
                return this.m_Mlg;
            }
        }
        /// <summary>
        /// Looks up a localized UI string by ID in the WNAIEFUNC.MLG table and turns literal
        /// backslash-r-backslash-n sequences into real line breaks. If the lookup returns nothing,
        /// the enum name is returned; if no system object exists, an empty string is returned.
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            WNSystem system = WNSystem.GetSystem();
            if (system != null)
            {
                string iDName = system.GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNBUtility.WNUtility.ReplaceString(@"\r\n", "\r\n", ref iDName);
                if (!string.IsNullOrEmpty(iDName))
                {
                    return iDName;
                }
                else
                {
                    return sID.ToString();
                }
            }
            else
                return "";
        }
        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }

        /// <summary>
        /// The worker is created and wired before the folder prompt because cancelling that prompt
        /// calls Close, and Window_Closing reads m_bwImport.IsBusy.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_bwImport = new BackgroundWorkerEx();
            m_bwImport.WorkerReportsProgress = true;
            m_bwImport.WorkerSupportsCancellation = true;
            m_bwImport.ProgressChanged += new ProgressChangedEventHandler(m_bwImport_ProgressChanged);
            m_bwImport.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            m_bwImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);

            wnbpGManager = GetSystem().GetGrobalFileSystem();
            // The product's JPEG cache folder is shown as the default path before the folder
            // browser opens.
            sOutputPath = GetSystem().GetProduct().GetPath(WelvaDex.ProductFolderID.PF_JPEGCACHE);
            Path_text.Text = sOutputPath;
            string sPath = ShowPahtDialog();
            // A null path means the user dismissed the folder browser, so the dialog closes
            // without exporting.
            if (sPath != null)
            { 
                sOutputPath = GetPath(sPath);
                Path_text.Text = sOutputPath;
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Runs when the worker ends. CANCEL and error codes each get a message box; SUCCESS shows
        /// nothing here, because the Close call below reaches Window_Closing, which shows the
        /// success message when IsFinish is set.
        /// </summary>
        void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            switch (jpegfSuccess)
            {
                case JPEGFEErr.SUCCESS:
                    break;
                case JPEGFEErr.CANCEL:
                    {
                        string sInfo = GetString(MLG_WNAIEFUNC.strID.ID_JPEGEXPORT_PART_SUCCESS);
                        string sCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                        GetSystem().ShowMessageBox(sInfo, sCaption, MessageBoxButton.OK, this, MessageBoxImage.None);
                    }
                    break;
                default:
                    {
                        string sInfo = GetString(MLG_WNAIEFUNC.strID.ID_SAVE_UNSUCCESS);
                        string sCaption = GetString(MLG_WNAIEFUNC.strID.ID_ERROR);
                        GetSystem().ShowMessageBox(sInfo, sCaption, MessageBoxButton.OK, this, MessageBoxImage.None);
                    }
                    break;
            }
            Close();
        }
        /// <summary>
        /// Fills the page ID list, page count and owning note ID for the chosen mode. In whole-note
        /// mode the count comes from the note's PageCount while the IDs come from getPagesInfo.
        /// Returns PARAMETER_ERR when neither a note nor a page set was supplied.
        /// </summary>
        JPEGFEErr GetPagesInfo(out List<Guid> lPageIDs, out int iPageCount, out Guid gBelongNoteID)
        {
            ePBCtrlReturn eResult = ePBCtrlReturn.SUCCESS;
            lPageIDs = null;
            gBelongNoteID = new Guid();
            iPageCount = 0;
            if (wGNote != null)
            {
                iPageCount = (int)wGNote.PageCount;
                WNBPagesInfo wPagesInfo = null;
                eResult = wnbpGManager.getPagesInfo(wGNote.ID, ref wPagesInfo);
                lPageIDs = new List<System.Guid>();
                if (wPagesInfo != null)
                {
                    for (int i = 0; i < wPagesInfo.Pages.Count; i++)
                    {
                        lPageIDs.Add(wPagesInfo.Pages[i].ID);
                    }
                }
                gBelongNoteID = wGNote.ID;
                // The status is checked only after the out values are filled, so callers still get
                // the partial list when getPagesInfo fails.
                if (eResult != ePBCtrlReturn.SUCCESS)
                {
                    jpegfSuccess = JPEGFEErr.GETPAGESINFO_FAIL;
                    return jpegfSuccess;
                }
            }
            else if (wGPages != null)
            {
                gBelongNoteID = wGPages.Pages[0].BelongNoteID;
                lPageIDs = new List<System.Guid>();
                iPageCount = wGPages.Pages.Count;
                for (int i = 0; i < wGPages.Pages.Count; i++)
                {
                    lPageIDs.Add(wGPages.Pages[i].ID);
                }
            }
            else
            {
                jpegfSuccess = JPEGFEErr.PARAMETER_ERR;
                return jpegfSuccess;
            }
            return JPEGFEErr.SUCCESS;
        }
        /// <summary>
        /// Builds a short text snippet from the first recognition result of a page by joining words
        /// with no separator. The word count is checked only after each whole line, so a line is
        /// never cut: with lines of 4, 4 and 5 words, j reaches 4, 8, then 13, and all 13 words are
        /// kept. sResultStr stays null when the page has no recognition result.
        /// </summary>
        ePBCtrlReturn GetResultStr(Guid gBelongNoteID, Guid gPageID, out string sResultStr)
        {
            sResultStr = null;
            ePBCtrlReturn eResult = ePBCtrlReturn.ERR_INTERNAL;
            PBRecogsInfo cRRInfo = null;
            eResult = wnbpGManager.getRecogsInfo(gBelongNoteID, gPageID, ref cRRInfo);
            if (cRRInfo != null && cRRInfo.Recogs.Count > 0)
            {
                WNBRecogResult wRRResult = null;
                wRRResult = null;
                wnbpGManager.getRecog(gBelongNoteID, gPageID, cRRInfo.Recogs[0].ID, ref wRRResult);
                if (wRRResult != null)
                {
                    int iGetLineCount = wRRResult.Lines.Count;
                    int iNowWordCount = 0;
                    int j = 0;
                    string sGetWords = ""; ;
                    for (int i = 0; i < iGetLineCount; i++)
                    {
                        iNowWordCount = wRRResult.Lines[i].Words.Count;
                        for (int k = 0; k < iNowWordCount; k++)
                        {
                            sGetWords += (wRRResult.Lines[i].Words[k].Word);
                            j++;
                        }
                        if (j > 10)
                            break;
                    }
                    sResultStr = sGetWords;
                }
            }
            return eResult;
        }

        /// <summary>
        /// Loads the first ink track of a page into wTrack. The caller's track info object is
        /// reused across pages, so its list is emptied first by removing the head element Count
        /// times before getTracksInfo refills it.
        /// </summary>
        JPEGFEErr GetPageTrack(Guid gNoteID, Guid gPageID, ref WNBTracksInfo wTrackInfo, out WNBTrack wTrack)
        {
            ePBCtrlReturn eResult = ePBCtrlReturn.ERR_INTERNAL;
            wTrack = null;
            if (wTrackInfo != null)
            {
                int iCount = wTrackInfo.Tracks.Count;
                for (int i = 0; i < iCount; i++)
                {
                    wTrackInfo.Tracks.RemoveAt(0);
                }
            }
            eResult = wnbpGManager.getTracksInfo(gNoteID, gPageID, ref wTrackInfo);
            if (eResult != ePBCtrlReturn.SUCCESS)
            {
                GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "getTracksInfo fail");
                jpegfSuccess = JPEGFEErr.GET_TRACK_INFO_FAIL;
                return jpegfSuccess;
            }
            // A page with no tracks is treated as a failure, since there is nothing to render.
            if (wTrackInfo.Tracks.Count > 0)
            {
                eResult = wnbpGManager.getTrack(gNoteID, gPageID, wTrackInfo.Tracks[0].ID, ref wTrack);
                if (eResult != ePBCtrlReturn.SUCCESS)
                {
                    GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "getTracksInfo fail");
                    jpegfSuccess = JPEGFEErr.GET_TRACK_FAIL;
                    return jpegfSuccess;
                }
            }
            else
            {
                GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "Tracks = 0");
                jpegfSuccess = JPEGFEErr.GET_TRACK_FAIL;
                return jpegfSuccess;
            }
            return JPEGFEErr.SUCCESS;
        }
        /// <summary>
        /// Writes one JPEG per page ID in order and reports progress. Any failure returns its code
        /// at once and leaves the files written so far in place. Reaching the end of the loop sets
        /// IsFinish unless a cancel was recorded.
        /// </summary>
        JPEGFEErr WriteData(BackgroundWorkerEx bwWorker,int iPageCount, List<System.Guid> lPageIDs, Guid gBelongNoteID)
        {
            ePBCtrlReturn eResult = ePBCtrlReturn.ERR_INTERNAL;
            int iPrecent = 0;
            // One flag per percentage from 1 to 100, so each percentage is reported at most once
            // even when several pages map to the same value.
            bool[] bSendMsg = new bool[100];;
            for (int i = 0; i < 100; i++)
            {
                bSendMsg[i] = false;
            }
            ppJPG.ppJPGEErr pEResult;
            WNBPage wPage = null;
            WNBTrack wTrack = null;
            WNBTracksInfo wNewTrackInfo = null;
            ppJPG cImageFile = WelvaDex.WNSystem.GetSystem().GetJpgLib();
            string SaveAllFile = "";
            string sResultStr = null;
            // One timestamp is taken for the whole run, so all files from this export share it and
            // differ only in their page number suffix.
            string sNoteModifyTime = string.Format("{0:yyyyMMddHHmmss}", System.DateTime.Now);
            string sWhoShare = "[" + GetString(MLG_WNAIEFUNC.strID.ID_WNSHARE) + "] ";
            string sGetNoteName=null;
            bool bXpOs = WNBUtility.WNUtility.IsXpOS();
            bool bIsExist = false;
            for (int i = 0; i < (int)iPageCount; i++)
            {
                bIsExist = false;
                // Cancellation is checked only between pages, so a page already being written
                // always finishes first.
                if (bwWorker.CancellationPending)
                {
                    jpegfSuccess = JPEGFEErr.CANCEL;
                    bwWorker.IsCancel = true;
                    return jpegfSuccess;
                }
                // Cancel_btn_Click and Window_Closing set IsSuspend while their confirmation box
                // is open; the loop waits here in 55 ms steps so no further page is written until
                // the user answers.
                if (bwWorker.IsSuspend)
                {
                    while(bwWorker.IsSuspend)
                    {
                        System.Threading.Thread.Sleep(55);
                    }
                }
                if (wGNote != null)
                {
                    sGetNoteName = wGNote.Name;
                    eResult = wnbpGManager.getPage(wGNote.ID, lPageIDs[i], ref wPage);
                    if (eResult != ePBCtrlReturn.SUCCESS)
                    {
                        jpegfSuccess = JPEGFEErr.PAGE_NOT_EXIST;
                        GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "PAGE_NOT_EXIST");
                        return jpegfSuccess;
                    }
                    // An existing page file is copied as is; only pages without one need their ink
                    // track for rendering.
                    if (System.IO.File.Exists(wPage.PageFile))
                    {
                        bIsExist = true;
                    }
                    else
                    {
                        jpegfSuccess = GetPageTrack(wGNote.ID, lPageIDs[i], ref wNewTrackInfo, out wTrack);
                        if (jpegfSuccess != JPEGFEErr.SUCCESS)
                        {
                            GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, jpegfSuccess.ToString());
                            return jpegfSuccess;
                        }
                    }
                    // The return status is ignored, so a page with no recognition result is still
                    // exported, with a null text.
                    GetResultStr(gBelongNoteID, lPageIDs[i], out sResultStr);
                }
                else
                {
                    // Page-set mode: pages are looked up under the note ID taken from the first
                    // page.
                    sGetNoteName = wGBelongNote.Name;
                    eResult = wnbpGManager.getPage(gBelongNoteID, lPageIDs[i], ref wPage);
                    if (eResult != ePBCtrlReturn.SUCCESS)
                    {
                        jpegfSuccess = JPEGFEErr.PAGE_NOT_EXIST;
                        GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "PAGE_NOT_EXIST");
                        return jpegfSuccess;
                    }
                    if (System.IO.File.Exists(wPage.PageFile))
                    {
                        bIsExist = true;
                    }
                    else
                    {
                        jpegfSuccess = GetPageTrack(gBelongNoteID, lPageIDs[i], ref wNewTrackInfo, out wTrack);
                        if (jpegfSuccess != JPEGFEErr.SUCCESS)
                        {
                            GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, jpegfSuccess.ToString());
                            return jpegfSuccess;
                        }
                    }
                    GetResultStr(gBelongNoteID, lPageIDs[i], out sResultStr);
                }

                // Builds the target name from the folder, the share prefix, the note name with
                // invalid file name characters replaced by underscores, the timestamp and the
                // 1-based page number. For a note named a/b, the first page becomes the prefix,
                // then a_b, an underscore, the timestamp and (1).jpg.
                SaveAllFile = sOutputPath + sWhoShare + string.Join("_", (sGetNoteName ?? "").Split(System.IO.Path.GetInvalidFileNameChars())) + "_" + sNoteModifyTime + "(" + (i + 1) + ").jpg";
                if (bIsExist == true)
                {
                    try
                    {
                        System.IO.File.Copy(wPage.PageFile, SaveAllFile);
                    }
                    catch
                    {
                        if (wGNote != null)
                        {
                            jpegfSuccess = GetPageTrack(wGNote.ID, lPageIDs[i], ref wNewTrackInfo, out wTrack);
                            if (jpegfSuccess != JPEGFEErr.SUCCESS)
                            {
                                GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, jpegfSuccess.ToString());
                                return jpegfSuccess;
                            }
                        }
                        else
                        {
                            jpegfSuccess = GetPageTrack(gBelongNoteID, lPageIDs[i], ref wNewTrackInfo, out wTrack);
                            if (jpegfSuccess != JPEGFEErr.SUCCESS)
                            {
                                GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, jpegfSuccess.ToString());
                                return jpegfSuccess;
                            }
                        }
                        pEResult = cImageFile.OffineInkToA4Image(wPage, wTrack, SaveAllFile, ppJPG.SaveType.SAVETYPE_ORIPATH, wGBelongNote.Description, wGBelongNote.KeyWord, sResultStr, bXpOs);
                        // Any nonzero render result stops the export; SAVE_FAIL keeps its meaning
                        // and every other render error is reported as PARAMETER_ERR.
                        if (pEResult != 0)
                        {
                            if (pEResult == ppJPG.ppJPGEErr.SAVE_FAIL)
                            {
                                jpegfSuccess = JPEGFEErr.SAVE_FAIL;
                                GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "SAVE_FAIL");
                            }
                            else
                            {
                                jpegfSuccess = JPEGFEErr.PARAMETER_ERR;
                            }
                            return jpegfSuccess;
                        }
                    }

                }
                else
                {
                    pEResult = cImageFile.OffineInkToA4Image(wPage, wTrack, SaveAllFile, ppJPG.SaveType.SAVETYPE_ORIPATH, wGBelongNote.Description, wGBelongNote.KeyWord, sResultStr, bXpOs);
                    if (pEResult != 0)
                    {
                        if (pEResult == ppJPG.ppJPGEErr.SAVE_FAIL)
                        {
                            jpegfSuccess = JPEGFEErr.SAVE_FAIL;
                            GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "SAVE_FAIL");
                        }
                        else
                        {
                            jpegfSuccess = JPEGFEErr.PARAMETER_ERR;
                        }
                        return jpegfSuccess;
                    }
                }
                // Example with 3 pages: i=0 gives 33, i=1 gives 66, i=2 gives 100. With more than
                // 100 pages the first pages compute 0 and are not reported.
                iPrecent = (int)((((float)i + 1) / iPageCount) * 100);
                if (iPrecent > 0 && iPrecent <= 100 && bSendMsg[iPrecent - 1] == false)
                {
                    bSendMsg[iPrecent - 1] = true;
                    bwWorker.ReportProgress(iPrecent);
                }
            }
            // IsFinish is what makes Window_Closing show the success message, so it is left unset
            // after a cancel.
            if (bwWorker.IsCancel == false)
                bwWorker.IsFinish = true;
            jpegfSuccess = JPEGFEErr.SUCCESS;
            return jpegfSuccess;
        }
        /// <summary>
        /// The worker passes itself as the argument; if it is not a BackgroundWorkerEx, nothing
        /// runs and jpegfSuccess keeps its previous value.
        /// </summary>
        void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerEx bwWorker = e.Argument as BackgroundWorkerEx;
            if (bwWorker != null)
            {
                int piPageCount = 0;
                List<Guid> plPageIDs = null;
                Guid pbBelongNoteID = new Guid();
                jpegfSuccess = GetPagesInfo(out plPageIDs, out piPageCount, out pbBelongNoteID);
                if (jpegfSuccess != JPEGFEErr.SUCCESS)
                {
                    GetSystem().WriteLog(this.GetType().Name, WNBUtility.LOG_LEVEL.ERROR, "GetPagesInfo_FAIL");
                    return;
                }

                jpegfSuccess = WriteData(bwWorker, piPageCount, plPageIDs, pbBelongNoteID);
                if (jpegfSuccess != JPEGFEErr.SUCCESS && jpegfSuccess != JPEGFEErr.CANCEL)
                {
                    return;
                }

                // If a confirmation box is open when the last page is written, completion waits
                // here so RunWorkerCompleted does not close the dialog while the user is still
                // answering.
                while (bwWorker.IsSuspend)
                {
                    System.Threading.Thread.Sleep(55);
                }
            }
        }

        /// <summary>
        /// Shows the percentage passed to ReportProgress in both the label and the progress bar.
        /// </summary>
        void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ShowInfo_Label.Content = e.ProgressPercentage + " %";
            progressBar1.Value = e.ProgressPercentage;
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// While an export is running and no cancel is pending, closing is blocked and the user is
        /// asked to confirm. Yes cancels the worker and lets the close go ahead, and No keeps the
        /// window open. Once a cancel is pending, the close goes through without asking again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (m_bwImport.IsBusy)
            {
                if (!m_bwImport.CancellationPending)
                {
                    e.Cancel = true;
                    // Pauses the page loop while the box is shown, so no more files are written
                    // before the answer.
                    m_bwImport.IsSuspend = true;
                    string sInfo = GetString(MLG_WNAIEFUNC.strID.ID_JPEGEXPORT_CANCEL);
                    string sCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    MessageBoxResult result = GetSystem().ShowMessageBox(sInfo, sCaption, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        m_bwImport.IsSuspend = false;
                        m_bwImport.CancelAsync();
                        e.Cancel = false;
                    }
                    else
                    {
                        m_bwImport.IsSuspend = false;
                    }
                }

            }
            else
            {
                // The worker is idle here, so the close comes from RunWorkerCompleted or from the
                // user after a finished run; success is announced only when WriteData set
                // IsFinish.
                if (m_bwImport.IsFinish)
                {
                    string sInfo = GetString(MLG_WNAIEFUNC.strID.ID_JPEGEXPORT_SUCCESS);
                    string sCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    System.Windows.MessageBox.Show(sInfo, sCaption);
                }
            }
        }

        /// <summary>
        /// While an export is running, asks for confirmation with the page loop paused; Yes
        /// requests cancellation and closes. Because CancellationPending is then set,
        /// Window_Closing lets the close through without a second prompt.
        /// </summary>
        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            if (m_bwImport.IsBusy)
            {
                m_bwImport.IsSuspend = true;
                string sInfo = GetString(MLG_WNAIEFUNC.strID.ID_JPEGEXPORT_CANCEL);
                string sCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                MessageBoxResult result = GetSystem().ShowMessageBox(sInfo, sCaption, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                if (result == MessageBoxResult.Yes)
                {
                    m_bwImport.IsSuspend = false;
                    m_bwImport.CancelAsync();
                    Close();
                }
                else
                {
                    m_bwImport.IsSuspend = false;
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// The folder and OK buttons are disabled so the path cannot change and the worker cannot
        /// be started a second time during the run.
        /// </summary>
        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Folder_btn.IsEnabled = false;
            this.OK_btn.IsEnabled = false;
            progressBar1.Visibility = Visibility.Visible;
            m_bwImport.RunWorkerAsync(m_bwImport);
        }

        /// <summary>
        /// Opens the folder browser rooted at My Computer and returns the chosen path, or null if
        /// the user did not press OK.
        /// </summary>
        private string ShowPahtDialog()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.RootFolder = Environment.SpecialFolder.MyComputer;
            var result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return dialog.SelectedPath;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the path with empty segments dropped and a trailing backslash added, keeping a
        /// leading double backslash for network paths. For example, C:\Out becomes C:\Out\, and
        /// \\srv\share splits into "", "", srv and share and becomes \\srv\share\. A null input
        /// returns null.
        /// </summary>
        private string GetPath(string sOutputPath)
        {
            string cbackPath = null;
            if (sOutputPath != null)
            {
                string[] sOutputFolder;
                sOutputFolder = sOutputPath.Split('\\');
                if (sOutputPath.StartsWith(@"\\"))
                    cbackPath = @"\\";
                for (int i = 0; i < sOutputFolder.Length; i++)
                {
                    if (sOutputFolder[i].Length > 0)
                    {
                        cbackPath += (sOutputFolder[i] + "\\");
                    }
                }
                return cbackPath;
                
            }
            else
            {

                return cbackPath;
            }
        }

        /// <summary>
        /// Lets the user pick a different folder and normalizes it the same way GetPath does;
        /// dismissing the browser keeps the current path.
        /// </summary>
        private void Select_btn_Click(object sender, RoutedEventArgs e)
        {
            string sPath = ShowPahtDialog();
            if (sPath != null)
            {
                string[] sOutputFolder;
                sOutputFolder = sPath.Split('\\');
                // Starts from an empty string rather than null, so a path with no non-empty
                // segments gives an empty result rather than null.
                string cbPath = sPath.StartsWith(@"\\") ? @"\\" : "";
                for (int i = 0; i < sOutputFolder.Length; i++)
                {
                    if (sOutputFolder[i].Length > 0)
                    {
                        cbPath += (sOutputFolder[i] + "\\");
                    }
                }
                this.Path_text.Text = cbPath;
                this.sOutputPath = cbPath;
            }
        }
    
    }
}
