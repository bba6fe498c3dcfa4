/*
 * Shows an introductory dialog that follows whether the MyInk object reports a connection and lets
 * the user either start a download or cancel. Window_Loaded subscribes ConnectChanged to the
 * device's connection event and sets the first layout. ConnectChanged and DisconectSet then switch
 * the same controls and the global IsDougneConnect flag between a connected and a disconnected
 * state. Window_Closed removes the subscription. How the window was closed is left in bISDownload
 * and bCloseMainW for the code that opened it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace WNAIEFunc
{
    /// <summary>
    /// introductionDlg.xaml 的互動邏輯
    /// </summary>
    public partial class IntroductionDlg : Window
    {
        /// <summary>
        /// Result flags for the opener: bISDownload becomes true only through the Download button,
        /// and bCloseMainW is decided in Window_Closing.
        /// </summary>
        public bool bISDownload = false;
        public bool bCloseMainW = false;

        /// <summary>
        /// Obtained in Window_Loaded. Window_Closed uses it without a null check, so closing relies
        /// on Window_Loaded having found the system object.
        /// </summary>
        private pelleTor.MyInkCS m_MyInkCS;
        /// <summary>
        /// Set only by the Cancel button, so Window_Closing can tell a cancel from any other kind
        /// of close.
        /// </summary>
        private bool m_bIsClickCancel = false;
        /// <summary>
        /// Set only when ConnectChanged sees a connection; a device that is already connected when
        /// the dialog loads leaves it false.
        /// </summary>
        private bool m_bFirstISConnected = false;

        private MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        public IntroductionDlg()
        {
            this.InitializeComponent();
            
        }
        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }

        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// Looks sID up in the WNAIEFUNC.MLG string table and turns the literal two-character
        /// sequences \r\n into real line breaks. It falls back to the enum member's name when the
        /// lookup gives an empty string, and returns an empty string when there is no system
        /// object.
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

        /// <summary>
        /// Hooks the connection event before reading the current state, then lays out the controls
        /// for that state. The connected branch matches the one in ConnectChanged, except that it
        /// does not set m_bFirstISConnected.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null)
            {
                m_MyInkCS = GetSystem().GetMyInk();
                m_MyInkCS.OnConnectedChange += new pelleTor.MyInkCS.EventHandleConnectedChange(ConnectChanged);
                if (m_MyInkCS.MyInkIsConnected())
                {
                    Download_button.Visibility = System.Windows.Visibility.Visible;
                    MsgPart1_label.Visibility = System.Windows.Visibility.Hidden;
                    Download_button.IsEnabled = true;
                    Cancel_button.Visibility = System.Windows.Visibility.Visible;
                    GetSystem().GetGlobalObject().IsDougneConnect = true;
                    DownlaodD.Visibility = System.Windows.Visibility.Collapsed;
                    DownlaodE.Visibility = System.Windows.Visibility.Visible;
                    PleaseDownload.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Disconnected at load: only the button and the two download elements are
                    // switched, while PleaseDownload, MsgPart1_label and the global flag keep
                    // whatever they already hold.
                    Download_button.IsEnabled = false;
                    DownlaodE.Visibility = System.Windows.Visibility.Collapsed;
                    DownlaodD.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("IntroductionDlg: GetSystem is Null");
            }
        }
        /// <summary>
        /// Puts the dialog into its disconnected layout and clears the global IsDougneConnect flag;
        /// both failure branches of ConnectChanged share it.
        /// </summary>
        private void DisconectSet()
        {
            PleaseDownload.Visibility = System.Windows.Visibility.Hidden;
            MsgPart1_label.Visibility = System.Windows.Visibility.Visible;
            Download_button.IsEnabled = false;
            GetSystem().GetGlobalObject().IsDougneConnect = false;
            DownlaodD.Visibility = System.Windows.Visibility.Visible;
            DownlaodE.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Handler for the device's connection event. It ignores the event arguments and asks the
        /// device for its state again. It changes WPF controls directly, so it expects the event to
        /// be raised on the dialog's own thread.
        /// </summary>
        public void ConnectChanged(object sender, pelleTor.ConnectedChangeArgs e)
        {
            if (m_MyInkCS != null)
            {
                // Blocks the raising thread for 50 ms before the state is queried.
                Thread.Sleep(50);
                if (m_MyInkCS.MyInkIsConnected())
                {
                    PleaseDownload.Visibility = System.Windows.Visibility.Visible;
                    Download_button.Visibility = System.Windows.Visibility.Visible;
                    MsgPart1_label.Visibility = System.Windows.Visibility.Hidden;
                    Download_button.IsEnabled = true;
                    Cancel_button.Visibility = System.Windows.Visibility.Visible;
                    GetSystem().GetGlobalObject().IsDougneConnect = true;
                    DownlaodD.Visibility = System.Windows.Visibility.Collapsed;
                    DownlaodE.Visibility = System.Windows.Visibility.Visible;
                    m_bFirstISConnected = true;
                }
                else
                {
                    DisconectSet();
                }
            }
            else
            {
                DisconectSet();
            }
        }

        /// <summary>
        /// Removing a newly built delegate works because C# delegate removal matches on target and
        /// method. This detaches the handler added in Window_Loaded, so events no longer reach a
        /// closed window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            m_MyInkCS.OnConnectedChange -= new pelleTor.MyInkCS.EventHandleConnectedChange(ConnectChanged);
        }

        /// <summary>
        /// Runs for every close, including Download and Cancel. bCloseMainW becomes true only when
        /// neither button was used and no connection was reported while the dialog was open, e.g. a
        /// title-bar close with the device never connected.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_bIsClickCancel)
            {
                if (!bISDownload)
                {
                    if (!m_bFirstISConnected)
                    {
                        bCloseMainW = true;
                    }
                }
            }
        }

        /// <summary>
        /// The flag is set before Close so that Window_Closing already sees it.
        /// </summary>
        private void Download_button_Click(object sender, RoutedEventArgs e)
        {
            bISDownload = true;
            this.Close();
        }



        /// <summary>
        /// Marks the close as a cancel before Close, so Window_Closing leaves bCloseMainW false.
        /// </summary>
        private void Cancel_button_Click(object sender, RoutedEventArgs e)
        {
            m_bIsClickCancel = true;
            this.Close();
        }

    }
}
