using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObroTix;
using WNBaseObject;
using Xunit;

namespace WorldNote.Tests
{
    public class ProtoTests
    {
        private static readonly string Sep = Path.DirectorySeparatorChar.ToString();

        // Two strokes on one line, one stroke on the next line, closed by (-1,0) as tracks are.
        private static WNBTrack TwoLineTrack()
        {
            WNBTrack track = new WNBTrack { ID = Guid.NewGuid() };
            int[,] pts = { { 100, 100 }, { 140, 140 }, { -1, -1 }, { 200, 100 }, { 240, 150 }, { -1, -1 }, { 100, 300 }, { 150, 340 }, { -1, 0 } };
            for (int i = 0; i < 9; i++)
                track.points.AddPoint(pts[i, 0], pts[i, 1], pts[i, 0] == -1 ? WNBPointStatus.PS_SENTINEL : (i % 3 == 0 ? WNBPointStatus.PS_DOWN : WNBPointStatus.PS_MOVE));
            return track;
        }

        private static string Points(WNBTrack track)
        {
            return string.Join(";", track.points.Points.Select(p => p.posX + "," + p.posY + "," + (int)p.ps));
        }

        private static WNBWord Word(string word, int left, int top, params string[] cands)
        {
            return new WNBWord { Word = word, CandWord = cands.Length > 0 ? cands : null, Frame = new WNBRectangle { left = left, top = top, right = left + 30, buttom = top + 30 } };
        }

        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wnxf-" + Guid.NewGuid().ToString("N")) + Sep;
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string Export(string dir, WNBNote note, params Tuple<WNBPage, WNBTrack, WNBRecogResults>[] pages)
        {
            Exchange.Builder ex = null;
            Assert.Equal(WorldnoteFile.WFCnvErr.WFCNV_SUCCESS, WorldnoteFile.WNFileBuilderOpen(note, ref ex));
            foreach (var p in pages)
                Assert.Equal(WorldnoteFile.WFCnvErr.WFCNV_SUCCESS, WorldnoteFile.WNFileBuilderWrite(ex, p.Item1, p.Item2, p.Item3, dir));
            string file = dir + "note.wnxf";
            Assert.Equal(WorldnoteFile.WFCnvErr.WFCNV_SUCCESS, WorldnoteFile.WNFileBuilderClose(ex, file));
            return file;
        }

        // Export and import jobs: a note of two pages, the first with a recognition record of two
        // lines, is written to a .wnxf and read back as it was, each word keeping its own frame
        // and candidates, and each track its points to the closing (-1,0).
        [Fact]
        public void WnxfExportThenImportGivesBackNotePagesInkAndRecognition()
        {
            string dir = TempDir();
            WNBNote note = new WNBNote { ID = Guid.NewGuid(), Name = "Trip", KeyWord = "k", Description = "d", Style = NoteFaceStyle.NFS_WN3, PageCount = 2 };
            note.CreateTime = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Local);
            note.ModifyTime = note.CreateTime.AddHours(1);
            WNBPage page1 = new WNBPage { ID = Guid.NewGuid(), Width = 10000, Height = 14145 };
            WNBPage page2 = new WNBPage { ID = Guid.NewGuid(), Width = 12000, Height = 15000 };
            WNBTrack track2 = TwoLineTrack();
            track2.points.Points[0].posX = 7;
            WNBRecogResult recog = new WNBRecogResult { ID = Guid.NewGuid(), RecogCharset = EMRecogCharset.Simplified };
            recog.FullFrame = new WNBRectangle { left = 50, top = 60, right = 500, buttom = 400 };
            recog.Lines.Add(new WNBLine());
            recog.Lines[0].Words.Add(Word("a", 60, 70, "b", "c"));
            recog.Lines[0].Words.Add(Word("d", 100, 70));
            recog.Lines.Add(new WNBLine());
            recog.Lines[1].Words.Add(Word("e", 60, 170, "f"));
            WNBRecogResults recogs = new WNBRecogResults { BelongPageID = page1.ID };
            recogs.Results.Add(recog);

