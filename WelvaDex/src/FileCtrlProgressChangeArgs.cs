/*
 * Event data reporting progress as a message kind plus current and total counts.
 */
using System;
using WNBaseObject;

namespace WelvaDex
{
    public class FileCtrlProgressChangeArgs: EventArgs
    {
        public eProgressMsg eProgMsg;
        public int iCurrent;
        public int iTotal;
    }
}
