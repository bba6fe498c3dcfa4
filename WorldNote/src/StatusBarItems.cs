using System.Windows.Controls;

namespace WorldNote
{
    /// <summary>
    /// Status bar item that says whether ink is being downloaded from the receiver.
    /// </summary>
    public class StatusDownload : TextBlock
    {
        private MLG_MAINDLG m_Mlg = new MLG_MAINDLG();

        public bool IsDownload
        {
            set { Text = value ? m_Mlg["ID_DOWNLOADING"] : ""; }
        }
    }

    /// <summary>
    /// Status bar item that says whether the pen's receiver is connected.
    /// </summary>
    public class StatusInk : TextBlock
    {
        private MLG_MAINDLG m_Mlg = new MLG_MAINDLG();

        public bool IsConnect
        {
            set { Text = m_Mlg[value ? "ID_CONNECTINK_OK" : "ID_CONNECTINK_FAIL"]; }
        }
    }
}
