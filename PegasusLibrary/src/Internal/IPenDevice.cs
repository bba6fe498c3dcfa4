using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pegasus.Library.Internal
{
    /// <summary>
    /// A connected receiver, over USB HID (SpecifiedUSBDevice) or a serial port (SpecifiedSerialDevice).
    /// </summary>
    internal interface IPenDevice
    {
        string GetPortName();
        int GetNumberOfNotes();
        void Download();
        bool Erase();
        void SetDateTime();
        bool SetTabletAndPenMode(byte tabletModeValue, byte penModeValue);
        void SendGetVersionCommand();
        int GetDeviceID();
        void SetDeviceID(int DeviceID);
        void ClearDeviceID();
        byte[] GetDeviceChipID();
        void SendOSCommand(byte osVersion);
        void DisconnectDevice();
        void SetCalibration(Point[] PenCoordinates, Point[] TabletCoordinates);
        void SetCalibration(int ScaleX, int OffsetX, int ScaleY, int OffsetY, int Cos_α, int Sin_α);
        void SetCalibration(Matrix TransformMatrix);
        Point TestPenToTablet(int X, int Y);
    }

    internal enum SerialPortState
    {
        None,
        Detecting
    }
}
