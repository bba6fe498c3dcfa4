/*
 * Hosts a pen-writing window that turns pen events from a MyInkCS source into on-screen strokes,
 * lets the user erase strokes with the mouse and undo or redo, and then saves the ink as a page of
 * a note or exports it as JPEG or PDF. Each finished stroke is filed into one of twenty horizontal
 * ink rows and recorded as an Insert entry in a handle queue. Erasing and clearing hide strokes
 * and record Delete, DeleteAll or ClearAll entries, so undo and redo only switch visibility.
 * Before saving or exporting, visible strokes are flattened row by row into a WNBTrack of raw
 * points, which SetPageWidthHeight shifts while the page grows to fit. Entering and leaving the
 * window is driven by view-mode change events, and closing normally hides the window and switches
 * back to the previous view unless CanbeClose is set.
 */
namespace WorldNote
{
    public partial class WNPenWnd : System.Windows.Window
    {
        /// <summary>
        /// dPenRgnTop and dPenRgnLeft are handed to mGMyInks.SetXYPosScale in both Window_Loaded
        /// and OnEnterPenWnd.
        /// </summary>
        private const double dPenRgnTop = 50d;
        private const double dPenRgnLeft = 30d;
        /// <summary>
        /// Subtracted from the last converted pen point when setting CurcoImage's margin, so the
        /// image's top-left sits 7 pixels left of and 8 above the pen position.
        /// </summary>
        private const int iIconOffsetX = 7;
        private const int iIconOffsetY = 8;
        /// <summary>
        /// Width of both the temporary segments drawn during a move and the finished stroke
        /// polyline.
        /// </summary>
        private const double m_StrokeThickness = 1d;
        /// <summary>
        /// Number of horizontal rows InitInkLines splits the writing area into; strokes are filed
        /// into these rows for erase hit tests and for the order of the saved track.
        /// </summary>
        private const int iInkLineCount = 20;
        /// <summary>
        /// Compared with the product UI language in OutputPDF to choose CHT instead of ENG.
        /// </summary>
        private const int iTraditionalChineseLcid = 1028;

        /// <summary>
        /// Note the window was opened from; when set, Save_btn_Click may offer to append the page
        /// to it, and WriteData reads its PageCount.
        /// </summary>
        public WNBaseObject.WNBNote m_wBelongNote;
        /// <summary>
        /// View to return to when the window closes; set on each view-mode change and forced to
        /// PageView after a successful save.
        /// </summary>
        private WelvaDex.ViewMode m_vmOld;
        private pelleTor.MyInkCS mGMyInks;
        private ObroTix.ppJPG jGJpgLib;
        private ObroTix.ppLibharuPDF pGPDFLib;
        private ObroTix.ppRecog m_Recog;
        /// <summary>
        /// pGLocation holds the current pen point and is converted in place by PenPointToBmpPoint;
        /// pGLastLocation keeps the previous converted point as the start of the next segment.
        /// </summary>
        private System.Drawing.Point pGLocation;
        private System.Drawing.Point pGLastLocation;
        /// <summary>
        /// True from the first in-region point of a stroke until the pen-up that ends it;
        /// Undo_Executed and Redo_Executed do nothing while it is set.
        /// </summary>
        private bool bGIsDrawing;
        private WelvaDex.WNBGrobalFileManager wnbpGManager;
        private WNBaseObject.ePBCtrlReturn epbcrSuccess;
        private WNBaseObject.WNBPage wGPage;
        private WNBaseObject.WNBTrack wGTrack;
        /// <summary>
        /// tCenter parks the cursor image in the middle of the area on entry; tCursor is reused for
        /// every pen-position update.
        /// </summary>
        private System.Windows.Thickness tCenter;
        private System.Windows.Thickness tCursor;
        /// <summary>
        /// Valid ink region from GetInkVaildRgn; its width and height size the page, and its left
        /// edge is subtracted when raw pen points are stored.
        /// </summary>
        private double m_dRgnWidth;
        private double m_dRgnHeight;
        private double m_dRgnTop;
        private double m_dRgnLeft;
        private double m_dRgnBottom;
        private double m_dRgnRight;
        /// <summary>
        /// Each margin starts at the default ink margin; the left and top values are added to raw
        /// pen coordinates.
        /// </summary>
        private int m_MarginLeft;
        private int m_MarginRight;
        private int m_MarginTop;
        private int m_MarginButtom;
        /// <summary>
        /// Ratios of paint-area size to page size, recomputed in Window_Loaded and Clear_Click.
        /// </summary>
        private double m_dXScale;
        private double m_dYScale;
        private double m_PaintWidth;
        private double m_PaintHeight;
        /// <summary>
        /// Set after a successful save so the close handler hides without the unsaved-ink prompt;
        /// reset on entering the window and on clear all.
        /// </summary>
        private bool bIsSave;
        private string m_sCaption;
        private string m_sInkconfirm;
        private string m_sNoteStr;
        private string m_sClear;
        private string m_sClearTitle;
        private string m_sExportSuccess;
        private string m_sExportFail;
        private string m_sSaveSuccess;
        private string m_sSaveFail;
        private string m_sExit;
        /// <summary>
        /// m_HandleSerial equals the number of entries in m_inksHandlesQueue; m_NowHandleSerial is
        /// how many of them are applied. Undo steps the second down, redo steps it up, and any new
        /// action first drops the entries above it. Example: 5 entries with 2 undone gives 5 and 3.
        /// </summary>
        private int m_HandleSerial;
        private int m_NowHandleSerial;
        /// <summary>
        /// True from a left press in erase mode until the release or a drag-leave; mouse moves
        /// erase only while it is set.
        /// </summary>
        private bool m_IsClearing;
        /// <summary>
        /// Dirty flag for GetTrackFromPolyLines: set by every change to stroke visibility and
        /// cleared when the track is rebuilt.
        /// </summary>
        private bool m_bIsUpdateData;
        /// <summary>
        /// Raw and display point lists of the stroke being drawn; they are the Points of
        /// m_TempPolyline's aRawStroke and aStroke, so adding to them grows those polylines
        /// directly.
        /// </summary>
        private System.Windows.Media.PointCollection m_RawPointCollection;
        private CalnoZo.InkPolyline2 m_TempPolyline;
        private System.Windows.Media.PointCollection m_TempPointCollection;
        /// <summary>
        /// Undo history: one InkStrokeHandle2 per finished stroke, erase drag or clear all, each
        /// holding the polylines it affected and its HandleState.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<CalnoZo.InkStrokeHandle2> m_inksHandlesQueue;
        /// <summary>
        /// Entry being built by the current stroke, erase drag or clear; set to null after an erase
        /// drag ends.
        /// </summary>
        private CalnoZo.InkStrokeHandle2 m_inksHandleNow;
        /// <summary>
        /// Polylines of the stroke in progress; cleared once AddStrokesToInkLines files them into a
        /// row.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<CalnoZo.InkPolyline2> m_DrawPolylines;
        /// <summary>
        /// Temporary one-segment Lines shown while a stroke is drawn; taken off the canvas when the
        /// stroke ends.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<System.Windows.Shapes.Line> m_DrawLines;
        /// <summary>
        /// Scratch list passed by ref to m_Recog.RemoveFlyPoint; filled and emptied inside
        /// RemoveFlyPoint.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<WNBaseObject.RoundPolyline> m_FlyPointPolylines;
        /// <summary>
        /// Display and raw polylines of strokes started by PenDown, handed to RemoveFlyPoint at
        /// each pen-up.
        /// </summary>
        private CalnoZo.InkPointCollections m_ipCollections;
        /// <summary>
        /// Row buckets built by InitInkLines; each row keeps its rectangle and its polylines,
        /// visible or hidden.
        /// </summary>
        private CalnoZo.InkLines2 m_inkLines;
        /// <summary>
        /// One result per DeleteStrokes call in the current erase drag; any true value makes the
        /// release record an undo entry.
        /// </summary>
        private System.Collections.Generic.List<bool> m_bIsDelete;
        /// <summary>
        /// Scratch point reused when adding to point lists; Point is a struct, so each Add stores a
        /// copy and reuse does not alter earlier points.
        /// </summary>
        private System.Windows.Point m_pNow;
        /// <summary>
        /// Holds 16,16, added to every mouse position before erasing.
        /// </summary>
        private System.Windows.Point m_ClearCurOffset;
        /// <summary>
        /// Previous eraser position; together with the current position it forms the segment tested
        /// against strokes. Set to the press point plus one on press and to -1,-1 on release.
        /// </summary>
        private System.Windows.Point m_PrevMouse;
        /// <summary>
        /// Bounding box of the latest stroke, read by GetAvgRow to choose its row.
        /// </summary>
        private WNBaseObject.WNBRectangle m_FocusRgn;
        private System.Windows.Input.Cursor m_ClearCur;
        private string m_PenNormalImage;
        private string m_ClearAllNormalImage;
        private string m_ClearPartNormalImage;
        /// <summary>
        /// Corners of the rectangle most recently tested in LineIntersectsRect.
        /// </summary>
        private System.Windows.Point m_LeftTop;
        private System.Windows.Point m_RightTop;
        private System.Windows.Point m_LeftBottom;
        private System.Windows.Point m_RightBottom;

        private System.Windows.Media.Brush m_BlackStroke = System.Windows.Media.Brushes.Black;
        /// <summary>
        /// Starts in pen mode; switched by PenBtn_Click and ClearPartBtn_Click and reset to pen on
        /// each view-mode change.
        /// </summary>
        private CalnoZo.RunMode m_RunMode = CalnoZo.RunMode.Pen;
        private MLG_WNPENWND m_Mlg = new MLG_WNPENWND();

        /// <summary>
        /// When false, closing only hides the window and returns to the previous view; set it true
        /// to let the window really close.
        /// </summary>
        public bool CanbeClose { get; set; }

