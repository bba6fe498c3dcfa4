using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorviRa
{
    /// <summary>
    /// Selection rectangle over an element, with a translucent mask outside it, four corner
    /// handles that resize it and a move handle over its interior (double-click raises
    /// OnMouseDoubleClick). Every drag raises CropChanged.
    /// </summary>
    public class CroppingAdorner : Adorner
    {
        private const double ThumbSize = 16;

        private readonly CropMask _mask = new CropMask();
        private readonly Thumb _thTopLeft, _thTopRight, _thBottomLeft, _thBottomRight, _thMove;
        private readonly VisualCollection _vc;
        private Rect _rcInterior;

        public static readonly RoutedEvent CropChangedEvent = EventManager.RegisterRoutedEvent(
            "CropChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CroppingAdorner));

        public event RoutedEventHandler CropChanged
        {
            add { AddHandler(CropChangedEvent, value); }
            remove { RemoveHandler(CropChangedEvent, value); }
        }

        public event MouseButtonEventHandler OnMouseDoubleClick;

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush),
            typeof(CroppingAdorner), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(80, 255, 0, 0)), FillChanged));

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        private static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CroppingAdorner crop = (CroppingAdorner)d;
            crop._mask.Fill = (Brush)e.NewValue;
            crop._mask.InvalidateVisual();
        }

        public CroppingAdorner(FrameworkElement adornedElement, Rect rcInit)
            : base(adornedElement)
        {
            _rcInterior = rcInit;
            _vc = new VisualCollection(this);
            _mask.IsHitTestVisible = false;
            _mask.Fill = Fill;
            _mask.Interior = rcInit;
            _vc.Add(_mask);

            _thMove = AddThumb(Cursors.SizeAll, Brushes.Transparent, null, 1, 1, 0, 0);
            _thMove.MouseDoubleClick += (s, e) => { if (OnMouseDoubleClick != null) OnMouseDoubleClick(s, e); };
            _thTopLeft = AddThumb(Cursors.SizeNWSE, Brushes.White, Brushes.Black, 1, 1, -1, -1);
            _thTopRight = AddThumb(Cursors.SizeNESW, Brushes.White, Brushes.Black, 0, 1, 1, -1);
            _thBottomLeft = AddThumb(Cursors.SizeNESW, Brushes.White, Brushes.Black, 1, 0, -1, 1);
            _thBottomRight = AddThumb(Cursors.SizeNWSE, Brushes.White, Brushes.Black, 0, 0, 1, 1);
        }

        /// <summary>
        /// The selection in whole units of the element (its margin added), cut at the element's
        /// right and bottom edges; empty when nothing of it lies on the element.
        /// </summary>
        public Int32Rect GetCropRect()
        {
            Thickness t = (AdornedElement as FrameworkElement).Margin;
            int x = (int)(_rcInterior.Left + t.Left);
            int y = (int)(_rcInterior.Top + t.Top);
            int width = Math.Max(Math.Min((int)(AdornedElement.RenderSize.Width + t.Left) - x, (int)_rcInterior.Width), 0);
            int height = Math.Max(Math.Min((int)(AdornedElement.RenderSize.Height + t.Top) - y, (int)_rcInterior.Height), 0);
            if (width == 0 || height == 0)
            {
                return new Int32Rect();
            }
            return new Int32Rect(x, y, width, height);
        }

        public Int32Rect ClippingRectangle
        {
            get { return GetCropRect(); }
        }

        /// <summary>
        /// A drag moves the left and top edges by dL*dx and dT*dy and changes the size by dW*dx and
        /// dH*dy; a size never goes below zero.
        /// </summary>
        private Thumb AddThumb(Cursor cursor, Brush fill, Brush stroke, double dL, double dT, double dW, double dH)
        {
            FrameworkElementFactory rect = new FrameworkElementFactory(typeof(Rectangle));
            rect.SetValue(Shape.FillProperty, fill);
            rect.SetValue(Shape.StrokeProperty, stroke);
            Thumb thumb = new Thumb();
            thumb.Template = new ControlTemplate(typeof(Thumb)) { VisualTree = rect };
            thumb.Cursor = cursor;
            thumb.DragDelta += (s, e) =>
            {
                double dx = e.HorizontalChange, dy = e.VerticalChange;
                double width = Math.Max(0, _rcInterior.Width + dW * dx);
                double height = Math.Max(0, _rcInterior.Height + dH * dy);
                double left = dW == 0 ? _rcInterior.Left + dx : _rcInterior.Left + dL * (_rcInterior.Width - width);
                double top = dH == 0 ? _rcInterior.Top + dy : _rcInterior.Top + dT * (_rcInterior.Height - height);
                _rcInterior = new Rect(left, top, width, height);
                _mask.Interior = _rcInterior;
                _mask.InvalidateVisual();
                InvalidateArrange();
                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
            };
            _vc.Add(thumb);
            return thumb;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _mask.Arrange(new Rect(AdornedElement.RenderSize));
            _thMove.Arrange(_rcInterior);
            ArrangeCorner(_thTopLeft, _rcInterior.Left, _rcInterior.Top);
            ArrangeCorner(_thTopRight, _rcInterior.Right, _rcInterior.Top);
            ArrangeCorner(_thBottomLeft, _rcInterior.Left, _rcInterior.Bottom);
            ArrangeCorner(_thBottomRight, _rcInterior.Right, _rcInterior.Bottom);
            return finalSize;
        }

        private static void ArrangeCorner(Thumb thumb, double x, double y)
        {
            thumb.Arrange(new Rect(x - ThumbSize / 2, y - ThumbSize / 2, ThumbSize, ThumbSize));
        }

        protected override int VisualChildrenCount
        {
            get { return _vc.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _vc[index];
        }

        /// <summary>
        /// Paints Fill over its whole size except the interior.
        /// </summary>
        private class CropMask : FrameworkElement
        {
            public Rect Interior;
            public Brush Fill;

            protected override void OnRender(DrawingContext dc)
            {
                dc.DrawGeometry(Fill, null, new CombinedGeometry(GeometryCombineMode.Exclude,
                    new RectangleGeometry(new Rect(RenderSize)), new RectangleGeometry(Interior)));
            }
        }
    }
}
