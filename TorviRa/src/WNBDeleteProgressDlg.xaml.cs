using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using WNBUtility;
using WNBaseObject;
using WelvaDex;
using static WelvaDex.WNBEvent;

namespace TorviRa
{
    /// <summary>
    /// Interaction logic for WNBDeleteProgressDlg.xaml
    /// </summary>
   
    public partial class WNBDeleteProgressDlg:System.Windows.Window
    {
        //==========================================================
        //  Variable
        //==========================================================
        private ProgressAction m_Action = ProgressAction.NOTE_DEL;
        private bool m_bSuccess = false;
        private int m_iNoteNum = 0;
        private int m_iPageNum = 0;
      
        //==========================================================
        //  Delegate 
        //==========================================================
        private delegate void backgroundWorker_DoWorkDelegate(int iCurrent, int iTotal,eProgressMsg eMsg);
        //  when backgroundworker's dowork wants to refresh UI, it has to hand the update to the UI thread's dispatcher
        //==========================================================
        //  Class initialize
        //==========================================================
        private int m_PageCounter = 0;
        private WNSystem GetSystem()
        {
            if (WelvaDex.WNSystem.GetSystem() != null)
            {
                return WelvaDex.WNSystem.GetSystem();
            }
            return null;
        }
        //==========================================================
        //  properties
        //==========================================================
        public ProgressAction DoAction
        {
            get { return m_Action; }
            set { m_Action = value; }
        }

        public bool bSuccess
        {
            get { return m_bSuccess; }
        }
       
        public int iNoteNum
        {
            get { return m_iNoteNum;}
            set { m_iNoteNum = value; }
        }

        public int iPageNum
        {
            get { return m_iPageNum; }
            set { m_iPageNum = value; }
        }

