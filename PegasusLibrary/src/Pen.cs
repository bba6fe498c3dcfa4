/*
 * Event argument types that hand a downloaded Notebook, or a detection result with its port, to
 * handlers, together with any error that occurred.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows.Forms;

namespace Pegasus.Library
{
    #region PenDownloadEventHandler definition
    public class PenDownloadCompletedEventArgs : EventArgs
    {
        public Notebook Notebook { get; internal set; }
        /// <summary>
        /// Unlike Notebook, this is a public field that code outside the assembly can also write.
        /// </summary>
        public Exception Error;
        public bool Cancelled;
    }
    #endregion

    #region DetectedEventHandler definition
    public class DetectCompletedEventArgs : EventArgs
    {
        public bool Detected { get; internal set; }
        public int Port { get; internal set; }
        public Exception Error;
    }
    #endregion
}
