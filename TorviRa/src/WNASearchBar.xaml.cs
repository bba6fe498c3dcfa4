/*
 * A WPF search box that relays what the user types to other components through a shared event hub,
 * and clears itself on request. Non-blank text hides the placeholder label and broadcasts
 * SEARCH_TEXT; blank text shows the label and broadcasts SEARCH_CLEAN.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using WelvaDex;

namespace TorviRa
{
    /// <summary>
    /// WNASearchBar.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WNASearchBar : UserControl
    {
        private MLG_TORVIRA m_Mlg = new MLG_TORVIRA();
        public WNASearchBar()
        {
            InitializeComponent();

            // Subscription happens only here, so if the system or its event hub is missing at
            // construction, this control never reacts to clean requests.
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().OnMGToolbar2ClientMsgSent += new WNBEvent.ToolBar2ClientMsgSent(WNASearchBar_OnMGToolbar2ClientMsgSent);
            }
        }

        void WNASearchBar_OnMGToolbar2ClientMsgSent(object sender, ToolBarToClientMsgArgs e)
        {
            // Only messages whose sender is a WNAMG_Client are handled, so this control's own
            // broadcasts, sent with itself as sender, are ignored here.
            if(sender is WNAMG_Client)
            {
                if((TOOLBARMsg)e.Param1 == TOOLBARMsg.SEARCH_CLEAN)
                {
                    ClearResult();
                }
            }
        }

        private WNSystem GetSystem()
        {
            if(WNSystem.GetSystem() != null)
            {
                return WNSystem.GetSystem();
            }
            return null;
        }

        public MLG_TORVIRA Text
        {
            get { return m_Mlg; }
        }

        private void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.tbSearch.Text != null)
            {
                ClearResult();

                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.SEARCH_CLEAN, "");
            }
        }

        private void tbSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only input such as "   " counts as blank and is treated as a clear.
            if (!String.IsNullOrEmpty(this.tbSearch.Text) && !String.IsNullOrWhiteSpace(this.tbSearch.Text))
            {
                this.laBackSearch.Visibility = System.Windows.Visibility.Hidden;
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.SEARCH_TEXT, this.tbSearch.Text);
            }
            else
            {
                this.laBackSearch.Visibility = System.Windows.Visibility.Visible;
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.SEARCH_CLEAN, "");
            }
        }

        private void ClearResult()
        {
            // Changing Text from non-empty to empty raises TextChanged, which also broadcasts
            // SEARCH_CLEAN.
            this.tbSearch.Text = "";
            this.laBackSearch.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