            string file = Export(dir, note, Tuple.Create(page1, TwoLineTrack(), recogs), Tuple.Create(page2, track2, (WNBRecogResults)null));

            Exchange read;
            WNBNote readNote;
            Assert.Equal(WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS, WorldnoteFile.WNFileReadOpen(dir, file, out read, out readNote));
            Assert.Equal(new object[] { note.ID, "Trip", "k", "d", NoteFaceStyle.NFS_WN3, 2u, note.CreateTime, note.ModifyTime },
                         new object[] { readNote.ID, readNote.Name, readNote.KeyWord, readNote.Description, readNote.Style, readNote.PageCount, readNote.CreateTime, readNote.ModifyTime });
            Assert.Equal(2, read.ZipPagesList.Count);

            WNBPage p;
            WNBTrack t;
            WNBRecogResults r;
            Assert.Equal(WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS, WorldnoteFile.WNFileReadWriteData(read, dir, 1, out p, out t, out r));
            Assert.Equal(new object[] { page2.ID, 12000u, 15000u, track2.ID, Points(track2) }, new object[] { p.ID, p.Width, p.Height, t.ID, Points(t) });
            Assert.Null(r);

            Assert.Equal(WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS, WorldnoteFile.WNFileReadWriteData(read, dir, 0, out p, out t, out r));
            Assert.Equal(Points(TwoLineTrack()), Points(t));
            WNBRecogResult back = r.Results.Single();
            Assert.Equal(new object[] { recog.ID, EMRecogCharset.Simplified, 50, 60, 500, 400 },
                         new object[] { back.ID, back.RecogCharset, back.FullFrame.left, back.FullFrame.top, back.FullFrame.right, back.FullFrame.buttom });
            Func<WNBRecogResult, string> words = res => string.Join("|", res.Lines.Select(l => string.Join(" ", l.Words.Select(w =>
                w.Word + (w.CandWord == null ? "" : ":" + string.Concat(w.CandWord)) + "@" + w.Frame.left + "," + w.Frame.top + "," + w.Frame.right + "," + w.Frame.buttom))));
            Assert.Equal(words(recog), words(back));
        }

        // A .wnxf cut short fails to open with the code the import dialog tests against success.
        [Fact]
        public void TruncatedWnxfFailsToOpen()
        {
            string dir = TempDir();
            WNBNote note = new WNBNote { ID = Guid.NewGuid(), Name = "Cut" };
            string file = Export(dir, note, Tuple.Create(new WNBPage { ID = Guid.NewGuid(), Width = 10000, Height = 14145 }, TwoLineTrack(), (WNBRecogResults)null));
            byte[] all = File.ReadAllBytes(file);
            File.WriteAllBytes(file, all.Take(all.Length - 1).ToArray());

            Exchange read;
            WNBNote readNote;
            Assert.Equal(WorldnoteFile.WFCnvErr.INTERNAL_FAIL, WorldnoteFile.WNFileReadOpen(dir, file, out read, out readNote));
        }

