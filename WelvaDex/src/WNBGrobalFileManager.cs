using System;
using WNBaseObject;
using WNBUtility;
using SOLTEREX;

namespace WelvaDex
{
    /// <summary>
    /// The main note store, with the selection the windows share. Every call is passed to a
    /// WNPBManager bound to the path given to the constructor.
    /// </summary>
    public sealed class WNBGrobalFileManager : WNBGrobalFileManagerBase
    {
        public WNBGrobalFileManager(string strFilePath, EnviObj Enobj)
        {
            m_strFilePath = strFilePath;
            m_enobj = Enobj;
            m_pbManager = new WNPBManager(m_strFilePath, m_enobj);
        }

        #region Selection
        public WNBNote SelectedNote { get; set; }
        public WNBNotes SelectNotes { get; set; }
        public WNBPageBase SelectedPage { get; set; }
        public WNBPagesInfo SelectedPages { get; set; }
        public WNBNotes SearchedNotes { get; private set; }

        /// <summary>
        /// Keeps the notes whose name, keyword or description holds the text, ignoring case.
        /// </summary>
        public void SearchNotes(string strSearch)
        {
            WNBNotes aNotes;
            m_pbManager.getNotes(out aNotes);
            SearchedNotes = new WNBNotes();
            foreach (WNBNote aNote in aNotes.Notes)
            {
                if (IsMatch(aNote.Name, strSearch) || IsMatch(aNote.KeyWord, strSearch) || IsMatch(aNote.Description, strSearch))
                {
                    SearchedNotes.Notes.Add(aNote);
                }
            }
        }

        private static bool IsMatch(string strText, string strSearch)
        {
            return strText != null && strText.IndexOf(strSearch, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
        #endregion

        #region Note(record)
        public bool IsNoteExist(Guid guidNote)
        {
            WNBNote aNote;
            return m_pbManager.getNote(guidNote, out aNote) == ePBCtrlReturn.S_OK;
        }
        public ePBCtrlReturn getNotes(ref WNBNotes aNotes)
        {
            return m_pbManager.getNotes(out aNotes);
        }
        public ePBCtrlReturn getNote(Guid guidNote, ref WNBNote aNote)
        {
            return m_pbManager.getNote(guidNote, out aNote);
        }
        public ePBCtrlReturn addNote(WNBNote addNote)
        {
            return m_pbManager.addNote(addNote);
        }
        public ePBCtrlReturn setNote(WNBNote aNote)
        {
            return m_pbManager.setNote(aNote);
        }
        /// <summary>
        /// Deletes the note with progress through WNBEvent's delete event, and drops it from
        /// SelectNotes, which the delete dialog reads from its first entry each time.
        /// </summary>
        public ePBCtrlReturn deleteNote(Guid guidNote)
        {
            ePBCtrlReturn ret = m_pbManager.deleteNote(guidNote, OnDeleteProgress);
            if (SelectNotes != null)
            {
                for (int i = SelectNotes.Notes.Count - 1; i >= 0; i--)
                {
                    if (SelectNotes.Notes[i].ID == guidNote)
                        SelectNotes.Notes.RemoveAt(i);
                }
            }
            return ret;
        }
        public ePBCtrlReturn copyNoteTo(Guid guidNoteSrc, ref WNBNote aNote)
        {
            return m_pbManager.copyNoteTo(guidNoteSrc, out aNote, OnCopyProgress);
        }
        /// <summary>
        /// Second step of an import that replaces a note: the old note folder gives way to the
        /// folder the temp store moved in under the note ID plus TEMPEXTENDNAME.
        /// </summary>
        public ePBCtrlReturn TempNoteReplace(Guid guidNote)
        {
            m_pbManager.deleteFolderPath(m_strFilePath, guidNote.ToString());
            return m_pbManager.renameFolderPath(m_strFilePath, guidNote.ToString() + TEMPEXTENDNAME, guidNote.ToString());
        }

        private void OnCopyProgress(object sender, WNPBManager.ProgressChangeArgs e)
        {
            WNSystem.GetSystem().GetEvent().NotifyFileCopyPercentageChanged(this, e.iTotal, e.iCurrent, e.eProgMsg);
        }
        private void OnDeleteProgress(object sender, WNPBManager.ProgressChangeArgs e)
        {
            WNSystem.GetSystem().GetEvent().NotifyFileDeletePercentageChanged(this, e.iTotal, e.iCurrent, e.eProgMsg);
        }
        #endregion

        #region Page
        public bool IsPageExist(Guid guidNote, Guid guidPage)
        {
            return getPageIndex(guidNote, guidPage) >= 0;
        }
        /// <summary>
        /// Position of the page in getPagesInfo's list, or -1.
        /// </summary>
        public int getPageIndex(Guid guidNote, Guid guidPage)
        {
            WNBPagesInfo pages;
            if (m_pbManager.getPagesInfo(guidNote, out pages) == ePBCtrlReturn.S_OK && pages != null)
            {
                for (int i = 0; i < pages.Pages.Count; i++)
                {
                    if (pages.Pages[i].ID == guidPage)
                        return i;
                }
            }
            return -1;
        }
        public ePBCtrlReturn getPagesInfo(Guid guidNote, ref WNBPagesInfo pages)
        {
            return m_pbManager.getPagesInfo(guidNote, out pages);
        }
        public ePBCtrlReturn getPage(Guid guidNote, Guid guidPage, ref WNBPage aPage)
        {
            return m_pbManager.getPage(guidNote, guidPage, out aPage);
        }
        public ePBCtrlReturn addPage(Guid guidNote, WNBPage addPage)
        {
            return m_pbManager.addPage(guidNote, addPage);
        }
        public ePBCtrlReturn setPage(Guid guidNote, WNBPage aPage)
        {
            return m_pbManager.setPage(guidNote, aPage);
        }
        /// <summary>
        /// Also drops the page from SelectedPages, which the delete dialog reads from its first
        /// entry each time.
        /// </summary>
        public ePBCtrlReturn deletePage(Guid guidNote, Guid guidPage)
        {
            ePBCtrlReturn ret = m_pbManager.deletePage(guidNote, guidPage);
            if (SelectedPages != null && SelectedPages.Pages != null)
            {
                for (int i = SelectedPages.Pages.Count - 1; i >= 0; i--)
                {
                    if (SelectedPages.Pages[i].ID == guidPage)
                        SelectedPages.Pages.RemoveAt(i);
                }
            }
            return ret;
        }
        public ePBCtrlReturn changePageIndex(Guid guidNote, Guid guidPage, int? Index = null)
        {
            return m_pbManager.changePageIndex(guidNote, guidPage, Index);
        }
        public ePBCtrlReturn copyPageTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidNoteDest, ref Guid guidPageNew, int? iDestIndexStart = null)
        {
            return m_pbManager.copyPageTo(guidNoteSrc, guidPageSrc, guidNoteDest, out guidPageNew, iDestIndexStart);
        }
        public ePBCtrlReturn cutPageTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidNoteDest, ref Guid guidPageNew, int? iDestIndexStart = null)
        {
            return m_pbManager.cutPageTo(guidNoteSrc, guidPageSrc, guidNoteDest, out guidPageNew, iDestIndexStart);
        }
        #endregion

