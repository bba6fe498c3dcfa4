namespace WorldNote
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using WelvaDex;

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class StatusMode : UserControl, IComponentConnector
    {
        private bool _contentLoaded;
        internal StatusMode ModeCtrl;
        private MLG_MAINDLG m_Mlg = new MLG_MAINDLG();
        private SSViewMode m_viewMode = SSViewMode.VM_MPAGE;
        internal Image vmMpage;
        internal Image vmNotemanager;
        internal Image vmPenWrite;
        internal Image vmSpage;

        public StatusMode()
        {
            this.InitializeComponent();
            this.ChangeViewMode(SSViewMode.VM_MPAGE);
        }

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

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/WorldNote;component/statusmode.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never), GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.ModeCtrl = (StatusMode)target;
                    break;

                case 2:
                    this.vmNotemanager = (Image)target;
                    break;

                case 3:
                    this.vmMpage = (Image)target;
                    break;

                case 4:
                    this.vmSpage = (Image)target;
                    break;

                case 5:
                    this.vmPenWrite = (Image)target;
                    break;

                default:
                    this._contentLoaded = true;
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
