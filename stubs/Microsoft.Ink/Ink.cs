// Plain stand-in for the Tablet PC SDK's Microsoft.Ink (ink data part): strokes of points with their
// drawing attributes. Save/Load use a plain format of this stand-in (stroke count, then per stroke width,
// height, colour, point count and points), not the real Ink Serialized Format; the base64 form is that
// text behind "base64:" and ends with a zero byte.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

namespace Microsoft.Ink
{
    public enum PersistenceFormat
    {
        InkSerializedFormat,
        Base64InkSerializedFormat
    }

    public class DrawingAttributes
    {
        public float Width = 53f;
        public float Height = 53f;
        public Color Color = Color.Black;
    }

    public class Stroke
    {
        private Point[] points;
        public DrawingAttributes DrawingAttributes = new DrawingAttributes();
        public bool Deleted { get; internal set; }

        internal Stroke(Point[] points)
        {
            this.points = (Point[])points.Clone();
        }

        public int PacketCount
        {
            get { return points.Length; }
        }

        public Point[] GetPoints()
        {
            return (Point[])points.Clone();
        }

        public void Transform(Matrix inkTransform)
        {
            if (points.Length > 0)
                inkTransform.TransformPoints(points);
        }
    }

    public class Strokes : IEnumerable
    {
        internal List<Stroke> items = new List<Stroke>();

        public void Add(Stroke stroke)
        {
            items.Add(stroke);
        }

        public void Add(Strokes strokes)
        {
            items.AddRange(strokes.items);
        }

        public void Clear()
        {
            items.Clear();
        }

        public int Count
        {
            get { return items.Count; }
        }

        public Stroke this[int index]
        {
            get { return items[index]; }
        }

        public int IndexOf(Stroke stroke)
        {
            return items.IndexOf(stroke);
        }

        // The box round every point of every stroke; empty when there are no points.
        public Rectangle GetBoundingBox()
        {
            int l = int.MaxValue, t = int.MaxValue, r = int.MinValue, b = int.MinValue;
            foreach (Stroke s in items)
                foreach (Point p in s.GetPoints())
                {
                    l = Math.Min(l, p.X); t = Math.Min(t, p.Y); r = Math.Max(r, p.X); b = Math.Max(b, p.Y);
                }
            return l > r ? Rectangle.Empty : Rectangle.FromLTRB(l, t, r, b);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Ink : IDisposable
    {
        private Strokes strokes = new Strokes();

        public Strokes Strokes
        {
            get { return strokes; }
        }

        public Strokes CreateStrokes()
        {
            return new Strokes();
        }

        public Stroke CreateStroke(Point[] points)
        {
            Stroke stroke = new Stroke(points);
            strokes.Add(stroke);
            return stroke;
        }

        public byte[] Save(PersistenceFormat format)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(strokes.items.Count);
            foreach (Stroke s in strokes.items)
            {
                w.Write(s.DrawingAttributes.Width);
                w.Write(s.DrawingAttributes.Height);
                w.Write(s.DrawingAttributes.Color.ToArgb());
                Point[] pts = s.GetPoints();
                w.Write(pts.Length);
                foreach (Point p in pts)
                {
                    w.Write(p.X);
                    w.Write(p.Y);
                }
            }
            byte[] isf = ms.ToArray();
            if (format == PersistenceFormat.InkSerializedFormat)
                return isf;
            return Encoding.ASCII.GetBytes("base64:" + Convert.ToBase64String(isf) + "\0");
        }

        public void Load(byte[] data)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(data));
            strokes = new Strokes();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                DrawingAttributes da = new DrawingAttributes();
                da.Width = r.ReadSingle();
                da.Height = r.ReadSingle();
                da.Color = Color.FromArgb(r.ReadInt32());
                Point[] pts = new Point[r.ReadInt32()];
                for (int k = 0; k < pts.Length; k++)
                    pts[k] = new Point(r.ReadInt32(), r.ReadInt32());
                CreateStroke(pts).DrawingAttributes = da;
            }
        }

        public void Dispose()
        {
        }
    }
}
