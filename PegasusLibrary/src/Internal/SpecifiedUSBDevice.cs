using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;

namespace Pegasus.Library.Internal
{
    /// <summary>
    /// The receiver on USB HID. Every report, in and out, is a report ID byte (0) and PacketSize bytes.
    /// Out: [Flash, HIDCommands, args], [Data, HIDCommand, args], or [HIDMessages setting, args].
    /// In: a 6-byte pen packet as Core.ParsePacket reads it (byte 0 is 0x80 | battery, byte 1 is
    /// 0x80 | tip/button/hover), or a reply that repeats the request's first byte (and for Flash and
    /// Data its second) before its payload. Flash memory: at 0 a header (start code u32, note count
    /// u16, notes size u32); the notes from ExternalFlash_SECTOR_SIZE on, as Notebook reads them.
    /// </summary>
    internal class SpecifiedUSBDevice : IPenDevice, IDisposable
    {
        private const int ReportLength = 1 + (int)HIDPDataProtocol.PacketSize;
        private const int ChunkSize = (int)HIDPDataProtocol.HIDPacketSize;

        private UsbHidPort Port;
        private string DevicePath;
        private Stream Input;
        private Stream Output;
        private bool disposed = false;

        private object CommandLock = new object();
        private ManualResetEvent ReplyEvent = new ManualResetEvent(false);
        private byte[] Awaited;
        private byte[] Reply;

        public bool RawMode { get; set; }

        public SpecifiedUSBDevice(UsbHidPort Port, string DevicePath, Stream Input, Stream Output)
        {
            this.Port = Port;
            this.DevicePath = DevicePath;
            this.Input = Input;
            this.Output = Output;

            Thread reader = new Thread(ReadReports);
            reader.IsBackground = true;
            reader.Name = "Pegasus USB reader";
            reader.Start();
        }

