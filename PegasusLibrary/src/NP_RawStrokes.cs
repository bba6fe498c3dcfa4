/*
 * Holds pen strokes as point arrays, along with the device offset, angle and resolution. It
 * converts them among three forms: a versioned little-endian binary layout (the byte-array
 * constructor and AsByteArray), Ink Serialized Format through Microsoft.Ink (ISF and FromISF), and
 * a GDI+ bitmap (AsImage). ISF and AsImage apply the same transform: add the device offset, then
 * scale by a ratio derived from DPIx1000. AsImage can embed the binary layout in the image so the
 * strokes travel with it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Drawing2D;
using SPI = Pegasus.Library.Internal;

namespace Pegasus.Library
{
    [Serializable]
    public class RawStrokes
    {
        /// <summary>
        /// Written as the first byte and required on read; any other value makes the byte-array
        /// constructor throw.
        /// </summary>
        internal const byte Version = 100;

        public short DeviceAngle;
        public short DeviceOffsetX;
        public short DeviceOffsetY;
        /// <summary>
        /// Resolution times 1000. ISF and AsImage divide it by 1000 with integer division, which
        /// drops the fraction.
        /// </summary>
        public int DPIx1000;
        public List<RawStroke> Items;

        public RawStrokes()
        {
            Items = new List<RawStroke>();
        }

        /// <summary>
        /// Reads the layout that AsByteArray writes: a version byte, an int32 stroke count, int16
        /// angle, int16 offset X and Y, and an int32 DPIx1000. Each stroke then has an int16 point
        /// count, an int16 width, an int32 ARGB color and int16 X,Y pairs. BinaryReader reads
        /// little-endian and throws EndOfStreamException on a short array.
        /// </summary>
        public RawStrokes(byte[] byteArray)
        {
            Items = new List<RawStroke>();
            MemoryStream mStream = new MemoryStream(byteArray);
            BinaryReader bReader = new BinaryReader(mStream);
            byte Version = bReader.ReadByte();
            if (Version != RawStrokes.Version) throw new PegasusPenException("The attached Strokes cannot be read. Wrong format!");
            int ItemsCount = bReader.ReadInt32();
            DeviceAngle = bReader.ReadInt16();
            DeviceOffsetX = bReader.ReadInt16();
            DeviceOffsetY = bReader.ReadInt16();
            DPIx1000 = bReader.ReadInt32();

            
            for (int i = 0; i < ItemsCount; i++)
            {
                short PointCount = bReader.ReadInt16();
                RawStroke stroke = new RawStroke(PointCount);
                stroke.Width = bReader.ReadInt16();
                stroke.Color = IntToColor(bReader.ReadInt32());

                for (int k = 0; k < PointCount; k++)
                {
                    stroke.Points[k].X = bReader.ReadInt16();
                    stroke.Points[k].Y = bReader.ReadInt16();
                }

                Items.Add(stroke);
            }
        }

        

        /// <summary>
        /// The header is 15 bytes, and each stroke adds 8 bytes plus 4 per point, so one 3-point
        /// stroke gives 35 bytes. Point count, width and coordinates are cast to short, so values
        /// outside that range keep only their low 16 bits.
        /// </summary>
        public byte[] AsByteArray()
        {
            MemoryStream mStream = new MemoryStream();
            BinaryWriter bWriter = new BinaryWriter(mStream);

            bWriter.Write(RawStrokes.Version);

            int ItemsCount = Items.Count;
            bWriter.Write(ItemsCount);
            bWriter.Write(DeviceAngle);
            bWriter.Write(DeviceOffsetX);
            bWriter.Write(DeviceOffsetY);
            bWriter.Write(DPIx1000);

            foreach (RawStroke stroke in Items)
            {
                bWriter.Write((short)stroke.Points.Length);
                bWriter.Write((short)stroke.Width);
                bWriter.Write(stroke.Color.ToArgb());
                foreach (Point p in stroke.Points)
                {
                    bWriter.Write((short)p.X);
                    bWriter.Write((short)p.Y);
                }
            }

            return mStream.ToArray();
        }

        public byte[] ISF
        {
            get
            {
                Matrix matrix = new Matrix();
                matrix.Translate(DeviceOffsetX, DeviceOffsetY);
                // Translate followed by an appended scale maps (x, y) to ((x + offsetX) * ratio,
                // (y + offsetY) * ratio). For example, DPIx1000 = 1270000 gives 1270 and a ratio
                // of 2, while FromISF's 2540000 gives a ratio of 1.
                var ratio = (float)2540 / (DPIx1000 / 1000);
                matrix.Scale(ratio, ratio, MatrixOrder.Append);

                Microsoft.Ink.Ink ink = new Microsoft.Ink.Ink();
                Microsoft.Ink.Strokes strokes = ink.CreateStrokes();
                foreach (RawStroke stroke in Items)
                {
                    // The points are cloned so the transform leaves Items unchanged.
                    var points = (Point[])stroke.Points.Clone();
                    matrix.TransformPoints(points);
                    Microsoft.Ink.Stroke rStroke = ink.CreateStroke(points);
                    // Strokes with Width 0 or less keep a width of 30 and the default ink color;
                    // positive widths take the stroke's own width and color.
                    rStroke.DrawingAttributes.Width = 30f;
                    rStroke.DrawingAttributes.Height = rStroke.DrawingAttributes.Width;

                    if (stroke.Width > 0)
                    {
                        rStroke.DrawingAttributes.Color = stroke.Color;
                        rStroke.DrawingAttributes.Width = (float)stroke.Width;
                        rStroke.DrawingAttributes.Height = (float)stroke.Width;
                    }

                    strokes.Add(rStroke);
                }

                var isf = ink.Save(Microsoft.Ink.PersistenceFormat.InkSerializedFormat);
                // The Ink is disposed only after Save has produced the byte array.
                ink.Dispose();
                return isf;
            }
        }

        public static RawStrokes FromISF(byte[] ISF)
        {
            var rStrokes = new RawStrokes();

            Microsoft.Ink.Ink ink = new Microsoft.Ink.Ink();
            ink.Load(ISF);

            foreach (Microsoft.Ink.Stroke stroke in ink.Strokes)
            {
                // Deleted strokes and strokes with no packets are skipped.
                if ((stroke.Deleted == false) && ((int)stroke.PacketCount > 0))
                {
                    var points = stroke.GetPoints();
                    var rStroke = new RawStroke(points.Length);
                    rStroke.Color = stroke.DrawingAttributes.Color;
                    // The float ink width is truncated to int, so 52.9 becomes 52.
                    rStroke.Width = (int)stroke.DrawingAttributes.Width;
                    rStroke.Points = points;
                    rStrokes.Items.Add(rStroke);
                }
            }

            // Zero offsets and a DPIx1000 of 2540000 make the ISF getter's transform the identity,
            // so coordinates come back unchanged after an ISF round trip.
            rStrokes.DPIx1000 = 2540 * 1000;
            rStrokes.DeviceOffsetX = 0;
            rStrokes.DeviceOffsetY = 0;

            ink.Dispose();

            return rStrokes;
        }
        
     

        /// <summary>
        /// Convert stroke data to an image.
        /// </summary>
        /// <param name="Resolution">The required pixels-per-inch resolution</param>
        /// <param name="Width">Image width in pixels</param>
        /// <param name="Height">Image height in pixels</param>
        /// <param name="LineWidth">Pen width used to draw the strokes.</param>
        /// <param name="AntiAlias">Set to true to perform anti-aliasing on the resulting image.</param>
        public Image AsImage(float Resolution, int Width, int Height, int LineWidth, bool AntiAlias, PixelOffsetMode pixelOffsetMode, bool SetStrokesTag)
        {
            // Draws on a white background with a black, round-capped pen of LineWidth; stroke
            // colors and widths are not used here.
            Bitmap image = new Bitmap(Width, Height);
            image.SetResolution(Resolution, Resolution);

            Matrix matrix = new Matrix();
            matrix.Translate(DeviceOffsetX, DeviceOffsetY);
            // The scale is the requested resolution divided by the integer resolution. For
            // example, Resolution 300 with DPIx1000 600000 gives 0.5, so a point at (1000, 400)
            // with zero offset lands at (500, 200).
            var pixelRatio = Resolution / (DPIx1000 / 1000);
            matrix.Scale(pixelRatio, pixelRatio, MatrixOrder.Append);

            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);

                if (AntiAlias)
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = pixelOffsetMode;

                System.Drawing.Pen pen = new Pen(Color.Black, (float)LineWidth);
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                foreach (RawStroke stroke in Items)
                {
                    // Strokes with fewer than two points are skipped, since DrawLines needs at
                    // least two.
                    if (stroke.Points.Length > 1)
                    {
                        var points = (Point[])stroke.Points.Clone();
                        matrix.TransformPoints(points);
                        g.DrawLines(pen, points);
                    }
                }
            }

            if (SetStrokesTag)
            {
                // The AsByteArray layout is stored as a property item of the GDI+ byte type (Type
                // 1) with the ID set here. The byte-array constructor can then rebuild the strokes
                // from the image's property items.
                var StrokesData = this.AsByteArray();
                var pi = PropertyTag.PropertyItem;
                pi.Id = 38680;
                pi.Type = 1;
                pi.Len = StrokesData.Length;
                pi.Value = StrokesData;
                image.SetPropertyItem(pi);
            }

            return image;
        }

        public void FlipVertical()
        {
            FlipVertical(-1400);
        }

        /// <summary>
        /// Mirrors each X in place as FlipValue - x and leaves Y alone. With the default -1400, x =
        /// 200 becomes -1600; applying the same value twice restores the original.
        /// </summary>
        public void FlipVertical(int FlipValue)
        {
            foreach (RawStroke stroke in Items)
            {
                Point[] points = stroke.Points;
                for (int i = 0; i < points.Length; i++)
                    points[i].X = FlipValue - points[i].X;
            }
        }

        /// <summary>
        /// Splits a packed ARGB int into its four bytes, the inverse of the Color.ToArgb call in
        /// AsByteArray. The masks undo sign extension, so the negative ARGB value of Color.Black
        /// still gives alpha 255.
        /// </summary>
        private static Color IntToColor(int color)
        {
            int red = (color >> 16) & 0xff;
            int green = (color >> 8) & 0xff;
            int blue = (color >> 0) & 0xff;
            return Color.FromArgb((color >> 24) & 0xff, red, green, blue);
        }

        /// <summary>
        /// Returns the minimum X as Point.X and the maximum X as Point.Y. It seeds both from
        /// Items[0].Points[0], so it needs a first stroke with at least one point.
        /// </summary>
        private Point GetLeftRightEdges()
        {
            int left = Items[0].Points[0].X;
            int right = left;
            foreach (RawStroke stroke in Items)
            {
                Point[] points = stroke.Points;
                foreach (Point p in points)
                {
                    int x = p.X;
                    if (x < left)
                        left = x;
                    else if (x > right)
                        right = x;
                }
            }

            return new Point(left, right);
        }
    }

    [Serializable]
    public class RawStroke
    {
        /// <summary>
        /// The array length set at construction is the point count that AsByteArray writes.
        /// </summary>
        public Point[] Points;
        public int Width;
        /// <summary>
        /// Defaults to black; the binary reader and FromISF overwrite it.
        /// </summary>
        public Color Color = Color.Black;

        public RawStroke(int PointCount)
        {
            Points = new Point[PointCount];
        }
    }
}
