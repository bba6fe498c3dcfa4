/*
 * Shows a window listing the saved recognition results of one note page, newest first, each as a
 * short text preview. The constructor loads the page's recognition list, builds one preview string
 * per entry with GetListResult, and adds a HistoryUIElement for each. Clicking an entry closes the
 * window and opens that result for editing. Deleting entries removes them from the list, and the
 * window clears the history flag and closes once the list is empty.
 */
namespace WorldNote
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using WNBaseObject;
    using WelvaDex;

    public partial class RecogHistoryWnd : System.Windows.Window
    {
        /// <summary>
        /// Created in the constructor before InitializeComponent, so Text returns this instance by
        /// the time the XAML-built elements exist.
        /// </summary>
        private MLG_MAINDLG m_Mlg;

        public RecogHistoryWnd(Guid guidnote, Guid guidpage)
        {
            this.m_Mlg = new MLG_MAINDLG();
            this.InitializeComponent();
            PBRecogsInfo info = null;
            this.GetSystem().GetGrobalFileSystem().getRecogsInfo(guidnote, guidpage, ref info);
            List<string> listResult = this.GetListResult(guidnote, guidpage, info);
            // Walks backwards so the last recognition entry is added first. Index i points at the
            // same entry in listResult and info.Recogs, because GetListResult makes exactly one
            // string per entry, in order.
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

        /// <summary>
        /// Builds the preview by joining words across lines until the text is longer than 12
        /// characters. It then appends "......" and stops. For example, the words "Hello", "World"
        /// and "Again" give lengths 5, 10 and 15, so the preview is "HelloWorldAgain......".
        /// </summary>
        private List<string> GetListResult(Guid guidnote, Guid guidpage, PBRecogsInfo recogs)
        {
            List<string> list = new List<string>();
            for (int j = 0; j < recogs.Recogs.Count; j++)
            {
                bool flag = false;
                string str = "";
                WNBRecogResult result = null;
                this.GetSystem().GetGrobalFileSystem().getRecog(guidnote, guidpage, recogs.Recogs[j].ID, ref result);
                // A missing result or missing Lines still adds an empty string, which keeps the
                // list aligned with recogs.Recogs.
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

        private void RecogBtn_Delete(object sender, RoutedEventArgs e)
        {
            Button button = e.Source as Button;
            this.RecogResult.Children.Remove(button);
            // With the last entry gone, the history flag is cleared before the window closes.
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
            this.GetSystem().GetGrobalFileSystem().getRecog(element.NoteID, element.PageID, element.RecogID, ref result);
            // The window closes before the edit command runs, using the result already loaded
            // above.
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
