/*
 * Shows a registration prompt built from three localized strings, where the middle string is also
 * the address that "Now" opens. Every button closes the dialog. The caller reads
 * `IsNeverShowRegMsg` afterwards, which is set by "Already" or by a checked NeverShow box when the
 * window closes.
 */
namespace WNAIEFunc
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
	/// WNRegistrationDlg.xaml 的互動邏輯
	/// </summary>
	public partial class WNRegistrationDlg : System.Windows.Window
	{
		private MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        public bool IsNeverShowRegMsg = false;
		/// <summary>
		/// Middle part of the message, reused as the address passed to `GoURL`.
		/// </summary>
		string m_Reghttp;
		public WNRegistrationDlg()
		{
			this.InitializeComponent();

            m_Reghttp = GetString(MLG_WNAIEFUNC.strID.ID_REG_MSG2);
            RegMsg.TextWrapping = System.Windows.TextWrapping.Wrap;
            RegMsg.Text = this.GetString(MLG_WNAIEFUNC.strID.ID_REG_MSG1) + m_Reghttp + this.GetString(MLG_WNAIEFUNC.strID.ID_REG_MSG3);
		}
        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }

        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WelvaDex.WNSystem.GetSystem() != null)
            {
                string szData = WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNBUtility.WNUtility.ReplaceString(@"\r\n", "\r\n", ref szData);

                if (!string.IsNullOrEmpty(szData))
                {
                    return szData;
                }
                else
                    return sID.ToString();
            }
            return "";
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            NeverShowMsg();
        }
        /// <summary>
        /// Only ever sets the flag to true and never clears it. Closing after "Already" leaves it
        /// true even when the box is unchecked.
        /// </summary>
        private void NeverShowMsg(bool bIsAlready = false)
        {
            if (this.NeverShow.IsChecked == true || bIsAlready == true)
            {
                IsNeverShowRegMsg = true;
            }
        }
        private void Already_Click(object sender, RoutedEventArgs e)
        {
            IsNeverShowRegMsg = true;
            this.Close();
        }
        private void Now_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same text that is shown in the middle of the message.
            string st = string.Format(m_Reghttp);
            WelvaDex.WNSystem.GetSystem().GoURL(st);
            this.Close();
        }
        private void Later_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
	}
}