        #region Track(pen/erase)
        public ePBCtrlReturn getTracksInfo(Guid guidNote, Guid guidPage, ref WNBTracksInfo tracks)
        {
            return m_pbManager.getTracksInfo(guidNote, guidPage, out tracks);
        }
        public ePBCtrlReturn getTrack(Guid guidNote, Guid guidPage, Guid guidTrack, ref WNBTrack aTrack)
        {
            return m_pbManager.getTrack(guidNote, guidPage, guidTrack, out aTrack);
        }
        public ePBCtrlReturn addTrack(Guid guidNote, Guid guidPage, WNBTrack addTrack)
        {
            return m_pbManager.addTrack(guidNote, guidPage, addTrack);
        }
        public ePBCtrlReturn setTrack(Guid guidNote, Guid guidPage, WNBTrack aTrack)
        {
            return m_pbManager.setTrack(guidNote, guidPage, aTrack);
        }
        public ePBCtrlReturn deleteTrack(Guid guidNote, Guid guidPage, Guid guidTrack)
        {
            return m_pbManager.deleteTrack(guidNote, guidPage, guidTrack);
        }
        #endregion

        #region Recog
        public ePBCtrlReturn getRecogsInfo(Guid guidNote, Guid guidPage, ref PBRecogsInfo recogs)
        {
            return m_pbManager.getRecogsInfo(guidNote, guidPage, out recogs);
        }
        public ePBCtrlReturn getRecog(Guid guidNote, Guid guidPage, Guid guidRecog, ref WNBRecogResult aRecog)
        {
            return m_pbManager.getRecog(guidNote, guidPage, guidRecog, out aRecog);
        }
        public ePBCtrlReturn addRecog(Guid guidNote, Guid guidPage, WNBRecogResult aRecog)
        {
            return m_pbManager.addRecog(guidNote, guidPage, aRecog);
        }
        public ePBCtrlReturn setRecog(Guid guidNote, Guid guidPage, WNBRecogResult aRecog)
        {
            return m_pbManager.setRecog(guidNote, guidPage, aRecog);
        }
        public ePBCtrlReturn deleteRecog(Guid guidNote, Guid guidPage, Guid guidRecog)
        {
            return m_pbManager.deleteRecog(guidNote, guidPage, guidRecog);
        }
        #endregion
    }
}
