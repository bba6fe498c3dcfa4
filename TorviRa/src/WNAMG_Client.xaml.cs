/*
 * Shows the notes in a ListView and keeps its ItemsSource in step with the global file system,
 * either as the full note set or as the results of the current search. The list selection is
 * copied into the file system's SelectNotes and SelectedNote. Copy, paste and delete can come in
 * two ways: as WPF ApplicationCommands bound in the constructor, or as toolbar and panel messages
 * through the system event hub. Both routes call the same three methods. Copy only stores note IDs
 * as a ViewAction on the global object, not on the OS clipboard. Paste and delete run a modal
 * progress dialog and then rebuild the list in whichever mode is active. A second left-button
 * release on the same single selected item within 500 ms switches to the page explorer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WNBUtility;
using WelvaDex;
using WNBaseObject;

namespace TorviRa
{
    /// <summary>
    /// WNAMG_Client.xaml 的互動邏輯
    /// </summary>
    public partial class WNAMG_Client : UserControl
    {
        #region Field
        /// <summary>
        /// Returns the process-wide system object, or null if there is none. Callers call it again
        /// each time they need it, so they always see what WNSystem.GetSystem returns at that
        /// moment.
        /// </summary>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
                return WNSystem.GetSystem();
            else
                return null;
        }

        /// <summary>
        /// 管理語系
        /// </summary>
        public MLG_TORVIRA Text
        {
            // Localized string table, read by key, for example Text["ID_DELETE"], for message box
            // titles and menu headers.
            get { return m_Mlg; }
        }
        private MLG_TORVIRA m_Mlg = new MLG_TORVIRA();
        /// <summary>
        /// Set true by SEARCH_TEXT and false by SEARCH_CLEAN. After a successful paste or delete,
        /// this decides whether the list is rebuilt by re-running the search for m_strSearch or by
        /// reloading every note.
        /// </summary>
        private bool m_isSearchMode = false;
        /// <summary>
        /// The last search text. It is re-run after a paste or delete while in search mode, so the
        /// list keeps showing only matching notes.
        /// </summary>
        private string m_strSearch = "";
        /// <summary>
        /// Filled by the file system's getNotes through ref. Its Notes collection becomes the
        /// ItemsSource whenever the list shows all notes.
        /// </summary>
        private WNBNotes m_AllNotes;
        /// <summary>
        /// Time and item of the previous left-button release on an item. The next release compares
        /// against them to spot a double click.
        /// </summary>
        private DateTime ClickTime = DateTime.Now;
        private ListViewItem ClickViewItem = null;
        /// <summary>
        /// Set by listViewItem_MouseMove when the pointer, with the left button up, passes over an
        /// item other than ClickViewItem. While true, the next release cannot count as a double
        /// click, and that release resets it.
        /// </summary>
        private bool bMove = false;
        #endregion

        #region Construct
        public WNAMG_Client()
        {
            // The command bindings are added right after the XAML loads, before any event
            // subscription, so Ctrl+C, Ctrl+V and Delete work as soon as the control exists.
            InitializeComponent();
            CommandMsg();
            // Sets the padding around the notes in the list.
            MGListView.Padding = new Thickness(30, 50, 30, 50);
            // Subscriptions happen only if the system and its event hub exist at construction.
            // Otherwise this control never receives toolbar, view mode or note collection events.
            if (GetSystem() != null && GetSystem().GetEvent() != null)
            {
                GetSystem().GetEvent().OnMGToolbar2ClientMsgSent += new WNBEvent.ToolBar2ClientMsgSent(WNAMG_Client_OnMGToolbar2ClientMsgSent);
                GetSystem().GetEvent().OnViewModeChanged += new WNBEvent.EventViewModeChanged(WNAMG_Client_OnViewModeChanged);
                GetSystem().GetEvent().OnNoteCollectionChange += new WNBEvent.EventTrackNote(WNAMG_Client_OnNoteCollectionChange);
            }

        }

        void WNAMG_Client_OnViewModeChanged(object sender, ViewModeChangedArgs e)
        {
            // Entering the note explorer focuses the list and reloads every note. Leaving it sets
            // ItemsSource to null, so the list holds no notes while another view is shown.
            if (e.Current == ViewMode.VM_NOTEEXPLORER)
            {
                MGListView.Focus();
                if ((GetSystem() != null) && (GetSystem().GetGrobalFileSystem() != null))
                {
                    // getNotes refills m_AllNotes by ref. If it comes back null, the list and the
                    // selection are left as they were.
                    GetSystem().GetGrobalFileSystem().getNotes(ref m_AllNotes);
                    if (m_AllNotes != null)
                    {
                        MGListView.ItemsSource = m_AllNotes.Notes;
                        // The search bar is told to clear with this control as sender. The handler
                        // below acts only on messages from the toolbar, panel or search bar, so
                        // this control ignores its own copy of the message.
                        GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.SEARCH_CLEAN, "");
                        GetSystem().GetGrobalFileSystem().SelectNotes = null;
                        GetSystem().GetGrobalFileSystem().SelectedNote = null;
                    }
                }
            }
            else
            {
                MGListView.ItemsSource = null;
            }
        }

        void WNAMG_Client_OnNoteCollectionChange(object sender, TrackNoteEventArgs e)
        {
            if ((GetSystem()!=null) && (GetSystem().GetGrobalFileSystem() != null))
            {
                // Any change to the note collection drops the search text and shows every note
                // again. This prevents a stale filtered list from pointing at notes that changed.
                GetSystem().GetGrobalFileSystem().getNotes(ref m_AllNotes);
                if (m_AllNotes != null)
                {
                    m_strSearch = "";
                    GetSystem().GetEvent().NotifyMGToolbar2ClientMsgSent(this, TOOLBARMsg.SEARCH_CLEAN, "");
                    MGListView.ItemsSource = m_AllNotes.Notes;
                    // When the change came from the pen view, the file system's multi-note
                    // selection is kept. SelectedNote is cleared in both cases.
                    if (e.bPenViewTrigger == false)
                        GetSystem().GetGrobalFileSystem().SelectNotes = null;
                    GetSystem().GetGrobalFileSystem().SelectedNote = null;
                }
            }
        }

        void WNAMG_Client_OnMGToolbar2ClientMsgSent(object sender, ToolBarToClientMsgArgs e)
        {
            // Toolbar and panel messages carry a TOOLBARMsg in Param1 for copy, paste, delete or
            // select all. Search bar messages carry a search command, with the text in Param2.
            if (sender is WNAMG_ToolBar || sender is WNAMG_Panel)
            {
                // A failed copy, paste or delete logs and returns at once, skipping the later
                // checks. Param1 holds one value, so at most one branch matches anyway.
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.COPY)
                    if (!CopyToClipBoard())
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "CopyNotesHandeler: Can not copy");
                        return;
                    }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.PASTE)
                    if (!PasteFromClipBoard())
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "PasteNotesHandeler: Can not Paste");
                        return;
                    }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.DELETE)
                    if (!DeleteNote())
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "DeleteNote: Can not Delete");
                        return;
                    }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.SELECTALL)
                    MGListView.SelectAll();
            }
            if (sender is WNASearchBar)
            {
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.SEARCH_TEXT && e.Param2!=null)
                {                    
                    // SearchNotes fills SearchedNotes, which then becomes the list source. The
                    // file system selection is cleared so it does not keep notes from the previous
                    // list. The file system is not null-checked on this path.
                    m_isSearchMode = true;
                    m_strSearch = e.Param2.ToString();
                    GetSystem().GetGrobalFileSystem().SearchNotes(m_strSearch);
                    MGListView.ItemsSource = GetSystem().GetGrobalFileSystem().SearchedNotes.Notes;
                    GetSystem().GetGrobalFileSystem().SelectNotes = null;
                    GetSystem().GetGrobalFileSystem().SelectedNote = null;
                }
                // Leaves search mode and reloads the full set, but only when the system and file
                // system exist. Otherwise the mode flag stays as it was.
                if((TOOLBARMsg)e.Param1 == TOOLBARMsg.SEARCH_CLEAN)
                {
                    if((GetSystem()!=null)&&(GetSystem().GetGrobalFileSystem() != null))
                    {
                        m_isSearchMode = false;
                        m_strSearch = "";  
                        GetSystem().GetGrobalFileSystem().getNotes(ref m_AllNotes);
                        if (m_AllNotes != null)
                        {
                            MGListView.ItemsSource = m_AllNotes.Notes;
                            GetSystem().GetGrobalFileSystem().SelectNotes = null;
                            GetSystem().GetGrobalFileSystem().SelectedNote = null;
                        }
                    }                    
                }
            }
        }

        #endregion

        #region Compoent Command Handler

        private void CommandMsg()
        {
            // The bindings live on this control's CommandBindings. Commands raised on the control
            // or on elements inside it, such as the list or the Paste item of the empty-selection
            // context menu, bubble up to these handlers.
            CommandBinding cb = new CommandBinding(ApplicationCommands.Copy, CopyNotesHandeler, CanExecuteCopyNotes);
            CommandBindings.Add(cb);
            CommandBinding cbPaste = new CommandBinding(ApplicationCommands.Paste, PasteNotesHandeler, CanExecutePasteNotes);
            CommandBindings.Add(cbPaste);
            CommandBinding cbDelete = new CommandBinding(ApplicationCommands.Delete, DeleteNotesHandeler, CanExecuteDeleteNotes);
            CommandBindings.Add(cbDelete);
        }

        public void CopyNotesHandeler(object sender, ExecutedRoutedEventArgs args)
        {
            // For a CommandBinding handler, the sender is the element that owns the binding, which
            // is this control. So the check passes for every command that reaches here.
            if (sender is WNAMG_Client)
                if (!CopyToClipBoard())
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "CopyNotesHandeler: Can not copy");
        }

        public void CanExecuteCopyNotes(object sender, CanExecuteRoutedEventArgs args)
        {
            // Copy is always enabled. An empty selection is caught later in CopyToClipBoard, which
            // logs and returns false.
            if (sender is WNAMG_Client)
                args.CanExecute = true;
            else
                args.CanExecute = false;
        }

        public void PasteNotesHandeler(object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is WNAMG_Client)
                if (!PasteFromClipBoard())
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "PasteNotesHandeler: Can not Paste");
                    
        }
        public void CanExecutePasteNotes(object sender, CanExecuteRoutedEventArgs args)
        {
            // Paste is enabled only while the global object holds a note ViewAction stored by
            // CopyToClipBoard. CheckClipboardObj sets that to null when a copied note is deleted,
            // which disables paste again.
            if (sender is WNAMG_Client)
            {
                ViewAction ClipVA;
                if (GetSystem() != null && GetSystem().GetGlobalObject() != null)
                {
                    ClipVA = GetSystem().GetGlobalObject().WorldNote_NoteIDs;
                    if (ClipVA != null)
                        args.CanExecute = true;
                    else
                        args.CanExecute = false;
                }
                else
                    args.CanExecute = false;             
            }
            else
                args.CanExecute = false;
        }

        public void DeleteNotesHandeler(object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is WNAMG_Client)
                if (!DeleteNote())
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "DeleteNote: Can not Delete");
        }
        public void CanExecuteDeleteNotes(object sender, CanExecuteRoutedEventArgs args)
        {
            // Delete is always enabled. DeleteNote returns false without asking when nothing is
            // selected.
            if (sender is WNAMG_Client)
                args.CanExecute = true;
            else
                args.CanExecute = false;
        }
        #endregion
        #region Method
        public bool CopyToClipBoard()
        {
            // Turns the file system's SelectNotes into a list of note IDs and stores them as an
            // A_COPY ViewAction in WorldNote_NoteIDs. It clears WorldNote_PageIDs, so a note copy
            // and a page copy are never pending together.
            try
            {
                List<Guid> SelectNoteIDs = null;
                int iSelId = 0;
                // If SelectNotes is null, this line throws. The catch below logs the message and
                // returns false.
                int iSelCount = GetSystem().GetGrobalFileSystem().SelectNotes.Notes.Count;
                if (iSelCount > 0)
                {
                    SelectNoteIDs = new List<Guid>();
                    WNBNote TempNote = null;
                    for (iSelId = 0; iSelId < iSelCount; iSelId++)
                    {
                        TempNote = GetSystem().GetGrobalFileSystem().SelectNotes.Notes[iSelId];
                        if (TempNote != null)
                        {
                            SelectNoteIDs.Add(TempNote.ID);
                            TempNote = null;
                        }
                    }
                    ViewAction View_Action = new ViewAction();
                    // A null entry in the selection makes the counts differ. For example, 3
                    // selected with one null gives 2 IDs against 3, so nothing is stored, false is
                    // returned and any earlier pending copy stays.
                    if (SelectNoteIDs.Count == iSelCount)
                    {
                        View_Action.guids = SelectNoteIDs;
                        View_Action.action = WNBaseObject.Action.A_COPY;
                        GetSystem().GetGlobalObject().WorldNote_NoteIDs = View_Action;
                        GetSystem().GetGlobalObject().WorldNote_PageIDs = null;
                    }
                    else
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "CopyToClipBoard: Cpoy Obj is wrong");
                        return false;
                    }
                    return true;
                }
                else
                {
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "CopyToClipBoard: NotesCount <= 0");
                    return false;
                }
            }
            catch (System.Exception e)
            {
                GetSystem().WriteLog("TorviRa", LOG_LEVEL.DEBUG, "CopyToClipBoard: " + e.Message);
                return false;
            }
        }
        private bool PasteFromClipBoard()
        {
            // Reads the pending note IDs and adds up their page counts to size a NOTE_COPY
            // progress dialog. After the dialog closes, it refreshes the list only if the dialog
            // reports success.
            try
            {
                if (GetSystem() != null && GetSystem().GetGlobalObject() != null && GetSystem().GetGrobalFileSystem() != null)
                {
                    ViewAction ClipVA = GetSystem().GetGlobalObject().WorldNote_NoteIDs;
                    if (ClipVA != null && ClipVA.guids != null)
                    {
                        WNBNote tmpNote = null;
                        // Page counts are summed as uint, then cast to int for the dialog. For
                        // example, notes with 3 and 5 pages give iPageNum 8.
                        uint iTectPGCount = 0;
                        for (int i = 0; i < ClipVA.guids.Count; i++)
                        {
                            // getNote fills tmpNote by ref for each ID. An exception at any step
                            // is caught below, logged at ERROR, and returns false.
                            GetSystem().GetGrobalFileSystem().getNote(ClipVA.guids[i], ref tmpNote);
                            iTectPGCount += tmpNote.PageCount;
                        }

                        WNBPasteProgressDlg ProgressDlg = new WNBPasteProgressDlg();
                        ProgressDlg.iNoteNum = ClipVA.guids.Count;
                        ProgressDlg.iPageNum = (int)iTectPGCount;
                        ProgressDlg.DoAction = ProgressAction.NOTE_COPY;
                        // ShowDialog is modal, so bSuccess is read and the list refreshed only
                        // after the dialog has closed.
                        ProgressDlg.ShowDialog();
                        bool bSuccess = ProgressDlg.bSuccess;
                        if (bSuccess == true)
                        {
                            // The list is rebuilt in the current mode and both selections are
                            // cleared, because the pasted notes change what the list contains.
                            if (m_isSearchMode == true)
                            {
                                GetSystem().GetGrobalFileSystem().SearchNotes(m_strSearch);
                                MGListView.ItemsSource = GetSystem().GetGrobalFileSystem().SearchedNotes.Notes;
                                GetSystem().GetGrobalFileSystem().SelectNotes = null;
                                GetSystem().GetGrobalFileSystem().SelectedNote = null;
                            }
                            else
                            {
                                GetSystem().GetGrobalFileSystem().getNotes(ref m_AllNotes);
                                if (m_AllNotes != null)
                                {
                                    MGListView.ItemsSource = m_AllNotes.Notes;
                                    GetSystem().GetGrobalFileSystem().SelectNotes = null;
                                    GetSystem().GetGrobalFileSystem().SelectedNote = null;
                                }
                            }
                            return true;
                        }
                        else
                        {
                            // A failed dialog logs the pending action. The pending copy is kept,
                            // so paste stays enabled.
                            GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "PasteFromClipBoard: " + ClipVA.action.ToString());
                            return false;
                        }
                    }
                }
                // Reached when a system object is missing or no IDs are pending.
                GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "PasteFromClipBoard: Error");
                return false;
            }
            catch (Exception e)
            {
                GetSystem().WriteLog("TorviRa",LOG_LEVEL.ERROR,"PasteFromClipBoard: "+e.Message);
                return false;
            }
        }

        private bool DeleteNote()
        {
            // Returns false without logging when nothing is selected or the user answers No. Only
            // a failed progress dialog is logged.
            int iDeleteCount = 0;
            if (GetSystem() != null && GetSystem().GetGrobalFileSystem() != null && GetSystem().GetGrobalFileSystem().SelectNotes!=null)
            {
                iDeleteCount = GetSystem().GetGrobalFileSystem().SelectNotes.Notes.Count;
                if (iDeleteCount > 0)
                {
                    // ShowMessageBox asks for confirmation with localized text, and only Yes goes
                    // on to delete.
                    MessageBoxResult RetCode = GetSystem().ShowMessageBox(Text["ID_DELETENOTE_YESNO"], Text["ID_DELETE"], MessageBoxButton.YesNo, null);
                    if (RetCode == MessageBoxResult.Yes)
                    {
                        uint iPGTotalCount = 0;
                        // Sums the pages of the selected notes for the dialog. For example, notes
                        // with 4 and 1 pages give iPageNum 5.
                        for (int i = 0; i < GetSystem().GetGrobalFileSystem().SelectNotes.Notes.Count; i++)
                        {
                            iPGTotalCount += GetSystem().GetGrobalFileSystem().SelectNotes.Notes[i].PageCount;
                        }
                        WNBDeleteProgressDlg ProgressDlg = new WNBDeleteProgressDlg();
                        ProgressDlg.iNoteNum = iDeleteCount;
                        ProgressDlg.iPageNum = (int)iPGTotalCount;
                        ProgressDlg.DoAction = ProgressAction.NOTE_DEL;
                        ProgressDlg.ShowDialog();
                        bool bSuccess = ProgressDlg.bSuccess;
                        if (bSuccess == true)
                        {
                            if (m_isSearchMode == true)
                            {
                                GetSystem().GetGrobalFileSystem().SearchNotes(m_strSearch);
                                MGListView.ItemsSource = GetSystem().GetGrobalFileSystem().SearchedNotes.Notes;
                                // After the deletion, any pending copy that names a deleted note
                                // is dropped. This keeps paste from being offered for notes that
                                // no longer exist.
                                CheckClipboardObj();
                                GetSystem().GetGrobalFileSystem().SelectNotes = null;
                                GetSystem().GetGrobalFileSystem().SelectedNote = null;
                            }
                            else
                            {
                                GetSystem().GetGrobalFileSystem().getNotes(ref m_AllNotes);
                                if (m_AllNotes != null)
                                {
                                    MGListView.ItemsSource = m_AllNotes.Notes;
                                    GetSystem().GetGrobalFileSystem().SelectNotes = null;
                                    GetSystem().GetGrobalFileSystem().SelectedNote = null;
                                }
                                // CheckClipboardObj runs in both modes. The selection is cleared
                                // again after it, whether or not m_AllNotes could be reloaded.
                                CheckClipboardObj();
                                GetSystem().GetGrobalFileSystem().SelectNotes = null;
                                GetSystem().GetGrobalFileSystem().SelectedNote = null;
                            }
                            return true;
                        }
                        else
                        {
                            GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "DeleteNote: ");
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        private void CheckClipboardObj()
        {
            // The whole pending note copy is dropped if any copied ID no longer exists. For
            // example, after copying notes A and B and deleting B, A can no longer be pasted
            // either. The loop stops at the first missing ID.
            ViewAction ClipVA = GetSystem().GetGlobalObject().WorldNote_NoteIDs;
            if (ClipVA != null)
            {
                List<Guid> guids = ClipVA.guids;
                if (guids != null)
                {
                    for (int i = 0; i < guids.Count; i++)
                    {
                        if (GetSystem().GetGrobalFileSystem().IsNoteExist(guids[i]) == false)
                        {
                            GetSystem().GetGlobalObject().WorldNote_NoteIDs = null;
                            break;
                        }
                    }
                }
            }
        }

       #endregion

        #region Component Event
        /// <summary>
        /// 進入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MG_MainClient_Loaded(object sender, RoutedEventArgs e)
        {
            // On Loaded, the list shows every note, and the file system's multi-note selection is
            // cleared to match the empty list selection.
            if (GetSystem() != null)
            {
                GetSystem().GetGrobalFileSystem().getNotes(ref m_AllNotes);
                if (m_AllNotes != null)
                {
                    MGListView.ItemsSource = m_AllNotes.Notes;
                    GetSystem().GetGrobalFileSystem().SelectNotes = null;
                }
            }
        }

        private void MGListView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The context menu is rebuilt on every right-button release, chosen by how many items
            // are selected.
            int iSelectCount = MGListView.SelectedItems.Count;
            if (iSelectCount <= 0)
            {
                // With nothing selected, the menu holds only Paste. The item uses
                // ApplicationCommands.Paste, so whether it is enabled follows
                // CanExecutePasteNotes.
                ContextMenu ctx = new ContextMenu();               
                MenuItem Paste_MenuItem = new MenuItem();
                Paste_MenuItem.Header = Text["ID_PASTE"];//Paste
                Paste_MenuItem.Command = ApplicationCommands.Paste;
                ctx.Items.Add(Paste_MenuItem);
                MGListView.ContextMenu = ctx;
                // Each menu variant is made non-focusable.
                MGListView.ContextMenu.Focusable = false;
      
            }
            else if (iSelectCount == 1)
            {
                // One selected note gets its own menu class, and several notes get another.
                WNAMG_NotesContextMenuForOne ctx = new WNAMG_NotesContextMenuForOne();
                MGListView.ContextMenu = ctx;
                MGListView.ContextMenu.Focusable = false;
            
            }
            else
            {
                WNAMG_NotesContextMenuForMuti ctx = new WNAMG_NotesContextMenuForMuti();
                MGListView.ContextMenu = ctx;
                MGListView.ContextMenu.Focusable = false;
            }
        }

        private void listViewItem_Selected(object sender, RoutedEventArgs e)
        {
            // Releases any mouse capture the list holds once an item becomes selected.
            MGListView.ReleaseMouseCapture();
        }
        
        private void MGListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedNote becomes the first entry of SelectedItems, and SelectNotes a new
            // WNBNotes holding every selected item. Each item is cast to WNBNote, so the list
            // source must hold WNBNote objects.
            if (GetSystem() != null)
            {
                if (MGListView.SelectedItems.Count > 0)
                {
                    GetSystem().GetGrobalFileSystem().SelectedNote = (WNBNote)MGListView.SelectedItems[0];

                    WNBNotes SelectNotes = new WNBNotes();
                    for (int i = 0; i < MGListView.SelectedItems.Count; i++)
                    {
                        SelectNotes.Notes.Add((WNBNote)MGListView.SelectedItems[i]);
                    }
                    GetSystem().GetGrobalFileSystem().SelectNotes = SelectNotes;
                }
                else
                    MGListView.SelectedItems.Clear();
            }
        }

        private void listViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs only for an item that is already selected. Marking the event handled stops the
            // ListView's default selection handling, so a plain press on a selected item keeps a
            // multi-selection until the button is released.
            ListViewItem LVitem = sender as ListViewItem;
            if (LVitem.IsSelected == true)
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    LVitem.IsSelected = false;
                    // Deselecting the last note leaves the list empty, and the file system then
                    // holds no selection either, so copy and delete act on nothing.
                    if (MGListView.SelectedItems.Count == 0)
                    {
                        GetSystem().GetGrobalFileSystem().SelectNotes = null;
                        GetSystem().GetGrobalFileSystem().SelectedNote = null;
                    }
                }
                LVitem.Focus();
                // The context menu is cleared here. MGListView_MouseRightButtonUp then assigns one
                // that matches the selection count.
                MGListView.ContextMenu = null;
                e.Handled = true;
            }

        }

        private void listViewItem_MouseMove(object sender, MouseEventArgs e)
        {
            // Only movement with the left button up is tracked. Passing over a different item
            // marks that the pointer moved since the last release.
            if (bMove == false && e.LeftButton == MouseButtonState.Released)
            {
                ListViewItem LVitem = sender as ListViewItem;
                if (LVitem != null)
                {
                    if (LVitem != ClickViewItem)
                        bMove = true;
                }
            }

        }
        private void listViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem LVitem = sender as ListViewItem;
            if (LVitem != null && e.LeftButton == MouseButtonState.Released)
            {
                // A plain click, with no Ctrl or Shift held, on an item in a multi-selection
                // collapses the selection to that item. SelectedIndex -1 clears the selection, and
                // the item is then selected again.
                if (LVitem.IsSelected == true && !Keyboard.IsKeyDown(Key.RightCtrl) && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightShift) && !Keyboard.IsKeyDown(Key.LeftShift))
                {
                    if (MGListView.SelectedItems.Count > 1)
                    {
                        MGListView.SelectedIndex = -1;
                    }
                    LVitem.IsSelected = true;
                }
                DateTime dTemp = DateTime.Now;
                // The interval is the absolute tick difference between the previous and current
                // release. For example, releases 300 ms apart on the same item give 300, below
                // 500, so this counts as a double click if exactly one item is selected and bMove
                // is false.
                TimeSpan tfirst = new TimeSpan(ClickTime.Ticks);
                TimeSpan tsecond = new TimeSpan(dTemp.Ticks);
                TimeSpan ResultTime = tsecond.Subtract(tfirst).Duration();
                if (ResultTime.TotalMilliseconds < 500 && MGListView.SelectedItems.Count == 1 && LVitem == ClickViewItem && bMove == false)
                {
                    // The list is emptied before switching to the page explorer. The file system's
                    // SelectedNote keeps the value set by the selection change.
                    MGListView.ItemsSource = null;
                    if (GetSystem() != null && GetSystem().GetCommand() != null)
                        GetSystem().GetCommand().RunSwitchViewMode(ViewMode.VM_PAGEEXPLORER);
                }
                else
                {
                    // A slow click, or a click on a different item, resets bMove so the next pair
                    // of releases can count.
                    bMove = false;
                }
                // Every release becomes the reference for the next one, including a release that
                // just triggered a view switch.
                ClickTime = dTemp;
                ClickViewItem = LVitem;
            }
        }

        private void MGListView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse down that reaches the list itself clears both the list selection and the
            // file system's selection. If the file system is missing, only the list selection is
            // cleared.
            if (MGListView.SelectedItems.Count > 0)
            {
                MGListView.SelectedItems.Clear();
                if (GetSystem() != null && GetSystem().GetGrobalFileSystem() != null)
                {
                    GetSystem().GetGrobalFileSystem().SelectNotes = null;
                    GetSystem().GetGrobalFileSystem().SelectedNote = null;
                }
            }
        }
        #endregion
    }
}
