/*
 * Forwards copy, paste, delete and select-all requests from this panel as toolbar messages to the
 * current system's event object, doing nothing when no system or event object is available.
 */
using System.Windows;
using System.Windows.Controls;
using WNABaseUI;
using WelvaDex;

namespace TorviRa
{
    public partial class WNAMG_Panel : UserControl
    {
        /// <summary>
        /// Yields the current WNSystem, or null when there is none, so callers must check the
        /// result before using it.
        /// </summary>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
                return WNSystem.GetSystem();
            return null;
        }

        public WNAMG_Panel()
        {
            InitializeComponent();
        }

        public void CopyNotes()
        {
            // Both checks are needed because the event object is reached through the system; if
            // either is missing, the request is silently dropped.
            if (GetSystem() != null &&
                GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.COPY, "");
            }
        }
        public void PasteNotes()
        {
            if (GetSystem() != null &&
                GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.PASTE, "");
            }
        }
        public void DeleteNotes()
        {
            if (GetSystem() != null &&
                GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.DELETE, "");
            }
        }
        public void SelectAllNotes()
        {
            if (GetSystem() != null &&
                GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.SELECTALL, "");
            }
        }
    }
}