        // A .wnxf that can only be read (read-only attribute, share or medium) still opens.
        [Fact]
        public void WnxfThatCanOnlyBeReadOpens()
        {
            string dir = TempDir();
            string file = Export(dir, new WNBNote { ID = Guid.NewGuid(), Name = "RO" }, Tuple.Create(new WNBPage { ID = Guid.NewGuid(), Width = 10000, Height = 14145 }, TwoLineTrack(), (WNBRecogResults)null));
            File.SetAttributes(file, FileAttributes.ReadOnly);
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Exchange read;
                WNBNote readNote;
                Assert.Equal(WorldnoteFile.WFCnvErr.WFCONNECT_SUCCESS, WorldnoteFile.WNFileReadOpen(dir, file, out read, out readNote));
                Assert.Equal("RO", readNote.Name);
            }
        }

        // Ink order through the native recogniser: lines and their starts come back, points stay
        // as they are, and the point states are rebuilt from the stroke breaks.
        [Fact]
        public void ReOrderInkSplitsTrackIntoLinesThroughEngine()
        {
            ppRecog recog = new ppRecog();
            Assert.Equal(ppRecog.RecogCnvErr.cnvNoError, recog.Init());
            WNBTrack track = TwoLineTrack();
            foreach (WNBTrackPoint pt in track.points.Points)
                pt.ps = WNBPointStatus.PS_MOVE;
            List<ppRecog.InkLineInfo> lines = null;

            Assert.Equal(ppRecog.RecogCnvErr.RECOG_RET_OK, recog.ReOrderInk(new WNBPage { Width = 10000, Height = 14145 }, track.points, ref lines));

            Assert.Equal("0:100,100,240,150 6:100,300,150,340", string.Join(" ", lines.Select(l => l.iStartIndex + ":" + l.wRect.left + "," + l.wRect.top + "," + l.wRect.right + "," + l.wRect.buttom)));
            Assert.Equal(Points(TwoLineTrack()), Points(track));
        }

        // Recognition in a frame: one word per group of strokes, lines kept, frames made relative
        // to the frame's corner.
        [Fact]
        public void RecognitionInFrameGivesOneWordPerStrokeGroupRelativeToFrame()
        {
            ppRecog recog = new ppRecog();
            recog.Init();
            WNBRecogResult result = null;
            WNBRectangle newRect = null;
            int err = 0;

            Assert.Equal(ppRecog.RecogCnvErr.SUCCESS, recog.RecognitionInFrame(new WNBRectangle { left = 50, top = 40, right = 1000, buttom = 1000 }, TwoLineTrack().points, ref result, ref newRect, ref err));

            Assert.Equal("50,60,90,100 150,60,190,110|50,260,100,300", string.Join("|", result.Lines.Select(l => string.Join(" ", l.Words.Select(w =>
                w.Frame.left + "," + w.Frame.top + "," + w.Frame.right + "," + w.Frame.buttom)))));
            Assert.Equal(new object[] { 50, 40, 1000, 1000 }, new object[] { newRect.left, newRect.top, newRect.right, newRect.buttom });
            Assert.Equal(3, result.Lines.SelectMany(l => l.Words).Count(w => w.Word == "\u25A1" && w.CandWord.Length == 0));
        }

        // English through the system recogniser, line by line: each character takes its word's
        // frame and each word is followed by a space. A frame that holds no whole stroke finds no
        // word (the dialog's NO_WORD), not an error.
        [Fact]
        public void EnglishRecognitionGivesLinesOfWordsAndNothingForEmptyFrame()
        {
            ppRecog recog = new ppRecog();
            recog.Init();
            WNBRecogResult result = null;
            WNBRectangle newRect = null;

            Assert.Equal(ppRecog.RecogCnvErr.SUCCESS, recog.RecogOtherLanguage(1033, new WNBRectangle { left = 50, top = 40, right = 1000, buttom = 1000 }, TwoLineTrack().points, ref result, ref newRect));
            Assert.Equal("\u25A1@50,60,190,110 \u25A1@50,60,190,110  @0,0,0,0|\u25A1@50,260,100,300  @0,0,0,0", string.Join("|", result.Lines.Select(l => string.Join(" ", l.Words.Select(w =>
                w.Word + "@" + w.Frame.left + "," + w.Frame.top + "," + w.Frame.right + "," + w.Frame.buttom)))));

            result = null;
            Assert.Equal(ppRecog.RecogCnvErr.SUCCESS, recog.RecogOtherLanguage(1033, new WNBRectangle { left = 120, top = 0, right = 220, buttom = 1000 }, TwoLineTrack().points, ref result, ref newRect));
            Assert.Null(result);
        }
    }
}
