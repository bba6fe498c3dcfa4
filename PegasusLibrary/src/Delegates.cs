using System;

namespace Pegasus.Library
{
    public delegate void PenEventDelegate(object source, PenEventArgs e);
    public delegate void PenButtonDelegate(object source, PenEventArgs e);
    public delegate void BatteryStatusDelegate(object source, BatteryStatusEventArgs e);
    public delegate void PenModeDelegate(object source, PenModeEventArgs e);
    public delegate void PenDownloadProgressDelegate(object source, PenDownloadProgressEventArgs e);
    public delegate void PenDownloadCompletedDelegate(object source, PenDownloadCompletedEventArgs e);
    public delegate void DetectCompletedDelegate(object source, DetectCompletedEventArgs e);
    public delegate void RawDataReceivedDelegate(object source, RawDataEventArgs e);

    public enum PenMode
    {
        Pen,
        Mouse,
        Download,
        Normal
    }

    public enum DevicePosition
    {
    }

    /// <summary>
    /// One point of a Note: State 1 pen down, 2 move, 3 up (Core.PENDOWN, PENMOVE, PENUP).
    /// </summary>
    [Serializable]
    public class PointState
    {
        public short State;
        public short x;
        public short y;
    }
}
