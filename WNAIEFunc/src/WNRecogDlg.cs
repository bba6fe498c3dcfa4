/*
 * Runs handwriting recognition over a rectangle of one page's stored ink and saves the result in a
 * dialog that shows progress and closes itself when the work ends. A constructor gathers the note
 * and page IDs, the recognizer, the file manager and the image library. `Window_Loaded` then
 * starts a background worker. `m_bwImport_DoWork` loads the page and its first track, scales the
 * rectangle, picks a recognizer call by charset, then stores the result and a cropped ink image.
 * The worker reports its outcome only through `m_rSuccess`, which `m_bwImport_RunWorkerCompleted`
 * turns into a message before closing.
 */
namespace WNAIEFunc
{
  using System;
  using System.CodeDom.Compiler;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Ink;
  using System.Windows.Media.Animation;
  using System.ComponentModel;
  using WNBaseObject;
  using ObroTix;
  using WelvaDex;
  using WNBUtility;
  ///<summary>
  /// WNRecogDlg.xaml 的互動邏輯
  ///</summary>
    public partial class WNRecogDlg : System.Windows.Window {
        /// <summary>
        /// Outcome codes held in `m_rSuccess`; the completion handler shows a distinct message only
        /// for SUCCESS, NO_WORD and DB_FAIL, and treats every other value as a generic failure.
        /// </summary>
        public enum RecogErr
        {
            SUCCESS = 0,
            /// <summary>
            /// Alias with the same value as SUCCESS, so the two compare equal.
            /// </summary>
            NoError = SUCCESS,
            DB_FAIL = 1,
            IMAGE_SAVE_FAIL = 2,
            RECOG_LIB_ERR = 3,
            PARAMETER_ERR = 4,
            NO_WORD = 5,
            NONE = 6
        };
        #region Variable Declare

        /// <summary>
        /// Set from the new result's ID just before it is saved, so it holds a value even when
        /// saving the record or image later fails.
        /// </summary>
        public Guid m_gRecogID;
        /// <summary>
        /// Filled by the recognizer through a ref argument on the worker thread; callers can read
        /// it after the dialog closes.
        /// </summary>
        public WNBRecogResult m_wResult;
        private ppRecog rRecogLib;
        private ppJPG m_jJpgLib;
        private WNBGrobalFileManager m_wnbpGManager;
        private BackgroundWorkerEx m_bwImport;

        private WNBRectangle m_wRect;

        MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();

        /// <summary>
        /// Starts as NONE, is set to SUCCESS by both constructors, and is then overwritten by the
        /// worker with the final outcome.
        /// </summary>
        public RecogErr m_rSuccess = RecogErr.NONE;
        Guid m_gPageID;
        Guid m_gNoteID;

        WNBaseObject.EMRecogCharset m_cLanguage = EMRecogCharset.Chinese_Word;
        #endregion

        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }

        /// <summary>
        /// Recognizes ink on an explicitly named note and page.
        /// </summary>
        public WNRecogDlg(Guid gNoteID, Guid gPageID, WNBRectangle wRect, EMRecogCharset cLanguage)
        {
            this.InitializeComponent();
            m_gPageID = gPageID;
            m_gNoteID = gNoteID;
            rRecogLib = GetSystem().GetRecog();
            m_wnbpGManager = GetSystem().GetGrobalFileSystem();
            m_jJpgLib = GetSystem().GetJpgLib();
            m_wRect = wRect;
            SetRecognType(cLanguage);
            m_cLanguage = cLanguage;
            m_rSuccess = RecogErr.SUCCESS;
        }
        /// <summary>
        /// Same setup as the other constructor, except the note and page are whichever ones the
        /// global file manager currently has selected.
        /// </summary>
        public WNRecogDlg(WNBRectangle wRect, EMRecogCharset cLanguage)
        {
            this.InitializeComponent();
            rRecogLib = GetSystem().GetRecog();
            m_wnbpGManager = GetSystem().GetGrobalFileSystem();
            m_gPageID = GetSystem().GetGrobalFileSystem().SelectedPage.ID;
            m_gNoteID = GetSystem().GetGrobalFileSystem().SelectedNote.ID;
            m_jJpgLib = GetSystem().GetJpgLib();
            m_wRect = wRect;
            SetRecognType(cLanguage);
            m_cLanguage = cLanguage;
            m_rSuccess = RecogErr.SUCCESS;
        }