        public MLG_WNPENWND Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// Order matters: the button images are captured before any click swaps them, the
        /// collections exist before the view-mode handler can run, and the strings and margins are
        /// ready before loading. Pen events are subscribed only later, in OnEnterPenWnd.
        /// </summary>
        public WNPenWnd()
        {
            InitializeComponent();
            m_PenNormalImage = PenBtn.NormalImage;
            m_ClearAllNormalImage = Clear_btn.NormalImage;
            m_ClearPartNormalImage = ClearPartBtn.NormalImage;
            NewVarMemory();
            GetCurResource();
            m_MarginLeft = (int)pelleTor.MyInkCS.GetDefaultInkMargin();
            m_MarginRight = (int)pelleTor.MyInkCS.GetDefaultInkMargin();
            m_MarginTop = (int)pelleTor.MyInkCS.GetDefaultInkMargin();
            m_MarginButtom = (int)pelleTor.MyInkCS.GetDefaultInkMargin();
            SetStrValue();
            CanbeClose = false;
            if (GetSystem() != null)
            {
                // This subscription drives every entry into and exit from pen writing.
                GetSystem().GetEvent().OnViewModeChanged += PenWriteView_OnViewModeChanged;
                return;
            }
            GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "GetSystem return null");
        }

        ~WNPenWnd()
        {
            wGPage = null;
        }