        private void ReadReports()
        {
            try
            {
                while (true)
                {
                    byte[] report = new byte[ReportLength];
                    for (int n = 0; n < ReportLength; )
                    {
                        int read = Input.Read(report, n, ReportLength - n);
                        if (read <= 0)
                            throw new IOException("The receiver is gone.");
                        n += read;
                    }
                    byte[] data = new byte[ReportLength - 1];
                    Array.Copy(report, 1, data, 0, data.Length);

                    if (((data[0] & 0xFC) == 0x80) && ((data[1] & 0xF0) == 0x80))
                    {
                        byte[] packet = new byte[6];
                        Array.Copy(data, packet, 6);
                        if (RawMode)
                            Core.DoRawDataReceived(packet);
                        else
                            Core.ParsePacket(packet);
                    }
                    else
                    {
                        byte[] awaited = Awaited;
                        if (awaited != null && data[0] == awaited[0] && (awaited[0] > (byte)HIDMessages.Data || data[1] == awaited[1]))
                        {
                            Reply = data;
                            ReplyEvent.Set();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if (!disposed)
                Port.SpecifiedDevice = null;
        }

        public void SendUSBCommand(byte[] Command)
        {
            byte[] report = new byte[ReportLength];
            Array.Copy(Command, 0, report, 1, Command.Length);
            lock (Output)
            {
                Output.Write(report, 0, report.Length);
                Output.Flush();
            }
        }

        /// <summary>
        /// Sends a request and waits up to 5 seconds for its reply.
        /// </summary>
        private byte[] RunCommand(params byte[] Command)
        {
            lock (CommandLock)
            {
                ReplyEvent.Reset();
                Reply = null;
                Awaited = Command;
                try
                {
                    SendUSBCommand(Command);
                    if (!ReplyEvent.WaitOne(5000, false))
                        throw new PegasusDeviceNotRespondedException();
                    return Reply;
                }
                finally
                {
                    Awaited = null;
                }
            }
        }

        private byte[] ReadChip(int Address, int Length)
        {
            byte[] reply = RunCommand((byte)HIDMessages.Flash, (byte)HIDCommands.ReadChip,
                (byte)Address, (byte)(Address >> 8), (byte)(Address >> 16), (byte)(Address >> 24), (byte)Length);
            byte[] data = new byte[Length];
            Array.Copy(reply, 2, data, 0, Length);
            return data;
        }

        /// <summary>
        /// Reads the flash header: the note count and the size of the notes; an erased header gives 0 and 0.
        /// </summary>
        private void ReadHeader(out int NotesCount, out int NotesSize)
        {
            byte[] h = ReadChip(0, 10);
            NotesCount = 0;
            NotesSize = 0;
            if (BitConverter.ToInt32(h, 0) == (int)HIDPDataProtocol.ExternalFlash_HEADER_START_CODE)
            {
                NotesCount = h[4] + (h[5] << 8);
                NotesSize = BitConverter.ToInt32(h, 6);
            }
        }

        #region IPenDevice Implementation

        public string GetPortName()
        {
            return DevicePath;
        }

        public int GetNumberOfNotes()
        {
            int count, size;
            ReadHeader(out count, out size);
            return count;
        }

        public void Download()
        {
            int count, size;
            ReadHeader(out count, out size);

            byte[] buffer = new byte[size];
            int lastProgressPercent = 0;
            for (int offset = 0; offset < size; offset += ChunkSize)
            {
                int length = Math.Min(ChunkSize, size - offset);
                Array.Copy(ReadChip((int)HIDPDataProtocol.ExternalFlash_SECTOR_SIZE + offset, length), 0, buffer, offset, length);

                int progressPercent = (int)((long)(offset + length) * 100 / size);
                if (progressPercent > lastProgressPercent)
                {
                    Core.AsyncCallEvent(PenActions.PenDownloadProgress, progressPercent, 0);
                    lastProgressPercent = progressPercent;
                }

                // A cancelled download leaves Core.notebook as it was.
                if (Core.DownloadCancellationPending())
                {
                    return;
                }
            }

            Core.notebook = new Notebook(buffer, (int)Core.PID);
        }

        public bool Erase()
        {
            return RunCommand((byte)HIDMessages.ClearMemory)[1] == 0;
        }

        public void SetDateTime()
        {
            uint minutes = (uint)(DateTime.Now - new DateTime(2008, 1, 1)).TotalMinutes;
            RunCommand((byte)HIDMessages.SetDateTime, (byte)minutes, (byte)(minutes >> 8), (byte)(minutes >> 16), (byte)(minutes >> 24));
        }

        public bool SetTabletAndPenMode(byte tabletModeValue, byte penModeValue)
        {
            return RunCommand((byte)HIDMessages.SetPenMode, tabletModeValue, penModeValue)[1] == 0;
        }

        public void SendGetVersionCommand()
        {
            byte[] reply = RunCommand((byte)HIDMessages.Data, (byte)HIDCommand.GET_VERSION);
            byte[] version = new byte[11];
            Array.Copy(reply, 2, version, 0, 11);
            Core.ParseGetVersionResponse(version);
        }

        public int GetDeviceID()
        {
            throw new NotSupportedException();
        }

        public void SetDeviceID(int DeviceID)
        {
            SendUSBCommand(new byte[] { (byte)HIDMessages.Data, (byte)HIDCommand.SET_DEV_ID,
                (byte)DeviceID, (byte)(DeviceID >> 8), (byte)(DeviceID >> 16), (byte)(DeviceID >> 24) });
        }

        public void ClearDeviceID()
        {
            SendUSBCommand(new byte[] { (byte)HIDMessages.Data, (byte)HIDCommand.CLEAR_DEV_ID });
        }

        public byte[] GetDeviceChipID()
        {
            byte[] reply = RunCommand((byte)HIDMessages.Data, (byte)HIDCommand.GET_CHIP_ID);
            byte[] chipID = new byte[12];
            Array.Copy(reply, 2, chipID, 0, 12);
            return chipID;
        }

        public void SendOSCommand(byte osVersion)
        {
            SendUSBCommand(new byte[] { (byte)HIDMessages.Data, (byte)HIDCommand.SEND_OS_VERSION, osVersion });
        }

        public void DisconnectDevice()
        {
            SendUSBCommand(new byte[] { (byte)HIDMessages.Data, (byte)HIDCommand.DISCONNECT_USB });
        }

        public void SetCalibration(Point[] PenCoordinates, Point[] TabletCoordinates)
        {
            throw new NotSupportedException();
        }

        public void SetCalibration(int ScaleX, int OffsetX, int ScaleY, int OffsetY, int Cos_α, int Sin_α)
        {
            throw new NotSupportedException();
        }

        public void SetCalibration(Matrix TransformMatrix)
        {
            throw new NotSupportedException();
        }

        public Point TestPenToTablet(int X, int Y)
        {
            throw new NotSupportedException();
        }

        #endregion

        public void Dispose()
        {
            disposed = true;
            Input.Dispose();
            Output.Dispose();
        }
    }
}
