using System;

namespace WelvaDex
{
    /// <summary>
    /// Reports a change to a page in a collection.
    /// </summary>
    public class TrackPageEventArgs : EventArgs
    {
        public WNBaseObject.WNBPageBase Page;
        public CollectionArgAction Action;
    }
}