        /// <summary>
        /// Loads the erase cursor from the CalnoZo assembly's resources; m_ClearCur stays null when
        /// the returned stream is null.
        /// </summary>
        private void GetCurResource()
        {
            System.Windows.Resources.StreamResourceInfo cursorInfo = System.Windows.Application.GetResourceStream(new System.Uri("pack://application:,,,/CalnoZo;component/Images/ClearCur.cur"));
            if (cursorInfo.Stream != null)
            {
                m_ClearCur = new System.Windows.Input.Cursor(cursorInfo.Stream);
            }
        }

        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }

        /// <summary>
        /// Looks up the UI string with id sID in the MLG_WNPENWND.MLG table and turns each literal
        /// backslash-r-backslash-n sequence into a real line break. An empty result falls back to
        /// the enum name, so a missing entry shows, for example, ID_EXIT; with no system object the
        /// result is an empty string.
        /// </summary>
        private string GetString(MLG_WNPENWND.strID sID)
        {
            if (WelvaDex.WNSystem.GetSystem() == null)
            {
                return "";
            }
            string text = WelvaDex.WNSystem.GetSystem().GetUIString("MLG_WNPENWND.MLG", (int)sID);
            WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref text);
            if (string.IsNullOrEmpty(text))
            {
                return sID.ToString();
            }
            return text;
        }

        /// <summary>
        /// Caches every message and title string once, from the constructor.
        /// </summary>
        private void SetStrValue()
        {
            m_sCaption = GetString(MLG_WNPENWND.strID.ID_MSG);
            m_sInkconfirm = GetString(MLG_WNPENWND.strID.ID_INKCONFIRM);
            m_sNoteStr = GetString(MLG_WNPENWND.strID.ID_NOTE);
            m_sClear = GetString(MLG_WNPENWND.strID.ID_CLEAR_MSG);
            m_sExportSuccess = GetString(MLG_WNPENWND.strID.ID_EXPORT_SUCCESS);
            m_sExportFail = GetString(MLG_WNPENWND.strID.ID_EXPORT_FAIL);
            m_sSaveSuccess = GetString(MLG_WNPENWND.strID.ID_SAVE_SUCCESS);
            m_sSaveFail = GetString(MLG_WNPENWND.strID.ID_SAVE_FAIL);
            m_sClearTitle = GetString(MLG_WNPENWND.strID.ID_CLEAR);
            m_sExit = GetString(MLG_WNPENWND.strID.ID_EXIT);
        }

        /// <summary>
        /// Creates the collections and scratch objects every handler relies on; it must run before
        /// the view-mode handler or any pen or mouse event.
        /// </summary>
        private void NewVarMemory()
        {
            m_DrawLines = new System.Collections.ObjectModel.ObservableCollection<System.Windows.Shapes.Line>();
            m_DrawPolylines = new System.Collections.ObjectModel.ObservableCollection<CalnoZo.InkPolyline2>();
            m_FlyPointPolylines = new System.Collections.ObjectModel.ObservableCollection<WNBaseObject.RoundPolyline>();
            m_inksHandlesQueue = new System.Collections.ObjectModel.ObservableCollection<CalnoZo.InkStrokeHandle2>();
            m_bIsDelete = new System.Collections.Generic.List<bool>();
            m_pNow = new System.Windows.Point();
            m_ClearCurOffset = new System.Windows.Point();
            m_PrevMouse = new System.Windows.Point();
            m_FocusRgn = new WNBaseObject.WNBRectangle();
            m_inkLines = new CalnoZo.InkLines2();
            m_ipCollections = new CalnoZo.InkPointCollections();
        }

        /// <summary>
        /// Runs once when the window loads: fetches the recognizer, the valid ink region and
        /// MyInkCS, sizes the page to the region with default margins, and disables the output
        /// buttons until ink exists. If MyInkCS is missing it returns before creating wGPage, and
        /// PenEventHandle then ignores every pen event.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_Recog = GetSystem().GetRecog();
            pelleTor.MyInkCS.GetInkVaildRgn(ref m_dRgnLeft, ref m_dRgnTop, ref m_dRgnRight, ref m_dRgnBottom, ref m_dRgnWidth, ref m_dRgnHeight);
            if (GetSystem() == null)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "GetSystem return null");
                InitInkLines();
                return;
            }

            mGMyInks = GetSystem().GetMyInk();
            if (mGMyInks == null)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "GetMyInk is null");
                return;
            }
            // Maps pen input onto the canvas: window width less 75 and canvas height less 100,
            // with the fixed top and left offsets.
            mGMyInks.SetXYPosScale(this.Width - 75d, this.Height - PaintCanvas.Margin.Top - 100d, dPenRgnTop, dPenRgnLeft);
            jGJpgLib = GetSystem().GetJpgLib();
            pGPDFLib = GetSystem().GetPDFLib();
            mGMyInks.SetPenMode();
            wnbpGManager = GetSystem().GetGrobalFileSystem();
            m_PaintWidth = this.Width;
            m_PaintHeight = this.Height - PaintCanvas.Margin.Top;

            wGPage = new WNBaseObject.WNBPage();
            wGPage.Width = (uint)m_dRgnWidth;
            wGPage.Height = (uint)m_dRgnHeight;
            wGPage.MarginLeft = pelleTor.MyInkCS.GetDefaultInkMargin();
            wGPage.MarginRight = pelleTor.MyInkCS.GetDefaultInkMargin();
            wGPage.MarginTop = pelleTor.MyInkCS.GetDefaultInkMargin();
            wGPage.MarginButtom = pelleTor.MyInkCS.GetDefaultInkMargin();
            // Example: a 900-wide paint area over an 1800-wide page gives an X scale of 0.5.
            m_dXScale = m_PaintWidth / wGPage.Width;
            m_dYScale = m_PaintHeight / wGPage.Height;

            wGTrack = new WNBaseObject.WNBTrack();
            // Horizontal centre of the window and vertical centre of its height less 100; used to
            // park the cursor image.
            tCenter = new System.Windows.Thickness(this.Width / 2d, (this.Height - 100d) / 2d, 0d, 0d);
            tCursor = new System.Windows.Thickness();
            CurcoImage.Margin = tCenter;
            bGIsDrawing = false;
            Save_btn.IsEnabled = false;
            PDF_btn.IsEnabled = false;
            JPEG_btn.IsEnabled = false;
            Clear_btn.IsEnabled = false;
            InitInkLines();
        }

        /// <summary>
        /// Cancels the close, hides the window and switches back to m_vmOld, so the same window
        /// object serves the next entry.
        /// </summary>
        private void BackOldView(ref System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Visibility = System.Windows.Visibility.Hidden;
            GetSystem().GetCommand().RunSwitchViewMode(m_vmOld);
        }

        /// <summary>
        /// Closing destroys the window only when CanbeClose is set. It hides without asking when
        /// the ink was saved, no page exists, Save is disabled, or the rebuilt track has no points.
        /// Otherwise it stays in PenWrite and asks; Yes hides it and returns to the old view, No
        /// leaves it open.
        /// </summary>
        private void MainWnd_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (CanbeClose)
            {
                return;
            }
            if (bIsSave || wGPage == null || !Save_btn.IsEnabled)
            {
                BackOldView(ref e);
                return;
            }

            // Rebuilds wGTrack only if strokes changed since the last rebuild; otherwise the
            // earlier points are counted.
            GetTrackFromPolyLines();
            if (wGTrack.points.Points.Count <= 0)
            {
                BackOldView(ref e);
                return;
            }

            e.Cancel = true;
            GetSystem().GetCommand().RunSwitchViewMode(WelvaDex.ViewMode.PenWrite);
            System.Windows.MessageBoxResult answer = GetSystem().ShowMessageBox(m_sInkconfirm, m_sExit, System.Windows.MessageBoxButton.YesNo, this, System.Windows.MessageBoxImage.None);
            if (answer == System.Windows.MessageBoxResult.Yes)
            {
                BackOldView(ref e);
            }
        }

        /// <summary>
        /// WPF leaves CanExecute false unless it is set. Undo is allowed while at least one applied
        /// entry exists (1 ≤ m_NowHandleSerial ≤ count); otherwise the buttons are set to offer
        /// only redo.
        /// </summary>
        private void Undo_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (m_inksHandlesQueue.Count <= 0)
            {
                return;
            }
            if (m_NowHandleSerial > 0 && m_NowHandleSerial <= m_inksHandlesQueue.Count)
            {
                e.CanExecute = true;
                return;
            }
            if (UndoBtn.IsEnabled)
            {
                UndoBtn.IsEnabled = false;
            }
            if (!RedoBtn.IsEnabled)
            {
                RedoBtn.IsEnabled = true;
            }
            ClearPartBtn.IsEnabled = false;
            Clear_btn.IsEnabled = false;
        }

        /// <summary>
        /// Undoes entry m_NowHandleSerial − 1 and steps the counter back. Delete-type entries show
        /// their polylines again and Insert entries hide them, so nothing leaves the rows and redo
        /// can reapply it. Callers must ensure the counter is at least 1, as Undo_CanExecute and
        /// UndoBtn_Click do; sender and args are not read, which lets UndoBtn_Click pass null.
        /// </summary>
        private void Undo_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (bGIsDrawing || m_inksHandlesQueue.Count < 1)
            {
                return;
            }
            if (!RedoBtn.IsEnabled)
            {
                RedoBtn.IsEnabled = true;
            }
            Clear_btn.IsEnabled = true;
            ClearPartBtn.IsEnabled = true;

            // Example: with 3 entries applied the counter is 3, entry index 2 is undone, and the
            // counter ends at 2.
            int index = m_NowHandleSerial - 1;
            switch (m_inksHandlesQueue[index].State)
            {
                case CalnoZo.HandleState.Delete:
                case CalnoZo.HandleState.ClearAll:
                case CalnoZo.HandleState.DeleteAll:
                    Undo_Delete(index);
                    break;
                case CalnoZo.HandleState.Insert:
                    Undo_Insert(index);
                    break;
            }

            Save_btn.IsEnabled = true;
            JPEG_btn.IsEnabled = true;
            PDF_btn.IsEnabled = true;
            m_bIsUpdateData = true;
            m_NowHandleSerial--;

            // Back at the start of history: no entry is applied, so only redo stays available.
            if (m_NowHandleSerial == 0)
            {
                if (UndoBtn.IsEnabled)
                {
                    UndoBtn.IsEnabled = false;
                }
                if (!RedoBtn.IsEnabled)
                {
                    RedoBtn.IsEnabled = true;
                }
                ClearPartBtn.IsEnabled = false;
                Clear_btn.IsEnabled = false;
                Save_btn.IsEnabled = false;
                JPEG_btn.IsEnabled = false;
                PDF_btn.IsEnabled = false;
            }
        }

        private void Undo_Delete(int iIndex)
        {
            foreach (CalnoZo.InkPolyline2 polyline in m_inksHandlesQueue[iIndex].Polylines)
            {
                polyline.aStroke.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void Undo_Insert(int iIndex)
        {
            foreach (CalnoZo.InkPolyline2 polyline in m_inksHandlesQueue[iIndex].Polylines)
            {
                polyline.aStroke.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Redo is allowed while m_NowHandleSerial is below both m_HandleSerial and the entry
        /// count.
        /// </summary>
        private void Redo_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (m_inksHandlesQueue.Count <= 0)
            {
                return;
            }
            if (m_NowHandleSerial < m_HandleSerial && m_NowHandleSerial + 1 <= m_inksHandlesQueue.Count)
            {
                e.CanExecute = true;
                return;
            }
            if (!UndoBtn.IsEnabled)
            {
                UndoBtn.IsEnabled = true;
            }
            if (RedoBtn.IsEnabled)
            {
                RedoBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// Steps m_NowHandleSerial forward and reapplies that entry: Delete-type entries hide their
        /// polylines again and Insert entries show them. After a ClearAll or DeleteAll entry no ink
        /// is visible, so the clear, export and save buttons are turned off.
        /// </summary>
        private void Redo_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (bGIsDrawing)
            {
                return;
            }
            if (!UndoBtn.IsEnabled)
            {
                UndoBtn.IsEnabled = true;
            }

            m_NowHandleSerial++;
            int index = m_NowHandleSerial - 1;
            CalnoZo.HandleState state = m_inksHandlesQueue[index].State;
            switch (state)
            {
                case CalnoZo.HandleState.Delete:
                case CalnoZo.HandleState.ClearAll:
                case CalnoZo.HandleState.DeleteAll:
                    Redo_Delete(index);
                    break;
                case CalnoZo.HandleState.Insert:
                    Redo_Insert(index);
                    break;
            }

            bool hasInk = state != CalnoZo.HandleState.ClearAll && state != CalnoZo.HandleState.DeleteAll;
            ClearPartBtn.IsEnabled = hasInk;
            Clear_btn.IsEnabled = hasInk;
            PDF_btn.IsEnabled = hasInk;
            JPEG_btn.IsEnabled = hasInk;
            Save_btn.IsEnabled = hasInk;
            m_bIsUpdateData = true;

            // The newest entry is applied again, so redo is disabled.
            if (m_NowHandleSerial + 1 > m_inksHandlesQueue.Count)
            {
                if (RedoBtn.IsEnabled)
                {
                    RedoBtn.IsEnabled = false;
                }
                if (!UndoBtn.IsEnabled)
                {
                    UndoBtn.IsEnabled = true;
                }
            }
        }

        private void Redo_Delete(int iIndex)
        {
            foreach (CalnoZo.InkPolyline2 polyline in m_inksHandlesQueue[iIndex].Polylines)
            {
                polyline.aStroke.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void Redo_Insert(int iIndex)
        {
            foreach (CalnoZo.InkPolyline2 polyline in m_inksHandlesQueue[iIndex].Polylines)
            {
                polyline.aStroke.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts the polylines of a new stroke: a black display polyline and a raw polyline, each
        /// bound to a fresh point list held in the m_Temp and m_Raw fields, and adds the pair to
        /// m_DrawPolylines. Returns false only when construction throws; the callers ignore the
        /// result.
        /// </summary>
        private bool NewPolyline()
        {
            try
            {
                m_TempPolyline = new CalnoZo.InkPolyline2();
                m_TempPolyline.aStroke = new WNBaseObject.RoundPolyline();
                m_TempPointCollection = new System.Windows.Media.PointCollection();
                m_TempPolyline.aStroke.Stroke = System.Windows.Media.Brushes.Black;
                m_TempPolyline.aStroke.Points = m_TempPointCollection;
                m_TempPolyline.aStroke.StrokeThickness = m_StrokeThickness;
                m_TempPolyline.aRawStroke = new WNBaseObject.RoundPolyline();
                m_RawPointCollection = new System.Windows.Media.PointCollection();
                m_TempPolyline.aRawStroke.Points = m_RawPointCollection;
                m_DrawPolylines.Add(m_TempPolyline);
                return true;
            }
            catch (System.Exception ex)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "new RoundPolyline fail " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Handles pen events only in pen mode and after Window_Loaded created wGPage; points
        /// outside mGMyInks' region are dropped. Each accepted point is stored twice: converted to
        /// canvas space for display, and as raw pen coordinates shifted by the region's left edge
        /// and the margins for the saved track.
        /// </summary>
        private void PenEventHandle(object sender, pelleTor.PenEventChangeArgs e)
        {
            if (wGPage == null || m_RunMode != CalnoZo.RunMode.Pen)
            {
                return;
            }

            int rawX;
            int rawY;
            switch (e.pStatus)
            {
                case WNBaseObject.WNBPointStatus.PenDown:
                    // pGLocation is converted in place below, so the raw point is read again from
                    // e.pPoint afterwards.
                    pGLocation = e.pPoint;
                    if (!mGMyInks.PointInRgn(pGLocation.X, pGLocation.Y))
                    {
                        break;
                    }
                    Save_btn.IsEnabled = true;
                    PDF_btn.IsEnabled = true;
                    JPEG_btn.IsEnabled = true;
                    Clear_btn.IsEnabled = true;
                    ClearPartBtn.IsEnabled = true;
                    mGMyInks.PenPointToBmpPoint(ref pGLocation);
                    NewPolyline();
                    m_pNow.X = pGLocation.X;
                    m_pNow.Y = pGLocation.Y;

                    // Registers this stroke's display and raw polylines so RemoveFlyPoint can
                    // process them at pen-up.
                    CalnoZo.InkPointCollection inkPoints = new CalnoZo.InkPointCollection();
                    inkPoints.NowInk = m_TempPointCollection;
                    inkPoints.NowPolyline = m_TempPolyline.aStroke;
                    inkPoints.RawInk = m_RawPointCollection;
                    inkPoints.RawPolyline = m_TempPolyline.aRawStroke;
                    m_ipCollections.Ink.Add(inkPoints);

                    m_TempPointCollection.Add(m_pNow);
                    pGLastLocation = pGLocation;
                    bGIsDrawing = true;

                    // Raw point, for example: pen X 530, region left 30 and margin 10 give 530 −
                    // 30 + 10 = 510, while Y only gains the top margin.
                    pGLocation = e.pPoint;
                    rawX = pGLocation.X - (int)m_dRgnLeft + m_MarginLeft;
                    rawY = pGLocation.Y + m_MarginTop;
                    m_pNow.X = rawX;
                    m_pNow.Y = rawY;
                    m_RawPointCollection.Add(m_pNow);
                    break;

                case WNBaseObject.WNBPointStatus.PenMove:
                    pGLocation = e.pPoint;
                    if (!mGMyInks.PointInRgn(pGLocation.X, pGLocation.Y))
                    {
                        break;
                    }
                    // While drawing, each move adds a temporary Line from the previous point; the
                    // finished polyline replaces these lines at pen-up.
                    if (bGIsDrawing)
                    {
                        mGMyInks.PenPointToBmpPoint(ref pGLocation);
                        System.Windows.Shapes.Line segment = new System.Windows.Shapes.Line();
                        segment.Stroke = m_BlackStroke;
                        segment.StrokeThickness = m_StrokeThickness;
                        segment.X1 = pGLastLocation.X;
                        segment.Y1 = pGLastLocation.Y;
                        segment.X2 = pGLocation.X;
                        segment.Y2 = pGLocation.Y;
                        // Inserting at index 0 keeps the canvas's final child last; the view-mode
                        // handler removes all but that child, and Clear_Click treats a count of 1
                        // as empty.
                        PaintCanvas.Children.Insert(0, segment);

                        m_pNow.X = pGLocation.X;
                        m_pNow.Y = pGLocation.Y;
                        m_TempPointCollection.Add(m_pNow);
                        m_DrawLines.Add(segment);
                        pGLastLocation = pGLocation;

                        tCursor.Left = pGLastLocation.X - iIconOffsetX;
                        tCursor.Top = pGLastLocation.Y - iIconOffsetY;
                        CurcoImage.Margin = tCursor;
                    }
                    else
                    {
                        // A move inside the region with no stroke open starts one here; unlike
                        // PenDown, this path adds no entry to m_ipCollections.
                        Save_btn.IsEnabled = true;
                        PDF_btn.IsEnabled = true;
                        JPEG_btn.IsEnabled = true;
                        Clear_btn.IsEnabled = true;
                        ClearPartBtn.IsEnabled = true;
                        mGMyInks.PenPointToBmpPoint(ref pGLocation);
                        NewPolyline();
                        m_pNow.X = pGLocation.X;
                        m_pNow.Y = pGLocation.Y;
                        m_TempPointCollection.Add(m_pNow);
                        pGLastLocation = pGLocation;
                        bGIsDrawing = true;
                    }

                    pGLocation = e.pPoint;
                    rawX = pGLocation.X - (int)m_dRgnLeft + m_MarginLeft;
                    rawY = pGLocation.Y + m_MarginTop;
                    m_pNow.X = rawX;
                    m_pNow.Y = rawY;
                    m_RawPointCollection.Add(m_pNow);
                    break;

                // A hovering pen-up only moves the cursor image. A real pen-up ends an open
                // stroke: RemoveFlyPoint runs on the polylines first, then the stroke is filed
                // into a row and recorded for undo.
                case WNBaseObject.WNBPointStatus.PenUp:
                    if (e.bISHover)
                    {
                        bGIsDrawing = false;
                        pGLocation = e.pPoint;
                        if (mGMyInks.PointInRgn(pGLocation.X, pGLocation.Y))
                        {
                            mGMyInks.PenPointToBmpPoint(ref pGLocation);
                            pGLastLocation = pGLocation;
                            tCursor.Left = pGLastLocation.X - iIconOffsetX;
                            tCursor.Top = pGLastLocation.Y - iIconOffsetY;
                            CurcoImage.Margin = tCursor;
                        }
                    }
                    else
                    {
                        if (bGIsDrawing)
                        {
                            RemoveFlyPoint();
                            AddStrokesToInkLines();
                        }
                        bGIsDrawing = false;
                    }
                    break;
            }
        }

        private void ClearFlyPointPolylines()
        {
            if (m_FlyPointPolylines.Count > 0)
            {
                m_FlyPointPolylines.Clear();
            }
        }

        /// <summary>
        /// Runs m_Recog.RemoveFlyPoint twice over every stroke registered in m_ipCollections, first
        /// on the display polylines and then on the raw ones, through the shared
        /// m_FlyPointPolylines list, which is emptied before each pass and after the last. A
        /// failure in either pass is logged and the other pass still runs.
        /// </summary>
        private void RemoveFlyPoint()
        {
            if (m_FlyPointPolylines == null)
            {
                m_FlyPointPolylines = new System.Collections.ObjectModel.ObservableCollection<WNBaseObject.RoundPolyline>();
            }

            ClearFlyPointPolylines();
            foreach (CalnoZo.InkPointCollection inkPoints in m_ipCollections.Ink)
            {
                m_FlyPointPolylines.Add(inkPoints.NowPolyline);
            }
            try
            {
                m_Recog.RemoveFlyPoint(ref m_FlyPointPolylines);
            }
            catch (System.Exception ex)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "RemoveFlyPoint fail " + ex.Message);
            }

            ClearFlyPointPolylines();
            foreach (CalnoZo.InkPointCollection inkPoints in m_ipCollections.Ink)
            {
                m_FlyPointPolylines.Add(inkPoints.RawPolyline);
            }
            try
            {
                m_Recog.RemoveFlyPoint(ref m_FlyPointPolylines);
            }
            catch (System.Exception ex)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "RemoveFlyPoint fail " + ex.Message);
            }
            ClearFlyPointPolylines();
        }

        /// <summary>
        /// Splits the area from GetOnlineRightBottom into iInkLineCount rows of equal height, each
        /// ending one pixel above the next. Example: right 800 and bottom 1010 give a height of 50;
        /// row 0 spans 0 to 49, row 19 spans 950 to 999 and is then stretched to 1010 to take the
        /// remainder. If mGMyInks is null or the call throws, the empty catch leaves m_inkLines
        /// unchanged, since Clear runs after the call.
        /// </summary>
        private void InitInkLines()
        {
            try
            {
                int right = 0;
                int bottom = 0;
                mGMyInks.GetOnlineRightBottom(out right, out bottom);
                int lineHeight = bottom / iInkLineCount;
                m_inkLines.Lines.Clear();
                for (int row = 0; row < iInkLineCount; row++)
                {
                    CalnoZo.InkLine2 line = new CalnoZo.InkLine2();
                    line.SetLineRect(0, row * lineHeight, right, (row + 1) * lineHeight - 1);
                    m_inkLines.Lines.Add(line);
                }
                m_inkLines.Lines[iInkLineCount - 1].Rect.buttom = bottom;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Finishes a stroke: swaps the temporary segments for the stroke's polyline on the canvas,
        /// drops redo history, records an Insert entry, picks a row from the stroke's bounding box
        /// and files the polylines there, widening rowRect to cover every point. m_DrawPolylines
        /// holds the open stroke here because this runs only while drawing.
        /// </summary>
        private void AddStrokesToInkLines()
        {
            if (m_DrawLines != null)
            {
                foreach (System.Windows.Shapes.Line segment in m_DrawLines)
                {
                    PaintCanvas.Children.Remove(segment);
                }
                m_DrawLines.Clear();
                // The whole stroke is now one polyline at index 0, below the canvas's final child.
                PaintCanvas.Children.Insert(0, m_TempPolyline.aStroke);
            }

            m_TempPolyline.SetStrokeRect();
            m_inksHandleNow = new CalnoZo.InkStrokeHandle2();
            // Must run before the serial increments, because it drops the entries above
            // m_NowHandleSerial and resets both serials to the queue count.
            ModifyInkinksHandlesQueue();
            m_HandleSerial++;
            m_inksHandleNow.HandleSerial = m_HandleSerial;
            m_NowHandleSerial = m_HandleSerial;
            m_inksHandleNow.State = CalnoZo.HandleState.Insert;
            m_inksHandlesQueue.Add(m_inksHandleNow);

            // Bounding box of the stroke's display points, truncated to whole pixels and stored in
            // m_FocusRgn for GetAvgRow.
            double top = double.MaxValue;
            double left = double.MaxValue;
            double bottom = double.MinValue;
            double right = double.MinValue;
            foreach (System.Windows.Point point in m_DrawPolylines[0].aStroke.Points)
            {
                if (point.X > right)
                {
                    right = (int)point.X;
                }
                if (point.X < left)
                {
                    left = (int)point.X;
                }
                if (point.Y > bottom)
                {
                    bottom = (int)point.Y;
                }
                if (point.Y < top)
                {
                    top = (int)point.Y;
                }
            }
            m_FocusRgn.right = (int)right;
            m_FocusRgn.left = (int)left;
            m_FocusRgn.buttom = (int)bottom;
            m_FocusRgn.top = (int)top;

            // Every polyline of this stroke goes to the same row, and InRow lets
            // ModifyInkinksHandlesQueue find that row again.
            int row = GetAvgRow();
            m_inksHandleNow.InRow = row;
            WNBaseObject.WNBRectangle rowRect = m_inkLines.Lines[row].Rect;
            foreach (CalnoZo.InkPolyline2 polyline in m_DrawPolylines)
            {
                m_inkLines.Lines[row].Polylines.Add(polyline);
                m_inksHandleNow.Polylines.Add(polyline);
                foreach (System.Windows.Point point in polyline.aStroke.Points)
                {
                    if (point.X > rowRect.right)
                    {
                        rowRect.right = (int)point.X;
                    }
                    if (point.X < rowRect.left)
                    {
                        rowRect.left = (int)point.X;
                    }
                    if (point.Y > rowRect.buttom)
                    {
                        rowRect.buttom = (int)point.Y;
                    }
                    if (point.Y < rowRect.top)
                    {
                        rowRect.top = (int)point.Y;
                    }
                }
            }

            if (!Save_btn.IsEnabled)
            {
                Save_btn.IsEnabled = true;
            }
            if (!UndoBtn.IsEnabled)
            {
                UndoBtn.IsEnabled = true;
            }
            // Emptied so the next stroke starts with only its own polyline.
            m_DrawPolylines.Clear();
            m_bIsUpdateData = true;
        }

        /// <summary>
        /// Drops redo history before a new action. Example: 5 entries with m_NowHandleSerial 3
        /// removes the last 2. For each removed Insert entry, its polylines leave their row and the
        /// canvas, and the row rectangle is rebuilt from the polylines still in it; other entries
        /// are only removed from the queue. Afterwards both serials equal the queue count.
        /// Exceptions are logged and returned as Exception.
        /// </summary>
        private CalnoZo.CalnoZoErr ModifyInkinksHandlesQueue()
        {
            if (m_NowHandleSerial == m_HandleSerial || m_inksHandlesQueue.Count <= 0)
            {
                return CalnoZo.CalnoZoErr.Success;
            }

            int removeCount = m_HandleSerial - m_NowHandleSerial;
            try
            {
                for (int n = 0; n < removeCount; n++)
                {
                    int last = m_inksHandlesQueue.Count - 1;
                    CalnoZo.InkStrokeHandle2 handle = m_inksHandlesQueue[last];
                    if (handle.State == CalnoZo.HandleState.Insert)
                    {
                        double top = double.MaxValue;
                        double left = double.MaxValue;
                        double bottom = double.MinValue;
                        double right = double.MinValue;
                        int row = handle.InRow;
                        CalnoZo.InkLine2 line = m_inkLines.Lines[row];

                        foreach (CalnoZo.InkPolyline2 polyline in handle.Polylines)
                        {
                            line.Polylines.Remove(polyline);
                            PaintCanvas.Children.Remove(polyline.aStroke);
                        }

                        foreach (CalnoZo.InkPolyline2 polyline in line.Polylines)
                        {
                            foreach (System.Windows.Point point in polyline.aStroke.Points)
                            {
                                if (point.X > right)
                                {
                                    right = point.X;
                                }
                                if (point.X < left)
                                {
                                    left = point.X;
                                }
                                if (point.Y > bottom)
                                {
                                    bottom = point.Y;
                                }
                                if (point.Y < top)
                                {
                                    top = point.Y;
                                }
                            }
                        }

                        // All four bounds change together once any point is seen, so a row left
                        // with no points keeps its previous rectangle.
                        if (top != double.MaxValue && left != double.MaxValue && bottom != double.MinValue && right != double.MinValue)
                        {
                            line.Rect.right = (int)right;
                            line.Rect.left = (int)left;
                            line.Rect.buttom = (int)bottom;
                            line.Rect.top = (int)top;
                        }
                    }
                    m_inksHandlesQueue.RemoveAt(last);
                }
                m_HandleSerial = m_inksHandlesQueue.Count;
                m_NowHandleSerial = m_HandleSerial;
            }
            catch (System.Exception ex)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, ex.Message);
                return CalnoZo.CalnoZoErr.Exception;
            }
            return CalnoZo.CalnoZoErr.Success;
        }

        /// <summary>
        /// Returns the mean index, rounded down by integer division, of the rows whose rectangles
        /// intersect m_FocusRgn. Example: a stroke touching rows 3 and 4 gives (3 + 4) / 2 = 3. Row
        /// rectangles grow as strokes are filed, so one stroke can touch several rows; if none
        /// intersects, 0 is returned and the stroke goes to the first row.
        /// </summary>
        private int GetAvgRow()
        {
            int rowSum = 0;
            int hitCount = 0;
            System.Drawing.Rectangle focusRect = new System.Drawing.Rectangle(
                m_FocusRgn.left,
                m_FocusRgn.top,
                m_FocusRgn.right - m_FocusRgn.left,
                m_FocusRgn.buttom - m_FocusRgn.top);

            for (int row = 0; row < m_inkLines.Lines.Count; row++)
            {
                WNBaseObject.WNBRectangle rowRgn = m_inkLines.Lines[row].Rect;
                System.Drawing.Rectangle rowRect = new System.Drawing.Rectangle(
                    rowRgn.left,
                    rowRgn.top,
                    rowRgn.right - rowRgn.left,
                    rowRgn.buttom - rowRgn.top);
                if (focusRect.IntersectsWith(rowRect))
                {
                    rowSum += row;
                    hitCount++;
                }
            }
            if (hitCount != 0)
            {
                rowSum /= hitCount;
            }
            return rowSum;
        }

        /// <summary>
        /// In erase mode a left press captures the mouse to the canvas, starts an erase drag with a
        /// fresh undo entry and erases at the pressed point. The point is shifted by 16 in each
        /// direction and m_PrevMouse is placed one pixel further, so the first eraser segment is a
        /// short diagonal rather than a single point.
        /// </summary>
        private void PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_RunMode != CalnoZo.RunMode.Erase)
            {
                return;
            }
            System.Windows.Input.Mouse.Capture(PaintCanvas);
            PaintCanvas.CaptureMouse();
            m_IsClearing = true;

            System.Windows.Point position = e.GetPosition(PaintCanvas);
            m_ClearCurOffset.X = 16d;
            m_ClearCurOffset.Y = 16d;
            position.X += m_ClearCurOffset.X;
            position.Y += m_ClearCurOffset.Y;
            m_PrevMouse.X = position.X + 1d;
            m_PrevMouse.Y = position.Y + 1d;

            m_inksHandleNow = new CalnoZo.InkStrokeHandle2();
            m_bIsDelete.Add(DeleteStrokes(position));
        }

        /// <summary>
        /// Each move during a drag erases along the segment from the previous eraser point to this
        /// one.
        /// </summary>
        private void MouseEventHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_RunMode != CalnoZo.RunMode.Erase || !m_IsClearing || m_inksHandleNow == null)
            {
                return;
            }
            System.Windows.Point position = e.GetPosition(PaintCanvas);
            m_ClearCurOffset.X = 16d;
            m_ClearCurOffset.Y = 16d;
            position.X += m_ClearCurOffset.X;
            position.Y += m_ClearCurOffset.Y;
            m_bIsDelete.Add(DeleteStrokes(position));
        }

        /// <summary>
        /// Ends a drag. Mouse capture is released first, even when no drag is active. If any
        /// DeleteStrokes call hid a stroke, the entry is recorded as Delete, or as DeleteAll when
        /// no visible stroke remains, which also resets the buttons and returns to pen mode.
        /// </summary>
        private void PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_RunMode != CalnoZo.RunMode.Erase)
            {
                return;
            }
            System.Windows.Input.Mouse.Capture(null);
            if (!m_IsClearing)
            {
                return;
            }
            m_IsClearing = false;
            m_PrevMouse.X = -1d;
            m_PrevMouse.Y = -1d;

            if (m_bIsDelete.Contains(true))
            {
                // Redo history is dropped before this entry takes the next serial.
                ModifyInkinksHandlesQueue();
                m_HandleSerial++;
                m_inksHandleNow.HandleSerial = m_HandleSerial;
                m_NowHandleSerial = m_HandleSerial;
                if (!CheckClearAll())
                {
                    m_inksHandleNow.State = CalnoZo.HandleState.Delete;
                    if (!Save_btn.IsEnabled)
                    {
                        Save_btn.IsEnabled = true;
                    }
                    if (!UndoBtn.IsEnabled)
                    {
                        UndoBtn.IsEnabled = true;
                    }
                    if (RedoBtn.IsEnabled)
                    {
                        RedoBtn.IsEnabled = false;
                    }
                }
                else
                {
                    m_inksHandleNow.State = CalnoZo.HandleState.DeleteAll;
                    ClearAllBtnSetting();
                    PenBtn_Click(this, null);
                }
                m_bIsUpdateData = true;
                m_inksHandlesQueue.Add(m_inksHandleNow);
            }

            m_inksHandleNow = null;
            m_bIsDelete.Clear();
        }

        /// <summary>
        /// True when no stroke in any row is visible, which includes the case of no strokes at all.
        /// </summary>
        private bool CheckClearAll()
        {
            foreach (CalnoZo.InkLine2 line in m_inkLines.Lines)
            {
                foreach (CalnoZo.InkPolyline2 polyline in line.Polylines)
                {
                    if (polyline.aStroke.Visibility == System.Windows.Visibility.Visible)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Hides every visible stroke crossed by the eraser segment from m_PrevMouse to aPoint and
        /// adds it to m_inksHandleNow. Only rows whose rectangle meets a 2×2 box around aPoint are
        /// searched; within them a stroke is hit when the segment touches its bounding rectangle
        /// and crosses one of its point-to-point segments. m_PrevMouse moves to aPoint at the end,
        /// but not when no row is hit, because that path returns early.
        /// </summary>
        private bool DeleteStrokes(System.Windows.Point aPoint)
        {
            bool deleted = false;
            int lineCount = m_inkLines.Lines.Count;
            bool[] lineHit = new bool[lineCount];
            bool anyHit = false;

            System.Drawing.Rectangle eraserRect = new System.Drawing.Rectangle((int)aPoint.X - 1, (int)aPoint.Y - 1, 2, 2);
            for (int row = 0; row < lineCount; row++)
            {
                WNBaseObject.WNBRectangle rowRgn = m_inkLines.Lines[row].Rect;
                System.Drawing.Rectangle rowRect = new System.Drawing.Rectangle(
                    rowRgn.left,
                    rowRgn.top,
                    rowRgn.right - rowRgn.left,
                    rowRgn.buttom - rowRgn.top);
                if (eraserRect.IntersectsWith(rowRect))
                {
                    lineHit[row] = true;
                    anyHit = true;
                }
            }
            if (!anyHit)
            {
                return false;
            }

            for (int row = 0; row < lineCount; row++)
            {
                if (!lineHit[row])
                {
                    continue;
                }
                foreach (CalnoZo.InkPolyline2 polyline in m_inkLines.Lines[row].Polylines)
                {
                    // The bounding-box test comes first, so the per-segment scan runs only for
                    // nearby strokes, and already hidden strokes are skipped.
                    if (LineIntersectsRect(aPoint, m_PrevMouse, polyline.aRect)
                        && MouseInStroke(polyline.aStroke.Points, aPoint, m_PrevMouse)
                        && polyline.aStroke.Visibility == System.Windows.Visibility.Visible)
                    {
                        polyline.aStroke.Visibility = System.Windows.Visibility.Hidden;
                        m_inksHandleNow.Polylines.Add(polyline);
                        deleted = true;
                    }
                }
            }

            m_PrevMouse.X = aPoint.X;
            m_PrevMouse.Y = aPoint.Y;
            return deleted;
        }

        /// <summary>
        /// True when the segment from Start to End has an endpoint inside aRect or touches any of
        /// its four edges.
        /// </summary>
        private bool LineIntersectsRect(System.Windows.Point Start, System.Windows.Point End, System.Windows.Rect aRect)
        {
            m_LeftTop.X = aRect.X;
            m_LeftTop.Y = aRect.Y;
            m_RightTop.X = aRect.X + aRect.Width;
            m_RightTop.Y = aRect.Y;
            m_LeftBottom.X = aRect.X;
            m_LeftBottom.Y = aRect.Y + aRect.Height;
            m_RightBottom.X = aRect.X + aRect.Width;
            m_RightBottom.Y = aRect.Y + aRect.Height;

            return aRect.Contains(Start)
                || aRect.Contains(End)
                || Segment_Intersect(Start, End, m_LeftTop, m_RightTop)
                || Segment_Intersect(Start, End, m_LeftBottom, m_RightBottom)
                || Segment_Intersect(Start, End, m_LeftTop, m_LeftBottom)
                || Segment_Intersect(Start, End, m_RightTop, m_RightBottom);
        }

        /// <summary>
        /// True when the mouse segment touches any segment between consecutive stroke points; a
        /// stroke with fewer than two points is never hit.
        /// </summary>
        private bool MouseInStroke(System.Windows.Media.PointCollection Points, System.Windows.Point NowMouse, System.Windows.Point PrevMouse)
        {
            for (int n = 1; n < Points.Count; n++)
            {
                if (Segment_Intersect(Points[n - 1], Points[n], NowMouse, PrevMouse))
                {
                    return true;
                }
            }
            return false;
        }

        private double Min(double Pos1, double Pos2)
        {
            return Pos1 < Pos2 ? Pos1 : Pos2;
        }

        private double Max(double Pos1, double Pos2)
        {
            return Pos1 > Pos2 ? Pos1 : Pos2;
        }

        /// <summary>
        /// Cross product of (pk − pi) and (pj − pi) after truncating each difference to int; its
        /// sign tells which side of the line through pi and pj pk lies on, and 0 means collinear.
        /// Example: pi (0,0), pj (10,0), pk (5,5) gives 5·0 − 10·5 = −50, while pk (5,−5) gives 50.
        /// </summary>
        private int Direction(System.Windows.Point pi, System.Windows.Point pj, System.Windows.Point pk)
        {
            int dx1 = (int)(pk.X - pi.X);
            int dy1 = (int)(pk.Y - pi.Y);
            int dx2 = (int)(pj.X - pi.X);
            int dy2 = (int)(pj.Y - pi.Y);
            return dx1 * dy2 - dx2 * dy1;
        }

        /// <summary>
        /// Checks only that pk lies within the bounding box of pi–pj; Segment_Intersect calls it
        /// after Direction returned 0, so together they mean pk is on the segment.
        /// </summary>
        private bool On_Segment(System.Windows.Point pi, System.Windows.Point pj, System.Windows.Point pk)
        {
            return Min(pi.X, pj.X) <= pk.X && pk.X <= Max(pi.X, pj.X)
                && Min(pi.Y, pj.Y) <= pk.Y && pk.Y <= Max(pi.Y, pj.Y);
        }

        /// <summary>
        /// Segments p1–p2 and p3–p4 cross when each one's endpoints lie on opposite sides of the
        /// other's line, and touch when an endpoint is collinear with and within the other.
        /// Example: (0,0)–(10,0) against (5,−5)–(5,5) gives d1 −50, d2 50, d3 −50 and d4 50, so the
        /// first test returns true.
        /// </summary>
        private bool Segment_Intersect(System.Windows.Point p1, System.Windows.Point p2, System.Windows.Point p3, System.Windows.Point p4)
        {
            int d1 = Direction(p3, p4, p1);
            int d2 = Direction(p3, p4, p2);
            int d3 = Direction(p1, p2, p3);
            int d4 = Direction(p1, p2, p4);

            // A zero direction counts as non-negative here; endpoints lying exactly on a line are
            // settled by the collinear checks below.
            if (((d1 < 0) ^ (d2 < 0)) && ((d3 < 0) ^ (d4 < 0)))
            {
                return true;
            }
            if (d1 == 0 && On_Segment(p3, p4, p1))
            {
                return true;
            }
            if (d2 == 0 && On_Segment(p3, p4, p2))
            {
                return true;
            }
            if (d3 == 0 && On_Segment(p1, p2, p3))
            {
                return true;
            }
            if (d4 == 0 && On_Segment(p1, p2, p4))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds wGTrack from the raw points of every visible stroke, row by row and in each
        /// row's stored order, only when m_bIsUpdateData is set. Each stroke becomes PenDown for
        /// its first point, PenMove for the rest and a PenUp at −1,−1; three raw points give Down,
        /// Move, Move, Up. Strokes without raw points are skipped, and the page is then sized by
        /// SetPageWidthHeight.
        /// </summary>
        private void GetTrackFromPolyLines()
        {
            if (!m_bIsUpdateData)
            {
                return;
            }
            // Cleared before the empty-row check, so no rebuild is attempted again until the next
            // change.
            m_bIsUpdateData = false;

            if (m_inkLines.Lines.Count <= 0)
            {
                return;
            }

            wGTrack.points.Points.Clear();
            foreach (CalnoZo.InkLine2 line in m_inkLines.Lines)
            {
                foreach (CalnoZo.InkPolyline2 polyline in line.Polylines)
                {
                    if (polyline.aStroke.Visibility != System.Windows.Visibility.Visible)
                    {
                        continue;
                    }
                    System.Windows.Media.PointCollection rawPoints = polyline.aRawStroke.Points;
                    if (rawPoints.Count <= 0)
                    {
                        continue;
                    }
                    wGTrack.points.AddPoint((int)rawPoints[0].X, (int)rawPoints[0].Y, WNBaseObject.WNBPointStatus.PenDown);
                    for (int n = 1; n < rawPoints.Count; n++)
                    {
                        wGTrack.points.AddPoint((int)rawPoints[n].X, (int)rawPoints[n].Y, WNBaseObject.WNBPointStatus.PenMove);
                    }
                    wGTrack.points.AddPoint(-1, -1, WNBaseObject.WNBPointStatus.PenUp);
                }
            }
            SetPageWidthHeight(wGTrack, ref wGPage);
        }

        /// <summary>
        /// Resets the window for a new pen session: unsaved state, arrow cursor, centred cursor
        /// image, every action button off, pen mode and coordinate mapping set on MyInkCS, and new
        /// rows. PenEventHandle is subscribed here and must be removed by OnExitPenWnd, or each pen
        /// event would be handled once per extra subscription.
        /// </summary>
        private void OnEnterPenWnd()
        {
            mGMyInks = GetSystem().GetMyInk();
            bIsSave = false;
            PaintCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
            CurcoImage.Visibility = System.Windows.Visibility.Visible;
            CurcoImage.Margin = tCenter;
            Save_btn.IsEnabled = false;
            PDF_btn.IsEnabled = false;
            JPEG_btn.IsEnabled = false;
            Clear_btn.IsEnabled = false;
            UndoBtn.IsEnabled = false;
            RedoBtn.IsEnabled = false;
            ClearPartBtn.IsEnabled = false;
            if (mGMyInks != null)
            {
                mGMyInks.SetPenMode();
                mGMyInks.SetXYPosScale(this.Width - 75d, this.Height - PaintCanvas.Margin.Top - 100d, dPenRgnTop, dPenRgnLeft);
                mGMyInks.OnPenEventChange += PenEventHandle;
            }
            bGIsDrawing = false;
            InitInkLines();
        }

        /// <summary>
        /// Empties the track and stops pen events from reaching PenEventHandle.
        /// </summary>
        private void OnExitPenWnd()
        {
            Clear_Point();
            if (mGMyInks != null)
            {
                mGMyInks.OnPenEventChange -= PenEventHandle;
            }
        }

        /// <summary>
        /// Every view-mode change clears the undo history and the stroke scratch lists and returns
        /// to pen mode. Entering PenWrite starts a session; leaving it removes all canvas children
        /// but the last and ends the session. The previous mode is stored so closing can switch
        /// back to it.
        /// </summary>
        private void PenWriteView_OnViewModeChanged(object sender, WelvaDex.ViewModeChangedArgs e)
        {
            m_HandleSerial = 0;
            m_NowHandleSerial = 0;
            m_inksHandlesQueue.Clear();
            m_inksHandleNow = null;
            m_DrawPolylines.Clear();
            m_DrawLines.Clear();
            m_FlyPointPolylines.Clear();
            ClearPartBtn.NormalImage = m_ClearPartNormalImage;
            PenBtn.NormalImage = PenBtn.PressedImage;
            Clear_btn.NormalImage = m_ClearAllNormalImage;
            m_RunMode = CalnoZo.RunMode.Pen;

            if (e.Current == WelvaDex.ViewMode.PenWrite)
            {
                OnEnterPenWnd();
            }
            if (e.Old == WelvaDex.ViewMode.PenWrite)
            {
                if (PaintCanvas != null)
                {
                    // Keeps the final child, which the drawing code never displaces because it
                    // always inserts at index 0.
                    PaintCanvas.Children.RemoveRange(0, PaintCanvas.Children.Count - 1);
                }
                OnExitPenWnd();
            }
            m_vmOld = e.Old;
        }

        /// <summary>
        /// Shifts the track so no point lies above or left of the margin, and widens the page so
        /// none lies past the right or bottom margin. The search starts from the margin box, so
        /// shifts and overruns are never negative; PenUp markers at −1,−1 are skipped. Example:
        /// margin 10, width 500, X from 4 to 520 gives shift 6, overrun 520 − 490 = 30 and width
        /// 536.
        /// </summary>
        private void SetPageWidthHeight(WNBaseObject.WNBTrack wTrack, ref WNBaseObject.WNBPage wPage)
        {
            wPage.Width = (uint)m_dRgnWidth;
            wPage.Height = (uint)m_dRgnHeight;

            WNBaseObject.WNBTrackPoints trackPoints = wTrack.points;
            int pointCount = trackPoints.Points.Count;
            int margin = (int)pelleTor.MyInkCS.GetDefaultInkMargin();
            int innerRight = (int)m_dRgnWidth - margin;
            int innerBottom = (int)m_dRgnHeight - margin;
            int minX = margin;
            int minY = margin;
            int maxX = innerRight;
            int maxY = innerBottom;

            for (int n = 0; n < pointCount; n++)
            {
                if (trackPoints.Points[n].ps == WNBaseObject.WNBPointStatus.PenUp)
                {
                    continue;
                }
                if (trackPoints.Points[n].posX < minX)
                {
                    minX = trackPoints.Points[n].posX;
                }
                if (trackPoints.Points[n].posX > maxX)
                {
                    maxX = trackPoints.Points[n].posX;
                }
                if (trackPoints.Points[n].posY < minY)
                {
                    minY = trackPoints.Points[n].posY;
                }
                if (trackPoints.Points[n].posY > maxY)
                {
                    maxY = trackPoints.Points[n].posY;
                }
            }

            int shiftX = margin - minX;
            int shiftY = margin - minY;
            int overRight = maxX - innerRight;
            int overBottom = maxY - innerBottom;

            // Points move once; the overruns were measured before the shift, so the page grows by
            // both amounts together.
            if (shiftX != 0 || shiftY != 0)
            {
                for (int n = 0; n < pointCount; n++)
                {
                    if (trackPoints.Points[n].ps != WNBaseObject.WNBPointStatus.PenUp)
                    {
                        trackPoints.Points[n].posX += shiftX;
                        trackPoints.Points[n].posY += shiftY;
                    }
                }
            }

            wPage.Width += (uint)(shiftX + overRight);
            wPage.Height += (uint)(shiftY + overBottom);
        }

        /// <summary>
        /// Runs a queued output request on the window's dispatcher thread. It refreshes the track,
        /// then exports a PDF or a JPEG, or for SAVE reorders the track and writes it to the given
        /// note or, with no note, to a new one. During the reorder call the last point's posY goes
        /// from −1 to 0 and back; an empty track makes the index −1 and the exception is logged.
        /// WriteData then runs ReOrder on the same track again.
        /// </summary>
        private void backgroundWorker_DoWorkDelegateMethod(WNBaseObject.WNBNote wBelongNote, WNBaseObject.WNBPage wPage, WNBaseObject.WNBTrack wTrack, OutputType oType)
        {
            GetTrackFromPolyLines();
            switch (oType)
            {
                case OutputType.PDF:
                    OutputPDF(wPage, wTrack);
                    return;

                case OutputType.SAVE:
                    try
                    {
                        wTrack.points.Points[wTrack.points.Points.Count - 1].posY = 0;
                        ObroTix.ppRecog.RecogCnvErr result = m_Recog.ReOrderInk(wTrack.points);
                        wTrack.points.Points[wTrack.points.Points.Count - 1].posY = -1;
                        if (result != ObroTix.ppRecog.RecogCnvErr.Success)
                        {
                            GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "Reorder fail" + result.ToString());
                        }
                    }
                    catch (System.Exception ex)
                    {
                        GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "Reorder fail" + ex.Message);
                    }
                    if (wBelongNote != null)
                    {
                        WriteData(wBelongNote.ID, wPage, wTrack);
                        return;
                    }
                    WriteData(wPage, wTrack);
                    return;

                default:
                    OutputJpeg(wPage, wTrack);
                    return;
            }
        }

        /// <summary>
        /// Exports report both outcomes; saves report only failures.
        /// </summary>
        private void ShowErrorMessage(bool bIsSuccesss, OutputType oType)
        {
            if (oType != OutputType.SAVE)
            {
                string exportMessage = bIsSuccesss ? m_sExportSuccess : m_sExportFail;
                GetSystem().ShowMessageBox(exportMessage, m_sCaption, System.Windows.MessageBoxButton.OK, this, System.Windows.MessageBoxImage.None);
                return;
            }
            if (bIsSuccesss)
            {
                return;
            }
            GetSystem().ShowMessageBox(m_sSaveFail, m_sCaption, System.Windows.MessageBoxButton.OK, this, System.Windows.MessageBoxImage.None);
        }

        /// <summary>
        /// Reloads the pages of wNote from the global file system, stores them as the selection,
        /// updates the note's page count and selects wPage.
        /// </summary>
        private void SetSelectPages(WNBaseObject.WNBNote wNote, WNBaseObject.WNBPage wPage, int iGotoPage)
        {
            if (wNote == null)
            {
                return;
            }
            WNBaseObject.WNBPagesInfo pagesInfo = null;
            GetSystem().GetGrobalFileSystem().getPagesInfo(wNote.ID, ref pagesInfo);
            GetSystem().GetGrobalFileSystem().SelectedPages = pagesInfo;
            wNote.PageCount = (uint)pagesInfo.Pages.Count;
            GetSystem().GetGrobalFileSystem().SelectedPage = wPage;
        }

        /// <summary>
        /// Empties the track's points; skipped when Window_Loaded did not create the page, since
        /// wGTrack is created on the same path.
        /// </summary>
        private void Clear_Point()
        {
            if (wGPage != null)
            {
                wGTrack.points.Points.Clear();
            }
        }

        /// <summary>
        /// Button state once all ink is hidden: only undo stays on.
        /// </summary>
        private void ClearAllBtnSetting()
        {
            PDF_btn.IsEnabled = false;
            JPEG_btn.IsEnabled = false;
            Save_btn.IsEnabled = false;
            UndoBtn.IsEnabled = true;
            RedoBtn.IsEnabled = false;
            Clear_btn.IsEnabled = false;
            ClearPartBtn.IsEnabled = false;
        }

        /// <summary>
        /// Clear all needs more than the canvas's final child and a Yes answer. It resets the page
        /// to the valid region size, hides every visible stroke into a ClearAll undo entry, drops
        /// redo history and switches to pen mode; with no visible stroke, nothing is recorded. The
        /// valid region is read again at the end.
        /// </summary>
        private void Clear_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (PaintCanvas == null || PaintCanvas.Children.Count <= 1)
            {
                return;
            }
            System.Windows.MessageBoxResult answer = GetSystem().ShowMessageBox(m_sClear, m_sClearTitle, System.Windows.MessageBoxButton.YesNo, this, System.Windows.MessageBoxImage.None);
            if (answer != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }

            if (wGPage != null)
            {
                wGPage.Width = (uint)m_dRgnWidth;
                wGPage.Height = (uint)m_dRgnHeight;
                m_dXScale = m_PaintWidth / wGPage.Width;
                m_dYScale = m_PaintHeight / wGPage.Height;
            }
            PDF_btn.IsEnabled = false;
            JPEG_btn.IsEnabled = false;
            Save_btn.IsEnabled = false;

            m_inksHandleNow = new CalnoZo.InkStrokeHandle2();
            bool anyHidden = false;
            foreach (CalnoZo.InkLine2 line in m_inkLines.Lines)
            {
                foreach (CalnoZo.InkPolyline2 polyline in line.Polylines)
                {
                    if (polyline.aStroke.Visibility == System.Windows.Visibility.Visible)
                    {
                        polyline.aStroke.Visibility = System.Windows.Visibility.Hidden;
                        m_inksHandleNow.Polylines.Add(polyline);
                        anyHidden = true;
                    }
                }
            }

            if (anyHidden)
            {
                ModifyInkinksHandlesQueue();
                m_HandleSerial++;
                m_inksHandleNow.HandleSerial = m_HandleSerial;
                m_NowHandleSerial = m_HandleSerial;
                m_inksHandleNow.State = CalnoZo.HandleState.ClearAll;
                m_inksHandlesQueue.Add(m_inksHandleNow);
                if (!UndoBtn.IsEnabled)
                {
                    UndoBtn.IsEnabled = true;
                }
                if (RedoBtn.IsEnabled)
                {
                    RedoBtn.IsEnabled = false;
                }
                PenBtn_Click(this, null);
            }

            bIsSave = false;
            Clear_btn.IsEnabled = false;
            ClearPartBtn.IsEnabled = false;
            pelleTor.MyInkCS.GetInkVaildRgn(ref m_dRgnLeft, ref m_dRgnTop, ref m_dRgnRight, ref m_dRgnBottom, ref m_dRgnWidth, ref m_dRgnHeight);
        }

        /// <summary>
        /// Reorders the track's points through the recognizer with the same temporary posY change
        /// on the last point. Returns NotInit without a recognizer and Success for an empty track
        /// or whenever ReOrderInk does not throw, whatever it returns; exceptions map to Exception.
        /// </summary>
        private ObroTix.ppRecog.RecogCnvErr ReOrder(WNBaseObject.WNBTrack wTrack)
        {
            if (m_Recog == null)
            {
                return ObroTix.ppRecog.RecogCnvErr.NotInit;
            }
            if (wTrack.points.Points.Count <= 0)
            {
                return ObroTix.ppRecog.RecogCnvErr.Success;
            }
            try
            {
                wTrack.points.Points[wTrack.points.Points.Count - 1].posY = 0;
                m_Recog.ReOrderInk(wTrack.points);
                wTrack.points.Points[wTrack.points.Points.Count - 1].posY = -1;
                return ObroTix.ppRecog.RecogCnvErr.Success;
            }
            catch
            {
                return ObroTix.ppRecog.RecogCnvErr.Exception;
            }
        }

        /// <summary>
        /// Appends the page to an existing note: new page and track ids and default file names,
        /// reorder, add the page, add the track, then create the image and thumbnail files. A
        /// failed track add deletes the page; a failed thumbnail deletes the page and the track. On
        /// success the page is selected, PageView becomes the return view, and Close hides the
        /// window through the close handler, which sees bIsSave.
        /// </summary>
        private void WriteData(System.Guid wBelongNoteID, WNBaseObject.WNBPage wPage, WNBaseObject.WNBTrack wTrack)
        {
            if (mGMyInks == null)
            {
                ShowErrorMessage(false, OutputType.SAVE);
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "mGMyInks Is null");
                return;
            }

            // Number the new page would take; passed on to SetSelectPages.
            int gotoPage = (int)m_wBelongNote.PageCount + 1;
            wPage.ID = System.Guid.NewGuid();
            wPage.BelongNoteID = wBelongNoteID;
            wPage.PageThumbFile = wPage.GetDefaultThumbFileName(false);
            wPage.PageFile = wPage.GetDefaultFileName(false);
            wPage.PageResizeFile = wPage.GetDefaultResizeFileName(false);
            wTrack.ID = System.Guid.NewGuid();
            wTrack.BelongPageID = wPage.ID;

            if (ReOrder(wTrack) != ObroTix.ppRecog.RecogCnvErr.Success)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "ReOrder Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            epbcrSuccess = wnbpGManager.addPage(wBelongNoteID, wPage);
            if (epbcrSuccess != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "AddPage Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            epbcrSuccess = wnbpGManager.addTrack(wBelongNoteID, wPage.ID, wTrack);
            if (epbcrSuccess != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                epbcrSuccess = wnbpGManager.deletePage(wBelongNoteID, wPage.ID);
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "addTrack Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            ObroTix.ppJPG.ppJPGEErr thumbResult = jGJpgLib.OfflineInkToThumbFile(wPage, wTrack, wPage.PageFile, wPage.PageThumbFile, wPage.PageResizeFile);
            if (thumbResult != ObroTix.ppJPG.ppJPGEErr.Success)
            {
                epbcrSuccess = wnbpGManager.deletePage(wBelongNoteID, wPage.ID);
                epbcrSuccess = wnbpGManager.deleteTrack(wBelongNoteID, wPage.ID, wTrack.ID);
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "Create PageThumb Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            SetSelectPages(m_wBelongNote, wPage, gotoPage);
            bIsSave = true;
            ShowErrorMessage(true, OutputType.SAVE);
            m_vmOld = WelvaDex.ViewMode.PageView;
            Close();
        }

        /// <summary>
        /// Saves the ink as the only page of a new note named from m_sNoteStr and the project's
        /// ImportNoteSeq, so a sequence of 7 appends 7. The note is added before the reorder; a
        /// failed page, track or thumbnail step deletes the whole note, while a failed reorder
        /// returns without deleting it. On success the collection is notified, the sequence is
        /// incremented, note and page are selected and the window closes into PageView.
        /// </summary>
        private void WriteData(WNBaseObject.WNBPage wPage, WNBaseObject.WNBTrack wTrack)
        {
            if (mGMyInks == null)
            {
                ShowErrorMessage(false, OutputType.SAVE);
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "mGMyInks Is null");
                return;
            }

            WNBaseObject.WNBNote note = new WNBaseObject.WNBNote();
            note.CreateTime = System.DateTime.Now;
            note.ModifyTime = note.CreateTime;
            note.PageCount = 1u;
            note.ID = System.Guid.NewGuid();
            note.Style = WNBaseObject.NoteFaceStyle.Style1;
            note.Name = m_sNoteStr + GetSystem().GetCrrentProject().Setting.ImportNoteSeq;
            note.Description = "";
            note.KeyWord = "";

            wPage.ID = System.Guid.NewGuid();
            wPage.BelongNoteID = note.ID;
            wPage.PageThumbFile = wPage.GetDefaultThumbFileName(false);
            wPage.PageFile = wPage.GetDefaultFileName(false);
            wPage.PageResizeFile = wPage.GetDefaultResizeFileName(false);
            wTrack.ID = System.Guid.NewGuid();
            wTrack.BelongPageID = wPage.ID;

            epbcrSuccess = wnbpGManager.addNote(note);
            if (ReOrder(wTrack) != ObroTix.ppRecog.RecogCnvErr.Success)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "ReOrder Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }
            if (epbcrSuccess != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "AddNote Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            epbcrSuccess = wnbpGManager.addPage(note.ID, wPage);
            if (epbcrSuccess != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                epbcrSuccess = wnbpGManager.deleteNote(note.ID);
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "AddPage Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            epbcrSuccess = wnbpGManager.addTrack(note.ID, wPage.ID, wTrack);
            if (epbcrSuccess != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                epbcrSuccess = wnbpGManager.deleteNote(note.ID);
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "AddTrack Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            ObroTix.ppJPG.ppJPGEErr thumbResult = jGJpgLib.OfflineInkToThumbFile(wPage, wTrack, wPage.PageFile, wPage.PageThumbFile, wPage.PageResizeFile);
            if (thumbResult != ObroTix.ppJPG.ppJPGEErr.Success)
            {
                epbcrSuccess = wnbpGManager.deleteNote(note.ID);
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.WARNING, "Create PageThumb Fail");
                ShowErrorMessage(false, OutputType.SAVE);
                return;
            }

            GetSystem().GetEvent().NotifyNoteCollectionChange(this, note, WelvaDex.CollectionArgAction.Add, true);
            bIsSave = true;
            ShowErrorMessage(true, OutputType.SAVE);
            GetSystem().GetCrrentProject().Setting.ImportNoteSeq = GetSystem().GetCrrentProject().Setting.ImportNoteSeq + 1;
            GetSystem().GetGrobalFileSystem().SelectedPage = wPage;
            GetSystem().GetGrobalFileSystem().SelectedNote = note;
            WNBaseObject.WNBNotes selectedNotes = new WNBaseObject.WNBNotes();
            selectedNotes.Notes.Add(note);
            GetSystem().GetGrobalFileSystem().SelectNotes = selectedNotes;
            m_vmOld = WelvaDex.ViewMode.PageView;
            Close();
        }

        /// <summary>
        /// Chooses the save target and queues the save. The add-or-new dialog appears only when the
        /// window has a note whose page count plus one is below 199: 197 pages asks (198 &lt; 199),
        /// 198 pages does not (199). A cancelled dialog stops the save; choosing NewNote, or
        /// getting no dialog, leaves the target null, which leads to a new note.
        /// </summary>
        private void Save_btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WNBaseObject.WNBNote targetNote = null;
            if (m_wBelongNote != null && m_wBelongNote.PageCount + 1u < 199u)
            {
                WNAIEFunc.OnlineSaveTrackDlg saveDialog = new WNAIEFunc.OnlineSaveTrackDlg(WNAIEFunc.OnlineSaveTrackDlg.SaveType.AddToNote);
                saveDialog.Owner = this;
                saveDialog.ShowDialog();
                if (saveDialog.bISCancel)
                {
                    return;
                }
                if (saveDialog.m_sType != WNAIEFunc.OnlineSaveTrackDlg.SaveType.NewNote)
                {
                    targetNote = m_wBelongNote;
                }
            }
            // BeginInvoke queues the work on this window's dispatcher and returns at once.
            this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate(backgroundWorker_DoWorkDelegateMethod), targetNote, wGPage, wGTrack, OutputType.SAVE);
        }

        /// <summary>
        /// Writes the page as an A4 image through the JPEG library; only failures are reported, and
        /// a null page does nothing.
        /// </summary>
        private void OutputJpeg(WNBaseObject.WNBPage wPage, WNBaseObject.WNBTrack wTrack)
        {
            if (mGMyInks == null)
            {
                ShowErrorMessage(false, OutputType.JPEG);
                return;
            }
            if (wPage != null && jGJpgLib.OnlineInkToA4Image(wPage, wTrack, true, null, ObroTix.ppJPG.SaveType.Jpg) != ObroTix.ppJPG.ppJPGEErr.Success)
            {
                GetSystem().WriteLog("WNPenWnd", WNBUtility.LOG_LEVEL.ERROR, "Jpeg Save Fail");
                ShowErrorMessage(false, OutputType.JPEG);
            }
        }

        private void JPEG_btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate(backgroundWorker_DoWorkDelegateMethod), m_wBelongNote, wGPage, wGTrack, OutputType.JPEG);
        }

        /// <summary>
        /// Builds a one-page PDF object from the image path in the user-data Temp folder, with CHT
        /// text when the UI language equals iTraditionalChineseLcid and ENG otherwise, and converts
        /// it through the PDF library. A Cancel result is not reported as a failure, and success
        /// shows no message.
        /// </summary>
        private void OutputPDF(WNBaseObject.WNBPage wPage, WNBaseObject.WNBTrack wTrack)
        {
            string tempFolder = GetSystem().GetProduct().GetPath(WelvaDex.ProductFolderID.UserData) + "Temp\\";
            string imageFile = tempFolder + "OnlineInk.jpg";
            if (mGMyInks == null || wPage == null)
            {
                ShowErrorMessage(false, OutputType.PDF);
                return;
            }

            ObroTix.PDFObject pdf = new ObroTix.PDFObject();
            pdf.AddPage(imageFile, "");
            if ((int)GetSystem().GetProduct().UILanguage == iTraditionalChineseLcid)
            {
                pdf.lType = ObroTix.PDFlanguage.CHT;
            }
            else
            {
                pdf.lType = ObroTix.PDFlanguage.ENG;
            }

            ObroTix.ppLibharuPDF.CnvErr result = ObroTix.ppLibharuPDF.JpgToPDFbyOnline(wPage, wTrack, pdf, tempFolder);
            if (result != ObroTix.ppLibharuPDF.CnvErr.Success && result != ObroTix.ppLibharuPDF.CnvErr.Cancel)
            {
                ShowErrorMessage(false, OutputType.PDF);
            }
        }

        private void PDF_btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new backgroundWorker_DoWorkDelegate(backgroundWorker_DoWorkDelegateMethod), m_wBelongNote, wGPage, wGTrack, OutputType.PDF);
        }

        /// <summary>
        /// Pen mode: shows the cursor image, sets the arrow cursor and shows the pen button
        /// pressed, so PenEventHandle accepts input again.
        /// </summary>
        private void PenBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CurcoImage.Visibility = System.Windows.Visibility.Visible;
            m_RunMode = CalnoZo.RunMode.Pen;
            PaintCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
            ClearPartBtn.NormalImage = m_ClearPartNormalImage;
            PenBtn.NormalImage = PenBtn.PressedImage;
            Clear_btn.NormalImage = m_ClearAllNormalImage;
        }

        /// <summary>
        /// Erase mode: hides the cursor image, uses the erase cursor and shows the partial-clear
        /// button pressed; PenEventHandle ignores pen input until pen mode returns.
        /// </summary>
        private void ClearPartBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CurcoImage.Visibility = System.Windows.Visibility.Hidden;
            m_RunMode = CalnoZo.RunMode.Erase;
            PaintCanvas.Cursor = m_ClearCur;
            ClearPartBtn.NormalImage = ClearPartBtn.PressedImage;
            PenBtn.NormalImage = m_PenNormalImage;
            Clear_btn.NormalImage = m_ClearAllNormalImage;
        }

        /// <summary>
        /// Button route to Undo_Executed, guarded by the same range check as Undo_CanExecute.
        /// </summary>
        private void UndoBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_inksHandlesQueue.Count <= 0)
            {
                return;
            }
            if (m_NowHandleSerial > 0 && m_NowHandleSerial <= m_inksHandlesQueue.Count)
            {
                Undo_Executed(this, null);
                return;
            }
            if (UndoBtn.IsEnabled)
            {
                UndoBtn.IsEnabled = false;
            }
            if (!RedoBtn.IsEnabled)
            {
                RedoBtn.IsEnabled = true;
            }
            ClearPartBtn.IsEnabled = false;
            Clear_btn.IsEnabled = false;
        }

        /// <summary>
        /// Button route to Redo_Executed, guarded by the same range check as Redo_CanExecute.
        /// </summary>
        private void RedoBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_inksHandlesQueue.Count <= 0)
            {
                return;
            }
            if (m_NowHandleSerial < m_HandleSerial && m_NowHandleSerial + 1 <= m_inksHandlesQueue.Count)
            {
                Redo_Executed(this, null);
                return;
            }
            if (!UndoBtn.IsEnabled)
            {
                UndoBtn.IsEnabled = true;
            }
            if (RedoBtn.IsEnabled)
            {
                RedoBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// Stops erasing when a drag leaves the canvas, so later mouse moves do not erase.
        /// </summary>
        private void Canvas_PreviewDragLeave(object sender, System.Windows.DragEventArgs e)
        {
            if (m_RunMode == CalnoZo.RunMode.Erase)
            {
                m_IsClearing = false;
            }
        }

        /// <summary>
        /// Output kinds dispatched by backgroundWorker_DoWorkDelegateMethod; any value other than
        /// PDF and SAVE takes the JPEG path.
        /// </summary>
        private enum OutputType
        {
            PDF,
            JPEG,
            SAVE
        }
        /// <summary>
        /// Signature used to queue output work through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void backgroundWorker_DoWorkDelegate(WNBaseObject.WNBNote wBelongNote, WNBaseObject.WNBPage wPage, WNBaseObject.WNBTrack wTrack, OutputType oType);
    }
}
