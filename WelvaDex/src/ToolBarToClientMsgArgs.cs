using System;

namespace WelvaDex
{
    /// <summary>
    /// Carries two untyped values from the toolbar.
    /// </summary>
    public class ToolBarToClientMsgArgs : EventArgs
    {
        public object Param1;
        public object Param2;
    }
}
