using System;
using System.Windows.Forms;

namespace Pegasus.Library.Internal
{
    /// <summary>
    /// Hidden window made on the thread that first uses Core (the program's UI thread). Core posts its
    /// events to it; that thread's message loop hands them, in the order posted, to Core.ProcessMsesages.
    /// </summary>
    internal class UserMessageLoopForm : Form
    {
        internal UserMessageLoopForm()
        {
            CreateHandle();
        }

        internal void PostMessage(int msg, int wParam, int lParam)
        {
            BeginInvoke(new MethodInvoker(delegate
            {
                Message m = Message.Create(Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
                Core.ProcessMsesages(ref m);
            }));
        }
    }
}
