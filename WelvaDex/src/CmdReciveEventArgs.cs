/*
 * Event data pairing a command ID with three untyped parameters that handlers must cast.
 */
using System;

namespace WelvaDex
{
    public class CmdReciveEventArgs : EventArgs
    {
        public WelvaDex.CMDID ID;
        public object Param1;
        public object Param2;
        public object Param3;
    }
}
