/*
 * Event data carrying one connection-state flag, IsConnected, to its handlers.
 */
using System;

namespace WelvaDex
{
    public class DougleConnectChangedArgs : EventArgs
    {
        public bool IsConnected;
    }
}
