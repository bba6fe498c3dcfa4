using System;

namespace WelvaDex
{
    /// <summary>
    /// Carries the new and the previous view mode.
    /// </summary>
    public class ViewModeChangedArgs : EventArgs
    {
        public WelvaDex.ViewMode Current;
        public WelvaDex.ViewMode Old;
    }
}
