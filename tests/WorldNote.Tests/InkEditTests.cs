using System;
using System.Drawing;
using System.IO;
using ObroTix;
using WelvaDex;
using WNBaseObject;
using Xunit;

namespace WorldNote.Tests
{
    // The store side of the ink editor (CalnoZo.WNInkWnd, a WPF window), called as it calls it.
    [Collection("WNSystem")]
    public class InkEditTests
    {
        private static bool Dark(Bitmap bmp, int x, int y)
        {
            // page units to the full picture's 0.248 pixels a unit
            return bmp.GetPixel((int)(x * 0.248), (int)(y * 0.248)).R < 200;
        }

        [Fact]
        public void SaveReplacesThePagesTrackAndRemakesItsPicture()
        {
            WNBGrobalFileManager store = WelvaDexTests.NewStore(out _);
            WNBNote note = new WNBNote { ID = Guid.NewGuid(), Name = "n", Description = "", KeyWord = "", CreateTime = DateTime.Now, ModifyTime = DateTime.Now };
            Assert.Equal(ePBCtrlReturn.OK, store.addNote(note));
            WNBPage page = new WNBPage { ID = Guid.NewGuid(), BelongNoteID = note.ID, Width = 10000, Height = 14145 };
            page.PageFile = page.GetDefaultFileName();
            page.PageThumbFile = page.GetDefaultThumbFileName();
            page.PageResizeFile = page.GetDefaultResizeFileName();
            WNBTrack old = new WNBTrack { ID = Guid.NewGuid(), BelongPageID = page.ID };
            old.points.AddPoint(2000, 2000, WNBPointStatus.BEG);
            old.points.AddPoint(8000, 2000, WNBPointStatus.MOVE);
            old.points.AddPoint(-1, -1, WNBPointStatus.FINISH);
            Assert.Equal(ePBCtrlReturn.OK, store.addPage(note.ID, page));
            Assert.Equal(ePBCtrlReturn.OK, store.addTrack(note.ID, page.ID, old));
            Assert.Equal(ppJPG.ppJPGEErr.JPG_RET_OK, new ppJPG().OfflineInkToThumbFile(page, old, page.PageFile, page.PageThumbFile, page.PageResizeFile));

            // LoadPage and GetPageTrack: the page, then the first of its tracks.
            WNBPage wPage = null;
            WNBTracksInfo info = null;
            WNBTrack wTrack = null;
            Assert.Equal(ePBCtrlReturn.OK, store.getPage(note.ID, page.ID, ref wPage));
            Assert.Equal(ePBCtrlReturn.OK, store.getTracksInfo(note.ID, page.ID, ref info));
            Assert.Equal(ePBCtrlReturn.OK, store.getTrack(note.ID, page.ID, info.Tracks[0].ID, ref wTrack));

            // SaveEventHandle: the old stroke was erased and a new one written.
            wTrack.points.Points.Clear();
            wTrack.points.AddPoint(5000, 6000, WNBPointStatus.BEG);
            wTrack.points.AddPoint(5000, 12000, WNBPointStatus.MOVE);
            wTrack.points.AddPoint(-1, -1, WNBPointStatus.FINISH);
            Assert.Equal(ePBCtrlReturn.OK, store.setTrack(page.BelongNoteID, page.ID, wTrack));
            Assert.Equal(ppJPG.ppJPGEErr.JPG_RET_OK, new ppJPG().OfflineInkToThumbFile(wPage, wTrack, wPage.PageFile, wPage.PageThumbFile, wPage.PageResizeFile));

            info = null;
            WNBTrack read = null;
            Assert.Equal(ePBCtrlReturn.OK, store.getTracksInfo(note.ID, page.ID, ref info));
            Assert.Equal(old.ID, Assert.Single(info.Tracks).ID);
            Assert.Equal(ePBCtrlReturn.OK, store.getTrack(note.ID, page.ID, old.ID, ref read));
            Assert.Equal(3, read.points.Points.Count);
            Assert.Equal(6000, read.points.Points[0].posY);
            using (Bitmap bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(wPage.PageFile))))
            {
                Assert.True(Dark(bmp, 5000, 9000));
                Assert.False(Dark(bmp, 3000, 2000) || Dark(bmp, 7000, 2000));
            }
        }
    }
}
