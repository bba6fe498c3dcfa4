/*
 * Shows the pages of the globally selected note in the DirectoryList list view, and keeps three
 * things in step: the list, the shared file system's SelectedPage and SelectedPages, and an
 * app-level page clipboard. Global events drive it. A view-mode change to PAGE or a
 * page-collection change reloads m_PageInfo through getPagesInfo, rebinds it and restores the
 * selection with SelectItemAction. Toolbar messages and the four ApplicationCommands bindings both
 * end in the same private cut, copy, paste, delete and navigation methods. Cut and copy only
 * record page IDs in the global WorldNote_PageIDs slot, while paste and delete hand the work to
 * modal progress dialogs and then reload the list. Dragging selected pages within the list
 * reorders them through changePageIndex.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using WelvaDex;
using WNBaseObject;
using WNBUtility;

namespace TorviRa
{
    /// <summary>
    /// Interaction logic for WNAPage_ClientL.xaml
    /// </summary>
    public partial class WNAPage_ClientL : UserControl
    {
        /// <summary>
        /// Set when the view switches to PAGE straight from INK. UpDateLeftImage clears it the
        /// first time it runs with a page afterwards, so only the first reselection after that
        /// switch redirects the page's thumbnail to a temp copy.
        /// </summary>
        public bool m_IsInkChange;
        /// <summary>
        /// Returns WNSystem.GetSystem() as is, null included. Callers call it again at every step
        /// rather than keeping the result.
        /// </summary>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
            {
                return WNSystem.GetSystem();
            }
            else
                return null;
        }
        /// <summary>
        /// String table indexed by keys such as "ID_DELETE" to get message box text and captions.
        /// </summary>
        public MLG_TORVIRA Text
        {
            get { return m_Mlg; }
        }

        /// <summary>
        /// Product temp folder with "Temp\\" appended; the two thumbnail paths below sit in it. All
        /// three stay null if the constructor finds no system or event object.
        /// </summary>
        private string m_sTemp;
        private string m_sPageThumbFile1;
        private string m_sPageThumbFile2;

        /// <summary>
        /// Page list of the shown note, refilled by ref through getPagesInfo. DirectoryList is
        /// rebound to its Pages after every refill, and the code indexes m_PageInfo.Pages and
        /// DirectoryList.Items interchangeably, so both must keep the same order and count.
        /// </summary>
        private WNBPagesInfo m_PageInfo = new WNBPagesInfo();

        private MLG_TORVIRA m_Mlg = new MLG_TORVIRA();

        /// <summary>
        /// Command bindings are added before any event hookup. Events and temp paths are set up
        /// only when both the system and its event object exist. Otherwise the thumbnail paths stay
        /// null, so the copy in UpDateLeftImage throws and the page falls back to its default
        /// thumbnail.
        /// </summary>
        public WNAPage_ClientL()
        {
            this.InitializeComponent();

            CommandMsg();

            if ((GetSystem() != null) && (GetSystem().GetEvent() != null))
            {
                GetSystem().GetEvent().OnViewModeChanged += new WNBEvent.EventViewModeChanged(WNAPage_ClientL_OnViewModeChanged);
                GetSystem().GetEvent().OnPageCollectionChange += new WNBEvent.EventTrackPage(WNAPage_ClientL_OnPageCollectionChange);
                GetSystem().GetEvent().OnPagesToolbar2ClientMsgSent += new WNBEvent.ToolBar2ClientMsgSent(WNAPage_ClientL_OnPagesToolbar2ClientMsgSent);

                m_sTemp = GetSystem().GetProduct().GetPath(ProductFolderID.TEMP) + "Temp\\";
                m_sPageThumbFile1 = m_sTemp + "PageThumbFile1.png";
                m_sPageThumbFile2 = m_sTemp + "PageThumbFile2.png";
            }
        }

        /// <summary>
        /// Navigation messages are honoured only from a WNAPage_Panel sender; the edit ones (copy,
        /// cut, paste, delete, select all) come from either a WNAPage_ToolBar or a WNAPage_Panel.
        /// Next and previous pass the list's SelectedIndex, which is -1 when nothing is selected. A
        /// failed edit is only written to the log.
        /// </summary>
        private void WNAPage_ClientL_OnPagesToolbar2ClientMsgSent(object sender, ToolBarToClientMsgArgs e)
        {
            if (sender is WNAPage_Panel)
            {
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.GOTOFIRST)
                {
                    GotoFirst();
                }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.GOTOLAST)
                {
                    GotoLast();
                }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.GOTONEXT)
                {
                    int iIndex = DirectoryList.SelectedIndex;
                    GotoNext(iIndex);
                }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.GOTOPREV)
                {
                    int iIndex = DirectoryList.SelectedIndex;
                    GotoPrev(iIndex);
                }
            }
            if (sender is WNAPage_ToolBar || sender is WNAPage_Panel)
            {
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.COPY)
                {
                    if (!CopyToClipBoard())
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CopyNotesHandeler: Can not copy Page");
                    }
                }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.CUT)
                {
                    if (!CutToClipBoard())
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CutPagesHandeler: Can not cut Page");
                    }
                }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.PASTE)
                {
                    if (!PasteFromClipBoard())
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "PasteNotesHandeler: Can not Paste");
                    }
                }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.DELETE)
                {
                    if (!DeletePage())
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "DeletePage: Can not Delete Page");
                    }
                }
                if ((TOOLBARMsg)e.Param1 == TOOLBARMsg.SELECTALL)
                {
                    DirectoryList.SelectAll();
                }
            }
        }
        /// <summary>
        /// Only the PAGE view keeps the list bound, and switching to any other mode unbinds it.
        /// Arriving in PAGE from INK arms m_IsInkChange so the reselect can swap in a fresh
        /// thumbnail copy; arriving from any other mode disarms it.
        /// </summary>
        private void WNAPage_ClientL_OnViewModeChanged(object sender, ViewModeChangedArgs e)
        {
            if (e.Current == ViewMode.PAGE)
            {
                if (e.Old == ViewMode.INK)
                {
                    m_IsInkChange = true;
                }
                else
                {
                    m_IsInkChange = false;
                }

                // Without a selected note nothing is reloaded, and ItemsSource keeps whatever it
                // held before.
                if ((GetSystem() != null) && (GetSystem().GetGrobalFileSystem() != null) && (GetSystem().GetGrobalFileSystem().SelectedNote != null))
                {
                    GetSystem().GetGrobalFileSystem().getPagesInfo(GetSystem().GetGrobalFileSystem().SelectedNote.ID, ref m_PageInfo);
                    // Rebinding is needed because the ref call may leave m_PageInfo pointing at a
                    // different object than the one the list shows.
                    DirectoryList.ItemsSource = m_PageInfo.Pages;
                    SelectItemAction();
                    DirectoryList.Focus();
                }
            }
            else
            {
                DirectoryList.ItemsSource = null;
            }
        }
        /// <summary>
        /// Same reload as the PAGE branch of the view-mode handler, but it runs in any view mode
        /// and leaves m_IsInkChange untouched.
        /// </summary>
        private void WNAPage_ClientL_OnPageCollectionChange(object sender, TrackPageEventArgs e)
        {
            if ((GetSystem() != null) && (GetSystem().GetGrobalFileSystem() != null) && (GetSystem().GetGrobalFileSystem().SelectedNote != null))
            {
                GetSystem().GetGrobalFileSystem().getPagesInfo(GetSystem().GetGrobalFileSystem().SelectedNote.ID, ref m_PageInfo);
                DirectoryList.ItemsSource = m_PageInfo.Pages;                
                SelectItemAction();
                DirectoryList.Focus();
            }
        }
        private void listViewItem_Selected(object sender, RoutedEventArgs e)
        {
            DirectoryList.ReleaseMouseCapture();            
        }
        /// <summary>
        /// Pressing an already selected item is marked handled, so the ListView's own click
        /// selection does not run. This keeps a multi-selection intact for dragging, and
        /// listViewItem_MouseLeftButtonUp narrows it on a plain release. With Ctrl held, the item
        /// is deselected instead. The context menu is dropped here;
        /// DirectoryList_MouseRightButtonUp builds a new one.
        /// </summary>
        private void listViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            if (item.IsSelected == true)
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || (Keyboard.IsKeyDown(Key.LeftCtrl)))
                {
                    item.IsSelected = false;
                }                
                item.Focus();
                DirectoryList.ContextMenu = null;
                e.Handled = true;
            }
        }
        /// <summary>
        /// Finishes a plain click that listViewItem_PreviewMouseDown kept from changing the
        /// selection. On a left release over a selected item with no Ctrl or Shift, a
        /// multi-selection is cleared through SelectedIndex -1 and only this item is reselected.
        /// Example: with pages 2, 3 and 4 selected, a plain click on 3 leaves only 3.
        /// </summary>
        private void listViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            if ((item != null) && (e.LeftButton == MouseButtonState.Released) 
                && (item.IsSelected)
                && !(Keyboard.IsKeyDown(Key.RightCtrl))
                && !(Keyboard.IsKeyDown(Key.LeftCtrl))
                && !(Keyboard.IsKeyDown(Key.RightShift))
                && !(Keyboard.IsKeyDown(Key.LeftShift))
                )
            {
                if (DirectoryList.SelectedItems.Count > 1)
                {
                    DirectoryList.SelectedIndex = -1;
                }
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Deletes temp copy 1 when id is 1, and copy 2 for any other id. A missing file or a
        /// failed delete is ignored.
        /// </summary>
        private void DeteTempImage(int id)
        {
            if (id == 1)
            {
                if (File.Exists(m_sPageThumbFile1))
                {
                    try
                    {
                        File.Delete(m_sPageThumbFile1);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                if (File.Exists(m_sPageThumbFile2))
                {
                    try
                    {
                        File.Delete(m_sPageThumbFile2);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Acts only once per INK-to-PAGE switch, because the flag is cleared before any work. It
        /// points aPage.PageThumbFile at a fresh temp copy of the page's current thumbnail. A null
        /// page returns early and leaves the flag set.
        /// </summary>
        private void UpDateLeftImage(WNBPageBase aPage)
        {
            if (aPage == null)
            {
                return;
            }

            if (m_IsInkChange)
            {
                m_IsInkChange = false;

                // File.Copy is called without overwrite, so the target must be absent; the
                // branches alternate targets and delete the other copy first. Example: the first
                // switch writes PageThumbFile1. The next finds it, deletes it and writes
                // PageThumbFile2. The one after deletes PageThumbFile2 and writes PageThumbFile1
                // again. The page's thumbnail path therefore changes on every switch.
                if (!File.Exists(m_sPageThumbFile1))
                {
                    DeteTempImage(2);
                    try
                    {
                        try
                        {
                            // If the copy throws (missing source, null paths, existing target),
                            // the page is given GetDefaultThumbFileName(false) instead of its
                            // previous path.
                            File.Copy(aPage.PageThumbFile, m_sPageThumbFile1);
                            aPage.PageThumbFile = m_sPageThumbFile1;
                        }
                        catch
                        {
                            aPage.PageThumbFile = aPage.GetDefaultThumbFileName(false);
                        }
                    }
                    catch
                    {
                        aPage.PageThumbFile = aPage.GetDefaultThumbFileName(false);
                    }
                            
                }
                else
                {
                    DeteTempImage(1);
                    try
                    {
                        try
                        {
                            File.Copy(aPage.PageThumbFile, m_sPageThumbFile2);
                            aPage.PageThumbFile = m_sPageThumbFile2;
                        }
                        catch
                        {
                            aPage.PageThumbFile = aPage.GetDefaultThumbFileName(false);
                        }
                    }
                    catch
                    {
                        aPage.PageThumbFile = aPage.GetDefaultThumbFileName(false);
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors the list selection into the global SelectedPage and SelectedPages. Only the
        /// single-item case announces CHANGE_PAGE to other listeners.
        /// </summary>
        private void DirectoryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DirectoryList.SelectedItems.Count == 1)
            {
                GetSystem().GetGrobalFileSystem().SelectedPage = (WNBPageBase)DirectoryList.SelectedItems[0];
                WNBPagesInfo aInfo = new WNBPagesInfo();
                aInfo.Pages.Add((WNBPageBase)DirectoryList.SelectedItems[0]);
                GetSystem().GetGrobalFileSystem().SelectedPages = aInfo;
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);
            }
            else if (DirectoryList.SelectedItems.Count > 1)
            {
                GetSystem().GetGrobalFileSystem().SelectedPage = (WNBPageBase)DirectoryList.SelectedItems[0];
                WNBPagesInfo aInfo = new WNBPagesInfo();
                // SelectedPages is rebuilt in list order, not click order, by matching IDs against
                // m_PageInfo.Pages, while SelectedPage stays the first entry of SelectedItems.
                // Example: clicking page 5 and then Ctrl-clicking page 2 gives SelectedPage 5 and
                // SelectedPages [2, 5]. The nested loop costs the page count times the selected
                // count.
                for (int index = 0; index < m_PageInfo.Pages.Count; index++)
                {
                    for (int i = 0; i < DirectoryList.SelectedItems.Count; i++)
                    {
                        if (m_PageInfo.Pages[index].ID == ((WNBPageBase)DirectoryList.SelectedItems[i]).ID)
                        {
                            aInfo.Pages.Add((WNBPageBase)DirectoryList.SelectedItems[i]);
                        }
                    }
                }
                GetSystem().GetGrobalFileSystem().SelectedPages = aInfo;
            }
            else
            {
                // With nothing selected, the global SelectedPage and SelectedPages are left as
                // they were.
                DirectoryList.SelectedItems.Clear();
            }
        }

        #region Drag Drop
        /// <summary>
        /// _startPoint is taken with the same window-relative GetPosition(null) on the press. The
        /// test therefore measures movement since that press, and a move beyond the system's
        /// minimum drag distance on either axis starts BeginDrag.
        /// </summary>
        private void DirectoryList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Get the current mouse position
                Point mousePos = e.GetPosition(null);

                //创建拖放对象  
                if (Math.Abs(mousePos.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                     Math.Abs(mousePos.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    BeginDrag(e);
                }
            }
        }
        /// <summary>
        /// Accepts only data stored under "myFormat", which BeginDrag creates. Dropped on a page
        /// item, each dragged page goes through changePageIndex with that item's current list
        /// index; dropped on empty list space, the index argument is null. The page list is then
        /// reloaded and the selection restored.
        /// </summary>
        private void DirectoryList_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("myFormat"))
            {
                WNBPagesInfo aPages = e.Data.GetData("myFormat") as WNBPagesInfo;

                ListViewItem item = FindAnchestor<ListViewItem>((DependencyObject)e.OriginalSource);

                if (aPages != null)
                {
                    if (item != null)
                    {
                        if (DirectoryList.ItemContainerGenerator.ItemFromContainer(item) is WNBPageBase)
                        {
                            WNBPageBase aDropPage = (WNBPageBase)(DirectoryList.ItemContainerGenerator.ItemFromContainer(item));

                            int index = DirectoryList.Items.IndexOf(aDropPage);

                            if (index >=0 )
                            {
                                int dropedCounts = aPages.Pages.Count;
                                // Every dragged page is passed the same target index, in the order
                                // the pages were selected, so how they end up ordered among
                                // themselves depends on changePageIndex.
                                for (int i=0;i<dropedCounts; i++)
                                {
                                    GetSystem().GetGrobalFileSystem().changePageIndex(GetSystem().GetGrobalFileSystem().SelectedNote.ID, aPages.Pages[i].ID, index);
                                }
                                GetSystem().GetGrobalFileSystem().getPagesInfo(GetSystem().GetGrobalFileSystem().SelectedNote.ID, ref m_PageInfo);
                                DirectoryList.ItemsSource = m_PageInfo.Pages;
                                SelectItemAction();
                            }
                        }
                    }
                    else
                    {
                        int dropedCounts = aPages.Pages.Count;
                        for (int i = 0; i < dropedCounts; i++)
                        {
                            GetSystem().GetGrobalFileSystem().changePageIndex(GetSystem().GetGrobalFileSystem().SelectedNote.ID, aPages.Pages[i].ID, null);
                        }
                        GetSystem().GetGrobalFileSystem().getPagesInfo(GetSystem().GetGrobalFileSystem().SelectedNote.ID, ref m_PageInfo);
                        DirectoryList.ItemsSource = m_PageInfo.Pages;
                        SelectItemAction();
                    }
                }
            }
        }
        /// <summary>
        /// Runs only while a drag started by BeginDrag is in progress. It moves the drag adorner
        /// when one exists, and draws the insertion line by setting ShowDragLine on the hovered
        /// page and clearing it on every other page.
        /// </summary>
        private void ListViewDragOver(object sender, DragEventArgs args)
        {
            Point currentPosition = args.GetPosition(DirectoryList);
            currentPosition.X = args.GetPosition(DirectoryList).X;
            currentPosition.Y = args.GetPosition(DirectoryList).Y;
            //拖动指示
            if (_adorner != null)
            {
                _adorner.OffsetLeft = args.GetPosition(DirectoryList).X;
                _adorner.OffsetTop = args.GetPosition(DirectoryList).Y - _startPoint.Y;
            }
            //插入指示
            ListViewItem item = FindAnchestor<ListViewItem>((DependencyObject)args.OriginalSource);

            if (item != null)
            {
                WNBPageBase aNote = (WNBPageBase)DirectoryList.ItemContainerGenerator.ItemFromContainer(item);

                int index = -1;
                for (int i = 0; i < DirectoryList.Items.Count; i++)
                {
                    WNBPageBase aTemp = (WNBPageBase)DirectoryList.Items[i];
                    if (aTemp == aNote)
                    {
                        aTemp.ShowDragLine = true;
                        index = i;
                    }
                    else
                    {
                        aTemp.ShowDragLine = false;
                    }
                }

                // Within 20 units of the list's top edge, the list scrolls up by one item and the
                // line moves to the item above. Example: hovering item 6 there scrolls item 5 into
                // view and shows the line on 5 instead of 6. Item 0 keeps its line because there
                // is nothing above it.
                if (currentPosition.Y < 20)
                {
                    if (index > 0)
                    {
                        DirectoryList.ScrollIntoView(DirectoryList.Items[index - 1]);
                        //隐藏最后位置出现的插入线
                        WNBPageBase aTemp = (WNBPageBase)DirectoryList.Items[index];
                        aTemp.ShowDragLine = false;

                        aTemp = (WNBPageBase)DirectoryList.Items[index - 1];
                        aTemp.ShowDragLine = true;
                    }
                }
                else
                {
                    // Elsewhere the hovered item itself is scrolled into view, which brings a
                    // partly hidden item at the bottom fully into view.
                    DirectoryList.ScrollIntoView(aNote);
                }
            }
        }
        /// <summary>
        /// DragLeave bubbles up from child elements as the pointer crosses them. The lines are
        /// therefore cleared only once the pointer is outside MyGrid's content bounds; otherwise
        /// the next DragOver moves them.
        /// </summary>
        private void ListViewDragLeave(object sender, DragEventArgs e)
        {
            Point pos = e.GetPosition(MyGrid);
            if (VisualTreeHelper.GetContentBounds(MyGrid).Contains(pos) == false)
            {
                e.Handled = true;

                for (int i = 0; i < DirectoryList.Items.Count; i++)
                {
                    WNBPageBase aTemp = (WNBPageBase)DirectoryList.Items[i];
                    aTemp.ShowDragLine = false;
                }
            }
        }
        /// <summary>
        /// Also rejects any data without a "myFormat" entry, that is, anything not started by
        /// BeginDrag.
        /// </summary>
        private void ListViewDragEnter(object sender, DragEventArgs e)
        {
            //不响应自身拖动
            if ((!e.Data.GetDataPresent("myFormat") || sender == e.Source))
            {
                e.Effects = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Records the point that DirectoryList_PreviewMouseMove measures the drag distance from.
        /// It runs on every left press, whether a drag follows or not.
        /// </summary>
        private void DirectoryList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(null);
        }
        #endregion

        /// <summary>
        /// Binds the standard Cut, Copy, Paste and Delete commands on this control, so those
        /// commands raised inside it, such as by their usual keyboard shortcuts, reach the same
        /// private methods the toolbar messages use. Each CanExecute handler decides whether its
        /// command is enabled.
        /// </summary>
        private void CommandMsg()
        {
            CommandBinding cbBind = new CommandBinding(ApplicationCommands.Cut, CutPagesHandeler, CanExecuteCutPages);
            this.CommandBindings.Add(cbBind);

            CommandBinding copyBind = new CommandBinding(ApplicationCommands.Copy, CopyPagesHandeler, CanExecuteCopyPages);
            this.CommandBindings.Add(copyBind);

            CommandBinding pasteBind = new CommandBinding(ApplicationCommands.Paste, PastePagesHandeler, CanExecutePastePages);
            this.CommandBindings.Add(pasteBind);

            CommandBinding deleteBind = new CommandBinding(ApplicationCommands.Delete, DeletePagesHandeler, CanExecuteDeletePages);
            this.CommandBindings.Add(deleteBind);
        }
        /// <summary>
        /// When invoked through the binding from CommandMsg, sender is this control, so the type
        /// check passes; the same holds for the other handlers below.
        /// </summary>
        public void CutPagesHandeler(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                if (!CutToClipBoard())
                {
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CutPagesHandeler: Can not cut Page");
                }
            }
        }
        /// <summary>
        /// Cut, copy and delete stay enabled for this control even with nothing selected. The
        /// private methods then return false and the failure is logged.
        /// </summary>
        public void CanExecuteCutPages(Object sender, CanExecuteRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                args.CanExecute = true;
            }
            else
            {
                args.CanExecute = false;
            }
        }
        public void CopyPagesHandeler(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                if (!CopyToClipBoard())
                {
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CopyNotesHandeler: Can not copy Page");
                }
            }
        }
        public void CanExecuteCopyPages(Object sender, CanExecuteRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                args.CanExecute = true;
            }
            else
            {
                args.CanExecute = false;
            }
        }
        public void PastePagesHandeler(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                if (!PasteFromClipBoard())
                {
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "PasteNotesHandeler: Can not Paste");
                }
            }
        }
        /// <summary>
        /// Paste is enabled only while the global WorldNote_PageIDs slot holds an action. Cut and
        /// copy fill that slot; a successful cut paste, a same-note cut paste and CheckClipboardObj
        /// can empty it.
        /// </summary>
        public void CanExecutePastePages(Object sender, CanExecuteRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                if ((GetSystem() != null) && (GetSystem().GetGlobalObject() != null))
                {
                    ViewAction aAction = GetSystem().GetGlobalObject().WorldNote_PageIDs;
                    if (aAction != null)
                    {
                        args.CanExecute = true;
                    }
                    else
                    {
                        args.CanExecute = false;
                    }
                }
                else
                {
                    args.CanExecute = false;
                }
            }
            else
            {
                args.CanExecute = false;
            }
        }
        public void DeletePagesHandeler(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                if (!DeletePage())
                {
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "DeletePage: Can not Delete Page");
                }
            }
        }
        public void CanExecuteDeletePages(Object sender, CanExecuteRoutedEventArgs args)
        {
            if (sender is WNAPage_ClientL)
            {
                args.CanExecute = true;
            }
            else
            {
                args.CanExecute = false;
            }
        }

        /// <summary>
        /// Restores the list selection after a reload, driven by the global SelectedPage. With no
        /// global page it selects the first page, if there is one. Otherwise it clears the list
        /// selection and reselects the page at the position getPageIndex reports in the selected
        /// note. On the way it calls UpDateLeftImage, which acts only right after an INK-to-PAGE
        /// switch.
        /// </summary>
        private void SelectItemAction()
        {            
            if (GetSystem().GetGrobalFileSystem().SelectedPage == null)
            {
                if (m_PageInfo != null)
                {
                    if ((m_PageInfo.Pages.Count > 0) && (m_PageInfo.Pages[0] != null))
                    {
                        // SelectedItem is set first, then SelectedItems is reset to just that
                        // page, so only page 0 ends up selected even if more were selected before.
                        DirectoryList.SelectedItem = (WNBPageBase)m_PageInfo.Pages[0];
                        DirectoryList.SelectedItems.Clear();
                        DirectoryList.SelectedItems.Add((WNBPageBase)m_PageInfo.Pages[0]);
                        DirectoryList.ScrollIntoView(m_PageInfo.Pages[0]);
                    }
                }
                return;
            }

            DirectoryList.SelectedItems.Clear();

            if ((GetSystem().GetGrobalFileSystem().SelectedPages != null) && (GetSystem().GetGrobalFileSystem().SelectedPages.Pages != null))
            {
                WNBPageBase selectPage = GetSystem().GetGrobalFileSystem().SelectedPage;
                int index = GetSystem().GetGrobalFileSystem().getPageIndex(GetSystem().GetGrobalFileSystem().SelectedNote.ID, selectPage.ID);

                // An index of 0 also takes the else branch, which selects Pages[0] as well.
                // Example: getPageIndex 4 selects Pages[4], while 0 or -1 selects Pages[0].
                if (index > 0)
                {
                    // The index from getPageIndex is applied to m_PageInfo.Pages, so both must
                    // follow the same page order. It is looked up in the shown note, so a page
                    // still selected from another note gives -1 and Pages[0] is selected.
                    UpDateLeftImage(m_PageInfo.Pages[index]);

                    DirectoryList.SelectedItem = m_PageInfo.Pages[index];
                    DirectoryList.SelectedItems.Add(m_PageInfo.Pages[index]);
                    DirectoryList.ScrollIntoView(m_PageInfo.Pages[index]);
                }
                else
                {
                    // Pages[0] is read without a count check, so this branch expects a non-empty
                    // page list.
                    UpDateLeftImage(m_PageInfo.Pages[0]);

                    DirectoryList.SelectedItems.Add(m_PageInfo.Pages[0]);
                    DirectoryList.ScrollIntoView(m_PageInfo.Pages[0]);
                }
            }
            else
            {
                // SelectedPages is missing while SelectedPage is set, so selection falls back to
                // page 0, the same as the no-page case.
                if (m_PageInfo != null)
                {
                    if ((m_PageInfo.Pages.Count > 0) && (m_PageInfo.Pages[0] != null))
                    {
                        DirectoryList.SelectedItem = (WNBPageBase)m_PageInfo.Pages[0];
                        DirectoryList.SelectedItems.Clear();
                        DirectoryList.SelectedItems.Add((WNBPageBase)m_PageInfo.Pages[0]);
                        DirectoryList.ScrollIntoView(m_PageInfo.Pages[0]);
                    }
                }
            }
        }

        #region PrivateFunction
        /// <summary>
        /// Records a cut without touching the system clipboard. Every selected page is flagged
        /// Cutable, and their IDs, the CUT action and the source note ID go into the global
        /// WorldNote_PageIDs slot. Clearing WorldNote_NoteIDs means no note-level entry stays
        /// beside it. Any exception, such as a null SelectedPages or SelectedNote, is logged and
        /// gives false.
        /// </summary>
        private bool CutToClipBoard()
        {
            try
            {
                List<Guid> list = null;
                int count = GetSystem().GetGrobalFileSystem().SelectedPages.Pages.Count;

                if (count > 0)
                {
                    ViewAction aAction = new ViewAction();
                    list = new List<Guid>();
                    WNBPageBase aPage = null;
                    for (int i = 0; i < count; i++)
                    {
                        aPage = GetSystem().GetGrobalFileSystem().SelectedPages.Pages[i];
                        // These Cutable flags are reset by CleanPageMask when the cut is refused
                        // for pasting back into its own note.
                        GetSystem().GetGrobalFileSystem().SelectedPages.Pages[i].Cutable = true;
                        if (aPage != null)
                        {
                            list.Add(aPage.ID);
                            aPage = null;
                        }
                    }
                    // The action is stored only when every selected page contributed an ID.
                    if (list.Count == count)
                    {
                        aAction.guids = list;
                        aAction.action = WNBaseObject.Action.CUT;
                        aAction.BelongNoteID = GetSystem().GetGrobalFileSystem().SelectedNote.ID;
                        GetSystem().GetGlobalObject().WorldNote_PageIDs = aAction;
                        GetSystem().GetGlobalObject().WorldNote_NoteIDs = null;
                    }
                    else
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CutToClipBoard: Cut Pages is wrong");
                        return false;
                    }
                    return true;
                }
                else
                {
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CutToClipBoard: PagesCount <= 0");
                    return false;
                }
            }
            catch (Exception exception)
            {
                GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CutToClipBoard: (Page)" + exception.Message);
                return false;
            }
        }
        /// <summary>
        /// Works like CutToClipBoard but with the COPY action and no Cutable flags. Example: three
        /// selected entries of which one is null collect two IDs; since 2 differs from 3, the slot
        /// is left unchanged and false is returned.
        /// </summary>
        private bool CopyToClipBoard()
        {
            try
            {
                List<Guid> list = null;
                int count = GetSystem().GetGrobalFileSystem().SelectedPages.Pages.Count;

                if (count > 0)
                {
                    ViewAction aAction = new ViewAction();
                    list = new List<Guid>();
                    WNBPageBase aPage = null;
                    for (int i = 0; i < count; i++)
                    {
                        aPage = GetSystem().GetGrobalFileSystem().SelectedPages.Pages[i];
                        if (aPage != null)
                        {
                            list.Add(aPage.ID);
                            aPage = null;
                        }
                    }
                    if (list.Count == count)
                    {
                        aAction.guids = list;
                        aAction.action = WNBaseObject.Action.COPY;
                        aAction.BelongNoteID = GetSystem().GetGrobalFileSystem().SelectedNote.ID;
                        GetSystem().GetGlobalObject().WorldNote_PageIDs = aAction;
                        GetSystem().GetGlobalObject().WorldNote_NoteIDs = null;
                    }
                    else
                    {
                        GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CopyToClipBoard: Cpoy Pages is wrong");
                        return false;
                    }
                    return true;
                }
                else
                {
                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CopyToClipBoard: PagesCount <= 0");
                    return false;
                }
            }
            catch (Exception exception)
            {
                GetSystem().WriteLog("TorviRa", LOG_LEVEL.ERROR, "CopyToClipBoard: (Page)" + exception.Message);
                return false;
            }
        }
        /// <summary>
        /// Carries out the pending page entry in WorldNote_PageIDs against the selected note
        /// through a modal progress dialog, then reloads the list and restores the selection. Any
        /// exception is logged as a warning and gives false.
        /// </summary>
        private bool PasteFromClipBoard()
        {
            try
            {
                if ((GetSystem() != null) && (GetSystem().GetGlobalObject() != null) && (GetSystem().GetGrobalFileSystem().SelectedNote != null))
                {
                    ViewAction aAction = GetSystem().GetGlobalObject().WorldNote_PageIDs;
                    if ((aAction != null) && (aAction.guids != null))
                    {
                        // Refuses the whole paste if it would push the target note over the
                        // product's MAXPAGE. Example with MAXPAGE 100: a note with 98 pages
                        // accepts 2 more (100) but not 3 (101).
                        if ((aAction.guids.Count + GetSystem().GetGrobalFileSystem().SelectedNote.PageCount) > GetSystem().GetProduct().MAXPAGE)
                        {
                            GetSystem().ShowMessageBox(Text["ID_EXCEEDMAX"], Text["ID_WORLDNOTE"], MessageBoxButton.OK, null, MessageBoxImage.None);
                            return false;
                        }

                        // The dialog is given only the page count, the action and the list index
                        // of the global SelectedPage (-1 when that page is not shown). It is
                        // modal, so bSuccess is read after it closes. A copy entry stays in the
                        // slot, so the same pages can be pasted again.
                        if (aAction.action == WNBaseObject.Action.COPY)
                        {
                            WNBPasteProgressDlg pasteProgress = new WNBPasteProgressDlg();
                            pasteProgress.iPageNum = aAction.guids.Count;
                            pasteProgress.DoAction = ProgressAction.PAGE_COPY;
                            WNBPageBase aFocusPage = GetSystem().GetGrobalFileSystem().SelectedPage;
                            pasteProgress.iPageIndex = DirectoryList.Items.IndexOf(aFocusPage);

                            pasteProgress.ShowDialog();
                            bool isSuccess = pasteProgress.bSuccess;

                            if (isSuccess)
                            {
                                GetSystem().GetGrobalFileSystem().getPagesInfo(GetSystem().GetGrobalFileSystem().SelectedNote.ID, ref m_PageInfo);
                                DirectoryList.ItemsSource = m_PageInfo.Pages;
                                SelectItemAction();
                                return true;
                            }
                            else
                            {
                                GetSystem().WriteLog("TorviRa", LOG_LEVEL.WARNING, "PasteFromClipBoard: " + aAction.action.ToString());
                                return false;
                            }
                        }
                        else if (aAction.action == WNBaseObject.Action.CUT)
                        {
                            // A cut cannot be pasted back into the note it came from. The entry is
                            // dropped, and the Cutable flags on the shown pages are reset through
                            // CleanPageMask.
                            if (aAction.BelongNoteID == GetSystem().GetGrobalFileSystem().SelectedNote.ID)
                            {
                                GetSystem().ShowMessageBox(Text["ID_NOTPASTE"]
                                    , Text["ID_WORLDNOTE"], MessageBoxButton.OK, null, MessageBoxImage.None);
                                GetSystem().GetGlobalObject().WorldNote_PageIDs = null;
                                CleanPageMask(m_PageInfo);
                                return false;
                            }
                            else
                            {
                                WNBPasteProgressDlg pasteProgress = new WNBPasteProgressDlg();
                                pasteProgress.iPageNum = aAction.guids.Count;
                                pasteProgress.DoAction = ProgressAction.PAGE_CUT;
                                WNBPageBase aFocusPage = GetSystem().GetGrobalFileSystem().SelectedPage;
                                pasteProgress.iPageIndex = DirectoryList.Items.IndexOf(aFocusPage);

                                pasteProgress.ShowDialog();
                                bool isSuccess = pasteProgress.bSuccess;
                                if (isSuccess)
                                {
                                    // A successful cut paste consumes the entry so it cannot be
                                    // pasted twice; after a failed one the entry stays.
                                    GetSystem().GetGlobalObject().WorldNote_PageIDs = null;
                                    GetSystem().GetGrobalFileSystem().getPagesInfo(GetSystem().GetGrobalFileSystem().SelectedNote.ID, ref m_PageInfo);
                                    DirectoryList.ItemsSource = m_PageInfo.Pages;
                                    SelectItemAction();
                                    return true;
                                }
                                else
                                {
                                    GetSystem().WriteLog("TorviRa", LOG_LEVEL.WARNING, "PasteFromClipBoard: " + aAction.action.ToString());
                                    return false;
                                }
                            }
                        }
                    }
                }

                // Reached when a precondition is missing or the action is neither COPY nor CUT.
                GetSystem().WriteLog("TorviRa", LOG_LEVEL.WARNING, "PasteFromClipBoard: Error");
                return false;
            }
            catch (Exception exception)
            {
                GetSystem().WriteLog("TorviRa", LOG_LEVEL.WARNING, "PasteFromClipBoard: " + exception.Message);
                return false;
            }
        }
        /// <summary>
        /// Deletes the globally selected pages after a Yes/No confirmation, through a modal
        /// WNBDeleteProgressDlg that is given only the count and PAGE_DEL. It returns false without
        /// logging when nothing is selected or the user answers No.
        /// </summary>
        private bool DeletePage()
        {
            MessageBoxResult result;
            int count = 0;

            if ((GetSystem() != null) && (GetSystem().GetGrobalFileSystem() != null) && (GetSystem().GetGrobalFileSystem().SelectedPages != null))
            {
                count = GetSystem().GetGrobalFileSystem().SelectedPages.Pages.Count;
                if (count > 0)
                {
                    result = GetSystem().ShowMessageBox(Text["ID_DELETEPAGE_YESNO"], Text["ID_DELETE"], MessageBoxButton.YesNo, null, MessageBoxImage.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Taken before the dialog, so the new selection can be placed relative to
                        // where the deleted selection was.
                        int iCurrentPageIndex = DirectoryList.SelectedIndex;

                        WNBDeleteProgressDlg deleteProgress = new WNBDeleteProgressDlg();
                        deleteProgress.iPageNum = count;
                        deleteProgress.DoAction = ProgressAction.PAGE_DEL;
                        deleteProgress.ShowDialog();
                        bool isSuccess = deleteProgress.bSuccess;

                        if (isSuccess)
                        {
                            GetSystem().GetGrobalFileSystem().getPagesInfo(GetSystem().GetGrobalFileSystem().SelectedNote.ID, ref m_PageInfo);
                            DirectoryList.ItemsSource = m_PageInfo.Pages;

                            // The globals are cleared so they never point at deleted pages;
                            // GotoFirst or GotoPrev below set them again.
                            GetSystem().GetGrobalFileSystem().SelectedPages = null;
                            GetSystem().GetGrobalFileSystem().SelectedPage = null;
                            CheckClipboardObj();

                            // Example: deleting at index 3 selects new index 2 through
                            // GotoPrev(3). GotoPrev fails for an old index of -1 or one past the
                            // shorter list, for instance 5 when 4 pages remain (4 > 4 is false).
                            // If the list is then left with no selection, the check below falls
                            // back to the first page.
                            if ((iCurrentPageIndex == 0))
                            {
                                GotoFirst();
                            }
                            else
                            {
                                GotoPrev(iCurrentPageIndex);
                            }

                            if (DirectoryList.SelectedIndex == -1)
                            {
                                GotoFirst();
                            }

                            return true;
                        }
                        else
                        {
                            GetSystem().WriteLog("TorviRa", LOG_LEVEL.WARNING, "DeletePage: ");
                            return false;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Drops the whole pending page entry if any of its pages no longer exists in its source
        /// note, which also disables paste. Example: with three cut pages of which one was just
        /// deleted, IsPageExist returns false for that page and WorldNote_PageIDs becomes null.
        /// </summary>
        private void CheckClipboardObj()
        {
            ViewAction aAction = GetSystem().GetGlobalObject().WorldNote_PageIDs;
            if (aAction != null)
            {
                List<Guid> aList = aAction.guids;
                if (aList != null)
                {
                    for (int i = 0; i < aList.Count; i++)
                    {
                        if (GetSystem().GetGrobalFileSystem().IsPageExist(aAction.BelongNoteID, aList[i]) == false)
                        {
                            GetSystem().GetGlobalObject().WorldNote_PageIDs = null;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the Cutable flag on every page of the given list; a null list is ignored.
        /// </summary>
        private void CleanPageMask(WNBPagesInfo aNote)
        {
            if (aNote != null)
            {
                for (int i=0; i<aNote.Pages.Count; i++)
                {
                    aNote.Pages[i].Cutable = false;
                }
            }
        }
        #endregion

        #region Drag Drop

        /// <summary>
        /// Starts a drag only when the pointer is over a page item. The payload is a new
        /// WNBPagesInfo holding the selected pages in SelectedItems order, stored under "myFormat"
        /// for DirectoryList_Drop. DragDrop.DoDragDrop blocks until the drop completes or is
        /// cancelled, so the over, leave and enter handlers are attached only for that span.
        /// </summary>
        private void BeginDrag(MouseEventArgs e)
        {
            ListView aFileDropList = DirectoryList;
            ListViewItem item = FindAnchestor<ListViewItem>((DependencyObject)e.OriginalSource);
            if (item == null)
            {
                return;
            }

            WNBPagesInfo aPages = new WNBPagesInfo();
            int selectCount = DirectoryList.SelectedItems.Count;
            for (int i = 0; i < selectCount; i++)
            {
                WNBPageBase aPage = new WNBPageBase();

                aPage = (WNBPageBase)DirectoryList.SelectedItems[i];
                aPages.Pages.Add(aPage);
            }

            aFileDropList.PreviewDragOver += new DragEventHandler(ListViewDragOver);
            aFileDropList.DragLeave += new DragEventHandler(ListViewDragLeave);
            aFileDropList.DragEnter += new DragEventHandler(ListViewDragEnter);

            DataObject data = new DataObject("myFormat", aPages);
            DragDrop.DoDragDrop(DirectoryList, data, DragDropEffects.Move);

            // Removing with new delegate instances works because delegates for the same method and
            // target compare equal.
            aFileDropList.PreviewDragOver -= new DragEventHandler(ListViewDragOver);
            aFileDropList.DragLeave -= new DragEventHandler(ListViewDragLeave);
            aFileDropList.DragEnter -= new DragEventHandler(ListViewDragEnter);

            // Any drag adorner is removed and forgotten, so the next drag starts without one.
            if (_adorner != null)
            {
                AdornerLayer.GetAdornerLayer(aFileDropList).Remove(_adorner);
                _adorner = null;
            }
        }

        /// <summary>
        /// Window-relative position of the last left press, used for the drag threshold and for the
        /// adorner's vertical offset.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Drag image moved by ListViewDragOver; null when none is shown.
        /// </summary>
        private DragAdorner _adorner;
        private AdornerLayer _layer;

        /// <summary>
        /// Creates a drag image at 0.8 opacity, painted by a VisualBrush of the item itself, and
        /// adds it to the list's adorner layer. BeginDrag removes it after the drop.
        /// </summary>
        private void InitialiseAdorner(ListViewItem listViewItem)
        {
            VisualBrush brush = new VisualBrush(listViewItem);

            _adorner = new DragAdorner(listViewItem, listViewItem.RenderSize, brush);
            _adorner.Opacity = 0.8;
            _layer = AdornerLayer.GetAdornerLayer(DirectoryList);
            _layer.Add(_adorner);
        }
        #endregion

        /// <summary>
        /// Selects the first page, sets the global SelectedPage and a one-page SelectedPages, and
        /// announces CHANGE_PAGE. With an empty list it clears the list selection and both globals,
        /// still announces CHANGE_PAGE and returns false. DirectoryList.Items and m_PageInfo.Pages
        /// are used side by side here, which holds while the list is bound to m_PageInfo.Pages.
        /// </summary>
        private bool GotoFirst()
        {
            if ((DirectoryList != null) && (DirectoryList.Items.Count > 0))
            {
                GetSystem().GetGrobalFileSystem().SelectedPage = (WNBPageBase)DirectoryList.Items[0];
                WNBPagesInfo aPages = new WNBPagesInfo();
                aPages.Pages.Add((WNBPageBase)DirectoryList.Items[0]);
                GetSystem().GetGrobalFileSystem().SelectedPages = aPages;
                DirectoryList.ScrollIntoView(m_PageInfo.Pages[0]);
                DirectoryList.SelectedItem = m_PageInfo.Pages[0];
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);
                return true;
            }
            else
            {
                DirectoryList.SelectedItem = null;
                DirectoryList.SelectedItems.Clear();
                GetSystem().GetGrobalFileSystem().SelectedPages = null;
                GetSystem().GetGrobalFileSystem().SelectedPage = null;
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);
                return false;
            }
        }
        /// <summary>
        /// The index comes from m_PageInfo.Pages but is used on DirectoryList.Items, so both must
        /// have the same count; for example, five pages give index 4. With an empty list the
        /// globals are left as they were, unlike GotoFirst.
        /// </summary>
        private bool GotoLast()
        {
            if ((DirectoryList != null) && (DirectoryList.Items.Count > 0))
            {
                int index = m_PageInfo.Pages.Count - 1;
                GetSystem().GetGrobalFileSystem().SelectedPage = (WNBPageBase)DirectoryList.Items[index];
                WNBPagesInfo aPages = new WNBPagesInfo();
                aPages.Pages.Add((WNBPageBase)DirectoryList.Items[index]);
                GetSystem().GetGrobalFileSystem().SelectedPages = aPages;
                DirectoryList.ScrollIntoView(m_PageInfo.Pages[index]);
                DirectoryList.SelectedItem = m_PageInfo.Pages[index];
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);

                return true;
            }
            else
            {
                DirectoryList.SelectedItem = null;
                DirectoryList.SelectedItems.Clear();

                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);
                return false;
            }
        }
        /// <summary>
        /// Example: with five pages, PageIndex 3 selects index 4, while PageIndex 4 returns false
        /// without a CHANGE_PAGE message. A PageIndex of -1 (no selection) selects index 0 whenever
        /// at least one page exists.
        /// </summary>
        private bool GotoNext(int PageIndex)
        {
            if (PageIndex < (m_PageInfo.Pages.Count - 1))
            {
                GetSystem().GetGrobalFileSystem().SelectedPage = (WNBPageBase)DirectoryList.Items[PageIndex + 1];
                WNBPagesInfo aPages = new WNBPagesInfo();
                aPages.Pages.Add((WNBPageBase)DirectoryList.Items[PageIndex + 1]);
                GetSystem().GetGrobalFileSystem().SelectedPages = aPages;
                DirectoryList.ScrollIntoView(m_PageInfo.Pages[PageIndex + 1]);
                DirectoryList.SelectedItem = m_PageInfo.Pages[PageIndex + 1];
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Example: PageIndex 3 selects index 2. PageIndex 0 or -1 fails, and so does one past the
        /// end: with five items, PageIndex 6 needs Count &gt; 5. The failure path still announces
        /// CHANGE_PAGE.
        /// </summary>
        private bool GotoPrev(int PageIndex)
        {
            if ((PageIndex > 0) && (DirectoryList != null) && (DirectoryList.Items.Count > (PageIndex - 1)))
            {
                GetSystem().GetGrobalFileSystem().SelectedPage = (WNBPageBase)DirectoryList.Items[PageIndex - 1];
                WNBPagesInfo aPages = new WNBPagesInfo();
                aPages.Pages.Add((WNBPageBase)DirectoryList.Items[PageIndex - 1]);
                GetSystem().GetGrobalFileSystem().SelectedPages = aPages;
                DirectoryList.ScrollIntoView(m_PageInfo.Pages[PageIndex - 1]);
                DirectoryList.SelectedItem = m_PageInfo.Pages[PageIndex - 1];
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);

                return true;
            }
            else
            {
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.CHANGE_PAGE, null);
                return false;
            }
        }

        /// <summary>
        /// Walks up the visual tree from current, itself included, and returns the first element of
        /// type T, or null once the root is passed. The drag and drop handlers use it to map the
        /// element under the pointer to its ListViewItem.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        /// <summary>
        /// Focus inside this control marks the client as the current page mode and announces
        /// GOTFOCUS through the toolbar-to-client event.
        /// </summary>
        private void PageClientWnd_GotFocus(object sender, RoutedEventArgs e)
        {
            if ((GetSystem() != null) && (GetSystem().GetGlobalObject() != null))
            {
                GetSystem().GetGlobalObject().CurrentPageMode = PageModeSelected.CLIENT;
                GetSystem().GetEvent().NotifyPagesToolbar2ClientMsgSent(this, TOOLBARMsg.GOTFOCUS, null);
            }
        }

        /// <summary>
        /// A context menu is created fresh on each right release while something is selected, and
        /// removed otherwise. listViewItem_PreviewMouseDown also clears it when a selected item is
        /// pressed. Setting Focusable to false keeps the menu from taking keyboard focus.
        /// </summary>
        private void DirectoryList_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            int i = DirectoryList.SelectedItems.Count;
            if (i > 0)
            {
                WNAPages_ContextMenu aContext = new WNAPages_ContextMenu();
                DirectoryList.ContextMenu = aContext;
                DirectoryList.ContextMenu.Focusable = false;
            }
            else
            {
                DirectoryList.ContextMenu = null;
            }
        }

        /// <summary>
        /// Any press inside the control moves keyboard focus to the list, so keyboard commands
        /// start from it.
        /// </summary>
        private void PageClientWnd_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (DirectoryList != null)
                DirectoryList.Focus();
        }

        private void DirectoryList_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {

        }

        private void DirectoryList_PreviewDrop(object sender, DragEventArgs e)
        {

        }
    }
}
