/*
 * Event data carrying a single WNBNote reference to note-change handlers.
 */
using System;

namespace WelvaDex
{
    public class NoteProptyChangedEventArgs : EventArgs
    {
        public WNBaseObject.WNBNote Note;
    }
}
