using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CalnoZo
{
    /// <summary>
    /// The crop adorners' mask: the exterior rectangle filled, with the interior rectangle cut out.
    /// </summary>
    public class PuncturedRectS : Shape
    {
        public static readonly DependencyProperty RectInteriorsProperty = DependencyProperty.Register("RectInteriors", typeof(Rect), typeof(PuncturedRectS),
            new FrameworkPropertyMetadata(new Rect(), FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty RectExteriorsProperty = DependencyProperty.Register("RectExteriors", typeof(Rect), typeof(PuncturedRectS),
            new FrameworkPropertyMetadata(new Rect(), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public Rect RectInteriors
        {
            get { return (Rect)GetValue(RectInteriorsProperty); }
            set { SetValue(RectInteriorsProperty, value); }
        }

        public Rect RectExteriors
        {
            get { return (Rect)GetValue(RectExteriorsProperty); }
            set { SetValue(RectExteriorsProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                return new CombinedGeometry(GeometryCombineMode.Exclude,
                    new RectangleGeometry(RectExteriors), new RectangleGeometry(RectInteriors));
            }
        }
    }
}
