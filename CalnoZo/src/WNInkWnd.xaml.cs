/*
 * Hosts the window for editing the handwritten ink of one note page. It loads the page's stored
 * track, has the recognizer split it into rows of polylines on a canvas, and then lets the user
 * erase strokes, add pen strokes that are scaled into a focus region, or draw with the mouse on an
 * overlay panel. Each edit is pushed as an INSERT or DELETE handle onto a queue, and a position
 * counter over that queue drives undo and redo, which only toggle stroke visibility. Saving
 * rebuilds the track from the visible polylines, reorders it, writes it back with a thumbnail and
 * a possibly larger page size, then hides the window. Init must run after Window_Loaded and before
 * any input, and OnEnterPenWnd resets all editing state each time the view switches to pen mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using pelleTor;
using WNBaseObject;
using WelvaDex;
using WNBUtility;
using ObroTix;
using Point = System.Windows.Point;
namespace CalnoZo
{
    public partial class WNInkWnd : Window
    {
        #region 結構定義
        //第五版需求修改，佈局與以前一樣(以前邊框是window的邊框) - start

        const double m_ToolBarHeight = 50; //工具列的高度
        const double m_A4Height = 3508; //A4高度
        const double m_A4Width = 2480; //A4寬度
        /// <summary>
        /// Equals m_A4Width / m_A4Height, that is 2480 / 3508. GetA4WidthHegiht multiplies a height
        /// by it to get the matching A4 width, and uses the inverse factor 3508 / 2480 for the
        /// other direction.
        /// </summary>
        const double m_A4Rate = 0.7069555302166477; //A4寬高比
        const double m_StrokeThickness = 5d;
        const double m_PenIconOffsetX = 6d; //游標ICON向左移動的偏移量
        const double m_PenIconOffsetY = 7d; //游標ICON向上移動的偏移量
        //第五版需求修改，佈局與以前一樣(以前邊框是window的邊框) - end
        public bool CanbeClose = false;
        /// <summary>
        /// m_RunMode gates every input handler: pen events act only in PEN, eraser mouse events
        /// only in CLEAR, and overlay events only in MOUSEPEN. m_PrevRunMode is read by
        /// WriteFinishEventHandler to decide which mode to return to once a pen write session ends.
        /// </summary>
        private RunMode m_RunMode = RunMode.HAND;
        private RunMode m_PrevRunMode = RunMode.HAND; //紀錄上一個模式，畫完部分手寫之後的需求

        MLG_CALNOZO m_Mlg = new MLG_CALNOZO();

        WNWatiProgressDlg m_WaitDlg = null;
        EventHandler m_RunPenModeEventHandler = null;
        EventHandler m_FirstClickEventHandler = null;

        #endregion

        #region 變數定義
        /// <summary>
        /// Length in seconds of the scroll settle countdown. OnTimedEvent adds 0.1 per tick and
        /// takes a new background snapshot once the sum reaches this value.
        /// </summary>
        double m_OneSec = 0.25d;
        Point m_PrevMouse = new Point();
        /// <summary>
        /// Running bounding box of the raw pen points for the current write session. The sentinels
        /// make the first point set all four edges, because any coordinate is below MaxValue and
        /// above MinValue. PenModeEventHandler and AddStrokesToInkLinesByMousePen reset them before
        /// each new session or stroke.
        /// </summary>
        double m_dTop = Double.MaxValue, m_dLeft = Double.MaxValue, m_dBottom = Double.MinValue, m_dRight = Double.MinValue;

        MyInkCS m_MyInk = null;
        WNBPageBase m_wbPage = null;
        WNBPage m_wPage = null;
        WNBTrack m_wTrack = null;
        WNBGrobalFileManager m_wnbgfManager = null;

        ObservableCollection<RoundPolyline> m_FlyPointPolylines = null;

        /// <summary>
        /// m_PageIsChange records that some edit happened and drives the unsaved-changes prompt.
        /// m_RealPageIsChange drops to false when undo returns to the loaded state, and saving
        /// writes only when both are true. m_Writeing blocks undo and redo while a stroke is in
        /// progress. m_IsSave and m_IsError steer what happens on close.
        /// </summary>
        bool m_PageIsChange = false;
        bool m_RealPageIsChange = true;     //針對undo redo
        bool m_First = true;     //最大化使用
        bool m_Writeing = false;
        bool m_IsSave = false;
        bool m_IsError = false;

        /// <summary>
        /// Hit-test offset for the eraser, recomputed from the current zoom on every mouse event.
        /// </summary>
        Point m_ClearCurOffset = new Point();

        /// <summary>
        /// Load timer whose one-second tick runs DrawAllInk while the progress dialog is shown; the
        /// tick handler stops it after one run.
        /// </summary>
        DispatcherTimer m_LoadTimer = null;
        //橡皮擦模式
        //模式切換時候暫存資料

        ViewMode m_vmOld;

        InkLines m_inkLines = null;
        /// <summary>
        /// Holds one entry per eraser hit test during a single drag. The button-up handler only
        /// needs to know whether any entry is true.
        /// </summary>
        List<bool> m_bIsDelete = new List<bool>();
        ppRecog m_Recog = null;
        /// <summary>
        /// m_HandleSerial is the number of handles recorded and m_NowHandleSerial is how many of
        /// them are currently applied; entries past m_NowHandleSerial can be redone. Example: after
        /// three edits and two undos the values are 3 and 1, and the next new edit first discards
        /// the last two handles.
        /// </summary>
        int m_HandleSerial = 0;
        int m_NowHandleSerial = 0;
        ObservableCollection<InkStrokeHandle> m_inksHandlesQueue = null;
        /// <summary>
        /// Handle being filled by the current eraser drag or stroke commit. It collects every
        /// polyline whose visibility or membership that action changed.
        /// </summary>
        InkStrokeHandle m_inksHandleNow = null;
        ObservableCollection<InkPolyline> m_DrawPolylines = null;   //存放當前筆畫所產生的InkPolyline
        ObservableCollection<InkPolyline> m_TempDrawPolylines = null;   //存放當前筆畫所產生的InkPolyline
        ObservableCollection<Line> m_DrawLines = null;  //存放新增筆畫MY_MOUSE時產生的直線
        /// <summary>
        /// Rectangle corners reused by LineIntersectsRect on every hit test instead of new points.
        /// m_SharePoint is the integer mouse position that DeleteStrokes tests for containment.
        /// </summary>
        Point m_LeftTop = new Point();
        Point m_RightTop = new Point();
        Point m_LeftBottom = new Point();
        Point m_RightBottom = new Point();
        System.Drawing.Point m_SharePoint = new System.Drawing.Point();



        /// <summary>
        /// Delegate that forwards a button name to the toolbar's run-button handler. The menu items
        /// and mode resets reuse the single m_RunBtnEventArgs instance and set its Name before each
        /// call.
        /// </summary>
        RunBtnEventHandle m_RunBtnEventEventHandle = null;
        RunBtnEventArgs m_RunBtnEventArgs = null;

        MenuItem m_BigItem = null;
        MenuItem m_SmallItem = null;
        MenuItem m_AddInkItem = null;
        MenuItem m_AddMouseInkItem = null;
        MenuItem m_ClearItem = null;
        MenuItem m_SaveItem = null;
        //View的
        ImageBrush m_ImageBrush = null;
        /// <summary>
        /// Seconds counted so far by the scroll settle countdown that m_Timer drives.
        /// </summary>
        double m_NowSec = 0d;
        DispatcherTimer m_Timer = null;
        //變數
        WNBRectangle m_FocusRgn = null;
        /// <summary>
        /// Integer copy of the raw pen bounding box; m_InkRgnWidth and m_InkRgnHeight are its
        /// sizes, which ResetPoint maps onto the focus size.
        /// </summary>
        WNBRectangle m_InkRgn = null;
        /// <summary>
        /// Per-stroke pairs of raw pen points and their transformed copies on screen. Whenever the
        /// raw box grows, ResetPolyline rebuilds every transformed copy from its raw points.
        /// </summary>
        InkPointCollections m_ipCollections = null;
        RoundPolyline m_RawPolyline = null;
        PointCollection m_RawPointCollection = null;
        InkPolyline m_TempPolyline = null;
        PointCollection m_TempPointCollection = null;
        Point m_pNow;
        double m_dRgnTop = 0d;
        double m_dRgnLeft = 0d;
        double m_dRgnBottom = 0d;
        double m_dRgnRight = 0d;
        double m_dRgnWidth = 0d;
        double m_dRgnHeight = 0d;
        double m_dFocusWidth = 0d;
        double m_dFocusHeight = 0d;
        /// <summary>
        /// m_bIsFirstDown stays true until the first pen-down of a write session reads the focus
        /// region; if it is still true at finish, nothing was written and nothing is committed.
        /// m_bIsDraw is true between a stroke's BEG and FINISH, so stray MOVE events are ignored.
        /// </summary>
        bool m_bIsFirstDown = true;
        bool m_bIsResetPolyline = false;
        bool m_bIsDraw = false;
        int m_InkRgnHeight = 0;
        int m_InkRgnWidth = 0;

        /// <summary>
        /// Number of strokes begun in the current pen session. ResetPoint keeps the aspect ratio
        /// only while it is 1, and a cancelled session removes this many children from the canvas.
        /// </summary>
        int m_WriteStrokeCount = 0;

        /// <summary>
        /// Previous mouse-pen position. A MOVE event that repeats it adds no segment.
        /// </summary>
        Nullable<System.Windows.Point> m_lastDragPoint = null;

        /// <summary>
        /// Scratch list of overlay children that are kept while AddStrokesToInkLinesByMousePen
        /// rebuilds ImagePanel2.
        /// </summary>
        List<UIElement> m_InkPolyline = new List<UIElement>();

        public class ViewChangeArgs : EventArgs
        {
            public double X;
            public double Y;
            public Rect FocusRect;
        }
        public class PenChangeArgs : EventArgs
        {
            public System.Drawing.PointF aPoint;
            public WNBPointStatus ps;
            public RoundPolyline aPLine;
        }

        /// <summary>
        /// Signature used with Dispatcher.BeginInvoke to queue Init and RunDrawAllInk, so they run
        /// after the current dispatcher work has finished.
        /// </summary>
        private delegate void Delegate_Init();
        public delegate void EventHandlePenChange(object sender, PenChangeArgs e);
        public delegate void EventHandleViewChange(object sender, ViewChangeArgs e);
        #endregion

        #region 介面事件
        /// <summary>
        /// Win32 imports used by GetDpiSetting to read screen capabilities from the desktop device
        /// context.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr Hwnd);
        public MLG_CALNOZO Text
        {
            get
            {
                return this.m_Mlg;
            }
        }
        /// <summary>
        /// Looks up a localized UI string and turns the literal two-character escapes \r\n into a
        /// real line break. An empty lookup falls back to the enum name, for example ID_READFAIL,
        /// and with no system object the result is an empty string.
        /// </summary>
        private String GetString(MLG_CALNOZO.strID sID)
        {
            if (WNSystem.GetSystem() != null)
            {
                String Temp = GetSystem().GetUIString("CALNOZO.MLG", (int)sID);
                WNUtility.ReplaceString("\\r\\n", "\r\n", ref Temp);
                if (!String.IsNullOrEmpty(Temp))
                {
                    return Temp;
                }
                else
                {
                    return sID.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Toolbar undo entry point. It undoes only while at least one handle is applied. If the
        /// queue holds handles but none are applied, it just syncs the buttons: undo off, redo on.
        /// </summary>
        private void UndoEventHandler(Object sender, EventArgs e)
        {
            if (m_inksHandlesQueue.Count > 0)
            {
                if (m_NowHandleSerial > 0 && m_NowHandleSerial <= m_inksHandlesQueue.Count)
                {
                    this.Undo_Executed(this, null);
                }
                else
                {
                    if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == true)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, false);
                    }
                    if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, true);
                    }
                }
            }
        }

        /// <summary>
        /// Leaving e.CanExecute untouched keeps it false, so returning early while a stroke is
        /// being written disables the command. Apart from that it mirrors UndoEventHandler's test
        /// and button fix-up.
        /// </summary>
        private void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_Writeing == true)
            {
                return;
            }
            if (m_inksHandlesQueue.Count > 0)
            {
                if (m_NowHandleSerial > 0 && m_NowHandleSerial <= m_inksHandlesQueue.Count)
                {
                    e.CanExecute = true;
                }
                else
                {
                    if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == true)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, false);
                    }
                    if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, true);
                    }
                }
            }
        }

        /// <summary>
        /// Drops any mouse-pen snapshot first, so the visibility change shows on the live canvas;
        /// if the mouse pen is active, it fires the HAND button through the toolbar handler. The
        /// queue-empty check returns after those two steps.
        /// </summary>
        private void Undo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BackgroundChange(this, null);
            if (m_RunMode == RunMode.MOUSEPEN)
            {
                m_RunBtnEventArgs.Name = BtnName.HAND;
                m_RunBtnEventEventHandle(this, m_RunBtnEventArgs);
            }
            if (m_inksHandlesQueue.Count < 1)
            {
                return;
            }
            if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == false)
            {
                RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, true);
            }
            // Handle n sits at index n - 1, so with three applied handles undo reverts index 2.
            // Callers check m_NowHandleSerial > 0 before coming here.
            int nInt = m_NowHandleSerial - 1;
            switch (m_inksHandlesQueue[nInt].State)
            {
                case HandleState.DELETE:
                    this.Undo_Delete(nInt);
                    break;
                case HandleState.INSERT:
                    this.Undo_Insert(nInt);
                    break;
            }
            m_NowHandleSerial--;
            // Once every handle is undone the page matches what was loaded, so m_RealPageIsChange
            // goes false and saving skips the write; undo is then disabled and redo stays
            // available.
            m_RealPageIsChange = true;
            if (m_NowHandleSerial == 0)
            {
                m_RealPageIsChange = false;
                if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == true)
                {
                    RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, false);
                }
                if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == false)
                {
                    RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, true);
                }
            }
        }

        /// <summary>
        /// Reverts an eraser action by showing again every polyline it hid. The polylines never
        /// left their rows, so restoring visibility is enough, and saving picks them up again.
        /// </summary>
        private void Undo_Delete(int iIndex)
        {
            ObservableCollection<InkPolyline> aPolylines = m_inksHandlesQueue[iIndex].Polylines;
            int iCount = aPolylines.Count;
            for (int i = 0; i < iCount; i++)
            {
                aPolylines[i].aStroke.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Reverts a stroke insertion by hiding its polylines. They stay in the row and on the
        /// canvas; SaveEventHandle skips hidden polylines, and ModifyInkinksHandlesQueue removes
        /// them for good once a new edit discards the redo tail.
        /// </summary>
        private void Undo_Insert(int iIndex)
        {
            ObservableCollection<InkPolyline> aPolylines = m_inksHandlesQueue[iIndex].Polylines;
            int iCount = aPolylines.Count;
            for (int i = 0; i < iCount; i++)
            {
                aPolylines[i].aStroke.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Redo is possible while fewer handles are applied than recorded and the next index
        /// exists. Example: Count 3, m_HandleSerial 3, m_NowHandleSerial 1 allows a redo and leaves
        /// m_NowHandleSerial at 2. Otherwise the buttons are synced to undo on, redo off.
        /// </summary>
        private void RedoEventHandler(Object sender, EventArgs e)
        {
            if (m_inksHandlesQueue.Count > 0)
            {
                if (m_NowHandleSerial < m_HandleSerial && (m_NowHandleSerial + 1 <= m_inksHandlesQueue.Count))
                {
                    this.Redo_Executed(this, null);
                }
                else
                {
                    if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
                    }
                    if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == true)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, false);
                    }
                }
            }
        }

        private void Redo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_Writeing == true)
            {
                return;
            }
            if (m_inksHandlesQueue.Count > 0)
            {
                if (m_NowHandleSerial < m_HandleSerial && (m_NowHandleSerial + 1 <= m_inksHandlesQueue.Count))
                {
                    e.CanExecute = true;
                }
                else
                {
                    if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
                    }
                    if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == true)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, false);
                    }
                }
            }
        }

        /// <summary>
        /// Advances the counter first, so the handle redone is at the new m_NowHandleSerial - 1.
        /// Redoing an insertion enables Save again. When no handle lies beyond the counter, redo is
        /// switched off and undo on.
        /// </summary>
        private void Redo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BackgroundChange(this, null);
            if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
            {
                RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
            }
            m_NowHandleSerial++;
            int nInt = m_NowHandleSerial - 1;
            switch (m_inksHandlesQueue[nInt].State)
            {
                case HandleState.DELETE:
                    this.Redo_Delete(nInt);
                    break;
                case HandleState.INSERT:
                    this.Redo_Insert(nInt);
                    if (RPanel.wNInkSubToolBar1.SaveBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.SAVE, true);
                    }
                    break;
            }
            m_RealPageIsChange = true;
            if (m_NowHandleSerial + 1 > m_inksHandlesQueue.Count)
            {
                if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == true)
                {
                    RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, false);
                }
                if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
                {
                    RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
                }
            }
        }

        /// <summary>
        /// Reapplies an eraser action by hiding the same polylines again.
        /// </summary>
        private void Redo_Delete(int iIndex)
        {
            ObservableCollection<InkPolyline> aPolylines = m_inksHandlesQueue[iIndex].Polylines;
            int iCount = aPolylines.Count;
            for (int i = 0; i < iCount; i++)
            {
                aPolylines[i].aStroke.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reapplies an insertion by making its polylines visible again.
        /// </summary>
        private void Redo_Insert(int iIndex)
        {
            ObservableCollection<InkPolyline> aPolylines = m_inksHandlesQueue[iIndex].Polylines;
            int iCount = aPolylines.Count;
            for (int i = 0; i < iCount; i++)
            {
                aPolylines[i].aStroke.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Fetches the page's track list and then the first track in it. Any non-OK result from the
        /// file manager is returned unchanged, and wTrack stays null unless getTrack succeeds.
        /// </summary>
        private WNBaseObject.ePBCtrlReturn GetPageTrack(Guid gNoteID, Guid gPageID, ref WNBTracksInfo wTrackInfo, out WNBTrack wTrack)
        {
            WNBGrobalFileManager fManager = GetSystem().GetGrobalFileSystem();
            WNBaseObject.ePBCtrlReturn rRetValue = WNBaseObject.ePBCtrlReturn.NO_RECORD;
            wTrack = null;
            if (wTrackInfo != null)
            {
                //wTrackInfo記憶體清空
                int count = wTrackInfo.Tracks.Count;
                // Removing at index 0 count times empties the list in place before getTracksInfo
                // fills wTrackInfo again.
                for (int i = 0; i < count; i++)
                {
                    wTrackInfo.Tracks.RemoveAt(0);
                }
            }
            rRetValue = fManager.getTracksInfo(gNoteID, gPageID, ref wTrackInfo);
            if (rRetValue != WNBaseObject.ePBCtrlReturn.OK)
            {
                return rRetValue;
            }
            // Only the first track listed for the page is loaded and edited. A page with no tracks
            // yields NO_RECORD, which LoadPage treats as a read failure.
            if (wTrackInfo.Tracks.Count > 0)
            {
                rRetValue = fManager.getTrack(gNoteID, gPageID, wTrackInfo.Tracks[0].ID,
                                                    ref wTrack);
                if (rRetValue != WNBaseObject.ePBCtrlReturn.OK)
                {
                    return rRetValue;
                }
            }
            else
            {
                return WNBaseObject.ePBCtrlReturn.NO_RECORD;
            }
            return WNBaseObject.ePBCtrlReturn.OK;
        }

        //若是拿到的Track沒有margin的計算要先加上margin
        private void AddMargin(bool bAdd, ref WNBTrack wTrack)
        {
            // Shifts every point except FINISH entries by the default ink margin on both axes,
            // adding it when bAdd is true and subtracting it otherwise. FINISH entries are skipped
            // because they hold -1, -1 as stroke terminators, as SaveEventHandle writes them,
            // rather than positions.
            int nPointCount = wTrack.points.Points.Count;
            int nWidth = (int)MyInkCS.GetDefaultInkMargin();
            int nHeight = (int)MyInkCS.GetDefaultInkMargin();
            if (bAdd)
            {
                for (int i = 0; i < nPointCount; i++)
                {
                    if (wTrack.points.Points[i].ps != WNBPointStatus.FINISH)
                    {
                        wTrack.points.Points[i].posX = wTrack.points.Points[i].posX + nWidth;
                        wTrack.points.Points[i].posY = wTrack.points.Points[i].posY + nHeight;
                    }
                }
            }
            else
            {
                for (int i = 0; i < nPointCount; i++)
                {
                    if (wTrack.points.Points[i].ps != WNBPointStatus.FINISH)
                    {
                        wTrack.points.Points[i].posX = wTrack.points.Points[i].posX - nWidth;
                        wTrack.points.Points[i].posY = wTrack.points.Points[i].posY - nHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the selected page and its first track into m_wPage and m_wTrack, which the draw
        /// and save paths read. Each failure is logged, reported with the same read-failure
        /// message, and mapped to PAGE_NULL or DB_FAIL.
        /// </summary>
        private CalnoZoErr LoadPage(out WNBPage wPage)
        {
            wPage = null;
            m_wbPage = GetSystem().GetGrobalFileSystem().SelectedPage;
            if (m_wbPage == null)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "PAGE NULL");
                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_READFAIL), "WorldNote"
                            , MessageBoxButton.OK);
                return CalnoZoErr.PAGE_NULL;
            }
            WNBNote RefNote = GetSystem().GetGrobalFileSystem().SelectedNote;
            WNBTracksInfo wTrackInfo = null;

            ePBCtrlReturn pRenValue = m_wnbgfManager.getPage(RefNote.ID, m_wbPage.ID, ref wPage);
            m_wPage = wPage;
            if (pRenValue != ePBCtrlReturn.OK)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, pRenValue.ToString());
                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_READFAIL), "WorldNote"
                                                , MessageBoxButton.OK);
                return CalnoZoErr.DB_FAIL;
            }

            pRenValue = GetPageTrack(RefNote.ID, wPage.ID,
                                     ref wTrackInfo, out m_wTrack);
            if (pRenValue != ePBCtrlReturn.OK)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, pRenValue.ToString());
                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_READFAIL), "WorldNote"
                                                , MessageBoxButton.OK);
                return CalnoZoErr.DB_FAIL;
            }
            return CalnoZoErr.SUCCESS;
        }

        //parameter 傳入offsets回傳計算過、固定ratio過的工作區間
        private void GetA4WidthHegiht(uint iPageWidth, uint iPageHeight, out double Width, out double Height)
        {
            // Keeps the side that is larger relative to A4 and grows the other to A4 proportions.
            // Example: a 2480 x 4000 page gives rateW 1 and rateH 0.877, so the width becomes 4000
            // * 0.70696, about 2828. A 3000 x 3508 page gives rateW 0.827, so the height becomes
            // 3000 * 1.4145, about 4244.
            Width = (double)iPageWidth;
            Height = (double)iPageHeight;
            double rateW = m_A4Width / (double)iPageWidth;
            double rateH = m_A4Height / (double)iPageHeight;
            if (rateW <= rateH)
            {
                Height = Width * 1.414516129032258;
            }
            else
            {
                Width = Height * m_A4Rate;
            }
        }

        /// <summary>
        /// Builds the editable ink model. It loads the page and track, sizes both canvases to A4
        /// proportions, asks the recognizer to group the track into rows, then creates one InkLine
        /// per row and one visible polyline per stroke on ImagePanel. Each failing step shows the
        /// read-failure message and returns its own error code; an exception while building rows
        /// reports DELETE_FAIL.
        /// </summary>
        private CalnoZoErr DrawAllInk()
        {

            WNBPage wPage = null;
            CalnoZoErr rRetValue = LoadPage(out wPage);
            if (rRetValue != CalnoZoErr.SUCCESS)
            {
                return rRetValue;
            }
            double tempWidth = 0;
            double tempHeight = 0;
            GetA4WidthHegiht(m_wPage.Width, m_wPage.Height, out tempWidth, out tempHeight);
            // Both canvases get the same size, so the overlay used for mouse-pen drawing lines up
            // with the main canvas.
            RPanel.ImagePanel.Width = tempWidth;
            RPanel.ImagePanel.Height = tempHeight;
            //先設為一樣大
            RPanel.ImagePanel2.Width = tempWidth;
            RPanel.ImagePanel2.Height = tempHeight;

            RPanel.ResetZoom(true);

            if (m_Recog == null)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "m_Recog = NULL");
                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_READFAIL), "WorldNote"
                                                , MessageBoxButton.OK);
                return CalnoZoErr.RECOG_LIB_NULL;
            }

            List<ppRecog.InkLineInfo> aInfoArr = null;
            ppRecog.RecogCnvErr rParseError = new ppRecog.RecogCnvErr();
            // ReOrderInk fills aInfoArr with one entry per row, holding its bounding rectangle and
            // the index of its first point in m_wTrack.points.
            rParseError = m_Recog.ReOrderInk(wPage, m_wTrack.points, ref aInfoArr);
            if (rParseError != ppRecog.RecogCnvErr.RECOG_RET_OK)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "Reorder Fail" + rParseError.ToString());
                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_READFAIL), "WorldNote"
                                                        , MessageBoxButton.OK);
                return CalnoZoErr.REORDER_FAIL;
            }

            Point aPoint = new Point();
            Point aStartPt = new Point();
            Point NowPoint = new Point();
            aPoint.X = aPoint.Y = -1;
            aStartPt.X = aStartPt.Y = -1;

            int iInkCount = m_wTrack.points.Points.Count;

            InkLines aLines = new InkLines();

            InkLine aLine = null;
            WNBaseObject.WNBRectangle rRect = null;
            int iStart = 0;
            int iEnd = 0;
            InkPolyline aLineX = null;
            PointCollection aPointCollection = new PointCollection();
            aLineX = new InkPolyline();
            aLineX.aStroke = new RoundPolyline();
            aLineX.aStroke.StrokeThickness = 5d;
            aLineX.aStroke.FillRule = System.Windows.Media.FillRule.EvenOdd;
            try
            {
                for (int i = 0; i < aInfoArr.Count; i++)
                {
                    aLine = new InkLine();
                    rRect = aInfoArr[i].wRect;
                    aLine.SetLineRect(rRect.left, rRect.top, rRect.right, rRect.buttom);
                    aLine.StartPointIndex = aInfoArr[i].iStartIndex;
                    iStart = aInfoArr[i].iStartIndex;
                    // A row owns the points from its own start index up to the next row's start,
                    // and the last row runs to the end of the track. Example: starts 0, 40 and 95
                    // over 120 points give ranges 0-39, 40-94 and 95-119.
                    if (i + 1 < aInfoArr.Count)
                    {
                        iEnd = aInfoArr[i + 1].iStartIndex;
                    }
                    else
                    {
                        iEnd = iInkCount;
                    }
                    for (int j = iStart; j < iEnd; j++)
                    {
                        NowPoint.X = (double)m_wTrack.points.Points[j].posX;
                        NowPoint.Y = (double)m_wTrack.points.Points[j].posY;
                        // BEG opens a new black polyline with a fresh point collection, MOVE
                        // appends to the open collection, and FINISH closes the stroke: it
                        // computes the stroke's rectangle, puts the stroke on the canvas and adds
                        // it to the row.
                        if (m_wTrack.points.Points[j].ps == WNBPointStatus.BEG)
                        {
                            aLineX = new InkPolyline();
                            aLineX.aStroke = new RoundPolyline();
                            aPointCollection = new PointCollection();
                            aLineX.aStroke.Stroke = System.Windows.Media.Brushes.Black;
                            aLineX.aStroke.StrokeThickness = 5d;
                            aPointCollection.Add(NowPoint);
                            aLineX.aStroke.Points = aPointCollection;
                        }
                        else if (m_wTrack.points.Points[j].ps == WNBPointStatus.MOVE)
                        {
                            aPointCollection.Add(NowPoint);
                        }
                        else if (m_wTrack.points.Points[j].ps == WNBPointStatus.FINISH)
                        {
                            // A FINISH with no open polyline is ignored. After a FINISH, aLineX
                            // stays null until the next BEG.
                            if (aLineX != null)
                            {
                                aLineX.SetStrokeRect();
                                RPanel.ImagePanel.Children.Add(aLineX.aStroke);
                                aLine.Polylines.Add(aLineX);
                            }
                            aLineX = null;
                        }
                    }
                    aLines.Lines.Add(aLine);
                }
                // m_inkLines is replaced only after every row is built without an exception. The
                // erase, undo and insert logic all index rows from this list.
                m_inkLines = aLines;
            }
            catch (Exception e)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, e.Message);
                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_READFAIL), "WorldNote"
                                                        , MessageBoxButton.OK);
                return CalnoZoErr.DELETE_FAIL;
            }
            return CalnoZoErr.SUCCESS;
        }

        //找dpi
        //96 * WPFunits = dpi
        private void GetDpiSetting(out double DpiX, out double DpiY)
        {
            // Reads two device capabilities from the screen's device context into DpiX and DpiY.
            IntPtr desktopWindow = GetDC(IntPtr.Zero);

            DpiX = GetDeviceCaps(desktopWindow, (int)88);
            DpiY = GetDeviceCaps(desktopWindow, (int)90);
        }

        private void GetDpiSetting1(out double DpiX, out double DpiY)
        {
            // Derives the DPI from WPF's device transform instead: M11 and M22 scale
            // device-independent units to pixels, so a scale of 1.25 gives 120. RPanel.mygrid must
            // be connected to a presentation source, otherwise source is null.
            PresentationSource source = PresentationSource.FromVisual(RPanel.mygrid);
            Matrix m = source.CompositionTarget.TransformToDevice;
            DpiX = m.M11 * 96.0;
            DpiY = m.M22 * 96.0;
        }

        //********************
        //圖像複製
        //********************
        private BitmapFrame ConvertToBitmapSource(UIElement element)
        {
            // Copies an element into a bitmap of its current render size. At 96 dpi one bitmap
            // pixel equals one device-independent unit, and the VisualBrush is unstretched and
            // anchored top-left, so the copy is not scaled. The sizes are truncated to whole
            // pixels.
            double renderWidth = 96;
            double renderHeight = 96;
            RenderTargetBitmap target = new RenderTargetBitmap(
                (int)element.RenderSize.Width,
                (int)element.RenderSize.Height,
                renderWidth, renderHeight, PixelFormats.Pbgra32);

            DrawingVisual visual = new DrawingVisual();

            using (DrawingContext context = visual.RenderOpen())
            {
                VisualBrush visualBrush = new VisualBrush(element);
                visualBrush.AlignmentX = AlignmentX.Left;
                visualBrush.AlignmentY = AlignmentY.Top;
                visualBrush.Stretch = Stretch.None;
                context.DrawRectangle(visualBrush, null,
                    new Rect(new Point(0, 0),
                    new Point(element.RenderSize.Width,
                    element.RenderSize.Height)));
            }
            target.Render(visual);
            BitmapFrame Temp = BitmapFrame.Create(target);
            return Temp;
        }

        /// <summary>
        /// Discards the redo tail before a new edit is recorded. Handles beyond m_NowHandleSerial
        /// are removed from the end of the queue. Each discarded INSERT also takes its polylines
        /// out of the row and off the canvas, and the row's rectangle is recomputed. Discarded
        /// DELETE handles are simply dropped, so the strokes they hid stay hidden.
        /// </summary>
        private CalnoZoErr ModifyInkinksHandlesQueue()
        {
            if (m_NowHandleSerial != m_HandleSerial && m_inksHandlesQueue.Count > 0)
            {
                //把多餘的ADD 與DELETE 都拿掉
                int iLoopCount = m_HandleSerial - m_NowHandleSerial;
                int iCount = 0;
                int iRow = 0;
                int iPolyLineCount = 0;
                int iPointCount = 0;
                double minY = double.MaxValue;
                double minX = double.MaxValue;
                double maxY = double.MinValue;
                double maxX = double.MinValue;
                PointCollection pc = null;
                InkPolyline aPolyline = null;
                try
                {
                    for (int i = 0; i < iLoopCount; i++)
                    {
                        // The last entry is always the one removed, so iLoopCount iterations strip
                        // handles from the end back to the current position. Example:
                        // m_HandleSerial 5 and m_NowHandleSerial 3 remove indexes 4 and 3.
                        iPolyLineCount = m_inksHandlesQueue.Count - 1;
                        if (m_inksHandlesQueue[iPolyLineCount].State == HandleState.INSERT)
                        {
                            minY = double.MaxValue;
                            minX = double.MaxValue;
                            maxY = double.MinValue;
                            maxX = double.MinValue;
                            iCount = m_inksHandlesQueue[iPolyLineCount].Polylines.Count;
                            iRow = m_inksHandlesQueue[iPolyLineCount].InRow;
                            for (int j = 0; j < iCount; j++)
                            {
                                aPolyline = m_inksHandlesQueue[iPolyLineCount].Polylines[j];
                                m_inkLines.Lines[iRow].Polylines.Remove(aPolyline);
                                RPanel.ImagePanel.Children.Remove(aPolyline.aStroke);
                            }

                            // The row's rectangle is rebuilt from scratch over its remaining
                            // polylines, because growing it incrementally cannot shrink it after
                            // strokes are removed.
                            iCount = m_inkLines.Lines[iRow].Polylines.Count;
                            //修改位置
                            for (int j = 0; j < iCount; j++)
                            {
                                pc = m_inkLines.Lines[iRow].Polylines[j].aStroke.Points;
                                iPointCount = pc.Count;
                                for (int k = 0; k < iPointCount; k++)
                                {
                                    if (pc[k].X > maxX)
                                    {
                                        maxX = pc[k].X;
                                    }
                                    if (pc[k].X < minX)
                                    {
                                        minX = pc[k].X;
                                    }
                                    if (pc[k].Y > maxY)
                                    {
                                        maxY = pc[k].Y;
                                    }
                                    if (pc[k].Y < minY)
                                    {
                                        minY = pc[k].Y;
                                    }
                                }
                            }
                            // If the row has no points left, the sentinels survive and the old
                            // rectangle is kept.
                            if (minY != double.MaxValue && minX != double.MaxValue &&
                              maxY != double.MinValue && maxX != double.MinValue)
                            {
                                m_inkLines.Lines[iRow].Rect.right = (int)(maxX);
                                m_inkLines.Lines[iRow].Rect.left = (int)(minX);
                                m_inkLines.Lines[iRow].Rect.buttom = (int)(maxY);
                                m_inkLines.Lines[iRow].Rect.top = (int)(minY);
                            }
                        }
                        m_inksHandlesQueue.RemoveAt(iPolyLineCount);
                    }
                    // Both counters are set to the queue length, so nothing is left to redo.
                    m_HandleSerial = m_inksHandlesQueue.Count;
                    m_NowHandleSerial = m_HandleSerial;
                    RPanel.wNInkSubToolBar1.SaveBtn.IsEnabled = true;
                }
                catch (Exception e)
                {
                    GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, e.Message);
                    return CalnoZoErr.INSERT_FAIL;
                }
                return CalnoZoErr.SUCCESS;
            }
            return CalnoZoErr.SUCCESS;
        }

        //把最後做delete標準的物件show出來
        private void RestoreShow(int iIndex)
        {
            // Shows again each polyline of handle iIndex that does not also appear in the current
            // handle, comparing them by stroke reference.
            ObservableCollection<InkPolyline> a = m_inksHandlesQueue[iIndex].Polylines;
            ObservableCollection<InkPolyline> b = m_inksHandleNow.Polylines;
            int iCountA = a.Count;
            int iCountB = b.Count;
            if (m_inksHandleNow != null)
            {
                bool bhit = true;
                for (int i = 0; i < iCountA; i++)
                {
                    bhit = true;
                    for (int j = 0; j < iCountB; j++)
                    {
                        if (a[i].aStroke == b[j].aStroke)
                        {
                            bhit = false;
                        }
                    }
                    if (bhit == true)
                    {
                        a[i].aStroke.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Starts an eraser drag in CLEAR mode. Capturing the mouse on the canvas keeps move and
        /// button-up events coming if the pointer leaves the view. A new handle collects what the
        /// drag erases, and the first hit test runs at once.
        /// </summary>
        private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_RunMode != RunMode.CLEAR)
            {
                return;
            }
            Point aPoint = e.GetPosition(RPanel.ImagePanel);
            Mouse.Capture(RPanel.ImagePanel);
            RPanel.ImagePanel.CaptureMouse();    //這行有效滑鼠若拖曳出畫面外也會收到UP
            //修正滑鼠偏移量
            m_ClearCurOffset.X = 16d / RPanel.Zoom;
            m_ClearCurOffset.Y = 16d / RPanel.Zoom;

            aPoint.X += m_ClearCurOffset.X;
            aPoint.Y += m_ClearCurOffset.Y;


            // Starting the previous point 5 pixels further down and right makes the first hit test
            // use a short diagonal segment instead of a single point, so a click without movement
            // can still cross a stroke.
            m_PrevMouse.X = aPoint.X + 5d / RPanel.Zoom;
            m_PrevMouse.Y = aPoint.Y + 5d / RPanel.Zoom;
            m_inksHandleNow = new InkStrokeHandle();
            bool bIndeed = DeleteStrokes(aPoint);
            m_bIsDelete.Add(bIndeed);
        }

        /// <summary>
        /// Acts only during an eraser drag, that is while m_inksHandleNow is non-null between
        /// button down and up. Each move tests the segment from the last point to the new one.
        /// </summary>
        private void MouseEventHandler(object sender, MouseEventArgs e)
        {
            if (m_RunMode != RunMode.CLEAR)
            {
                return;
            }
            if (m_inksHandleNow == null)
            {
                return;
            }
            Point aPoint = e.GetPosition(RPanel.ImagePanel);

            //修正滑鼠偏移量
            m_ClearCurOffset.X = 16d / RPanel.Zoom;
            m_ClearCurOffset.Y = 16d / RPanel.Zoom;
            aPoint.X += m_ClearCurOffset.X;
            aPoint.Y += m_ClearCurOffset.Y;

            bool bIndeed = DeleteStrokes(aPoint);
            m_bIsDelete.Add(bIndeed);
        }

        /// <summary>
        /// Ends the eraser drag and releases capture. Resetting m_PrevMouse to -1 marks that no
        /// segment is in progress.
        /// </summary>
        private void PreviewMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (m_RunMode != RunMode.CLEAR)
            {
                return;
            }
            //可視改變的筆畫做事件處理
            Mouse.Capture(null);
            m_PrevMouse.X = -1;
            m_PrevMouse.Y = -1;

            // All strokes hidden during one drag go into a single DELETE handle, so one undo
            // restores the whole drag. The loop stops at the first true entry, and a drag that
            // erased nothing records no handle.
            foreach (bool b in m_bIsDelete)
            {
                if (b == true)
                {
                    ModifyInkinksHandlesQueue();
                    m_HandleSerial++;
                    m_inksHandleNow.HandleSerial = m_HandleSerial;
                    m_NowHandleSerial = m_HandleSerial;
                    m_inksHandleNow.State = HandleState.DELETE;
                    m_inksHandlesQueue.Add(m_inksHandleNow);
                    if (RPanel.wNInkSubToolBar1.SaveBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.SAVE, true);
                    }
                    m_PageIsChange = true;
                    if (m_SaveItem.IsEnabled == false)
                    {
                        m_SaveItem.IsEnabled = true;
                    }
                    if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
                    }
                    if (RPanel.wNInkSubToolBar1.RedoBtn.IsEnabled == true)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.REDO, false);
                    }
                    break;
                }
            }
            m_inksHandleNow = null;
            m_bIsDelete.Clear();
        }

        private void RawPolyline_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Erases along the mouse path. Rows are first filtered by their rectangles, then each
        /// polyline in a candidate row is tested against the segment from m_PrevMouse to aPoint.
        /// Every hit is hidden and added to m_inksHandleNow. Returns whether anything was erased.
        /// </summary>
        private bool DeleteStrokes(Point aPoint)
        {
            m_SharePoint.X = (int)aPoint.X;
            m_SharePoint.Y = (int)aPoint.Y;
            bool bRetVal = false;
            int iCount = m_inkLines.Lines.Count;
            bool[] b = new bool[iCount];

            WNBaseObject.WNBRectangle mouseRect = new WNBaseObject.WNBRectangle();
            // Example: a point at (100, 200) gives a box with left 95, top 195, width 10 and
            // height 10.
            mouseRect.right = (int)aPoint.X + 5; mouseRect.left = (int)aPoint.X - 5;
            mouseRect.buttom = (int)aPoint.Y + 5; mouseRect.top = (int)aPoint.Y - 5;

            System.Drawing.Rectangle mySource = new System.Drawing.Rectangle();
            System.Drawing.Rectangle tempRect = new System.Drawing.Rectangle();
            bool bHit = false;
            mySource.X = mouseRect.left; mySource.Y = mouseRect.top;
            mySource.Width = mouseRect.right - mouseRect.left;
            mySource.Height = mouseRect.buttom - mouseRect.top;
            for (int i = 0; i < iCount; i++)
            {
                tempRect.X = m_inkLines.Lines[i].Rect.left; tempRect.Y = m_inkLines.Lines[i].Rect.top;
                tempRect.Width = m_inkLines.Lines[i].Rect.right - m_inkLines.Lines[i].Rect.left;
                tempRect.Height = m_inkLines.Lines[i].Rect.buttom - m_inkLines.Lines[i].Rect.top;
                // A row is a candidate if the box around the point overlaps its rectangle or the
                // rectangle holds the point itself.
                if (mySource.IntersectsWith(tempRect) || tempRect.Contains(m_SharePoint))
                {
                    b[i] = true;
                    bHit = true;
                }
            }
            if (m_inksHandleNow == null)
            {
                m_inksHandleNow = new InkStrokeHandle();
            }
            int jCount = 0;
            // With no candidate row the method returns before m_PrevMouse is updated, so the next
            // test's segment starts from the last point that reached a row.
            if (bHit == false)
            {
                return false;
            }
            for (int i = 0; i < iCount; i++)
            {
                if (b[i] == true)
                {
                    jCount = m_inkLines.Lines[i].Polylines.Count;
                    for (int j = 0; j < jCount; j++)
                    {
                        // A polyline is erased only if the mouse segment touches its bounding
                        // rectangle, crosses one of its segments, and the polyline is still
                        // visible. The visibility test keeps a polyline from being added twice to
                        // the same handle.
                        if (LineIntersectsRect(aPoint, m_PrevMouse, m_inkLines.Lines[i].Polylines[j].aRect) &&
                            MouseInStroke(m_inkLines.Lines[i].Polylines[j].aStroke.Points, aPoint, m_PrevMouse) &&
                            m_inkLines.Lines[i].Polylines[j].aStroke.Visibility == Visibility.Visible)
                        {
                            m_inkLines.Lines[i].Polylines[j].aStroke.Visibility = Visibility.Hidden;
                            m_inksHandleNow.Polylines.Add(m_inkLines.Lines[i].Polylines[j]);
                            bRetVal = true;
                            m_RealPageIsChange = true;
                        }
                    }
                }
            }
            m_PrevMouse.X = aPoint.X;
            m_PrevMouse.Y = aPoint.Y;
            return bRetVal;
        }

        private void NewTempPoint()
        {
            m_LeftTop = new Point();
            m_RightTop = new Point();
            m_LeftBottom = new Point();
            m_RightBottom = new Point();
            m_SharePoint = new System.Drawing.Point();
        }

        /// <summary>
        /// A segment meets the rectangle if either end lies inside it or it crosses one of the four
        /// edges. A segment lying wholly inside is caught by the containment tests.
        /// </summary>
        private bool LineIntersectsRect(Point Start, Point End, Rect aRect)
        {
            m_LeftTop.X = aRect.X; m_LeftTop.Y = aRect.Y;
            m_RightTop.X = aRect.X + aRect.Width; m_RightTop.Y = aRect.Y;
            m_LeftBottom.X = aRect.X; m_LeftBottom.Y = aRect.Y + aRect.Height;
            m_RightBottom.X = aRect.X + aRect.Width; m_RightBottom.Y = aRect.Y + aRect.Height;

            if (aRect.Contains(Start))
            {
                return true;
            }
            else if (aRect.Contains(End))
            {
                return true;
            }

            if (Segment_Intersect(Start, End, m_LeftTop, m_RightTop))
            {
                return true;
            }
            if (Segment_Intersect(Start, End, m_LeftBottom, m_RightBottom))
            {
                return true;
            }
            if (Segment_Intersect(Start, End, m_LeftTop, m_LeftBottom))
            {
                return true;
            }
            if (Segment_Intersect(Start, End, m_RightTop, m_RightBottom))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Tests each pair of consecutive stroke points against the mouse segment. A stroke with
        /// fewer than two points has no segment and never matches.
        /// </summary>
        private bool MouseInStroke(PointCollection Points, Point NowMouse, Point PrevMouse)
        {
            Point aStart = new Point();
            Point aEnd = new Point();
            int iCount = Points.Count;
            for (int k = 1; k < iCount; k++)
            {
                aStart.X = Points[k - 1].X; aStart.Y = Points[k - 1].Y;
                aEnd.X = Points[k].X; aEnd.Y = Points[k].Y;

                if (Segment_Intersect(aStart, aEnd, NowMouse, PrevMouse))
                {
                    return true;
                }
            }
            return false;
        }

        private double Min(double Pos1, double Pos2)
        {
            if (Pos1 < Pos2)
            {
                return Pos1;
            }
            return Pos2;
        }

        private double Max(double Pos1, double Pos2)
        {
            if (Pos1 > Pos2)
            {
                return Pos1;
            }
            return Pos2;
        }

        /// <summary>
        /// Returns the cross product of (pk - pi) and (pj - pi) after truncating the differences to
        /// integers; its sign tells which side of line pi-pj the point pk lies on. Example: pi
        /// (0,0), pj (10,0) and pk (0,5) give 0*0 - 10*5 = -50.
        /// </summary>
        private int Direction(Point pi, Point pj, Point pk)
        {
            int[] iX = new int[2];
            int[] iY = new int[2];
            int iCompare = 0;
            iX[0] = (int)(pk.X - pi.X);
            iY[0] = (int)(pk.Y - pi.Y);
            iX[1] = (int)(pj.X - pi.X);
            iY[1] = (int)(pj.Y - pi.Y);
            iCompare = iX[0] * iY[1] - iX[1] * iY[0];
            return iCompare;
        }


        /// <summary>
        /// Bounding-box test used only after a zero cross product has shown pk is collinear with
        /// pi-pj.
        /// </summary>
        private bool On_Segment(Point pi, Point pj, Point pk)
        {
            if ((Min(pi.X, pj.X) <= pk.X && pk.X <= Max(pi.X, pj.X)) &&
                  (Min(pi.Y, pj.Y) <= pk.Y && pk.Y <= Max(pi.Y, pj.Y)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Standard orientation test for segment intersection; slots 1 to 4 hold the side of each
        /// endpoint relative to the other segment. Example: (0,0)-(10,10) against (0,10)-(10,0)
        /// gives 100 and -100, then -100 and 100, so both pairs differ in sign and the segments
        /// cross.
        /// </summary>
        private bool Segment_Intersect(Point p1, Point p2, Point p3, Point p4)
        {
            int[] iCompare = new int[5];
            iCompare[1] = Direction(p3, p4, p1);
            iCompare[2] = Direction(p3, p4, p2);
            iCompare[3] = Direction(p1, p2, p3);
            iCompare[4] = Direction(p1, p2, p4);
            bool[] iB = new bool[5];
            for (int i = 1; i <= 4; i++)
            {
                iB[i] = false;
                if (iCompare[i] < 0)
                {
                    iB[i] = true;
                }
            }
            // Each segment's endpoints lie on opposite sides of the other's line, so they cross.
            // Zero counts as non-negative here, so touching cases fall through to the collinear
            // checks below.
            if ((iB[1] ^ iB[2]) && (iB[3] ^ iB[4]))
            {
                return true;
            }
            // A zero cross product puts the point on the other segment's line; it counts as a hit
            // only if it also lies within that segment's box.
            if (iCompare[1] == 0 && On_Segment(p3, p4, p1))
            {
                return true;
            }
            if (iCompare[2] == 0 && On_Segment(p3, p4, p2))
            {
                return true;
            }
            if (iCompare[3] == 0 && On_Segment(p1, p2, p3))
            {
                return true;
            }
            if (iCompare[4] == 0 && On_Segment(p1, p2, p4))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 非介面
        public WNInkWnd()
        {
            InitializeComponent();
        }

        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }

        /// <summary>
        /// Allocates the collections, brushes and both timers. TimeSpan counts 100-nanosecond
        /// ticks, so 1000000 is 0.1 s for the scroll countdown and 10000000 is 1 s for the load
        /// delay.
        /// </summary>
        private void NewVarMemory()
        {
            m_InkPolyline = new List<UIElement>();
            m_DrawLines = new ObservableCollection<Line>();
            m_DrawPolylines = new ObservableCollection<InkPolyline>();
            m_TempDrawPolylines = new ObservableCollection<InkPolyline>();
            m_FlyPointPolylines = new ObservableCollection<RoundPolyline>();
            m_ClearCurOffset = new Point();
            m_inksHandlesQueue = new ObservableCollection<InkStrokeHandle>();
            m_RunBtnEventArgs = new RunBtnEventArgs();
            m_ImageBrush = new ImageBrush();
            m_Timer = new DispatcherTimer();
            m_Timer.Tick += new EventHandler(OnTimedEvent);
            m_Timer.Interval = new TimeSpan(1000000);
            m_LoadTimer = new DispatcherTimer();
            m_LoadTimer.Tick += new EventHandler(OnTimeLoaddEvent);
            m_LoadTimer.Interval = new TimeSpan(10000000);
            m_PrevMouse = new Point();
            m_bIsDelete = new List<bool>();
            m_pNow = new Point();
            m_FocusRgn = new WNBaseObject.WNBRectangle();
            m_InkRgn = new WNBaseObject.WNBRectangle();
            m_ipCollections = new InkPointCollections();
        }

        /// <summary>
        /// One-time setup after the window is laid out: it subscribes to view-mode changes,
        /// disables the toolbar until the ink is loaded, makes the overlay ignore input, and sizes
        /// the panel to the client grid. Init is queued rather than called, so it runs after the
        /// layout work here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RPanel.wNInkSubToolBar1.DiableAllBtn(false);
            if (GetSystem() != null)
            {
                GetSystem().GetEvent().OnViewModeChanged += InkEidtView_OnViewModeChanged;
            }
            m_Recog = GetSystem().GetRecog();
            //讓scrollview2只會出現畫筆的線條 
            // - start
            RPanel.ImagePanel2.IsHitTestVisible = false;
            RPanel.myScrollView2.IsHitTestVisible = false;
            RPanel.myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            RPanel.myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

            NewVarMemory();
            m_wnbgfManager = GetSystem().GetGrobalFileSystem();

            // The first laid-out size becomes the minimum size, so the window cannot shrink below
            // it.
            this.MinWidth = this.ActualWidth;
            this.MinHeight = this.ActualHeight;
            RPanel.wNInkSubToolBar1.GoToMode(RunMode.HAND);
            //** 原本的extent
            RPanel.Height = grClient.ActualHeight;
            RPanel.Width = grClient.ActualWidth;
            RPanel.mygrid.Width = RPanel.Width;
            RPanel.mygrid.Height = RPanel.Height - RPanel.wNInkSubToolBar1.Height - RPanel.wNInkMsgRow1.Height;

            RPanel.wNInkSubToolBar1.Width = RPanel.Width;

            RPanel.wNInkMsgRow1.Width = RPanel.Width;

            RPanel.SetScrollWH(RPanel.mygrid.Width, RPanel.mygrid.Height, true);

            Dispatcher.BeginInvoke(new Delegate_Init(Init), null);
            AddContextMenu();
            AddRunBtnEventEventHandle(true, RPanel.wNInkSubToolBar1.RunBtnClick);
        }

        /// <summary>
        /// Notifies listeners of a page update only when the page was changed and a save ran, then
        /// leaves the editor view.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (m_PageIsChange && m_IsSave)
            {
                GetSystem().GetEvent().NotifyPageCollectionChange(this, null,
                                                      CollectionArgAction.UPD);
            }
            BackOldView();
        }

        /// <summary>
        /// Closing is cancelled unless CanbeClose is set; the window is hidden through VirtualClose
        /// instead. With unsaved edits and no error, the user is asked first: Yes leaves through
        /// VirtualClose, and any other answer keeps the editor open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (CanbeClose == false )
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
                return;
            }
            if (m_IsError == false && m_IsSave == false && m_PageIsChange == true)
            {
                String sMessage = GetString(MLG_CALNOZO.strID.ID_NO_SAVE);
                String sText = GetString(MLG_CALNOZO.strID.ID_MESSAGE);
                MessageBoxResult Ret = GetSystem().ShowMessageBox(sMessage, sText,
                                                MessageBoxButton.YesNo, this);
                if (Ret == MessageBoxResult.Yes)
                {
                    VirtualClose();
                }
            }
            else
            {
                VirtualClose();
            }
        }

        /// <summary>
        /// Leaves the editor without destroying the window. It notifies listeners if a save ran
        /// after changes, then hides the window and switches the view back.
        /// </summary>
        private void VirtualClose()
        {
            if (m_PageIsChange && m_IsSave)
            {
                GetSystem().GetEvent().NotifyPageCollectionChange(this, null,
                                                      CollectionArgAction.UPD);
            }
            BackOldView();
        }

        private void StopAllTimer()
        {
            if (m_LoadTimer != null)
            {
                if (m_LoadTimer.IsEnabled == true)
                {
                    m_LoadTimer.Stop();
                }
            }
            if (m_Timer != null)
            {
                if (m_Timer.IsEnabled == true)
                {
                    m_Timer.Stop();
                }
            }
        }

        /// <summary>
        /// Any exception from closing the progress dialog is ignored, so teardown continues.
        /// </summary>
        private void CloseWaitDlg()
        {
            try
            {
                if (m_WaitDlg != null)
                {
                    m_WaitDlg.Close();
                }
            }
            catch
            {

            }
        }

        private void RemoveCropFromCur()
        {
            try
            {
                RPanel.RemoveCropFromCur();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Tears the session down in order: it detaches the pen handler so pen events stop
        /// arriving, closes the dialog, removes the crop, stops both timers, forces garbage
        /// collections, clears both canvases, hides the window, and asks the system to switch to
        /// the SMALL view mode.
        /// </summary>
        private void BackOldView()
        {
            m_MyInk = GetSystem().GetMyInk();
            if (m_MyInk != null)
            {
                m_MyInk.OnPenEventChange -= PenEventChange;
            }
            CloseWaitDlg();
            RemoveCropFromCur();
            StopAllTimer();

            System.GC.Collect();
            System.GC.WaitForFullGCComplete();
            System.GC.Collect();

            RPanel.ImagePanel.Children.Clear();
            RPanel.ImagePanel2.Children.Clear();
            Visibility = Visibility.Hidden;
            GetSystem().GetCommand().RunSwitchViewMode(WelvaDex.ViewMode.SMALL);
        }

        /// <summary>
        /// Finalizer detaches the first-click, run-button, toolbar and panel handlers that Init
        /// attached.
        /// </summary>
        ~WNInkWnd()
        {
            m_FirstClickEventHandler -= RPanel.PenFirstClickEventHandler;
            AddRunBtnEventEventHandle(false, RPanel.wNInkSubToolBar1.RunBtnClick);
            UninitRWind();
        }

        /// <summary>
        /// Runs each time the view switches to pen mode. It reattaches the pen handler, resets the
        /// panel and toolbar, clears every edit flag, counter, queue and bounding box, returns to
        /// HAND mode, and queues a fresh load of the page's ink.
        /// </summary>
        private void OnEnterPenWnd()
        {
            m_MyInk = GetSystem().GetMyInk();
            if (m_MyInk != null)
            {

                try
                {
                    m_MyInk.OnPenEventChange -= PenEventChange;
                }
                catch
                {

                }
                // Removing before adding keeps exactly one subscription, however often pen mode is
                // entered.
                m_MyInk.OnPenEventChange += PenEventChange;
            }
            RPanel.ImagePanel.Focus();

            RPanel.OKBtn.Visibility = System.Windows.Visibility.Hidden;
            RPanel.CancelBtn.Visibility = System.Windows.Visibility.Hidden;
            // The OK and Cancel buttons are added to the canvas hidden. The children that are not
            // mouse-pen lines are kept later on. On the first entry they still sit in ImagePanel2,
            // where the ClientR constructor put them.
            RPanel.ImagePanel2.Children.Clear();
            RPanel.ImagePanel.Children.Add(RPanel.OKBtn);
            RPanel.ImagePanel.Children.Add(RPanel.CancelBtn);
            RPanel.ImagePanel2.IsHitTestVisible = false;
            RPanel.myScrollView2.IsHitTestVisible = false;
            RPanel.myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            RPanel.myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            RPanel.mygrid.Background = Brushes.White;
            m_wbPage = GetSystem().GetGrobalFileSystem().SelectedPage;
            if (m_wbPage == null)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "PAGE NULL");
                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_READFAIL), "WorldNote"
                            , MessageBoxButton.OK);
            }

            //** 原本的extent
            RPanel.Height = grClient.ActualHeight;
            RPanel.Width = grClient.ActualWidth;
            RPanel.mygrid.Width = RPanel.Width;
            RPanel.mygrid.Height = RPanel.Height - RPanel.wNInkSubToolBar1.Height - RPanel.wNInkMsgRow1.Height;

            RPanel.wNInkSubToolBar1.Width = RPanel.Width;

            RPanel.wNInkMsgRow1.Width = RPanel.Width;

            RPanel.ReInit();
            RPanel.wNInkSubToolBar1.ReInit();
            RPanel.wNInkSubToolBar1.DiableAllBtn(false);
            m_PageIsChange = false;
            m_RealPageIsChange = false;
            m_Writeing = false;
            m_IsSave = false;
            m_IsError = false;
            m_SaveItem.IsEnabled = false;
            m_SmallItem.IsEnabled = false;

            // A new session starts with an empty undo history, so handles from a previous page can
            // never be replayed.
            m_HandleSerial = 0;
            m_NowHandleSerial = 0;
            m_inksHandlesQueue.Clear();
            m_inksHandleNow = null;
            m_DrawPolylines.Clear();
            m_DrawLines.Clear();
            m_FlyPointPolylines.Clear();
            m_WriteStrokeCount = 0;

            m_dRgnTop = 0d;
            m_dRgnLeft = 0d;
            m_dRgnBottom = 0d;
            m_dRgnRight = 0d;
            m_dRgnWidth = 0d;
            m_dRgnHeight = 0d;

            m_dFocusWidth = 0d;
            m_dFocusHeight = 0d;
            m_dTop = double.MaxValue;
            m_dLeft = double.MaxValue;
            m_dBottom = double.MinValue;
            m_dRight = double.MinValue;
            m_bIsFirstDown = true;
            m_bIsResetPolyline = false;
            m_bIsDraw = false;
            m_InkRgnHeight = 0;
            m_InkRgnWidth = 0;

            if (m_ipCollections == null)
            {
                m_ipCollections = new InkPointCollections();
            }
            else
            {
                m_ipCollections.Ink.Clear();
            }
            if (m_bIsDelete == null)
            {
                m_bIsDelete = new List<bool>();
            }
            else
            {
                m_bIsDelete.Clear();
            }
            // Firing HAND through the toolbar handler puts the toolbar and mode back to the
            // default before the page is redrawn.
            m_RunBtnEventArgs.Name = BtnName.HAND;
            m_RunBtnEventEventHandle(this, m_RunBtnEventArgs);
            Dispatcher.BeginInvoke(new Delegate_Init(RunDrawAllInk), null);
        }

        /// <summary>
        /// Single load step: if DrawAllInk fails, the window is marked in error and left through
        /// VirtualClose. In both cases the timer stops, so the load runs once, the progress dialog
        /// closes, and the toolbar buttons are enabled again.
        /// </summary>
        private void OnTimeLoaddEvent(object sender, EventArgs e)
        {
            if (DrawAllInk() != CalnoZoErr.SUCCESS)
            {
                m_IsError = true;
                if (m_WaitDlg != null)
                {
                    m_WaitDlg.Close();
                }
                m_WaitDlg = null;
                m_LoadTimer.Stop();
                VirtualClose();
            }
            else
            {
                m_LoadTimer.Stop();
            }
            if (m_WaitDlg != null)
            {
                m_WaitDlg.Close();
            }
            m_WaitDlg = null;
            RPanel.wNInkSubToolBar1.DiableAllBtn(true);

        }

        /// <summary>
        /// The progress dialog stays open until OnTimeLoaddEvent closes it. On the first entry
        /// both Init and OnEnterPenWnd queue this, so a dialog already open is closed first.
        /// </summary>
        private void RunDrawAllInk()
        {
            CloseWaitDlg();
            m_WaitDlg = new WNWatiProgressDlg();
            m_WaitDlg.Owner = this;
            m_WaitDlg.Show();
            // Starting only when the timer is stopped avoids restarting an interval that is
            // already counting down.
            if (m_LoadTimer.IsEnabled == false)
            {
                m_LoadTimer.IsEnabled = true;
                m_LoadTimer.Start();
            }
        }

        /// <summary>
        /// Re-entering pen mode triggers the full reset; the previous mode is stored on every
        /// change.
        /// </summary>
        private void InkEidtView_OnViewModeChanged(object sender, ViewModeChangedArgs e)
        {
            if (e.Current == ViewMode.PENMODE)
            {
                OnEnterPenWnd();
            }
            m_vmOld = e.Old;
        }
        #region 右鍵相關
#pragma warning disable 0067
        /// <summary>
        /// Maps a panel request onto one context menu item. Names without an item here are ignored.
        /// </summary>
        public void EnabledContextMenuItem(Object sender, EnabledContextMenuEventArgs e)
#pragma warning restore 0067
        {
            switch (e.Name)
            {
                case BtnName.BIG:
                    m_BigItem.IsEnabled = e.Enabled;
                    break;
                case BtnName.SMALL:
                    m_SmallItem.IsEnabled = e.Enabled;
                    break;
                case BtnName.CLEAR:
                    m_ClearItem.IsEnabled = e.Enabled;
                    break;
                case BtnName.MOUSEPEN:
                    m_AddMouseInkItem.IsEnabled = e.Enabled;
                    break;
            }
        }

        /// <summary>
        /// Turns the erase and mouse-pen menu items on or off together. PenModeEventHandler
        /// disables them and WriteFinishEventHandler enables them again.
        /// </summary>
        private void DisablePartMenu(bool Enabled)
        {
            m_ClearItem.IsEnabled = Enabled;
            m_AddMouseInkItem.IsEnabled = Enabled;
        }

        /// <summary>
        /// Adds or removes the toolbar run-button handler from m_RunBtnEventEventHandle, through
        /// which the menu and mode resets drive the toolbar.
        /// </summary>
        private void AddRunBtnEventEventHandle(bool bAdd, RunBtnEventHandle rRunBtnEventHandle)
        {
            if (bAdd == true)
            {
                m_RunBtnEventEventHandle += rRunBtnEventHandle.Invoke;
            }
            else
            {
                m_RunBtnEventEventHandle -= rRunBtnEventHandle;
            }
        }

        /// <summary>
        /// Builds the six-item menu and shares it with the panel so it also opens over the canvas.
        /// Zoom-out and save start disabled, and become enabled through EnabledContextMenuItem and
        /// the edit paths.
        /// </summary>
        private void AddContextMenu()
        {
            ContextMenu = new ContextMenu();
            RPanel.SetContextMenu(ContextMenu);       // 需要做RPanel用來呈現ScrollView中的畫布
            m_BigItem = new MenuItem();
            m_BigItem.IsEnabled = true;
            m_BigItem.Header = GetString(MLG_CALNOZO.strID.ID_BIG);
            m_BigItem.Click += BigItemClick;
            m_SmallItem = new MenuItem();
            m_SmallItem.IsEnabled = false;
            m_SmallItem.Header = GetString(MLG_CALNOZO.strID.ID_SMALL);
            m_SmallItem.Click += SmallItemClick;
            m_AddInkItem = new MenuItem();
            m_AddInkItem.IsEnabled = true;
            m_AddInkItem.Header = GetString(MLG_CALNOZO.strID.ID_WRITE_MYINK);
            m_AddInkItem.Click += AddInkItemClick;
            m_AddMouseInkItem = new MenuItem();
            m_AddMouseInkItem.IsEnabled = true;
            m_AddMouseInkItem.Header = GetString(MLG_CALNOZO.strID.ID_WRITE_MOUSE);
            m_AddMouseInkItem.Click += AddMouseInkItemClick;
            m_ClearItem = new MenuItem();
            m_ClearItem.IsEnabled = true;
            m_ClearItem.Header = GetString(MLG_CALNOZO.strID.ID_CLEAR);
            m_ClearItem.Click += ClearItemClick;
            m_SaveItem = new MenuItem();
            m_SaveItem.IsEnabled = false;
            m_SaveItem.Header = GetString(MLG_CALNOZO.strID.ID_SAVEEXIT);
            m_SaveItem.Click += SaveItemClick;
            ContextMenu.Items.Add(m_BigItem);
            ContextMenu.Items.Add(m_SmallItem);
            ContextMenu.Items.Add(m_AddInkItem);
            ContextMenu.Items.Add(m_AddMouseInkItem);
            ContextMenu.Items.Add(m_ClearItem);
            ContextMenu.Items.Add(m_SaveItem);
        }

        /// <summary>
        /// Each menu click that selects a tool or zoom goes through the same toolbar handler as the
        /// toolbar buttons, so the toolbar state and the mode stay in step.
        /// </summary>
        private void BigItemClick(object sender, RoutedEventArgs e)
        {
            if (m_RunBtnEventEventHandle != null)
            {
                m_RunBtnEventArgs.Name = BtnName.BIG;
                m_RunBtnEventEventHandle(this, m_RunBtnEventArgs);
            }
        }

        private void SmallItemClick(object sender, RoutedEventArgs e)
        {
            if (m_RunBtnEventEventHandle != null)
            {
                m_RunBtnEventArgs.Name = BtnName.SMALL;
                m_RunBtnEventEventHandle(this, m_RunBtnEventArgs);
            }
        }

        private void AddInkItemClick(object sender, RoutedEventArgs e)
        {
            if (m_RunBtnEventEventHandle != null)
            {
                m_RunBtnEventArgs.Name = BtnName.PEN;
                m_RunBtnEventEventHandle(this, m_RunBtnEventArgs);
            }
        }

        private void AddMouseInkItemClick(object sender, RoutedEventArgs e)
        {
            if (m_RunBtnEventEventHandle != null)
            {
                m_RunBtnEventArgs.Name = BtnName.MOUSEPEN;
                m_RunBtnEventEventHandle(this, m_RunBtnEventArgs);
            }
        }

        private void ClearItemClick(object sender, RoutedEventArgs e)
        {
            if (m_RunBtnEventEventHandle != null)
            {
                m_RunBtnEventArgs.Name = BtnName.CLEAR;
                m_RunBtnEventEventHandle(this, m_RunBtnEventArgs);
            }
        }

        /// <summary>
        /// Saving from the menu runs the same path as the toolbar save button.
        /// </summary>
        private void SaveItemClick(object sender, RoutedEventArgs e)
        {
            SaveEventHandle(this, null);
        }
        #endregion

        /// <summary>
        /// Deferred setup queued by Window_Loaded. The pen handler and the panel and toolbar
        /// handlers are in place before the first load runs.
        /// </summary>
        private void Init()
        {
            NewTempPoint();
            MyInkSetting();
            m_FirstClickEventHandler += RPanel.PenFirstClickEventHandler;
            InitRWind();

            RunDrawAllInk();
        }

        private void MyInkSetting()
        {
            //設定InkRegion For MyInk
            MyInkCS.GetInkVaildRgn(ref m_dRgnLeft, ref m_dRgnTop,
                                      ref m_dRgnRight, ref m_dRgnBottom,
                                      ref m_dRgnWidth, ref m_dRgnHeight);

            // Removing before adding keeps a single subscription if this runs again. Without a pen
            // device only a log entry is written, and pen mode receives no events.
            m_MyInk = GetSystem().GetMyInk();
            if (m_MyInk != null)
            {
                m_MyInk.OnPenEventChange -= PenEventChange;
                m_MyInk.OnPenEventChange += PenEventChange;
            }
            else
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "m_MyInk = null");
            }
        }

        /// <summary>
        /// Wires the toolbar buttons and panel events to this window. UninitRWind removes the same
        /// set with the same delegates.
        /// </summary>
        private void InitRWind()
        {
            InitTool();
            RPanel.AddMouseButtonEventHandler(true, PreviewMouseLeftButtonDown, MouseEventHandler, PreviewMouseLeftButtonUp);
            RPanel.AddWriteFinishEventHandle(true, WriteFinishEventHandler);
            RPanel.AddEnabledContextMenuEventHandle(true, EnabledContextMenuItem);
            RPanel.AddMousePenEventHandle(true, MousePenEventChange);
            RPanel.AddOnBackgroundChange(true, BackgroundChange);
            RPanel.AddOnSrcollChange(true, SrcollChange);
        }

        private void InitTool()
        {
            RPanel.wNInkSubToolBar1.AddChangeMsgHandle(true, RPanel.wNInkMsgRow1.ChangeMsg);
            RPanel.wNInkSubToolBar1.AddAllBtnEventHandler(true, UndoEventHandler, RedoEventHandler, PenModeEventHandler,
                                                    MousePenModeEventHandler, RPanel.BigEventHandler, RPanel.SmallEventHandler, RPanel.FitEventHadler,
                                                    ClearEventHandle, HandModeEventHandle, SaveEventHandle);
            //原本修改 - start
            RPanel.wNInkSubToolBar1.AddModeChangeEventHandler(true, RPanel.ModeChaneEventHandler);
            //原本修改 - end
        }

        public void UninitRWind()
        {
            UninitTool();
            RPanel.AddMouseButtonEventHandler(false, PreviewMouseLeftButtonDown, MouseEventHandler, PreviewMouseLeftButtonUp);
            RPanel.AddWriteFinishEventHandle(false, WriteFinishEventHandler);
            RPanel.AddEnabledContextMenuEventHandle(false, EnabledContextMenuItem);
            RPanel.AddMousePenEventHandle(false, MousePenEventChange);
            RPanel.AddOnBackgroundChange(false, BackgroundChange);
            RPanel.AddOnSrcollChange(false, SrcollChange);
        }

        private void UninitTool()
        {
            RPanel.wNInkSubToolBar1.AddChangeMsgHandle(false, RPanel.wNInkMsgRow1.ChangeMsg);
            RPanel.wNInkSubToolBar1.AddAllBtnEventHandler(false, UndoEventHandler, RedoEventHandler,
                                                    PenModeEventHandler, MousePenModeEventHandler,
                                                    RPanel.BigEventHandler, RPanel.SmallEventHandler,
                                                    RPanel.FitEventHadler, ClearEventHandle,
                                                    HandModeEventHandle, SaveEventHandle);
            //原本修改 - start
            RPanel.wNInkSubToolBar1.AddModeChangeEventHandler(false, RPanel.ModeChaneEventHandler);
            //原本修改 - end
        }

        /// <summary>
        /// Any background change from the panel drops the mouse-pen snapshot and returns to the
        /// live canvas.
        /// </summary>
        private void BackgroundChange(object sender, EventArgs e)
        {
            RestoreState();
        }

#pragma warning disable 0067
        /// <summary>
        /// A snapshot is taken only at the minimum zoom.
        /// </summary>
        private void SetBackgroundHandler(object sender, EventArgs e)
#pragma warning restore 0067
        {
            if (RPanel.ZoomIsMin() == true)
            {
                GetBackGround();
            }
        }

        private void HandModeEventHandle(Object sender, EventArgs e)
        {
            m_RunMode = RunMode.HAND;
        }

        #region 橡皮擦模式
        /// <summary>
        /// Enters eraser mode with no previous mouse point, so the first press starts a new
        /// segment.
        /// </summary>
        private void ClearEventHandle(object sender, EventArgs e)
        {
            m_PrevMouse.X = -1; m_PrevMouse.Y = -1;
            m_RunMode = RunMode.CLEAR;
        }
        #endregion
        #region View的動畫
        /// <summary>
        /// Keeps the overlay scrolled with the main view and snapshots once the countdown expires.
        /// Example: with a 0.25 s threshold and 0.1 steps the sum goes 0, 0.1, 0.2 and then about
        /// 0.3, so the snapshot comes on the fourth tick, about 0.4 s after the last scroll.
        /// </summary>
        private void OnTimedEvent(object sender, EventArgs e)
        {
            UpdateOffset();
            if (m_NowSec >= m_OneSec)
            {
                m_Timer.Stop();
                m_Timer.IsEnabled = false;
                m_NowSec = 0d;
                GetBackGround();
            }
            else
            {
                m_NowSec += 0.1f;
            }
        }

        /// <summary>
        /// Each scroll restarts the countdown, so the snapshot waits until scrolling has paused.
        /// </summary>
        private void SrcollChange(object sender, EventArgs e)
        {
            m_NowSec = 0;
            if (m_Timer.IsEnabled == false)
            {
                m_Timer.IsEnabled = true;
                m_Timer.Start();
            }
        }

        /// <summary>
        /// A mode change runs a single countdown step at once rather than waiting for the timer.
        /// </summary>
        public void ModeChaneEventHandler(object sender, WNInkSubToolBar.ModeChaneArgs e)
        {
            OnTimedEvent(this, null);
        }
        #endregion

        #region 回復可視標記
        /// <summary>
        /// Hides the clicked line.
        /// </summary>
        private void lCharLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Line aLine = sender as Line;
            aLine.Visibility = Visibility.Hidden;
        }
        #endregion

        //*轉換函式
        private int GetAvgRow()
        {
            // Picks the row for new ink as the integer average of the indexes of all rows whose
            // rectangle overlaps the focus region. Example: rows 2, 3 and 5 overlap, so the result
            // is 10 / 3 = 3. With no overlap the result is row 0.
            int iRetValue = 0;
            int iRowCount = 0;
            int iInkLinesCount = m_inkLines.Lines.Count;
            WNBaseObject.WNBRectangle mouseRect = m_FocusRgn;
            System.Drawing.Rectangle mySource = new System.Drawing.Rectangle();
            System.Drawing.Rectangle tempRect = new System.Drawing.Rectangle();
            mySource.X = mouseRect.left; mySource.Y = mouseRect.top;
            mySource.Width = mouseRect.right - mouseRect.left;
            mySource.Height = mouseRect.buttom - mouseRect.top;
            for (int i = 0; i < iInkLinesCount; i++)
            {
                tempRect.X = m_inkLines.Lines[i].Rect.left; tempRect.Y = m_inkLines.Lines[i].Rect.top;
                tempRect.Width = m_inkLines.Lines[i].Rect.right - m_inkLines.Lines[i].Rect.left;
                tempRect.Height = m_inkLines.Lines[i].Rect.buttom - m_inkLines.Lines[i].Rect.top;
                if (mySource.IntersectsWith(tempRect))
                {
                    iRetValue += i;
                    iRowCount++;
                }
            }
            if (iRowCount != 0)
            {
                iRetValue /= iRowCount;
            }
            return iRetValue;
        }

        /// <summary>
        /// Commits the strokes written in the pen session as one INSERT handle. The redo tail is
        /// discarded first, then every polyline in m_DrawPolylines is added to the row chosen by
        /// GetAvgRow, and that row's rectangle grows to cover the new points.
        /// </summary>
        private void AddStrokesToInkLines()
        {
            m_inksHandleNow = new InkStrokeHandle();
            ModifyInkinksHandlesQueue();
            m_HandleSerial++;
            m_inksHandleNow.HandleSerial = m_HandleSerial;
            m_NowHandleSerial = m_HandleSerial;
            m_inksHandleNow.State = HandleState.INSERT;
            m_inksHandlesQueue.Add(m_inksHandleNow);

            int iInkLinesNum = GetAvgRow();
            m_inksHandleNow.InRow = iInkLinesNum;
            int iPoliLineCount = m_DrawPolylines.Count;
            int iPointCount = 0;
            PointCollection pc = null;
            WNBaseObject.WNBRectangle inkRect = null;
            // m_inkLines must hold at least one row, because the chosen index is used without a
            // bounds check.
            inkRect = m_inkLines.Lines[iInkLinesNum].Rect;
            for (int i = 0; i < iPoliLineCount; i++)
            {
                m_inkLines.Lines[iInkLinesNum].Polylines.Add(m_DrawPolylines[i]);
                m_DrawPolylines[i].SetStrokeRect();
                m_inksHandleNow.Polylines.Add(m_DrawPolylines[i]);

                pc = m_DrawPolylines[i].aStroke.Points;
                iPointCount = pc.Count;
                for (int j = 0; j < iPointCount; j++)
                {
                    if (pc[j].X > inkRect.right)
                    {
                        inkRect.right = (int)pc[j].X;
                    }
                    if (pc[j].X < inkRect.left)
                    {
                        inkRect.left = (int)pc[j].X;
                    }
                    if (pc[j].Y > inkRect.buttom)
                    {
                        inkRect.buttom = (int)pc[j].Y;
                    }
                    if (pc[j].Y < inkRect.top)
                    {
                        inkRect.top = (int)pc[j].Y;
                    }
                }
            }
        }

        /// <summary>
        /// Ends a pen write session. On finish with ink written, the strokes are committed and save
        /// and undo are enabled. On cancel, the temporary strokes are taken off the canvas. Either
        /// way the draw list is cleared, the toolbar and menu come back, and the mode is restored.
        /// </summary>
        private void WriteFinishEventHandler(object sender, CalnoZo_ClientR.FinishArgs e)
        {
            if (e.IsFinish == true)
            {
                if (m_bIsFirstDown == false)
                {
                    AddStrokesToInkLines();
                    m_PageIsChange = true;
                    m_RealPageIsChange = true;
                    if (m_SaveItem.IsEnabled == false)
                    {
                        m_SaveItem.IsEnabled = true;
                    }
                    if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
                    {
                        RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
                    }
                }
            }
            else
            {
                if (m_bIsFirstDown == false)
                {
                    // Each stroke begun in the session added one polyline at the end of
                    // ImagePanel's children, so removing m_WriteStrokeCount children from the end
                    // removes exactly those.
                    for (int i = 0; i < m_WriteStrokeCount; i++)
                    {
                        RPanel.ImagePanel.Children.RemoveAt(RPanel.ImagePanel.Children.Count - 1);
                    }
                }
            }
            m_DrawPolylines.Clear();
            m_Writeing = false;
            RPanel.wNInkSubToolBar1.SetBtnEnable(true);
            DisablePartMenu(true);

            //加入儲存的按鈕亮起的動作
            if (e.IsFinish == true && m_bIsFirstDown == false && RPanel.wNInkSubToolBar1.SaveBtn.IsEnabled == false)
            {
                RPanel.wNInkSubToolBar1.EnableBtn(BtnName.SAVE, true);
            }
            //原本修改 - start
            if (e.IsFinish == true && m_bIsFirstDown == false && RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
            {
                RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
            }

            // If the session was entered from PEN, the previous mode is not a real tool to return
            // to, so the window falls back to HAND.
            if (m_PrevRunMode == RunMode.PEN)
            {
                m_RunMode = RunMode.HAND;
                RPanel.wNInkSubToolBar1.GoToMode(m_RunMode);
            }
            else
            {
                m_RunMode = m_PrevRunMode;
                RPanel.wNInkSubToolBar1.GoToMode(m_RunMode);
            }

            //原本修改 - end
        }
        #region 手控筆事件處理
        /// <summary>
        /// Grows the raw bounding box by one point and sets m_bIsResetPolyline when any edge moved,
        /// which tells ResetPolyline that every stroke must be refitted. The integer sizes are
        /// refreshed only on growth.
        /// </summary>
        private void FindMinRgn(Point aPoint)
        {
            m_bIsResetPolyline = false;
            if (aPoint.X < m_dLeft)
            {
                m_bIsResetPolyline = true;
                m_dLeft = aPoint.X;
                m_InkRgn.left = (int)m_dLeft;
            }
            if (aPoint.Y < m_dTop)
            {
                m_bIsResetPolyline = true;
                m_dTop = aPoint.Y;
                m_InkRgn.top = (int)m_dTop;
            }
            if (aPoint.X > m_dRight)
            {
                m_bIsResetPolyline = true;
                m_dRight = aPoint.X;
                m_InkRgn.right = (int)m_dRight;
            }
            if (aPoint.Y > m_dBottom)
            {
                m_bIsResetPolyline = true;
                m_dBottom = aPoint.Y;
                m_InkRgn.buttom = (int)m_dBottom;
            }
            if (m_bIsResetPolyline == true)
            {
                m_InkRgnHeight = (int)(m_dBottom - m_dTop);
                m_InkRgnWidth = (int)(m_dRight - m_dLeft);
            }
        }

        /// <summary>
        /// Measures the bounding box of the transformed points of all strokes. It returns 0 by 0
        /// when there are no points.
        /// </summary>
        private void FindInkWidthHeight(out double inkWidth, out double inkHeight)
        {
            double MinX = double.MaxValue;
            double MaxX = double.MinValue;
            double MinY = double.MaxValue;
            double MaxY = double.MinValue;

            int iCount = m_ipCollections.Ink.Count;
            int jCount = 0;
            PointCollection pc = null;
            for (int i = 0; i < iCount; i++)
            {
                pc = m_ipCollections.Ink[i].NowInk;
                jCount = pc.Count;
                for (int j = 0; j < jCount; j++)
                {
                    if (pc[j].X < MinX)
                    {
                        MinX = pc[j].X;
                    }
                    if (pc[j].X > MaxX)
                    {
                        MaxX = pc[j].X;
                    }
                    if (pc[j].Y < MinY)
                    {
                        MinY = pc[j].Y;
                    }
                    if (pc[j].Y > MaxY)
                    {
                        MaxY = pc[j].Y;
                    }
                }
            }
            inkWidth = 0; inkHeight = 0;
            if (MinX != Double.MaxValue && MaxX != Double.MinValue &&
                MinY != Double.MaxValue && MaxY != Double.MinValue)
            {
                inkWidth = (double)(MaxX - MinX);
                inkHeight = (double)(MaxY - MinY);
            }
        }

        /// <summary>
        /// Refits all strokes into the focus region after the raw box has grown, recomputing each
        /// transformed point from its raw point. Because the mapping depends on the whole box,
        /// earlier points must be redone, not just the newest.
        /// </summary>
        private void ResetPolyline()
        {
            if (m_bIsResetPolyline == false)
            {
                return;
            }
            if (m_ipCollections != null)
            {
                int A = m_ipCollections.Ink.Count;
                int B = 0;
                PointCollection aPoints = null;
                Double InkWidth = 0d;
                Double InkHeight = 0;
                FindInkWidthHeight(out InkWidth, out InkHeight);
                // With several strokes, or ink of zero size, the plain mapping is used without
                // centering.
                if ((InkHeight == 0d && InkWidth == 0d) || m_WriteStrokeCount > 1)
                {
                    for (int i = 0; i < A; i++)
                    {
                        m_ipCollections.Ink[i].NowInk.Clear();
                        aPoints = m_ipCollections.Ink[i].RawInk;
                        B = aPoints.Count;
                        for (int j = 0; j < B; j++)
                        {
                            m_pNow = aPoints[j];
                            ResetPoint(ref m_pNow);
                            m_ipCollections.Ink[i].NowInk.Add(m_pNow);
                        }
                    }
                    return;
                }
                // A single stroke smaller than the focus region is shifted by 80% of half the
                // spare room. Example: focus width 400 and ink width 100 give (400 - 100) / 2 *
                // 0.8 = 120.
                double offsetFocusWidth = (double)((m_dFocusWidth - InkWidth) / 2 * 0.8);
                double offsetFocusHeight = (double)((m_dFocusHeight - InkHeight) / 2 * 0.8);
                for (int i = 0; i < A; i++)
                {
                    m_ipCollections.Ink[i].NowInk.Clear();
                    aPoints = m_ipCollections.Ink[i].RawInk;
                    B = aPoints.Count;
                    for (int j = 0; j < B; j++)
                    {
                        m_pNow = aPoints[j];
                        ResetPoint(ref m_pNow);
                        if (InkWidth < m_dFocusWidth)
                        {
                            m_pNow.X = m_pNow.X + (double)offsetFocusWidth;
                        }
                        if (InkHeight < m_dFocusHeight)
                        {
                            m_pNow.Y = m_pNow.Y + (double)offsetFocusHeight;
                        }
                        // The shifted points are clamped to the focus rectangle, so centering
                        // never pushes ink outside it.
                        if (m_pNow.X < m_FocusRgn.left)
                        {
                            m_pNow.X = (double)m_FocusRgn.left;
                        }
                        if (m_pNow.Y < m_FocusRgn.top)
                        {
                            m_pNow.Y = (double)m_FocusRgn.top;
                        }
                        if (m_pNow.X > m_FocusRgn.right)
                        {
                            m_pNow.X = (double)m_FocusRgn.right;
                        }
                        if (m_pNow.Y > m_FocusRgn.buttom)
                        {
                            m_pNow.Y = (double)m_FocusRgn.buttom;
                        }
                        m_ipCollections.Ink[i].NowInk.Add(m_pNow);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a raw point from the raw box into the focus region. With one stroke the aspect
        /// ratio is kept where the ink fits; with several strokes each axis is stretched on its own
        /// so the whole box fills the focus region.
        /// </summary>
        private void ResetPoint(ref Point aPoint)
        {
            double FocusRatioX = (double)m_InkRgnWidth / m_dFocusWidth;
            double FocusRatioY = (double)m_InkRgnHeight / m_dFocusHeight;
            aPoint.X = aPoint.X - m_dLeft;
            aPoint.Y = aPoint.Y - m_dTop;
            double dWithHoriZoom = 0d;
            double dWithVertZoom = 0d;

            #region 最新筆畫等比例結果修改
            // FocusRatio below 1 means the ink is smaller than the focus on that axis. Example:
            // focus 400 x 200 and ink 100 x 40 give ratios 0.25 and 0.2; X is larger, so both axes
            // scale by 400 / 100 = 4 and the ink becomes 400 x 160.
            if (m_WriteStrokeCount == 1)
            {
                if (FocusRatioX <= 1.0 && FocusRatioY <= 1.0)
                {
                    if (FocusRatioX >= FocusRatioY)
                    {
                        dWithHoriZoom = m_dFocusWidth / (double)m_InkRgnWidth;
                        aPoint.X = aPoint.X * dWithHoriZoom;
                        aPoint.Y = aPoint.Y * dWithHoriZoom;
                    }
                    else
                    {
                        dWithVertZoom = m_dFocusHeight / (double)m_InkRgnHeight;
                        aPoint.X = aPoint.X * dWithVertZoom;
                        aPoint.Y = aPoint.Y * dWithVertZoom;
                    }
                }
                else if (FocusRatioX <= 1.0 && FocusRatioY > 1.0)
                {
                    // Ink narrower but taller than the focus: the height is scaled to fit by focus
                    // / ink, while the width is multiplied by the ink / focus ratio.
                    dWithVertZoom = m_dFocusHeight / (double)m_InkRgnHeight;
                    aPoint.X = aPoint.X * FocusRatioX;
                    aPoint.Y = aPoint.Y * dWithVertZoom;
                }
                else if (FocusRatioX > 1.0 && FocusRatioY <= 1.0)
                {
                    dWithHoriZoom = m_dFocusWidth / (double)m_InkRgnWidth;
                    aPoint.X = aPoint.X * dWithHoriZoom;
                    aPoint.Y = aPoint.Y * FocusRatioY;
                }
                else
                {
                    dWithHoriZoom = m_dFocusWidth / (double)m_InkRgnWidth;
                    dWithVertZoom = m_dFocusHeight / (double)m_InkRgnHeight;
                    aPoint.X = aPoint.X * dWithHoriZoom;
                    aPoint.Y = aPoint.Y * dWithVertZoom;
                }
                aPoint.X = aPoint.X + m_FocusRgn.left;
                aPoint.Y = aPoint.Y + m_FocusRgn.top;
            }
            else
            {
                // Example: focus 400 x 200 at (50, 60), raw box 200 x 100, and a point 100, 50
                // from the box corner. The scales are 2 and 2, so the point lands at (250, 160).
                dWithHoriZoom = m_dFocusWidth / (double)m_InkRgnWidth;
                dWithVertZoom = m_dFocusHeight / (double)m_InkRgnHeight;
                aPoint.X = aPoint.X * dWithHoriZoom;
                aPoint.Y = aPoint.Y * dWithVertZoom;
                aPoint.X = aPoint.X + m_FocusRgn.left;
                aPoint.Y = aPoint.Y + m_FocusRgn.top;
            }
            #endregion
            // A zero raw width or height makes the divisions above infinite or undefined; these
            // checks replace that axis with the focus edge.
            if (m_InkRgnWidth == 0)
            {
                aPoint.X = m_FocusRgn.left;
            }
            if (m_InkRgnHeight == 0)
            {
                aPoint.Y = m_FocusRgn.top;
            }

        }

        /// <summary>
        /// Handles pen device events in PEN mode only. BEG starts a stroke and, on the first
        /// pen-down of a session, reads the focus region. MOVE extends the stroke. Each raw point
        /// grows the box, is mapped into the focus region, and may trigger a refit of all strokes.
        /// FINISH hands the strokes to the recognizer's stray-point filter.
        /// </summary>
        private void PenEventChange(object sender, PenEventChangeArgs e)
        {
            InkPointCollection IPC = null;
            if (m_RunMode != RunMode.PEN)
            {
                return;
            }
            switch (e.pStatus)
            {
                #region Enum.WNBPointStatus.BEG
                case WNBPointStatus.BEG:
                    // The focus region is fixed at the first pen-down, so every stroke in the
                    // session maps into the same rectangle.
                    if (m_bIsFirstDown == true)
                    {
                        m_WriteStrokeCount = 0;
                        if (m_FirstClickEventHandler != null)
                        {
                            m_FirstClickEventHandler(this, null);
                        }

                        RPanel.OKBtn.IsEnabled = true;
                        int left;
                        int right;
                        int top;
                        int bottom;
                        RPanel.GetFocusRgn(out left, out top, out right, out bottom);
                        m_FocusRgn.right = right;
                        m_FocusRgn.left = left;
                        m_FocusRgn.buttom = bottom;
                        m_FocusRgn.top = top;
                        m_bIsFirstDown = false;
                        m_dFocusWidth = (double)right - (double)left;
                        m_dFocusHeight = (double)bottom - (double)top;
                    }
                    m_WriteStrokeCount++;
                    m_pNow.X = e.pPoint.X;
                    m_pNow.Y = e.pPoint.Y;
                    // If the polylines cannot be created, the user is told and the editor is left
                    // through VirtualClose.
                    if (NewPolyline() == false)
                    {
                        m_IsError = true;
                        GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_MEMFULL), "WorldNote",
                                    MessageBoxButton.OK);
                        VirtualClose();
                    }
                    // The raw point is stored and the box grown before mapping, so ResetPoint
                    // already works with a box that includes this point.
                    m_RawPointCollection.Add(m_pNow);
                    FindMinRgn(m_pNow);
                    ResetPoint(ref m_pNow);
                    IPC = new InkPointCollection();
                    IPC.NowInk = m_TempPointCollection; IPC.RawInk = m_RawPointCollection;
                    IPC.NowPolyline = m_TempPolyline.aStroke; IPC.RawPolyline = m_RawPolyline;
                    m_ipCollections.Ink.Add(IPC);
                    // The displayed stroke goes onto the main canvas at once; a cancelled session
                    // removes it again from the end of the children.
                    RPanel.ImagePanel.Children.Add(m_TempPolyline.aStroke);
                    m_TempPointCollection.Add(m_pNow);
                    // The new point may have grown the box, in which case all earlier strokes are
                    // refitted to the new mapping.
                    ResetPolyline();
                    m_bIsDraw = true;
                    break;
                #endregion
                #region Enum.WNBPointStatus.MOVE
                case WNBPointStatus.MOVE:
                    // A MOVE outside a stroke, for example after FINISH, is dropped.
                    if (m_bIsDraw == false)
                    {
                        break;
                    }
                    m_pNow.X = e.pPoint.X;
                    m_pNow.Y = e.pPoint.Y;
                    m_RawPointCollection.Add(m_pNow);
                    FindMinRgn(m_pNow);
                    ResetPoint(ref m_pNow);
                    m_TempPointCollection.Add(m_pNow);
                    ResetPolyline();
                    break;
                #endregion
                #region Enum.WNBPointStatus.FINISH
                case WNBPointStatus.FINISH:
                    // FINISH acts only once per stroke because m_bIsDraw is cleared here.
                    if (m_bIsDraw == true)
                    {
                        m_bIsDraw = false;
                        RemoveFlyPoint();
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Passes every on-screen stroke of the session to the recognizer's stray-point removal,
        /// then empties the scratch list for the next call.
        /// </summary>
        private void RemoveFlyPoint()
        {
            if (m_FlyPointPolylines == null)
            {
                m_FlyPointPolylines = new ObservableCollection<RoundPolyline>();
            }
            for (int i = 0; i < m_ipCollections.Ink.Count; i++)
            {
                m_FlyPointPolylines.Add(m_ipCollections.Ink[i].NowPolyline);
            }
            m_Recog.RemoveFlyPoint(ref m_FlyPointPolylines);
            m_FlyPointPolylines.Clear();
        }

        /// <summary>
        /// Creates the display polyline for a new stroke and adds it to m_DrawPolylines, which is
        /// what the commit methods later attach to a row. Mouse strokes pass false, keeping the
        /// previous raw polyline. Any exception is logged and reported as false.
        /// </summary>
        private bool NewPolyline(bool bNewRaw = true)
        {
            try
            {
                if (bNewRaw == true)
                {
                    m_RawPolyline = new RoundPolyline();
                    m_RawPointCollection = new PointCollection();
                    m_RawPolyline.Stroke = Brushes.Black;
                    m_RawPolyline.Points = m_RawPointCollection;
                    m_RawPolyline.StrokeThickness = 5d;
                }
                m_TempPolyline = new InkPolyline();
                m_TempPointCollection = new PointCollection();
                m_TempPolyline.aStroke = new RoundPolyline();
                m_TempPolyline.aStroke.Stroke = Brushes.Black;
                m_TempPolyline.aStroke.Points = m_TempPointCollection;
                m_TempPolyline.aStroke.StrokeThickness = 5d;
                m_DrawPolylines.Add(m_TempPolyline);
                return true;
            }
            catch (Exception e)
            {
                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "new RoundPolyline fail " + e.Message);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Starts a pen write session. The mode to return to is remembered unless PEN was already
        /// current, and a second call while writing is ignored. The toolbar and part of the menu
        /// are disabled, the raw box is reset, and the canvas is clipped for writing.
        /// </summary>
        private void PenModeEventHandler(object sender, EventArgs e)
        {
            RPanel.myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
            if (m_PrevRunMode != RunMode.PEN)
            {
                m_PrevRunMode = m_RunMode;
            }
            m_RunMode = RunMode.PEN;
            // m_Writeing also blocks undo and redo until WriteFinishEventHandler clears it.
            if (m_Writeing == false)
            {
                m_Writeing = true;
            }
            else
            {
                return;
            }
            RPanel.wNInkSubToolBar1.SetBtnEnable(false);
            DisablePartMenu(false);
            m_bIsFirstDown = true;
            m_ipCollections.Ink.Clear();
            m_dTop = double.MaxValue;
            m_dLeft = double.MaxValue;
            m_dBottom = double.MinValue;
            m_dRight = double.MinValue;
            RPanel.AddCropToElement(RPanel.ImagePanel);            //為panel加上修改剪裁區域
            if (m_RunPenModeEventHandler != null)
            {
                m_RunPenModeEventHandler(this, null);
            }
        }

        /// <summary>
        /// Switches to mouse drawing once: the previous mode is also set to MOUSEPEN, and the live
        /// canvas is restored before a new snapshot is taken.
        /// </summary>
        private void MousePenModeEventHandler(object sender, EventArgs e)
        {
            RPanel.myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
            if (m_RunMode == RunMode.MOUSEPEN)
            {
                return;
            }
            m_RunMode = RunMode.MOUSEPEN;
            m_PrevRunMode = m_RunMode;
            RestoreState();
            GetBackGround();
        }

        /// <summary>
        /// Freezes the main view for mouse drawing. The grid is rendered to a bitmap that becomes
        /// its own background, the main scroll view is collapsed and stops taking input, and the
        /// overlay scroll view and ImagePanel2 take mouse input over a transparent background.
        /// UpdateOffset runs before the render, so the overlay scroll position matches the
        /// snapshot.
        /// </summary>
        private void GetBackGround()
        {
            RPanel.ImagePanel.Background = Brushes.Transparent;
            UpdateOffset();
            BitmapFrame Temp = ConvertToBitmapSource(RPanel.mygrid);
            m_ImageBrush.ImageSource = Temp;
            RPanel.mygrid.Background = m_ImageBrush;
            RPanel.myScrollView.Visibility = Visibility.Collapsed;
            RPanel.myScrollView.IsHitTestVisible = false;
            RPanel.ImagePanel.IsHitTestVisible = false;
            RPanel.myScrollView2.IsHitTestVisible = true;
            RPanel.ImagePanel2.IsHitTestVisible = true;
            RPanel.myScrollView2.Background = RPanel.myScrollView.Background;
            RPanel.ImagePanel2.Background = Brushes.Transparent;
        }

        /// <summary>
        /// Scrolls the overlay to the main view's offsets. It returns early when they already
        /// match, which skips the layout pass.
        /// </summary>
        private void UpdateOffset()
        {
            RPanel.myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            RPanel.myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            if (RPanel.myScrollView.HorizontalOffset == RPanel.myScrollView2.HorizontalOffset &&
               RPanel.myScrollView.VerticalOffset == RPanel.myScrollView2.VerticalOffset)
            {
                //跳出刷新畫面
                return;
            }
            RPanel.myScrollView2.ScrollToHorizontalOffset(RPanel.myScrollView.HorizontalOffset);
            RPanel.myScrollView2.ScrollToVerticalOffset(RPanel.myScrollView.VerticalOffset);
            RPanel.myScrollView2.UpdateLayout();
        }

        /// <summary>
        /// Reverses GetBackGround when the grid has any background. It restores the white canvas
        /// and the grid background, shows the main view and gives it input again, disables and
        /// clears the overlay, and scrolls the overlay back in line with hidden scroll bars.
        /// </summary>
        private void RestoreState()
        {
            if (RPanel.mygrid.Background != null)
            {
                RPanel.ImagePanel.Background = Brushes.White;
                RPanel.SetMyGradBackGround();
                RPanel.myScrollView.Visibility = Visibility.Visible;
                RPanel.myScrollView2.IsHitTestVisible = false;
                RPanel.ImagePanel2.IsHitTestVisible = false;
                RPanel.myScrollView.IsHitTestVisible = true;
                RPanel.ImagePanel.IsHitTestVisible = true;
                RPanel.myScrollView2.Background = null;
                RPanel.ImagePanel2.Background = null;
                RPanel.myScrollView2.ScrollToHorizontalOffset(RPanel.myScrollView.HorizontalOffset);
                RPanel.myScrollView2.ScrollToVerticalOffset(RPanel.myScrollView.VerticalOffset);
                RPanel.myScrollView2.UpdateLayout();
                RPanel.myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                RPanel.myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        /// <summary>
        /// Linear scan of the current stroke's points for an exact coordinate match. It returns
        /// false when there is no stroke or the stroke is empty.
        /// </summary>
        private bool CheckDuplicatePoint(System.Windows.Point ptNow)
        {
            if (m_TempPointCollection != null)
            {
                int B = m_TempPointCollection.Count;
                if (B == 0)
                {
                    return false;
                }
                for (int j = 0; j < B; j++)
                {
                    if (m_TempPointCollection[j].X == ptNow.X && m_TempPointCollection[j].Y == ptNow.Y)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Handles mouse drawing on the overlay in MOUSEPEN mode. BEG opens a polyline, MOVE adds a
        /// straight line segment on ImagePanel2 as a live preview and records the point, and FINISH
        /// commits the stroke. The overlay scroll bars are set to Auto first so the overlay can
        /// scroll during drawing.
        /// </summary>
        private void MousePenEventChange(object sender, MousePenEventArgs e)
        {
            if (m_RunMode != RunMode.MOUSEPEN)
            {
                return;
            }
            if (RPanel.myScrollView2.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto)
            {
                RPanel.myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                RPanel.myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }

            switch (e.pStatus)
            {
                case WNBPointStatus.BEG:
                    m_Writeing = true;
                    m_pNow.X = e.aPoint.X;
                    m_pNow.Y = e.aPoint.Y;
                    // The raw polyline is not rebuilt for mouse strokes; only the display polyline
                    // is used.
                    if (NewPolyline(false) == false)
                    {
                        m_IsError = true;
                        GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_MEMFULL), "WorldNote",
                                    MessageBoxButton.OK);
                        VirtualClose();
                    }
                    m_TempPointCollection.Add(m_pNow);
                    m_bIsDraw = true;
                    m_lastDragPoint = new Nullable<System.Windows.Point>(e.aPoint);
                    break;
                case WNBPointStatus.MOVE:
                    if (m_bIsDraw == false)
                    {
                        break;
                    }
                    Line aLine;
                    // A repeated position adds neither a segment nor a point, so a mouse held
                    // still leaves no zero-length lines.
                    if (m_lastDragPoint.Value.X == e.aPoint.X && m_lastDragPoint.Value.Y == e.aPoint.Y)
                    {
                        m_lastDragPoint = new Nullable<System.Windows.Point>(e.aPoint);
                        return;
                    }
                    aLine = new Line();
                    aLine.Stroke = System.Windows.Media.Brushes.Black;
                    aLine.StrokeThickness = 5;

                    aLine.X1 = m_lastDragPoint.Value.X;
                    aLine.Y1 = m_lastDragPoint.Value.Y;
                    aLine.X2 = e.aPoint.X;
                    aLine.Y2 = e.aPoint.Y;
                    m_DrawLines.Add(aLine);
                    RPanel.ImagePanel2.Children.Add(aLine);
                    m_pNow.X = e.aPoint.X;
                    m_pNow.Y = e.aPoint.Y;
                    m_TempPointCollection.Add(m_pNow);
                    m_lastDragPoint = new Nullable<System.Windows.Point>(e.aPoint);
                    break;
                case WNBPointStatus.FINISH:
                    if (m_bIsDraw == true)
                    {
                        AddStrokesToInkLinesByMousePen();
                        m_Writeing = false;
                    }
                    m_bIsDraw = false;
                    break;
            }
        }

        /// <summary>
        /// Commits one mouse stroke. The preview segments are replaced by the single polyline, an
        /// INSERT handle is recorded after the redo tail is discarded, and the stroke's bounding
        /// box becomes the focus region, so GetAvgRow picks the rows it overlaps. The polyline is
        /// then added to that row, whose rectangle grows to cover it.
        /// </summary>
        private void AddStrokesToInkLinesByMousePen()
        {
            if (m_DrawLines != null)
            {
                int iCount = m_DrawLines.Count;
                // A click with no movement produced no segment; the empty polyline is discarded
                // and nothing is committed.
                if (iCount == 0)
                {
                    m_DrawPolylines.Clear();
                    return;
                }
                m_InkPolyline.Clear();
                //將Scrollview清除後，留下非數位筆畫發的元件
                int iKeepCount = RPanel.ImagePanel2.Children.Count - m_DrawLines.Count;
                for (int i = 0; i < iKeepCount; i++)
                {
                    m_InkPolyline.Add(RPanel.ImagePanel2.Children[i]);
                }
                RPanel.ImagePanel2.Children.Clear();
                for (int i = 0; i < m_InkPolyline.Count; i++)
                {
                    RPanel.ImagePanel2.Children.Add(m_InkPolyline[i]);
                }
                m_DrawLines.Clear();
                RPanel.ImagePanel2.Children.Add(m_TempPolyline.aStroke);
            }

            m_TempPolyline.SetStrokeRect();
            m_inksHandleNow = new InkStrokeHandle();
            ModifyInkinksHandlesQueue();
            m_HandleSerial++;
            m_inksHandleNow.HandleSerial = m_HandleSerial;
            m_NowHandleSerial = m_HandleSerial;
            m_inksHandleNow.State = HandleState.INSERT;
            m_inksHandlesQueue.Add(m_inksHandleNow);
            m_dTop = double.MaxValue;
            m_dLeft = double.MaxValue;
            m_dBottom = double.MinValue;
            m_dRight = double.MinValue;

            // Each mouse stroke creates exactly one polyline, since NewPolyline runs once per BEG
            // and the list is cleared after each commit, so index 0 is the stroke just drawn.
            PointCollection pc = m_DrawPolylines[0].aStroke.Points;
            int iPointCount = pc.Count;
            double loadRegionWidth = RPanel.ImagePanel.Width;
            double loadRegionHeight = RPanel.ImagePanel.Height;
            for (int j = 0; j < iPointCount; j++)
            {
                if (pc[j].X > m_dRight)
                {
                    m_dRight = (int)pc[j].X;
                }
                if (pc[j].X < m_dLeft)
                {
                    m_dLeft = (int)pc[j].X;
                }
                if (pc[j].Y > m_dBottom)
                {
                    m_dBottom = (int)pc[j].Y;
                }
                if (pc[j].Y < m_dTop)
                {
                    m_dTop = (int)pc[j].Y;
                }
            }
            m_FocusRgn.right = (int)(m_dRight);
            m_FocusRgn.left = (int)(m_dLeft);
            m_FocusRgn.buttom = (int)(m_dBottom);
            m_FocusRgn.top = (int)(m_dTop);
            int iInkLinesNum = GetAvgRow();
            m_inksHandleNow.InRow = iInkLinesNum;
            int iPoliLineCount = m_DrawPolylines.Count;
            iPointCount = 0;
            PointCollection pcc = null;
            WNBaseObject.WNBRectangle inkRect = null;
            inkRect = m_inkLines.Lines[iInkLinesNum].Rect;
            for (int i = 0; i < iPoliLineCount; i++)
            {
                m_inkLines.Lines[iInkLinesNum].Polylines.Add(m_DrawPolylines[i]);
                m_inksHandleNow.Polylines.Add(m_DrawPolylines[i]);

                pcc = m_DrawPolylines[i].aStroke.Points;
                iPointCount = pcc.Count;
                for (int j = 0; j < iPointCount; j++)
                {
                    if (pcc[j].X > inkRect.right)
                    {
                        inkRect.right = (int)pcc[j].X;
                    }
                    if (pcc[j].X < inkRect.left)
                    {
                        inkRect.left = (int)pcc[j].X;
                    }
                    if (pcc[j].Y > inkRect.buttom)
                    {
                        inkRect.buttom = (int)pcc[j].Y;
                    }
                    if (pcc[j].Y < inkRect.top)
                    {
                        inkRect.top = (int)pcc[j].Y;
                    }
                }
            }

            m_PageIsChange = true;
            m_RealPageIsChange = true;
            if (m_SaveItem.IsEnabled == false)
            {
                m_SaveItem.IsEnabled = true;
            }
            if (RPanel.wNInkSubToolBar1.SaveBtn.IsEnabled == false)
            {
                RPanel.wNInkSubToolBar1.EnableBtn(BtnName.SAVE, true);
            }
            if (RPanel.wNInkSubToolBar1.UndoBtn.IsEnabled == false)
            {
                RPanel.wNInkSubToolBar1.EnableBtn(BtnName.UNDO, true);
            }
            m_DrawPolylines.Clear();
        }

        #region SAVE EVENT
        /// <summary>
        /// Writes the edited ink back and leaves the editor. m_IsSave is set first, so the close
        /// paths report a page update whenever the page changed, even if a write below fails.
        /// Without an effective change nothing is written. Every path ends by clearing m_IsError
        /// and calling VirtualClose.
        /// </summary>
        private void SaveEventHandle(object sender, EventArgs e)
        {
            m_IsSave = true;
            //先偷用這個變數來確認關閉視窗是否儲存
            m_IsError = true;
            int iCount = 0;
            if (m_PageIsChange && m_RealPageIsChange)
            {
                if (m_wTrack == null || m_wPage == null || m_Recog == null)
                {
                    GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "m_wTrack || m_wPage || m_Recog == null");
                    GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_SAVE_UNSUCCESS), "WorldNote",
                                    MessageBoxButton.OK);
                    VirtualClose();
                    return;
                }
                int j = 0;
                int jCount = m_inkLines.Lines.Count;
                InkLine aLine = null;
                // The track is rebuilt from scratch: each visible polyline in row order becomes
                // BEG for its first point, MOVE for the rest and a FINISH at -1, -1, with
                // coordinates truncated to integers. Hidden polylines, which are erased or undone
                // strokes, are left out.
                m_wTrack.points.Points.Clear();
                RoundPolyline a = null;
                PointCollection ivp = null;
                for (int i = 0; i < jCount; i++)
                {
                    aLine = m_inkLines.Lines[i];
                    iCount = aLine.Polylines.Count;
                    for (int k = 0; k < iCount; k++)
                    {
                        a = aLine.Polylines[k].aStroke;
                        if (a.Visibility == Visibility.Visible)
                        {
                            ivp = aLine.Polylines[k].aStroke.Points;
                            if (ivp.Count > 0)
                            {
                                j = ivp.Count;
                                m_wTrack.points.AddPoint((int)(ivp[0].X), (int)(ivp[0].Y),
                                                            WNBPointStatus.BEG);
                                for (int h = 1; h < j; h++)
                                {
                                    m_wTrack.points.AddPoint((int)(ivp[h].X), (int)(ivp[h].Y),
                                                                WNBPointStatus.MOVE);
                                }
                                m_wTrack.points.AddPoint(-1, -1, WNBPointStatus.FINISH);
                            }
                        }
                    }
                }
                ppRecog.RecogCnvErr rRecogErr = new ppRecog.RecogCnvErr();
                if (m_wTrack.points.Points.Count > 0)
                {
                    // The final FINISH entry's Y is set to 0 for the ReOrderInk call and restored
                    // to -1 afterwards. An empty track skips reordering and counts as success.
                    m_wTrack.points.Points[m_wTrack.points.Points.Count - 1].posY = 0;
                    rRecogErr = m_Recog.ReOrderInk(m_wTrack.points);
                    m_wTrack.points.Points[m_wTrack.points.Points.Count - 1].posY = -1;
                }
                else
                {
                    rRecogErr = ppRecog.RecogCnvErr.RECOG_RET_OK;
                }
                if (rRecogErr != ppRecog.RecogCnvErr.RECOG_RET_OK)
                {
                    GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_SAVE_UNSUCCESS), "WorldNote",
                                    MessageBoxButton.OK);
                    GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "Reorder fail" + rRecogErr.ToString());
                }
                else
                {
                    rRecogErr = new ppRecog.RecogCnvErr();
                    if (rRecogErr != ppRecog.RecogCnvErr.RECOG_RET_OK)
                    {
                        GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_WRITE_FAIL), "WorldNote",
                                        MessageBoxButton.OK);
                        GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "RemoveFlyPoint fail" + rRecogErr.ToString());
                    }
                    else
                    {
                        //資料庫存檔
                        ePBCtrlReturn rPBRet = m_wnbgfManager.setTrack(m_wbPage.BelongNoteID, m_wbPage.ID, m_wTrack);
                        // Only after the track is stored are the thumbnail files regenerated and
                        // the page size updated. Each failure shows a message and is logged, and
                        // the later steps still run where the branches allow.
                        if (rPBRet != ePBCtrlReturn.OK)
                        {
                            GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_WRITE_FAIL), "WorldNote",
                                            MessageBoxButton.OK);
                            GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "setTrack fail" + rPBRet.ToString());
                        }
                        else
                        {
                            ppJPG aJpgLib = GetSystem().GetJpgLib();
                            if (aJpgLib != null)
                            {
                                ppJPG.ppJPGEErr JpgEr = aJpgLib.OfflineInkToThumbFile(m_wPage, m_wTrack, m_wPage.PageFile,
                                                                                       m_wPage.PageThumbFile, m_wPage.PageResizeFile);
                                if (JpgEr != ppJPG.ppJPGEErr.JPG_RET_OK)
                                {
                                    GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_WRITE_FAIL), "WorldNote",
                                        MessageBoxButton.OK);
                                    GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "OfflineInkToThumbFile fail " + JpgEr.ToString());
                                }

                                // setPage runs only when the ink reaches beyond the stored page
                                // size.
                                if (GetNewPageWidthHeight() == true)
                                {
                                    rPBRet = m_wnbgfManager.setPage(m_wbPage.BelongNoteID, m_wPage);
                                    if (rPBRet != ePBCtrlReturn.OK)
                                    {
                                        GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_WRITE_FAIL), "WorldNote",
                                            MessageBoxButton.OK);
                                        GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "setPage fail" + rPBRet.ToString());
                                    }
                                }
                            }
                            else
                            {
                                GetSystem().ShowMessageBox(GetString(MLG_CALNOZO.strID.ID_SAVE_UNSUCCESS), "WorldNote",
                                            MessageBoxButton.OK);
                                GetSystem().WriteLog("CalnoZoWnd", LOG_LEVEL.DEBUG, "GetJpgLib == null");
                            }
                        }
                    }
                }
                m_IsError = false;
                VirtualClose();

            }
            else
            {
                m_IsError = false;
                VirtualClose();
            }
        }

        /// <summary>
        /// Grows the page size to cover every non-FINISH point and never shrinks it. Example: a
        /// 2480 x 3508 page with a point at x 2600 becomes 2600 wide. Returns true only when a size
        /// changed.
        /// </summary>
        private bool GetNewPageWidthHeight()
        {
            if (m_wTrack != null && m_wPage != null)
            {
                int iCount = m_wTrack.points.Points.Count;
                int iWidth = (int)m_wPage.Width;
                int iHeight = (int)m_wPage.Height;
                for (int i = 0; i < iCount; i++)
                {
                    if (m_wTrack.points.Points[i].ps != WNBPointStatus.FINISH)
                    {
                        if (m_wTrack.points.Points[i].posX > iWidth)
                        {
                            iWidth = m_wTrack.points.Points[i].posX;
                        }
                        if (m_wTrack.points.Points[i].posY > iHeight)
                        {
                            iHeight = m_wTrack.points.Points[i].posY;
                        }
                    }
                }
                if ((int)m_wPage.Width != iWidth || (int)m_wPage.Height != iHeight)
                {
                    m_wPage.Width = (uint)iWidth;
                    m_wPage.Height = (uint)iHeight;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 快速鍵功能
        /// <summary>
        /// Holding Ctrl switches to the zoom cursor. The IsCtrl flag makes auto-repeated key-down
        /// events do the setup only once.
        /// </summary>
        private void MainWnd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                if (RPanel.IsCtrl == false)
                {
                    RPanel.myScrollView.Cursor = RPanel.GetCursor(CursorTypes.BIG);
                    RPanel.IsCtrl = true;
                    RPanel.IsSetViewPoint = false;
                    RPanel.SetViewPoint();
                }
            }
        }

        /// <summary>
        /// Releasing Ctrl restores the cursor for the current mode and clears the zoom state. Page
        /// Up or Page Down in mouse-pen mode hands the drawn lines to the panel and returns to the
        /// live canvas.
        /// </summary>
        private void MainWnd_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                if (m_RunMode == RunMode.HAND)
                {
                    RPanel.myScrollView.Cursor = System.Windows.Input.Cursors.Hand;
                }
                else if (m_RunMode == RunMode.MOUSEPEN)
                {
                    RPanel.myScrollView.Cursor = RPanel.GetCursor(CursorTypes.PEN);
                }
                else if (m_RunMode == RunMode.CLEAR)
                {
                    RPanel.myScrollView.Cursor = RPanel.GetCursor(CursorTypes.CLEAR);
                }
                else
                {
                    RPanel.myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
                }
                RPanel.IsCtrl = false;
                RPanel.IsSetViewPoint = false;
            }
            else if (e.Key == Key.PageDown || e.Key == Key.PageUp)
            {
                if (m_RunMode == RunMode.MOUSEPEN)
                {
                    RPanel.AddPolyLineToImagePanel(false);
                    RestoreState();
                }
            }
            else if (e.Key == Key.Z || e.Key == Key.Y)
            {
                RPanel.myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
        #endregion

        /// <summary>
        /// Keeps the layout in step with the window. Any resize drops the mouse-pen snapshot. The
        /// first size change, from the initial layout, is ignored. A zoom at its minimum stays at
        /// the minimum after the resize.
        /// </summary>
        private void MainWnd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (m_RunMode == RunMode.MOUSEPEN)
            {
                BackgroundChange(this, null);
            }
            bool bReZoomMin = false;
            if (m_First)
            {
                m_First = false;
                return;
            }
            if (RPanel.ZoomIsMin())
            {
                bReZoomMin = true;
            }
            Size tempSize = e.NewSize;
            // Setting Height here raises another SizeChanged whose new height equals the previous
            // height minus 60, which this check skips, so the adjustment does not repeat itself.
            if (tempSize.Height != e.PreviousSize.Height - 60 && this.ActualHeight - 60 > 0)
            {
                this.Height = this.ActualHeight - 60;  //這裡需要Resize
                RPanel.Height = grClient.ActualHeight;
                RPanel.Width = grClient.ActualWidth;
                RPanel.mygrid.Width = RPanel.Width;
                RPanel.mygrid.Height = RPanel.Height - RPanel.wNInkSubToolBar1.Height - RPanel.wNInkMsgRow1.Height;

                RPanel.wNInkSubToolBar1.Width = RPanel.Width;

                RPanel.wNInkSubToolBar1.Width = RPanel.Width;

                RPanel.wNInkMsgRow1.Width = RPanel.Width;
                RPanel.SetScrollWH(RPanel.mygrid.Width, RPanel.mygrid.Height, false);
                RPanel.ResetZoom(bReZoomMin);
            }
        }
        #endregion
    }
}
