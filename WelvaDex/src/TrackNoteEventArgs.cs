using System;

namespace WelvaDex
{
    /// <summary>
    /// Reports a change to a note in a collection.
    /// </summary>
    public class TrackNoteEventArgs : EventArgs
    {
        public WNBaseObject.WNBNote Note;
        public CollectionArgAction Action;
        /// <summary>
        /// Defaults to false; the constructor sets it so.
        /// </summary>
        public bool bPenViewTrigger;
        public TrackNoteEventArgs()
        {
            bPenViewTrigger = false;
        }
    }
}
