using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SOLTEREX;
using WNBaseObject;
using WNBUtility;
using Xunit;

namespace WorldNote.Tests
{
    // The note store (SOLTEREX.WNPBManager); runs under MONO_IOMAP=all, as the store joins with '\'.
    public class StoreTests
    {
        string m_root;
        WNPBManager m_pb;

        public StoreTests()
        {
            string tmp = Path.Combine(Path.GetTempPath(), "wn-" + Guid.NewGuid().ToString("N"));
            m_root = Path.Combine(tmp, "DBFile") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(m_root);
            XGlobalStorage x = new XGlobalStorage(null);
            x.CurrentDBPath = m_root;
            XGlobalStorage.SetGlobalX(x);
            EnviObj env = new EnviObj();
            env.LogPath = tmp + "/log/";
            env.SystemLogLevel = LOG_LEVEL.LL_TRACE_LOG;
            m_pb = new WNPBManager(m_root, env);
        }

        WNBNote AddNote(string name)
        {
            WNBNote n = new WNBNote();
            n.ID = Guid.NewGuid(); n.Name = name; n.KeyWord = "kw"; n.Description = "desc";
            n.Style = NoteFaceStyle.NFS_WN3; n.CreateTime = n.ModifyTime = DateTime.Now;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.addNote(n));
            return n;
        }

        Guid AddPage(Guid note)
        {
            WNBPage p = new WNBPage();
            p.ID = Guid.NewGuid(); p.BelongNoteID = note;
            p.Width = 14145; p.Height = 10000; p.MarginLeft = 500; p.MarginTop = 400;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.addPage(note, p));
            return p.ID;
        }

        // A track of one stroke and a recognition record that belongs to it.
        Guid AddInk(Guid note, Guid page)
        {
            WNBTrack t = new WNBTrack();
            t.ID = Guid.NewGuid(); t.BelongPageID = page;
            t.points.AddPoint(10, 20, WNBPointStatus.PS_DOWN);
            t.points.AddPoint(30, 40, WNBPointStatus.PS_MOVE);
            t.points.AddPoint(-1, -1, WNBPointStatus.PS_UP);
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.addTrack(note, page, t));

            WNBRecogResult r = new WNBRecogResult();
            r.ID = Guid.NewGuid(); r.BelongTrackID = t.ID; r.RecogCharset = EMRecogCharset.Japan;
            r.FullFrame = new WNBRectangle { left = 10, top = 20, right = 30, buttom = 40 };
            WNBLine line = new WNBLine();
            line.Words.Add(new WNBWord { Word = "字", CandWord = new[] { "字", "子" }, Frame = r.FullFrame });
            r.Lines.Add(line);
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.addRecog(note, page, r));
            return t.ID;
        }

        List<Guid> Pages(Guid note)
        {
            WNBPagesInfo pages;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.getPagesInfo(note, out pages));
            return pages.Pages.Select(p => p.ID).ToList();
        }

        [Fact]
        public void NoteWithPagesTracksAndRecogReadsBack()
        {
            Assert.True(m_pb.Init());
            WNBNote n = AddNote("Note A");
            Guid p1 = AddPage(n.ID), p2 = AddPage(n.ID);
            Guid t = AddInk(n.ID, p1);

            WNBNotes notes;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.getNotes(out notes));
            WNBNote got = Assert.Single(notes.Notes);
            Assert.Equal(n.ID, got.ID);
            Assert.Equal("Note A", got.Name);
            Assert.Equal(NoteFaceStyle.NFS_WN3, got.Style);
            Assert.Equal(2u, got.PageCount);
            Assert.Equal(new[] { p1, p2 }, Pages(n.ID));

            WNBPage page;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.getPage(n.ID, p2, out page));
            Assert.Equal(14145u, page.Width);
            Assert.Equal(400u, page.MarginTop);

            WNBTracksInfo tracks;
            m_pb.getTracksInfo(n.ID, p1, out tracks);
            Assert.Equal(t, Assert.Single(tracks.Tracks).ID);
            WNBTrack track;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.getTrack(n.ID, p1, t, out track));
            Assert.Equal(new[] { 10, 30, -1 }, track.points.Points.Select(q => q.posX));
            Assert.Equal(WNBPointStatus.PS_UP, track.points.Points[2].ps);

            PBRecogsInfo recogs;
            m_pb.getRecogsInfo(n.ID, p1, out recogs);
            WNBRecogResult r;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.getRecog(n.ID, p1, Assert.Single(recogs.Recogs).ID, out r));
            Assert.Equal(t, r.BelongTrackID);
            Assert.Equal(EMRecogCharset.Japan, r.RecogCharset);
            Assert.Equal(40, r.FullFrame.buttom);
            Assert.Equal(new[] { "字", "子" }, r.Lines[0].Words[0].CandWord);
        }

        [Fact]
        public void CopyAndCutPagesToAnotherNoteGiveTheirInkNewIDs()
        {
            WNBNote src = AddNote("Src"), dst = AddNote("Dst");
            Guid p1 = AddPage(src.ID), p2 = AddPage(src.ID);
            Guid t = AddInk(src.ID, p1);

            Guid copied;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.copyPageTo(src.ID, p1, dst.ID, out copied));
            Assert.Equal(new[] { copied }, Pages(dst.ID));
            WNBTracksInfo tracks;
            m_pb.getTracksInfo(dst.ID, copied, out tracks);
            Guid newTrack = Assert.Single(tracks.Tracks).ID;
            Assert.NotEqual(t, newTrack);
            PBRecogsInfo recogs;
            m_pb.getRecogsInfo(dst.ID, copied, out recogs);
            Assert.Equal(newTrack, Assert.Single(recogs.Recogs).BelongTrackID);

            Guid cut;
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.cutPageTo(src.ID, p2, dst.ID, out cut));
            Assert.Equal(new[] { p1 }, Pages(src.ID));
            Assert.Equal(new[] { copied, cut }, Pages(dst.ID));
        }

        [Fact]
        public void DeletePageAndNoteThenTheNoteIsMissing()
        {
            WNBNote n = AddNote("Gone");
            Guid p1 = AddPage(n.ID), p2 = AddPage(n.ID), p3 = AddPage(n.ID);
            AddInk(n.ID, p1);
            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.deletePage(n.ID, p1));
            Assert.False(Directory.Exists(m_root + n.ID + "/" + p1));
            Assert.Equal(new[] { p2, p3 }, Pages(n.ID));

            Assert.Equal(ePBCtrlReturn.S_OK, m_pb.deleteNote(n.ID));
            Assert.False(Directory.Exists(m_root + n.ID));

            WNBNote missing;
            Assert.Equal(ePBCtrlReturn.PBCTRL_NOTFIND, m_pb.getNote(n.ID, out missing));
            Assert.Equal(ePBCtrlReturn.S_FileNotFind, m_pb.deleteNote(n.ID));
            WNBNotes notes;
            m_pb.getNotes(out notes);
            Assert.Empty(notes.Notes);
        }

        [Fact]
        public void PageListLeavesOutEveryPageWhoseFolderIsGone()
        {
            WNBNote n = AddNote("Filter");
            Guid p1 = AddPage(n.ID), p2 = AddPage(n.ID), p3 = AddPage(n.ID);
            Directory.Delete(m_root + n.ID + "/" + p1, true);
            Directory.Delete(m_root + n.ID + "/" + p2, true);
            Assert.Equal(new[] { p3 }, Pages(n.ID));
        }
    }
}
