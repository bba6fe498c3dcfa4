/*
 * Shows the selected page's image in a scroll viewer, where the user can pan by dragging, zoom in
 * fixed steps or fit the image, and mark a region for recognition. Toolbar, panel, left client and
 * language dialog messages all arrive through one handler, which changes Zoom, reloads the page
 * image or starts crop mode. In crop mode, AddCropToElement places a CroppingAdorner and a context
 * menu, and RunRecog reads the rectangle, removes the crop, runs WNRecogDlg modally and passes a
 * successful result on. The m_isCrop flag turns off panning while a crop is active, and
 * m_ZoomChange makes the next ScrollChanged keep the view position after a zoom step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WNBUtility;
using WelvaDex;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using WNBaseObject;
using System.IO;
using System.Windows.Threading;
using ObroTix;

using WNAIEFunc;
using System.Windows.Media.Effects;

namespace TorviRa
{
    public partial class WNAPage_ClientR : UserControl
    {
        /// <summary>
        /// Returns whatever WNSystem.GetSystem() yields, null included, so callers get the same
        /// value as the static call.
        /// </summary>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
            {
                return WNSystem.GetSystem();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Registered without metadata, so Zoom starts at 0.0 until a fit or a step sets it; the
        /// CHANGE_PAGE branch relies on this to fit the first page, because 0 is below m_ZoomMin.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(WNAPage_ClientR));
        /// <summary>
        /// 縮放比例
        /// </summary>
        public double Zoom
        {
            get
            {
                return (double)GetValue(ZoomProperty);
            }
            set
            {
                SetValue(ZoomProperty, value);
            }
        }


        private ObservableCollection<WNBPageBase> m_PageList = new ObservableCollection<WNBPageBase>();
        /// <summary>
        /// Reference page size in unscaled units: FitImageZoom and FITWIDTH divide the viewer's
        /// actual size by these values to get Zoom.
        /// </summary>
        double m_ClientWidth = 1240;
        double m_ClientHeight = 1754;

        /// <summary>
        /// The active crop adorner and the element it decorates; both are non-null only while a
        /// crop is shown, and RemoveCropFromCur clears them together.
        /// </summary>
        private CroppingAdorner _clp = null;
        private FrameworkElement _felCur = null;
        private Brush _brOriginal = null;

        public MLG_TORVIRA Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// Supplies localized strings by key through its indexer, used here for the context menu
        /// headers.
        /// </summary>
        MLG_TORVIRA m_Mlg = new MLG_TORVIRA();

        /// <summary>
        /// Charset passed to WNRecogDlg; it is set only by an INK_IDENTIFY message with an
        /// EMRecogCharset in Param2 and otherwise keeps its last value.
        /// </summary>
        EMRecogCharset m_CharSet;
        /// <summary>
        /// Last mouse position during a pan drag; it is null when no drag is in progress, so
        /// MouseMove does nothing.
        /// </summary>
        private Point? m_lastDragPoint;
        // 縮放比例
        double m_ZommMax = 1.0;
        /// <summary>
        /// Lower bound for SMALL steps; Zoom values below it (such as the initial 0) trigger a fit
        /// on page change.
        /// </summary>
        double m_ZoomMin = 0.25;
        /// <summary>
        /// True while a crop adorner is active; the mouse handlers then skip panning and the
        /// double-click switch.
        /// </summary>
        bool m_isCrop = false;
        /// <summary>
        /// Set by either Ctrl key and cleared by any key-up or a view mode change; it turns the
        /// mouse wheel into zoom steps.
        /// </summary>
        bool m_IsCtrlDown = false;
        /// <summary>
        /// One args object reused for the BIG and SMALL messages that the mouse wheel sends to this
        /// control's own handler.
        /// </summary>
        ToolBarToClientMsgArgs m_aArgs;
        /// <summary>
        /// Scrollable extents recorded after each zoom reposition, so the next zoom can keep the
        /// same relative scroll position.
        /// </summary>
        double m_PrevScrollWidth = 0;
        double m_PrevScrollHeight = 0;
        /// <summary>
        /// Raised right after a Zoom step so that only the following ScrollChanged repositions the
        /// view, then lowered there.
        /// </summary>
        bool m_ZoomChange = false;


        /// <summary>
        /// Event subscriptions are made only when the system and its event hub exist; otherwise the
        /// control still builds its scroll and mouse wiring.
        /// </summary>
        public WNAPage_ClientR()
        {
            InitializeComponent();
            myScrollView.ScrollChanged += new ScrollChangedEventHandler(myScrollView_ScrollChanged);


            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {

                GetSystem().GetEvent().OnPagesToolbar2ClientMsgSent += new WNBEvent.ToolBar2ClientMsgSent(WNAPage_ClientR_OnPagesToolbar2ClientMsgSent);

                GetSystem().GetEvent().OnViewModeChanged += new WNBEvent.EventViewModeChanged(WNAPage_ClientR_OnViewModeChanged);

                GetSystem().GetEvent().OnCancelCropMode += new EventHandler(WNAPage_ClientR_OnCancelCropMode);
            }

            if(myScrollView !=null)
            {
                myScrollView.ScrollChanged += new ScrollChangedEventHandler(myScrollView_ScrollChanged);
                myScrollView.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(myScrollView_PreviewMouseLeftButtonUp);
                myScrollView.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(myScrollView_PreviewMouseLeftButtonDown);
                myScrollView.MouseMove += new System.Windows.Input.MouseEventHandler(myScrollView_MouseMove);
            }
            // The wheel handler fills only Param1 of this instance before each call, so Param2
            // keeps whatever it held.
            m_aArgs = new ToolBarToClientMsgArgs();
        }


        /// <summary>
        /// Panning: each move scrolls by the opposite of the mouse delta, so the content follows
        /// the cursor. For example, moving right by 10 scrolls the horizontal offset back by 10.
        /// </summary>
        private void myScrollView_MouseMove(object sender, MouseEventArgs e)
        {

            if (m_lastDragPoint.HasValue && !m_isCrop)
            {
                Point posNow = e.GetPosition(myScrollView);

                double dX = posNow.X - m_lastDragPoint.Value.X;
                double dY = posNow.Y - m_lastDragPoint.Value.Y;

                // The stored point is advanced each time, so deltas are per move and not measured
                // from the press point.
                m_lastDragPoint = posNow;

                myScrollView.ScrollToHorizontalOffset(myScrollView.HorizontalOffset - dX);
                myScrollView.ScrollToVerticalOffset(myScrollView.VerticalOffset - dY);
            }

        }

        /// <summary>
        /// Starts a pan only when no crop is active; during a crop the adorner gets the clicks.
        /// </summary>
        private void myScrollView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!m_isCrop)
            {
                // A double click on the page opens it in the ink editor (CalnoZo.WNInkWnd).
                if (e.ClickCount == 2)
                {
                    GetSystem().GetCommand().RunSwitchViewMode(ViewMode.INK);
                    return;
                }
                Point pos = e.GetPosition(myScrollView);
                // Points beyond the viewport width or height lie on the scrollbars, so pressing
                // there leaves normal scrollbar dragging intact.
                if (pos.X <= myScrollView.ViewportWidth && pos.Y < myScrollView.ViewportHeight) //make sure we still can use the scrollbars
                {
                    myScrollView.Cursor = Cursors.Hand;
                    m_lastDragPoint = pos;
                    // Capturing the mouse keeps MouseMove events coming while the cursor leaves
                    // the viewer during a drag.
                    Mouse.Capture(myScrollView);
                }
            }
        }

        /// <summary>
        /// Ends a pan by releasing capture and clearing the drag point, which stops MouseMove from
        /// scrolling.
        /// </summary>
        private void myScrollView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!m_isCrop)
            {
                myScrollView.Cursor = Cursors.Hand;
                myScrollView.ReleaseMouseCapture();
                m_lastDragPoint = null;
            }
        }

    
        void WNAPage_ClientR_OnCancelCropMode(object sender, EventArgs e)
        {
            RemoveCropFromCur();
        }

        /// <summary>
        /// Leaves crop mode: clears the flag, the context menu, the adorner and the global crop
        /// flag. It is also safe to call with no crop active, since the adorner removal is guarded
        /// by _felCur.
        /// </summary>
        private void RemoveCropFromCur()
        {
            m_isCrop = false;

            this.ContextMenu = null;

            if (_felCur != null)
            {
                AdornerLayer aly = AdornerLayer.GetAdornerLayer(_felCur);
                aly.Remove(_clp);
                _felCur = null;
                _clp = null;
            }

            GetSystem().GetGlobalObject().IsCropMode = false;
        }

        /// <summary>
        /// Replaces any existing crop with a new adorner on fel, placed at the center of the
        /// visible area, then adds a Run or Cancel context menu and marks crop and edit-manuscript
        /// mode globally.
        /// </summary>
        private void AddCropToElement(FrameworkElement fel)
        {
            if (_felCur != null)
            {
                RemoveCropFromCur();
            }

           
            double width = this.PageListView.Width;                                
            // Initial rectangle is 40% of the element on each side, starting at 20%, so it is
            // centered on the whole element before the scroll-based repositioning below. For
            // example, 1000 x 2000 gives X 200, Y 400, width 400 and height 800.
            Rect rect = new Rect(fel.ActualWidth * 0.2, fel.ActualHeight * 0.2, fel.ActualWidth * 0.4, fel.ActualHeight * 0.4);

            // ScrollBar
            if (myScrollView.ScrollableHeight != 0)
            {
                // Dividing the offset and the viewport height by Zoom converts them to unscaled
                // image units. For example, with an offset of 100, a height of 600, Zoom 0.5 and a
                // rect height of 400, Y = 200 + 600 - 200.
                rect.Y = myScrollView.VerticalOffset / Zoom + (PageListView.ActualHeight / Zoom) / 2 - rect.Height /2;
                                
            }
            else
            {

                // Without a vertical scrollbar, the image is centered vertically; for example, an
                // image height of 1000 with a rect height of 400 gives Y = 300.
                rect.Y = ImageFull.ActualHeight / 2 - rect.Height / 2;
            }

            if (myScrollView.ScrollableWidth != 0)
            {
                rect.X = myScrollView.HorizontalOffset / Zoom + (PageListView.ActualWidth / Zoom) / 2 - rect.Width / 2;
            }
            else
            {

                rect.X = ImageFull.ActualWidth / 2 - rect.Width / 2;
            }

            // The adorner needs fel's adorner layer; double-click on it runs recognition directly,
            // like the Run menu item.
            AdornerLayer aly = AdornerLayer.GetAdornerLayer(fel);
            _clp = new CroppingAdorner(fel, rect);
            _clp.OnMouseDoubleClick += new MouseButtonEventHandler(_clp_OnMouseDoubleClick);
            aly.Add(_clp);

            _clp.CropChanged += new RoutedEventHandler(CropChanged);
            _felCur = fel;            

            // The fill is set after the adorner is created, since SetClipColorGrey does nothing
            // while _clp is null.
            SetClipColorGrey();


            //ContextMenu
            this.ContextMenu = new ContextMenu();

            MenuItem run = new MenuItem();
            run.Header = Text["ID_RUNRECOG"];
            run.Click += new RoutedEventHandler(RunItem_Click);

            MenuItem cancel = new MenuItem();
            cancel.Header = Text["ID_CANCELRECOG"];
            cancel.Click += new RoutedEventHandler(CancelItem_Click);

            this.ContextMenu.Items.Add(run);
            this.ContextMenu.Items.Add(cancel);

            // Other components read IsCropMode; RemoveCropFromCur sets it back to false.
            GetSystem().GetGlobalObject().IsCropMode = true;
            GetSystem().GetGlobalObject().CurrentPageMode = PageModeSelected.EDIT_MANUSCRIPT;


            this.m_isCrop = true;
        }

      
        void _clp_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {            
            RunRecog();
        }

        /// <summary>
        /// Does nothing without an active crop. Otherwise it reads the crop rectangle, then leaves
        /// crop mode, since RemoveCropFromCur nulls _clp and the rectangle must be taken first.
        /// </summary>
        private void RunRecog()
        {

            if (_clp == null)
                return;
            Int32Rect irc = _clp.GetCropRect();

            RemoveCropFromCur();

            WNBRectangle rtg = new WNBRectangle();
            // Crop coordinates are doubled into the recognition rectangle; for example, X 100 and
            // width 50 give left 200 and right 300.
            rtg.left = irc.X * 2;
            rtg.top = irc.Y * 2;
            rtg.right = (irc.X + irc.Width) * 2;
            rtg.buttom = (irc.Y + irc.Height) * 2;

            WNRecogDlg dlg = new WNRecogDlg(GetSystem().GetGrobalFileSystem().SelectedNote.ID,
                                            GetSystem().GetGrobalFileSystem().SelectedPage.ID,
                                            rtg, m_CharSet);
            
            //把Owner找出來
            DependencyObject dobj = VisualTreeHelper.GetParent(this);
            // Walks up the visual tree to the hosting Window, which becomes the dialog owner and
            // sets its size.
            while (!(dobj is Window))
            {
                dobj = VisualTreeHelper.GetParent(dobj);
            }
            Window wpf = dobj as Window;
            dlg.Owner = wpf;
            dlg.Width = wpf.ActualWidth;
            dlg.Height = wpf.ActualHeight;
                        
            // Blocks until the dialog closes; only a NoError result is passed on for editing.
            dlg.ShowDialog();
            
         
            if (WNRecogDlg.RecogErr.NoError == dlg.m_rSuccess)
            {
                GetSystem().GetCommand().RunEditRecogResult(dlg.m_wResult);
            }
        }


        void CancelItem_Click(object sender, RoutedEventArgs e)
        {            
            RemoveCropFromCur();
        }

        void RunItem_Click(object sender, RoutedEventArgs e)
        {
            RunRecog();
        }

        /// <summary>
        /// Black with alpha 110 out of 255 gives a translucent dark fill, roughly 43% opaque.
        /// </summary>
        private void SetClipColorGrey()
        {                        
            if (_clp != null)
            {
                Color cr = Colors.Black;
                cr.A = 110;
                _clp.Fill = new SolidColorBrush(cr);
            }
        }

       
        void CropChanged(object sender, RoutedEventArgs rea)
        {
            RefreshCropImage();
        }

        private void RefreshCropImage()
        {
            if (_clp != null)
            {
                Int32Rect irc = _clp.ClippingRectangle;

            }
        }

        /// <summary>
        /// Picks the smaller of the height and width ratios, so the whole reference page fits. For
        /// example, 877 x 620 gives 877/1754 = 0.5 and 620/1240 - 0.01 = 0.49, so Zoom becomes
        /// 0.49.
        /// </summary>
        private void FitImageZoom()
        {
            double zoom = 0;
            double zoom2 = 0;
            double height = PageListView.ActualHeight;
            double width = PageListView.ActualWidth;
            zoom = height/m_ClientHeight;
            zoom2 = width/m_ClientWidth - 0.01;

            if (zoom < zoom2)
                Zoom = zoom;
            else
                Zoom = zoom2;
        }

        /// <summary>
        /// Event viewMode change
        /// </summary>
        void WNAPage_ClientR_OnViewModeChanged(object sender, WelvaDex.ViewModeChangedArgs e)
        {
            // Ctrl state is reset on any mode change, so a key-up missed while another view had
            // focus does not leave wheel zoom on.
            m_IsCtrlDown = false;
            if (e.Current == ViewMode.PAGE_EDIT)
            {
                FitImageZoom();

                // Load Image
                WNBPageBase page = GetSystem().GetGrobalFileSystem().SelectedPage;
                if (page != null && !String.IsNullOrEmpty(page.PageResizeFile))
                {
                    if (File.Exists(page.PageResizeFile))
                    {
                        try
                        {
                            // The file is read fully into memory and the stream is rewound to 0;
                            // without the rewind the decoder would start reading at the end of the
                            // written data.
                            MemoryStream ms = new MemoryStream();
                            BitmapImage bi = new BitmapImage();

                            // 先把 zip load 進 memory steram
                            byte[] bPagezip = System.IO.File.ReadAllBytes(page.PageResizeFile);
                            ms.Write(bPagezip, 0, bPagezip.Length);
                            ms.Position = 0;

                            bi.BeginInit();
                            bi.StreamSource = ms;
                            bi.EndInit();

                            ImageFull.Source = bi;

                            // A full garbage collection is forced after the new image is assigned.
                            GC.Collect();
                            GC.WaitForFullGCComplete();
                            GC.Collect();

                        }
                        catch (Exception ex)
                        {
                            // Read or decode failures leave no image shown and are logged, instead
                            // of reaching the event source.
                            ImageFull.Source = null;

                            GetSystem().WriteLog("TorviRa",LOG_LEVEL.ERROR,"WNAPage_ClientR_OnViewModeChanged: Load PageFile Error" + ex.Message);
                        }
                    }
                }
            }
            else
            {
                ImageFull.Source = null;
            }
        }

        void WNAPage_ClientR_OnPagesToolbar2ClientMsgSent(object sender, ToolBarToClientMsgArgs e)
        {
            // Only these senders may change the zoom or run recognition; the wheel handler passes
            // this control so it can reach the BIG and SMALL branches.
            if (sender is WNAPage_SubToolBar || sender is WNAPage_Panel ||sender is WNAPage_ClientR)
            {
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.FITWIDTH)
                {                   
                    double width = this.PageListView.ActualWidth;
                    // Fits the width only, with a 0.02 margin, and re-enables both zoom buttons;
                    // for example, a width of 1240 gives Zoom 0.98.
                    Zoom = width / m_ClientWidth - 0.02;
                    GetSystem().GetGlobalObject().EnabledIsZoomIn(true);
                    GetSystem().GetGlobalObject().EnabledIsZoomOut(true);
                }
                                
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.FITIMG)
                {
                    GetSystem().GetGlobalObject().EnabledIsZoomIn(true);
                    GetSystem().GetGlobalObject().EnabledIsZoomOut(true);
                    FitImageZoom();
                    
                }
                
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.BIG)
                {
                    // A step of 0.05 is taken only if it stays within m_ZommMax. Zoom-out is then
                    // re-enabled, and zoom-in is disabled once one more step would pass the
                    // maximum.
                    if (Zoom + 0.05 <= m_ZommMax)
                    {
                        // 造成 myScrollView_ScrollChanged Function
                        Zoom += 0.05;
                        m_ZoomChange = true;

                        GetSystem().GetGlobalObject().EnabledIsZoomOut(true);
                        if (Zoom + 0.05 > m_ZommMax)
                        {
                            GetSystem().GetGlobalObject().EnabledIsZoomIn(false);
                        }
                    }
                }
                
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.SMALL)
                {
                    // Mirror of BIG: a step is taken only if it stays at or above m_ZoomMin, and
                    // zoom-out is disabled once one more step would go below it.
                    if (Zoom - 0.05 >= m_ZoomMin)
                    {
                        // 造成 myScrollView_ScrollChanged Function
                        Zoom -= 0.05;
                        m_ZoomChange = true;

                        GetSystem().GetGlobalObject().EnabledIsZoomIn(true);
                        if (Zoom - 0.05 < m_ZoomMin)
                        {
                            GetSystem().GetGlobalObject().EnabledIsZoomOut(false);
                        }
                    }
                }
                
                
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.RUNRECOG)
                {
                    RunRecog();
                }
            }

            // Page 換 
            if (sender is WNAPage_ClientL)
            {
                // A page change fits the zoom only while Zoom is below the minimum, such as the
                // initial 0; otherwise the user's zoom is kept.
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.CHANGE_PAGE)
                {
                    if (Zoom < m_ZoomMin)
                        FitImageZoom();

                    // Load Image
                    WNBPageBase page = GetSystem().GetGrobalFileSystem().SelectedPage;
                    if (page != null)
                    {
                        if (!String.IsNullOrEmpty(page.PageResizeFile))
                        {
                            if (File.Exists(page.PageResizeFile))
                            {
                                try
                                {
                                    MemoryStream ms = new MemoryStream();
                                    BitmapImage bi = new BitmapImage();

                                    // 先把 zip load 進 memory steram
                                    byte[] bPagezip = System.IO.File.ReadAllBytes(page.PageResizeFile);
                                    ms.Write(bPagezip, 0, bPagezip.Length);
                                    ms.Position = 0;

                                    bi.BeginInit();
                                    bi.StreamSource = ms;
                                    bi.EndInit();

                                    ImageFull.Source = bi;

                                    GC.Collect();
                                    GC.WaitForFullGCComplete();
                                    GC.Collect();

                                }
                                catch (Exception ex)
                                {
                                    ImageFull.Source = null;

                                    GetSystem().WriteLog("TorviRa",LOG_LEVEL.ERROR,"WNAPage_ClientR_OnPagesToolbar2ClientMsgSent: Load PageFile Error" + ex.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        // No selected page clears the image; a page with a missing or empty resize
                        // file leaves the previous image in place.
                        ImageFull.Source = null;
                    }
                }

                // Focus moving to the left client ends any active crop.
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.GOTFOCUS)
                {
                    RemoveCropFromCur();
                }
            }

            
            if (sender is WNALanguageDlg)
            {
                // Any message from the language dialog first asks all listeners, this control
                // included, to leave crop mode.
                GetSystem().GetEvent().NotifyCancelCropMode(this);
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.INK_IDENTIFY)
                {
                    if (e.Param2 is EMRecogCharset)
                    {
                        m_CharSet = (EMRecogCharset)e.Param2;
                    }
                    // Any charset other than MyScript starts a manual crop over the page image;
                    // MyScript runs recognition on the whole selected page, with no crop.
                    if (m_CharSet != EMRecogCharset.MyScript)//語言框選辨識
                    {
                        AddCropToElement(ImageFull);
                        // _clp was just created by AddCropToElement, so this stores the grey fill
                        // set there.
                        _brOriginal = _clp.Fill;
                        RefreshCropImage();
                    }
                    else//myscript辨識
                    {
                        WNAIEFunc.MyScripts.RunMyScriptRecog(GetSystem().GetGrobalFileSystem().SelectedPage.ID);                        
                    }      
                }
            }
        }        

        void myPageClient_GotFocus(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetGlobalObject() != null)
            {
                GetSystem().GetGlobalObject().CurrentPageMode = PageModeSelected.EDIT_MANUSCRIPT;
            }
        }

        /// <summary>
        /// After a zoom step, keeps the view at the same relative position. From the top-left
        /// corner it centers the view; otherwise it scales each offset by the new-to-old scrollable
        /// ratio. For example, an offset of 300 of 600 with a new extent of 800 becomes 400.
        /// </summary>
        void myScrollView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (m_ZoomChange)
            {
                // m_Zoom change 確保 ScrollView是 already load 
                if (myScrollView.HorizontalOffset == 0 && myScrollView.VerticalOffset == 0)
                {
                    double width = myScrollView.ScrollableWidth / 2;
                    double height = myScrollView.ScrollableHeight / 2;
                    myScrollView.ScrollToHorizontalOffset(width);
                    myScrollView.ScrollToVerticalOffset(height);
                    m_PrevScrollWidth = myScrollView.ScrollableWidth;
                    m_PrevScrollHeight = myScrollView.ScrollableHeight;
                }
                else
                {
                    double width = myScrollView.ScrollableWidth / 2;
                    double height = myScrollView.ScrollableHeight / 2;

                    // A zero previous extent would divide by zero, so the centered value is used
                    // instead.
                    if (m_PrevScrollWidth != 0)
                        width = myScrollView.HorizontalOffset / m_PrevScrollWidth * myScrollView.ScrollableWidth;
                    if (m_PrevScrollHeight != 0)
                        height = myScrollView.VerticalOffset / m_PrevScrollHeight * myScrollView.ScrollableHeight;

                    myScrollView.ScrollToHorizontalOffset(width);
                    myScrollView.ScrollToVerticalOffset(height);
                    m_PrevScrollWidth = myScrollView.ScrollableWidth;
                    m_PrevScrollHeight = myScrollView.ScrollableHeight;
                }
                // Cleared so that later scrolls by the user are not repositioned.
                m_ZoomChange = false;
            }
        }

        private void myPageClient_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                m_IsCtrlDown = true;
            }
        }

        private void myPageClient_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key release clears the flag, not only Ctrl.
            m_IsCtrlDown = false;
        }

        private void myPageClient_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // With Ctrl held, the wheel sends zoom steps through the same handler as the toolbar,
            // and the event is marked handled so the viewer does not also scroll.
            if (m_IsCtrlDown)
            {
                if (e.Delta > 0)
                {
                    m_aArgs.Param1 = TOOLBARMsg.BIG;
                    WNAPage_ClientR_OnPagesToolbar2ClientMsgSent(this, m_aArgs);
                }
                else
                {
                    m_aArgs.Param1 = TOOLBARMsg.SMALL;
                    WNAPage_ClientR_OnPagesToolbar2ClientMsgSent(this, m_aArgs);
                }
                e.Handled = true;
            }
        }
    }
}
