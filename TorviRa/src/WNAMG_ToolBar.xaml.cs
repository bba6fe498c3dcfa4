/*
 * A WPF toolbar control that turns button clicks into calls on the global WNSystem. Download,
 * clear, import, export, mail, view switching, properties and help go to the system's command
 * object. Copy, paste and delete are broadcast as toolbar messages through the system's event
 * object. Each handler first checks that the system, the sub-object it needs and, where required,
 * the selected note are non-null, and otherwise does nothing. The constructor subscribes to the
 * operate-change event so that Opreateablea follows the global object's current value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using WelvaDex;
using WNBaseObject;
using WNBUtility;
using TorviRa;

namespace TorviRa
{
    public partial class WNAMG_ToolBar : UserControl
    {
        /// <summary>
        /// Registered without metadata, so its default value is null and XAML bindings can track it
        /// through the Opreateablea wrapper.
        /// </summary>
        public static readonly DependencyProperty OpreateableaProperty =
            DependencyProperty.Register(
                "Opreateablea",
                typeof(WelvaDex.WNOperateable),
                typeof(WNAMG_ToolBar));

        private WNOperateable m_opera = null;
        /// <summary>
        /// One instance per toolbar, exposed read-only through Text so XAML can bind to its
        /// members.
        /// </summary>
        private MLG_TORVIRA m_Mlg = new MLG_TORVIRA();
        public WNAMG_ToolBar()
        {
            InitializeComponent();

            // The subscription is made only if the system and its event object already exist when
            // the control is constructed; otherwise Opreateablea is never refreshed by this
            // control.
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().OnOpreateChange += new EventHandler(WNAMG_ToolBar_OnOpreateChange);
            }
            


        }

        /// <summary>
        /// Returns whatever WNSystem.GetSystem() yields, or null, querying it twice.
        /// </summary>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
            {
                return WNSystem.GetSystem();
            }
            return null;
        }


        public MLG_TORVIRA Text
        {
            get { return m_Mlg; }
        }


        public WNOperateable Opreateablea
        {
            set
            {
                SetValue(OpreateableaProperty, value);
            }
            get
            {
                return (WelvaDex.WNOperateable)GetValue(OpreateableaProperty);

            }
        }


        void WNAMG_ToolBar_OnOpreateChange(object sender, EventArgs e)
        {
            // Setting m_opera first means that when the global value equals the current one, the
            // property still changes twice, so WPF raises change notifications it would otherwise
            // skip (unless both values are null).
            Opreateablea = m_opera;
            // GetSystem() is not null-checked here; the handler exists only if the system existed
            // at subscription.
            Opreateablea = GetSystem().GetGlobalObject().Opreateable;
        }


        private void DownLoad_Click(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetCommand() != null && GetSystem().GetGrobalFileSystem()!=null)
            {
                // With no selected note the download still runs, passing an explicitly typed null
                // note.
                if (GetSystem().GetGrobalFileSystem().SelectedNote != null)
                    GetSystem().GetCommand().RunDownloadTrackPointFromDongle(GetSystem().GetGrobalFileSystem().SelectedNote);
                else
                    GetSystem().GetCommand().RunDownloadTrackPointFromDongle((WNBNote)null);
            }
            
        }
        /// <summary>
        /// Clearing the device track points needs no selected note.
        /// </summary>
        private void Clean_Click(object sender, RoutedEventArgs e)
        {

            if (GetSystem() != null && GetSystem().GetCommand() != null)
                GetSystem().GetCommand().RunClearTrackPointFromDongle();
        }
        private void ImportWN_Click(object sender, RoutedEventArgs e)
        {

            if (GetSystem() != null && GetSystem().GetCommand() != null)
                GetSystem().GetCommand().RunImportWorldNoteFile();
        }
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // Copy, paste and delete are not performed here; they are sent as a toolbar message
            // with an empty string payload to whatever client handles it.
            if (GetSystem() != null && GetSystem().GetEvent()!=null)
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.COPY,"");


        }
        private void Paste_Click(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.PASTE, "");
        }
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetEvent() != null)
                GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.DELETE, "");
        }
        private void ExportPDF_Click(object sender, RoutedEventArgs e)
        {
            // Export and the handlers below it do nothing unless a note is selected; only the
            // FileType argument differs between PDF, PNG and WN.
            if (GetSystem() != null && GetSystem().GetCommand() != null && GetSystem().GetGrobalFileSystem()!=null && GetSystem().GetGrobalFileSystem().SelectedNote!=null)
                GetSystem().GetCommand().RunExportNote(GetSystem().GetGrobalFileSystem().SelectedNote, FileType.PDF);
        }
        private void ExportIMG_Click(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetCommand() != null && GetSystem().GetGrobalFileSystem() != null && GetSystem().GetGrobalFileSystem().SelectedNote != null)
                GetSystem().GetCommand().RunExportNote(GetSystem().GetGrobalFileSystem().SelectedNote, FileType.PNG);
        }
        private void ExportWN_Click(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetCommand() != null && GetSystem().GetGrobalFileSystem() != null && GetSystem().GetGrobalFileSystem().SelectedNote != null)
                GetSystem().GetCommand().RunExportNote(GetSystem().GetGrobalFileSystem().SelectedNote, FileType.WN);
        }
        /// <summary>
        /// Mail also needs a selected note, which the command receives.
        /// </summary>
        private void MAIL_Click(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetCommand() != null && GetSystem().GetGrobalFileSystem() != null && GetSystem().GetGrobalFileSystem().SelectedNote != null)
                GetSystem().GetCommand().RunSendMailNote(GetSystem().GetGrobalFileSystem().SelectedNote);
        }
        /// <summary>
        /// Switches to pen view whether or not a note is selected.
        /// </summary>
        private void PenView_Click(object sender, RoutedEventArgs e)
        {
            if (GetSystem() != null && GetSystem().GetCommand() != null)
                GetSystem().GetCommand().RunSwitchViewMode(ViewMode.PEN);
        }
        private void Property_Click(object sender, RoutedEventArgs e)
        {
            // Opens the property setting for the selected note.
            if (GetSystem() != null && GetSystem().GetCommand() != null && GetSystem().GetGrobalFileSystem() != null && GetSystem().GetGrobalFileSystem().SelectedNote != null)
                GetSystem().GetCommand().RunSetNotePropty(GetSystem().GetGrobalFileSystem().SelectedNote);
        }
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Help only needs the system and its command object.
            if (GetSystem() != null && GetSystem().GetCommand() != null)
                GetSystem().GetCommand().RunHelp();
        }


    }
}
