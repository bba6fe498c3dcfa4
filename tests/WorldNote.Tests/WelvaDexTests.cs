using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ObroTix;
using WelvaDex;
using WNBaseObject;
using Xunit;

namespace WorldNote.Tests
{
    [Collection("WNSystem")]
    public class WelvaDexTests
    {
        // WNSystem.Initial builds WNBGlobalObject (a WPF type), so a test sets the pieces of it
        // that the code under test reads: the event hub and the product.
        private static WNSystem NewSystem(WNProduct product)
        {
            WNSystem sys = new WNSystem();
            typeof(WNSystem).GetField("m_Event", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sys, new WNBEvent());
            typeof(WNSystem).GetField("m_Product", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sys, product);
            WNSystem.SetSystem(ref sys);
            return sys;
        }

        private static string NewRoot()
        {
            return Path.Combine(Path.GetTempPath(), "wn-" + Guid.NewGuid().ToString("N")) + "/";
        }

        // As WNSystem.Initial: the project makes its folders, then the store opens its DBFile\.
        internal static WNBGrobalFileManager NewStore(out WNBProject project)
        {
            NewSystem(null);
            XGlobalStorage.SetGlobalX(new XGlobalStorage(null));
            project = new WNBProject();
            project.Initial(NewRoot());
            WNBGrobalFileManager store = new WNBGrobalFileManager(project.GetPath(ProjectFolderID.WCP_DATA), null);
            Assert.True(store.Init());
            return store;
        }

        private static WNBNote AddNote(WNBGrobalFileManager store, string name, int pageCount)
        {
            WNBNote note = new WNBNote();
            note.ID = Guid.NewGuid();
            note.Name = name;
            note.Style = NoteFaceStyle.NFS_WN1;
            Assert.Equal(ePBCtrlReturn.S_OK, store.addNote(note));
            for (int i = 0; i < pageCount; i++)
            {
                WNBPage page = new WNBPage();
                page.ID = Guid.NewGuid();
                page.BelongNoteID = note.ID;
                page.PageFile = page.GetDefaultFileName();
                page.PageThumbFile = page.GetDefaultThumbFileName();
                page.PageResizeFile = page.GetDefaultResizeFileName();
                Assert.Equal(ePBCtrlReturn.S_OK, store.addPage(note.ID, page));
            }
            return note;
        }

        private static List<Guid> PageIDs(WNBGrobalFileManager store, Guid noteID)
        {
            WNBPagesInfo pages = null;
            store.getPagesInfo(noteID, ref pages);
            List<Guid> ids = new List<Guid>();
            foreach (WNBPageBase page in pages.Pages)
                ids.Add(page.ID);
            return ids;
        }

        [Fact]
        public void ProjectInitialMakesItsFoldersAndReadsBackItsSettings()
        {
            NewSystem(null);
            XGlobalStorage x = new XGlobalStorage(null);
            XGlobalStorage.SetGlobalX(x);
            string root = NewRoot();
            WNBProject project = new WNBProject();
            Assert.Equal(ProjectInitRtn.PIR_SUCCESS, project.Initial(root));
            foreach (ProjectFolderID id in new[] { ProjectFolderID.WCP_DATA, ProjectFolderID.WCP_TEMP_DATA, ProjectFolderID.WCP_TEMP_PATH, ProjectFolderID.WCP_SETTING })
                Assert.True(Directory.Exists(project.GetPath(id)));
            Assert.Equal(root + "DBFile\\", x.CurrentDBPath);
            Assert.True(project.Setting.IsFirstRun);

            project.Setting.IsFirstRun = false;
            project.Setting.ImportNoteSeq = 7;
            project.UnInitial();
            project.Initial(root);
            Assert.False(project.Setting.IsFirstRun);
            Assert.Equal(7, project.Setting.ImportNoteSeq);
        }

