using System;
using System.IO;
using ObroTix;
using WelvaDex;
using WNBaseObject;
using Xunit;

namespace WorldNote.Tests
{
    // The store side of WorldNote's windows (RecogHistoryWnd, HistoryUIElement, WNPenWnd), called as
    // they call it; the windows themselves are WPF.
    [Collection("WNSystem")]
    public class WorldNoteTests
    {
        // As WNPenWnd.Window_Loaded and GetTrackFromPolyLines: a region-sized page, one stroke.
        private static void PenInk(out WNBPage page, out WNBTrack track)
        {
            double l = 0, t = 0, r = 0, b = 0, w = 0, h = 0;
            pelleTor.MyInkCS.GetInkVaildRgn(ref l, ref t, ref r, ref b, ref w, ref h);
            page = new WNBPage();
            page.Width = (uint)w;
            page.Height = (uint)h;
            page.MarginLeft = page.MarginRight = page.MarginTop = page.MarginButtom = pelleTor.MyInkCS.GetDefaultInkMargin();
            track = new WNBTrack();
            track.points.AddPoint(2000, 2000, WNBPointStatus.PenDown);
            track.points.AddPoint(6000, 3000, WNBPointStatus.PenMove);
            track.points.AddPoint(-1, -1, WNBPointStatus.PenUp);
        }

        // WNPenWnd.WriteData (and the import's page loop): the page's files, addPage, addTrack,
        // then the thumbnails.
        internal static void WritePage(WNBGrobalFileManager store, Guid noteID, WNBPage page, WNBTrack track)
        {
            page.ID = Guid.NewGuid();
            page.BelongNoteID = noteID;
            page.PageThumbFile = page.GetDefaultThumbFileName(false);
            page.PageFile = page.GetDefaultFileName(false);
            page.PageResizeFile = page.GetDefaultResizeFileName(false);
            track.ID = Guid.NewGuid();
            track.BelongPageID = page.ID;
            Assert.Equal(ePBCtrlReturn.SUCCESS, store.addPage(noteID, page));
            Assert.Equal(ePBCtrlReturn.SUCCESS, store.addTrack(noteID, page.ID, track));
            Assert.Equal(ppJPG.ppJPGEErr.Success, new ppJPG().OfflineInkToThumbFile(page, track, page.PageFile, page.PageThumbFile, page.PageResizeFile));
        }

        [Fact]
        public void PenWindowSavesANewNoteThenAppendsAPageAtItsEnd()
        {
            WNBGrobalFileManager store = WelvaDexTests.NewStore(out _);
            WNBNote note = new WNBNote();
            note.CreateTime = note.ModifyTime = DateTime.Now;
            note.PageCount = 1u;
            note.ID = Guid.NewGuid();
            note.Style = NoteFaceStyle.Style1;
            note.Name = "Note1";
            note.Description = note.KeyWord = "";
            Assert.Equal(ePBCtrlReturn.SUCCESS, store.addNote(note));
            WNBPage page1, page2;
            WNBTrack track1, track2;
            PenInk(out page1, out track1);
            WritePage(store, note.ID, page1, track1);
            Assert.True(File.Exists(page1.PageFile) && File.Exists(page1.PageThumbFile) && File.Exists(page1.PageResizeFile));

            // Append (SetSelectPages): the new page is the note's last, where gotoPage points.
            PenInk(out page2, out track2);
            WritePage(store, note.ID, page2, track2);
            WNBPagesInfo pagesInfo = null;
            store.getPagesInfo(note.ID, ref pagesInfo);
            Assert.Equal(2, pagesInfo.Pages.Count);
            Assert.Equal(page2.ID, pagesInfo.Pages[1].ID);

            WNBTrack read = null;
            Assert.Equal(ePBCtrlReturn.SUCCESS, store.getTrack(note.ID, page2.ID, track2.ID, ref read));
            Assert.Equal(3, read.points.Points.Count);
            Assert.Equal(WNBPointStatus.PenUp, read.points.Points[2].ps);
        }

        private static Guid AddRecog(WNBGrobalFileManager store, Guid noteID, Guid pageID, string text)
        {
            WNBRecogResult recog = new WNBRecogResult();
            recog.ID = Guid.NewGuid();
            recog.FullFrame = new WNBRectangle();
            WNBLine line = new WNBLine();
            line.Words.Add(new WNBWord { Word = text, Frame = new WNBRectangle() });
            recog.Lines.Add(line);
            Assert.Equal(ePBCtrlReturn.OK, store.addRecog(noteID, pageID, recog));
            return recog.ID;
        }

        [Fact]
        public void HistoryListsOldestFirstAndADeletedEntryIsDeletedOnce()
        {
            WNBGrobalFileManager store = WelvaDexTests.NewStore(out _);
            WNBNote note = new WNBNote();
            note.ID = Guid.NewGuid();
            note.Name = "History";
            store.addNote(note);
            WNBPage page;
            WNBTrack track;
            PenInk(out page, out track);
            WritePage(store, note.ID, page, track);

            // An empty page opens an empty history, not a null list.
            PBRecogsInfo info = null;
            Assert.Equal(ePBCtrlReturn.OK, store.getRecogsInfo(note.ID, page.ID, ref info));
            Assert.Empty(info.Recogs);

            Guid older = AddRecog(store, note.ID, page.ID, "first");
            Guid newer = AddRecog(store, note.ID, page.ID, "second");
            // RecogHistoryWnd pairs entry i with Recogs[i] and shows them from the last down.
            store.getRecogsInfo(note.ID, page.ID, ref info);
            Assert.Equal(new[] { older, newer }, new[] { info.Recogs[0].ID, info.Recogs[1].ID });
            WNBRecogResult result = null;
            store.getRecog(note.ID, page.ID, info.Recogs[1].ID, ref result);
            Assert.Equal("second", result.Lines[0].Words[0].Word);

            // HistoryUIElement removes its button only on OK.
            Assert.Equal(ePBCtrlReturn.OK, store.deleteRecog(note.ID, page.ID, older));
            Assert.NotEqual(ePBCtrlReturn.OK, store.deleteRecog(note.ID, page.ID, older));
            store.getRecogsInfo(note.ID, page.ID, ref info);
            Assert.Equal(newer, Assert.Single(info.Recogs).ID);
        }
    }
}
