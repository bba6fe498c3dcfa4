using System.Windows.Forms;

namespace Pegasus.Library.Internal
{
    internal static class MouseEmulator
    {
        internal static bool Enabled { get; set; }
    }

    internal static class Mouse
    {
        /// <summary>
        /// Moves the system cursor to (X, Y), or by (X, Y) when Relative is set.
        /// </summary>
        internal static void MouseMove(int X, int Y, bool Relative)
        {
            System.Drawing.Point p = Relative ? Cursor.Position : System.Drawing.Point.Empty;
            Cursor.Position = new System.Drawing.Point(p.X + X, p.Y + Y);
        }
    }
}