        // The start on a fresh home: Initial's first lines log at the correct level under the
        // default (warning) level, which makes the log folder that holds the first-run marker.
        [Fact]
        public void FreshStartLogsItsFirstLinesAndTheUnlockMarkerIsReadBackOnceSet()
        {
            // Under Mono, LocalApplicationData (which holds the marker) follows XDG_DATA_HOME.
            string home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewRoot());
            try
            {
                // The marker carries the version of the shipped Main.Setting.
                WNProduct product = new WNProduct(null);
                Assert.True(product.Initial());
                WNSystem sys = NewSystem(product);
                WNBProject project = new WNBProject();
                Assert.False(project.IsUnlockMyInk);
                typeof(WNSystem).GetField("m_EnviObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sys,
                    new WNBUtility.EnviObj { LogPath = WNProduct.GetDefaultLogPath(), SystemLogLevel = WNBUtility.LOG_LEVEL.LELVE_WARNING });
                sys.WriteLog("Startup", WNBUtility.LOG_LEVEL.LELVE_CORRECT, "Product new before");
                Assert.True(Directory.Exists(WNProduct.GetDefaultLogPath()));
                project.IsUnlockMyInk = true;
                Assert.True(project.IsUnlockMyInk);
                project.IsUnlockMyInk = false;
                Assert.False(project.IsUnlockMyInk);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            }
        }

        // The first run's sample note (WNFileImportDlg.CreateSampleNote): the shipped template of
        // the UI language is read and stored as a new note with its pages, ink and pictures.
        [Fact]
        public void ShippedSampleNoteImportsAsANewNoteWithItsPages()
        {
            WNProduct product = new WNProduct(null);
            Assert.True(product.Initial());
            WNBGrobalFileManager store = NewStore(out WNBProject project);
            string temp = project.GetPath(ProjectFolderID.WCP_TEMP_PATH);
            Exchange ex;
            WNBNote note;
            Assert.Equal(WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS, WorldnoteFile.WNFileReadOpen(temp,
                product.GetPath(ProductFolderID.eSAMPLE) + product.UILanguage + ".wnxf", out ex, out note));
            note.ID = Guid.NewGuid();
            Assert.Equal(ePBCtrlReturn.eSUCCESS, store.addNote(note));
            for (int i = 0; i < ex.ZipPagesList.Count; i++)
            {
                WNBPage page;
                WNBTrack track;
                WNBRecogResults recogs;
                Assert.Equal(WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS, WorldnoteFile.WNFileReadWriteData(ex, temp, i, out page, out track, out recogs));
                WorldNoteTests.WritePage(store, note.ID, page, track);
            }
            Assert.Equal(WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS, WorldnoteFile.WNFileReadClose(ex));
            WNBNotes notes = null;
            store.getNotes(ref notes);
            Assert.Equal(note.ID, Assert.Single(notes.Notes).ID);
            Assert.Equal(2, PageIDs(store, note.ID).Count);
        }

