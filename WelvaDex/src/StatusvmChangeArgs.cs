/*
 * Event data carrying one SSViewMode value, vm, to its handlers.
 */
using System;

namespace WelvaDex
{
    public class StatusvmChangeArgs : EventArgs
    {
        public SSViewMode vm;
    }
}
