/*
 * A WPF user control that relays page-toolbar actions to the rest of the program. Each relay
 * method fetches the shared WNSystem, checks that it and its event object exist, and then calls
 * NotifyPagesToolbar2ClientMsgSent. That call carries this panel as the sender, one TOOLBARMsg
 * value and an empty string. The control handles none of these actions itself. Recognize is the
 * exception: it opens a modal language dialog instead of sending a message.
 */
using System.Windows;
using System.Windows.Controls;

using WelvaDex;

namespace TorviRa
{
    /// <summary>
    /// WNAPage_Panel.xaml 的交互逻辑
    /// </summary>
    public partial class WNAPage_Panel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Returns whatever the static WNSystem.GetSystem() returns, including null when no system
        /// exists, so callers must still null-check the result.
        /// </summary>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
            {
                return WNSystem.GetSystem();
                   
            }
            return null;
        }
        /// <summary>
        /// InitializeComponent builds the XAML-defined layout and must run before any of the
        /// panel's controls are used.
        /// </summary>
        public WNAPage_Panel()
        {
            InitializeComponent();
        }
        public void FitWidth()
        {
            // If either the system or its event object is missing, the request is dropped with no
            // error. Every relay method below follows this same guard-then-notify pattern and
            // differs only in the TOOLBARMsg value it sends.
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.FITWIDTH, "");
            }
        }
        public void FitImg()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.FITIMG, "");
            }
        }
        public void ZoomIn()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.BIG, "");
            }
        }
        public void ZoomOut()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.SMALL, "");
            }
        }
        /// <summary>
        /// Setting Owner to the main window keeps the dialog tied to that window. ShowDialog blocks
        /// this call until the user closes the dialog.
        /// </summary>
        public void Recognize()
        {
            WNALanguageDlg dlg = new WNALanguageDlg();
            dlg.Owner = GetSystem().GetGlobalObject().MainWnd;
            dlg.ShowDialog();
        }
        /// <summary>
        /// The navigation relays only name a direction, and the receiver of the event decides which
        /// page becomes current.
        /// </summary>
        public void GotoFirst()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.GOTOFIRST, "");
            }            
        }
        public void GotoLast()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.GOTOLAST, "");
            }
        }
        public void GotoNext()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.GOTONEXT, "");
            }
        }
        public void GotoPrev()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.GOTOPREV, "");
            }
        }
        /// <summary>
        /// The panel sends only the message, so the receiver decides which pages are copied,
        /// pasted, cut or deleted.
        /// </summary>
        public void CopyPages()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.COPY, "");
            }
        }
        public void PastePages()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.PASTE, "");
            }
        }
        public void DeletePages()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.DELETE, "");
            }
        }
        public void CutPages()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CUT, "");
            }
        }
        public void SelectAllPage()
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.SELECTALL, "");
            }
        }
    }
}
