/*
 * Shows and edits a notebook's name, keyword, description and cover style, and saves the changes
 * through the global file manager. The constructor keeps a copy of the note's original values, and
 * the closing handler compares the form fields with that copy to decide whether to ask about
 * saving. The OK button saves and closes, while any other close of an edited form prompts first.
 * The result in epbcSuccess then decides between a failure message and the note-property-changed
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using WelvaDex;
using WNBUtility;
using WNBaseObject;

namespace WNAIEFunc
{
    /// <summary>
    /// WNProptyDlg.xaml 的互動邏輯
    /// </summary>
    public partial class WNProptyDlg : Window
    {
        private NoteFaceStyle sOldStyle;    //note's style
        private WNBNote wGNote;             //the select note
        /// <summary>
        /// Snapshot copied field by field in SetOldNote, so later edits to wGNote do not change it;
        /// NoteIsChange compares against it.
        /// </summary>
        private WNBNote wOldGNote;          //the old note
        private WNBGrobalFileManager wnbpGManager = null;   //to set and get the note
        /// <summary>
        /// Set once OK has saved, so Window_Closing skips the unsaved-changes prompt.
        /// </summary>
        private bool bIsOkClick = false;
        /// <summary>
        /// Starts as pass, so the failure message appears only after a WriteData call has failed.
        /// </summary>
        private ePBCtrlReturn epbcSuccess = ePBCtrlReturn.ePBCTRPASS; //if success return "0"  
        private MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();
        public WNProptyDlg(WNBNote wNote)
        {
            InitializeComponent();

            SetOldNote(wNote);
            // wGNote is the caller's object, and WriteData updates it in place.
            wGNote = wNote;
        }
        /// <summary>取得彈性功能模組本體</summary>
        /// <returns>ppFunc</returns>
        private WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }
        #region 多國語言格式
        /// <summary>get to use multi language</summary>
        public MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }
        /// <summary>
        /// use index to get string
        /// </summary>
        private string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WelvaDex.WNSystem.GetSystem() != null)
            {
                string strTemp = WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNUtility.ReplaceString("\\r\\n", "\r\n", ref strTemp);

                if (!String.IsNullOrEmpty(strTemp))
                {
                    return strTemp;
                }
                else
                {
                    return sID.ToString();
                }
            }
            else
            {
                return "";
            }
        }
        #endregion
        /// <summary>Set old note for muti note versions</summary>
        private void SetOldNote(WNBNote wNote)
        {
            if (wNote != null)
            {
                wOldGNote = new WNBNote();
                if (wOldGNote != null)
                {
                    wOldGNote.CreateTime = wNote.CreateTime;
                    wOldGNote.Description = wNote.Description;
                    wOldGNote.ID = wNote.ID;
                    wOldGNote.KeyWord = wNote.KeyWord;
                    wOldGNote.ModifyTime = wNote.ModifyTime;
                    wOldGNote.Name = wNote.Name;
                    wOldGNote.PageCount = wNote.PageCount;
                    wOldGNote.Style = wNote.Style;
                }
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (wGNote != null)
            {
                Name_textBox.Text = wGNote.Name;
                Keyword_textBox.Text = wGNote.KeyWord;
                Description_textBox.Text = wGNote.Description;
                CreateTimeValue_label.Content = string.Format("{0:yyyy/MM/dd HH:mm:ss}", wGNote.CreateTime);
                ModifyTimeValue_label.Content = string.Format("{0:yyyy/MM/dd HH:mm:ss}", wGNote.ModifyTime);
                // Style values map to the combo box index minus one, so style 1 is index 0 and
                // style 3 is index 2; WriteData and NoteIsChange add the one back.
                Style_comboBox.SelectedIndex = (int)wGNote.Style - 1;
                sOldStyle = wGNote.Style;
                // The file manager is fetched only when there is a note; WriteData also returns
                // early without one.
                wnbpGManager = GetSystem().GetGrobalFileSystem();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }
        /// <summary>if the note change it ,will return "true"</summary>
        /// <returns>if the note change it ,will return "true"</returns>
        private bool NoteIsChange()
        {
            // Any of the four fields differing from the snapshot makes the result true; without a
            // snapshot the result is false.
            bool bResule = false;
            if (wOldGNote != null)
            {
                if ((Style_comboBox.SelectedIndex + 1) != (int)wOldGNote.Style)
                {
                    bResule = true;
                }
                if (Name_textBox.Text != wOldGNote.Name)
                {
                    bResule = true;
                }
                if (Keyword_textBox.Text != wOldGNote.KeyWord)
                {
                    bResule = true;
                }
                if (Description_textBox.Text != wOldGNote.Description)
                {
                    bResule = true;
                }

                return bResule;
            }
            return bResule;
        }
        /// <summary>show a message if saving the note failed</summary>
        private void ShowMessage()
        {
            if (epbcSuccess != ePBCtrlReturn.ePBCTRPASS)
            {
                string strMessage = GetString(MLG_WNAIEFUNC.strID.ID_SAVE_UNSUCCESS);
                string strCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                GetSystem().ShowMessageBox(strMessage, strCaption, MessageBoxButton.OK, this, MessageBoxImage.None);
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closed without OK: an edited form asks whether to save, then reports failure or
            // notifies listeners.
            if (bIsOkClick == false)
            {
                if (NoteIsChange() == true)
                {
                    QuerySave();
                    ShowMessage();
                    if (epbcSuccess == ePBCtrlReturn.ePBCTRPASS)
                    {
                        GetSystem().GetEvent().NotifyNoteProptyChanged(this, wGNote);
                    }
                }
            }
            else
            {
                // OK has already saved, so only its result is reported here.
                ShowMessage();
                if (epbcSuccess == ePBCtrlReturn.ePBCTRPASS)
                {
                    GetSystem().GetEvent().NotifyNoteProptyChanged(this, wGNote);
                }
            }
            wOldGNote = null;
        }
        private ePBCtrlReturn WriteData()
        {
            if (wGNote != null)
            {
                wGNote.Name = Name_textBox.Text;
                // Keyword and description fall back to empty strings, so the note never gets null
                // from an empty box.
                wGNote.KeyWord = "";
                if (Keyword_textBox.Text != null && Keyword_textBox.Text.Length > 0)
                {
                    wGNote.KeyWord = Keyword_textBox.Text;
                }
                wGNote.Description = "";
                if (Description_textBox.Text != null && Description_textBox.Text.Length > 0)
                {
                    wGNote.Description = Description_textBox.Text;
                }

                wGNote.ModifyTime = DateTime.Now;
                wGNote.Style = (NoteFaceStyle)(Style_comboBox.SelectedIndex + 1);
                // Returns the file manager's result; with no note the result is
                // ePBCTWRITEFILEERROR.
                return wnbpGManager.setNote(wGNote);
            }
            return ePBCtrlReturn.ePBCTWRITEFILEERROR;
        }
        private void OK_button_Click(object sender, RoutedEventArgs e)
        {
            string strMessage = null;
            string strCaption = null;
            // An empty name is refused with a warning and the dialog stays open. A non-empty name
            // saves and closes even when saving failed, and the closing handler then reports the
            // failure.
            if (Name_textBox.Text.Length > 0)
            {
                epbcSuccess = WriteData();
                if (epbcSuccess != ePBCtrlReturn.ePBCTRPASS)
                {
                    GetSystem().WriteLog("WNProptyDlg", LOG_LEVEL.EXCEPTION_ERROR, "WriteData fail");
                }
                bIsOkClick = true;
                this.Close();
            }
            else
            {
                strMessage = GetString(MLG_WNAIEFUNC.strID.ID_PROPTY_NAME_EMPTY);
                strCaption = GetString(MLG_WNAIEFUNC.strID.ID_WORNG);
                GetSystem().ShowMessageBox(strMessage, strCaption, MessageBoxButton.OK, this, MessageBoxImage.None);
                bIsOkClick = false;
            }
        }
        /// <summary>quary if save</summary>
        private void QuerySave()
        {
            string strMessage = GetString(MLG_WNAIEFUNC.strID.ID_QUERY_SAVE);
            string strCaption = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
            MessageBoxResult result = GetSystem().ShowMessageBox(strMessage, strCaption, MessageBoxButton.YesNo, this, MessageBoxImage.None);
            if (result == MessageBoxResult.Yes)
            {
                epbcSuccess = WriteData();
                if (epbcSuccess != ePBCtrlReturn.ePBCTRPASS)
                {
                    GetSystem().WriteLog("WNProptyDlg", LOG_LEVEL.EXCEPTION_ERROR, "WriteData fail");
                }
            }
        }

        private void Cancel_button_Click(object sender, RoutedEventArgs e)
        {
            // Closing still goes through Window_Closing, which offers to save any edited fields.
            Close();
        }
    }
}
