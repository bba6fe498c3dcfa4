/*
 * A WPF dialog that exports either a whole note or a selection of its pages into a single .wnxf
 * file, running the export on a BackgroundWorkerEx. On load it builds a timestamped default file
 * name and asks for a save path, closing at once if that dialog is cancelled. The OK button starts
 * the worker, which opens an Exchange.Builder, collects the page IDs, writes each page with its
 * first track and its recognition results, then closes the builder to the chosen path. The worker
 * and the UI handlers share the status field wnfeGSuccess, and RunWorkerCompleted chooses its
 * message from it. Cancel and window closing set IsSuspend to pause the worker while the user
 * confirms, then call CancelAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using Microsoft.Win32;

using WNBaseObject;
using ObroTix;
using WelvaDex;


namespace WNAIEFunc
{
    /// <summary>
    /// WNFileExportDlg.xaml 的互動邏輯
    /// </summary>
    public partial class WNFileExportDlg : Window
    {
        /// <summary>
        /// File-system manager, assigned in Window_Loaded; the worker-thread methods all fetch
        /// pages, tracks and recognition data through it, so it must be set before the worker
        /// starts.
        /// </summary>
        private WelvaDex.WNBGrobalFileManager wnbpGManager;
        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }
        /// <summary>
        /// Created and wired in Window_Loaded; the close and cancel handlers read its IsBusy,
        /// IsSuspend and IsFinish flags to pause, cancel or report the export.
        /// </summary>
        private BackgroundWorkerEx m_bwImport;
        /// <summary>
        /// Suggested file name without folder or extension, built by SetSavePathName and shown as
        /// the default in the save dialog.
        /// </summary>
        private String sWNoteFileName = "";
        /// <summary>
        /// Full output path; the save dialog overwrites it, and WNFileBuilderClose and
        /// CheckFileSizeSuccess read it.
        /// </summary>
        private String sWNoteFileNameAndPath = "";

        /// <summary>
        /// wGNote is set only for a whole-note export, and wGBelongNote, wGPages and sGNoteName
        /// only for a page-selection export; which one is non-null picks the branch in every later
        /// method. wGNewNote is the note created for a selection export on the worker thread.
        /// </summary>
        WNBaseObject.WNBNote wGNote;
        WNBaseObject.WNBNote wGBelongNote;
        WNBaseObject.WNBNote wGNewNote;
        WNBaseObject.WNBPagesInfo wGPages;
        String sGNoteName;

        /// <summary>
        /// Result codes stored in wnfeGSuccess; RunWorkerCompleted handles SUCCESS, CANCEL and
        /// SPACE_FULL on their own and shows one generic failure message for every other value.
        /// </summary>
        public enum WNFEErr
        {
            SUCCESS = 0,
            INTERNAL_FAIL,
            SAVE_FAIL,
            SAVEFILEDIALOG_FALSE,
            PARAMETER_ERR,
            GETPAGESINFO_FAIL,
            GUIDISNULL,
            PAGE_NOT_EXIST,
            GET_TRACK_INFO_FAIL,
            GET_TRACK_FAIL,
            DB_ERR,
            PART_INK_SAVE_FAIL,
            SPACE_FULL,
            CANCEL,
        };

        /// <summary>
        /// Written by the worker-thread methods and by the cancel and closing handlers on the UI
        /// thread, then read by RunWorkerCompleted to pick the closing message.
        /// </summary>
        public WNFEErr wnfeGSuccess = WNFEErr.SUCCESS;
        /// <summary>
        /// Holds the last file-manager return code; GetPagesInfo, GetPageTrack and WriteData
        /// overwrite it on each call.
        /// </summary>
        WNBaseObject.ePBCtrlReturn eGSuccess = ePBCtrlReturn.WNB_OK;

        private MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// Looks up a localized UI string by enum ID; if the lookup is empty it falls back to the
        /// enum member's name, and it returns an empty string when no system object exists.
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (GetSystem() != null)
            {
                string strText = GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                // Turns the two-character escape sequences stored in the string table into a real
                // line break, so multi-line messages show correctly in message boxes.
                WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref strText);
                if (!String.IsNullOrEmpty(strText))
                    return strText;
                else
                    return sID.ToString();
            }
            else
                return "";
        }

        /// <summary>
        /// Constructor for exporting a whole note; the page-selection fields stay null.
        /// </summary>
        public WNFileExportDlg(WNBaseObject.WNBNote wNote)
        {
            this.InitializeComponent();
            wGNote = wNote;
        }

        /// <summary>
        /// Constructor for exporting chosen pages; BelongNote must not be null, because its Name is
        /// read here and its style and description are copied later in DoWork.
        /// </summary>
        public WNFileExportDlg(WNBaseObject.WNBNote BelongNote, WNBaseObject.WNBPagesInfo wPages)
        {
            this.InitializeComponent();
            wGPages = wPages;
            sGNoteName = BelongNote.Name;
            wGBelongNote = BelongNote;
        }

        /// <summary>
        /// 設定存檔路徑和檔名
        /// </summary>
        /// <param name="tbPath"></param>
        private void SetSavePathName(ref TextBox tbPath)
        {
            // The default path is the user ink package folder plus the name plus the .wnxf
            // extension; the save dialog shown in Window_Loaded normally replaces it.
            string strPath = this.GetSystem().GetProduct().GetPath(WelvaDex.ProductFolderID.USER_INK_PACKAGE_PATH);
            string date = String.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
            if (wGNote != null)
            {
                this.sWNoteFileName = wGNote.Name + "_" + date;
            }
            else if (sGNoteName != null)
            {
                this.sWNoteFileName = sGNoteName + "_" + date;
                // For a one-page selection, the page's 1-based position is appended; for example,
                // the third page of note "Math" gives "Math_" followed by the 14-digit timestamp
                // and "_3". GetPageNumber returns 0 if the page is not found.
                if (wGPages != null && wGPages.Pages.Count == 1)
                {
                    int iPageNumber = GetPageNumber(wGBelongNote, wGPages);
                    this.sWNoteFileName += "_" + iPageNumber;
                }
            }
            this.sWNoteFileNameAndPath = strPath + this.sWNoteFileName + ".wnxf";
            tbPath.Text = this.sWNoteFileNameAndPath;
        }

        /// <summary>
        /// Returns the 1-based position of the selected page within the note's full page list, or 0
        /// when the selection has other than one page, the page list cannot be read, or no ID
        /// matches.
        /// </summary>
        private int GetPageNumber(WNBaseObject.WNBNote wNote, WNBaseObject.WNBPagesInfo wPages)
        {
            if (wPages != null && wPages.Pages.Count == 1)
            {
                WNBaseObject.WNBPagesInfo wPagesInfo = null;
                WNBaseObject.ePBCtrlReturn eGSuccess = GetSystem().GetGrobalFileSystem().getPagesInfo(wNote.ID, ref wPagesInfo);
                if (eGSuccess == WNBaseObject.ePBCtrlReturn.WNB_OK)
                {
                    if (wPagesInfo.Pages != null)
                    {
                        int iPageNumber = 0;
                        foreach (WNBaseObject.WNBPageBase Pg in wPagesInfo.Pages)
                        {
                            iPageNumber = iPageNumber + 1;

                            // Matches against the first page of the wGPages field, not against the
                            // wPages parameter.
                            if (Pg.ID == wGPages.Pages[0].ID)
                            {
                                return iPageNumber;
                            }
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// 開啟視窗的時候執行
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The worker is created and its handlers attached before anything else, because
            // OK_btn_Click, Cancel_btn_Click and Window_Closing all use m_bwImport.
            m_bwImport = new BackgroundWorkerEx();
            m_bwImport.WorkerReportsProgress = true;
            m_bwImport.WorkerSupportsCancellation = true;

            m_bwImport.ProgressChanged += new ProgressChangedEventHandler(m_bwImport_ProgressChanged);
            m_bwImport.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            m_bwImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);

            wnbpGManager = this.GetSystem().GetGrobalFileSystem();
            // Must run before ShowPahtDialog, which takes sWNoteFileName as the suggested file
            // name.
            SetSavePathName(ref this.Path_text);

            // A null result means the user cancelled the save dialog, so the window closes without
            // exporting.
            this.sWNoteFileNameAndPath = ShowPahtDialog();
            if (this.sWNoteFileNameAndPath == null)
            {
                this.Close();
                return;
            }
            Path_text.Text = this.sWNoteFileNameAndPath;
        }

        /// <summary>
        /// Returns SPACE_FULL when the output file is missing or has zero length, and is used as a
        /// check after a reported success.
        /// </summary>
        private WNFileExportDlg.WNFEErr CheckFileSizeSuccess(String sFileName)
        {
            if (File.Exists(sFileName) == false)
            {
                return WNFileExportDlg.WNFEErr.SPACE_FULL; ;
            }
            System.IO.FileInfo file = new System.IO.FileInfo(sFileName);
            if (file.Length <= 0)
            {
                return WNFileExportDlg.WNFEErr.SPACE_FULL;
            }
            return WNFileExportDlg.WNFEErr.SUCCESS;
        }

        /// <summary>
        /// Thread執行完畢後所要執行的動作
        /// </summary>
        private void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker's status in wnfeGSuccess decides the outcome; every branch closes the
            // window, and Window_Closing then shows the success message when IsFinish is set.
            switch (wnfeGSuccess)
            {
                case WNFEErr.SUCCESS:
                    // Even when the worker reports success, a missing or empty output file is
                    // reported as a save failure before the window closes.
                    if (CheckFileSizeSuccess(this.sWNoteFileNameAndPath) == WNFileExportDlg.WNFEErr.SPACE_FULL)
                    {
                        string str = GetString(MLG_WNAIEFUNC.strID.ID_SPACE_FULL);
                        string str1 = GetString(MLG_WNAIEFUNC.strID.ID_SAVE_UNSUCCESS);
                        this.GetSystem().ShowMessageBox(str, str1, MessageBoxButton.OK, this, MessageBoxImage.None);
                    }
                    this.Close();
                    break;
                case WNFEErr.CANCEL:
                    this.Close();
                    break;
                // Each failure code not matched above falls to the default branch with a generic
                // output-failure message.
                case WNFEErr.SPACE_FULL:
                    string strSpace = GetString(MLG_WNAIEFUNC.strID.ID_FILEEXPORT_UNSUCCESS);
                    string strtSpace = GetString(MLG_WNAIEFUNC.strID.ID_ERROR);
                    this.GetSystem().ShowMessageBox(strSpace, strtSpace, MessageBoxButton.OK, this, MessageBoxImage.None);
                    this.Close();
                    break;
                default:
                    string str2 = GetString(MLG_WNAIEFUNC.strID.ID_OUTPUT_UNSUCCESS);
                    string str3 = GetString(MLG_WNAIEFUNC.strID.ID_ERROR);
                    this.GetSystem().ShowMessageBox(str2, str3, MessageBoxButton.OK, this, MessageBoxImage.None);
                    this.Close();
                    break;
            }

         }


        /// <summary>
        /// Returns the number of pages to write and their IDs in write order. For a selection it
        /// also returns the owning note's ID, read from the first selected page; for a whole note
        /// that ID stays Guid.Empty. With neither source set, it stores and returns PARAMETER_ERR.
        /// </summary>
        private WNFEErr GetPagesInfo(out List<Guid> lPageIDs, out int iPageCount, out Guid gBelongNoteID)
        {
            lPageIDs = null;
            gBelongNoteID = Guid.Empty;
            iPageCount = 0;
            if (wGNote != null)
            {
                // The loop count comes from the note's PageCount, while the IDs come from the page
                // list fetched below.
                iPageCount = (int)wGNote.PageCount;

                WNBaseObject.WNBPagesInfo wPagesInfo = null;
                eGSuccess = wnbpGManager.getPagesInfo(wGNote.ID, ref wPagesInfo);

                lPageIDs = new List<Guid>();
                if (eGSuccess != WNBaseObject.ePBCtrlReturn.WNB_OK)
                {
                    this.wnfeGSuccess = WNFEErr.GETPAGESINFO_FAIL;
                    return wnfeGSuccess;
                }
                for (int i = 0; i < wPagesInfo.Pages.Count; i++)
                {
                    lPageIDs.Add(wPagesInfo.Pages[i].ID);
                }
            }
            else if (wGPages != null)
            {
                // The selection's first page supplies the owning note ID used for every page
                // lookup in WriteData.
                gBelongNoteID = wGPages.Pages[0].BelongNoteID;

                lPageIDs = new List<Guid>();
                iPageCount = wGPages.Pages.Count;
                for (int i = 0; i < wGPages.Pages.Count; i++)
                {
                    lPageIDs.Add(wGPages.Pages[i].ID);
                }
            }
            else
            {
                wnfeGSuccess = WNFEErr.PARAMETER_ERR;
                return wnfeGSuccess;
            }
            return WNFEErr.SUCCESS;
        }

        /// <summary>
        /// Empties the caller's reusable track-info list, refills it for the given page, then loads
        /// only the first track. Zero tracks, or a failed info or track call, stores and returns a
        /// failure code.
        /// </summary>
        private WNFEErr GetPageTrack(Guid gNoteID, Guid gPageID, ref WNBaseObject.WNBTracksInfo wTrackInfo, out WNBaseObject.WNBTrack wTrack)
        {
            wTrack = null;
            if (wTrackInfo != null)
            {
                // Removes the first element Count times, which empties the list so tracks from the
                // previous page are not mixed into this one.
                for (int i = wTrackInfo.Tracks.Count, j = 0; j < i; j++)
                {
                    wTrackInfo.Tracks.RemoveAt(0);
                }
            }
            eGSuccess = wnbpGManager.getTracksInfo(gNoteID, gPageID, ref wTrackInfo);
            if (eGSuccess != WNBaseObject.ePBCtrlReturn.WNB_OK)
            {
                this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "getTracksInfo fail");
                this.wnfeGSuccess = WNFEErr.GET_TRACK_INFO_FAIL;
                return wnfeGSuccess;
            }

            else if (wTrackInfo.Tracks.Count > 0)
            {
                // Only Tracks[0] is loaded; any further tracks on the page are not exported.
                eGSuccess = wnbpGManager.getTrack(gNoteID, gPageID, wTrackInfo.Tracks[0].ID, ref wTrack);
                if (eGSuccess != WNBaseObject.ePBCtrlReturn.WNB_OK)
                {
                    this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "getTracksInfo fail");
                    this.wnfeGSuccess = WNFEErr.GET_TRACK_FAIL;
                    return wnfeGSuccess;
                }
            }
            else
            {
                // A page with no tracks is treated as a failure, which stops the whole export.
                this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "Tracks = 0");
                this.wnfeGSuccess = WNFEErr.GET_TRACK_FAIL;
                return wnfeGSuccess;
            }
            return WNFEErr.SUCCESS;
        }

        /// <summary>
        /// Writes each page in order into the builder. Per page it waits while the worker is
        /// suspended, checks for cancellation, loads the page and its first track, gathers every
        /// recognition result, and calls WNFileBuilderWrite. It returns the first failure it hits,
        /// CANCEL after a cancel, or SUCCESS.
        /// </summary>
        private WNFEErr WriteData(BackgroundWorkerEx bwWorker, ref Exchange.Builder exNote, int iPageCount, List<Guid> lPageIDs, Guid gBelongNoteID)
        {
            int GPercentage = 0;
            // One flag per percent value from 1 to 100, so each percentage is reported at most
            // once even when several pages round to the same value.
            bool[] bReported = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                bReported[i] = false;
            }
            WNBaseObject.WNBPage sPage = null;
            WNBaseObject.WNBTrack wTrack = null;
            WNBaseObject.WNBTracksInfo wTrackInfo = null;
            WNBaseObject.WNBRecogResults rtResult = new WNBaseObject.WNBRecogResults();
            // Temporary working folder passed to WNFileBuilderWrite for every page.
            String strTemp = String.Concat(GetSystem().GetProduct().GetPath(WelvaDex.ProductFolderID.PALM_INK_PACKAGE_PATH), "Temp\\");
            WorldnoteFile.WFCnvErr wfPWrite;

            WNBaseObject.PBRecogsInfo recogsInfo = null;
            WNBaseObject.WNBRecogResult recog = null;

            for (int j = 0; j < iPageCount; j++)
            {
                // Cancellation is checked only between pages, so a page already being written is
                // finished first. IsCancel tells DoWork not to close the builder.
                if (bwWorker.CancellationPending)
                {
                    this.wnfeGSuccess = WNFEErr.CANCEL;
                    bwWorker.IsCancel = true;
                    break;
                }
				// Set by the UI thread while a cancel confirmation is shown; the worker polls
				// every 55 ms so it does not advance during the prompt.
				if(bwWorker.IsSuspend)
				{
					while(bwWorker.IsSuspend)
						Thread.Sleep(55);
				}

                // The same result object is reused for every page, so the previous page's
                // recognition results are removed first.
                if (rtResult.Results.Count > 0)
                {
                    for (int i = rtResult.Results.Count, h = 0; h < i; h++)
                    {
                        rtResult.Results.RemoveAt(0);
                    }
                }

                if (wGNote != null)
                {
                    eGSuccess = wnbpGManager.getPage(wGNote.ID, lPageIDs[j], ref sPage);
                    if (eGSuccess != WNBaseObject.ePBCtrlReturn.WNB_OK)
                    {
                        this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "getPage fail");
                        this.wnfeGSuccess = WNFEErr.PAGE_NOT_EXIST;
                        return wnfeGSuccess;
                    }

                    // Any track error is logged with its specific code and then reported as
                    // GET_TRACK_FAIL.
                    this.wnfeGSuccess = GetPageTrack(wGNote.ID, lPageIDs[j], ref wTrackInfo, out wTrack);
                    if (wnfeGSuccess != WNFEErr.SUCCESS)
                    {
                        this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, this.wnfeGSuccess.ToString());
                        this.wnfeGSuccess = WNFEErr.GET_TRACK_FAIL;
                        return wnfeGSuccess;
                    }

                    rtResult.BelongPageID = lPageIDs[j];
                    
                    eGSuccess = wnbpGManager.getRecogsInfo(wGNote.ID, lPageIDs[j], ref recogsInfo);
                    // If the recognition list cannot be read, the page is still written, just
                    // without recognition results; only a failure on a single getRecog call
                    // aborts.
                    if (eGSuccess == WNBaseObject.ePBCtrlReturn.WNB_OK)
                    {
                        for (int i = 0; i < recogsInfo.Recogs.Count; i++)
                        {
                            eGSuccess = wnbpGManager.getRecog(wGNote.ID, lPageIDs[j], recogsInfo.Recogs[i].ID, ref recog);
                            if (eGSuccess != WNBaseObject.ePBCtrlReturn.WNB_OK)
                            {
                                this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "getRecog fail");
                                this.wnfeGSuccess = WNFEErr.DB_ERR;
                                return wnfeGSuccess;
                            }
                            rtResult.Results.Add(recog);
                        }
                    }
                }
                else
                {
                    eGSuccess = wnbpGManager.getPage(gBelongNoteID, lPageIDs[j], ref sPage);
                    if (eGSuccess != WNBaseObject.ePBCtrlReturn.WNB_OK)
                    {
                        this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "getRecog fail");
                        this.wnfeGSuccess = WNFEErr.PAGE_NOT_EXIST;
                        return wnfeGSuccess;
                    }

                    this.wnfeGSuccess = GetPageTrack(gBelongNoteID, lPageIDs[j], ref wTrackInfo, out wTrack);
                    if (wnfeGSuccess != WNFEErr.SUCCESS)
                    {
                        this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, this.wnfeGSuccess.ToString());
                        this.wnfeGSuccess = WNFEErr.GET_TRACK_FAIL;
                        return wnfeGSuccess;
                    }

                    // In a selection export, the page, track and recognition results get new IDs
                    // and are linked to wGNewNote, so the exported copy does not reuse the source
                    // note's IDs.
                    sPage.ID = Guid.NewGuid();
                    sPage.BelongNoteID = wGNewNote.ID;
                    rtResult.BelongPageID = sPage.ID;
                    wTrack.ID = Guid.NewGuid();
                    wTrack.BelongPageID = sPage.ID;

                    eGSuccess = wnbpGManager.getRecogsInfo(gBelongNoteID, lPageIDs[j], ref recogsInfo);
                    if (eGSuccess == WNBaseObject.ePBCtrlReturn.WNB_OK)
                    {
                        for (int i = 0; i < recogsInfo.Recogs.Count; i++)
                        {
                            eGSuccess = wnbpGManager.getRecog(gBelongNoteID, lPageIDs[j], recogsInfo.Recogs[i].ID, ref recog);
                            if (eGSuccess != WNBaseObject.ePBCtrlReturn.WNB_OK)
                            {
                                this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "getRecog fail");
                                this.wnfeGSuccess = WNFEErr.DB_ERR;
                                return wnfeGSuccess;
                            }
                            recog.ID = Guid.NewGuid();
                            rtResult.Results.Add(recog);
                        }
                    }
                    // Records the new page ID in the list in place of the source ID.
                    lPageIDs[j] = sPage.ID;
                }
                if (wGNote != null)
                {
                    sPage.ID = lPageIDs[j];
                }
                // The builder receives the page, its single track and all gathered recognition
                // results.
                wfPWrite = WorldnoteFile.WNFileBuilderWrite(exNote, sPage, wTrack, rtResult, strTemp);
                if (wfPWrite != WorldnoteFile.WFCnvErr.WFCNV_SUCCESS)
                {
                    // On a write failure, the builder's accumulated content is discarded before
                    // returning INTERNAL_FAIL.
                    exNote.Clear();
                    sPage = null;
                    rtResult = null;
                    this.wnfeGSuccess = WNFEErr.INTERNAL_FAIL;
                    this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "WNFileBuilderWrite fail");
                    return wnfeGSuccess;
                }

                // For example, with 3 pages the values are 33, 66 and 100. With more than 100
                // pages, the first pages give 0, and the range check skips them.
                GPercentage = (int)(((float)(j + 1) / (float)iPageCount) * 100);
                if (GPercentage > 0 && GPercentage <= 100)
                {
                    if (!bReported[GPercentage - 1])
                    {
                        bReported[GPercentage - 1] = true;
                        bwWorker.ReportProgress(GPercentage);
                    }
                }
            }
            // After the loop, the IsCancel flag set at the cancellation check decides between
            // CANCEL and SUCCESS.
            if (bwWorker.IsCancel)
            {
                this.wnfeGSuccess = WNFEErr.CANCEL;
                return wnfeGSuccess;
            }
            else
            {
                this.wnfeGSuccess = WNFEErr.SUCCESS;
                return wnfeGSuccess;
            }
        }
               
        /// <summary>
        /// 開啟Thread時執行的Function
        /// </summary>
        private void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker passes itself as the argument in OK_btn_Click; if the argument is not a
            // BackgroundWorkerEx, the method returns with wnfeGSuccess unchanged.
            BackgroundWorkerEx bw = e.Argument as BackgroundWorkerEx;
            if (bw == null)
            {
                return;
            }

            // 取得此本筆記的所有頁以Exchange.Builder送出
            int iPageCount = 0;
            List<Guid> lPageIDs = null;
            Guid gBelongNoteID = new Guid();
            Exchange.Builder exNote = null;
            WorldnoteFile.WFCnvErr iSaveFileResult;

            if (wGNote != null)   // 寫出筆記本
            {
                iSaveFileResult = WorldnoteFile.WNFileBuilderOpen(wGNote, ref exNote);
            }
            else  // 寫出選頁
            {
                // For a selection, a new note is built from the owning note's name, style,
                // description and keywords, with a fresh ID, the current time, and the selection
                // size as page count; WriteData links the copied pages to it.
                wGNewNote = new WNBaseObject.WNBNote();
                wGNewNote.CreateTime = DateTime.Now;
                wGNewNote.ModifyTime = wGNewNote.CreateTime;
                wGNewNote.Style = wGBelongNote.Style;
                wGNewNote.Description = wGBelongNote.Description;
                wGNewNote.KeyWord = wGBelongNote.KeyWord;
                wGNewNote.ID = Guid.NewGuid();
                wGNewNote.Name = wGBelongNote.Name;
                wGNewNote.PageCount = (uint)wGPages.Pages.Count;

                iSaveFileResult = WorldnoteFile.WNFileBuilderOpen(wGNewNote, ref exNote);
            }

            if (iSaveFileResult != WorldnoteFile.WFCnvErr.WFCNV_SUCCESS)
            {
                this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "WNFileBuilderOpen fail");
                this.wnfeGSuccess = WNFEErr.INTERNAL_FAIL;
                return;
            }

            // Order matters: the builder must be open before pages are gathered and written, and
            // WriteData relies on wGNewNote created above for a selection.
            this.wnfeGSuccess = GetPagesInfo(out lPageIDs, out iPageCount, out gBelongNoteID);
            if (wnfeGSuccess != WNFEErr.SUCCESS)
            {
                this.GetSystem().WriteLog("WNFileExportDlg", WNBUtility.LOG_LEVEL.ERROR, "GetPagesInfo fail");
                return;
            }

            this.wnfeGSuccess = WriteData(bw, ref exNote, iPageCount, lPageIDs, gBelongNoteID);
            if (wnfeGSuccess != WNFEErr.SUCCESS)
            {
                return;
            }

            // A cancelled export never calls WNFileBuilderClose, so nothing is written to the
            // chosen path.
            if (!bw.IsCancel)
            {
                iSaveFileResult = WorldnoteFile.WNFileBuilderClose(exNote, this.sWNoteFileNameAndPath);
                if (iSaveFileResult == WorldnoteFile.WFCnvErr.WFCNV_SUCCESS)
                {
                    // IsFinish lets Window_Closing show the success message once the worker is no
                    // longer busy.
                    bw.IsFinish = true;
                    this.wnfeGSuccess = WNFEErr.SUCCESS;
                }
                else
                    this.wnfeGSuccess = WNFEErr.SAVE_FAIL;
            }

            // Keeps the worker from completing while a cancel confirmation is still open, so
            // RunWorkerCompleted does not close the window under the prompt.
            while (bw.IsSuspend)
            {
                Thread.Sleep(55);
            }
        }
        /// <summary>
        /// 透過此Event得到目前執行的%數
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Updates the percentage label and progress bar from the value sent by WriteData's
            // ReportProgress.
            ShowInfo_Label.Content = e.ProgressPercentage.ToString() + "%";
            this.progressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// 關閉視窗的時候執行的動作
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// While an export runs, closing is blocked and the worker is suspended during the
        /// confirmation. A "Yes" sets CANCEL, resumes the worker so it can see the cancel request,
        /// and lets the window close. When idle after a finished export, it shows the success
        /// message.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_bwImport.IsBusy)
            {
                // Once cancellation is pending, the close proceeds without asking again.
                if (!m_bwImport.CancellationPending)
                {
                    e.Cancel = true;
                    // Suspension is set before the message box, so WriteData stops advancing pages
                    // while the user decides.
                    m_bwImport.IsSuspend = true;
                    string strtPut = GetString(MLG_WNAIEFUNC.strID.ID_FILEEXPORT_CANCEL);
                    string strtCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    MessageBoxResult result;

                    result = this.GetSystem().ShowMessageBox(strtPut, strtCaption, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        // IsSuspend is cleared before CancelAsync, so the worker leaves its wait
                        // loop and reaches the CancellationPending check on its next page.
                        this.wnfeGSuccess = WNFEErr.CANCEL;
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
                // IsFinish is set only after WNFileBuilderClose succeeds, so a cancelled or failed
                // export closes without this message.
                if(m_bwImport.IsFinish == true)
                {
                          string strtPut = GetString(MLG_WNAIEFUNC.strID.ID_FILEEXPORT_SUCCESS);
                    string strtCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    this.GetSystem().ShowMessageBox(strtPut, strtCaption, MessageBoxButton.OK, this, MessageBoxImage.None);
                }
            }
        }

        /// <summary>
        /// 按取消按鈕時所執行的動作
        /// </summary>
        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            // Same confirmation as Window_Closing, but the window is not closed here; after a
            // "Yes", the worker returns CANCEL and RunWorkerCompleted closes the window.
            if (m_bwImport.IsBusy)
            {
                m_bwImport.IsSuspend = true;
                string strtPut = GetString(MLG_WNAIEFUNC.strID.ID_FILEEXPORT_CANCEL);
                string strtCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                MessageBoxResult result;

                result = this.GetSystem().ShowMessageBox(strtPut, strtCaption, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                if (result == MessageBoxResult.Yes)
                {
                    this.wnfeGSuccess = WNFEErr.CANCEL;
                    m_bwImport.IsSuspend = false;
                    m_bwImport.CancelAsync();
                }
                else
                {
                    m_bwImport.IsSuspend = false;
                }
            }
            else
            {
                // With no export running, the dialog is cancelled and closed at once.
                this.wnfeGSuccess = WNFEErr.CANCEL;
                this.Close();
            }

        }
        

        
        /// <summary>
        /// 確定存檔位置和檔名後開始匯出時執行
        /// </summary>
        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            // The path and start buttons are disabled so the output path cannot change and the
            // worker cannot start twice during an export.
            this.Folder_btn.IsEnabled = false;
            this.OK_btn.IsEnabled = false;
            this.progressBar1.Visibility = Visibility.Visible;

            // The worker passes itself as the argument, because DoWork reads IsCancel, IsSuspend
            // and IsFinish from e.Argument.
            m_bwImport.RunWorkerAsync(m_bwImport);
        }

        private string ShowPahtDialog()
        {
            // Shows a save dialog seeded with sWNoteFileName and returns the chosen full path, or
            // null when the user cancels or closes it.
            bool? bResult = null;
            SaveFileDialog dlgSave = null;
            String filename = this.sWNoteFileName;

            dlgSave = new SaveFileDialog();
            dlgSave.FileName = filename;
            // DefaultExt adds .wnxf when the user types a name without an extension.
            dlgSave.DefaultExt = ".wnxf";
            dlgSave.Filter = "WNXF |*.wnxf";
            bResult = dlgSave.ShowDialog();
            if (bResult == true)
            {
                return dlgSave.FileName;
            }
            else
                return null;
        }

        /// <summary>
        /// 按檔名設定的Button時所執行的動作
        /// </summary>
        private void Select_btn_Click(object sender, RoutedEventArgs e)
        {
            // If the dialog is cancelled, the previously chosen path is kept.
            string strWriteFileName = ShowPahtDialog();
            if (strWriteFileName != null)
            {
                Path_text.Text = strWriteFileName;
                this.sWNoteFileNameAndPath = strWriteFileName;
            }
        }



    }
}
