/*
 * Event argument types that each carry one value to event handlers. Their setters are internal, so
 * only this assembly fills them. ToString gives a short readable form.
 */
using System;
using System.Drawing;

namespace Pegasus.Library
{
    public class PenEventArgs : EventArgs
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }

        public override string ToString()
        {
            return "x=" + X.ToString() + ",y=" + Y.ToString();
        }

        public Point Location
        {
            get
            {
                return new Point(X, Y);
            }
        }
    }
    
    public class BatteryStatusEventArgs : EventArgs
    {
        public BatteryStatus Status { get; internal set; }

        /// <summary>
        /// Every status other than Low prints as Normal.
        /// </summary>
        public override string ToString()
        {
            if (Status == BatteryStatus.Low)
                return "BatteryStatus: Low";
            else
                return "BatteryStatus: Normal";
        }
    }
    
    public class PenModeEventArgs : EventArgs
    {
        public PenMode Mode { get; internal set; }

        /// <summary>
        /// Every mode other than Mouse prints as Pen.
        /// </summary>
        public override string ToString()
        {
            if (Mode == PenMode.Mouse)
                return "PenMode: Mouse";
            else
                return "PenMode: Pen";
        }
    }

    public class PenDownloadProgressEventArgs : EventArgs
    {
        public int Progress { get; internal set; }

        public override string ToString()
        {
            return "Download Progress:" + Progress.ToString();
        }
    }

    public class RawDataEventArgs : EventArgs
    {
        public byte[] RawData { get; internal set; }

        public override string ToString()
        {
            // The hex text comes from Internal.Core.ByteArrayToHexString applied to the stored
            // array.
            return Internal.Core.ByteArrayToHexString(RawData);
        }
    }
}
