// Plain stand-in for the pen's receiver, a USB HID device. It answers the reports that PegasusLibrary's
// SpecifiedUSBDevice sends (version, pen mode, date, flash reads, memory clear) and sends pen packets for
// strokes written live. It holds the pages of ink given to it. It serves a pseudo-terminal (Linux libc);
// the program is pointed at it by the setting PEGASUS_HID_DEVICE=<its path>.
// Start: mono PenReceiver.exe [page.txt ...]  (a page file holds one stroke per line: "x,y x,y ...").
// Live pen: on standard input, one command a line, "write x,y x,y ..." (a stroke) or "hover x,y".
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Stubs.PenReceiver
{
    public class PenReceiver : IDisposable
    {
        const int ReportLength = 33, SectorSize = 0x80000, StartCode = 0x0AA551FD;

        public byte ProductID = 91;
        private byte tabletMode = 1;
        private readonly List<Point[][]> pages = new List<Point[][]>();
        private readonly List<DateTime> dates = new List<DateTime>();
        private byte[] notes;
        private int master = -1, slave = -1;
        private volatile bool stopped;
        private Thread server;

        public string DevicePath { get; private set; }

        public void AddPage(params Point[][] strokes)
        {
            lock (pages)
            {
                pages.Add(strokes);
                dates.Add(DateTime.Now);
                notes = null;
            }
        }

        public void Clear()
        {
            lock (pages)
            {
                pages.Clear();
                dates.Clear();
                notes = null;
            }
        }

        public int PageCount
        {
            get { lock (pages) return pages.Count; }
        }

        public string Start()
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("No pseudo-terminal.");
            DevicePath = Marshal.PtrToStringAnsi(ptsname(master));
            // Held open so that the line stays up until the program opens it; raw, so nothing is echoed.
            slave = open(DevicePath, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[256];
            if (slave < 0 || tcgetattr(slave, termios) != 0)
                throw new IOException("No pseudo-terminal.");
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
            server = new Thread(Serve);
            server.IsBackground = true;
            server.Start();
            return DevicePath;
        }

        /// <summary>Sends a stroke as the pen writes it live: tip down at each point, then up.</summary>
        public void Write(Point[] stroke)
        {
            foreach (Point p in stroke)
                Send(Packet(0x81, p));
            Send(Packet(0x80, stroke[stroke.Length - 1]));
        }

        public void Hover(Point p)
        {
            Send(Packet(0x88, p));
        }

        /// <summary>Unplugs the receiver.</summary>
        public void Dispose()
        {
            stopped = true;
            if (server != null)
                server.Join();
            close(slave);
            close(master);
        }

        static byte[] Packet(byte penState, Point p)
        {
            // Battery normal (0x80 | 0x02), pen state, X and Y as little-endian int16.
            return new byte[] { 0x82, penState, (byte)p.X, (byte)(p.X >> 8), (byte)p.Y, (byte)(p.Y >> 8) };
        }

        /// <summary>The notes as the flash holds them: each a 14-byte header (end offset, orientation,
        /// page number, minutes since 2008), then int16 points, each stroke closed by (0, -32768).</summary>
        byte[] Notes()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            for (int i = 0; i < pages.Count; i++)
            {
                long start = ms.Position;
                w.Write(new byte[14]);
                foreach (Point[] stroke in pages[i])
                {
                    foreach (Point p in stroke)
                    {
                        w.Write((short)p.X);
                        w.Write((short)p.Y);
                    }
                    w.Write((short)0);
                    w.Write(short.MinValue);
                }
                long end = ms.Position;
                ms.Position = start;
                w.Write((byte)end); w.Write((byte)(end >> 8)); w.Write((byte)(end >> 16));
                w.Write((byte)0);
                w.Write((ushort)(i + 1));
                w.Write((uint)(dates[i] - new DateTime(2008, 1, 1)).TotalMinutes);
                ms.Position = end;
            }
            return ms.ToArray();
        }

        byte[] ReadMemory(int address, int length)
        {
            byte[] memory;
            int offset = address;
            lock (pages)
            {
                if (notes == null)
                    notes = Notes();
                if (address >= SectorSize)
                {
                    memory = notes;
                    offset -= SectorSize;
                }
                else
                {
                    MemoryStream ms = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(ms);
                    if (pages.Count > 0)
                    {
                        w.Write(StartCode);
                        w.Write((ushort)pages.Count);
                        w.Write(notes.Length);
                    }
                    memory = ms.ToArray();
                }
            }
            byte[] data = new byte[length];
            for (int k = 0; k < length; k++)
                data[k] = offset + k < memory.Length ? memory[offset + k] : (byte)0xFF;
            return data;
        }

        byte[] Answer(byte[] r)
        {
            switch (r[0])
            {
                case 0x90: // flash
                    if (r[1] == 0xE8) // read
                        return Concat(new byte[] { 0x90, 0xE8 }, ReadMemory(BitConverter.ToInt32(r, 2), r[6]));
                    return null;
                case 0x91: // device command
                    if (r[1] == 0x92) // version: PID, firmware, analog and pad versions, tablet mode
                        return new byte[] { 0x91, 0x92, 0, 0, ProductID, 1, 0, 1, 0, 1, 0, 0, tabletMode };
                    return null;
                case 0x94: // set date and time
                    return new byte[] { 0x94, 0 };
                case 0x95: // clear memory
                    Clear();
                    return new byte[] { 0x95, 0 };
                case 0x97: // tablet and pen mode; 0 leaves a mode as it is
                    if (r[1] != 0)
                        tabletMode = r[1];
                    return new byte[] { 0x97, 0 };
            }
            return null;
        }

        void Serve()
        {
            byte[] report = new byte[ReportLength];
            int n = 0;
            PollFd pfd = new PollFd();
            pfd.fd = master;
            pfd.events = 1; // POLLIN
            while (!stopped)
            {
                if (poll(ref pfd, 1, 100) <= 0 || (pfd.revents & 1) == 0)
                    continue;
                byte[] buffer = new byte[ReportLength - n];
                int got = (int)read(master, buffer, (IntPtr)buffer.Length);
                if (got <= 0)
                    continue;
                Array.Copy(buffer, 0, report, n, got);
                n += got;
                if (n < ReportLength)
                    continue;
                n = 0;
                byte[] request = new byte[ReportLength - 1];
                Array.Copy(report, 1, request, 0, request.Length);
                byte[] answer = Answer(request);
                if (answer != null)
                    Send(answer);
            }
        }

        void Send(byte[] data)
        {
            byte[] report = new byte[ReportLength];
            Array.Copy(data, 0, report, 1, data.Length);
            lock (this)
                write(master, report, (IntPtr)report.Length);
        }

        static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] c = new byte[a.Length + b.Length];
            a.CopyTo(c, 0);
            b.CopyTo(c, a.Length);
            return c;
        }

        static Point[] Stroke(string line)
        {
            List<Point> stroke = new List<Point>();
            foreach (string xy in line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] v = xy.Split(',');
                stroke.Add(new Point(int.Parse(v[0]), int.Parse(v[1])));
            }
            return stroke.ToArray();
        }

        static int Main(string[] args)
        {
            PenReceiver receiver = new PenReceiver();
            foreach (string file in args)
            {
                List<Point[]> strokes = new List<Point[]>();
                foreach (string line in File.ReadAllLines(file))
                {
                    Point[] stroke = Stroke(line);
                    if (stroke.Length > 0)
                        strokes.Add(stroke);
                }
                receiver.AddPage(strokes.ToArray());
            }
            Console.WriteLine("PEGASUS_HID_DEVICE=" + receiver.Start());
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                string[] c = command.Split(new char[] { ' ' }, 2);
                try
                {
                    Point[] points = Stroke(c.Length > 1 ? c[1] : "");
                    if (c[0] == "write" && points.Length > 0)
                        receiver.Write(points);
                    else if (c[0] == "hover" && points.Length == 1)
                        receiver.Hover(points[0]);
                    else
                        throw new FormatException();
                }
                catch (Exception)
                {
                    Console.Error.WriteLine("Cannot read: " + command);
                }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        const int O_RDWR = 2, O_NOCTTY = 0x100;
        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc")] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint nfds, int timeout);
    }
}
