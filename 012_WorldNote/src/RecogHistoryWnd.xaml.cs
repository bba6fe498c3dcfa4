namespace WorldNote
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using WNBaseObject;
    using WelvaDex;

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class RecogHistoryWnd : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;
        internal RecogHistoryWnd MainWnd;
        private MLG_MAINDLG m_Mlg;
        internal System.Windows.Controls.StackPanel RecogResult;

        public RecogHistoryWnd(Guid guidnote, Guid guidpage)
        {
            this.m_Mlg = new MLG_MAINDLG();
            this.InitializeComponent();
            PBRecogsInfo info = null;
            this.GetSystem().GetGrobalFileSystem().getRecogsInfo(guidnote, guidpage, out info);
            List<string> listResult = this.GetListResult(guidnote, guidpage, info);
            for (int i = listResult.Count - 1; i >= 0; i--)
            {
                HistoryUIElement element = new HistoryUIElement
                {
                    Content = listResult[i],
                    NoteID = guidnote,
                    PageID = guidpage,
                    RecogID = info.Recogs[i].ID
                };
                element.Click += new RoutedEventHandler(this.RecogBtn_Click);
                element.Delete += new RoutedEventHandler(this.RecogBtn_Delete);
                this.RecogResult.Children.Add(element);
            }
        }

        private List<string> GetListResult(Guid guidnote, Guid guidpage, PBRecogsInfo recogs)
        {
            List<string> list = new List<string>();
            for (int j = 0; j < recogs.Recogs.Count; j++)
            {
                bool flag = false;
                string str = "";
                WNBRecogResult result = null;
                this.GetSystem().GetGrobalFileSystem().getRecog(guidnote, guidpage, recogs.Recogs[j].ID, out result);
                if ((result != null) && (result.Lines != null))
                {
                    for (int i = 0; i < result.Lines.Count; i++)
                    {
                        if (flag)
                        {
                            break;
                        }
                        for (int k = 0; k < result.Lines[i].Words.Count; k++)
                        {
                            if (flag)
                            {
                                break;
                            }
                            str = str + result.Lines[i].Words[k].Word;
                            if (str.Length > 12)
                            {
                                str = str + "......";
                                flag = true;
                            }
                        }
                    }
                }
                list.Add(str);
            }
            return list;
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/WorldNote;component/recoghistorywnd.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.MainWnd = (RecogHistoryWnd)target;
                    break;

                case 2:
                    this.RecogResult = (StackPanel)target;
                    break;

                default:
                    this._contentLoaded = true;
                    break;
            }
        }

        private void RecogBtn_Delete(object sender, RoutedEventArgs e)
        {
            Button button = e.Source as Button;
            this.RecogResult.Children.Remove(button);
            if (this.RecogResult.Children.Count <= 0)
            {
                this.GetSystem().GetGlobalObject().Opreateable.IsShowRecogHistory = false;
                this.Close();
            }
        }

        private void RecogBtn_Click(object sender, RoutedEventArgs e)
        {
            HistoryUIElement element = e.OriginalSource as HistoryUIElement;
            WNBRecogResult result = null;
            this.GetSystem().GetGrobalFileSystem().getRecog(element.NoteID, element.PageID, element.RecogID, out result);
            this.Close();
            this.GetSystem().GetCommand().RunEditRecogResult(result);
        }

        private WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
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
