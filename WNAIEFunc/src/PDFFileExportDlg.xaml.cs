/*
 * Exports a whole notebook, or a chosen set of its pages, into one PDF file and shows progress
 * while the work runs on a background worker. One constructor takes a notebook and the other takes
 * a page range plus the notebook that owns it, and which field is set decides how the worker
 * gathers page IDs. On load the dialog builds a default file name and asks for a save path. The OK
 * button starts the worker, which adds each page's ink and recognition text to the PDF through
 * ppLibharuPDF and then saves it. The worker reports failure to the UI thread through cErrCode and
 * success through IsFinish, while the cancel button and window closing pause it through IsSuspend
 * while they ask for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;

using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using System.Windows.Interop;

using ObroTix;
using WelvaDex;
using WNBaseObject;


namespace WNAIEFunc
{
    /// <summary>
    /// PDFFileExportDlg.xaml 的互動邏輯
    /// </summary>
    public partial class PDFFileExportDlg : Window
    {
        /// <summary>錯誤代碼</summary>
        public ppLibharuPDF.CnvErr cErrCode;
        /// <summary>jpg功能庫</summary>
        private ppJPG pGJpgLib;
        /// <summary>PDF功能庫</summary>
        private ppLibharuPDF pGPDFLib;
        /// <summary>WNB File Manager</summary>
        private WNBGrobalFileManager wnbpGManager = null;
        /// <summary>背景工作執行</summary>
        private BackgroundWorkerEx m_bwImport;
        /// <summary>紙本（筆記本）</summary>
        private WNBNote wGNote;
        /// <summary>範圍</summary>
        private WNBPagesInfo wGPages;
        /// <summary>紙本名稱（所有筆記本）</summary>
        string sGNoteName;
        /// <summary>所屬筆記</summary>
        WNBNote wGBelongNote;
        /// <summary>
        /// UI language read from the product; Chinese selects the lang_TIJITIAO PDF language in the
        /// worker and any other value selects English. Set in the page-range constructor and again
        /// when OK is clicked.
        /// </summary>
        private WCUI_CharSet cGLanguage;
        /// <summary>
        /// Default file name without folder or extension, built by SetFileName and used to prefill
        /// the save dialog.
        /// </summary>
        private string sPDFFileName = "";
        /// <summary>
        /// Full output path. SetFileName fills in a default, the save dialog choice then replaces
        /// it, and the worker writes the PDF here.
        /// </summary>
        private string sPDFFileNameAndPath = "";
        /// <summary>
        /// 取得彈性功能模組本體
        /// </summary>
        /// <returns>ppFunc</returns>
        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="wNote"></param>
        public PDFFileExportDlg(WNBNote wNote)
        {
            InitializeComponent();

            // Leaving wGPages null makes the worker export every page of this notebook.
            wGNote = wNote;

            wGBelongNote = wNote;//此為紙本（筆記本）
        }

        /// <summary>
        /// Page-range constructor: wGNote stays null, so the worker exports only the pages in
        /// wPages, and SetFileName may append a page number.
        /// </summary>
        public PDFFileExportDlg(WNBNote BelongNote, WNBPagesInfo wPages)
        {
            InitializeComponent();
            wGPages = wPages;
            sGNoteName = BelongNote.Name;
            wGBelongNote = BelongNote;
            cGLanguage = GetSystem().GetProduct().UILanguage;
        }
        #region 多國語言格式
        private MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// Looks up the string with this ID in the WNAIEFUNC.MLG table and turns literal
        /// backslash-r-backslash-n escapes into real line breaks. An empty result falls back to the
        /// enum name, and an empty string is returned when there is no system object.
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WelvaDex.WNSystem.GetSystem() != null)
            {
                string strTemp = WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref strTemp);

                if (!String.IsNullOrEmpty(strTemp))
                {
                    return strTemp;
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

        /// <summary>
        /// Sets up the worker with progress and cancellation, then fetches the file manager and the
        /// libraries. SetFileName must run before ShowPahtDialog because the dialog is prefilled
        /// with sPDFFileName.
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
            pGJpgLib = GetSystem().GetJpgLib();
            pGPDFLib = GetSystem().GetPDFLib();
            SetFileName();//設名稱
            sPDFFileNameAndPath = ShowPahtDialog();
            // Dismissing the save dialog closes this window before any export starts.
            if (sPDFFileNameAndPath == null)
            {
                this.Close();
            }
            else
            {
                Path_text.Text = sPDFFileNameAndPath;
            }
        }

        /// <summary>make and put save name to sPDFFileName.</summary>
        private void SetFileName()
        {
            // The name is built as "[share label] " + note name + "_" + a 14-digit local timestamp
            // running from year to seconds, with "_" + page number added for a single-page range.
            string strPDFSavePath = GetSystem().GetProduct().GetPath(ProductFolderID.ID_PATH_SHARE_PDF);
            string sTime = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
            string sWNSHARE = "[" + GetString(MLG_WNAIEFUNC.strID.ID_WNSHARE) + "] ";
            if (wGNote != null)
            {
                sPDFFileName = sWNSHARE + wGNote.Name + "_" + sTime;
            }
            else if (sGNoteName != null)
            {
                sPDFFileName = sWNSHARE + sGNoteName + "_" + sTime;
                if (wGPages != null && wGPages.Pages.Count == 1)//若範圍只有一個再加是頁碼
                {
                    // If the one selected page is the third page of its notebook, the name ends in
                    // "_3"; 0 is appended when the page is not found.
                    int iSide = GetPageNumber(wGBelongNote, wGPages);
                    sPDFFileName += "_" + iSide;
                }
            }
            // strPDFSavePath is joined without adding a separator, so the folder string has to end
            // with one.
            sPDFFileNameAndPath = strPDFSavePath + sPDFFileName + ".pdf";
        }
        /// <summary>找此範圍的頁碼也就是sPDFFileName最後面加的數字</summary>
        private int GetPageNumber(WNBNote wNote, WNBPagesInfo wPages)
        {
            // Returns the 1-based position of the selected range's page within the notebook's full
            // page list, read through the file manager. If the notebook's pages are A, B, C and
            // the range holds C, the loop counts 1, 2, 3 and returns 3. A failed lookup, a range
            // that is not exactly one page, or no match returns 0.
            if (wPages != null && wPages.Pages.Count == 1)
            {
                WNBPagesInfo wNotePages = null;
                ePBCtrlReturn retval = GetSystem().GetGrobalFileSystem().getPagesInfo(wNote.ID, ref wNotePages);
                if (retval == ePBCtrlReturn.ePBCTRPASS && wNotePages.Pages != null)
                {
                    List<Guid> lNotePages = new List<Guid>();//存那本PDF所有的
                    for (int i = 0; i < wNotePages.Pages.Count; i++)
                    {
                        lNotePages.Add(wNotePages.Pages[i].ID);
                    }
                    int iSide = 0;
                    foreach (Guid g in lNotePages)
                    {
                        iSide++;
                        if (g == wGPages.Pages[0].ID)
                        {

                            return iSide;
                        }
                    }
                }
            }
            return 0;//找不到頁碼
        }
        private bool CheckFileSizeSuccess(string sFileName)
        {
            // A missing file or a zero-length file counts as failure; any content counts as
            // success.
            if (!File.Exists(sFileName))
            {
                return false;
            }
            FileInfo fi = new FileInfo(sFileName);
            if (fi.Length <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 執行緒執行完的動作
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RunWorkerCompletedEventArgs</param>
        private void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the worker returns, with cErrCode carrying the worker's
            // outcome.
            switch (cErrCode)
            {
                case ppLibharuPDF.CnvErr.CNV_OK:
                    {
                        // A cancelled run skips the file check, because the worker skips SavePDF
                        // when IsCancel is set.
                        if (m_bwImport.IsCancel == false)
                        {
                            // 無法挪出足夠的空間，請移除一些不需要的檔案
                            // 儲存PDF失敗
                            // 沒輸出100%檔案就不完整，所以會檢查檔名檔案是否存在
                            if (CheckFileSizeSuccess(sPDFFileNameAndPath) == false)
                            {
                                string strCaption_SpaceFull = GetString(MLG_WNAIEFUNC.strID.ID_SPACE_FULL);
                                string strMessage = GetString(MLG_WNAIEFUNC.strID.ID_SAVE_UNSUCCESS);
                                GetSystem().ShowMessageBox(strCaption_SpaceFull, strMessage, MessageBoxButton.OK, this, MessageBoxImage.None);
                            }
                        }
                        break;
                    }
                // Any other code, including CNV_PARAMETER_ERROR when neither a notebook nor pages
                // were given, shows the generic export failure message.
                default:
                    {
                        // 產生 PDF 檔案失敗
                        string strCaption = GetString(MLG_WNAIEFUNC.strID.ID_OUTPUT_UNSUCCESS);
                        string strMessage = GetString(MLG_WNAIEFUNC.strID.ID_ERROR);
                        GetSystem().ShowMessageBox(strCaption, strMessage, MessageBoxButton.OK, this, MessageBoxImage.None);
                        break;
                    }
            }
            // Closing in every case raises Window_Closing, which shows the success message when
            // the worker set IsFinish.
            this.Close();
        }
        /// <summary>
        /// 取第一個手抄辨識結果
        /// </summary>
        /// <param name="gBelongNoteID">屬於哪個紙本id</param>
        /// <param name="gPageID">哪個紙張id</param>
        /// <param name="sResultStr">從紙張裡取得的手抄辨識結果</param>
        /// <returns>ePBCtrlReturn</returns>
        private ePBCtrlReturn GetResultStr(Guid gBelongNoteID, Guid gPageID, out string sResultStr)
        {
            // The out string stays null when there is no recognition or no result could be read;
            // otherwise it starts empty and words are joined with no separator.
            sResultStr = null;
            ePBCtrlReturn retval;
            // 第一個recognize，playback
            PBRecogsInfo playBackRecogsInfo = null;
            // retval reflects only the getRecogsInfo call; the getRecog call is judged only by
            // whether its result is null.
            retval = wnbpGManager.getRecogsInfo(gBelongNoteID, gPageID, ref playBackRecogsInfo);
            if (playBackRecogsInfo != null && playBackRecogsInfo.Recogs.Count > 0)
            {
                WNBRecogResult playBackRecogResult = null;
                playBackRecogResult = null;
                wnbpGManager.getRecog(gBelongNoteID, gPageID, playBackRecogsInfo.Recogs[0].ID, ref playBackRecogResult);
                //取前10個字
                if (playBackRecogResult != null)
                {
                    int iLC = playBackRecogResult.Lines.Count;
                    int iWC = 0;
                    int idone = 0;//到幾個字就停止
                    sResultStr = "";
                    for (int i = 0; i < iLC; i++)
                    {
                        iWC = playBackRecogResult.Lines[i].Words.Count;
                        for (int j = 0; j < iWC; j++)
                        {
                            sResultStr += playBackRecogResult.Lines[i].Words[j].Word;
                            idone++;//加一個字
                            // The count is tested after appending, so up to 11 words are taken:
                            // the 11th word makes idone 11 and ends the inner loop.
                            if (idone > 10)
                            {
                                break;
                            }
                        }
                        // Repeats the limit test so the outer loop over lines also stops.
                        if (idone > 10)
                        {
                            break;
                        }
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// libharu執行緒
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">DoWorkEventArgs</param>
        private void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            int iCounter = 0;
            // OK_btn_Click passes the worker as its own argument; without it no page is exported
            // and cErrCode stays CNV_OK.
            BackgroundWorkerEx bw = e.Argument as BackgroundWorkerEx;
            // One flag for each percentage from 1 to 100, so each value is reported at most once
            // even when several pages round to the same percentage.
            bool[] ssss = new bool[100];
            for (int k = 0; k < 100; k++)
            {
                ssss[k] = false;
            }
            cErrCode = ObroTix.ppLibharuPDF.CnvErr.CNV_OK;
            if (bw != null)
            {
                int iCount = 0;
                string strTempPngFilename = "";
                List<Guid> lPages = null;
                Guid gBelongNoteID = new Guid();
                WNBaseObject.WNBPage wPage = null;
                WNBaseObject.WNBTracksInfo wTI = null;
                WNBaseObject.WNBTrack wTrack = null;
                PDFObject pGPDFObject = new PDFObject();
                PDFPage pGPage = new PDFPage();

                pGPDFObject.lType = PDFlanguage.lang_ENGLISH;
                // A Chinese UI selects lang_TIJITIAO and every other language keeps English; the
                // same value is passed to AddPageToPdf for each page.
                if (this.cGLanguage == WCUI_CharSet.Chinese) { pGPDFObject.lType = PDFlanguage.lang_TIJITIAO; } else { pGPDFObject.lType = PDFlanguage.lang_ENGLISH; }
                pGPDFObject.PDFSavePathAndFName = sPDFFileNameAndPath;

                ePBCtrlReturn Ret;
                ppLibharuPDF.CnvErr errCode;
                string strBookmark = null;
                ////一本筆記
                if (wGNote != null)
                {
                    // The loop count comes from the notebook's PageCount, while the page IDs it
                    // indexes come from getPagesInfo.
                    iCount = (int)wGNote.PageCount;
                    pGPDFObject.InfoKeyWord = wGNote.KeyWord;
                    pGPDFObject.InfoSubject = wGNote.Description;
                    // CreatePDFptr sets up the PDF inside ppLibharuPDF; AddPageToPdf, SavePDF and
                    // FreePDFPtr act on it later without any handle being passed.
                    errCode = ppLibharuPDF.CreatePDFptr(pGPDFObject);//建立pdfptr
                    if (errCode != ppLibharuPDF.CnvErr.CNV_OK)
                    {
                        cErrCode = errCode;
                        // 建立PDF Ptr.失敗，無法挪出足夠的空間，請移除一些不需要的檔案
                        // 輸出PDF發生未知的錯誤.
                        GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "CreatePDFptr FAIL");
                        return;
                    }
                    WNBaseObject.WNBPagesInfo pagesInfo = null;
                    Ret = wnbpGManager.getPagesInfo(wGNote.ID, ref pagesInfo);
                    lPages = new List<Guid>();
                    foreach (WNBaseObject.WNBPageBase page in pagesInfo.Pages)
                    {
                        lPages.Add(page.ID);
                    }
                    gBelongNoteID = wGNote.ID;
                    if (Ret != ePBCtrlReturn.ePBCTRPASS)
                    {
                        // 建立PDF Ptr.失敗，無法挪出足夠的空間，請移除一些不需要的檔案
                        // 輸出PDF發生未知的錯誤.
                        cErrCode = errCode;
                        GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "getPagesInfo fail");
                        return;
                    }
                }
                else if (wGPages != null)////幾張紙agent用
                {
                    // All pages in the range are read under the notebook of the first page, and
                    // the loop count is the size of the range.
                    gBelongNoteID = wGPages.Pages[0].BelongNoteID;
                    errCode = ppLibharuPDF.CreatePDFptr(pGPDFObject);
                    lPages = new List<Guid>();
                    iCount = wGPages.Pages.Count;
                    for (int i = 0; i < wGPages.Pages.Count; i++)
                    {
                        lPages.Add(wGPages.Pages[i].ID);
                    }
                }
                else
                {
                    // wNote,wPages都是空的
                    GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "PARAMETER ERR");
                    cErrCode = ObroTix.ppLibharuPDF.CnvErr.CNV_PARAMETER_ERROR;
                    return;
                }

                // User folder: its Temp subfolder holds the per-page image, and the folder is also
                // passed to SavePDF.
                string sPDFSavePath = GetSystem().GetProduct().GetPath(ProductFolderID.ID_PATH_USER);

                {
                    {
                        {
                            for (int i = 0; i < iCount; i++)
                            {
                                // Cancellation is checked once per page. The PDF is freed, and
                                // IsCancel makes the save below and the file check in
                                // RunWorkerCompleted be skipped.
                                if (bw.CancellationPending)
                                {
                                    bw.IsCancel = true;
                                    ppLibharuPDF.FreePDFPtr();
                                    break;
                                }
                                // Holds the worker here while Cancel_btn_Click or Window_Closing
                                // shows its confirmation, polling every 55 ms until IsSuspend is
                                // cleared.
                                if (bw.IsSuspend)
                                {
                                    while (bw.IsSuspend)
                                    {
                                        Thread.Sleep(55);
                                    }
                                }
                                // 資料由 WNB File Manager 提供
                                // 一張紙 WNBPage object
                                Ret = wnbpGManager.getPage(gBelongNoteID, lPages[i], ref wPage);
                                // Each failure inside the loop sets CNV_EXPORT_PDF_ERROR, logs,
                                // frees the PDF and returns without saving.
                                if (Ret != ePBCtrlReturn.ePBCTRPASS)
                                {
                                    cErrCode = ppLibharuPDF.CnvErr.CNV_EXPORT_PDF_ERROR;
                                    GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "getPage fail");
                                    ppLibharuPDF.FreePDFPtr();
                                    return;
                                }
                                // 抓軌跡
                                if (wTI != null)
                                {
                                    // wTI is reused across pages, so the previous page's track
                                    // list is emptied first by removing the front entry once per
                                    // original item.
                                    for (int icn = wTI.Tracks.Count, j = 0; j < icn; j++)
                                    {
                                        wTI.Tracks.RemoveAt(0);
                                    }
                                }
                                Ret = wnbpGManager.getTracksInfo(gBelongNoteID, lPages[i], ref wTI);
                                if (Ret != ePBCtrlReturn.ePBCTRPASS)
                                {
                                    cErrCode = ppLibharuPDF.CnvErr.CNV_EXPORT_PDF_ERROR;
                                    GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "getTracksInfo fail");
                                    ppLibharuPDF.FreePDFPtr();
                                    return;
                                }
                                // Only the first track is exported, and a page with no tracks ends
                                // the whole export as an error.
                                if (wTI.Tracks.Count > 0)
                                {
                                    Ret = wnbpGManager.getTrack(gBelongNoteID, lPages[i], wTI.Tracks[0].ID, ref wTrack);
                                    if (Ret != ePBCtrlReturn.ePBCTRPASS)
                                    {
                                        cErrCode = ppLibharuPDF.CnvErr.CNV_EXPORT_PDF_ERROR;
                                        GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "getTrack fail");
                                        ppLibharuPDF.FreePDFPtr();
                                        return;
                                    }
                                }
                                else
                                {
                                    cErrCode = ppLibharuPDF.CnvErr.CNV_EXPORT_PDF_ERROR;
                                    GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "Tracks = 0");
                                    ppLibharuPDF.FreePDFPtr();
                                    return;
                                }
                                strBookmark = null;
                                // The bookmark is up to the first eleven recognized words of the
                                // page, or null; the return code of this call is not used.
                                Ret = GetResultStr(gBelongNoteID, lPages[i], out strBookmark);

                                // Every page uses the same temporary image path, so pages are
                                // added strictly one after another.
                                strTempPngFilename = sPDFSavePath + @"Temp\temppng.png";
                                pGPage.strBookmark = strBookmark;
                                pGPage.strJpgFileName = strTempPngFilename;
                                errCode = ppLibharuPDF.AddPageToPdf(wPage, wTrack, pGPage, pGPDFObject.lType);//add pdf page(page,track,jpg)
                                wPage = null;

                                if (errCode != ppLibharuPDF.CnvErr.CNV_OK)
                                {
                                    GetSystem().WriteLog("PDFFileExportDlg", WNBUtility.LOG_LEVEL.EXCEPTION_ERROR, "Add ink fail");
                                    cErrCode = ppLibharuPDF.CnvErr.CNV_EXPORT_PDF_ERROR;
                                    ppLibharuPDF.FreePDFPtr();
                                    return;
                                }
                                // Truncated percentage of pages done. With 3 pages the values are
                                // 33, 66, 100. With 200 pages, page 1 gives 0 and is not reported,
                                // page 2 gives 1, and page 3 gives 1 again and is skipped by the
                                // flag.
                                iCounter = (int)(((float)(i + 1) / (float)iCount) * 100);
                                if (iCounter > 0 && iCounter <= 100 && ssss[iCounter - 1] == false)
                                {
                                    ssss[iCounter - 1] = true;
                                    bw.ReportProgress(iCounter);
                                }
                            }
                            // The PDF is saved once after all pages; a successful save sets
                            // IsFinish, which Window_Closing uses to show success.
                            if (bw.IsCancel == false)
                            {
                                errCode = ppLibharuPDF.SavePDF(pGPDFObject, sPDFSavePath);
                                if (errCode != ppLibharuPDF.CnvErr.CNV_OK)
                                {
                                    cErrCode = errCode;
                                }
                                else
                                {
                                    m_bwImport.IsFinish = true;
                                }
                            }
                        }
                    }
                }
            }
            // Waits out a confirmation dialog that opened near the end, so completion is not
            // raised while it is showing.
            while (bw.IsSuspend == true)
            {
                Thread.Sleep(55);
            }
        }
        /// <summary>
        /// 通知進度條現在進度
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">ProgressChangedEventArgs</param>
        private void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread, so the label and progress bar can be set directly.
            ShowInfo_Label.Content = e.ProgressPercentage.ToString() + "%";
            progressBar1.Value = e.ProgressPercentage;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While the worker runs with no cancel pending and no finished save, the close is held
            // back, the worker paused and the user asked. Yes resumes the worker so it sees the
            // cancellation at the next page and lets the window close; No resumes the export and
            // keeps the window open.
            if (m_bwImport.IsBusy == true)
            {
                if ((m_bwImport.CancellationPending == false) && (m_bwImport.IsFinish == false))
                {
                    e.Cancel = true;		// cancelled
                    m_bwImport.IsSuspend = true;
                    // 目前正在輸出 PDF 檔案，您確定要中止嗎？
                    string strMessage = GetString(MLG_WNAIEFUNC.strID.ID_PDF_CANCEL);
                    string strCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    MessageBoxResult result = GetSystem().ShowMessageBox(strMessage, strCaption, MessageBoxButton.YesNo, this, MessageBoxImage.None);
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
                // Once the worker has stopped, a finished save shows the success message on the
                // way out.
                if (m_bwImport.IsFinish == true)
                {
                    // 輸出 PDF 成功！ 
                    string strMessage = GetString(MLG_WNAIEFUNC.strID.ID_OUTPUT_SUCCESS);
                    string strCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    GetSystem().ShowMessageBox(strMessage, strCaption, MessageBoxButton.OK, this, MessageBoxImage.None);
                }
            }
        }
        /// <summary>
        /// 取消輸出動作，按鈕事件
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same pause-and-ask as Window_Closing. CancelAsync has already set
            // CancellationPending, so the Close that follows does not prompt a second time in
            // Window_Closing.
            if (m_bwImport.IsBusy == true)
            {
                m_bwImport.IsSuspend = true;
                // 目前正在輸出 PDF 檔案，您確定要中止嗎？
                string strMessage = GetString(MLG_WNAIEFUNC.strID.ID_PDF_CANCEL);
                string strCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                MessageBoxResult result = GetSystem().ShowMessageBox(strMessage, strCaption, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                if (result == MessageBoxResult.Yes)
                {
                    m_bwImport.IsSuspend = false;
                    m_bwImport.CancelAsync();
                    this.Close();
                }
                else
                {
                    m_bwImport.IsSuspend = false;
                }
            }
            else
            {
                this.Close();
            }
        }
        /// <summary>
        /// 開始輸出按鈕事件
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            Folder_btn.IsEnabled = false;//True->False, 不用選擇存檔路徑,因為使用先前路徑
            // Language is read again here so the worker uses the current UI language.
            cGLanguage = GetSystem().GetProduct().UILanguage;//版本

            OK_btn.IsEnabled = false;
            progressBar1.Visibility = Visibility.Visible;
            // m_bwImport_DoWork reads this argument back from e.Argument.
            m_bwImport.RunWorkerAsync(m_bwImport);
        }
        /// <summary>
        /// 開啟檔案路徑
        /// </summary>
        private string ShowPahtDialog()
        {
            // Returns the chosen full path, or null when the dialog is dismissed; the name box
            // starts with sPDFFileName.
            Nullable<bool> result = new Nullable<bool>();
            Microsoft.Win32.SaveFileDialog dlg = null;
            dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = sPDFFileName;
            dlg.DefaultExt = ".pdf"; // Default file extension
            dlg.Filter = "PDF |*.pdf"; // Filter files by extension
            result = dlg.ShowDialog();
            if (result == true)
            {
                return dlg.FileName;
            }
            else
                return null;
        }
        private void Select_btn_Click(object sender, RoutedEventArgs e)
        {
            // A dismissed dialog leaves the previous path unchanged.
            string strFileOpenPath = ShowPahtDialog();
            if (strFileOpenPath != null)
            {
                Path_text.Text = strFileOpenPath;
                sPDFFileNameAndPath = strFileOpenPath;
            }
        }
    }
}
