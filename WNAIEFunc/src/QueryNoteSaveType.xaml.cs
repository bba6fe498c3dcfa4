/*
 * Asks how an imported file should be saved and leaves the answer in public fields for the caller.
 * sType is set from the radio choice when OK is pressed. bISCancel is set by Cancel or by closing
 * the window any other way. Window_Loaded fills the prompt text from the string table.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace WNAIEFunc
{
    /// <summary>
    /// QueryNoteSaveType.xaml 的互動邏輯
    /// </summary>
    public partial class QueryNoteSaveType : Window
    {
        public bool bISCancel = false;
        public bool bISOKClicK = false;
        /// <summary>
        /// Meaningful only when bISOKClicK is true; a cancelled dialog leaves it at its default
        /// value.
        /// </summary>
        public WNFileImportDlg.SaveType sType ;

        private MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        public QueryNoteSaveType()
        {
            this.InitializeComponent();
        }

        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// String-table lookup with \r\n turned into line breaks and the enum name as fallback.
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WelvaDex.WNSystem.GetSystem() != null)
            {
                string sString = WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref sString);
                if (!string.IsNullOrEmpty(sString))
                {
                    return sString;
                }
                return sID.ToString();
            }
            return "";
        }



        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            label1.TextWrapping = System.Windows.TextWrapping.Wrap;
            label1.Text = GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_MSG1) + GetString(MLG_WNAIEFUNC.strID.ID_FILEIMPORT_MSG2);

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Any close that did not come from OK counts as a cancel, including the title-bar close
        /// button.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!bISOKClicK)
            {
                bISCancel = true;
            }
        }

        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            bISOKClicK = true;
            // IsChecked is a nullable bool, so only an explicit true picks REPLACE_NEW_NOTE; false
            // or null falls back to REPLACE_NOTE.
            if (NEW_NTOE.IsChecked == true && NEW_NTOE.IsChecked != null)
            {
                sType = WNFileImportDlg.SaveType.REPLACE_NEW_NOTE;
            }
            else
            {
                sType = WNFileImportDlg.SaveType.REPLACE_NOTE;
            }

            this.Close();
        }

        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            bISCancel = true;
            this.Close();
        }
    }
}
