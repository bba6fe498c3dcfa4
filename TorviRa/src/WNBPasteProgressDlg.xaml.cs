/*
 * Runs a page paste, a page cut or a note copy on a BackgroundWorker while a progress bar and a
 * percent label track it, then closes itself. The caller sets DoAction, iPageNum, iNoteNum and
 * iPageIndex before the window loads, and reads bSuccess after it closes. Window_Loaded starts the
 * worker. Page operations report through ReportProgress. Note copy instead listens to the global
 * file-copy progress event and marshals each update onto the UI thread with
 * Dispatcher.BeginInvoke, adding up finished pages in m_PageCounter. The completion handler
 * removes that listener and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using WNBaseObject;
using WelvaDex;
using WNBUtility;
using System.Runtime.InteropServices;
namespace TorviRa
{
    /// <summary>
    /// Interaction logic for WNBPasteProgressDlg.xaml
    /// </summary>
    public partial class WNBPasteProgressDlg : Window
    {
        #region Member Variables
        /// <summary>
        /// Written on the worker thread. It becomes true only when an operation branch finishes its
        /// loop; a null selection or an unknown action leaves it false.
        /// </summary>
        private bool m_bSuccess = false;
        /// <summary>
        /// For NOTE_COPY this must equal the number of selected note IDs, or the copy is refused
        /// and an error is logged.
        /// </summary>
        private int m_iNoteNum = 0;
        /// <summary>
        /// Used as the bar maximum and the percentage divisor in every mode. For page paste and
        /// page cut it must also equal the number of selected page IDs.
        /// </summary>
        private int m_iPageNum = 0;
        private ProgressAction m_Action = ProgressAction.PAGE_PASTE;
        /// <summary>
        /// Pages go in at m_iPageIndex + 1, so the default of -1 targets position 0.
        /// </summary>
        private int m_iPageIndex = -1;
        /// <summary>
        /// Pages already finished by earlier notes during NOTE_COPY. Each note's own current count
        /// is added to it so the bar keeps rising across notes.
        /// </summary>
        private int m_PageCounter = 0;
        #endregion
        #region Private Methods
        /// <summary>
        /// Returns whatever WNSystem.GetSystem() gives, null included.
        /// </summary>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
            {
                return WNSystem.GetSystem();
            }
            else return null;
        }
        #endregion
        #region Properties
        public bool bSuccess
        {
            get
            {
                return m_bSuccess;
            }
        }
        public int iNoteNum
        {
            get
            {
                return m_iNoteNum;
            }
            set
            {
                m_iNoteNum = value;
            }
        }
        public int iPageNum
        {
            get
            {
                return m_iPageNum;
            }
            set
            {
                m_iPageNum = value;
            }
        }
        public ProgressAction DoAction
        {
            get
            {
                return m_Action;
            }
            set
            {
                m_Action = value;
            }
        }
        public int iPageIndex
        {
            get
            {
                return m_iPageIndex;
            }
            set
            {
                m_iPageIndex = value;
            }
        }

        #endregion
        #region Constructor
        public WNBPasteProgressDlg()
        {

            InitializeComponent();

        }
        #endregion
        #region Event Definitions

        /// <summary>
        /// Handles the global copy-progress event during NOTE_COPY. The array follows the
        /// delegate's parameter order because BeginInvoke passes its items positionally, and it
        /// queues the UI update without waiting for it.
        /// </summary>
        private void WNBPasteProgressDlg_OnFilCopyProgressChange(object sender, FileCtrlProgressChangeArgs e)
        {

            object[] parameters = { e.iCurrent, e.iTotal, e.eProgMsg };
            //BeginInvoke說明：以異步方式在擁有該控件的基礎窗口句柄的線程上執行指定的委托。
            this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate(backgroundWorker_DoWorkDelegateMethod), parameters);

        }
        #endregion

        /// <summary>
        /// Its signature must match the order of the parameters array built in the copy-progress
        /// handler.
        /// </summary>
        private delegate void backgroundWorker_DoWorkDelegate(int iCurrent, int iTotal, eProgressMsg eMsg);

        /// <summary>
        /// Runs on the UI thread. For example, if an earlier 3-page note has finished (counter 3)
        /// and the next note reports iCurrent 1 with m_iPageNum 5, the bar shows 4 and the label
        /// shows 80%.
        /// </summary>
        private void backgroundWorker_DoWorkDelegateMethod(int iCurrent, int iTotal, WNBaseObject.eProgressMsg eMsg)
        {
            ProgressBar.Value = iCurrent + m_PageCounter;
            Percent.Content = ((double)(iCurrent + m_PageCounter) / m_iPageNum).ToString("0%");
            if (eMsg == eProgressMsg.COPY_END)
            {
                // The counter advances only on a COPY_END message whose current equals total, so
                // it grows once per completed note.
                if (iCurrent == iTotal) m_PageCounter = m_PageCounter + iTotal;
            }
        }


        #region Backgroud Thread Define
        /// <summary>
        /// The maximum is set before the worker starts. The worker is passed as its own argument so
        /// that DoWork can call ReportProgress on it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ProgressBar.Maximum = m_iPageNum;

            BackgroundWorker m_bwImport = new BackgroundWorker();
            m_bwImport.WorkerReportsProgress = true;
            m_bwImport.WorkerSupportsCancellation = true;
            m_bwImport.ProgressChanged += new ProgressChangedEventHandler(m_bwImport_ProgressChanged);
            m_bwImport.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            m_bwImport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);
            m_bwImport.RunWorkerAsync(m_bwImport);
        }
        /// <summary>
        /// Skipped for NOTE_COPY because that mode is driven by the file-copy event. Here
        /// ProgressPercentage carries a page count rather than a percent, which is why it is
        /// divided by m_iPageNum.
        /// </summary>
        private void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (m_Action != ProgressAction.NOTE_COPY)
            {
                ProgressBar.Value = e.ProgressPercentage;
                Percent.Content = ((double)(e.ProgressPercentage) / m_iPageNum).ToString("0%");
            }
        }
        /// <summary>
        /// Runs off the UI thread. It reads the current page or note selection from the global
        /// object and copies into the selected note in the file system.
        /// </summary>
        private void m_bwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = e.Argument as BackgroundWorker;
            try
            {
                if (bw != null)
                {
                    // Reset so that NOTE_COPY accumulation starts from zero.
                    m_PageCounter = 0;
                    if (m_Action == ProgressAction.PAGE_PASTE)
                    {
                        ViewAction act = GetSystem().GetGlobalObject().WorldNote_PageIDs;
                        if (act != null)
                        {
                            if (act.guids != null && act.guids.Count == m_iPageNum)
                            {
                                int idx = 0;
                                Guid NewPageGuid = new Guid();
                                // Walks the page IDs from last to first, inserting each at the
                                // same position, while idx reports progress counting upward from
                                // 0.
                                for (int i = m_iPageNum; i > 0; i--)
                                {
                                    GetSystem().GetGrobalFileSystem().copyPageTo(act.BelongNoteID, act.guids[i - 1],
                                        GetSystem().GetGrobalFileSystem().SelectedNote.ID,
                                        ref NewPageGuid, m_iPageIndex + 1);
                                    // Reports how many pages were done before this one, so the
                                    // final call below is what brings the bar to its maximum.
                                    bw.ReportProgress(idx);
                                    idx++;
                                }
                                // Force Progerss to 100%
                                bw.ReportProgress(m_iPageNum);
                                m_bSuccess = true;
                            }
                            else
                            {
                                bw.ReportProgress(0);
                                m_bSuccess = false;
                                GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, m_Action.ToString() + " :Error");


                            }
                        }
                    }
                    else if (m_Action == ProgressAction.PAGE_CUT)
                    {
                        ViewAction act = GetSystem().GetGlobalObject().WorldNote_PageIDs;
                        if (act != null)
                        {
                            if (act.guids != null && act.guids.Count == m_iPageNum)
                            {
                                Guid NewPageGuid = new Guid();
                                // Unlike paste, cut walks the IDs in their stored order.
                                for (int i = 0; i < m_iPageNum; i++)
                                {
                                    GetSystem().GetGrobalFileSystem().cutPageTo(act.BelongNoteID, act.guids[i],
                                        GetSystem().GetGrobalFileSystem().SelectedNote.ID,
                                        ref NewPageGuid, m_iPageIndex + 1);
                                    bw.ReportProgress(i);
                                }
                                // Force Progerss to 100%
                                bw.ReportProgress(m_iPageNum);
                                m_bSuccess = true;
                            }
                            else
                            {
                                bw.ReportProgress(0);
                                m_bSuccess = false;

                                GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, m_Action.ToString() + " :Error");


                            }
                        }
                    }
                    else if (m_Action == ProgressAction.NOTE_COPY)
                    {
                        // The listener is attached before the selection is checked. The completion
                        // handler detaches it whenever the action is NOTE_COPY, whichever branch
                        // ran.
                        ViewAction act = GetSystem().GetGlobalObject().WorldNote_NoteIDs;
                        GetSystem().GetEvent().OnFilCopyProgressChange +=
                            new WNBEvent.FileCopyPercentageChanged(WNBPasteProgressDlg_OnFilCopyProgressChange);
                        if (act != null)
                        {
                            if (act.guids != null && act.guids.Count == m_iNoteNum)
                            {
                                List<Guid> guids = act.guids;
                                WNBNote NewNote = new WNBNote();
                                // No ReportProgress here, because the bar moves only through the
                                // copy-progress event.
                                for (int i = 0; i < m_iNoteNum; i++)
                                {
                                    GetSystem().GetGrobalFileSystem().copyNoteTo(guids[i],
                                    ref NewNote);
                                }
                                m_bSuccess = true;

                            }
                            else
                            {
                                bw.ReportProgress(0);
                                m_bSuccess = false;

                                GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, m_Action.ToString() + " :Error");


                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches any exception from every branch, resets the bar, and logs the action
                // name followed directly by the exception message.
                bw.ReportProgress(0);
                m_bSuccess = false;

                GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, m_Action.ToString() + ex.Message);


            }

        }
        /// <summary>
        /// Runs on the UI thread after DoWork returns, including after a caught exception. Removal
        /// works with a new delegate instance because delegates compare equal by target and method.
        /// </summary>
        private void m_bwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_Action == ProgressAction.NOTE_COPY)
            {
                GetSystem().GetEvent().OnFilCopyProgressChange -=
                    new WNBEvent.FileCopyPercentageChanged(WNBPasteProgressDlg_OnFilCopyProgressChange);
            }
            this.Close();

        }
        #endregion

    }
}