        /// <summary>
        /// Only the three plain word charsets configure the recognizer's language here; other
        /// charsets pick their engine later in `m_bwImport_DoWork`.
        /// </summary>
        private void SetRecognType(EMRecogCharset cLanguage)
        {
            if (cLanguage == EMRecogCharset.Chinese_Word
                || cLanguage == EMRecogCharset.English_Word
                || cLanguage == EMRecogCharset.Japanese_Word)
            {
                rRecogLib.SetRecognType(ppRecog.GetLanguageType(cLanguage));
            }
        }
        #region Event Handler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Signals a busy state; the matching `false` call is made in the completion handler,
            // which runs on every path that starts the worker.
            GetSystem().GetEvent().NotifyDownloading(this, true);


            m_bwImport = new BackgroundWorkerEx();
            m_bwImport.WorkerReportsProgress = true;
            m_bwImport.WorkerSupportsCancellation = true;
            m_bwImport.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            m_bwImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);


            if (m_rSuccess == RecogErr.SUCCESS)
            {
                // The worker passes itself as the argument, and `DoWork` does nothing unless it
                // receives a `BackgroundWorkerEx`.
                m_bwImport.RunWorkerAsync(m_bwImport);
            }
            else
            {
                Close();
            }
        }
        #endregion
        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }
        /// <summary>
        /// Looks up a localized UI string by numeric ID, turns literal "\r\n" sequences into real
        /// line breaks, and falls back to the enum name when the lookup is empty, or to "" when no
        /// system object exists.
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WNSystem.GetSystem() != null)
            {
                string szData = WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNBUtility.WNUtility.ReplaceString(@"\r\n", "\r\n", ref szData);

                if (!string.IsNullOrEmpty(szData))
                {
                    return szData;
                }
                else
                    return sID.ToString();
            }
            return "";
        }
        public bool RecogIsSuccess()
        {
            if (m_rSuccess == RecogErr.SUCCESS)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Scales a rectangle by the page size against the fixed 2480×3508 reference. The first
        /// branch sets both factors to the larger of width/2480 and height/3508, so the later
        /// branch always uses one uniform factor. For example, a 4960×3508 page gives rx=2 and
        /// ry=1; sx=0.5 ≤ sy=1, so ry becomes 2, and a left edge of 100 maps to 200. Results are
        /// truncated to int.
        /// </summary>
        private void ModifyRect(WNBPage wtpPage, WNBRectangle wRect, out WNBRectangle wMRect)
        {
            wMRect = new WNBRectangle();
            double rx = wtpPage.Width / 2480.0;
            double ry = wtpPage.Height / 3508.0;
            double sx = 2480.0 / wtpPage.Width;
            double sy = 3508.0 / wtpPage.Height;
            if (sx <= sy)
            {
                ry = rx;
            }
            else
            {
                rx = ry;
            }
            if (rx <= ry)
            {
                wMRect.right = (int)(wRect.right * rx);
                wMRect.left = (int)(wRect.left * rx);
                wMRect.buttom = (int)(wRect.buttom * rx);
                wMRect.top = (int)(wRect.top * rx);
            }
            else
            {
                wMRect.right = (int)(wRect.right * ry);
                wMRect.left = (int)(wRect.left * ry);
                wMRect.buttom = (int)(wRect.buttom * ry);
                wMRect.top = (int)(wRect.top * ry);
            }
        }
        /// <summary>
        /// Empties any passed-in track list, reloads the page's track list, then fetches only the
        /// first track in full. A failed lookup and an empty list both return DB_FAIL, and in those
        /// cases `wTrack` stays null.
        /// </summary>
        private RecogErr GetPageTrack(Guid gNoteID, Guid gPageID, ref WNBTracksInfo wTrackInfo, out WNBTrack wTrack)
        {
            ePBCtrlReturn ctrlRturn = ePBCtrlReturn.UnknownError;
            wTrack = null;
            if (wTrackInfo != null)
            {
                int count = wTrackInfo.Tracks.Count;
                // Removes index 0 once per original item, so the list is empty before it is
                // refilled.
                for (int i = 0; i < count; i++)
                {
                    wTrackInfo.Tracks.RemoveAt(0);
                }
            }
            ctrlRturn = m_wnbpGManager.getTracksInfo(gNoteID, gPageID, ref wTrackInfo);
            if (ctrlRturn != ePBCtrlReturn.Success)
            {
                GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, "getTracksInfo fail");
                return RecogErr.DB_FAIL;
            }
            else
            {
                if (wTrackInfo.Tracks.Count > 0)
                {
                    ctrlRturn = m_wnbpGManager.getTrack(gNoteID, gPageID, wTrackInfo.Tracks[0].ID, ref wTrack);

                    if (ctrlRturn != ePBCtrlReturn.Success)
                    {
                        GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, "getTracksInfo fail");
                        return RecogErr.DB_FAIL;
                    }
                }
                else
                {
                    GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, "Tracks = 0");
                    return RecogErr.DB_FAIL;
                }
            }
            return RecogErr.SUCCESS;
        }

        #region Thread DoWork
        /// <summary>
        /// Runs on the background worker thread. Each early return leaves its error code in
        /// `m_rSuccess`, which is the only way the result reaches the completion handler.
        /// </summary>
        private void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerEx bwPublish = e.Argument as BackgroundWorkerEx;


            if (bwPublish != null)
            {
                ppRecog.RecogCnvErr rRecogErr;
                ePBCtrlReturn ctrlRturn = ePBCtrlReturn.Success;

                ppJPG.ppJPGEErr jpgErr = ppJPG.ppJPGEErr.SUCCESS;

                WNBPage wtpPage = null;
                WNBTracksInfo wTrackInfo = null;
                WNBTrack wTrack = null;
                WNBRectangle wRect = null;
                WNBRectangle wMRect = null;




                #region add recog
                ctrlRturn = m_wnbpGManager.getPage(m_gNoteID, m_gPageID, ref wtpPage);
                if (ctrlRturn != ePBCtrlReturn.Success)
                {
                    GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, "getPage fail");
                    m_rSuccess = RecogErr.DB_FAIL;
                    return;
                }

                m_rSuccess = GetPageTrack(m_gNoteID, m_gPageID, ref wTrackInfo, out wTrack);
                if (m_rSuccess != RecogErr.SUCCESS)
                {
                    GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, "getTrack fail");
                    // Any failure from `GetPageTrack` is reported as DB_FAIL, whatever code it
                    // returned.
                    m_rSuccess = RecogErr.DB_FAIL;
                    return;
                }

                if (ctrlRturn == ePBCtrlReturn.Success)
                {
                    // Direction or status code from the recognizer; it stays -1 unless a branch
                    // sets it, and it is logged when recognition fails.
                    int nDir = -1;

                    ModifyRect(wtpPage, m_wRect, out wMRect);
                    // Straightforward_Word always uses the other-language engine with the fixed
                    // locale 1033. The three word charsets use in-frame recognition.
                    // English_PowerWord uses the JP in-frame variant. Every other charset needs a
                    // non-zero LCID, or the worker stops with RECOG_LIB_ERR.
                    if (m_cLanguage == EMRecogCharset.Straightforward_Word)
                    {
                        nDir = 0;
                        int locale = 1033;
                        rRecogErr = rRecogLib.RecogOtherLanguage(locale, wMRect, wTrack.points, ref m_wResult, ref wRect);
                    }
                    else if (m_cLanguage == EMRecogCharset.Chinese_Word ||
                        m_cLanguage == EMRecogCharset.English_Word ||
                        m_cLanguage == EMRecogCharset.Japanese_Word)
                    {
                        ppRecog.GetLCID();
                        rRecogErr = rRecogLib.RecognitionInFrame(wMRect, wTrack.points, ref m_wResult, ref wRect, ref nDir);
                    }
                    else if (m_cLanguage == EMRecogCharset.English_PowerWord)
                    {
                        rRecogErr = rRecogLib.RecognitionInFrameJP(wMRect, wTrack.points, ref m_wResult, ref wRect, ref nDir);
                    }
                    else
                    {
                        int locale = ppRecog.GetLCID();
                        if (locale != 0)
                        {
                            nDir = 0;
                            rRecogErr = rRecogLib.RecogOtherLanguage(locale, wMRect, wTrack.points, ref m_wResult, ref wRect);
                        }
                        else
                        {
                            m_rSuccess = RecogErr.RECOG_LIB_ERR;
                            return;
                        }
                    }

                    if (rRecogErr == ppRecog.RecogCnvErr.SUCCESS)
                    {
                        // A successful call can still yield no result object or no lines, and both
                        // cases are reported as NO_WORD.
                        if (m_wResult == null)
                        {
                            m_rSuccess = RecogErr.NO_WORD;
                            return;
                        }
                        if (m_cLanguage == EMRecogCharset.Chinese_Word ||
                            m_cLanguage == EMRecogCharset.English_Word ||
                            m_cLanguage == EMRecogCharset.Japanese_Word)
                        {
                            m_wResult.RecogCharset = m_cLanguage;
                        }
                        else
                        {
                            m_wResult.RecogCharset = WNBaseObject.EMRecogCharset.Chinese_Word;//To repair bug: When result's RecogCharset is "only one word",after saving and exiting the program,the result will be gone.
                        }
                        if (m_wResult.Lines.Count < 1)
                        {
                            m_rSuccess = RecogErr.NO_WORD;
                            return;
                        }
                        // `wRect` is the frame returned by the recognizer, not the requested
                        // rectangle; it is used both as the stored frame and as the crop area for
                        // the image.
                        m_wResult.FullFrame = wRect;
                        // The crop path is derived from the result's own ID, so it must be set
                        // before `addRecog` stores the result.
                        m_wResult.CropImageFile = WNBNotes.GetRecogResultPath(m_gNoteID, m_gPageID, m_wResult.ID, false) + "PartInk.png";
                        m_gRecogID = m_wResult.ID;

                        // If there is no file manager, nothing is saved and `m_rSuccess` keeps the
                        // SUCCESS value it received from `GetPageTrack`.
                        if (m_wnbpGManager != null)
                        {

                            m_wResult.BelongTrackID = wTrack.ID;
                            ctrlRturn = m_wnbpGManager.addRecog(m_gNoteID, m_gPageID, m_wResult);
                            if (ctrlRturn == ePBCtrlReturn.Success)
                            {
                                // The image is written only after the record has been added, so an
                                // image failure leaves the stored record in place and reports
                                // IMAGE_SAVE_FAIL.
                                jpgErr = m_jJpgLib.GetPartInkPng(wtpPage, wTrack, m_wResult.CropImageFile, wRect, m_wResult);
                                if (jpgErr != ppJPG.ppJPGEErr.SUCCESS)
                                {
                                    GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, jpgErr.ToString());
                                    m_rSuccess = RecogErr.IMAGE_SAVE_FAIL;
                                    return;
                                }
                                m_rSuccess = RecogErr.SUCCESS;
                            }
                            else
                            {
                                GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, ctrlRturn.ToString());
                                m_rSuccess = RecogErr.DB_FAIL;
                                return;
                            }
                        }
                    }
                    else
                    {
                        GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, rRecogErr.ToString() + " Code = " + nDir);
                        m_rSuccess = RecogErr.RECOG_LIB_ERR;
                        return;
                    }
                }
                #endregion
                else
                {
                    GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, "DB_FAIL");
                    m_rSuccess = RecogErr.DB_FAIL;
                }
            }
        }
        #endregion

        #region Thread Complete
        /// <summary>
        /// An exception thrown in the worker overrides any earlier code with RECOG_LIB_ERR. Success
        /// only updates the label. Every other outcome opens a message box with the dialog as its
        /// owner, and the dialog then clears the busy state and closes.
        /// </summary>
        private void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                GetSystem().WriteLog("RecogDlg", LOG_LEVEL.DEBUG, e.Error.ToString());
                m_rSuccess = RecogErr.RECOG_LIB_ERR;
            }
            string szCaption = "";
            string szText = "";
            switch (m_rSuccess)
            {
                case RecogErr.SUCCESS:
                    Reconging_label.Content = GetString(MLG_WNAIEFUNC.strID.ID_RECOG_SUCCESS);
                    break;
                case RecogErr.NO_WORD:
                    szCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    szText = GetString(MLG_WNAIEFUNC.strID.ID_RECOG_NOWORD);
                    break;
                case RecogErr.DB_FAIL:
                    szCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    szText = GetString(MLG_WNAIEFUNC.strID.ID_RECOG_WRITE_FAIL);
                    break;
                // IMAGE_SAVE_FAIL, RECOG_LIB_ERR, PARAMETER_ERR and NONE all land here; only this
                // branch and SUCCESS change the label text.
                default:
                    szCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                    szText = GetString(MLG_WNAIEFUNC.strID.ID_RECOG_UNSUCCESS);
                    Reconging_label.Content = GetString(MLG_WNAIEFUNC.strID.ID_RECOG_UNSUCCESS);
                    break;
            }
            if (m_rSuccess != RecogErr.SUCCESS)
            {
                GetSystem().ShowMessageBox(szText, szCaption, MessageBoxButton.OK, this, MessageBoxImage.None);
            }
            GetSystem().GetEvent().NotifyDownloading(this, false);
            this.Close();

        }

        #endregion
    }
}
