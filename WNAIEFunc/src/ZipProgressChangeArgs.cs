using System;

namespace WNAIEFunc
{
    /// <summary>
    /// Progress (percent) of unpacking a .wnxf archive.
    /// </summary>
    public class ZipProgressChangeArgs : EventArgs
    {
        public int nProgress;
    }
}
