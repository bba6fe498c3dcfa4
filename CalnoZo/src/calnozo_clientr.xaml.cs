/*
 * A WPF user control that shows an image panel inside two scroll viewers, myScrollView and
 * myScrollView2, which are kept at the same offsets. It supports step zoom, drag panning in pen
 * mode, mouse-pen strokes forwarded to subscribers, clear-mode mouse forwarding, and a crop or
 * write region drawn as a WriteAdorner with OK and Cancel buttons. Zoom, m_Zoom_Times, m_RunMode,
 * _clp and _felCur are shared by nearly every handler. Each zoom step changes Zoom, which raises
 * myScrollView_ScrollChanged; that handler re-scrolls both viewers and re-limits the adorner.
 * ReInit or SetScrollWH with bIsInit true must run before zooming, because they set the minimum
 * zoom that the zoom-out and fit steps return to.
 */
namespace CalnoZo
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Resources;
    using ObroTix;
    using WelvaDex;
    using WNBaseObject;
    using WNBUtility;
    using CalnoZo;

    public partial class CalnoZo_ClientR : UserControl
    {
        /// <summary>
        /// Gap in ImagePanel units between the bottom of the crop region and the top of the
        /// OK/Cancel buttons. Unlike the button size, it is not divided by Zoom, so the on-screen
        /// gap shrinks as the view zooms out.
        /// </summary>
        private const double _cipxThumbWidth = 10.0D;

        /// <summary>
        /// Horizontal scale of the image panel, read and written through the Zoom wrapper. Nearly
        /// every panel-to-screen conversion in this class divides by it.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(CalnoZo_ClientR));
        /// <summary>
        /// Vertical scale, set next to Zoom at every zoom step. It is written through the ZoomY
        /// wrapper, which has no clamp.
        /// </summary>
        public static readonly DependencyProperty ZoomPropertyY = DependencyProperty.Register("ZoomY", typeof(double), typeof(CalnoZo_ClientR));

        /// <summary>
        /// Switches to clear mode and sets the eraser cursor on myScrollView only. Unlike
        /// ModeChaneEventHandler, it does not flush overlay ink or raise OnBackgroundChange.
        /// </summary>
        public void ClearEventHadler(object sender, EventArgs e)
        {
            m_RunMode = RunMode.CLEAR;
            myScrollView.Cursor = m_ClearCur;
        }

        /// <summary>
        /// Only the fully zoomed-out state (step counter 0) shows the background saved by the
        /// constructor. Any zoomed-in state paints the grid plain white.
        /// </summary>
        public void SetMyGradBackGround()
        {
            if (m_Zoom_Times == 0)
            {
                mygrid.Background = m_OldGradBackgroud;
            }
            else
            {
                mygrid.Background = Brushes.White;
            }
        }

        /// <summary>
        /// Starts a new write region whose top-left corner sits at the centre of the visible area
        /// and whose size is 100 screen pixels. Any existing adorner is removed first, so at most
        /// one is live at a time. The OK button and the Finish menu item start disabled, and
        /// PenFirstClickEventHandler enables them after the first stroke.
        /// </summary>
        public void AddCropToElement(FrameworkElement fel)
        {
            m_HaveWrite = false;


            // Side length in screen pixels. It is divided by Zoom below, so the region looks the
            // same size on screen at any zoom. For example, at Zoom 0.5 it covers 200 panel units.
            double _dWH = 100.0f;
            if (null != _felCur)
            {
                // Removing the adorner first keeps handlers and menus from stacking up when a
                // region is added twice.
                RemoveCropFromCur();
            }
            m_isCrop = true;

            // Converts the viewport centre from scroll offsets to ImagePanel coordinates. Example:
            // HorizontalOffset 200, grid width 800, Zoom 0.5 gives 200/0.5 + (800/0.5)*0.5 = 400 +
            // 800 = 1200.
            double _dpointX = myScrollView.HorizontalOffset / Zoom + (mygrid.Width / Zoom) * 0.5f;
            double _dpointY = myScrollView.VerticalOffset / Zoom + (mygrid.Height / Zoom) * 0.5f;

            Rect _clip = new Rect(_dpointX, _dpointY, _dWH / Zoom, _dWH / Zoom);
            // The focus line is drawn at integer-truncated coordinates, matching the Int32Rect
            // values that GetCropRect later returns.
            DrawFoucsLine((int)_clip.Left, (int)_clip.Top, (int)(_clip.Left + _clip.Width), (int)(_clip.Top + _clip.Height));

            // The buttons are 34 screen pixels square. Cancel is right-aligned to the region's
            // right edge, and OK sits immediately to its left. Example: region right edge 1400 at
            // Zoom 0.5 gives width 68, Cancel left 1332 and OK left 1264.
            CancelBtn.Width = BtnWH / Zoom;
            CancelBtn.Height = BtnWH / Zoom;
            m_CancelThickness.Left = _clip.Right - CancelBtn.Width;
            m_CancelThickness.Top = _clip.Bottom + _cipxThumbWidth;
            CancelBtn.Margin = m_CancelThickness;
            m_OkThickness.Left = m_CancelThickness.Left - CancelBtn.Width;
            m_OkThickness.Top = m_CancelThickness.Top;
            // Disabled until PenFirstClickEventHandler runs. ReAddCropToElement later reads this
            // flag to tell whether writing has already happened.
            OKBtn.IsEnabled = false;

            OKBtn.Margin = m_OkThickness;

            OKBtn.Width = BtnWH / Zoom;
            OKBtn.Height = BtnWH / Zoom;
            OKBtn.Visibility = Visibility.Visible;
            CancelBtn.Visibility = Visibility.Visible;

            // 获取 AdornerLayer  
            AdornerLayer _layer = AdornerLayer.GetAdornerLayer(fel);


            _clp = new WriteAdorner(fel, _clip, Zoom, mygrid.Width / Zoom, 0.5f * (mygrid.Height / Zoom));
            // Resizing the region moves the buttons and focus line through OnResizeHandler.
            // Dragging toward an edge scrolls the view through AutoScrollHandle.
            _clp.OnResize += new EventHandler(OnResizeHandler);
            _clp.AddAutoScrollHandle(true, new AutoScrollHandle(this.AutoScrollHandle));

            // Visible area in ImagePanel coordinates, passed to SetMargn. The same four values are
            // recomputed after every scroll in AutoScrollHandle and myScrollView_ScrollChanged, so
            // the adorner always receives the current visible bounds.
            double _dLeft = myScrollView.HorizontalOffset / Zoom;
            double _dTop = myScrollView.VerticalOffset / Zoom;
            double _dRight = _dLeft + (mygrid.Width / Zoom);
            double _dBottom = _dTop + (mygrid.Height / Zoom);

            _clp.SetMargn(_dLeft, _dTop, _dRight, _dBottom);
            _layer.Add(_clp);
            _clp.CropChanged += new RoutedEventHandler(CropChanged);
            _felCur = fel;
            // Despite the name, this fill is black with alpha 0, which makes it fully transparent.
            SetClipColorGrey();

            // Replaces the control's context menu with Finish and Cancel items. m_RunItem keeps
            // the Finish item so PenFirstClickEventHandler can enable it. RemoveCropFromCur sets
            // ContextMenu back to null.
            ContextMenu = new ContextMenu();
            MenuItem _menuItem = new MenuItem();
            m_RunItem = _menuItem;
            _menuItem.IsEnabled = false;
            _menuItem.Header = GetString(MLG_CALNOZO.strID.ID_FINISH); //strID_FINISH
            _menuItem.Click += new RoutedEventHandler(OkItem_Click);

            MenuItem _menuItem1 = new MenuItem();
            _menuItem1.Header = GetString(MLG_CALNOZO.strID.ID_CANCEL);
            _menuItem1.Click += new RoutedEventHandler(CancelItem_Click);
            ContextMenu.Items.Add(_menuItem);
            ContextMenu.Items.Add(_menuItem1);
        }

        /// <summary>
        /// Rebuilds the adorner at an existing panel rectangle after a zoom change, so that button
        /// size and focus-line thickness match the new Zoom. BigEventHandler, SmallEventHandler and
        /// FitEventHadler call it with the rectangle read from the old adorner's GetCropRect.
        /// </summary>
        public void ReAddCropToElement(FrameworkElement fel, double Cx, double Cy, double width, double height)
        {
            m_HaveWrite = false;
            if (null != _felCur)
            {
                RemoveCropFromCur();
            }
            // RemoveCropFromCur cleared m_isCrop, so it has to be set again here. Otherwise a
            // pen-mode left press would begin a drag pan while the region is shown.
            m_isCrop = true;

            Rect _clip = new Rect(Cx, Cy, width, height);
            DrawFoucsLine((int)_clip.Left, (int)_clip.Top, (int)(_clip.Left + _clip.Width), (int)(_clip.Top + _clip.Height));

            CancelBtn.Width = BtnWH / Zoom;
            CancelBtn.Height = BtnWH / Zoom;
            m_CancelThickness.Left = _clip.Right - CancelBtn.Width;
            m_CancelThickness.Top = _clip.Bottom + _cipxThumbWidth;
            CancelBtn.Margin = m_CancelThickness;
            m_OkThickness.Left = m_CancelThickness.Left - CancelBtn.Width;
            m_OkThickness.Top = m_CancelThickness.Top;

            OKBtn.Margin = m_OkThickness;

            OKBtn.Width = BtnWH / Zoom;
            OKBtn.Height = BtnWH / Zoom;

            OKBtn.Visibility = Visibility.Visible;
            CancelBtn.Visibility = Visibility.Visible;

            // 获取 AdornerLayer  
            AdornerLayer _layer = AdornerLayer.GetAdornerLayer(fel);
            _clp = new WriteAdorner(fel, _clip, Zoom, mygrid.Width / Zoom, 0.5f * (mygrid.Height / Zoom));
            // RemoveCropFromCur does not touch OKBtn.IsEnabled, so its state still shows whether a
            // stroke was made before the zoom. If one was, the rebuilt adorner's buttons are
            // hidden again, and the Finish item below is enabled.
            if (OKBtn.IsEnabled)
            {
                m_HaveWrite = true;
                _clp.HideBtn(); ;
            }
            else
            {
                OKBtn.IsEnabled = false;
            }

            _clp.OnResize += new EventHandler(OnResizeHandler);
            _clp.AddAutoScrollHandle(true, new AutoScrollHandle(this.AutoScrollHandle));

            double _dLeft = myScrollView.HorizontalOffset / Zoom;
            double _dTop = myScrollView.VerticalOffset / Zoom;
            double _dRight = _dLeft + (mygrid.Width / Zoom);
            double _dBottom = _dTop + (mygrid.Height / Zoom);

            _clp.SetMargn(_dLeft, _dTop, _dRight, _dBottom);
            _layer.Add(_clp);
            _clp.CropChanged += new RoutedEventHandler(CropChanged);
            _felCur = fel;
            SetClipColorGrey();

            ContextMenu = new ContextMenu();
            MenuItem _menuItem = new MenuItem();
            m_RunItem = _menuItem;
            // Finish is enabled exactly when writing was carried over from the previous adorner.
            _menuItem.IsEnabled = m_HaveWrite;
            _menuItem.Header = GetString(MLG_CALNOZO.strID.ID_FINISH); //strID_FINISH
            _menuItem.Click += new RoutedEventHandler(OkItem_Click);

            MenuItem _menuItem1 = new MenuItem();
            _menuItem1.Header = GetString(MLG_CALNOZO.strID.ID_CANCEL);
            _menuItem1.Click += new RoutedEventHandler(CancelItem_Click);

            ContextMenu.Items.Add(_menuItem);
            ContextMenu.Items.Add(_menuItem1);
        }

        /// <summary>
        /// Detaches the four focus-line edges from ImagePanel. DrawFoucsLine calls this before
        /// re-adding them, because a WPF element cannot be added to a panel while it is still a
        /// child of one.
        /// </summary>
        private void RemoveFoucsLine()
        {
            Canvas _cav = ImagePanel;
            _cav.Children.Remove(m_FocusLine.Left);
            _cav.Children.Remove(m_FocusLine.Right);
            _cav.Children.Remove(m_FocusLine.Top);
            _cav.Children.Remove(m_FocusLine.Bottom);
        }

        /// <summary>
        /// Creates the four-edge focus line once, giving every edge the same opaque solid brush.
        /// DrawFoucsLine afterwards only moves the edges and re-adds them.
        /// </summary>
        private void Setm_FocusLine()
        {
            System.Windows.Media.Color _color = new System.Windows.Media.Color
            {
                R = 147,
                G = 183,
                B = 18,
                A = 255
            };

            Brush _brush = new SolidColorBrush(_color);
            m_FocusLine = new FocusLine();
            m_FocusLine.Left.Stroke = _brush;
            m_FocusLine.Right.Stroke = _brush;
            m_FocusLine.Top.Stroke = _brush;
            m_FocusLine.Bottom.Stroke = _brush;
        }

        /// <summary>
        /// Draws the region outline as four separate edges on ImagePanel from panel-unit corners.
        /// The stroke is 4/Zoom thick, so it stays 4 pixels on screen; at Zoom 0.5 that is 8 panel
        /// units.
        /// </summary>
        private void DrawFoucsLine(int iLeft, int iTop, int iRight, int iBottom)
        {
            Canvas _cav = ImagePanel;
            RemoveFoucsLine();
            double _dWidth = 4 / Zoom;

            m_FocusLine.Left.X1 = iLeft;
            m_FocusLine.Left.Y1 = iTop;
            m_FocusLine.Left.X2 = iLeft;
            m_FocusLine.Left.Y2 = iBottom;
            m_FocusLine.Left.StrokeThickness = _dWidth;
            _cav.Children.Add(m_FocusLine.Left);

            m_FocusLine.Right.X1 = iRight;
            m_FocusLine.Right.Y1 = iTop;
            m_FocusLine.Right.X2 = iRight;
            m_FocusLine.Right.Y2 = iBottom;
            m_FocusLine.Right.StrokeThickness = _dWidth;
            _cav.Children.Add(m_FocusLine.Right);

            m_FocusLine.Top.X1 = iLeft;
            m_FocusLine.Top.Y1 = iTop;
            m_FocusLine.Top.X2 = iRight;
            m_FocusLine.Top.Y2 = iTop;
            m_FocusLine.Top.StrokeThickness = _dWidth;
            _cav.Children.Add(m_FocusLine.Top);

            m_FocusLine.Bottom.X1 = iLeft;
            m_FocusLine.Bottom.Y1 = iBottom;
            m_FocusLine.Bottom.X2 = iRight;
            m_FocusLine.Bottom.Y2 = iBottom;
            m_FocusLine.Bottom.StrokeThickness = _dWidth;
            _cav.Children.Add(m_FocusLine.Bottom);
        }

        /// <summary>
        /// Called by the adorner while the region is dragged past the visible edge. It moves
        /// myScrollView by 50 offset units in the requested direction, then hands the adorner the
        /// new visible bounds so it can keep following.
        /// </summary>
        public void AutoScrollHandle(Object sender, AutoScrollEventArgs e)
        {
            //向右和向下自动滚动
            if (!e.Negative)
            {
                if (e.HorizontalSrcoll)
                    myScrollView.ScrollToHorizontalOffset(myScrollView.HorizontalOffset + 50);
                else
                    myScrollView.ScrollToVerticalOffset(myScrollView.VerticalOffset + 50);
            }
            else//向左和向上自动滚动
            {
                if (e.HorizontalSrcoll)
                    myScrollView.ScrollToHorizontalOffset(myScrollView.HorizontalOffset - 50);
                else
                    myScrollView.ScrollToVerticalOffset(myScrollView.VerticalOffset - 50);
            }


            double _dLeft = myScrollView.HorizontalOffset / Zoom;
            double _dTop = myScrollView.VerticalOffset / Zoom;
            double _dRight = _dLeft + (mygrid.Width / Zoom);
            double _dBottom = _dTop + (mygrid.Height / Zoom);

            // Only a live adorner is updated. After RemoveCropFromCur the handler can still be
            // reached through the scroll path, and _clp is then null.
            if (null != _clp)
            {
                _clp.SetMargn(_dLeft, _dTop, _dRight, _dBottom);
            }
        }

        public CalnoZo_ClientR()
        {
            // GetCurResource has to run before the cursor fields are used below.
            this.InitializeComponent();

            this.GetCurResource();
            // Wires the main viewer's scroll and mouse handlers, plus context-menu opening on the
            // overlay viewer. The finalizer detaches the four myScrollView handlers.
            if (null != myScrollView)
            {
                myScrollView.ScrollChanged += new ScrollChangedEventHandler(myScrollView_ScrollChanged);
                myScrollView.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(myScrollView_PreviewMouseLeftButtonUp);
                myScrollView.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(myScrollView_PreviewMouseLeftButtonDown);
                myScrollView.MouseMove += new MouseEventHandler(myScrollView_MouseMove);
                myScrollView2.ContextMenuOpening += new ContextMenuEventHandler(myScrollView2_ContextMenuOpening);
            }


            // These argument objects are created once and then reused and mutated for every raised
            // event, instead of being allocated per event.
            m_tCursor = new Thickness();
            m_OkThickness = new Thickness();
            m_CancelThickness = new Thickness();
            m_fArgs = new CalnoZo_ClientR.FinishArgs();
            m_ViewPoint = new Point();
            m_ResetMarginEventArgs = new ResetMarginEventArgs();
            m_EnabledContextMenuEventArgs = new EnabledContextMenuEventArgs();
            m_MousePenEventArgs = new MousePenEventArgs();
            m_MousePenEventArgs.aPoint = new Point();
            m_InkPolyline = new System.Collections.Generic.List<UIElement>();
            this.myScrollView2.Cursor = m_MousePenCur;
            Setm_FocusLine();
            // Saved for SetMyGradBackGround, which restores this brush whenever the view returns
            // to the fully zoomed-out state.
            m_OldGradBackgroud = mygrid.Background;
            // The initial scroll and grid sizes both come from the grid. The zoom and scroll code
            // treats the grid size as the lower bound for m_ScrollWidth and m_ScrollHeight.
            m_ScrollWidth = mygrid.Width;
            m_ScrollHeight = mygrid.Height;
            m_GradWidth = mygrid.Width;
            m_GradHeight = mygrid.Height;
            // The buttons are moved from ImagePanel to the ImagePanel2 overlay. They must leave
            // ImagePanel first, because an element can belong to only one panel.
            // AddPolyLineToImagePanel relies on them living in ImagePanel2.
            ImagePanel.Children.Remove(OKBtn);
            ImagePanel.Children.Remove(CancelBtn);
            ImagePanel2.Children.Add(OKBtn);
            ImagePanel2.Children.Add(CancelBtn);

        }

        /// <summary>
        /// Removes the four myScrollView handlers that the constructor attached, each guarded by
        /// the same null check.
        /// </summary>
        ~CalnoZo_ClientR()
        {
            // 大法要配对
            if (null != myScrollView)
            {
                myScrollView.ScrollChanged -= new ScrollChangedEventHandler(myScrollView_ScrollChanged);
                myScrollView.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(myScrollView_PreviewMouseLeftButtonUp);
                myScrollView.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(myScrollView_PreviewMouseLeftButtonDown);
                myScrollView.MouseMove -= new MouseEventHandler(myScrollView_MouseMove);
            }
        }

        /// <summary>
        /// Installs on the overlay viewer whatever menu was last given to SetContextMenu. The menu
        /// may be null if SetContextMenu was never called.
        /// </summary>
        void myScrollView2_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ScrollViewer _sc = sender as ScrollViewer;
            _sc.ContextMenu = m_ContextMenu;
        }

        public void SetContextMenu(ContextMenu aMenu)
        {
            m_ContextMenu = aMenu;
        }

        /// <summary>
        /// Returns the control to its initial state. It scrolls both viewers to the origin, clears
        /// the zoom counter, drawing and full-window flags and any buffered ink, re-reads sizes
        /// from the grid, and recomputes the minimum zoom. Example: grid width 960 and panel width
        /// 2000 give 960/2000*0.96 = 0.4608.
        /// </summary>
        public void ReInit()
        {
            m_bOneTime = false;
            myScrollView.ScrollToHorizontalOffset(0);
            myScrollView.ScrollToVerticalOffset(0);
            myScrollView2.ScrollToHorizontalOffset(0);
            myScrollView2.ScrollToVerticalOffset(0);
            m_Zoom_Times = 0;
            m_HaveWrite = false;
            m_bIsDraw = false;
            m_WinIsFull = false;
            m_FullWinMinZoom = 0;
            m_FullWinMinZoomY = 0;
            if (null != m_InkPolyline)
            {
                m_InkPolyline.Clear();
            }
            //重新读值 
            m_ScrollWidth = mygrid.Width;
            m_ScrollHeight = mygrid.Height;
            m_GradWidth = mygrid.Width;
            m_GradHeight = mygrid.Height;
            m_MinZoom = m_ScrollWidth / ImagePanel.Width;
            m_MinZoom *= m_dFullRate;
            Zoom = m_MinZoom;
            m_MinZoomY = m_ScrollHeight / ImagePanel.Height;
            ZoomY = m_MinZoomY;
            // RemoveCropFromCur must run while _clp is still set, because it returns at once when
            // _clp is null. Only afterwards is _clp cleared.
            RemoveCropFromCur();
            // Matching m_PrevZoom to the new Zoom keeps the next ScrollChanged from treating the
            // reset as a zoom change and re-scrolling.
            m_PrevZoom = Zoom;
            _clp = null;

        }

        private WNSystem GetSystem()
        {
            return WNSystem.GetSystem();
        }

        public MLG_CALNOZO Text
        {
            get
            {
                return m_Mlg;
            }
        }

        /// <summary>
        /// Looks up the localized text for sID in the CALNOZO.MLG table and turns the literal
        /// two-character sequences backslash-r and backslash-n into real line breaks. If the lookup
        /// is empty it falls back to the enum member's name, and with no system object it returns
        /// an empty string.
        /// </summary>
        private String GetString(MLG_CALNOZO.strID sID)
        {
            if (GetSystem() != null)
            {
                String _str = GetSystem().GetUIString("CALNOZO.MLG", (int)sID);
                WNUtility.ReplaceString("\\r\\n", "\r\n", ref _str);
                if (!String.IsNullOrEmpty(_str))
                {
                    return _str;
                }
                else
                {
                    return sID.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Judged by the zoom step counter, not by the Zoom value, so it is true only after ReInit,
        /// FitEventHadler or enough zoom-out steps.
        /// </summary>
        public bool ZoomIsMin()
        {
            if (0 == m_Zoom_Times)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Size in screen pixels of the OK and Cancel buttons. Every use divides it by Zoom to get
        /// panel units.
        /// </summary>
        private const double BtnWH = 34.0f;

        /// <summary>
        /// Records a new scroll area size, which also becomes the grid lower bound. With bIsInit
        /// true it also recomputes both minimum zooms as size/panel*0.96 and applies them. Example:
        /// 960 by 720 over a 2000 by 1500 panel gives 0.4608 for both.
        /// </summary>
        public void SetScrollWH(double dWidth, double dHeight, bool bIsInit = false)
        {
            m_ScrollWidth = dWidth;
            m_ScrollHeight = dHeight;
            m_GradWidth = dWidth;
            m_GradHeight = dHeight;
            if (bIsInit)
            {
                m_MinZoom = m_GradWidth / ImagePanel.Width;
                m_MinZoomY = m_GradHeight / ImagePanel.Height;
                m_MinZoom *= m_dFullRate;
                Zoom = m_MinZoom;
                m_MinZoomY *= m_dFullRate;
                ZoomY = m_MinZoomY;
            }

        }

        /// <summary>
        /// Computes the full-window minimum zoom. It first raises the recorded scroll size to at
        /// least the grid size, then scales by 0.96. Example: scroll width 800 with grid width 1000
        /// and panel 2000 first raises m_ScrollWidth to 1000, then gives 1000/2000*0.96 = 0.48.
        /// </summary>
        private void ReCalZoom()
        {
            if (m_ScrollWidth < m_GradWidth)
            {
                m_FullWinMinZoom = m_GradWidth / ImagePanel.Width;
                m_ScrollWidth = m_GradWidth;
            }
            else
            {
                m_FullWinMinZoom = m_ScrollWidth / ImagePanel.Width;
            }
            if (m_ScrollHeight < m_GradHeight)
            {
                m_FullWinMinZoomY = m_GradHeight / ImagePanel.Height;
                m_ScrollHeight = m_GradHeight;
            }
            else
            {
                m_FullWinMinZoomY = m_ScrollHeight / ImagePanel.Height;
            }
            m_FullWinMinZoom *= m_dFullRate;
            m_FullWinMinZoomY *= m_dFullRate;
        }

        /// <summary>
        /// True enters full-window mode and applies the full-window minimum zoom at once. False
        /// leaves full-window mode and, only when zoomed in, recomputes the normal minimums without
        /// changing Zoom. FitEventHadler or a zoom-out step then uses them.
        /// </summary>
        public void ResetZoom(bool bReset)
        {
            if (bReset)
            {
                //设置全部界面的时候需要乘以0.96
                ReCalZoom();

                m_WinIsFull = true;
                Zoom = m_FullWinMinZoom;
                ZoomY = m_FullWinMinZoomY;
            }
            else
            {
                m_WinIsFull = false;
                if (m_Zoom_Times > 0)
                {
                    if (m_ScrollWidth < m_GradWidth)
                    {
                        m_MinZoom = m_GradWidth / ImagePanel.Width;
                        m_ScrollWidth = m_GradWidth;
                    }
                    else
                    {
                        m_MinZoom = m_ScrollWidth / ImagePanel.Width;
                    }
                    if (m_ScrollHeight < m_GradHeight)
                    {
                        m_MinZoomY = m_GradHeight / ImagePanel.Height;
                        m_ScrollHeight = m_GradHeight;
                    }
                    else
                    {
                        m_MinZoomY = m_ScrollHeight / ImagePanel.Height;
                    }

                    m_MinZoom *= m_dFullRate;
                    m_MinZoomY *= m_dFullRate;
                }
            }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set
            {
                // Values below 0.001, including zero and negatives, are replaced by m_MinZoom.
                // This keeps the many divisions by Zoom away from zero or tiny divisors.
                if (value < 0.001)
                {
                    SetValue(ZoomProperty, m_MinZoom);
                }
                else
                {
                    SetValue(ZoomProperty, value);
                }
            }

        }

        public double ZoomY
        {
            get { return (double)GetValue(ZoomPropertyY); }
            set { SetValue(ZoomPropertyY, value); }
        }
        /// <summary>
        /// Set from outside. When true, the wheel zooms instead of scrolling, the big/small cursors
        /// are shown, and myScrollView_ScrollChanged uses the mouse-anchored re-centring path.
        /// </summary>
        public bool IsCtrl = false;
        public bool IsSetViewPoint = false;
        /// <summary>
        /// Zoom value seen at the last ScrollChanged. Setting it to 0 forces the next ScrollChanged
        /// to treat the zoom as changed.
        /// </summary>
        double m_PrevZoom;
        /// <summary>
        /// Last mouse position in ImagePanel coordinates. myScrollView_ScrollChanged uses it to
        /// keep that point under the cursor after a Ctrl zoom.
        /// </summary>
        Point m_ViewPoint;
        /// <summary>
        /// Scrollable extent before the current zoom, used as the denominator when offsets are
        /// rescaled proportionally. It starts at the grid size and is then copied from
        /// ScrollableWidth after each zoom.
        /// </summary>
        private double m_ScrollWidth;
        private double m_ScrollHeight;
        /// <summary>
        /// Grid size taken at init or from SetScrollWH. It is the lower bound that ReCalZoom and
        /// ResetZoom raise the scroll size to.
        /// </summary>
        private double m_GradWidth;
        private double m_GradHeight;

        private MenuItem m_RunItem;

        /// <summary>
        /// Subscribes or unsubscribes a listener that RunSrcollChange notifies after scrolling in
        /// mouse-pen mode.
        /// </summary>
        public void AddOnSrcollChange(bool bAdd, EventHandler SrcollChange)
        {
            if (bAdd)
            {
                OnSrcollChange += new EventHandler(SrcollChange.Invoke);
            }
            else
            {
                OnSrcollChange -= SrcollChange;
            }
        }

        /// <summary>
        /// Notifies listeners only in mouse-pen mode, with null event arguments.
        /// </summary>
        private void RunSrcollChange()
        {
            if (m_RunMode != RunMode.MOUSEPEN)
            {
                return;
            }
            if (OnSrcollChange != null)
            {
                OnSrcollChange.Invoke(this, null);
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes m_GetBackGroundEventHandler.
        /// </summary>
        public void AddOnGetBackGround(bool bAdd, EventHandler GetBackGround)
        {
            if (bAdd)
            {
                m_GetBackGroundEventHandler += new EventHandler(GetBackGround.Invoke);
            }
            else
            {
                m_GetBackGroundEventHandler -= GetBackGround;
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes listeners raised by RunBackgroundChange on zoom, scroll and
        /// mode changes.
        /// </summary>
        public void AddOnBackgroundChange(bool bAdd, EventHandler BackgroundChange)
        {
            if (bAdd)
            {
                OnBackgroundChange += new EventHandler(BackgroundChange.Invoke);
            }
            else
            {
                OnBackgroundChange -= BackgroundChange;
            }
        }

        /// <summary>
        /// Raised before zoom steps, on wheel use and scroll-bar scrolls, and when leaving
        /// mouse-pen mode. Listeners receive null event arguments.
        /// </summary>
        private void RunBackgroundChange()
        {
            if (OnBackgroundChange != null)
            {
                OnBackgroundChange.Invoke(this, null);
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes the receiver of mouse-pen points sent by SendPoint.
        /// </summary>
        public void AddMousePenEventHandle(bool bAdd, MosuePenHandle aMosuePenHandle)
        {
            if (bAdd)
            {
                m_MosuePenHandle += new MosuePenHandle(aMosuePenHandle.Invoke);
            }
            else
            {
                m_MosuePenHandle -= aMosuePenHandle;
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes the listener told when the zoom-in or zoom-out menu item
        /// should be enabled.
        /// </summary>
        public void AddEnabledContextMenuEventHandle(bool bAdd, EnabledContextMenuEventHandle EnabledContextMenu)
        {
            if (bAdd)
            {
                m_EnabledContextMenuEventHandle += new EnabledContextMenuEventHandle(EnabledContextMenu.Invoke);
            }
            else
            {
                m_EnabledContextMenuEventHandle -= EnabledContextMenu;
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes the listener raised when the write region is finished or
        /// cancelled.
        /// </summary>
        public void AddWriteFinishEventHandle(bool bAdd, WriteFinishEventHandle WriteFinish)
        {
            if (bAdd)
            {
                OnWriteFinishWrite += new WriteFinishEventHandle(WriteFinish.Invoke);
            }
            else
            {
                OnWriteFinishWrite -= WriteFinish;
            }
        }

        public delegate void WriteFinishEventHandle(object sender, FinishArgs e);
        private EnabledContextMenuEventHandle m_EnabledContextMenuEventHandle;
        private MosuePenHandle m_MosuePenHandle;
        private EnabledContextMenuEventArgs m_EnabledContextMenuEventArgs;
        private MousePenEventArgs m_MousePenEventArgs;

        /// <summary>
        /// Public delegate field for the clear-mode notification.
        /// </summary>
        public EventHandleClear OnIsClearMode;

        /// <summary>
        /// Subscribes or unsubscribes all three clear-mode mouse forwarders together.
        /// myScrollView's handlers call them only while in clear mode.
        /// </summary>
        public void AddMouseButtonEventHandler(bool bAdd, MouseButtonEventHandler PreviewMouseLeftButtonDown, MouseEventHandler MouseEventHandler, MouseButtonEventHandler PreviewMouseLeftButtonUp)
        {
            if (bAdd)
            {
                this.OnPreviewMouseLeftButtonDown += new MouseButtonEventHandler(PreviewMouseLeftButtonDown.Invoke);
                this.OnMouseEventHandler += new MouseEventHandler(MouseEventHandler.Invoke);
                this.OnPreviewMouseLeftButtonUp += new MouseButtonEventHandler(PreviewMouseLeftButtonUp.Invoke);
            }
            else
            {
                this.OnPreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
                this.OnMouseEventHandler -= MouseEventHandler;
                this.OnPreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Applies a mode chosen on the ink toolbar. Any mode other than mouse-pen first raises a
        /// background change and moves strokes from the ImagePanel2 overlay into ImagePanel, so the
        /// ink stays after the mode switch.
        /// </summary>
        public void ModeChaneEventHandler(object sender, WNInkSubToolBar.ModeChaneArgs e)
        {
            m_RunMode = e.RunMode;
            if (m_RunMode != RunMode.MOUSEPEN)
            {
                RunBackgroundChange();
                AddPolyLineToImagePanel(false);
            }
            switch (m_RunMode)
            {
                case RunMode.CLEAR:
                    myScrollView.Cursor = m_ClearCur;
                    break;
                case RunMode.PEN:
                    this.myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
                    this.myScrollView2.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case RunMode.MOUSEPEN:
                    this.myScrollView.Cursor = m_MousePenCur;
                    this.myScrollView2.Cursor = m_MousePenCur;
                    break;
                default:
                    // In the remaining modes, the hand cursor signals that the content can be
                    // scrolled in either direction.
                    if (myScrollView.ScrollableWidth != 0 || myScrollView.ScrollableHeight != 0)
                    {
                        myScrollView.Cursor = System.Windows.Input.Cursors.Hand;
                    }
                    else
                    {
                        myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                    break;
            }
        }

        # region use for mul cursor
        // 大大的光标的资源的文件的路径  
        private System.IO.Stream m_BigCurStream = null;
        // 小小的光标的资源的文件的路径  
        private System.IO.Stream m_SmallCurStream = null;
        // 清除的大大光标 
        private System.IO.Stream m_ClearCurStream = null;
        //鼠标划线光标
        private System.IO.Stream m_MousePenCurStream = null;

        private Cursor m_BigCur = null;
        private Cursor m_SmallCur = null;
        private Cursor m_ClearCur = null;
        private Cursor m_MousePenCur = null;

        /// <summary>
        /// 获取光标的类型  
        /// </summary>
        /// <param name="aType"></param>
        /// <returns></returns>
        public Cursor GetCursor(CursorTypes aType)
        {
            switch (aType)
            {
                case CursorTypes.PEN:
                    return m_MousePenCur;
                case CursorTypes.BIG:
                    return m_BigCur;
                case CursorTypes.SMALL:
                    return m_SmallCur;
                default:
                    return m_ClearCur;
            }
        }

        /// <summary>
        /// 从资源文件中获取 自定义光标 两种大小不同的光标  
        /// </summary>
        private void GetCurResource()
        {
            // 得到项目资源文件 保存自定义图片的 Folders 下的位置 StrBigIcon 和 strSmallIcon 两个图片所在位置  
            StreamResourceInfo info = Application.GetResourceStream(new Uri("pack://application:,,,/CalnoZo;component/Images/BigCur.cur"));
            m_BigCurStream = info.Stream;
            StreamResourceInfo info2 = Application.GetResourceStream(new Uri("pack://application:,,,/CalnoZo;component/Images/SmallCur.cur"));
            m_SmallCurStream = info2.Stream;
            StreamResourceInfo info3 = Application.GetResourceStream(new Uri("pack://application:,,,/CalnoZo;component/Images/ClearCur.cur"));
            m_ClearCurStream = info3.Stream;
            StreamResourceInfo info4 = Application.GetResourceStream(new Uri("pack://application:,,,/CalnoZo;component/Images/MousePenCur.cur"));
            m_MousePenCurStream = info4.Stream;

            if (null != m_BigCurStream)
                m_BigCur = new Cursor(m_BigCurStream);

            if (null != m_SmallCurStream)
                m_SmallCur = new Cursor(m_SmallCurStream);

            if (null != m_ClearCurStream)
                m_ClearCur = new Cursor(m_ClearCurStream);

            if (null != m_MousePenCurStream)
                m_MousePenCur = new Cursor(m_MousePenCurStream);
        }
        #endregion

        #region 剪切事件的处理
        // 可剪切的 FrameworkElement  
        private WriteAdorner _clp = null;

        // 当前聚焦的可剪切的 FrameworkElement  
        private FrameworkElement _felCur = null;

        #region 清除墨迹委托的声明，事件的声明，参数的声明
        public class ClearArgs : EventArgs
        {
            public bool IsClear;
        }
        public delegate void EventHandleClear(object sender, ClearArgs e);

        #endregion
        #region Drag
        /// <summary>
        /// Pointer position of the pan drag in progress, in myScrollView coordinates. It is null
        /// when no drag is in progress.
        /// </summary>
        Point? m_lastDragPoint = null;
        #endregion

        #region FullSCreen
        /// <summary>
        /// True while a crop adorner is shown. While it is set, left presses do not start a drag
        /// pan and release does not free the mouse capture.
        /// </summary>
        private bool m_isCrop = false;
        #endregion

        #endregion
        /// <summary>
        /// True between a mouse-pen start point and its End point. Move and up events are ignored
        /// while it is false.
        /// </summary>
        private bool m_bIsDraw;
        private bool m_WinIsFull;
        /// <summary>
        /// True while the left button is held in clear mode. Only then are mouse moves forwarded to
        /// OnMouseEventHandler.
        /// </summary>
        private bool m_bClearDown = false;

        private Thickness m_OkThickness;
        private Thickness m_CancelThickness;
        //返回值
        public class FinishArgs : EventArgs
        {
            public bool IsFinish;
        }
        /// <summary>
        /// Reused for every finish notification. IsFinish is set just before each raise: true for
        /// OK, false for cancel.
        /// </summary>
        private FinishArgs m_fArgs;

        /// <summary>
        /// 鼠标跟随点在控件中心的大事件
        /// </summary>
        /// <param name="sender"></param>
        public void BigEventHandler(Object sender, EventArgs e)
        {
            if (Zoom < 1.0)
            {
                ++m_Zoom_Times;
                RunBackgroundChange();
                double _db = Zoom + m_ZoomAddRate;
                double _dh = ZoomY + m_ZoomAddRate;
                if (_db > 1.0)
                {
                    Zoom = 1.00;
                    ZoomY = 1.00;
                }
                else
                {
                    Zoom = _db;
                    ZoomY = _dh;
                }

                EnabledSmallItem(true);
                this.wNInkSubToolBar1.SmallBtn.IsEnabled = true;
                if (IsCtrl)
                {
                    myScrollView.Cursor = m_BigCur;
                }
                if (Zoom >= 1.0)
                {
                    EnabledBigItem(false);
                    this.wNInkSubToolBar1.BigBtn.IsEnabled = false;
                    // Resetting m_PrevZoom makes the following ScrollChanged treat the jump to 1.0
                    // as a zoom change and rescale the offsets.
                    m_PrevZoom = 0;
                }
                if (null != this._clp)
                {
                    Int32Rect _clip = _clp.GetCropRect();
                    ReAddCropToElement(this.ImagePanel, _clip.X, _clip.Y, _clip.Width, _clip.Height);
                }
            }
        }

        /// <summary>
        /// 鼠标跟随点在控件中心的缩小的事件
        /// </summary>
        /// <param name="sender"></param>
        public void SmallEventHandler(Object sender, EventArgs e)
        {
            if (m_Zoom_Times > 0)
            {
                RunBackgroundChange();
                --m_Zoom_Times;
                if (m_Zoom_Times < 0)
                {
                    m_Zoom_Times = 0;
                    FitEventHadler(this, null);
                }
                else
                {
                    EnabledBigItem(true);
                    this.wNInkSubToolBar1.BigBtn.IsEnabled = true;
                    //在缩小的过程中 如果小到一定的值  就控制它为最小
                    double _db = Zoom - m_ZoomAddRate;
                    double _dh = ZoomY - m_ZoomAddRate;
                    if (!m_WinIsFull)
                    {
                        if (_db < m_MinZoom || m_Zoom_Times == 0)
                        {
                            Zoom = m_MinZoom;
                            ZoomY = m_MinZoomY;
                        }
                        else
                        {
                            Zoom = _db;
                            ZoomY = _dh;
                        }
                    }
                    else
                    {
                        if (_db < m_FullWinMinZoom || m_Zoom_Times == 0)
                        {
                            Zoom = m_FullWinMinZoom;
                            ZoomY = m_FullWinMinZoomY;
                        }
                        else
                        {
                            Zoom = _db;
                            ZoomY = _dh;
                        }
                    }


                    if (IsCtrl)
                    {
                        myScrollView.Cursor = m_SmallCur;
                    }
                    // At the last step the zoom-out controls are disabled, the saved background
                    // returns, and in pen mode the cursor again reflects whether scrolling is
                    // possible.
                    if (m_Zoom_Times <= 0)
                    {
                        EnabledSmallItem(false);
                        this.wNInkSubToolBar1.SmallBtn.IsEnabled = false;
                        m_PrevZoom = 0;
                        SetMyGradBackGround();
                        if (m_RunMode == RunMode.PEN)
                        {
                            if (myScrollView.ScrollableWidth != 0 || myScrollView.ScrollableHeight != 0)
                            {
                                myScrollView.Cursor = System.Windows.Input.Cursors.Hand;
                            }
                            else
                            {
                                myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
                            }
                        }
                    }
                    if (null != this._clp)
                    {
                        Int32Rect _clip = _clp.GetCropRect();
                        ReAddCropToElement(this.ImagePanel, _clip.X, _clip.Y, _clip.Width, _clip.Height);
                    }
                }
            }

        }

        /// <summary>
        /// 鼠标跟随点在控件中心的全部缩小的事件
        /// </summary>
        /// <param name="sender"></param>
        public void FitEventHadler(Object sender, EventArgs e)
        {
            if (m_Zoom_Times != 0)
            {
                RunBackgroundChange();
                m_Zoom_Times = 0;
                m_PrevZoom = 0;
                if (!m_WinIsFull)
                {
                    Zoom = m_MinZoom;
                    ZoomY = m_MinZoomY;
                }
                else
                {
                    Zoom = m_FullWinMinZoom;
                    ZoomY = m_FullWinMinZoomY;
                }
                SetMyGradBackGround();
                myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
                EnabledBigItem(true);
                EnabledSmallItem(false);
                this.wNInkSubToolBar1.BigBtn.IsEnabled = true;
                this.wNInkSubToolBar1.SmallBtn.IsEnabled = false;
                if (null != this._clp)
                {
                    Int32Rect _clip = this._clp.GetCropRect();
                    ReAddCropToElement(this.ImagePanel, _clip.X, _clip.Y, _clip.Width, _clip.Height);
                }
            }
        }

        /// <summary>
        /// Mutates the shared argument object and raises it once, so listeners must not keep the
        /// object for later.
        /// </summary>
        private void EnabledSmallItem(bool bEnabled)
        {
            if (null != m_EnabledContextMenuEventHandle)
            {
                m_EnabledContextMenuEventArgs.Enabled = bEnabled;
                m_EnabledContextMenuEventArgs.Name = BtnName.SMALL;
                m_EnabledContextMenuEventHandle(this, m_EnabledContextMenuEventArgs);
            }
        }

        private void EnabledBigItem(bool bEnabled)
        {
            if (null != m_EnabledContextMenuEventHandle)
            {
                m_EnabledContextMenuEventArgs.Enabled = bEnabled;
                m_EnabledContextMenuEventArgs.Name = BtnName.BIG;
                m_EnabledContextMenuEventHandle(this, m_EnabledContextMenuEventArgs);
            }
        }

        /// <summary>
        /// With Ctrl held, the wheel zooms in or out one step around the pointer. In pen mode the
        /// event is left unhandled. In every other mode the overlay ink is first moved into
        /// ImagePanel, a background change is raised, and a Ctrl zoom also marks the wheel event
        /// handled.
        /// </summary>
        void ImagePanel_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (m_RunMode == RunMode.PEN)
            {
                if (IsCtrl)
                {
                    m_ViewPoint.X = e.GetPosition(ImagePanel).X;
                    m_ViewPoint.Y = e.GetPosition(ImagePanel).Y;
                    if (e.Delta > 0)
                    {
                        BigEventHandler(this, null);
                    }
                    else
                    {
                        SmallEventHandler(this, null);
                    }
                }
            }
            else
            {
                AddPolyLineToImagePanel();
                RunBackgroundChange();
                if (IsCtrl)
                {
                    m_ViewPoint.X = e.GetPosition(ImagePanel).X;
                    m_ViewPoint.Y = e.GetPosition(ImagePanel).Y;
                    if (e.Delta > 0)
                    {
                        BigEventHandler(this, null);
                    }
                    else
                    {
                        SmallEventHandler(this, null);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Begins a mouse-pen stroke. Both capture calls direct later mouse events to ImagePanel2.
        /// If the overlay's scroll bars are not yet Auto, this press only switches them to Auto and
        /// returns without starting a stroke.
        /// </summary>
        void ImagePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsCtrl)
                return;
            if (m_RunMode != RunMode.MOUSEPEN)
                return;
            Mouse.Capture(ImagePanel2);
            ImagePanel2.CaptureMouse();
            if (myScrollView2.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto)
            {
                myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                return;
            }
            m_bIsDraw = true;
            // The point is shifted by 6 and 7 screen pixels converted to panel units, to line up
            // with the pen cursor's tip. At Zoom 0.5 the shift is 12 and 14.
            m_MousePenEventArgs.aPoint.X = Mouse.GetPosition(ImagePanel).X + 6 / Zoom;
            m_MousePenEventArgs.aPoint.Y = Mouse.GetPosition(ImagePanel).Y + 7 / Zoom;
            m_MousePenEventArgs.pStatus = WNBaseObject.WNBPointStatus.Start;
            SendPoint();
        }

        /// <summary>
        /// Always records the pointer position as the zoom anchor. After that, it sends a Move
        /// point while a mouse-pen stroke stays inside the panel, or an End point that stops the
        /// stroke at the first point outside.
        /// </summary>
        void ImagePanel_MouseMove(object sender, MouseEventArgs e)
        {
            m_ViewPoint.X = e.GetPosition(ImagePanel).X;
            m_ViewPoint.Y = e.GetPosition(ImagePanel).Y;

            if (IsCtrl && m_RunMode == RunMode.PEN)
            {
                return;
            }
            if (!m_bIsDraw)
                return;
            if (m_RunMode != RunMode.MOUSEPEN)
                return;
            if (myScrollView2.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto)
            {
                myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            m_MousePenEventArgs.aPoint.X = Mouse.GetPosition(ImagePanel).X + 6 / Zoom;
            m_MousePenEventArgs.aPoint.Y = Mouse.GetPosition(ImagePanel).Y + 7 / Zoom;
            if (CheckPoint(m_MousePenEventArgs.aPoint))
            {
                m_MousePenEventArgs.pStatus = WNBaseObject.WNBPointStatus.Move;
            }
            else
            {
                m_MousePenEventArgs.pStatus = WNBaseObject.WNBPointStatus.End;
                m_bIsDraw = false;
            }

            SendPoint();
        }

        /// <summary>
        /// Ends the mouse-pen stroke and releases capture. Clear-mode press tracking is reset
        /// whatever the mode.
        /// </summary>
        void ImagePanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_bClearDown = false;
            ImagePanel2.ReleaseMouseCapture();
            if (!m_bIsDraw)
                return;
            if (m_RunMode != RunMode.MOUSEPEN)
                return;
            if (myScrollView2.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto)
            {
                myScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                myScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            Mouse.Capture(null);
            m_MousePenEventArgs.pStatus = WNBaseObject.WNBPointStatus.End;
            SendPoint();
            m_bIsDraw = false;
        }

        /// <summary>
        /// Leaving the panel also closes an open stroke with an End point, so subscribers never see
        /// a stroke without an end.
        /// </summary>
        void ImagePanel_MouseLeave(object sender, MouseEventArgs e)
        {
            m_bClearDown = false;
            if (m_RunMode != RunMode.MOUSEPEN)
                return;
            if (!m_bIsDraw)
                return;
            m_MousePenEventArgs.pStatus = WNBaseObject.WNBPointStatus.End;
            SendPoint();
            m_bIsDraw = false;
        }

        //设置当前可见区域的中心点
        public void SetViewPoint()
        {
            m_ViewPoint.X = Mouse.GetPosition(ImagePanel).X;
            m_ViewPoint.Y = Mouse.GetPosition(ImagePanel).Y;
        }

        /// <summary>
        /// Sends the current point and status to the mouse-pen subscriber, only while in mouse-pen
        /// mode.
        /// </summary>
        private void SendPoint()
        {
            if (m_RunMode != RunMode.MOUSEPEN)
                return;
            if (null != m_MosuePenHandle)
            {
                m_MosuePenHandle(this, m_MousePenEventArgs);
            }
        }

        /// <summary>
        /// Half-open bounds: 0 is inside, and Width or Height itself is outside. A panel 1000 wide
        /// accepts X from 0 up to, but not including, 1000.
        /// </summary>
        private bool CheckPoint(Point aPoint)
        {
            if (aPoint.X >= 0 && aPoint.X < ImagePanel.Width &&
                aPoint.Y >= 0 && aPoint.Y < ImagePanel.Height)
                return true;
            return false;
        }

        /// <summary>
        /// Moves every stroke element on the ImagePanel2 overlay into ImagePanel, in the same
        /// order, leaving only the OK and Cancel buttons on the overlay. The elements are buffered
        /// in m_InkPolyline because each must leave ImagePanel2 before ImagePanel can accept it.
        /// </summary>
        public void AddPolyLineToImagePanel(bool bRunBackgroundChange = false)
        {
            int _iCount = ImagePanel2.Children.Count;
            if (_iCount > 0)
            {
                for (int index = 0; index < _iCount; index++)
                {
                    if (ImagePanel2.Children[index] != OKBtn && ImagePanel2.Children[index] != CancelBtn)
                        m_InkPolyline.Add(ImagePanel2.Children[index]);
                }
                // Clearing the overlay also removes OKBtn and CancelBtn, which the constructor
                // moved into ImagePanel2, so they are added back to it and stay on top.
                ImagePanel2.Children.Clear();
                ImagePanel2.Children.Add(OKBtn);
                ImagePanel2.Children.Add(CancelBtn);

                for (int index = 0; index < m_InkPolyline.Count; index++)
                {
                    ImagePanel.Children.Add(m_InkPolyline[index]);
                }
                m_InkPolyline.Clear();
            }
            if (bRunBackgroundChange)
            {
                RunBackgroundChange();
            }

        }

        public EventHandler OnBackgroundChange;
        public EventHandler OnSrcollChange;
        private EventHandler m_GetBackGroundEventHandler;
        /// <summary>
        /// Starting minimum zooms, used until ReInit or SetScrollWH computes real ones. The Zoom
        /// setter also falls back to m_MinZoom for tiny values.
        /// </summary>
        private double m_MinZoom = 0.055f;
        private double m_MinZoomY = 0.055f;
        private const double m_MaxZoom = 1.0D;
        /// <summary>
        /// Zoom change per in or out step, on both axes.
        /// </summary>
        private const double m_ZoomAddRate = 0.04f;
        /// <summary>
        /// Width in pixels of the band along the right and bottom edges that the right-button
        /// handler treats as scroll bar.
        /// </summary>
        private const Int32 m_SrcollbarWidth = 18;
        /// <summary>
        /// Scale applied to every computed minimum zoom, so the fitted image fills 96 percent of
        /// the area.
        /// </summary>
        private const double m_dFullRate = 0.96;
        private FocusLine m_FocusLine;
        private const double m_PenIconOffsetX = 6.0f;
        private const double m_PenIconOffsetY = 7.0f;
        private bool m_bOneTime;
        /// <summary>
        /// Number of zoom-in steps above the minimum. Zero means fully zoomed out and decides the
        /// background, the enabled controls and the ScrollChanged path.
        /// </summary>
        private int m_Zoom_Times;
        /// <summary>
        /// True once a stroke has been made in the current write region. Cancel asks for
        /// confirmation only when it is set.
        /// </summary>
        private bool m_HaveWrite;
        private ResetMarginEventArgs m_ResetMarginEventArgs;
        private double m_FullWinMinZoom;
        private double m_FullWinMinZoomY;
        private System.Collections.Generic.List<UIElement> m_InkPolyline;
        private MouseButtonEventHandler OnPreviewMouseLeftButtonDown;
        private MouseButtonEventHandler OnPreviewMouseLeftButtonUp;
        private MouseEventHandler OnMouseEventHandler;
        private WriteFinishEventHandle OnWriteFinishWrite;
        private ContextMenu m_ContextMenu;
        private RunMode m_RunMode;
        private Brush m_OldGradBackgroud;
        public Thickness m_tCursor;
        /// <summary>
        /// 因为订阅的方式不同 所以在触发事件不相同 可能会有冲突
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void myScrollView2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (myScrollView.HorizontalOffset == myScrollView2.HorizontalOffset &&
                myScrollView.VerticalOffset == myScrollView2.VerticalOffset)
                return;
            AddPolyLineToImagePanel(true);
        }

        /// <summary>
        /// Outside pen mode, installs the menu from SetContextMenu. A release within 18 pixels of
        /// the grid's right or bottom edge is marked handled so it is not routed further.
        /// </summary>
        void myScrollView2_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is ScrollViewer)
            {
                ScrollViewer _scr = sender as ScrollViewer;
                if (m_RunMode != RunMode.PEN)
                {
                    this.ContextMenu = m_ContextMenu;
                }

                Point _pos = e.GetPosition(_scr);
                if (_pos.X > mygrid.Width - CalnoZo_ClientR.m_SrcollbarWidth)
                {
                    e.Handled = true;
                }
                else if (_pos.Y > mygrid.Height - CalnoZo_ClientR.m_SrcollbarWidth)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A scroll-bar scroll moves the overlay ink into ImagePanel and raises a background
        /// change. The event is left unhandled.
        /// </summary>
        void myScrollView2_Scroll(object sender, ScrollEventArgs e)
        {
            AddPolyLineToImagePanel();
            RunBackgroundChange();

            e.Handled = false;
        }

        void myScrollView_Scroll(object sender, ScrollEventArgs e)
        {
            return;
        }

        /// <summary>
        /// 设置是否可以使用 ScrollViewer 进行横向和纵向拖动缩放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void myScrollView_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_RunMode == RunMode.CLEAR)
            {
                if (null != OnMouseEventHandler)
                {
                    if (m_bClearDown)
                    {
                        OnMouseEventHandler(this, e);
                        return;
                    }
                }
            }
            if (m_RunMode != RunMode.PEN)
            {
                return;
            }

            if ((null != m_lastDragPoint) && !m_isCrop)
            {
                Point _pos = e.GetPosition(myScrollView);
                double _x = _pos.X - m_lastDragPoint.Value.X;
                double _y = _pos.Y - m_lastDragPoint.Value.Y;
                m_lastDragPoint = _pos;
                // A move along only one axis updates the anchor but returns before scrolling.
                if ((_x == 0) || (_y == 0))
                {
                    return;
                }
                // The offset moves against the pointer so the content follows it. Dragging 20
                // pixels to the right lowers HorizontalOffset by 20. Both viewers get the same
                // values so they stay aligned.
                double _scrollX = myScrollView.HorizontalOffset - _x;
                double _scrollY = myScrollView.VerticalOffset - _y;

                myScrollView.ScrollToHorizontalOffset(_scrollX);
                myScrollView.ScrollToVerticalOffset(_scrollY);
                myScrollView.UpdateLayout();

                myScrollView2.ScrollToHorizontalOffset(_scrollX);
                myScrollView2.ScrollToVerticalOffset(_scrollY);
                myScrollView2.UpdateLayout();
            }
        }

        private MLG_CALNOZO m_Mlg = new MLG_CALNOZO();


        #region myScrollView 滚动到左上角
        /// <summary>
        /// In clear mode, forwards the release and ends the press. Otherwise it ends a drag pan
        /// unless a crop region is active.
        /// </summary>
        void myScrollView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_RunMode == RunMode.CLEAR)
            {
                if (OnPreviewMouseLeftButtonUp != null)
                {
                    OnPreviewMouseLeftButtonUp(this, e);
                }
                m_bClearDown = false;
                return;
            }
            if (!m_isCrop)
            {
                myScrollView.ReleaseMouseCapture();
                m_lastDragPoint = null;
            }

        }

        /// <summary>
        /// In clear mode, marks the button as held and forwards the press. Mouse-pen presses are
        /// left to the panel handlers. In other modes, a press inside the viewport starts a drag
        /// pan, and the hand cursor appears only when not at minimum zoom.
        /// </summary>
        void myScrollView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_RunMode == RunMode.CLEAR)
            {
                m_bClearDown = true;
                if (OnPreviewMouseLeftButtonDown != null)
                {
                    OnPreviewMouseLeftButtonDown(this, e);
                }

                return;
            }
            if (m_RunMode == RunMode.MOUSEPEN)
                return;
            if (!m_isCrop)//进行裁剪的时候不进行对ScrollView操作
            {
                Point _pos = e.GetPosition(myScrollView);
                // Points past the viewport lie over the scroll bars, so they do not start a drag.
                if (_pos.X <= myScrollView.ViewportWidth && _pos.Y < myScrollView.ViewportHeight)
                {
                    if (Zoom != m_MinZoom)
                    {
                        myScrollView.Cursor = System.Windows.Input.Cursors.Hand;
                    }
                    m_lastDragPoint = _pos;
                    Mouse.Capture(myScrollView);
                }
            }
        }

        #endregion

        #region scrollview 滚动条的配置

        /// <summary>
        /// 设置在放大之后 配置scrollview滚动条的位置
        /// </summary>
        void myScrollView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double _dH = 0;
            double _dV = 0;
            // On the first zoom-in step, both viewers are centred on the new scrollable extent,
            // and that extent is recorded as the base for later proportional rescaling.
            if (m_Zoom_Times == 1)
            {
                //在缩小的时候 将scrollview滚动到中心位置
                if (Zoom != m_PrevZoom)
                {
                    if (IsCtrl)
                    {
                        // Example: a scrollable extent of 1200 by 800 scrolls both viewers to 600,
                        // 400.
                        _dH = myScrollView.ScrollableWidth / 2;
                        _dV = myScrollView.ScrollableHeight / 2;
                        myScrollView.ScrollToHorizontalOffset(_dH);
                        myScrollView.ScrollToVerticalOffset(_dV);
                        myScrollView2.ScrollToHorizontalOffset(_dH);
                        myScrollView2.ScrollToVerticalOffset(_dV);
                        myScrollView2.UpdateLayout();
                        // The extent is recorded only when both axes are scrollable, so a zero
                        // never becomes the divisor used in the later rescaling.
                        if (myScrollView.ScrollableWidth != 0 && myScrollView.ScrollableHeight != 0)
                        {
                            m_ScrollWidth = myScrollView.ScrollableWidth;
                            m_ScrollHeight = myScrollView.ScrollableHeight;
                        }
                    }
                    else
                    {
                        _dH = myScrollView.ScrollableWidth / 2;
                        _dV = myScrollView.ScrollableHeight / 2;
                        myScrollView.ScrollToHorizontalOffset(_dH);
                        myScrollView.ScrollToVerticalOffset(_dV);
                        myScrollView2.ScrollToHorizontalOffset(_dH);
                        myScrollView2.ScrollToVerticalOffset(_dV);
                        myScrollView2.UpdateLayout();
                        if (myScrollView.ScrollableWidth != 0 && myScrollView.ScrollableHeight != 0)
                        {
                            m_ScrollWidth = myScrollView.ScrollableWidth;
                            m_ScrollHeight = myScrollView.ScrollableHeight;
                        }
                    }
                }
                m_PrevZoom = Zoom;
            }
            else
            {
                //被控制在中心位置
                if (IsCtrl)
                {
                    if (Zoom != m_PrevZoom)
                    {
                        // With both recorded extents zero there is nothing to scale from, so the
                        // handler stops here. This also skips the adorner update below.
                        if (m_ScrollWidth == 0 && m_ScrollHeight == 0)
                            return;
                        // Arms the mouse-anchor correction for the next ScrollChanged, which fires
                        // because of the scroll made here.
                        m_bOneTime = true;
                        // Keeps the same relative position after a zoom. Example: offset 300 of an
                        // old extent of 600 with a new extent of 1000 gives 500.
                        _dH = (myScrollView.HorizontalOffset / m_ScrollWidth * myScrollView.ScrollableWidth);
                        _dV = (myScrollView.VerticalOffset / m_ScrollHeight * myScrollView.ScrollableHeight);
                        // A result of 0,0 is nudged to 1,1. This makes the scroll actually change,
                        // so the follow-up ScrollChanged that applies the mouse anchor still
                        // fires.
                        if (_dH == 0 && _dV == 0)
                        {
                            _dH = 1;
                            _dV = 1;
                        }
                        myScrollView.ScrollToHorizontalOffset(_dH);
                        myScrollView.ScrollToVerticalOffset(_dV);
                        myScrollView2.ScrollToHorizontalOffset(_dH);
                        myScrollView2.ScrollToVerticalOffset(_dV);
                        myScrollView2.UpdateLayout();
                        if (myScrollView.ScrollableWidth != 0 && myScrollView.ScrollableHeight != 0)
                        {
                            m_ScrollWidth = myScrollView.ScrollableWidth;
                            m_ScrollHeight = myScrollView.ScrollableHeight;
                        }
                    }
                    else
                    {
                        if (m_bOneTime)
                        {
                            Point _ViewPoint = m_ViewPoint;
                            Point _CurPoint = Mouse.GetPosition(ImagePanel);
                            _dH = myScrollView.HorizontalOffset;
                            _dV = myScrollView.VerticalOffset;
                            // Shifts the view by the panel-unit drift between the recorded anchor
                            // and the current pointer, converted to offset units. Example: a drift
                            // of 10 panel units at Zoom 0.5 adds 5.
                            _dH = _dH + (_ViewPoint.X - _CurPoint.X) * Zoom;
                            _dV = _dV + (_ViewPoint.Y - _CurPoint.Y) * Zoom;
                            myScrollView.ScrollToHorizontalOffset(_dH);
                            myScrollView.ScrollToVerticalOffset(_dV);
                            myScrollView2.ScrollToHorizontalOffset(_dH);
                            myScrollView2.ScrollToVerticalOffset(_dV);
                            myScrollView2.UpdateLayout();
                            m_bOneTime = false;
                        }
                    }
                    m_PrevZoom = Zoom;
                }
                else
                {
                    //被控制在左上角
                    if (m_ScrollWidth == 0 && m_ScrollHeight == 0)
                        return;
                    if (Zoom != m_PrevZoom)
                    {
                        // Without Ctrl, the offsets are rescaled proportionally only, with no
                        // mouse anchoring.
                        _dH = (myScrollView.HorizontalOffset / m_ScrollWidth * myScrollView.ScrollableWidth);
                        _dV = (myScrollView.VerticalOffset / m_ScrollHeight * myScrollView.ScrollableHeight);
                        myScrollView.ScrollToHorizontalOffset(_dH);
                        myScrollView.ScrollToVerticalOffset(_dV);
                        myScrollView2.ScrollToHorizontalOffset(_dH);
                        myScrollView2.ScrollToVerticalOffset(_dV);
                        myScrollView2.UpdateLayout();
                        if (myScrollView.ScrollableWidth != 0 && myScrollView.ScrollableHeight != 0)
                        {
                            m_ScrollWidth = myScrollView.ScrollableWidth;
                            m_ScrollHeight = myScrollView.ScrollableHeight;
                        }
                    }
                    m_PrevZoom = Zoom;
                }
            }
            RunSrcollChange();

            //条件重置剪切区域
            if (null != this._clp)
            {
                double _dLeft = myScrollView.HorizontalOffset / Zoom;
                double _dTop = myScrollView.VerticalOffset / Zoom;
                double _dRight = _dLeft + (mygrid.Width / Zoom);
                double _dBottom = _dTop + (mygrid.Height / Zoom);

                _clp.SetMargn(_dLeft, _dTop, _dRight, _dBottom);
            }
            if (m_RunMode == RunMode.PEN)
            {
                if (myScrollView.ScrollableWidth != 0 || myScrollView.ScrollableHeight != 0)
                {
                    myScrollView.Cursor = System.Windows.Input.Cursors.Hand;
                }
                else
                {
                    myScrollView.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }

        }

        /// <summary>
        /// When Ctrl is held, the wheel is consumed here, so the viewer does not scroll while the
        /// wheel is zooming.
        /// </summary>
        void myScrollView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (IsCtrl)
            {
                e.Handled = true;
            }
        }

        #endregion

        private void SetClipColorGrey()
        {
            if (this._clp != null)
            {
                Color color = Colors.Black;
                color.A = 0;
                _clp.Fill = new SolidColorBrush(color);
            }
        }

        /// <summary>
        /// Black at alpha 100 out of 255 gives a partly see-through dark fill. AddCropToElement2
        /// uses it.
        /// </summary>
        private void SetClipColorGray()
        {
            if (this._clp != null)
            {
                Color color = Colors.Black;
                color.A = 100;
                _clp.Fill = new SolidColorBrush(color);
            }
        }

        /// <summary>
        /// Fully transparent fill, applied once writing begins.
        /// </summary>
        private void SetClipColorWhite()
        {
            if (this._clp != null)
            {
                Color color = Colors.White;
                color.A = 0;
                _clp.Fill = new SolidColorBrush(color);
            }
        }

        #region 书写区域
        /// <summary>
        /// 第一次笔迹书写的消息事件
        /// </summary>
        public void PenFirstClickEventHandler(Object sender, EventArgs e)
        {
            if (null != this._clp)
            {
                if (null != m_RunItem)
                {
                    m_RunItem.IsEnabled = true;
                }
                OKBtn.IsEnabled = true;
                SetClipColorWhite();
                this._clp.HideBtn();
                m_HaveWrite = true;
            }
        }

        /// <summary>
        /// Builds an empty, greyed adorner with no buttons, menu or scroll handlers. It is removed
        /// by RemoveCropFromCur2, which also clears _clp.
        /// </summary>
        public void AddCropToElement2(FrameworkElement fel)
        {
            // The previous region is removed with RemoveCropFromCur2. That call skips the button
            // and menu teardown and does not detach the resize or auto-scroll handlers.
            if (null != _felCur)
            {
                RemoveCropFromCur2();
            }
            m_isCrop = true;
            Rect _clip = new Rect(0, 0, 0, 0);

            // 获取 AdornerLayer  
            AdornerLayer _layer = AdornerLayer.GetAdornerLayer(fel);
            _clp = new WriteAdorner(fel, _clip);
            _layer.Add(_clp);
            _felCur = fel;
            SetClipColorGray();

        }

        /// <summary>
        /// Clears the crop flag and removes the adorner from the current element's layer. It leaves
        /// the buttons, menu and handlers as they are.
        /// </summary>
        public void RemoveCropFromCur2()
        {
            m_isCrop = false;
            if (null != _felCur)
            {
                AdornerLayer _layer = AdornerLayer.GetAdornerLayer(_felCur);
                if (null != _clp)
                {
                    _layer.Remove(_clp);
                    _clp = null;
                }
            }
        }
        #endregion

        #region 截屏
        /// <summary>
        /// Hides the buttons, clears the crop flag and the context menu, detaches both adorner
        /// handlers, and removes the adorner. It does nothing when there is no adorner. It also
        /// leaves the focus line on ImagePanel, so finishing or cancelling calls RemoveFoucsLine
        /// after it.
        /// </summary>
        public void RemoveCropFromCur()
        {
            if (null == this._clp)
                return;
            OKBtn.Visibility = Visibility.Hidden;
            CancelBtn.Visibility = Visibility.Hidden;
            m_isCrop = false;
            ContextMenu = null;
            if (null != this._felCur)
            {
                this._clp.AddAutoScrollHandle(false, new AutoScrollHandle(this.AutoScrollHandle));
                if (null != _clp.OnResize)
                {
                    _clp.OnResize -= new EventHandler(OnResizeHandler);
                }
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this._felCur);
                layer.Remove(this._clp);
                this._clp = null;
            }
        }
        /// <summary>
        /// Repositions the buttons and redraws the focus line from the adorner's current rectangle.
        /// Example: a region at X 1000 and width 400 at Zoom 0.5 gives 68-unit buttons, with Cancel
        /// at 1332 and OK at 1264.
        /// </summary>
        private void OnResizeHandler(Object sender, EventArgs e)
        {
            if (null == _clp)
                return;
            double _dWidth = BtnWH / Zoom;
            CancelBtn.Width = _dWidth;
            CancelBtn.Height = _dWidth;
            Int32Rect _clip = _clp.GetCropRect();
            m_CancelThickness.Left = _clip.X + _clip.Width - CancelBtn.Width;
            m_CancelThickness.Top = _clip.Y + _clip.Height + (int)_cipxThumbWidth;

            CancelBtn.Margin = m_CancelThickness;
            m_OkThickness.Left = m_CancelThickness.Left - CancelBtn.Width;
            m_OkThickness.Top = m_CancelThickness.Top;

            OKBtn.Margin = m_OkThickness;

            OKBtn.Width = _dWidth;
            OKBtn.Height = _dWidth;

            DrawFoucsLine(_clip.X, _clip.Y, _clip.X + _clip.Width, _clip.Y + _clip.Height);
        }
        private void RefreshCropImage()
        {
            if (this._clp != null)
            {
                Rect clippingRectangle = this._clp.ClippingRectangle;
            }
        }

        /// <summary>
        /// Returns the region as left, top, right and bottom in panel units, or all zeros when
        /// there is none. Example: X 100 and width 50 give left 100 and right 150.
        /// </summary>
        public void GetFocusRgn(out int left, out int top, out int right, out int bottom)
        {
            left = top = right = bottom = 0;
            if (_clp == null)
                return;
            Int32Rect _clip = _clp.GetCropRect();
            left = _clip.X;
            top = _clip.Y;
            right = _clip.X + _clip.Width;
            bottom = _clip.Y + _clip.Height;
        }

        private void CropChanged(object sender, RoutedEventArgs rea)
        {
            RefreshCropImage();
        }
        #endregion

        #region 第一次书写不可以移动的时候对这两个事件的操作
        /// <summary>
        /// The adorner and buttons are removed before listeners are told the region finished, and
        /// the focus line is erased last.
        /// </summary>
        private void OkItem_Click(object sender, RoutedEventArgs e)
        {
            m_fArgs.IsFinish = true;
            RemoveCropFromCur();
            if (null != OnWriteFinishWrite)
            {
                OnWriteFinishWrite(this, m_fArgs);
            }
            RemoveFoucsLine();
        }

        /// <summary>
        /// Once writing has happened, asks the user to confirm. Answering No keeps the region and
        /// raises nothing. Otherwise it removes the region and raises the finish event with
        /// IsFinish false.
        /// </summary>
        private void CancelItem_Click(object sender, RoutedEventArgs e)
        {
            bool _bIsNeedRm = true;
            if (m_HaveWrite)
            {
                String _strMsg = GetString(MLG_CALNOZO.strID.ID_MESSAGE);
                String _strContent = GetString(MLG_CALNOZO.strID.ID_CANCEL_MSG);
                MessageBoxResult _mbRet = GetSystem().ShowMessageBox(_strContent, _strMsg, MessageBoxButton.YesNo);
                if (MessageBoxResult.No == _mbRet)
                {
                    _bIsNeedRm = false;
                }

            }
            if (_bIsNeedRm)
            {
                m_fArgs.IsFinish = false;
                RemoveCropFromCur();
                if (null != OnWriteFinishWrite)
                {
                    OnWriteFinishWrite(this, m_fArgs);
                }
                RemoveFoucsLine();
            }

        }

        /// <summary>
        /// Same steps as the Finish menu item, triggered by the on-canvas OK button.
        /// </summary>
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            m_fArgs.IsFinish = true;
            RemoveCropFromCur();
            if (null != OnWriteFinishWrite)
            {
                OnWriteFinishWrite(this, m_fArgs);
            }
            RemoveFoucsLine();
        }

        /// <summary>
        /// Same confirm-then-cancel steps as the Cancel menu item, triggered by the on-canvas
        /// Cancel button.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            bool _bIsNeedRm = true;
            if (m_HaveWrite)
            {
                String _strMsg = GetString(MLG_CALNOZO.strID.ID_MESSAGE);
                String _strContent = GetString(MLG_CALNOZO.strID.ID_CANCEL_MSG);
                MessageBoxResult _mbRet = GetSystem().ShowMessageBox(_strContent, _strMsg, MessageBoxButton.YesNo);
                if (MessageBoxResult.No == _mbRet)
                {
                    _bIsNeedRm = false;
                }
            }
            if (_bIsNeedRm)
            {
                m_fArgs.IsFinish = false;
                RemoveCropFromCur();
                if (null != OnWriteFinishWrite)
                {
                    OnWriteFinishWrite(this, m_fArgs);
                }
                RemoveFoucsLine();
            }
        }
        #endregion
    }
}
