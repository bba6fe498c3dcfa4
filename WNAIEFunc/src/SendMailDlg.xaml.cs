/*
 * Builds temporary export files from a note, or from a chosen set of its pages, and passes them to
 * the system mail sender. Window_Loaded creates the worker and looks up the file manager and
 * libraries, so it must run before OK_btn_Click. OK_btn_Click picks PDF, JPEG or WNXF from the
 * radio buttons and starts a BackgroundWorkerEx, whose DoWork dispatches on sGSendType to one of
 * three export routines. Each routine reads pages, tracks and recognition results through
 * wnbpGManager, appends its output paths to lGFilePath and records its outcome in smeSuccess.
 * RunWorkerCompleted reads smeSuccess on the UI thread, mails the files or reports the error,
 * queues the deletion of the temporary files, and closes the window. Cancel and window-close both
 * suspend the worker while asking the user, and cancel it on Yes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WNBaseObject;
using ObroTix;
using WelvaDex;
using WNBUtility;
namespace WNAIEFunc
{
    public partial class SendMailDlg 
    {
        /// <summary>
        /// Export format chosen in OK_btn_Click. NONE is only the starting value of sGSendType;
        /// DoWork sends every value other than JPEG and PDF, NONE included, down the WNXF path.
        /// </summary>
        public enum SendType
        {
            NONE = -1,
            PDF,
            JPEG,
            WNXF
        }
        
        /// <summary>
        /// Outcome codes stored in smeSuccess by the worker routines. RunWorkerCompleted treats
        /// SUCCESS as the only mailable result; any other value takes the branch that deletes the
        /// temporary files and closes the dialog.
        /// </summary>
        enum SMErr
        {
            SUCCESS = 0,
            CANCEL,
            INTERNAL_FAIL,        //internal fail
            SAVE_FAIL,            //储存档案失败
            PARAMETER_ERR,            //参数错误
            GETPAGESINFO_FAIL,    //getpageinfo fail
            GUIDISNULL,            //guid は NULL
            PAGE_NOT_EXIST,        //Page不存在
            GET_TRACK_INFO_FAIL,  //取得Track Info失败
            GET_TRACK_FAIL,        //取得Track失败
            NO_MAIL_SOFT,            //没有邮件软件
            MAIL_SEND_FAIL,    //邮件送信失败
        }

        /// <summary>
        /// File manager obtained in Window_Loaded; every page, track and recognition read in the
        /// export routines goes through it.
        /// </summary>
        private WNBGrobalFileManager wnbpGManager;

        /// <summary>
        /// Created in Window_Loaded and passed as its own argument to RunWorkerAsync, which is how
        /// DoWork gets it back through e.Argument. Its IsSuspend, IsCancel and IsFinish flags are
        /// shared between the UI handlers and the worker thread.
        /// </summary>
        private BackgroundWorkerEx m_bwImport;

        /// <summary>
        /// Source note. With wGPages null, the whole note is exported; GetPagesInfo, the PDF path
        /// and the WNXF path test wGNote != null &amp;&amp; wGPages == null to pick that mode.
        /// </summary>
        private WNBNote wGNote;
        /// <summary>
        /// Built only by the WNXF path when a page subset is exported. WriteData re-parents the
        /// copied pages to its fresh ID.
        /// </summary>
        private WNBNote wGNewNote;
        /// <summary>
        /// Optional page subset. When set, its first page's BelongNoteID names the note that pages
        /// are read from, so it must hold at least one page.
        /// </summary>
        private WNBPagesInfo wGPages;
        /// <summary>
        /// Written on the worker thread and read in RunWorkerCompleted. It starts at SUCCESS, so a
        /// routine that returns without setting it counts as a success.
        /// </summary>
        private SMErr smeSuccess = SMErr.SUCCESS;
        /// <summary>
        /// Result of the PDF conversion steps. The PDF path records its conversion errors here as
        /// well as in smeSuccess.
        /// </summary>
        public ppLibharuPDF.CnvErr pdfSuccess;
        private WCUI_CharSet cGLanguage;
        private ppJPG pGJpgLib;
        private ppLibharuPDF pGPDFLib;
        public JpegFileExportDlg.JPEGFEErr jpegfSuccess;

        /// <summary>
        /// Paths of the temporary files produced by the current run. They are mailed on success and
        /// handed to the deletion method on failure, on cancel, and after mailing.
        /// </summary>
        private List<string> lGFilePath;
        /// <summary>
        /// Year-to-second timestamp set at the start of each export and used in every temporary
        /// file name of that run.
        /// </summary>
        private string sGYMDStr;
        private string m_sMailTitle;

        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }

        private SendType sGSendType = SendType.NONE;
        MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        /// <summary>
        /// Whole-note mode: wGPages stays null, so the page list comes from the file manager's page
        /// info for wNote.
        /// </summary>
        public SendMailDlg(WNBNote wNote)
        {
            InitializeComponent();
            wGNote = wNote;
        }
        /// <summary>
        /// Page-subset mode: pages are read from the note named by wPages.Pages[0].BelongNoteID,
        /// and wBelongNote supplies the name, description and keywords.
        /// </summary>
        public SendMailDlg(WNBNote wBelongNote, WNBPagesInfo wPages)
        {
            InitializeComponent();
            wGNote = wBelongNote;
            wGPages = wPages;
        }
        public MLG_WNAIEFUNC Text { get { return m_Mlg; } }
        /// <summary>
        /// Looks up a UI string by ID in the WNAIEFUNC.MLG table and turns CRLF into LF. If the
        /// table has no text, the enum name is returned; for example, a missing ID_ERROR entry
        /// shows as "ID_ERROR". Without a system object the result is an empty string.
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WNSystem.GetSystem() != null)
            {
                string sMessage = WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNUtility.ReplaceString("\r\n", "\n", ref sMessage);
                if (!string.IsNullOrEmpty(sMessage))
                {
                    return sMessage;
                }
                return sID.ToString();
            }
            return "";
        }

        /// <summary>
        /// Creates the worker and its handlers and fetches the shared file manager and the JPG and
        /// PDF libraries. OK_btn_Click and the cancel paths use m_bwImport, so they depend on this
        /// having run.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowInfos.TextWrapping = System.Windows.TextWrapping.Wrap;
            
            // Progress and cancellation must both be enabled here: the export loops call
            // ReportProgress and test CancellationPending.
            m_bwImport = new BackgroundWorkerEx();
            m_bwImport.WorkerReportsProgress = true;
            m_bwImport.WorkerSupportsCancellation = true;
            m_bwImport.ProgressChanged += new ProgressChangedEventHandler(m_bwImport_ProgressChanged);
            m_bwImport.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            m_bwImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);
            wnbpGManager = GetSystem().GetGrobalFileSystem();

            pGJpgLib = GetSystem().GetJpgLib();
            pGPDFLib = GetSystem().GetPDFLib();

            lGFilePath = new List<string>();
        }

        /// <summary>
        /// Runs on the worker thread and dispatches to the export routine for sGSendType. The
        /// argument must be the worker itself; anything else makes it return at once with
        /// smeSuccess unchanged.
        /// </summary>
        private void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerEx bwWorker = e.Argument as BackgroundWorkerEx;
            if (bwWorker == null) return;
            switch (sGSendType)
            {
                case SendType.JPEG:
                    
                    m_bwImport_DoWork_Jpeg(bwWorker);
                    break;
                case SendType.PDF:
                    m_bwImport_DoWork_PDF(bwWorker);
                    break;
                default:
                    
                    m_bwImport_DoWork_Wnxf(bwWorker);
                    break;
            }
            // Keeps DoWork from returning while a cancel prompt has the worker suspended, so
            // RunWorkerCompleted cannot fire until the user has answered.
            while (bwWorker.IsSuspend)
            {
                System.Threading.Thread.Sleep(55);
            }
        }
        /// <summary>
        /// JPEG export: gets the page list, writes one JPEG per page through CreateJpeg, and queues
        /// the deletion of the files written so far when the run was cancelled.
        /// </summary>
        private void m_bwImport_DoWork_Jpeg(BackgroundWorkerEx bwWorker)
        {
            int iPageCount = 0;
            List<Guid> lPageIDs=null;
            Guid gBelongNoteID=new Guid();
            smeSuccess = GetPagesInfo(out lPageIDs, out iPageCount, out gBelongNoteID);
            if (smeSuccess != SMErr.SUCCESS)
            {
                return;
            }
            // For a whole note the count comes from the note's PageCount, which may not match the
            // list actually read. The list length wins, so the loop never indexes past lPageIDs.
            if (iPageCount != lPageIDs.Count)
                iPageCount = lPageIDs.Count;

            smeSuccess = CreateJpeg(bwWorker, iPageCount, lPageIDs, gBelongNoteID);

            // A real error returns here; its files are left in lGFilePath for RunWorkerCompleted
            // to delete. CANCEL falls through to the IsCancel test below.
            if (smeSuccess != SMErr.SUCCESS && smeSuccess != SMErr.CANCEL) return;

            if (bwWorker.IsCancel)
            {
                object[] arg ={ lGFilePath };
                Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_DeleteFile(backgroundWorker_DoWorkDelegateMethod_DeleteFile), arg);
            }
        }
        /// <summary>
        /// Writes one JPEG per page into the temporary folder. If the page's own image file exists,
        /// it is copied; otherwise the first track is rendered with OffineInkToA4Image. The
        /// recognition text is used as the image content metadata in both cases. Progress goes out
        /// in whole percents, and the first failing page stops the run with its error code.
        /// </summary>
        private SMErr CreateJpeg(BackgroundWorkerEx bwWorker, int iPageCount, List<Guid> lPageIDs, Guid gBelongNoteID)
        {
            // On XP the copy path skips SetJpgInfo, and the flag is also passed to the renderer.
            bool isXP = WNUtility.IsXpOS();

            ePBCtrlReturn pbError;
            int iCount = 0;
            // One flag per percentage from 1 to 100, so each value is reported at most once. With
            // 200 pages, page 1 gives iCount 0 and is skipped by the iCount > 0 test, and after
            // that iCount moves up about once every two pages; the flag stops a repeated value
            // from being reported again.
            bool[] bIsReport = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                bIsReport[i] = false;
            }
            ppJPG.ppJPGEErr jpgError;
            //PagesInfo
            WNBPage pageOut = null;
            WNBTrack trackOut = null;

            WNBTracksInfo trackinfoOut = null;
            ppJPG jpg = GetSystem().GetJpgLib();
            string StrorokeArrayFile = "";
            string sContent = null;
            string sTempPath = GetSystem().GetProduct().GetPath(ProductFolderID.PFID_AIEMTMP) + "Temp\\";
            // Shared by every page of the run; each page's name adds its 1-based index after the
            // timestamp.
            sGYMDStr = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);

            EMRecogCharset cType = EMRecogCharset.RECOGCHARSET_UTF_8;
            bool bFlg = false;
            for (int i = 0; i < iPageCount; i++)
            {
                bFlg = false;
                // Cancellation is only checked between pages, so the page in progress always
                // finishes first.
                if (bwWorker.CancellationPending)
                {
                    smeSuccess = SMErr.CANCEL;
                    bwWorker.IsCancel = true;
                    return smeSuccess;
                }
                // Waits here while a cancel prompt is open; the UI clears IsSuspend after the user
                // answers.
                while (bwWorker.IsSuspend)
                {
                    System.Threading.Thread.Sleep(55);
                }
                // The two branches differ only in which note ID they read from: wGNote.ID when a
                // note was given, gBelongNoteID otherwise.
                if (wGNote != null)
                {
                    pbError = wnbpGManager.getPage(wGNote.ID, lPageIDs[i], ref pageOut);
                    if (pbError != 0)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getPage fail");
                        smeSuccess = SMErr.PAGE_NOT_EXIST;
                        return smeSuccess;
                    }
                    // trackinfoOut is reused across pages, so the previous page's Tracks list is
                    // emptied before getTracksInfo refills the same object.
                    if (trackinfoOut != null)
                    {
                        int jishu1 = trackinfoOut.Tracks.Count;
                        for (int jild = 0; jild < jishu1; jild++)
                        {
                            trackinfoOut.Tracks.Clear();
                        }
                    }
                    //5 getTracksInfo
                    pbError = wnbpGManager.getTracksInfo(wGNote.ID, lPageIDs[i], ref trackinfoOut);
                    if (pbError != 0)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTracksInfo fail");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }

                    // An existing page image file selects the copy path. Without one, the first
                    // track is loaded for rendering. A page with neither fails the run with
                    // GET_TRACK_INFO_FAIL.
                    if (System.IO.File.Exists(pageOut.PageFile))
                    {
                        bFlg = true;
                    }
                    else if (trackinfoOut.Tracks.Count > 0)
                    {
                        pbError = wnbpGManager.getTrack(wGNote.ID, lPageIDs[i], trackinfoOut.Tracks[0].ID, ref trackOut);//需要添0的Track信息
                    }
                    else
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "Tracks = 0");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }
                    // Fills sContent with up to eleven recognised words, written into the JPEG as
                    // content metadata.
                    GetResultStr(gBelongNoteID, lPageIDs[i], out sContent, out cType);
                }
                else
                {
                    pbError = wnbpGManager.getPage(gBelongNoteID, lPageIDs[i], ref pageOut);
                    if (pbError != 0)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getPage fail");
                        smeSuccess = SMErr.PAGE_NOT_EXIST;
                        return smeSuccess;
                    }
                    //5 getTracksInfo
                    if (trackinfoOut != null)
                    {
                        int jishu = trackinfoOut.Tracks.Count;
                        for (int jild = 0; jild < jishu; jild++)
                        {
                            trackinfoOut.Tracks.RemoveAt(0);
                        }
                    }
                    pbError = wnbpGManager.getTracksInfo(gBelongNoteID, lPageIDs[i], ref trackinfoOut);
                    if (pbError != 0)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTracksInfo fail");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }

                    if (System.IO.File.Exists(pageOut.PageFile))
                    {
                        bFlg = true;
                    }
                    else if (trackinfoOut.Tracks.Count > 0)
                    {
                        pbError = wnbpGManager.getTrack(gBelongNoteID, lPageIDs[i], trackinfoOut.Tracks[0].ID, ref trackOut);
                    }
                    else
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "Tracks = 0");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }
                    GetResultStr(gBelongNoteID, lPageIDs[i], out sContent, out cType);
                }

                // Name pattern: temporary folder, "[WN Share]", the run timestamp, the 1-based
                // page number, then ".jpg". For example, the third page ends in the timestamp
                // followed by 3.jpg.
                StrorokeArrayFile = sTempPath + "[WN Share]" + sGYMDStr + (i + 1) + ".jpg";
                // The path is recorded before the file is written, so a page that fails part-way
                // still has its path in the list for the deletion pass.
                lGFilePath.Add(StrorokeArrayFile);

                if (bFlg)
                {
                    // Copy path. File.Copy does not overwrite an existing file, and any exception
                    // from the copy or from setting metadata falls through to rendering the first
                    // track instead.
                    try
                    {
                        System.IO.File.Copy(pageOut.GetDefaultFileName(false), StrorokeArrayFile);
                        if (System.IO.File.Exists(StrorokeArrayFile))
                        {
                            if (isXP == false)//不是XP才设置JPG文件属性信息
                                jpgError = jpg.SetJpgInfo(StrorokeArrayFile, wGNote.Description, wGNote.KeyWord, sContent);
                        }
                        // Any SetJpgInfo result is replaced by ERR_NONE, so a metadata error on a
                        // copied file never fails the page.
                        jpgError = ppJPG.ppJPGEErr.ERR_NONE;
                    }
                    catch
                    {
                        if (wGNote != null)
                        {
                            //6 getTrack
                            if (trackinfoOut.Tracks.Count > 0)
                            {
                                pbError = wnbpGManager.getTrack(wGNote.ID, lPageIDs[i], trackinfoOut.Tracks[0].ID, ref trackOut);
                            }
                            else
                            {
                                GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "Tracks = 0");
                                smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                                return smeSuccess;
                            }
                        }
                        else
                        {
                            if (trackinfoOut.Tracks.Count > 0)
                            {
                                pbError = wnbpGManager.getTrack(gBelongNoteID, lPageIDs[i], trackinfoOut.Tracks[0].ID, ref trackOut);
                            }
                            else
                            {
                                GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "Tracks = 0");
                                smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                                return smeSuccess;
                            }
                        }
                        jpgError = jpg.OffineInkToA4Image(pageOut, trackOut, StrorokeArrayFile, ppJPG.SaveType.Save_Current,
                                wGNote.Description,
                                wGNote.KeyWord, sContent, isXP);
                    }
                }
                else
                {
                    // No page image file: renders the ink of the first track loaded above into the
                    // target JPEG.
                    jpgError = jpg.OffineInkToA4Image(pageOut, trackOut, StrorokeArrayFile, ppJPG.SaveType.Save_Current,
                            wGNote.Description,
                            wGNote.KeyWord, sContent, isXP);
                }

                // ERR_SAVE_FILE maps to SAVE_FAIL and every other library error maps to
                // PARAMETER_ERR. Either one ends the run at this page.
                if (jpgError != ppJPG.ppJPGEErr.ERR_NONE)
                {
                    if (jpgError == ppJPG.ppJPGEErr.ERR_SAVE_FILE)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "save fail");
                        smeSuccess = SMErr.SAVE_FAIL;


                    }
                    else
                    {
                        smeSuccess = SMErr.PARAMETER_ERR;

                    }
                    return smeSuccess;
                }

                //刷新进度条
                iCount = (int)(((float)(i + 1) / iPageCount) * 100);
                if (iCount > 0 && iCount <= 100 && bIsReport[iCount - 1] == false)
                {
                    bIsReport[iCount - 1] = true;
                    bwWorker.ReportProgress(iCount);
                }
            }

            System.Threading.Thread.Sleep(50);
            // IsFinish is only set when the run was not cancelled. SUCCESS is returned in both
            // cases, because a cancel leaves the loop through the early CANCEL return.
            if (!bwWorker.IsCancel)
            {
                bwWorker.IsFinish = true;
            }
            smeSuccess = SMErr.SUCCESS;
            return smeSuccess;
        }
       
        /// <summary>
        /// Empties the reused wTrackInfo, reloads it for the page, and fetches its first track. A
        /// failed info read gives GET_TRACK_INFO_FAIL; a failed track read or a page with no tracks
        /// gives GET_TRACK_FAIL. wTrack is null on every failure.
        /// </summary>
        private SMErr GetPageTrack(Guid gNoteID, Guid gPageID, ref WNBTracksInfo wTrackInfo, out WNBTrack wTrack)
        {
            ePBCtrlReturn pbe;
            wTrack = null;

            if (wTrackInfo != null)
            {
                int iTmp = wTrackInfo.Tracks.Count;
                for (int i = 0; i < iTmp; i++)
                {
                    wTrackInfo.Tracks.RemoveAt(0);
                }
            }
            pbe = wnbpGManager.getTracksInfo(gNoteID, gPageID, ref wTrackInfo);
            if (pbe != ePBCtrlReturn.NormalEnd)
            {
                GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTracksInfo fail");
                return SMErr.GET_TRACK_INFO_FAIL;
            }

            if (wTrackInfo.Tracks.Count > 0)
            {
                pbe = wnbpGManager.getTrack(gNoteID, gPageID, wTrackInfo.Tracks[0].ID, ref wTrack);
                if (pbe != ePBCtrlReturn.NormalEnd)
                {
                    GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTracksInfo fail");
                    return SMErr.GET_TRACK_FAIL;
                }
            }
            else
            {
                GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "Tracks = 0");
                return SMErr.GET_TRACK_FAIL;
            }

            return SMErr.SUCCESS;
        }

        /// <summary>
        /// PDF export: opens one document through CreatePDFptr, adds one page per note page with
        /// AddPageToPdf, and writes it with SavePDF. Every failure inside the page loop calls
        /// FreePDFPtr before returning. The finished file's path goes into lGFilePath.
        /// </summary>
        private void m_bwImport_DoWork_PDF(BackgroundWorkerEx bwWorker)
        {
            int iCount = 0;
            bool[] bIsReport = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                bIsReport[i] = false;
            }
            string sTmpPath = null;
            if (bwWorker != null)
            {
                int iPageCount = 0;

                string strPdfFilePath = "";
                List<Guid> lPageIDs = null;
                Guid gBelongNoteID = new Guid();
                WNBPage pageOut = null;
                WNBTrack trackOut = null;
                WNBTracksInfo trackinfoOut = null;
                ePBCtrlReturn pbError;
                ppLibharuPDF.CnvErr jpgError;

                //UI多语言
                PDFObject obj = new PDFObject();
                PDFPage pdfpage = new PDFPage();
                obj.lType = PDFlanguage.PDF_Chinese;//语言

                //UI语言编码方式 lType

                cGLanguage = GetSystem().GetProduct().UILanguage;
                if ((int)cGLanguage == 2052)
                {
                    obj.lType = PDFlanguage.PDF_Big5;
                }
                else
                {
                    obj.lType = PDFlanguage.PDF_Chinese;
                }

                //PDF属性
                DateTime dt = System.DateTime.Now;
                sGYMDStr = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
                string fname = "[WN_Share]" + sGYMDStr;
                // Name pattern: temporary folder, "[WN_Share]", the timestamp, then ".pdf". The
                // same path is added to lGFilePath after the loop, or on a save failure, so the
                // deletion pass can find it.
                sTmpPath = GetSystem().GetProduct().GetPath(ProductFolderID.PFID_AIEMTMP) + "Temp\\" + fname + ".pdf";
                obj.PDFSavePathAndFName = sTmpPath;
                
                string sResultStr = null;
                // Whole-note mode creates the document first and then reads the note's page list.
                // gBelongNoteID is set to the note's ID, so the page loop below reads from the
                // same note in both modes.
                if (wGNote != null && wGPages == null)
                {

                    iPageCount = (int)wGNote.PageCount;

                    obj.InfoKeyWord = wGNote.KeyWord;//关键字
                    obj.InfoSubject = wGNote.Description;
                    jpgError = ppLibharuPDF.CreatePDFptr(obj);
                    if (jpgError != ppLibharuPDF.CnvErr.No_Err)
                    {
                        pdfSuccess = jpgError;
                        return;
                    }

                    WNBPagesInfo pagesinfoOut = null;

                    pbError = wnbpGManager.getPagesInfo(wGNote.ID, ref pagesinfoOut);
                    lPageIDs = new List<Guid>();
                    for (int i = 0; i < pagesinfoOut.Pages.Count; i++)
                    {
                        lPageIDs.Add(pagesinfoOut.Pages[i].ID);
                    }
                    gBelongNoteID = wGNote.ID;
                    iPageCount = lPageIDs.Count;



                    if (pbError != ePBCtrlReturn.NormalEnd)
                    {
                        pdfSuccess = jpgError;
                        return;
                    }
                }
                else if (wGPages != null)
                {
                    gBelongNoteID = wGPages.Pages[0].BelongNoteID;
                    jpgError = ppLibharuPDF.CreatePDFptr(obj);
                    lPageIDs = new List<Guid>();
                    iPageCount = wGPages.Pages.Count;
                    for (int i = 0; i < wGPages.Pages.Count; i++)
                    {
                        lPageIDs.Add(wGPages.Pages[i].ID);
                    }
                }
                else
                {
                    pdfSuccess = ppLibharuPDF.CnvErr.Param_Err;
                    return;
                }

                EMRecogCharset cType = EMRecogCharset.RECOGCHARSET_UTF_8;
                SMErr smeRet = SMErr.SUCCESS;
                string sTemJpgPath = GetSystem().GetProduct().GetPath(ProductFolderID.PFID_AIEMTMP) + "Temp\\";
                for (int i = 0; i < iPageCount; i++)
                {
                    // A cancel breaks out of the loop. SavePDF is then skipped, but the path is
                    // still listed and smeSuccess is SUCCESS. RunWorkerCompleted then sends
                    // nothing because IsCancel is set.
                    if (bwWorker.CancellationPending)
                    {
                        bwWorker.IsCancel = true;
                        break;
                    }
                    while (bwWorker.IsSuspend)
                    {
                        System.Threading.Thread.Sleep(55);
                    }

                    pbError = wnbpGManager.getPage(gBelongNoteID, lPageIDs[i], ref pageOut);
                    if (pbError != ePBCtrlReturn.NormalEnd)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getPage fail");
                        pdfSuccess = ppLibharuPDF.CnvErr.Fail;
                        ppLibharuPDF.FreePDFPtr();
                        return;
                    }

                    // GetPageTrack clears and refills trackinfoOut and returns the first track.
                    // Failing to load it ends the export, just like a missing page.
                    smeRet = GetPageTrack(gBelongNoteID, lPageIDs[i], ref trackinfoOut, out trackOut);
                    if (smeRet != SMErr.SUCCESS)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTrack fail");
                        pdfSuccess = ppLibharuPDF.CnvErr.Fail;
                        ppLibharuPDF.FreePDFPtr();
                        return;
                    }

                    //PageToUnicodeStr
                    sResultStr = null;
                    // The recognition text, up to eleven words or null when the page has none,
                    // becomes the page's bookmark.
                    pbError = GetResultStr(gBelongNoteID, lPageIDs[i], out sResultStr, out cType);

                    // The same intermediate image name in the temporary folder is reused for every
                    // page.
                    strPdfFilePath = sTemJpgPath + "temppng.png";
                    pdfpage.strBookmark = sResultStr;
                    pdfpage.strJpgFileName = strPdfFilePath;

                    jpgError = ppLibharuPDF.AddPageToPdf(pageOut, trackOut, pdfpage, obj.lType);
                    if (jpgError != ppLibharuPDF.CnvErr.No_Err)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "AddPageToPdf fail");
                        pdfSuccess = ppLibharuPDF.CnvErr.Fail;
                        ppLibharuPDF.FreePDFPtr();
                        smeSuccess = SMErr.INTERNAL_FAIL;
                        return;
                    }

                    // Same once-per-percent progress scheme as in CreateJpeg.
                    iCount = (int)(((float)(i + 1) / iPageCount) * 100);
                    if (iCount > 0 && iCount <= 100 && bIsReport[iCount - 1] == false)
                    {
                        bIsReport[iCount - 1] = true;
                        bwWorker.ReportProgress(iCount);
                    }
                }

                // The document is only saved when the loop finished without a cancel. On a save
                // failure, the path is recorded so any partial file is deleted.
                if (!bwWorker.IsCancel)
                {
                    string tmpPath = GetSystem().GetProduct().GetPath(ProductFolderID.PFID_AIEMTMP);
                    jpgError = ppLibharuPDF.SavePDF(obj, tmpPath);
                    if (jpgError != ppLibharuPDF.CnvErr.No_Err)
                    {
                        pdfSuccess = jpgError;
                        smeSuccess = SMErr.SAVE_FAIL;
                        lGFilePath.Add(sTmpPath);
                        return;
                    }
                    else
                    {
                        m_bwImport.IsFinish = true;
                    }
                }
            }

            // Reached after a successful save and after a cancel. In both cases the PDF path is
            // listed and smeSuccess is set to SUCCESS.
            System.Threading.Thread.Sleep(50);
            lGFilePath.Add(sTmpPath);
            smeSuccess = SMErr.SUCCESS;
        }

        /// <summary>
        /// Joins the words of the page's first recognition result, line by line, stopping after
        /// eleven words, because checknum is tested after each append. For example, three lines of
        /// five words each give all ten words of the first two lines plus the first word of the
        /// third. It returns the getRecogsInfo status; cType is the result's charset, or UTF-8 when
        /// there is no result.
        /// </summary>
        private ePBCtrlReturn GetResultStr(Guid gBelongNoteID, Guid gPageID, out string sResultStr, out EMRecogCharset cType)
        {
            cType = EMRecogCharset.RECOGCHARSET_UTF_8;
            sResultStr = null;
            ePBCtrlReturn pbError;
            PBRecogsInfo recogsinfo = null;
            

            pbError = wnbpGManager.getRecogsInfo(gBelongNoteID, gPageID, ref recogsinfo);
            if (recogsinfo != null && recogsinfo.Recogs.Count > 0)
            {
                WNBRecogResult recog = null;
                recog = null;
                //UnicodeStr
                wnbpGManager.getRecog(gBelongNoteID, gPageID, recogsinfo.Recogs[0].ID, ref recog);
                if (recog != null)
                {
                    cType = recog.RecogCharset;
                    int w = recog.Lines.Count;
                    int h = 0;
                    int checknum = 0;
                    string temp = "";
                    for (int ll = 0; ll < w; ll++)
                    {
                        h = recog.Lines[ll].Words.Count;
                        for (int kk = 0; kk < h; kk++)
                        {
                            temp = temp + recog.Lines[ll].Words[kk].Word;
                            checknum++;
                            if (checknum > 10)
                                break;
                        }
                        if (checknum > 10)
                            break;
                    }
                    sResultStr = temp;
                }
            }
            return pbError;
        }

        /// <summary>
        /// WNXF export: opens a builder for the source note, or for a new note when a page subset
        /// is given. WriteData then writes every page into it, and closing the builder writes the
        /// .wnxf file to the temporary folder.
        /// </summary>
        private void m_bwImport_DoWork_Wnxf(BackgroundWorkerEx bwWorker)
        {
            Exchange.Builder builderEW = null;
            WorldnoteFile.WFCnvErr wfRet;
            int iPageCount = 0;
            List<Guid> lPageIDs=null;
            Guid gBelongNoteID=new Guid();
            if (wGNote != null && wGPages == null)
            {
                wfRet = WorldnoteFile.WNFileBuilderOpen(wGNote, ref builderEW);

            }
            else
            {
                // A subset is packaged as a separate note with a fresh ID and current timestamps.
                // It copies style, name, description and keywords from wGNote, and its PageCount
                // is the number of selected pages.
                wGNewNote = new WNBNote();

                wGNewNote.CreateTime = DateTime.Now;
                wGNewNote.ModifyTime = wGNewNote.CreateTime;
                wGNewNote.Style = wGNote.Style;

                wGNewNote.Description = wGNote.Description;
                wGNewNote.KeyWord = wGNote.KeyWord;
                wGNewNote.ID = Guid.NewGuid();
                wGNewNote.Name = wGNote.Name;

                wGNewNote.PageCount = (UInt32)wGPages.Pages.Count;

                wfRet = WorldnoteFile.WNFileBuilderOpen(wGNewNote, ref builderEW);

            }
            // A builder that cannot be opened ends the run with INTERNAL_FAIL before any page is
            // read.
            if (wfRet != WorldnoteFile.WFCnvErr.WF_CNV_ERR_NONE)
            {
                smeSuccess = SMErr.INTERNAL_FAIL;
                return;
            }
            smeSuccess = GetPagesInfo(out lPageIDs, out iPageCount, out gBelongNoteID);
            if (smeSuccess != SMErr.SUCCESS)
            {
                return;
            }


            // As in the JPEG path, the length of the ID list is the count that is trusted.
            if (iPageCount != lPageIDs.Count)
                iPageCount = lPageIDs.Count;

            smeSuccess = WriteData(bwWorker, ref builderEW, iPageCount, lPageIDs, gBelongNoteID);
            if (smeSuccess != SMErr.SUCCESS)
            {
                return;
            }

            // WriteData also returns SUCCESS after a cancel. This check then skips closing the
            // builder, so no path is listed and nothing is mailed.
            if (!bwWorker.IsCancel)
            {
                DateTime dt = System.DateTime.Now;
                sGYMDStr = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
                string fname = "[WN_Share]" + sGYMDStr;
                string path = GetSystem().GetProduct().GetPath(ProductFolderID.PFID_AIEMTMP) + "Temp\\" + fname + ".wnxf";

                // Closing the builder writes the file. Only a successful close adds the path to
                // lGFilePath; a failure reports SAVE_FAIL with nothing to delete.
                wfRet = WorldnoteFile.WNFileBuilderClose(builderEW, path);
                if (wfRet == WorldnoteFile.WFCnvErr.WF_CNV_ERR_NONE)
                {
                    System.Threading.Thread.Sleep(50);
                    m_bwImport.IsFinish = true;
                    smeSuccess = SMErr.SUCCESS;
                    lGFilePath.Add(path);
                    return;
                }

                smeSuccess = SMErr.SAVE_FAIL;
                return;
            }
        }

        /// <summary>
        /// Writes each page into the open builder: the page, its first track and all of its
        /// recognition results. In subset mode the page, track and results get fresh IDs tied to
        /// wGNewNote. A cancel breaks the loop and still returns SUCCESS; the caller checks
        /// IsCancel.
        /// </summary>
        private SMErr WriteData(BackgroundWorkerEx bwWorker, ref Exchange.Builder exNote, int iPageCount, List<Guid> lPageIDs, Guid gBelongNoteID)
        {
            int iCount = 0;
            bool[] bIsReport = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                bIsReport[i] = false;
            }
            WNBPage pageOut = null;
            WNBTrack trackOut = null;
            WNBTracksInfo trackinfoOut = null;

            // recogResult is reused for every page and emptied at the top of each iteration, so
            // one page's results never carry into the next.
            WNBRecogResults recogResult = new WNBRecogResults();
            WorldnoteFile.WFCnvErr wfRet;
            PBRecogsInfo recogsinfo = null;
            WNBRecogResult recog = null;


            ePBCtrlReturn pbError;
            string sTempPath = GetSystem().GetProduct().GetPath(ProductFolderID.PFID_AIEMTMP) + "Temp\\";

            int resultCount = 0;
            for (int i = 0; i < iPageCount; i++)
            {

                if (bwWorker.CancellationPending)
                {
                    bwWorker.IsCancel = true;
                    break;
                }

                //暂停功能
                while (bwWorker.IsSuspend)
                {
                    System.Threading.Thread.Sleep(55);
                }
                resultCount = recogResult.Results.Count;
                if (resultCount > 0)
                {
                    for (int j = 0; j < resultCount; j++)
                    {
                        recogResult.Results.RemoveAt(0);
                    }
                }
                if (wGNote != null && wGPages == null)
                {
                    pbError = wnbpGManager.getPage(wGNote.ID, lPageIDs[i], ref pageOut);
                    if (pbError != ePBCtrlReturn.NormalEnd)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getPage fail");
                        smeSuccess = SMErr.PAGE_NOT_EXIST;
                        return smeSuccess;
                    }

                    //5 getTracksInfo
                    if (trackinfoOut != null)
                    {

                        int jishu1 = trackinfoOut.Tracks.Count;
                        if (jishu1 > 0)
                        {
                            for (int jild = 0; jild < jishu1; jild++)
                            {
                                trackinfoOut.Tracks.RemoveAt(0);
                            }
                        }
                    }
                    pbError = wnbpGManager.getTracksInfo(wGNote.ID, lPageIDs[i], ref trackinfoOut);
                    if (pbError != ePBCtrlReturn.NormalEnd)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTracksInfo fail");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }

                    //6 getTrack
                    if (trackinfoOut.Tracks.Count > 0)
                    {
                        pbError = wnbpGManager.getTrack(wGNote.ID, lPageIDs[i], trackinfoOut.Tracks[0].ID, ref trackOut);
                        if (pbError != ePBCtrlReturn.NormalEnd)
                        {
                            GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTrack fail");
                            smeSuccess = SMErr.GET_TRACK_FAIL;
                            return smeSuccess;
                        }
                    }
                    else
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "Tracks = 0");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }
                    recogResult.BelongPageID = lPageIDs[i];
                    // If getRecogsInfo fails, the page is written with no recognition results. A
                    // failure on any single getRecog aborts the export with INTERNAL_FAIL.
                    pbError = wnbpGManager.getRecogsInfo(wGNote.ID, lPageIDs[i], ref recogsinfo);
                    if (pbError == ePBCtrlReturn.NormalEnd)
                    {
                        for (int ih = 0; ih < recogsinfo.Recogs.Count; ih++)
                        {
                            pbError = wnbpGManager.getRecog(wGNote.ID, lPageIDs[i], recogsinfo.Recogs[ih].ID, ref recog);
                            if (pbError != ePBCtrlReturn.NormalEnd)
                            {
                                GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getRecog fail");
                                smeSuccess = SMErr.INTERNAL_FAIL;
                                return smeSuccess;
                            }
                            recogResult.Results.Add(recog);
                        }
                    }
                }
                else
                {
                    pbError = wnbpGManager.getPage(gBelongNoteID, lPageIDs[i], ref pageOut);
                    if (pbError != ePBCtrlReturn.NormalEnd)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getRecog fail");
                        smeSuccess = SMErr.PAGE_NOT_EXIST;
                        return smeSuccess;
                    }
                    //5 getTracksInfo

                    if (trackinfoOut != null)
                    {

                        int jishu2 = trackinfoOut.Tracks.Count;
                        if (jishu2 > 0)
                        {
                            for (int jild = 0; jild < jishu2; jild++)
                            {
                                trackinfoOut.Tracks.RemoveAt(0);
                            }
                        }
                    }
                    pbError = wnbpGManager.getTracksInfo(gBelongNoteID, lPageIDs[i], ref trackinfoOut);
                    if (pbError != ePBCtrlReturn.NormalEnd)
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTracksInfo fail");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }

                    //6 getTrack
                    if (trackinfoOut.Tracks.Count > 0)
                    {
                        pbError = wnbpGManager.getTrack(gBelongNoteID, lPageIDs[i], trackinfoOut.Tracks[0].ID, ref trackOut);
                        if (pbError != ePBCtrlReturn.NormalEnd)
                        {
                            GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getTrack fail");
                            smeSuccess = SMErr.GET_TRACK_FAIL;
                            return smeSuccess;
                        }
                    }
                    else
                    {
                        GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "Tracks = 0");
                        smeSuccess = SMErr.GET_TRACK_INFO_FAIL;
                        return smeSuccess;
                    }

                    // The copied page gets a new ID and is re-parented to wGNewNote. recogResult
                    // and the track are pointed at the new page ID before writing.
                    pageOut.ID = Guid.NewGuid();
                    pageOut.BelongNoteID = wGNewNote.ID;//updata belong page id
                    recogResult.BelongPageID = pageOut.ID;//updata recog id
                    trackOut.ID = Guid.NewGuid();
                    trackOut.BelongPageID = pageOut.ID;

                    pbError = wnbpGManager.getRecogsInfo(gBelongNoteID, lPageIDs[i], ref recogsinfo);
                    if (pbError == ePBCtrlReturn.NormalEnd)
                    {
                        for (int ih = 0; ih < recogsinfo.Recogs.Count; ih++)
                        {
                            pbError = wnbpGManager.getRecog(gBelongNoteID, lPageIDs[i], recogsinfo.Recogs[ih].ID, ref recog);
                            if (pbError != ePBCtrlReturn.NormalEnd)
                            {
                                GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getRecog fail");
                                smeSuccess = SMErr.INTERNAL_FAIL;
                                return smeSuccess;
                            }
                            // Each copied recognition result also gets a fresh ID before it is
                            // added.
                            recog.ID = Guid.NewGuid();
                            recogResult.Results.Add(recog);
                        }
                    }
                    // Stores the new page ID back into the list; the assignment below then leaves
                    // pageOut.ID unchanged in both modes.
                    lPageIDs[i] = pageOut.ID;//update Page ID
                }


                if (wGNote != null)
                {
                    pageOut.ID = lPageIDs[i];
                }
                // A write failure clears the builder and ends the run with INTERNAL_FAIL.
                wfRet = WorldnoteFile.WNFileBuilderWrite(exNote, pageOut, trackOut, recogResult, sTempPath);
                if (wfRet != WorldnoteFile.WFCnvErr.WF_CNV_ERR_NONE)
                {
                    exNote.Clear();
                    pageOut = null;
                    recogResult = null;
                    smeSuccess = SMErr.INTERNAL_FAIL;
                    GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "WNFileBuilderWrite fail");
                    return smeSuccess;
                }
                // Same once-per-percent progress scheme as the other export loops.
                iCount = (int)(((float)(i + 1) / iPageCount) * 100);
                if (iCount > 0 && iCount <= 100 && bIsReport[iCount - 1] == false)
                {
                    bIsReport[iCount - 1] = true;
                    bwWorker.ReportProgress(iCount);
                }
            }
            return SMErr.SUCCESS;
        }

        /// <summary>
        /// Produces the page IDs to export. Whole-note mode reads them from the note's page info,
        /// and gBelongNoteID is only filled in subset mode. iPageCount may differ from the list
        /// length in whole-note mode, so callers replace it with lPageIDs.Count. Failures are both
        /// returned and written into smeSuccess.
        /// </summary>
        private SMErr GetPagesInfo(out List<Guid> lPageIDs, out int iPageCount, out Guid gBelongNoteID)
        {
            lPageIDs = null;
            gBelongNoteID = new Guid();
            iPageCount = 0;

            if (wGNote != null && wGPages == null)
            {
                iPageCount = (int)wGNote.PageCount;
                WNBPagesInfo pagesinfoOut = null;
                ePBCtrlReturn pbError = wnbpGManager.getPagesInfo(wGNote.ID, ref pagesinfoOut);
                if (pbError != ePBCtrlReturn.NormalEnd)
                {
                    GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "getPagesInfo fail");
                    smeSuccess = SMErr.GETPAGESINFO_FAIL;
                    return smeSuccess;
                }

                lPageIDs = new List<Guid>();
                foreach (WNBPageBase p in pagesinfoOut.Pages)
                {
                    lPageIDs.Add(p.ID);
                }
            }
            else if (wGPages != null)
            {
                // The subset's first page names the source note, so an empty subset cannot be
                // handled here.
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
                GetSystem().WriteLog("SendMailDlg", LOG_LEVEL.ERROR, "parameter err");
                smeSuccess = SMErr.PARAMETER_ERR;
                return smeSuccess;
            }
            return SMErr.SUCCESS;
        }

        /// <summary>
        /// Runs on the UI thread. It shows the percentage, and at 100 switches the text to the
        /// sending message and disables Cancel, because every page is written by then.
        /// </summary>
        private void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ShowInfo_Label.Content = e.ProgressPercentage.ToString()+"%";
            progressBar1.Value = e.ProgressPercentage;

            if (e.ProgressPercentage == 100)
            {
                ShowInfos.Text = GetString(MLG_WNAIEFUNC.strID.ID_MAIL_SENDING);
                Cancel_btn.IsEnabled = false;
            }
        }

        private delegate void backgroundWorker_DoWorkDelegate_DeleteFile(List<string> lPath);
        /// <summary>
        /// Deletes every listed file. Each failure is swallowed separately, so one locked or
        /// missing file does not stop the rest.
        /// </summary>
        void backgroundWorker_DoWorkDelegateMethod_DeleteFile(List<string> lPath)
        {
            foreach (string path in lPath)
            {
                try
                {
                    System.IO.File.Delete(path);
                }
                catch { }
            }
        }
        private void SendMailThread()
        {
            GetSystem().SendMail(m_sMailTitle, lGFilePath);
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns. On SUCCESS with files and no cancel, it
        /// mails them under the note name, or under "name-N" when a single page was chosen; for
        /// example, "Notes-3" for the third page. Deletion is queued through BeginInvoke, so it
        /// runs after this handler. Every outcome ends with Close().
        /// </summary>
        private void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (smeSuccess == SMErr.SUCCESS)
            {
                if (lGFilePath.Count > 0 && !m_bwImport.IsCancel)
                {
                    string titleStr = wGNote.Name;
                    if (wGPages != null && wGPages.Pages.Count == 1)
                    {
                        titleStr = wGNote.Name + "-" + GetPageNumber(wGNote, wGPages);
                    }
                    GetSystem().SendMail(titleStr, lGFilePath);
                    object[] arg ={ lGFilePath };
                    Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_DeleteFile(backgroundWorker_DoWorkDelegateMethod_DeleteFile), arg);
                }
                

            }
            else
            {
                object[] arg ={ lGFilePath };
                Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate_DeleteFile(backgroundWorker_DoWorkDelegateMethod_DeleteFile), arg);

                // No error box is shown when the run ended because the user cancelled.
                if (!m_bwImport.IsCancel)
                {
                    string sMessage = GetString(MLG_WNAIEFUNC.strID.ID_MAIL_SEND_FAIL);
                    string sTitle = GetString(MLG_WNAIEFUNC.strID.ID_ERROR);
                    GetSystem().ShowMessageBox(sMessage, sTitle, MessageBoxButton.OK, this, MessageBoxImage.None);
                }
            }
            Close();
        }
        /// <summary>
        /// Returns the 1-based position of the single selected page in the note's page order, or 0
        /// when more than one page is selected, the lookup fails, or the page is not found.
        /// </summary>
        private int GetPageNumber(WNBNote wNote, WNBPagesInfo wPages)
        {
            WNBPagesInfo pinfo = null;
            ePBCtrlReturn pbe = ePBCtrlReturn.NormalEnd;
            int n = 0;

            if (wPages != null)
            {
                if (wPages.Pages.Count == 1)
                {
                    pbe = GetSystem().GetGrobalFileSystem().getPagesInfo(wNote.ID, ref pinfo);
                    if (pbe == ePBCtrlReturn.NormalEnd && pinfo.Pages != null)
                    {
                        int i = 0;
                        foreach (WNBPageBase page in pinfo.Pages)
                        {
                            i++;
                            if (page.ID == wGPages.Pages[0].ID)
                            {
                                n = i;
                                break;
                            }
                        }
                    }
                }
            }

            return n;
        }
        /// <summary>
        /// While an export runs with no cancel pending, the close is held and the worker is
        /// suspended during the prompt. Yes cancels the worker and lets the window close; No
        /// resumes it and keeps the window open. Once a cancel is pending, closing goes through
        /// without asking.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_bwImport.IsBusy)
            {
                if (!m_bwImport.CancellationPending)
                {
                    e.Cancel = true;
                    // Suspending first makes the export loops wait in their sleep loop while the
                    // dialog is open.
                    m_bwImport.IsSuspend = true;
                    string sMessage = GetString(MLG_WNAIEFUNC.strID.ID_MAIL_CANCEL);
                    string sTitle = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    MessageBoxResult result = GetSystem().ShowMessageBox(sMessage, sTitle, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        m_bwImport.IsCancel = true;
                        // IsSuspend must be cleared after CancelAsync, or the worker would stay in
                        // its sleep loop and never reach the CancellationPending check.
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
        }
        private void Window_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Locks the choice of format and the OK button, so only one export runs per dialog. A null
        /// IsChecked counts as unchecked, and with neither PDF nor image selected the WNXF format
        /// is used.
        /// </summary>
        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            SelectGroup.IsEnabled = false;
            if (this.MAIL_PDF.IsChecked.GetValueOrDefault() && this.MAIL_PDF.IsChecked.HasValue)
            {
                sGSendType = SendType.PDF;
            }
            else if (this.MAIL_IAMGE.IsChecked.GetValueOrDefault() && this.MAIL_IAMGE.IsChecked.HasValue)
            {
                sGSendType = SendType.JPEG;
            }
            else
            {
                sGSendType = SendType.WNXF;
            }

            OK_btn.IsEnabled = false;
            progressBar1.Visibility = System.Windows.Visibility.Visible;
            // The worker is passed as its own argument because DoWork reads it from e.Argument.
            m_bwImport.RunWorkerAsync(m_bwImport);
        }
        /// <summary>
        /// While an export runs, this asks the same question as Window_Closing with the worker
        /// suspended. On Yes, Close() reaches Window_Closing with CancellationPending already set,
        /// so the user is not asked again. When idle, the dialog just closes.
        /// </summary>
        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {

            if (m_bwImport.IsBusy)
            {
                m_bwImport.IsSuspend = true;
                string sMessage = GetString(MLG_WNAIEFUNC.strID.ID_MAIL_CANCEL);
                string sTitle = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                MessageBoxResult result = GetSystem().ShowMessageBox(sMessage, sTitle, MessageBoxButton.YesNo, this, MessageBoxImage.None);
                if (result == MessageBoxResult.Yes)
                {
                    m_bwImport.IsCancel = true;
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
    }
}
