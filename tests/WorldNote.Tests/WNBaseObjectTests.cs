using System;
using WNBaseObject;
using Xunit;

namespace WorldNote.Tests
{
    public class WNBaseObjectTests
    {
        [Fact]
        public void PageAndRecogFilesLieUnderTheStoreOrTempStore()
        {
            XGlobalStorage.SetGlobalX(new XGlobalStorage(null));
            XGlobalStorage.GetGlobalX().CurrentDBPath = @"P\DBFile\";
            XGlobalStorage.GetGlobalX().CurrentTempDBPath = @"P\DBFileTemp\";
            WNBPage page = new WNBPage();
            page.BelongNoteID = Guid.NewGuid();
            page.ID = Guid.NewGuid();
            string dir = page.BelongNoteID + "\\" + page.ID + "\\";

            Assert.Equal(@"P\DBFile\" + dir + "Page.png", page.GetDefaultFileName());
            Assert.Equal(@"P\DBFile\" + dir + "PageThumb.png", page.GetDefaultThumbFileName(false));
            Assert.Equal(@"P\DBFile\" + dir + "PageHalf.png", page.GetDefaultResizeFileName(false));
            Assert.Equal(@"P\DBFileTemp\" + dir + "Page.png", page.GetDefaultFileName(true));
            Assert.Equal(@"P\DBFileTemp\" + dir + "PageThumb.png", page.GetDefaultThumbFileName(true));
            Assert.Equal(@"P\DBFileTemp\" + dir + "PageHalf.png", page.GetDefaultResizeFileName(true));

            WNBRecogResult recog = new WNBRecogResult();
            recog.ID = Guid.NewGuid();
            Assert.Equal(@"P\DBFile\" + dir + recog.ID + "\\PartInk.png", recog.GetDefaultCropFileName(page.BelongNoteID, page.ID));
        }

        [Fact]
        public void PenTrackPointsKeepOrderAndReadUnderEveryPartsStatusNames()
        {
            // A stroke as the pen download writes it, then the (-1,0) that closes the track.
            WNBTrack track = new WNBTrack();
            track.points.AddPoint(10, 20, WNBPointStatus.wPenDown);
            track.points.AddPoint(11, 22, WNBPointStatus.wPenMove);
            track.points.AddPoint(-1, -1, WNBPointStatus.wPenUp);
            track.points.AddPoint(-1, 0, WNBPointStatus.wPenUp);

            Assert.Equal(4, track.points.Points.Count);
            Assert.Equal(11, track.points.Points[1].posX);
            Assert.Equal(22, track.points.Points[1].posY);
            // The recogniser, the ink editor and the file export read the same points.
            Assert.Equal(WNBPointStatus.BEGIN_POINT, track.points.Points[0].ps);
            Assert.Equal(WNBPointStatus.MOVE, track.points.Points[1].ps);
            Assert.Equal(WNBPointStatus.END_POINT, track.points.Points[2].ps);
            Assert.Equal(WNBPointStatus.FINISH, track.points.Points[3].ps);
        }
    }
}
