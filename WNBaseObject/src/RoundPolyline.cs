using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WNBaseObject
{
    /// <summary>
    /// A polyline drawn with round caps and joins, as ink strokes are.
    /// </summary>
    public class RoundPolyline : Shape
    {
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points", typeof(PointCollection), typeof(RoundPolyline),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty FillRuleProperty = DependencyProperty.Register(
            "FillRule", typeof(FillRule), typeof(RoundPolyline),
            new FrameworkPropertyMetadata(FillRule.EvenOdd, FrameworkPropertyMetadataOptions.AffectsRender));

        public RoundPolyline()
        {
            Points = new PointCollection();
            StrokeStartLineCap = PenLineCap.Round;
            StrokeEndLineCap = PenLineCap.Round;
            StrokeLineJoin = PenLineJoin.Round;
        }

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public FillRule FillRule
        {
            get { return (FillRule)GetValue(FillRuleProperty); }
            set { SetValue(FillRuleProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                PointCollection points = Points;
                StreamGeometry geometry = new StreamGeometry();
                geometry.FillRule = FillRule;
                if (points != null && points.Count > 0)
                {
                    using (StreamGeometryContext ctx = geometry.Open())
                    {
                        ctx.BeginFigure(points[0], false, false);
                        for (int i = 1; i < points.Count; i++)
                        {
                            ctx.LineTo(points[i], true, true);
                        }
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
