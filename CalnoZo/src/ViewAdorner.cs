/*
 * Draws a crop selection over a UI element: a tinted mask with a clear square hole, four corner
 * thumbs that resize the hole and a transparent thumb inside it that moves it. Each drag updates
 * the mask's interior rectangle, repositions the thumbs through SetThumbs and raises the bubbling
 * CropChanged event. The interior rectangle lives only in the mask and is the shared state that
 * every method reads. GetCropRect and BpsCrop turn it into device pixels with the screen DPI read
 * once by the static constructor, and BpsCrop also renders the element and cuts out that region.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;

namespace CalnoZo
{
    public class ViewAdorner : Adorner
    {
        #region Private Var
        
        //Variable size change
        int m_MaxSize = 210;
        /// <summary>
        /// Together with m_MaxSize above, these bound the side length in element units that a
        /// corner drag can produce; both are divided by the zoom factor once at construction.
        /// </summary>
        int m_MinSize = 20;
        /// <summary>
        /// Runs before the thumbs are built, so the corner thumbs get the scaled size. Example:
        /// ZoomSize 2 turns 210, 20 and 10 into 105, 10 and 5; the int casts truncate.
        /// </summary>
        private void Set_cpxThumbSize(double ZoomSize)
        {
            m_MaxSize = (int)(m_MaxSize / ZoomSize);
            m_MinSize = (int)(m_MinSize / ZoomSize);
            _cpxThumbWidth = (int)(_cpxThumbWidth / ZoomSize);
        }
        /// <summary>
        /// Side length of each corner thumb, and also the inset kept between the move thumb and the
        /// crop edges.
        /// </summary>
        private int _cpxThumbWidth = 10;
        private PuncturedRectS _prCropMask;
        private Canvas _cnvThumbs;
        private CropThumb _crtTopLeft, _crtTopRight, _crtBottomLeft, _crtBottomRight;
        private MoveThumb _crtAll;

        /// <summary>
        /// Fills the crop interior so that a drag anywhere inside moves the crop instead of
        /// resizing it.
        /// </summary>
        private class MoveThumb : Thumb                //Thumb
        {
            int _cpx, _cpy;
            internal MoveThumb(int cpx, int cpy)
            {
                _cpx = cpx;
                _cpy = cpy;
            }
            protected override Visual GetVisualChild(int index)
            {
                return null;
            }
            protected override void OnRender(DrawingContext drawingContext)
            {
                // A transparent brush, unlike a null one, still takes hits in WPF, so the whole
                // rectangle catches the mouse while drawing nothing visible.
                drawingContext.DrawRoundedRectangle(Brushes.Transparent, null, new Rect(new System.Windows.Size(_cpx, _cpy)), 1, 1);
            }
            internal void SetPos(System.Windows.Rect rctNew)
            {
                if (!rctNew.IsEmpty)
                {
                    // Canvas gives Left priority over Right and Top over Bottom, so the position
                    // comes from the top-left corner.
                    Canvas.SetTop(this, rctNew.Top);
                    Canvas.SetLeft(this, rctNew.Left);
                    Canvas.SetRight(this, rctNew.Right);
                    Canvas.SetBottom(this, rctNew.Bottom);
                    _cpx = (int)rctNew.Width;
                    _cpy = (int)rctNew.Height;
                }
            }
        }
        /// <summary>
        /// Small white square with a black border that sits on one corner of the crop rectangle.
        /// </summary>
        private class CropThumb : Thumb
        {
            int _cpx;
            internal CropThumb(int cpx)
            {
                _cpx = cpx;
            }
            protected override Visual GetVisualChild(int index)
            {
                return null;
            }
            protected override void OnRender(DrawingContext drawingContext)
            {
                drawingContext.DrawRoundedRectangle(Brushes.White, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1), new Rect(new System.Windows.Size(_cpx, _cpx)), 1, 1);
            }
            internal void SetPos(double x, double y)
            {
                // Centers the square on the given corner point; _cpx / 2 is integer division, so a
                // width of 5 shifts by 2.
                Canvas.SetTop(this, y - _cpx / 2);
                Canvas.SetLeft(this, x - _cpx / 2);
            }
        }
        private VisualCollection _vc;



        #endregion
        #region Public Var

        /// <summary>
        /// Bubbles from this adorner after every resize or move made through a thumb.
        /// </summary>
        public static readonly RoutedEvent CropChangedEvent = EventManager.RegisterRoutedEvent("CropChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ViewAdorner));
        public event RoutedEventHandler CropChanged
        {
            add { AddHandler(CropChangedEvent, value); }
            remove { RemoveHandler(CropChangedEvent, value); }
        }
        /// <summary>
        /// In element units, not pixels; GetCropRect gives the pixel version.
        /// </summary>
        public Rect ClippingRectangle { get { return _prCropMask.RectInteriors; } }
        public static DependencyProperty FillProperty = Shape.FillProperty.AddOwner(typeof(ViewAdorner));
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
        static void FillPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Called by the property system with any dependency object the metadata applies to,
            // hence the type check.
            var qc = d as ViewAdorner;
            if (qc != null)
            {
                qc._prCropMask.Fill = (Brush)args.NewValue;
            }
        }
        public  event MouseButtonEventHandler OnMouseDoubleClick;
        #endregion
        #region fuction
        /// <summary>
        /// Screen DPI, read once for the process and used both to convert units to pixels and as
        /// the render DPI in BpsCrop.
        /// </summary>
        static double s_dpiX, s_dpiY;
          static ViewAdorner()
        {
            Color clr = System.Windows.Media.Colors.Red;
            // A Graphics for a zero window handle reads the screen's DPI.
            System.Drawing.Graphics xg = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            s_dpiX = xg.DpiX;
            s_dpiY = xg.DpiY;
            // Alpha 80 of 255 makes the default mask a translucent red.
            clr.A = 80;
            // The default value never passes through FillPropChanged, which is why the constructor
            // copies Fill into the mask itself.
            FillProperty.OverrideMetadata(typeof(ViewAdorner), new PropertyMetadata(new SolidColorBrush(clr), FillPropChanged));
        }
        public ViewAdorner(UIElement adornedElement, System.Windows.Rect rcInit, double ZoomSize) : base(adornedElement)
        {
            // Must run before BuildCorner, which sizes each corner thumb from _cpxThumbWidth.
            Set_cpxThumbSize(ZoomSize);//Size Change

            // The mask is added before the thumb canvas so the thumbs render on top of it.
            _vc = new VisualCollection(this);
            _prCropMask = new PuncturedRectS();
            // Lets clicks pass through the tint to the thumbs and the element below.
            _prCropMask.IsHitTestVisible = false;
            _prCropMask.RectInteriors = rcInit;
            _prCropMask.Fill = Fill;
            _vc.Add(_prCropMask);
            _cnvThumbs = new Canvas();
            _cnvThumbs.HorizontalAlignment = HorizontalAlignment.Stretch;
            _cnvThumbs.VerticalAlignment = VerticalAlignment.Stretch;
            _vc.Add(_cnvThumbs);
            BuildCorner(ref _crtTopLeft, Cursors.SizeNWSE);
            BuildCorner(ref _crtTopRight, Cursors.SizeNESW);
            BuildCorner(ref _crtBottomLeft, Cursors.SizeNESW);
            BuildCorner(ref _crtBottomRight, Cursors.SizeNWSE);
            // Built after the mask's interior is set, because its starting size is taken from it.
            BuildMoveCorner(ref _crtAll, Cursors.Hand);
            
            _crtAll.DragDelta += _crtAll_DragDelta;
            _crtAll.MouseDoubleClick += _crtAll_MouseDoubleClick;
            _crtBottomLeft.DragDelta += HandleBottomLeft;
            _crtBottomRight.DragDelta += HandleBottomRight;
            _crtTopLeft.DragDelta += HandleTopLeft;
            _crtTopRight.DragDelta += HandleTopRight;
            FrameworkElement fel = adornedElement as FrameworkElement;
            if (fel != null)
            {
                // Keeps the crop inside the element when the element shrinks.
                fel.SizeChanged += AdornedElement_SizeChanged;
            }
        }

        private void _crtAll_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Forwards a double click on the move thumb, with that thumb as sender.
            if (OnMouseDoubleClick != null)
            {
                OnMouseDoubleClick(sender, e);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
}

        /// <summary>
        /// Resizes the crop as a square. drcL and drcT say how much of dx and dy shifts the left
        /// and top edges, and drcW and drcH say how much of them changes width and height. The
        /// width alone drives the size, and the height is set equal to it, clamped to m_MinSize and
        /// m_MaxSize. Example for bottom-right (0,0,1,1), rect 10,10,50,50, dx 5, dy 0: dy becomes
        /// 5, width becomes 55, and the result is 10,10,55,55.
        /// </summary>
        private void HandleThumb(double drcL, double drcT, double drcW, double drcH, double dx, double dy)
        {
            Rect rc = _prCropMask.RectInteriors;
            // Limits the step so the width would reach zero rather than go negative; for left-side
            // thumbs drcW is -1, so dx is capped at the current width.
            if (rc.Width + drcW * dx < 0)
            {
                dx = -rc.Width / drcW;   // "min size"
            }
            if (rc.Height + drcH * dy < 0)
            {
                dy = -rc.Height / drcH;   // "min size"
            }
            // A purely horizontal or vertical drag borrows the other axis, so both edges at a
            // corner move together.
            if (dx == 0)
            {
                dx = dy;
            }
            if (dy == 0)
            {
                dy = dx;
            }
            // A step of one unit or more is allowed only while the width is not above the maximum;
            // otherwise the drag step is dropped.
            if (dx >= 1)
            {
                if(rc.Width <= m_MaxSize)
                {
                    double width = rc.Width + drcW * dx;
                    if(width < m_MinSize)
                    {
                        rc = new System.Windows.Rect(rc.Left + drcL * dx, rc.Top + drcT * dy, m_MinSize, m_MinSize);
                    }
                    else
                    {
                        if(width > m_MaxSize)
                            width = m_MaxSize;
                        // Example for top-left (1,1,-1,-1), rect 10,10,50,50, dx 5, dy 3: width
                        // becomes 45, and the result is 15,13,45,45.
                        rc = new System.Windows.Rect(rc.Left + drcL * dx, rc.Top + drcT * dy, width, width);  //Zoom In Size Check
                    }
                }
                else
                    return;          
            }
            else
            {
                // Smaller steps, including negative ones, proceed only while the width has not
                // fallen below the minimum.
                if(rc.Width >= m_MinSize)
                {
                    double width = rc.Width + drcW * dx;
                    if (width < m_MinSize)
                    {
                        rc = new System.Windows.Rect(rc.Left + drcL * dx, rc.Top + drcT * dy, m_MinSize, m_MinSize);
                    }
                    else
                    {
                        if (width > m_MaxSize)
                            width = m_MaxSize;
                        rc = new System.Windows.Rect(rc.Left + drcL * dx, rc.Top + drcT * dy, width, width);  //Zoom Out
                    }
                }
                else
                    return;
            }
            // Passing true asks SetThumbs to also resize the move thumb to the new interior.
            _prCropMask.RectInteriors = rc;
            SetThumbs(_prCropMask.RectInteriors, true);
            this.RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
        }
        /// <summary>
        /// Moves the crop by the drag delta without changing its size or keeping it inside the
        /// element.
        /// </summary>
        private void HandleThumb(double dx, double dy)
        {
            Rect rc = _prCropMask.RectInteriors;
            rc = new System.Windows.Rect(rc.Left + dx, rc.Top + dy, rc.Width, rc.Height);
            _prCropMask.RectInteriors = rc;
            SetThumbs(_prCropMask.RectInteriors);
            this.RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
        }
        private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)   // non-CropThumb may "transfer" focus to CropControl
            {
                // The left edge follows dx and the width shrinks by it; dy only matters when dx is
                // zero.
                HandleThumb(1, 0, -1, 1, args.HorizontalChange, args.VerticalChange);
            }
        }
        private void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                HandleThumb(0, 0, 1, 1, args.HorizontalChange, args.VerticalChange);
            }
        }
        /// <summary>
        /// Moves are taken only from a MoveThumb.
        /// </summary>
        private void _crtAll_DragDelta(object sender, DragDeltaEventArgs args)
        {

            if (sender is MoveThumb)
            {
                HandleThumb(args.HorizontalChange, args.VerticalChange);
            }
        }
        /// <summary>
        /// Pixel rectangle of the crop, measured from the outer edge of the adorned element's
        /// margin, or an empty Int32Rect when none of it lies inside the element. Example at 120
        /// DPI with no margin, rect 8,8,40,40 and element 100 by 100: offset 10,10, size 50,50,
        /// limit 125 minus 10.
        /// </summary>
        public Int32Rect GetCropRect()
        {
            Thickness margin = AdornerMargin();
            System.Windows.Rect rc = _prCropMask.RectInteriors;
            System.Drawing.Point ptCrop = UnitsToPx(rc.Width, rc.Height);
            System.Drawing.Point ptOffset = UnitsToPx(rc.Left + margin.Left, rc.Top + margin.Top);
            System.Drawing.Point ptElement = UnitsToPx(AdornedElement.RenderSize.Width + margin.Left, AdornedElement.RenderSize.Height + margin.Top);
            // Cuts the size off at the element's right and bottom edges and floors it at zero; the
            // offset is not clamped here.
            ptCrop.X = Math.Max(Math.Min(ptElement.X - ptOffset.X, ptCrop.X), 0);
            ptCrop.Y = Math.Max(Math.Min(ptElement.Y - ptOffset.Y, ptCrop.Y), 0);
            if (ptCrop.X == 0 || ptCrop.Y == 0)
            {
                return new Int32Rect();
            }
            return new Int32Rect(ptOffset.X, ptOffset.Y, ptCrop.X, ptCrop.Y);
        }

        private void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                // The top edge follows dy and the width grows with dx.
                HandleThumb(0, 1, 1, -1, args.HorizontalChange, args.VerticalChange);
            }
        }
        private void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                // Both left and top edges follow the drag while the width shrinks by dx.
                HandleThumb(1, 1, -1, -1, args.HorizontalChange, args.VerticalChange);
            }
        }
        private void HandleTop(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                // The side handlers use the same scheme; with drcW 0 the width stays as it is, and
                // the square rule still applies.
                HandleThumb(0, 1, 0, -1, args.HorizontalChange, args.VerticalChange);
            }
        }
        private void HandleLeft(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                HandleThumb(1, 0, -1, 0, args.HorizontalChange, args.VerticalChange);
            }
        }
        private void HandleRight(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                HandleThumb(0, 0, 1, 0, args.HorizontalChange, args.VerticalChange);
            }
        }
        private void HandleBottom(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                HandleThumb(0, 0, 0, 1, args.HorizontalChange, args.VerticalChange);
            }
        }

        /// <summary>
        /// Pulls the interior back inside the element's new render size. Example: the element
        /// becomes 80 by 80 and the rect is 50,10,40,40; the right edge at 90 is past 80, so the
        /// width becomes 30 and the result is 50,10,30,40, no longer square.
        /// </summary>
        private void AdornedElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement fel = sender as FrameworkElement;
            System.Windows.Rect rcInt = _prCropMask.RectInteriors;
            bool bChanged = false;
            double x = rcInt.Left;
            double y = rcInt.Top;
            double width = rcInt.Width;
            double height = rcInt.Height;
            // An interior that starts past the edge collapses to zero width at that edge.
            if (rcInt.Left > fel.RenderSize.Width)
            {
                x = fel.RenderSize.Width;
                width = 0;
                bChanged = true;
            }
            if (rcInt.Top > fel.RenderSize.Height)
            {
                y = fel.RenderSize.Height;
                height = 0;
                bChanged = true;
            }
            if (rcInt.Right > fel.RenderSize.Width)
            {
                width = Math.Max(0, fel.RenderSize.Width - x);
                bChanged = true;
            }
            if (rcInt.Bottom > fel.RenderSize.Height)
            {
                height = Math.Max(0, fel.RenderSize.Height - y);
                bChanged = true;
            }
            if (bChanged)
            {
                _prCropMask.RectInteriors = new System.Windows.Rect(x, y, width, height);
            }
        }
        /// <summary>
        /// Puts each corner thumb on its corner, then refits the move thumb.
        /// </summary>
        private void SetThumbs(System.Windows.Rect rc, bool bRC = false)
        {
            _crtBottomRight.SetPos(rc.Right, rc.Bottom);
            _crtTopLeft.SetPos(rc.Left, rc.Top);
            _crtTopRight.SetPos(rc.Right, rc.Top);
            _crtBottomLeft.SetPos(rc.Left, rc.Bottom);
            ResetAllRect(bRC);
        }
        private void ResetAllRect(bool bRC = false)
        {
            Rect rc = _prCropMask.RectInteriors;
            // Insets the move thumb by the thumb width on every side so it does not cover the
            // corner thumbs. Inflate turns the rectangle Empty when that would leave a negative
            // size, and the move thumb then keeps its last position.
            rc.Inflate(-_cpxThumbWidth, -_cpxThumbWidth);
            if (!rc.IsEmpty)
            {
                _crtAll.SetPos(rc);
                // Set only on resize; a plain move keeps the thumb's size.
                if (bRC)
                {
                    _crtAll.Width = rc.Width;
                    _crtAll.Height = rc.Height;
                }
            }
        }
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // The mask's outer rectangle is the adorned element's full render size, so the tint
            // covers exactly the element.
            Rect rcMask = new Rect(0, 0, AdornedElement.RenderSize.Width, AdornedElement.RenderSize.Height);
            _prCropMask.RectExteriors = rcMask;
            Rect rc = _prCropMask.RectInteriors;
            _prCropMask.Arrange(rcMask);
            SetThumbs(rc);      // not really necessary unless zoom changed
            _cnvThumbs.Arrange(rcMask);
            return finalSize;
        }
        /// <summary>
        /// call this to get a BitmapSource of the cropped image
        /// </summary>
        /// <returns></returns>
        public BitmapSource BpsCrop()
        {
            // Same pixel arithmetic as GetCropRect, except that the offset is also cut off at the
            // left and top edges. Returns null when nothing remains.
            Thickness margin = AdornerMargin();
            System.Windows.Rect rc = _prCropMask.RectInteriors;
            System.Drawing.Point ptCrop = UnitsToPx(rc.Width, rc.Height);
            System.Drawing.Point ptOffset = UnitsToPx(rc.Left + margin.Left, rc.Top + margin.Top);
            System.Drawing.Point ptElement = UnitsToPx(AdornedElement.RenderSize.Width + margin.Left, AdornedElement.RenderSize.Height + margin.Top);
            // Example: an offset of -6 with a width of 50 becomes an offset of 0 and a width of
            // 44.
            if (ptOffset.X < 0)
            {
                ptCrop.X += ptOffset.X;
                ptOffset.X = 0;
            }
            if (ptOffset.Y < 0)
            {
                ptCrop.Y += ptOffset.Y;
                ptOffset.Y = 0;
            }
            ptCrop.X = Math.Max(Math.Min(ptElement.X - ptOffset.X, ptCrop.X), 0);
            ptCrop.Y = Math.Max(Math.Min(ptElement.Y - ptOffset.Y, ptCrop.Y), 0);
            if (ptCrop.X == 0 || ptCrop.Y == 0)
            {
                return null;
            }
            Int32Rect rcCrop = new Int32Rect(ptOffset.X, ptOffset.Y, ptCrop.X, ptCrop.Y);
            // The bitmap spans the element plus its top-left margin in pixels and is rendered at
            // the screen DPI, so its pixel grid matches the UnitsToPx arithmetic that built
            // rcCrop.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)ptElement.X, (int)ptElement.Y, s_dpiX, s_dpiY, PixelFormats.Default);
            rtb.Render(AdornedElement);
            CroppedBitmap cb = new CroppedBitmap(rtb, rcCrop);
            return cb;
        }
        #region Helper
        private Thickness AdornerMargin()
        {
            // Elements without a Margin count as having none.
            Thickness ret = new Thickness(0);
            if (AdornedElement is FrameworkElement)
            {
                ret = ((FrameworkElement)AdornedElement).Margin;
            }
            return ret;
        }
        private void BuildMoveCorner(ref MoveThumb crt, Cursor crs)
        {
            if (crt != null)
            {
                return;
            }            
            System.Windows.Rect rc = _prCropMask.RectInteriors;
            // The starting interior is inset by a fixed 20 units, so a crop of 40 or less on a
            // side yields a zero-size move thumb.
            rc.Inflate(-20, -20);
            crt = new MoveThumb(rc.IsEmpty ? 0 : (int)rc.Width, rc.IsEmpty ? 0 : (int)rc.Height);
            crt.Cursor = crs;
            _cnvThumbs.Children.Add(crt);
        }
        private void BuildCorner(ref CropThumb crt, Cursor crs)
        {
            // Each thumb is created once; a second call with the same field does nothing.
            if (crt != null)
            {
                return;
            }
            crt = new CropThumb(_cpxThumbWidth);
            crt.Cursor = crs;
            _cnvThumbs.Children.Add(crt);
        }
        private System.Drawing.Point UnitsToPx(double x, double y)
        {
            // WPF units are 1/96 inch, so 40 units at 144 DPI give 60 pixels; the casts truncate
            // toward zero.
            System.Drawing.Point ret = new System.Drawing.Point((int)(x * s_dpiX / 96), (int)(y * s_dpiY / 96));
            return ret;
        }
        #endregion
        #region Base Overrides, Visual Collection
        //
        // Summary:
        //     Returns the number of visual child elements within this element.
        //
        // Returns:
        //     The number of visual child elements for this element.
        protected override int VisualChildrenCount
        {
            get
            {
                // The constructor puts two visuals here, the mask and the thumb canvas.
                return _vc.Count;
            }
        }
        //
        // Summary:
        //     Returns a child at the specified index from a collection of child elements.
        //
        // Parameters:
        //   index:
        //     The zero-based index of the requested child element in the collection.
        //
        // Returns:
        //     The requested child element. This should not return null; if the provided
        //     index is out of range, an exception is thrown.
        protected override Visual GetVisualChild(int index)
        {
            return _vc[index];
        }
        #endregion
        #endregion
    }        
}
