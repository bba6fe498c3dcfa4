/*
 * Status-bar control that shows one of four view-mode indicators at a time. Setting ViewMode
 * stores the mode and calls ChangeViewMode, which makes the matching element Visible and hides the
 * other three. The constructor applies VM_MPAGE, matching the field's default.
 */
namespace WorldNote
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using WelvaDex;

    public partial class StatusMode : UserControl
    {
        private MLG_MAINDLG m_Mlg = new MLG_MAINDLG();
        /// <summary>
        /// Mirrors the last mode set through ViewMode. ChangeViewMode itself does not write to it.
        /// </summary>
        private SSViewMode m_viewMode = SSViewMode.VM_MPAGE;

        public StatusMode()
        {
            this.InitializeComponent();
            this.ChangeViewMode(SSViewMode.VM_MPAGE);
        }

        /// <summary>
        /// Mapping used: VM_MPAGE shows vmNotemanager, VM_SPAGE shows vmMpage, VM_PENWRITE shows
        /// vmPenWrite, and VM_INKEDIT shows vmSpage. Any other value leaves the visibility as it
        /// was. Hidden rather than Collapsed keeps each element's layout space.
        /// </summary>
        private void ChangeViewMode(SSViewMode vm)
        {
            switch (vm)
            {
                case SSViewMode.VM_MPAGE:
                    this.vmNotemanager.Visibility = Visibility.Visible;
                    this.vmMpage.Visibility = Visibility.Hidden;
                    this.vmPenWrite.Visibility = Visibility.Hidden;
                    this.vmSpage.Visibility = Visibility.Hidden;
                    break;

                case SSViewMode.VM_SPAGE:
                    this.vmNotemanager.Visibility = Visibility.Hidden;
                    this.vmMpage.Visibility = Visibility.Visible;
                    this.vmPenWrite.Visibility = Visibility.Hidden;
                    this.vmSpage.Visibility = Visibility.Hidden;
                    break;

                case SSViewMode.VM_PENWRITE:
                    this.vmNotemanager.Visibility = Visibility.Hidden;
                    this.vmMpage.Visibility = Visibility.Hidden;
                    this.vmPenWrite.Visibility = Visibility.Visible;
                    this.vmSpage.Visibility = Visibility.Hidden;
                    break;

                case SSViewMode.VM_INKEDIT:
                    this.vmNotemanager.Visibility = Visibility.Hidden;
                    this.vmMpage.Visibility = Visibility.Hidden;
                    this.vmPenWrite.Visibility = Visibility.Hidden;
                    this.vmSpage.Visibility = Visibility.Visible;
                    break;
            }
        }

        public WelvaDex.SSViewMode ViewMode
        {
            get
            {
                return this.m_viewMode;
            }
            set
            {
                // The field is stored first, so the getter returns the new mode even for a value
                // ChangeViewMode ignores.
                this.m_viewMode = value;
                this.ChangeViewMode(this.m_viewMode);
            }
        }

        public MLG_MAINDLG Text
        {
            get
            {
                return this.m_Mlg;
            }
        }
    }
}
