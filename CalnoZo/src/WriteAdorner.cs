/*
 * Shows a rectangular selection over a UIElement. A punctured mask shades everything outside the
 * interior rectangle, four corner thumbs resize it, and a transparent inner thumb drags it. Drag
 * deltas go from thumb DragDelta handlers into one of two HandleThumb overloads. These compute a
 * new interior rectangle, store it in the mask, reposition the thumbs, and raise CropChanged and
 * OnResize. Resizes are held between minimum and maximum sizes; moves are not limited but request
 * auto-scroll past the margins. The mask's RectInteriors is the state every path reads and writes,
 * and GetCropRect and BpsCrop turn it into pixel rectangles or a cropped bitmap of the element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Automation;

namespace CalnoZo
{
    /// <summary>
    /// The adorner owns two visuals in _vc, the mask and a canvas of thumbs, and all geometry is
    /// expressed in the adorned element's own coordinates starting at (0,0).
    /// </summary>
    public class WriteAdorner : Adorner
    {
        //아레 4개의 형태좌표에서 최소 50 이상을 유지
        private const double m_RgnSize = 50;

        /// <summary>
        /// Multicast delegate built by AddAutoScrollHandle; it is invoked only from the move path
        /// when the dragged rectangle crosses one of the four margin bounds below.
        /// </summary>
        private AutoScrollHandle m_AutoScrollHandle;
        /// <summary>
        /// One instance is reused for every auto-scroll call, so its Negative and HorizontalSrcoll
        /// flags hold meaning only during the call that set them.
        /// </summary>
        public AutoScrollEventArgs m_AutoScrollEventArgs;
        /// <summary>
        /// Bounds for the move path: left and top are compared against the rectangle's Left and
        /// Top, right and bottom against its Right and Bottom. They stay 0 until SetMargn or
        /// RestSetMargn assigns them.
        /// </summary>
        private double m_dLeft;
        private double m_dTop;
        private double m_dRight;
        private double m_dBottom;

#region Resize 이벤트

        /// <summary>
        /// Raised after every drag handler with null event args, so listeners must not read the
        /// args.
        /// </summary>
        public EventHandler OnResize;
        #endregion
        /// <summary>
        /// Its RectInteriors is the current selection rectangle; every resize, move, layout pass
        /// and crop reads it from here rather than keeping a copy.
        /// </summary>
        PuncturedRectS _prCropMask;

        /// <summary>
        /// Hosts the five thumbs; it is added to _vc only by the five-argument constructor.
        /// </summary>
        private Canvas _cnvThumbs;
        private CropThumb _crtTopLeft;
        private CropThumb _crtTopRight;
        private CropThumb _crtBottomLeft;
        private CropThumb _crtBottomRight;
        private MoveThumb _crtAll;

        private VisualCollection _vc;

        /// <summary>
        /// These defaults apply only to the background constructor; the five-argument constructor
        /// replaces all four.
        /// </summary>
        double m_MaxWidth = 50;
        double m_MinWidth = 50;
        double m_MaxHeight = 50;
        double m_MinHeight = 50;
        /// <summary>
        /// Side length in device-independent units of each corner thumb, divided by the zoom in the
        /// main constructor and forced to 1 in the background one.
        /// </summary>
        int _cpxThumbWidth = 10;

        /// <summary>
        /// Exposes the interior rectangle in the adorned element's coordinates, with no pixel
        /// conversion or clipping.
        /// </summary>
        public Rect ClippingRectangle
        {
            get
            {
                return _prCropMask.RectInteriors;
            }
        }

        /// <summary>
        /// The static constructor ends with both values at 96, so UnitsToPx scales by 96/96 = 1 and
        /// only truncates, and BpsCrop renders at 96 DPI.
        /// </summary>
        private static double s_dpiX;
        private static double s_dpiY;

        #region CropChanged event

        /// <summary>
        /// Bubbling routed event raised at the end of both HandleThumb overloads, after the mask
        /// and thumbs have been updated.
        /// </summary>
        public static readonly RoutedEvent CropChangedEvent = EventManager.RegisterRoutedEvent(
                                                                    "CropChanged",
                                                                    RoutingStrategy.Bubble,
                                                                    typeof(RoutedEventHandler),
                                                                    typeof(WriteAdorner)
                                                                );

        public event RoutedEventHandler CropChanged
        {
            add { AddHandler(CropChangedEvent, value); }
            remove { RemoveHandler(CropChangedEvent, value); }
        }

        #endregion
        #region Fill property

        /// <summary>
        /// Shares Shape.FillProperty so the brush can be set like a shape's fill; its default and
        /// change callback are set in the static constructor.
        /// </summary>
        public static DependencyProperty FillProperty =
                            Shape.FillProperty.AddOwner(typeof(WriteAdorner));

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// Copies a newly set Fill into the mask; the constructors copy the value once, and later
        /// changes arrive only through this callback.
        /// </summary>
        static void FillPropChanged(DependencyObject d,
                                DependencyPropertyChangedEventArgs args)
        {
            WriteAdorner crop = d as WriteAdorner;

            if (crop != null)
            {
                crop._prCropMask.Fill = (Brush)args.NewValue;
            }
        }

        #endregion

        static WriteAdorner()
        {
            // Red with alpha set to 80 below, giving a semi-transparent red shade outside the
            // selection by default.
            System.Windows.Media.Color c = System.Windows.Media.Colors.Red;

            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);

            s_dpiX = graphics.DpiX;
            s_dpiY = graphics.DpiY;

            s_dpiX = 96;
            s_dpiY = 96;

            c.A = 80;
            // The override must run once per type before any instance reads Fill, which is why it
            // sits in the static constructor.
            FillProperty.OverrideMetadata(typeof(WriteAdorner), new PropertyMetadata(new SolidColorBrush(c),
                new PropertyChangedCallback(FillPropChanged)));
        }

        /// <summary>
        /// bAdd true subscribes asHandle and false unsubscribes it; removing a handler that was
        /// never added leaves the delegate unchanged.
        /// </summary>
        public void AddAutoScrollHandle(bool bAdd, AutoScrollHandle asHandle)
        {
            if (bAdd)
            {
                m_AutoScrollHandle += asHandle;
                return;
            }

            m_AutoScrollHandle -= asHandle;
        }

        private void Set_cpxThumbWidth(int iSize)
        {
            // Zero and negative sizes are ignored, keeping the previous width.
            if (iSize > 0)
            {
                _cpxThumbWidth = iSize;
            }
        }

        /// <summary>
        /// Event-handler form of SetMargn, taking the four bounds from the event args.
        /// </summary>
        public void RestSetMargn(object sender, ResetMarginEventArgs e)
        {
            m_dLeft = e.Left;
            m_dTop = e.Top;
            m_dRight = e.Right;
            m_dBottom = e.Bottom;
        }

        public void SetMargn(double dLeft, double dTop, double dRight, double dBottom)
        {
            m_dLeft = dLeft;
            m_dTop = dTop;
            m_dRight = dRight;
            m_dBottom = dBottom;
        }

        //각 버튼사이즈 조절
        public void SetFourBtnSize(double ZoomSize)
        {
            // Corner size is 15 divided by the zoom, truncated: zoom 2 gives 7 and zoom 0.5 gives
            // 30. The new size is read by CropThumb.OnRender and SetPos the next time they run.
            int dRest = (int)(15 / ZoomSize);

            if (_crtTopLeft != null)
            {
                _crtTopLeft._cpx = dRest;
            }
            if (_crtTopRight != null)
            {
                _crtTopRight._cpx = dRest;
            }
            if (_crtBottomLeft != null)
            {
                _crtBottomLeft._cpx = dRest;
            }
            if (_crtBottomRight != null)
            {
                _crtBottomRight._cpx = dRest;
            }
        }

        // Constructor
        public WriteAdorner(UIElement adornedElement, Rect rcInit, double ZoomSize, double MaxWidth, double MaxHeight)
            : base(adornedElement)
        {
            // Main constructor: builds the mask, the thumb canvas and all five thumbs, wires their
            // drag handlers, and derives size limits and thumb size from ZoomSize.
            m_AutoScrollEventArgs = new AutoScrollEventArgs();

            // The default of 10 is divided by the zoom and truncated; at zoom 2 each corner thumb
            // is 5 units wide.
            _cpxThumbWidth = (int)(_cpxThumbWidth / ZoomSize);

            //모든형변이 형태의 최대값 최소값
            m_MaxWidth = MaxWidth;
            m_MaxHeight = MaxHeight;
            // The minimum shrinks as zoom grows: at zoom 2 the rectangle may not be narrower or
            // shorter than 50 / 2 = 25 units.
            m_MinWidth = m_RgnSize / ZoomSize;      m_MinHeight = m_RgnSize / ZoomSize;

            // The mask is added before the canvas, so the thumbs are drawn above the shading and
            // GetVisualChild(0) is the mask.
            _vc = new VisualCollection(this);

            _prCropMask = new PuncturedRectS();
            // The mask takes no mouse input, so clicks reach the thumbs or the element beneath.
            _prCropMask.IsHitTestVisible = false;
            _prCropMask.RectInteriors = rcInit;
            // Takes the Fill value current at construction; later Fill changes reach the mask
            // through FillPropChanged.
            _prCropMask.Fill = this.Fill;


            _vc.Add(_prCropMask);

            _cnvThumbs = new Canvas();
            _cnvThumbs.HorizontalAlignment = HorizontalAlignment.Stretch;
            _cnvThumbs.VerticalAlignment = VerticalAlignment.Stretch;

            _vc.Add(_cnvThumbs);

            // One opaque brush shared by the four corner thumbs, replacing their white default
            // fill.
            Brush fill = new SolidColorBrush(new System.Windows.Media.Color()
            {
                R = (byte)147,
                G = (byte)183,
                B = (byte)18,

                A = (byte)255
            });


            // Each cursor shows which diagonal the corner resizes along; each BuildCorner call
            // also adds its thumb to _cnvThumbs.
            BuildCorner(ref _crtTopLeft, Cursors.SizeNWSE);
            BuildCorner(ref _crtTopRight, Cursors.SizeNESW);
            BuildCorner(ref _crtBottomLeft, Cursors.SizeNESW);
            BuildCorner(ref _crtBottomRight, Cursors.SizeNWSE);

            // Built after the mask's interior is set to rcInit, because its initial size comes
            // from that rectangle inset by 20 on every side.
            BuildMoveCorner(ref _crtAll, Cursors.Hand);

            _crtTopLeft.m_Brush = fill;
            _crtTopRight.m_Brush = fill;
            _crtBottomLeft.m_Brush = fill;
            _crtBottomRight.m_Brush = fill;

            _crtAll.DragDelta += new DragDeltaEventHandler(_crtAll_DragDelta);
            _crtAll.MouseDoubleClick += new MouseButtonEventHandler(_crtAll_MouseDoubleClick);

            // Each corner handler passes different coefficients to the six-argument HandleThumb,
            // which decides which edges move.
            _crtBottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            _crtBottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);

            _crtTopLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            _crtTopRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);

            FrameworkElement fe = adornedElement as FrameworkElement;

            // Only a FrameworkElement raises SizeChanged, so other elements never have the
            // rectangle clamped to a new size.
            if (fe != null)
            {
                fe.SizeChanged += new SizeChangedEventHandler(this.AdornedElement_SizeChanged);
            }
        }

        //배경화면용
        public WriteAdorner(UIElement adornedElement, Rect rcInit)
            : base(adornedElement)
        {
            // Background constructor: creates only the mask and an unattached canvas, with no
            // thumbs or handlers, so SetThumbs returns early and the limits keep their defaults of
            // 50.
            m_AutoScrollEventArgs = new AutoScrollEventArgs();

            _cpxThumbWidth = 1;

            _vc = new VisualCollection(this);

            _prCropMask = new PuncturedRectS();
            _prCropMask.IsHitTestVisible = false;
            _prCropMask.RectInteriors = rcInit;
            _prCropMask.Fill = this.Fill;

            _vc.Add(_prCropMask);

            _cnvThumbs = new Canvas();
            _cnvThumbs.HorizontalAlignment = HorizontalAlignment.Stretch;
            _cnvThumbs.VerticalAlignment = VerticalAlignment.Stretch;
        }

        /// <summary>
        /// Expects the five thumbs created by the main constructor; hidden thumbs still keep their
        /// layout space but take no input.
        /// </summary>
        public void HideBtn()
        {
            _crtTopLeft.Visibility = System.Windows.Visibility.Hidden;
            _crtTopRight.Visibility = System.Windows.Visibility.Hidden;
            _crtBottomLeft.Visibility = System.Windows.Visibility.Hidden;
            _crtBottomRight.Visibility = System.Windows.Visibility.Hidden;
            _crtAll.Visibility = System.Windows.Visibility.Hidden;
        }

        #region OnMouseDoubleClick 이벤트 처리

        public event MouseButtonEventHandler OnMouseDoubleClick;

        /// <summary>
        /// Passes the double-click of the move thumb on to OnMouseDoubleClick with the thumb as
        /// sender.
        /// </summary>
        private void _crtAll_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (OnMouseDoubleClick != null)
            {
                OnMouseDoubleClick(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Resizes using coefficients: the new left is Left + drcL*dx, top is Top + drcT*dy, width
        /// is Width + drcW*dx, and height is Height + drcH*dy. With top-left (1,1,-1,-1) and dx =
        /// 10, the left edge moves right 10 and the width shrinks 10, so the right edge stays
        /// fixed.
        /// </summary>
        void HandleThumb(double drcL, double drcT, double drcW, double drcH, double dx, double dy)
        {
            Rect rc = _prCropMask.RectInteriors;

            // Limits dx so the width reaches exactly 0 rather than going negative: width 30, drcW
            // -1, dx 40 gives 30-40 < 0, so dx becomes -30 / -1 = 30. When drcW is 0 the test is
            // false, so no division by zero occurs.
            if (rc.Width + drcW * dx < 0)
            {
                dx = -rc.Width / drcW;
            }

            if (rc.Height + drcH * dy < 0)
            {
                dy = -rc.Height / drcH;
            }

            Rect aTemp = new Rect(rc.Left + drcL * dx, rc.Top + drcT * dy, rc.Width + drcW * dx, rc.Height + drcH * dy);
            Rect outRc;
            // Applies the minimum and maximum width and height, possibly dropping one or both axes
            // of the change.
            CheckRectOk(aTemp, rc, out outRc, drcL, drcT, drcW, drcH, dx, dy);
            rc = outRc;

            _prCropMask.RectInteriors = rc;
            // Passing true also resizes the move thumb to the new inset rectangle, which the move
            // path does not need.
            this.SetThumbs(_prCropMask.RectInteriors, true);

            this.RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
        }

        /// <summary>
        /// Flags index 0 too wide, 1 too narrow, 2 too tall and 3 too short. If only the height is
        /// out of range, only the horizontal change is kept. If only the width is out of range,
        /// only the vertical change is kept. If both are out of range, the old rectangle is kept.
        /// </summary>
        private void CheckRectOk(Rect aTemp, Rect old, out Rect outRect,
            double drcL, double drcT, double drcW, double drcH, double dx, double dy)
        {
            outRect = aTemp;

            bool[] bCheck = new bool[4];
            for (int i = 0; i < 4; i ++)
            {
                bCheck[i] = false;
            }

            if (aTemp.Width > m_MaxWidth)   { bCheck[0] = true; }
            if (aTemp.Width < m_MinWidth)   { bCheck[1] = true; }
            if (aTemp.Height > m_MaxHeight) { bCheck[2] = true; }
            if (aTemp.Height < m_MinHeight) { bCheck[3] = true; }

            bool bChange = false;

            for (int i = 0; i < 4; i ++)
            {
                if (bCheck[i])
                {
                    bChange = true;
                    break;
                }
            }

            // Every size is within limits, so the proposed rectangle is used as is.
            if (!bChange)       { outRect = aTemp; return; }

            if (!bCheck[0] && !bCheck[1])
            {
                if (!bCheck[2])
                {
                    if (bCheck[3])
                    {
                        // Height is out of range, so top and height stay as in old. For example,
                        // with min 25 and height 30, a drag of -10 gives 20 and only the
                        // horizontal part applies.
                        outRect = new Rect(old.Left + drcL * dx, old.Top, old.Width + drcW * dx, old.Height);
                    }
                }
                else
                {
                    outRect = new Rect(old.Left + drcL * dx, old.Top, old.Width + drcW * dx, old.Height);
                }
            }
            else
            {
                if (!bCheck[0] && bCheck[1])
                {
                    if (!bCheck[2])
                    {
                        if (bCheck[3])
                        {
                            // Width and height are both out of range, so the drag is rejected
                            // entirely.
                            outRect = old;
                        }
                        else
                        {
                            // Width is too narrow but height is fine, so left and width stay as
                            // before and only the vertical edge moves.
                            outRect = new Rect(old.Left, old.Top + drcT * dy, old.Width, old.Height + drcH * dy);
                        }
                    }
                    else
                    {
                        outRect = old;
                    }
                }
                else if (bCheck[0] && !bCheck[1])
                {
                    if (!bCheck[2])
                    {
                        if (bCheck[3])
                        {
                            outRect = old;
                        }
                        else
                        {
                            outRect = new Rect(old.Left, old.Top + drcT * dy, old.Width, old.Height + drcH * dy);
                        }
                    }
                    else
                    {
                        outRect = old;
                    }
                }
            }
        }

        /// <summary>
        /// Moves without changing size and without limiting position. Each of the four independent
        /// bound checks can invoke the auto-scroll handler, so one call may trigger up to four
        /// notifications before the move is applied.
        /// </summary>
        void HandleThumb(double dx, double dy)
        {
            Rect rc = _prCropMask.RectInteriors;

            Rect aTemp = new Rect(rc.Left + dx, rc.Top + dy, rc.Width, rc.Height);

            if (aTemp.Left < m_dLeft)
            {
                if (m_AutoScrollHandle != null)
                {
                    // Negative marks the left or top direction, and HorizontalSrcoll picks the
                    // axis: left is negative horizontal, top negative vertical, right positive
                    // horizontal and bottom positive vertical.
                    m_AutoScrollEventArgs.Negative = true;
                    m_AutoScrollEventArgs.HorizontalSrcoll = true;
                    m_AutoScrollHandle(this, m_AutoScrollEventArgs);
                }
            }

            if (aTemp.Top < m_dTop)
            {
                if (m_AutoScrollHandle != null)
                {
                    m_AutoScrollEventArgs.Negative = true;
                    m_AutoScrollEventArgs.HorizontalSrcoll = false;
                    m_AutoScrollHandle(this, m_AutoScrollEventArgs);
                }
            }

            if (aTemp.Right > m_dRight)
            {
                if (m_AutoScrollHandle != null)
                {
                    m_AutoScrollEventArgs.Negative = false;
                    m_AutoScrollEventArgs.HorizontalSrcoll = true;
                    m_AutoScrollHandle(this, m_AutoScrollEventArgs);
                }
            }

            if (aTemp.Bottom > m_dBottom)
            {
                if (m_AutoScrollHandle != null)
                {
                    m_AutoScrollEventArgs.Negative = false;
                    m_AutoScrollEventArgs.HorizontalSrcoll = false;
                    m_AutoScrollHandle(this, m_AutoScrollEventArgs);
                }
            }

            // The move is applied whether or not any auto-scroll handler ran.
            rc = aTemp;
            _prCropMask.RectInteriors = rc;
            // Passing false repositions the thumbs without resizing the move thumb, since the size
            // has not changed.
            this.SetThumbs(_prCropMask.RectInteriors, false);

            this.RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
        }

        void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Bottom-left: the left edge follows dx with the width changing oppositely, the top
            // stays put, and the height grows with dy.
            this.HandleThumb(1, 0, -1, 1, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Bottom-right: the origin is fixed and the width and height grow directly with dx and
            // dy.
            this.HandleThumb(0, 0, 1, 1, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        void _crtAll_DragDelta(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is MoveThumb))
            {
                return;
            }

            this.HandleThumb(args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        /// <summary>
        /// Returns the selection in pixels, offset by the element's left and top margin and cut off
        /// at the element's right and bottom edge. Example: element width 200, margin 0, rectangle
        /// left 150 and width 100 gives 200-150 = 50, so the width is 50. A left of 250 gives -50,
        /// which becomes 0, and the result is an empty Int32Rect.
        /// </summary>
        public Int32Rect GetCropRect()
        {
            Thickness t = AdornerMargin();

            Rect rect = _prCropMask.RectInteriors;


            // Width and height are converted from the rectangle's size, not from its edges, so
            // each is truncated on its own.
            System.Drawing.Point ptTemp = this.UnitsToPx(rect.Width, rect.Height);


            System.Drawing.Point ptTopLeft = UnitsToPx(rect.Left + t.Left, rect.Top + t.Top);
            System.Drawing.Point ptBottomRight = UnitsToPx(AdornedElement.RenderSize.Width + t.Left,
                AdornedElement.RenderSize.Height + t.Top);

            ptTemp.X = Math.Max(Math.Min(ptBottomRight.X - ptTopLeft.X, ptTemp.X), 0);
            ptTemp.Y = Math.Max(Math.Min(ptBottomRight.Y - ptTopLeft.Y, ptTemp.Y), 0);

            if (ptTemp.X == 0 || ptTemp.Y == 0)
            {
                return new Int32Rect();
            }

            return new Int32Rect(ptTopLeft.X, ptTopLeft.Y, ptTemp.X, ptTemp.Y);
        }

        void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Top-right: the top edge follows dy with the height changing oppositely, and the
            // width grows with dx.
            this.HandleThumb(0, 1, 1, -1, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Top-left: both the left and top edges follow the drag while the right and bottom
            // edges stay fixed.
            this.HandleThumb(1, 1, -1, -1, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        void HandleTop(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Top edge only: zero coefficients on the horizontal terms make dx have no effect.
            this.HandleThumb(0, 1, 0, -1, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        void HandleLeft(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Left edge only: dy has no effect.
            this.HandleThumb(1, 0, -1, 0, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        void HandleRight(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Right edge only: only the width changes, with dx.
            this.HandleThumb(0, 0, 1, 0, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        void HandleBottom(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
            {
                return;
            }

            // Bottom edge only: only the height changes, with dy.
            this.HandleThumb(0, 0, 0, 1, args.HorizontalChange, args.VerticalChange);

            if (OnResize != null)
            {
                OnResize(this, null);
            }
        }

        /// <summary>
        /// Pulls the rectangle back inside the element's new size. It does not raise CropChanged or
        /// move the thumbs; ArrangeOverride places them when it next runs.
        /// </summary>
        void AdornedElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            Rect rc = _prCropMask.RectInteriors;

            // Make sure rc stays within the bounds of the
            // adorned element.
            bool bChanged = false;

            double x = rc.Left, y = rc.Top;
            double widthRect = rc.Width, heightRect = rc.Height;

            // A left edge beyond the new width collapses the rectangle to zero width at that edge;
            // the Right test below then also yields max(0, width - width) = 0.
            if (rc.Left > fe.RenderSize.Width)
            {
                x = fe.RenderSize.Width;
                widthRect = 0;
                bChanged = true;
            }
            if (rc.Top > fe.RenderSize.Height)
            {
                y = fe.RenderSize.Height;
                heightRect = 0;
                bChanged = true;
            }
            // Example: width shrinks to 100 with left 80 and width 50, so the right edge is 130
            // and the width becomes 100-80 = 20.
            if (rc.Right > fe.RenderSize.Width)
            {
                widthRect = Math.Max(0, fe.RenderSize.Width - x);
                bChanged = true;
            }
            if (rc.Bottom > fe.RenderSize.Height)
            {
                heightRect = Math.Max(0, fe.RenderSize.Height - y);
                bChanged = true;
            }

            if (bChanged)
            {
                _prCropMask.RectInteriors = new Rect(x, y, widthRect, heightRect);
            }
        }

        /// <summary>
        /// Returns early when the thumbs were never built, as with the background constructor. Each
        /// corner thumb is centred on its rectangle corner.
        /// </summary>
        void SetThumbs(Rect rc, bool bRC = false)
        {
            if (_crtBottomRight == null)
            {
                return;
            }

            _crtBottomRight.SetPos(rc.Right, rc.Bottom);
            _crtTopLeft.SetPos(rc.Left, rc.Top);
            _crtTopRight.SetPos(rc.Right, rc.Top);
            _crtBottomLeft.SetPos(rc.Left, rc.Bottom);

            ResetAllRect(bRC);
        }

        /// <summary>
        /// The move thumb covers the interior inset by 20 on every side. A width of 100 gives 60
        /// starting 20 in. A width of 30 gives -10, which Rect.Inflate turns into Rect.Empty, so
        /// the move thumb stays where it was.
        /// </summary>
        void ResetAllRect(bool bRC = false)
        {
            Rect rc = _prCropMask.RectInteriors;
            rc.Inflate(-20, -20);

            if (!rc.IsEmpty)
            {
                _crtAll.SetPos(rc);

                // Width and Height are set only when requested; otherwise the thumb keeps its
                // layout size and only the size it draws changes.
                if (bRC)
                {
                    _crtAll.Width = rc.Width;
                    _crtAll.Height = rc.Height;
                }
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The mask's outer rectangle always spans the whole adorned element from (0,0), so the
            // shading covers exactly the element.
            Rect rect =
                new Rect(0, 0,  this.AdornedElement.RenderSize.Width,
                                this.AdornedElement.RenderSize.Height);

            _prCropMask.RectExteriors = rect;
            Rect rc = _prCropMask.RectInteriors;
            _prCropMask.Arrange(rect);
            // Thumbs are realigned on every layout pass, which is how they follow changes made by
            // AdornedElement_SizeChanged.
            SetThumbs(rc);
            _cnvThumbs.Arrange(rect);

            return finalSize;
        }

        /// <summary>
        /// Same pixel and clipping calculation as GetCropRect, but returns null instead of an empty
        /// rectangle when nothing is left. Otherwise it renders the element into a bitmap sized to
        /// its size plus left and top margin, then crops that bitmap.
        /// </summary>
        public BitmapSource BpsCrop()
        {
            Thickness t = AdornerMargin();

            Rect rect = _prCropMask.RectInteriors;
            System.Drawing.Point ptTemp = this.UnitsToPx(rect.Width, rect.Height);
            System.Drawing.Point ptCrd = UnitsToPx(rect.Left + t.Left, rect.Top + t.Top);
            System.Drawing.Point ptRect = UnitsToPx(AdornedElement.RenderSize.Width + t.Left, AdornedElement.RenderSize.Height + t.Top);

            {
                ptTemp.X = Math.Max(Math.Min(ptRect.X - ptCrd.X, ptTemp.X), 0);
                ptTemp.Y = Math.Max(Math.Min(ptRect.Y - ptCrd.Y, ptTemp.Y), 0);

                if (ptTemp.X == 0 || ptTemp.Y == 0)
                {
                    return null;
                }
            }

            Int32Rect m_rcCut = new Int32Rect(ptCrd.X, ptCrd.Y, ptTemp.X, ptTemp.Y);

            // The bitmap's width and height come from the clipped bottom-right point, so the crop
            // rectangle computed above fits inside it.
            RenderTargetBitmap rtb = new RenderTargetBitmap(ptRect.X, ptRect.Y, s_dpiX, s_dpiY, PixelFormats.Default);
            rtb.Render(AdornedElement);

            return new CroppedBitmap(rtb, m_rcCut);
        }

        #region Private code

        /// <summary>
        /// The margin offsets the element inside its parent; for a non-FrameworkElement a zero
        /// Thickness is used.
        /// </summary>
        Thickness AdornerMargin()
        {
            Thickness t = new Thickness(0);

            if (AdornedElement is FrameworkElement)
            {
                t = (AdornedElement as FrameworkElement).Margin;
            }

            return t;
        }

        /// <summary>
        /// Does nothing if the thumb exists. Otherwise its drawn size is the interior inset by 20
        /// on each side, or 0 by 0 when that inset is empty, and it is added to _cnvThumbs.
        /// </summary>
        void BuildMoveCorner(ref MoveThumb crt, Cursor crs)
        {
            if (crt != null)
            {
                return;
            }

            Rect rc = _prCropMask.RectInteriors;
            rc.Inflate(-20, -20);

            crt = new MoveThumb(rc.IsEmpty ? 0 : (int)rc.Width, rc.IsEmpty ? 0 : (int)rc.Height);
            crt.Cursor = crs;
            _cnvThumbs.Children.Add(crt);
        }


        /// <summary>
        /// ref lets this assign the caller's field; the side length uses _cpxThumbWidth as already
        /// scaled by the zoom.
        /// </summary>
        void BuildCorner(ref CropThumb crt, Cursor crs)
        {
            if (crt != null)
            {
                return;
            }

            crt = new CropThumb(_cpxThumbWidth);
            crt.Cursor = crs;
            _cnvThumbs.Children.Add(crt);
        }

        /// <summary>
        /// Casting to int truncates toward zero: at 96 DPI, 12.9 becomes 12.
        /// </summary>
        System.Drawing.Point UnitsToPx(double x, double y)
        {
            return new System.Drawing.Point(
                                   (int)(x * s_dpiX / 96),
                                   (int)(y * s_dpiY / 96));
        }
        #endregion

        #region Visual/logical child support
        /// <summary>
        /// Two children, the mask and the canvas, after the main constructor; only the mask after
        /// the background constructor.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return _vc.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _vc[index];
        }
        #endregion

        #region class MoveThumb
        /// <summary>
        /// Invisible drag surface for moving the rectangle; its Transparent fill still takes mouse
        /// input, unlike a null brush.
        /// </summary>
        class MoveThumb : Thumb
        {
            int _cpx;
            int _cpy;

            internal MoveThumb(int cpx, int cpy)
            {
                _cpx = cpx;
                _cpy = cpy;
            }
            /// <summary>
            /// Returns no child for any index, so all drawing comes from OnRender.
            /// </summary>
            protected override Visual GetVisualChild(int index)
            {
                return null;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                // Draws only its stored width and height from its own origin, with no outline.
                drawingContext.DrawRoundedRectangle(
                                    Brushes.Transparent, null,
                                    new Rect(new Size(_cpx, _cpy)),
                                    1, 1);
            }


            /// <summary>
            /// Position the thumb over the given rectangle.
            /// </summary>
            internal void SetPos(Rect rctNew)
            {
                // An empty rectangle leaves the position and stored size unchanged.
                if (rctNew.IsEmpty)
                {
                    return;
                }

                // Canvas positions by Left and Top when they are set alongside Right and Bottom.
                Canvas.SetTop(this, rctNew.Top);
                Canvas.SetLeft(this, rctNew.Left);
                Canvas.SetRight(this, rctNew.Right);
                Canvas.SetBottom(this, rctNew.Bottom);

                // Stores the size for the next OnRender, truncated to whole units.
                _cpx = (int)rctNew.Width;
                _cpy = (int)rctNew.Height;
            }
        }
        #endregion
        #region class CropThumb

        /// <summary>
        /// Square corner handle of side _cpx with a 1-unit black outline, filled with m_Brush or
        /// white when none is set.
        /// </summary>
        class CropThumb : Thumb
        {
            /// <summary>
            /// Public so SetFourBtnSize can change the size after construction.
            /// </summary>
            public int _cpx;
            public Brush m_Brush;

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
                if (m_Brush == null)
                {
                    drawingContext.DrawRoundedRectangle(Brushes.White, new Pen(Brushes.Black, 1),
                            new Rect(new Size(_cpx, _cpx)),
                            1, 1);

                    return;
                }

                drawingContext.DrawRoundedRectangle(m_Brush, new Pen(Brushes.Black, 1),
                        new Rect(new Size(_cpx, _cpx)),
                        1, 1);
            }


            /// <summary>
            /// Position the thumb's center at (x,y).
            /// </summary>
            internal void SetPos(double x, double y)
            {
                // Offsets by half the side in integer division: a side of 7 gives 3, so odd sizes
                // sit half a unit off centre.
                Canvas.SetTop(this, y - _cpx / 2);
                Canvas.SetLeft(this, x - _cpx / 2);
            }
        }

        #endregion
    }
}
