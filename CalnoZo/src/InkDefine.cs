/*
 * Declares the data the ink editor passes around: event argument classes and delegates for toolbar
 * messages, enabling buttons, auto-scroll and margins, enums for buttons and cursors, and nested
 * ink containers. An InkLines holds InkLine items, and each InkLine owns InkPolyline strokes plus
 * an integer bounding box. InkStrokeHandle groups polylines under a state and serial. An
 * InkPolyline's rectangle is only current after SetStrokeRect runs on its present points.
 */
using System;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using WNBaseObject;

namespace CalnoZo
{
    public delegate void AutoScrollHandle(Object sender, AutoScrollEventArgs e);

    public class MsgEventArgs : EventArgs
    {
        public MsgType aMsg;
    }

    public class MousePenEventArgs : EventArgs
    {
        public System.Windows.Point aPoint;
        public WNBPointStatus pStatus;
    }

    public class AutoScrollEventArgs : EventArgs
    {
        public bool Negative;
        /// <summary>
        /// Spelled HorizontalSrcoll as declared. Both flags default to false, so a fresh instance
        /// describes a positive, non-horizontal scroll.
        /// </summary>
        public bool HorizontalSrcoll;
    }

    public class EnabledContextMenuEventArgs : EventArgs
    {
        public BtnName Name;
        public bool Enabled;
    }

    public enum BtnName
    {
        SAVE,
        UNDO,
        REDO,
        PEN,
        MOUSEPEN,
        CLEAR,
        HAND,
        SMALL,
        BIG,
        FIT
    }

    public enum CursorTypes
    {
        PEN,
        BIG,
        SMALL,
        /// <summary>
        /// The list is read back by index, so the order of these nine adds must stay in step with
        /// the indices used in the restore branch below.
        /// </summary>
        CLEAR
    }

    public class RunBtnEventArgs : EventArgs
    {
        public BtnName Name;
    }

    public class ResetMarginEventArgs : EventArgs
    {
        public double Left;
        public double Top;
        public double Right;
        public double Bottom;
    }

    public delegate void ChangeMsgHandle(Object sender, MsgEventArgs e);
    public delegate void EnabledContextMenuEventHandle(Object sender, EnabledContextMenuEventArgs e);

    public class FocusLine
    {
        /// <summary>
        /// Each edge line is created with the object and is also a public field, so a field and its
        /// matching property below refer to the same Line.
        /// </summary>
        public Line m_Left = new Line();
        public Line m_Top = new Line();
        public Line m_Right = new Line();
        public Line m_Bottom = new Line();

        public System.Windows.Shapes.Line Left
        {
            get { return m_Left; }
            set { m_Left = value; }
        }

        public System.Windows.Shapes.Line Top
        {
            get { return m_Top; }
            set { m_Top = value; }
        }

        public System.Windows.Shapes.Line Right
        {
            get { return m_Right; }
            set { m_Right = value; }
        }

        public System.Windows.Shapes.Line Bottom
        {
            get { return m_Bottom; }
            set { m_Bottom = value; }
        }
    }

    /// <summary>
    /// 단순히 InkStroke와 이것의 State만을 가지는 객체
    /// 두개의 일을 하는데 하나는 InkCanvas에 필요없는 Stroke를 지우고
    /// 그림에만 해당되는 Document에서 지우지 않고 상태만 변경함
    /// </summary>
    public class InkStrokeHandle
    {
        /// <summary>
        /// Read-only reference: the collection is created once per handle, so callers add or remove
        /// polylines rather than replace the list.
        /// </summary>
        public ObservableCollection<InkPolyline> Polylines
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

        private ObservableCollection<InkPolyline> m_Polylines = new ObservableCollection<InkPolyline>();
    }

    public class InkPolyline
    {
        public RoundPolyline aStroke
        {
            get;
            set;
        }

        /// <summary>
        /// Rect is a struct, so the getter hands back a copy. The stored rectangle changes only
        /// through the setter or SetStrokeRect.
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
        /// Scans every point once, keeping the running minimum and maximum on each axis, then
        /// writes them into the stored rectangle. Coordinates are truncated toward zero when
        /// stored: points (3.7, 2.2) and (10.9, -1.5) give X 3, Y -1, width 7 and height 3. A
        /// single point yields a zero-size rectangle at that point.
        /// </summary>
        public void SetStrokeRect()
        {
            // The extremes start at opposite limits, so the first point replaces all four.
            double iLeft = double.MaxValue;
            double iTop = double.MaxValue;
            double iRight = double.MinValue;
            double iBottom = double.MinValue;

            // A null stroke leaves the previous rectangle untouched rather than resetting it.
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

                // Width and height cannot be negative here, because at least one point was seen
                // and truncation keeps right no lower than left.
                m_Rect.X = iLeft;
                m_Rect.Y = iTop;
                m_Rect.Width = iRight - iLeft;
                m_Rect.Height = iBottom - iTop;
            }
        }

        private Rect m_Rect = new System.Windows.Rect();
    }

    public class InkLine
    {
        public ObservableCollection<InkPolyline> Polylines
        {
            get
            {
                return m_Polylines;
            }
        }
        public WNBRectangle Rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        /// <summary>
        /// Only stores the four edges as given. No ordering check is made, so callers must pass
        /// left not greater than right and top not greater than bottom themselves.
        /// </summary>
        public void SetLineRect(int iLeft, int iTop, int iRight, int iBottom)
        {
            m_Rect.right = iRight;
            m_Rect.left = iLeft;
            m_Rect.buttom = iBottom;
            m_Rect.top = iTop;
        }

        /// <summary>
        /// Defaults to 0. Nothing in this class sets it or checks it against the polylines.
        /// </summary>
        public int StartPointIndex
        {
            get;
            set;
        }

        private WNBRectangle m_Rect = new WNBRectangle();
        private ObservableCollection<InkPolyline> m_Polylines = new ObservableCollection<InkPolyline>();
    }

    public class InkLines
    {
        public ObservableCollection<InkLine> Lines
        {
            get
            {
                return m_Lines;
            }
        }

        /// <summary>
        /// Created once per container. Lines exposes this same instance, so its change
        /// notifications reach any binding on Lines.
        /// </summary>
        private ObservableCollection<InkLine> m_Lines = new ObservableCollection<InkLine>();
    }
}
