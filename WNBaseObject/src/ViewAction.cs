using System;
using System.Collections.Generic;

namespace WNBaseObject
{
    /// <summary>
    /// Clipboard content: the IDs of copied or cut notes or pages, and for pages the note they
    /// came from.
    /// </summary>
    public class ViewAction
    {
        public Action action;
        public List<Guid> guids;
        public Guid BelongNoteID;
    }
}
