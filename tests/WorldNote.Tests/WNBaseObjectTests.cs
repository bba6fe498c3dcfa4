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
            Assert.Equal(WNBNotes.GetRecogResultPath(page.BelongNoteID, page.ID, recog.ID, true) + "PartInk.png",
                recog.GetDefaultCropFileName(page.BelongNoteID, page.ID, true));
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
            Assert.Equal(0, track.points.Points[3].posY);
            // The recogniser, the ink editor and the file export read the same points.
            Assert.Equal(WNBPointStatus.BEGIN_POINT, track.points.Points[0].ps);
            Assert.Equal(WNBPointStatus.MOVE, track.points.Points[1].ps);
            Assert.Equal(WNBPointStatus.END_POINT, track.points.Points[2].ps);
            Assert.Equal(WNBPointStatus.FINISH, track.points.Points[3].ps);
            Assert.Equal(WNBPointStatus.PS_SENTINEL, track.points.Points[3].ps);
            // The store reads the status back by its stored name and value.
            Assert.Equal(WNBPointStatus.ePSDown, (WNBPointStatus)Enum.Parse(typeof(WNBPointStatus), "PS_DOWN"));
            Assert.Equal(WNBPointStatus.End, (WNBPointStatus)Enum.Parse(typeof(WNBPointStatus), "PS_UP"));
            Assert.Equal(new[] { 1, 2, 3 }, new[] { (int)WNBPointStatus.PenDown, (int)WNBPointStatus.PenMove, (int)WNBPointStatus.PenUp });
        }

        [Fact]
        public void StoreResultsAndProgressCompareEqualUnderEverySpelling()
        {
            ePBCtrlReturn ok = ePBCtrlReturn.S_OK;
            foreach (ePBCtrlReturn s in new[] { ePBCtrlReturn.PBCTRL_SUCCESS, ePBCtrlReturn.SUCCESS, ePBCtrlReturn.Success,
                ePBCtrlReturn.eSUCCESS, ePBCtrlReturn.WNB_OK, ePBCtrlReturn.OK, ePBCtrlReturn.NormalEnd, ePBCtrlReturn.ePBCTRPASS,
                ePBCtrlReturn.NO_ERROR, ePBCtrlReturn.eCtrl_Success, ePBCtrlReturn.epbSuccess })
            {
                Assert.Equal(ok, s);
            }
            Assert.NotEqual(ePBCtrlReturn.S_FALSE, ok);
            Assert.Equal(ePBCtrlReturn.PATHNOTEXIST, ePBCtrlReturn.PBCTRL_NOTEXIST);
            Assert.Equal(eProgressMsg.COPY_END, eProgressMsg.PROGRESSMSG_COMPLETE);
            Assert.Equal(eProgressMsg.eFinished, eProgressMsg.PROGRESSMSG_COMPLETE);
            Assert.NotEqual(eProgressMsg.PROGRESSMSG_RUNNING, eProgressMsg.eFinished);
        }
    }
}
