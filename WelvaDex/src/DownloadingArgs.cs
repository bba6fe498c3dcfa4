/*
 * Event data carrying a single IsDownload flag to its handlers.
 */
using System;

namespace WelvaDex
{
    public class DownloadingArgs : EventArgs
    {
        public bool IsDownload;
    }
}