        //==========================================================
        //  functions
        //==========================================================
        public WNBDeleteProgressDlg()
        {
            InitializeComponent();
        }
   
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ProgressBar.Maximum = (double)m_iPageNum;
            //  new a background worker to execute time long time
            BackgroundWorker bw = new BackgroundWorker();
            //  true to call Progress task
            bw.WorkerReportsProgress = true;
            //  true to call aviable to cancel
            bw.WorkerSupportsCancellation = true;
            //  assign a call function to report the UI how much time the work have been completeded
            bw.ProgressChanged += new ProgressChangedEventHandler(m_bwImport_ProgressChanged);
            bw.DoWork += new DoWorkEventHandler(m_bwImport_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bwImport_RunWorkerCompleted);
            //  using RunWorkerAsync to start a new thread to doing some time long timework
            bw.RunWorkerAsync(argument: bw);
        }
        //  reporting the UI how much time the work have been completeded
        void m_bwImport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Only page deletion uses ReportProgress; note progress comes through the dispatcher
            // path, so reports in note mode are ignored here.
            if (m_Action != ProgressAction.NOTE_DEL)
            {
                this.ProgressBar.Value = (double)e.ProgressPercentage;
                // ProgressPercentage carries a page count, not a percent; "0%" multiplies by 100,
                // so 3 of 12 pages shows 25%.
                this.Percent.Content = ((double)e.ProgressPercentage / (double)m_iPageNum).ToString("0%");
            }
        }
        //  busy task deleting the selected notes or pages
        void m_bwImport_DoWork(object sender, EventArgs e)
        {
            // The worker passes itself as the argument so DoWork can report progress.
            BackgroundWorker bw = (e as DoWorkEventArgs).Argument as BackgroundWorker;
            try
            {
                if (bw != null)
                {
                    //  if current action is delete note
                    if (m_Action == ProgressAction.NOTE_DEL)
                    {
                        m_PageCounter = 0;
                        // Note deletion reports progress through this file-system event rather
                        // than ReportProgress; the handler runs off the UI thread and hands each
                        // update to the Dispatcher.
                        GetSystem().GetEvent().OnFileDeleteProgressChange += WNBDeleteProgressDlg_OnFileDeleteProgressChange;
                        Guid DeleteGuid = new Guid();
                        // Starts true; any failed deletion or exception sets it false, and the
                        // caller reads bSuccess after the dialog closes.
                        m_bSuccess = true;
                        for (int i = 0; i < m_iNoteNum; i++)
                        {
                            // The loop index is never used to pick a note; every pass reads entry
                            // 0 of the selection, so the loop runs iNoteNum times against whatever
                            // is first at that moment.
                            if (GetSystem().GetGrobalFileSystem().SelectNotes.Notes[0] != null)
                            {
                                DeleteGuid = GetSystem().GetGrobalFileSystem().SelectNotes.Notes[0].ID;
                                ePBCtrlReturn eRet = GetSystem().GetGrobalFileSystem().deleteNote(DeleteGuid);
                                //  if file conflict or delete file error
                                if (eRet != ePBCtrlReturn.Success) { m_bSuccess = false; GetSystem().WriteLog("TorviRa", LOG_LEVEL.Error, "Data Path not Exist" + eRet.ToString()); }
                            }
                            
                        }

                    }
                    else if (m_Action == ProgressAction.PAGE_DEL)
                    {
                        m_PageCounter = 0;
                        // Read once because every page deleted here belongs to this one note.
                        Guid deleteNote = GetSystem().GetGrobalFileSystem().SelectedNote.ID;
                        m_bSuccess = true;
                        for (int i = 0; i < m_iPageNum; i++)
                        {
                            if (GetSystem().GetGrobalFileSystem().SelectedPages.Pages[0] != null)
                            {
                                ePBCtrlReturn eRet = GetSystem().GetGrobalFileSystem().deletePage(deleteNote, GetSystem().GetGrobalFileSystem().SelectedPages.Pages[0].ID);
                                // Reported after the deletion with the zero-based index, so the
                                // last page reads one short until the final report.
                                bw.ReportProgress(i);
                                if (eRet != ePBCtrlReturn.Success) { m_bSuccess = false; GetSystem().WriteLog("TorviRa", LOG_LEVEL.Error, "Data Path not Exist" + eRet.ToString());}
                            }
                        }
                        // Forces the bar to full once the loop ends.
                        bw.ReportProgress(m_iPageNum);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Resets the bar in page mode when an exception stops the work.
                bw.ReportProgress(0);
                m_bSuccess = false;
                GetSystem().WriteLog("TorviRa", LOG_LEVEL.Error, m_Action.ToString() + ex.Message);
            }
        }

        void WNBDeleteProgressDlg_OnFileDeleteProgressChange(object sender, FileCtrlProgressChangeArgs e)
        {
            object[] arr = new object[3];
            arr[0] = e.iCurrent; arr[1] = e.iTotal; arr[2] = e.eProgMsg;
            // when backgroundworker's dowork wants to refresh UI, it hands the update to the UI thread's dispatcher
            this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate(backgroundWorker_DoWorkDelegateMethod), arr);
        }
        
        private void backgroundWorker_DoWorkDelegateMethod(int iCurrent, int iTotal, eProgressMsg eMsg)
        {
            //  use Windows dispatcher to working on UI change
            //  refresh progress bar

            this.ProgressBar.Value = iCurrent + m_PageCounter;

            //  refresh progress bar caption percentage
            this.Percent.Content = ((double)(iCurrent + m_PageCounter) / (double)m_iPageNum).ToString("0%");
            // m_PageCounter adds up the pages of notes already finished, so the bar keeps rising
            // across notes; after a 3-page note finishes, the next note at page 2 shows 5.
            if(eMsg == eProgressMsg.eFinished && iCurrent == iTotal)
                m_PageCounter += iTotal;
            

        }

        // Executes when background thread operation completes
        void m_bwImport_RunWorkerCompleted(object sender, EventArgs e)
        {
            // close WNBDeleteProgressDlg
            this.Close();
           
        }
    }
}
