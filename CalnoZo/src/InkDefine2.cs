/*
 * Holds a parallel set of ink containers in which each polyline can carry both aStroke and a
 * separate raw stroke. InkPointCollection pairs raw and current point lists with their polylines.
 * InkLines2 holds InkLine2 items, each owning InkPolyline2 strokes and an integer bounding box,
 * and InkStrokeHandle2 groups InkPolyline2 strokes under a state and serial.
 * InkPolyline2.SetStrokeRect measures only aStroke, so its rectangle ignores aRawStroke.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using WNBaseObject;

namespace CalnoZo
{
    /// <summary>
    /// 단순히 InkStroke와 이것의 State만을 가지는 객체
    /// 두개의 일을 하는데 하나는 InkCanvas에 필요없는 Stroke를 지우고
    /// 그림에만 해당되는 Document에서 지우지 않고 상태만 변경함
    /// </summary>
    public class InkStrokeHandle2
    {
        /// <summary>
        /// Read-only reference to a collection created with the handle. Edit its contents instead
        /// of replacing it.
        /// </summary>
        public ObservableCollection<InkPolyline2> Polylines
        {
            get
            {
                return m_Polylines;
            }
        }

        public HandleState State
        {
            get;
            set;
        }

        public int HandleSerial
        {
            get;
            set;
        }

        public int InRow
        {
            get;
            set;
        }

        private ObservableCollection<InkPolyline2> m_Polylines = new ObservableCollection<InkPolyline2>();
    }

    public class InkPolyline2
    {
        public RoundPolyline aStroke
        {
            get;
            set;
        }

        /// <summary>
        /// Independent of aStroke: setting one does not touch the other, and SetStrokeRect reads
        /// only aStroke.
        /// </summary>
        public RoundPolyline aRawStroke
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a copy of the stored struct, so changes must go through the setter or
        /// SetStrokeRect.
        /// </summary>
        public Rect aRect
        {
            get
            {
                return m_Rect;
            }
            set
            {
                m_Rect = value;
            }
        }

        /// <summary>
        /// Uses the same min and max scan as InkPolyline.SetStrokeRect and truncates each
        /// coordinate toward zero. Points (0.5, 4.9) and (6.2, 1.1) give X 0, Y 1, width 6 and
        /// height 3.
        /// </summary>
        public void SetStrokeRect()
        {
            double iLeft = double.MaxValue;
            double iTop = double.MaxValue;
            double iRight = double.MinValue;
            double iBottom = double.MinValue;

            // A null aStroke keeps the last rectangle.
            if (aStroke != null && aStroke.Points.Count > 0)
            {
                PointCollection aLine = aStroke.Points;

                for (int i = 0, iMax = aLine.Count; i < iMax; i++)
                {
                    if (aLine[i].X > iRight)
                        iRight = (int)aLine[i].X;
                    if (aLine[i].X < iLeft)
                        iLeft = (int)aLine[i].X;
                    if (aLine[i].Y > iBottom)
                        iBottom = (int)aLine[i].Y;
                    if (aLine[i].Y < iTop)
                        iTop = (int)aLine[i].Y;
                }

                m_Rect.X = iLeft;
                m_Rect.Y = iTop;
                m_Rect.Width = iRight - iLeft;
                m_Rect.Height = iBottom - iTop;
            }
        }

        private Rect m_Rect = new System.Windows.Rect();
    }

    public class InkLine2
    {
        public ObservableCollection<InkPolyline2> Polylines
        {
            get
            {
                return m_Polylines;
            }
        }

        /// <summary>
        /// Created with the line. There is no setter, so every caller shares this one collection.
        /// </summary>
        private ObservableCollection<InkPolyline2> m_Polylines = new ObservableCollection<InkPolyline2>();

        public WNBRectangle Rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        /// <summary>
        /// Stores the edges as passed, without checking their order.
        /// </summary>
        public void SetLineRect(int iLeft, int iTop, int iRight, int iBottom)
        {
            m_Rect.right = iRight;
            m_Rect.left = iLeft;
            m_Rect.buttom = iBottom;
            m_Rect.top = iTop;
        }

        /// <summary>
        /// Defaults to 0. No code here ties it to Polylines.
        /// </summary>
        public int StartPointIndex
        {
            get;
            set;
        }

        private WNBRectangle m_Rect = new WNBRectangle();
    }

    public class InkLines2
    {
        public ObservableCollection<InkLine2> Lines
        {
            get
            {
                return m_Lines;
            }
        }

        private ObservableCollection<InkLine2> m_Lines = new ObservableCollection<InkLine2>();
    }

    public class InkPointCollection
    {
        /// <summary>
        /// All four members start as null and are never linked to one another, so callers set the
        /// raw and current points and their polylines separately.
        /// </summary>
        public PointCollection RawInk
        {
            get;
            set;
        }

        public PointCollection NowInk
        {
            get;
            set;
        }

        public RoundPolyline NowPolyline
        {
            get;
            set;
        }

        public RoundPolyline RawPolyline
        {
            get;
            set;
        }
    }

    public class InkPointCollections
    {
        public ObservableCollection<InkPointCollection> Ink
        {
            get
            {
                return m_Ink;
            }
        }

        /// <summary>
        /// Created once. Ink exposes this same instance, so its change notifications reach whoever
        /// holds Ink.
        /// </summary>
        private ObservableCollection<InkPointCollection> m_Ink = new ObservableCollection<InkPointCollection>();
    }
}