        [Fact]
        public void NotesAreFoundCopiedWithProgressAndDeletedFromTheSelection()
        {
            WNBGrobalFileManager store = NewStore(out WNBProject project);
            WNBNote a = AddNote(store, "Alpha", 2);
            WNBNote b = AddNote(store, "Beta", 0);
            a.KeyWord = "meeting";
            store.setNote(a);
            store.SearchNotes("MEET");
            Assert.Single(store.SearchedNotes.Notes);
            Assert.Equal(a.ID, store.SearchedNotes.Notes[0].ID);

            // The paste dialog counts a note as done on COPY_END with iCurrent == iTotal.
            List<string> copied = new List<string>();
            WNSystem.GetSystem().GetEvent().OnFilCopyProgressChange += (s, e) => copied.Add(e.iCurrent + "/" + e.iTotal + " " + (e.eProgMsg == eProgressMsg.COPY_END));
            WNBNote copy = null;
            Assert.Equal(ePBCtrlReturn.S_OK, store.copyNoteTo(a.ID, ref copy));
            Assert.Equal(new[] { "1/2 False", "2/2 True" }, copied);
            Assert.NotEqual(a.ID, copy.ID);
            Assert.Equal("Alpha-複製", copy.Name);
            Assert.Equal(2, PageIDs(store, copy.ID).Count);

            // The delete dialog deletes SelectNotes.Notes[0] once per selected note.
            List<string> deleted = new List<string>();
            WNSystem.GetSystem().GetEvent().OnFileDeleteProgressChange += (s, e) => deleted.Add(e.iCurrent + "/" + e.iTotal + " " + (e.eProgMsg == eProgressMsg.eFinished));
            store.SelectNotes = new WNBNotes();
            store.SelectNotes.Notes.Add(copy);
            store.SelectNotes.Notes.Add(b);
            for (int i = 0; i < 2; i++)
                Assert.Equal(ePBCtrlReturn.Success, store.deleteNote(store.SelectNotes.Notes[0].ID));
            Assert.Empty(store.SelectNotes.Notes);
            Assert.Equal(new[] { "1/2 False", "2/2 True" }, deleted);
            Assert.False(store.IsNoteExist(copy.ID));
            Assert.False(store.IsNoteExist(b.ID));
            WNBNotes notes = null;
            store.getNotes(ref notes);
            Assert.Single(notes.Notes);
        }

        [Fact]
        public void PagesAreCopiedCutAndDeletedFromTheSelection()
        {
            WNBGrobalFileManager store = NewStore(out WNBProject project);
            WNBNote src = AddNote(store, "Src", 3);
            WNBNote dest = AddNote(store, "Dest", 1);
            List<Guid> srcPages = PageIDs(store, src.ID);

            Guid newPage = Guid.Empty;
            Assert.Equal(ePBCtrlReturn.S_OK, store.copyPageTo(src.ID, srcPages[0], dest.ID, ref newPage, 0));
            Assert.Equal(0, store.getPageIndex(dest.ID, newPage));
            Assert.Equal(ePBCtrlReturn.S_OK, store.cutPageTo(src.ID, srcPages[1], dest.ID, ref newPage, 0));
            Assert.True(store.IsPageExist(dest.ID, newPage));
            Assert.False(store.IsPageExist(src.ID, srcPages[1]));
            Assert.Equal(3, PageIDs(store, dest.ID).Count);

            store.SelectedPages = new WNBPagesInfo();
            WNBPagesInfo pages = null;
            store.getPagesInfo(src.ID, ref pages);
            foreach (WNBPageBase page in pages.Pages)
                store.SelectedPages.Pages.Add(page);
            for (int i = 0; i < 2; i++)
                Assert.Equal(ePBCtrlReturn.Success, store.deletePage(src.ID, store.SelectedPages.Pages[0].ID));
            Assert.Empty(store.SelectedPages.Pages);
            Assert.Empty(PageIDs(store, src.ID));
        }

        [Fact]
        public void ImportReplacesAStoredNoteByTheOneMovedFromTheTempStore()
        {
            WNBGrobalFileManager store = NewStore(out WNBProject project);
            WNBNote old = AddNote(store, "Old", 1);
            WNBGrobalTempFileManager temp = new WNBGrobalTempFileManager(project.GetPath(ProjectFolderID.WCP_TEMP_DATA), null);
            typeof(WNSystem).GetField("m_fileManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(WNSystem.GetSystem(), store);
            WNBNote imported = new WNBNote();
            imported.ID = old.ID;
            imported.Name = "Imported";
            imported.Style = NoteFaceStyle.NFS_WN2;
            Assert.Equal(ePBCtrlReturn.eSUCCESS, temp.addNote(imported));

            Assert.Equal(ePBCtrlReturn.eSUCCESS, temp.moveTempNoteToFilePath(old.ID));
            Assert.Equal(ePBCtrlReturn.eSUCCESS, store.TempNoteReplace(old.ID));
            WNBNote read = null;
            store.getNote(old.ID, ref read);
            Assert.Equal("Imported", read.Name);
            Assert.Empty(PageIDs(store, old.ID));
        }
    }
}
