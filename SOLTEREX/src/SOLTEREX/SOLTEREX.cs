/*
 * Stores and loads a note hierarchy as Protocol Buffers files under the path prefix m_strFilePath.
 * A note folder holds the note properties and the page list. A page folder holds the page
 * properties, the stroke list, one file per stroke, the recognition list and one subfolder per
 * recognition result. Write methods convert WNBaseObject models into generated tutorial messages,
 * and Read methods parse them back. Reading a missing list file writes an empty one, and ReadNote
 * and ReadRecog call ReadPages and ReadRecogs to fill in the page count and the owning stroke.
 * Failures are logged with m_enobj and returned as ePBCtrlReturn codes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using pb = global::Google.ProtocolBuffers;
using System.IO;
using WNBaseObject;
using tutorial;
using System.Security.AccessControl;
using System.Security.Principal;

using WNBUtility;
#endregion

namespace SOLTEREX
{
    public class SOLTEREX
    {
        #region Const Define
        /// <summary>
        /// These names fix the on-disk layout. WN.note and pages.info sit in the note folder.
        /// WN.page, tracks.info, recogs.info and the per-stroke .track files sit in the page
        /// folder. WN.recog sits in a folder named after the recognition ID inside the page folder.
        /// </summary>
        private const string NOTEFILENAME = "WN.note";
        private const string PAGEFILENAME = "WN.page";
        private const string PAGESFILENAME = "pages.info";
        /// <summary>
        /// The extension is appended directly to the stroke GUID string, so each stroke is one file
        /// in the page folder with no folder of its own.
        /// </summary>
        protected const string TRACKEXTENNAME = ".track";
        private const string TRACKSFILENAME = "tracks.info";
        private const string RECOGFILENAME = "WN.recog";
        private const string RECOGSFILENAME = "recogs.info";
        //最大页数限制为199
        private const uint MAXPAGE = 199;
        #endregion

        #region Class Define
        /// <summary>
        /// Logging context passed to every WSLog.WriteLog call in this class; it is not assigned
        /// here, so it holds whatever is set on the instance elsewhere.
        /// </summary>
        protected EnviObj m_enobj;
        #endregion

        /// <summary>
        /// Root prefix for every path. IDs are concatenated straight onto it, so it must end with a
        /// backslash, as in D:\data\, or the note GUID fuses with the last folder name. Left empty,
        /// all paths are relative to the current directory.
        /// </summary>
        protected string m_strFilePath = "";
        /// <summary>
        /// Sets nothing, so m_strFilePath and m_enobj must be assigned before any read or write.
        /// </summary>
        public SOLTEREX()
        {

        }

        #region 文件格式检测部分
        /// <summary>
        /// 检查是否为ProtocolBuffer文件格式
        /// </summary>
        /// <param name="guidNote"></param>
        /// <returns></returns>
        protected bool CheckNoteFormatOK(Guid guidNote)
        {
            // Only tests that root\note\WN.note exists; the content is not parsed, so an
            // unreadable file still counts as present.
            if (File.Exists(m_strFilePath + guidNote + "\\" + NOTEFILENAME))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查是否为ProtocolBuffer文件格式
        /// </summary>
        /// <param name="guidPage"></param>
        /// <returns></returns>
        protected bool CheckPageFormatOK(Guid guidNote, Guid guidPage)
        {
            // Same existence-only test, one level down, for root\note\page\WN.page.
            if (File.Exists(m_strFilePath + guidNote + "\\" + guidPage + "\\" + PAGEFILENAME))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查是否为ProtocolBuffer文件格式
        /// </summary>
        /// <param name="guidPage"></param>
        /// <returns></returns>
        protected bool CheckTrackFormatOK(Guid guidNote, Guid guidPage, Guid guidTrack)
        {
            // The stroke file name is the stroke GUID plus .track directly in the page folder, the
            // same name WriteTrack creates.
            if (File.Exists(m_strFilePath + guidNote + "\\" + guidPage + "\\" + guidTrack.ToString() + TRACKEXTENNAME))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 检查是否为ProtocolBuffer文件格式
        /// </summary>
        /// <param name="guidPage"></param>
        /// <returns></returns>
        protected bool CheckRecogFormatOK(Guid guidNote, Guid guidPage, Guid guidRecog)
        {
            // Recognition results sit one level deeper than strokes, in a folder named by the
            // recognition GUID, matching the path WriteRecog writes to.
            if (File.Exists(m_strFilePath + guidNote + "\\" + guidPage + "\\" + guidRecog + "\\" + RECOGFILENAME))
            {
                return true;
            }
            return false;
        }
        #endregion //文件格式检测部分

        #region 笔记(Note)操作部分
        /// <summary>
        /// 将笔记属性写入磁盘（ProtocolBuffer格式）
        /// </summary>
        /// <param name="wn"></param>
        /// <returns></returns>
        protected ePBCtrlReturn WriteNote(WNBNote wn)
        {
            // Guid.ToString() gives the hyphenated lowercase form, the same text ReadNote later
            // receives as strNoteID and parses with Guid.Parse.
            string strNoteFolder = m_strFilePath + wn.ID.ToString() + "\\";
            DirectoryInfo DOnote = new DirectoryInfo(strNoteFolder);

            //不存在则直接退出
            if (DOnote.Exists == false)
            {
                // The note folder is never created here. The caller must create it first, and a
                // missing folder is reported without touching the disk.
                return ePBCtrlReturn.PBCTRL_NOTEXIST;
            }

            try
            {
                //写入Note属性
                tutorial.Note.Builder note_pb = new tutorial.Note.Builder();
                note_pb.SetName(wn.Name);
                // Unlike Name, KeyWord and Description are set only when non-null, so a note
                // without them is written with those fields absent and reads back with the fields'
                // default values rather than null.
                if (wn.KeyWord != null)
                {
                    note_pb.SetKeyWord(wn.KeyWord);
                }
                if (wn.Description != null)
                {
                    note_pb.SetDescription(wn.Description);
                }

                // Style is mapped between the model enum and the generated enum by member name, so
                // both enums must share names. A name missing from the generated enum makes
                // Enum.Parse throw, and the write returns PBCTRL_EXCEPTIONFAIL.
                note_pb.SetStyle((tutorial.Note.Types.NoteFaceStyle)
                    Enum.Parse(typeof(tutorial.Note.Types.NoteFaceStyle), wn.Style.ToString()));
                // Times are stored as text via DateTime.ToString() in the current culture's
                // general format, which drops fractions of a second: 10:15:30.750 is stored as
                // 10:15:30. ReadNote parses the text with DateTime.Parse, so the round trip needs
                // compatible culture settings on both sides.
                note_pb.SetCreateTime(wn.CreateTime.ToString());
                note_pb.SetModifyTime(wn.ModifyTime.ToString());

                tutorial.Note NotePB = note_pb.Build();
                string strPath = strNoteFolder + NOTEFILENAME;
                // Only the ReadOnly attribute of an existing file is consulted; a missing file
                // passes and is created below.
                if (IsFileCtrlPermission(strPath) == true)
                {
                    // File.Create creates or truncates, so the old note content is replaced
                    // wholesale. Setting Normal afterwards leaves the file with no attribute
                    // flags.
                    FileStream note_f = File.Create(strPath);
                    File.SetAttributes(strPath, FileAttributes.Normal);
                    NotePB.WriteTo(note_f);
                    note_f.Close();

                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    return ePBCtrlReturn.PBCTRL_NOWRITEPERMISSION;
                }

            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                // Any exception, such as an enum name mismatch or an I/O error, is logged by
                // message only and becomes PBCTRL_EXCEPTIONFAIL, so callers never receive the
                // exception itself.
                return ePBCtrlReturn.PBCTRL_EXCEPTIONFAIL;
            }
        }

        /// <summary>
        /// 从磁盘中读取笔记属性（ProtocolBuffer格式）
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="solteRex"></param>
        /// <returns></returns>
        protected ePBCtrlReturn ReadNote(string strNoteID, out WNBNote solteRex)
        {
            // strNoteID is used both as the folder name and, below, as the note's ID, so it must
            // be GUID text that Guid.Parse accepts.
            string strNoteFolder = m_strFilePath + strNoteID + "\\";
            // The out value is a fresh object even on failure, so callers get an empty WNBNote
            // rather than null when PBCTRL_NOTFIND is returned.
            solteRex = new WNBNote();
            FileStream filestream = null;
            try
            {
                filestream = new FileStream(strNoteFolder + NOTEFILENAME, FileMode.Open, FileAccess.Read);
                tutorial.Note notePB = tutorial.Note.ParseFrom(filestream);
                solteRex.Name = notePB.Name;
                solteRex.KeyWord = notePB.KeyWord;
                solteRex.Description = notePB.Description;
                // The ID is not stored in WN.note; it comes from the folder name the caller passed
                // in.
                solteRex.ID = Guid.Parse(strNoteID);
                solteRex.Style = (NoteFaceStyle)Enum.Parse(typeof(NoteFaceStyle), notePB.Style.ToString());
                solteRex.CreateTime = DateTime.Parse(notePB.CreateTime);
                solteRex.ModifyTime = DateTime.Parse(notePB.ModifyTime);

                // PageCount comes from pages.info, not from WN.note. ReadPages caps the list at
                // MAXPAGE entries and writes an empty list when pages.info is missing, which gives
                // a count of zero.
                WNBPagesInfo pagesinfoNote = null;
                ReadPages(strNoteID, out pagesinfoNote);
                solteRex.PageCount = (uint)pagesinfoNote.Pages.Count;

                filestream.Close();

                return ePBCtrlReturn.PBCTRL_SUCCESS;
            }
            catch (Exception e)
            {
                if (filestream != null)
                {
                    filestream.Close();
                }
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                // Every failure, whether a missing file, a corrupt message, a bad GUID or an
                // unparsable date, is reported as PBCTRL_NOTFIND.
                return ePBCtrlReturn.PBCTRL_NOTFIND;
            }
        }
        #endregion //笔记(Note)操作部分

        #region 笔记页(Page)操作部分
        /// <summary>
        /// 写入笔记页属性
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="wp"></param>
        /// <returns></returns>
        protected ePBCtrlReturn WritePage(string strNoteID, WNBPage wp)
        {
            // The page folder is nested in the note folder and named by the page GUID; as with
            // WriteNote, it must already exist.
            string strFolderPath = m_strFilePath + strNoteID + "\\" + wp.ID.ToString() + "\\";
            DirectoryInfo DOpage = new DirectoryInfo(strFolderPath);
            if (DOpage.Exists == false)
            {
                return ePBCtrlReturn.PBCTRL_NOTEXIST;
            }
            try
            {
                //写入Page属性
                tutorial.Page.Builder page_pb = new tutorial.Page.Builder();
                // Margins and size are uint in the model and int in the message. The casts run in
                // the default unchecked context, so 3000000000 is stored as -1294967296, and
                // ReadPage's uint cast turns it back into 3000000000.
                page_pb.SetMarginButtom((int)wp.MarginButtom);
                page_pb.SetMarginLeft((int)wp.MarginLeft);
                page_pb.SetMarginRight((int)wp.MarginRight);
                page_pb.SetMarginTop((int)wp.MarginTop);
                page_pb.SetWidth((int)wp.Width);
                page_pb.SetHeight((int)wp.Height);
                tutorial.Page WP_PB = page_pb.Build();

                string strPath = strFolderPath + PAGEFILENAME;
                if (IsFileCtrlPermission(strPath) == true)
                {
                    FileStream wp_info = File.Create(strPath);
                    File.SetAttributes(strPath, FileAttributes.Normal);
                    WP_PB.WriteTo(wp_info);
                    wp_info.Close();

                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    return ePBCtrlReturn.PBCTRL_NOWRITEPERMISSION;
                }

            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_EXCEPTIONFAIL;
            }
        }

        /// <summary>
        /// 读取笔记页属性
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="wptp"></param>
        /// <returns></returns>
        protected ePBCtrlReturn ReadPage(string strNoteID, string strPageID, out WNBPage wptp)
        {
            // Both IDs arrive as strings and go through Guid.Parse, so a malformed ID fails the
            // read with PBCTRL_NOTFIND even if WN.page parses.
            string strFolderPath = m_strFilePath + strNoteID + "\\" + strPageID + "\\";
            wptp = new WNBPage();

            FileStream pageStream = null;
            try
            {
                pageStream = new FileStream(strFolderPath + PAGEFILENAME, FileMode.Open, FileAccess.Read);
                tutorial.Page PageSBPage = tutorial.Page.ParseFrom(pageStream);

                wptp.ID = Guid.Parse(strPageID);
                wptp.BelongNoteID = Guid.Parse(strNoteID);
                // The thumbnail, page image and resized image names are not read from WN.page.
                // They come from the page object's own default-name methods, which are called
                // after ID and BelongNoteID are assigned.
                wptp.PageThumbFile = wptp.GetDefaultThumbFileName(false);
                wptp.PageFile = wptp.GetDefaultFileName(false);
                wptp.PageResizeFile = wptp.GetDefaultResizeFileName(false);
                wptp.MarginButtom = (uint)PageSBPage.MarginButtom;
                wptp.MarginTop = (uint)PageSBPage.MarginTop;
                wptp.MarginLeft = (uint)PageSBPage.MarginLeft;
                wptp.MarginRight = (uint)PageSBPage.MarginRight;
                wptp.Height = (uint)PageSBPage.Height;
                wptp.Width = (uint)PageSBPage.Width;

                pageStream.Close();

                return ePBCtrlReturn.PBCTRL_SUCCESS;
            }
            catch (Exception e)
            {
                if (pageStream != null)
                {
                    pageStream.Close();
                }
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_NOTFIND;
            }

        }

        #endregion //笔记页操作部分

        #region 笔记页列表操作部分
        /// <summary>
        /// 写入笔记页列表
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="pages"></param>
        /// <returns></returns>
        protected ePBCtrlReturn WritePages(string strNoteID, WNBPagesInfo pages)
        {
            // pages.info sits in the note folder beside WN.note and lists the note's pages in
            // collection order.
            string strFolderPath = m_strFilePath + strNoteID + "\\";
            DirectoryInfo DOnote = new DirectoryInfo(strFolderPath);
            if (DOnote.Exists == false)
            {
                return ePBCtrlReturn.PBCTRL_NOTEXIST;
            }
            try
            {
                tutorial.Pages.Builder wp = new tutorial.Pages.Builder();
                tutorial.Pages.Types.WNPage.Builder wp_pb = new tutorial.Pages.Types.WNPage.Builder();
                // Each entry records only the owning-note ID and the page ID as strings, and
                // ReadPages rebuilds the file names from them. Every page in the collection is
                // written, with no MAXPAGE limit on this side.
                for (int i = 0; i < pages.Pages.Count; i++)
                {
                    wp_pb.BelongNoteID = pages.Pages[i].BelongNoteID.ToString();
                    wp_pb.ID = pages.Pages[i].ID.ToString();
                    wp.AddWnpages(wp_pb);
                }
                tutorial.Pages WP_PB = wp.Build();
                string strPath = strFolderPath + PAGESFILENAME;
                if (IsFileCtrlPermission(strPath) == true)
                {
                    FileStream wp_info = File.Create(strPath);
                    File.SetAttributes(strPath, FileAttributes.Normal);
                    WP_PB.WriteTo(wp_info);
                    wp_info.Close();

                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    return ePBCtrlReturn.PBCTRL_NOWRITEPERMISSION;
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_EXCEPTIONFAIL;
            }
        }

        /// <summary>
        /// 读取笔记页列表
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="pages"></param>
        /// <returns></returns>
        protected ePBCtrlReturn ReadPages(string strNoteID, out WNBPagesInfo pages)
        {
            // pages is always replaced with a new WNBPagesInfo first, so the out value is never
            // the caller's earlier object.
            string strFolderPath = m_strFilePath + strNoteID + "\\";
            pages = new WNBPagesInfo();
            string strfilepath = strFolderPath + PAGESFILENAME;
            FileStream pgs = null;
            try
            {
                // A missing pages.info is treated as a note with no pages, not as an error.
                if (File.Exists(strfilepath) == true)
                {
                    pgs = new FileStream(strfilepath, FileMode.Open, FileAccess.Read);
                    tutorial.Pages WP_PB = tutorial.Pages.ParseFrom(pgs);
                    foreach (tutorial.Pages.Types.WNPage wp in WP_PB.WnpagesList)
                    {
                        // Entries become WNBPageBase objects carrying only IDs and derived file
                        // names; margins and size are left for ReadPage to load from WN.page.
                        WNBPageBase wpb = new WNBPageBase();
                        wpb.ID = Guid.Parse(wp.ID);
                        wpb.BelongNoteID = Guid.Parse(wp.BelongNoteID);
                        wpb.PageThumbFile = wpb.GetDefaultThumbFileName(false);
                        wpb.PageResizeFile = wpb.GetDefaultResizeFileName(false);
                        wpb.PageFile = wpb.GetDefaultFileName(false);
                        // Entries past the first MAXPAGE are parsed but dropped: a pages.info with
                        // 205 entries yields 199 pages. Because Guid.Parse runs before this test,
                        // a malformed ID in a dropped entry still fails the whole read.
                        if (pages.Pages.Count < MAXPAGE)
                        {
                            pages.Pages.Add(wpb);
                        }

                    }
                    pgs.Close();
                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    // The empty list is written straight away so that pages.info exists next time.
                    // Success is returned whatever WritePages reports, for example PBCTRL_NOTEXIST
                    // when the note folder is missing.
                    pages.Pages = new ObservableCollection<WNBPageBase>();
                    WritePages(strNoteID, pages);
                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
            }
            catch (Exception e)
            {
                if (pgs != null)
                {
                    pgs.Close();
                }
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                // Entries added before a failing one stay in pages, and the return code is
                // PBCTRL_NOTFIND.
                return ePBCtrlReturn.PBCTRL_NOTFIND;

            }
        }



        /// <summary>
        /// 写入笔划属性
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="track"></param>
        /// <returns></returns>
        protected ePBCtrlReturn WriteTrack(string strNoteID, string strPageID, WNBTrack track)
        {
            // Stroke files go in the page folder, which must already exist.
            string strNoteFolder = m_strFilePath + strNoteID + "\\" + strPageID + "\\";
            DirectoryInfo DOnote = new DirectoryInfo(strNoteFolder);
            if (DOnote.Exists == false)
            {
                return ePBCtrlReturn.PBCTRL_NOTEXIST;
            }
            try
            {
                tutorial.Track.Builder brank = new tutorial.Track.Builder();
                // Each model point becomes a message point with X, Y and status. The status enum
                // is mapped by member name, so a name absent from the generated WNBPointStatus
                // aborts the whole stroke write.
                foreach (WNBTrackPoint wnbpoint in track.points.Points)
                {
                    brank.AddWNBTrackPoints(new tutorial.Track.Types.WNBTrackPoint.Builder().SetPosX(wnbpoint.posX)
                        .SetPosY(wnbpoint.posY).SetPs((tutorial.Track.Types.WNBPointStatus)
                        Enum.Parse(typeof(tutorial.Track.Types.WNBPointStatus), wnbpoint.ps.ToString())));
                }
                tutorial.Track bb = brank.Build();

                // Writing a stroke with the same ID overwrites the earlier file. The stroke ID
                // lives only in the file name, and this method does not add the stroke to
                // tracks.info; WriteTracks maintains that list separately.
                string strPath = strNoteFolder + track.ID.ToString() + TRACKEXTENNAME;
                if (IsFileCtrlPermission(strPath) == true)
                {
                    FileStream track_f = File.Create(strPath);
                    File.SetAttributes(strPath, FileAttributes.Normal);
                    bb.WriteTo(track_f);
                    track_f.Close();

                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    return ePBCtrlReturn.PBCTRL_NOWRITEPERMISSION;
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_EXCEPTIONFAIL;
            }
        }

        /// <summary>
        /// 读取笔划属性
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="strTrackID"></param>
        /// <param name="track"></param>
        /// <returns></returns>
        protected ePBCtrlReturn ReadTrack(string strNoteID, string strPageID, string strTrackID, out WNBTrack track)
        {
            // strTrackID both names the file and becomes the returned ID, so it must match the
            // GUID text used when the file was written.
            string strNoteFolder = m_strFilePath + strNoteID + "\\" + strPageID + "\\";
            track = new WNBTrack();
            FileStream filestream = null;
            try
            {
                filestream = new FileStream(strNoteFolder + strTrackID + TRACKEXTENNAME, FileMode.Open, FileAccess.Read);
                tutorial.Track trackPB = tutorial.Track.ParseFrom(filestream);

                // The owning page is taken from the caller's strPageID and set on both the stroke
                // and its point collection, since the stroke message holds only points.
                track.ID = Guid.Parse(strTrackID);
                track.BelongPageID = Guid.Parse(strPageID);
                track.points.BelongPageID = Guid.Parse(strPageID);

                IList<tutorial.Track.Types.WNBTrackPoint> plist =
                    trackPB.WNBTrackPointsList;
                // Points are appended through AddPoint in file order, so the reloaded stroke keeps
                // the sequence WriteTrack wrote. Each status is mapped back to the model enum by
                // name.
                foreach (tutorial.Track.Types.WNBTrackPoint point in plist)
                {
                    WNBTrackPoint pointtmp = new WNBTrackPoint();

                    pointtmp.posX = point.PosX;
                    pointtmp.posY = point.PosY;
                    track.points.AddPoint(point.PosX, pointtmp.posY, (WNBPointStatus)
                            Enum.Parse(typeof(WNBPointStatus), point.Ps.ToString()));
                }

                filestream.Close();

                return ePBCtrlReturn.PBCTRL_SUCCESS;
            }
            catch (Exception e)
            {
                if (filestream != null)
                {
                    filestream.Close();
                }
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                // A missing .track file, corrupt data or a bad ID all return PBCTRL_NOTFIND,
                // leaving the points read so far in the out track.
                return ePBCtrlReturn.PBCTRL_NOTFIND;
            }
        }
        #endregion //笔记页列表操作部分

        #region 笔划列表操作部分

        /// <summary>
        /// 写入笔划列表
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="tracks"></param>
        /// <returns></returns>
        protected ePBCtrlReturn WriteTracks(string strNoteID, string strPageID, WNBTracksInfo tracks)
        {
            // tracks.info, in the page folder, is the ordered list of the page's stroke IDs and is
            // kept apart from the .track files.
            string strNoteFolder = m_strFilePath + strNoteID + "\\" + strPageID + "\\";
            DirectoryInfo DOnote = new DirectoryInfo(strNoteFolder);
            if (DOnote.Exists == false)
            {
                return ePBCtrlReturn.PBCTRL_NOTEXIST;
            }
            try
            {
                tutorial.Tracks.Builder wb = new tutorial.Tracks.Builder();
                tutorial.Tracks.Types.WNTrack.Builder wbb = new tutorial.Tracks.Types.WNTrack.Builder();

                // Only the stroke ID is written per entry; ReadTracks supplies BelongPageID from
                // the page ID on reading.
                for (int i = 0; i < tracks.Tracks.Count; i++)
                {
                    wbb.ID = tracks.Tracks[i].ID.ToString();
                    wb.AddWntracks(wbb);
                }
                tutorial.Tracks bb = wb.Build();

                string strPath = strNoteFolder + TRACKSFILENAME;
                if (IsFileCtrlPermission(strPath) == true)
                {
                    FileStream track_f = File.Create(strPath);
                    File.SetAttributes(strPath, FileAttributes.Normal);
                    bb.WriteTo(track_f);
                    track_f.Close();

                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    return ePBCtrlReturn.PBCTRL_NOWRITEPERMISSION;
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_EXCEPTIONFAIL;
            }
        }

        /// <summary>
        /// 读取笔划列表
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="tracks"></param>
        /// <returns></returns>
        protected ePBCtrlReturn ReadTracks(string strNoteID, string strPageID, out WNBTracksInfo tracks)
        {
            // Works like ReadPages: a missing tracks.info yields an empty list, which is also
            // written to disk, and the result is PBCTRL_SUCCESS.
            string strNoteFolder = m_strFilePath + strNoteID + "\\" + strPageID + "\\";
            tracks = new WNBTracksInfo();
            string strfilepath = strNoteFolder + TRACKSFILENAME;
            FileStream rcks = null;
            try
            {
                if (File.Exists(strfilepath) == true)
                {
                    rcks = new FileStream(strfilepath, FileMode.Open, FileAccess.Read);
                    tutorial.Tracks WP_PB = tutorial.Tracks.ParseFrom(rcks);
                    foreach (tutorial.Tracks.Types.WNTrack wr in WP_PB.WntracksList)
                    {
                        // Entries carry only the stroke ID and page ID, and ReadTrack loads each
                        // stroke's points separately. No count limit is applied here, unlike
                        // ReadPages.
                        WNBTrackBase wrc = new WNBTrackBase();
                        wrc.ID = Guid.Parse(wr.ID);
                        wrc.BelongPageID = Guid.Parse(strPageID);
                        tracks.Tracks.Add(wrc);
                    }

                    rcks.Close();
                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    // Success is returned whatever WriteTracks reports, including when the page
                    // folder is missing and no file gets written.
                    tracks.Tracks = new ObservableCollection<WNBTrackBase>();

                    WriteTracks(strNoteID, strPageID, tracks);
                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
            }
            catch (Exception e)
            {
                if (rcks != null)
                {
                    rcks.Close();
                }
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                // A malformed ID in any entry ends the read with PBCTRL_NOTFIND, leaving the
                // entries read so far in tracks.
                return ePBCtrlReturn.PBCTRL_NOTFIND;
            }
        }

        #endregion //笔划列表操作部分

        #region 识别结果操作部分

        /// <summary>
        /// 写入识别结果属性
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="RecogResult"></param>
        /// <returns></returns>
        protected ePBCtrlReturn WriteRecog(string strNoteID, string strPageID, WNBRecogResult RecogResult)
        {
            // Each recognition result has its own subfolder under the page folder, but only the
            // page folder is checked here.
            string strNoteFolder = m_strFilePath + strNoteID + "\\" + strPageID + "\\";
            DirectoryInfo DOnote = new DirectoryInfo(strNoteFolder);
            if (DOnote.Exists == false)
            {
                return ePBCtrlReturn.PBCTRL_NOTEXIST;
            }

            try
            {
                tutorial.Recog.Builder wrbd = new tutorial.Recog.Builder();

                // The full frame is copied field by field. The generated message names its bottom
                // field Bootm, and ReadRecog reads that same field back into buttom.
                tutorial.Recog.Types.WNBRectangle.Builder wbrec = new tutorial.Recog.Types.WNBRectangle.Builder();
                wbrec.SetLeft(RecogResult.FullFrame.left);
                wbrec.SetBootm(RecogResult.FullFrame.buttom);
                wbrec.SetRight(RecogResult.FullFrame.right);
                wbrec.SetTop(RecogResult.FullFrame.top);

                wrbd.SetFullFrame(wbrec);
                // Charset is mapped between the model and generated enums by member name, as note
                // style is.
                wrbd.SetCharset((tutorial.Recog.Types.EMRecogCharset)
                    Enum.Parse(typeof(tutorial.Recog.Types.EMRecogCharset), RecogResult.RecogCharset.ToString()));

                // Lines, and the words in each line, are written in collection order, so ReadRecog
                // restores the same sequence.
                foreach (WNBLine wl in RecogResult.Lines)
                {
                    tutorial.Recog.Types.WNBLine.Builder wlpb = new tutorial.Recog.Types.WNBLine.Builder();
                    foreach (WNBWord ww in wl.Words)
                    {
                        tutorial.Recog.Types.WNBRectangle.Builder wbrecw = new tutorial.Recog.Types.WNBRectangle.Builder();
                        wbrecw.SetLeft(ww.Frame.left);
                        wbrecw.SetBootm(ww.Frame.buttom);
                        wbrecw.SetRight(ww.Frame.right);
                        wbrecw.SetTop(ww.Frame.top);

                        // Candidates are joined with no separator, so candidates A, B and C become
                        // ABC, and null candidates become an empty string. ReadRecog splits the
                        // text back one character at a time, counting a surrogate pair as one.
                        // Single-character candidates therefore round-trip unchanged, while a
                        // two-letter candidate comes back as two entries.
                        string strStringArray = "";
                        if (ww.CandWord != null)
                        {
                            for (int i = 0; i < ww.CandWord.Length; i++)
                            {
                                strStringArray = strStringArray + ww.CandWord[i];
                            }
                            wlpb.AddWords(new tutorial.Recog.Types.WNBWord.Builder().SetCandWord(strStringArray).SetWord(ww.Word.ToString())
                           .SetFrame(wbrecw));
                        }
                        else
                        {
                            wlpb.AddWords(new tutorial.Recog.Types.WNBWord.Builder().SetCandWord(strStringArray).SetWord(ww.Word.ToString())
                            .SetFrame(wbrecw));
                        }
                    }
                    wrbd.AddLines(wlpb);
                }

                tutorial.Recog wrpb = wrbd.Build();

                // The target is the page folder, then the recognition GUID subfolder, then
                // WN.recog. If that subfolder is missing, IsFileCtrlPermission still passes
                // because the file does not exist, then File.Create throws and the result is
                // PBCTRL_EXCEPTIONFAIL.
                string strPath = strNoteFolder + RecogResult.ID + "\\" + RECOGFILENAME;
                if (IsFileCtrlPermission(strPath) == true)
                {
                    FileStream wr = File.Create(strPath);
                    File.SetAttributes(strPath, FileAttributes.Normal);
                    wrpb.WriteTo(wr);
                    wr.Close();

                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    return ePBCtrlReturn.PBCTRL_NOWRITEPERMISSION;
                }

            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_EXCEPTIONFAIL;
            }

        }
        /// <summary>
        /// 将UTF-32编码的字符串转换为2个utf-16的字符串数组
        /// </summary>
        /// <param name="aStr"></param>
        /// <param name="StringArray"></param>
        private void UTF32StringToStringArray(string aStr, out string[] StringArray)
        {
            // StringArray stays null when aStr is empty, so a word written with null candidates
            // reads back with null candidates.
            StringArray = null;

            char[] arrayChars = aStr.ToCharArray();
            List<string> list = new List<string>();
            int temp = 0;
            string stringTemp = null;
            // Example: for a, then a valid surrogate pair, then b, the list ends with three
            // elements, the middle one two chars long.
            for (int i = 0; i < arrayChars.Length; i++)
            {
                try
                {
                    // A high surrogate followed by a low one is combined into one code point and
                    // turned back into a two-char string, so a character outside the Basic
                    // Multilingual Plane stays one element. The i++ then skips the low half.
                    if (char.IsHighSurrogate(arrayChars[i]))
                    {
                        // A high surrogate in the last position indexes past the array; the
                        // exception is caught below and becomes a space. A high surrogate followed
                        // by anything other than a low one adds nothing, and the next char is
                        // handled on the next pass.
                        if (char.IsLowSurrogate(arrayChars[i + 1]))
                        {
                            temp = char.ConvertToUtf32(arrayChars[i], arrayChars[i + 1]);
                            stringTemp = char.ConvertFromUtf32(temp);
                            list.Add(stringTemp);
                            i++;
                        }
                    }
                    else
                    {
                        // Ordinary chars, and a low surrogate with no high one before it, each
                        // become a one-char element.
                        stringTemp = arrayChars[i].ToString();
                        list.Add(stringTemp);
                    }
                }
                catch
                {
                    // An exception in one step adds a single space for that step, and the loop
                    // continues with the next char.
                    list.Add(" ");
                }
            }

            // The list is copied into an array of exactly its size; with no elements the out value
            // stays null rather than an empty array.
            int T = list.Count;
            if (T > 0)
            {
                StringArray = new string[T];
                for (int i = 0; i < T; i++)
                {
                    StringArray[i] = list[i];
                }
                list.Clear();
                list = null;
            }

        }

        /// <summary>
        /// 读取识别结果属性
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="strRecogID"></param>
        /// <param name="wnrecog"></param>
        /// <returns></returns>
        protected ePBCtrlReturn ReadRecog(string strNoteID, string strPageID, string strRecogID, out WNBRecogResult wnrecog)
        {
            // Unlike the stroke and list paths, this path ends in a folder named by strRecogID
            // that must hold WN.recog.
            string strNoteFolder = m_strFilePath + strNoteID + "\\" + strPageID + "\\" + strRecogID + "\\";
            wnrecog = new WNBRecogResult();
            FileStream filestream = null;

            try
            {
                filestream = new FileStream(strNoteFolder + RECOGFILENAME, FileMode.Open, FileAccess.Read);
                tutorial.Recog WRecog_PB = tutorial.Recog.ParseFrom(filestream);

                wnrecog.ID = Guid.Parse(strRecogID);

                // WN.recog does not hold the owning stroke. That ID is looked up in the page's
                // recogs.info, so WriteRecogs must have recorded this result for the read to
                // succeed.
                PBRecogsInfo pbrog = null;
                ReadRecogs(strNoteID, strPageID,out pbrog);
                string strBelogID="";
                // The whole list is scanned and the last matching entry wins. The match compares
                // Guid.ToString() text, so strRecogID must be in lowercase hyphenated form.
                for(int i =0;i<pbrog.Recogs.Count;i++)
                {
                    if(pbrog.Recogs[i].ID.ToString()==strRecogID)
                    {
                        strBelogID = pbrog.Recogs[i].BelongTrackID.ToString();
                    }
                }

                // If no entry matched, strBelogID is not GUID text, so Guid.Parse throws and the
                // read ends as PBCTRL_NOTFIND with a null result.
                wnrecog.BelongTrackID = Guid.Parse(strBelogID);
                // The crop image name is derived from the note and page IDs rather than stored,
                // the same way ReadRecogs derives it.
                wnrecog.CropImageFile = wnrecog.GetDefaultCropFileName(Guid.Parse(strNoteID),Guid.Parse(strPageID),false);
                wnrecog.RecogCharset = (EMRecogCharset)Enum.Parse(typeof(EMRecogCharset), WRecog_PB.Charset.ToString());

                WNBRectangle wnrect = new WNBRectangle();
                wnrect.right = WRecog_PB.FullFrame.Right;
                wnrect.left = WRecog_PB.FullFrame.Left;
                wnrect.buttom = WRecog_PB.FullFrame.Bootm;
                wnrect.top = WRecog_PB.FullFrame.Top;
                wnrecog.FullFrame = wnrect;

                string[] StringArray = null;
                IList<tutorial.Recog.Types.WNBLine> wnbline_pb = WRecog_PB.LinesList;
                foreach (tutorial.Recog.Types.WNBLine w in wnbline_pb)
                {
                    WNBLine wnbline = new WNBLine();
                    IList<tutorial.Recog.Types.WNBWord> wnbword_pb = w.WordsList;
                    foreach (tutorial.Recog.Types.WNBWord we in wnbword_pb)
                    {
                        WNBWord wnbword = new WNBWord();
                        wnbword.Frame = new WNBRectangle();
                        wnbword.Frame.right = we.Frame.Right;
                        wnbword.Frame.left = we.Frame.Left;
                        wnbword.Frame.buttom = we.Frame.Bootm;
                        wnbword.Frame.top = we.Frame.Top;
                        StringArray = null;
                        // The joined candidate text written by WriteRecog is split back into one
                        // element per character, with a surrogate pair counting as one.
                        UTF32StringToStringArray(we.CandWord, out StringArray);
                        wnbword.CandWord = StringArray;
                        wnbword.Word = we.Word;
                        wnbline.Words.Add(wnbword);
                    }
                    wnrecog.Lines.Add(wnbline);
                }
                filestream.Close();

                return ePBCtrlReturn.PBCTRL_SUCCESS;
            }
            catch (Exception e)
            {
                // Unlike the other Read methods, a failure here sets the out value to null, so
                // callers must check the return code before using wnrecog.
                wnrecog = null;
                if (filestream != null)
                {
                    filestream.Close();
                }
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_NOTFIND;
            }
        }

        /// <summary>
        /// 写入识别结果列表
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="strPageID"></param>
        /// <param name="recogs"></param>
        /// <returns></returns>
        protected ePBCtrlReturn WriteRecogs(string strNoteID, string strPageID, PBRecogsInfo recogs)
        {
            // recogs.info, in the page folder, pairs each recognition ID with the stroke it
            // belongs to, and ReadRecog depends on it to recover BelongTrackID.
            string strNoteFolder = m_strFilePath + strNoteID + "\\" + strPageID + "\\";
            DirectoryInfo DOnote = new DirectoryInfo(strNoteFolder);
            if (DOnote.Exists == false)
            {
                return ePBCtrlReturn.PBCTRL_NOTEXIST;
            }
            try
            {
                tutorial.Recogs.Builder wrigs = new tutorial.Recogs.Builder();
                tutorial.Recogs.Types.WNRecog.Builder wrigss = new tutorial.Recogs.Types.WNRecog.Builder();

                // Entries are written in collection order and duplicate IDs are written as they
                // are; ReadRecog then uses the last matching one.
                for (int i = 0; i < recogs.Recogs.Count; i++)
                {
                    wrigss.SetID(recogs.Recogs[i].ID.ToString());
                    wrigss.SetBelongTrackID(recogs.Recogs[i].BelongTrackID.ToString());
                    wrigs.AddWnrecogs(wrigss);
                }
                tutorial.Recogs bb = wrigs.Build();


                string strPath = strNoteFolder + RECOGSFILENAME;
                if (IsFileCtrlPermission(strPath) == true)
                {
                    FileStream recog_f = File.Create(strPath);
                    File.SetAttributes(strPath, FileAttributes.Normal);
                    bb.WriteTo(recog_f);
                    recog_f.Close();

                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    return ePBCtrlReturn.PBCTRL_NOWRITEPERMISSION;
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_EXCEPTIONFAIL;
            }
        }

        /// <summary>
        /// 读取识别结果列表
        /// </summary>
        /// <param name="strNoteID"></param>
        /// <param name="recogs"></param>
        /// <returns></returns>
        protected ePBCtrlReturn ReadRecogs(string strNoteID, string strPageID, out PBRecogsInfo recogs)
        {
            // Works like ReadTracks, including writing an empty recogs.info when none exists and
            // returning success whatever that write reports.
            string strNoteFolder = m_strFilePath + strNoteID +"\\"+ strPageID+"\\";
            recogs = new PBRecogsInfo();
            string strfilepath = strNoteFolder + RECOGSFILENAME;
            FileStream rcgs = null;
            try
            {
                if (File.Exists(strfilepath) == true)
                {
                    rcgs = new FileStream(strfilepath, FileMode.Open, FileAccess.Read);
                    tutorial.Recogs WR_PB = tutorial.Recogs.ParseFrom(rcgs);
                    foreach (tutorial.Recogs.Types.WNRecog wr in WR_PB.WnrecogsList)
                    {
                        WNBRecogBase wrc = new WNBRecogBase();
                        wrc.ID = Guid.Parse(wr.ID);
                        wrc.BelongTrackID = Guid.Parse(wr.BelongTrackID);
                        // Crop file names are derived from the note and page IDs, so both
                        // strNoteID and strPageID must be GUID text or the whole read fails with
                        // PBCTRL_NOTFIND.
                        wrc.CropImageFile = wrc.GetDefaultCropFileName(Guid.Parse(strNoteID), Guid.Parse(strPageID), false);
                        recogs.Recogs.Add(wrc);
                    }

                    rcgs.Close();
                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
                else
                {
                    recogs.Recogs = new ObservableCollection<WNBRecogBase>();

                    WriteRecogs(strNoteID,strPageID, recogs);
                    return ePBCtrlReturn.PBCTRL_SUCCESS;
                }
            }
            catch (Exception e)
            {
                if (rcgs != null)
                {
                    rcgs.Close();
                }
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, e.Message);
                return ePBCtrlReturn.PBCTRL_NOTFIND;
            }
        }


        #endregion //识别结果操作部分

        #region 检测权限部分

        /// <summary>
        /// Judges writability from file attributes only: a missing file, or one without the
        /// ReadOnly flag, counts as writable. ACLs are not examined, so a denied write shows up as
        /// an exception from File.Create and reaches the caller's catch.
        /// </summary>
        protected bool IsFileCtrlPermission(string strFilePath)
        {
            FileInfo attInfo = new FileInfo(strFilePath);
            if (attInfo.Exists == true)
            {
                // The mask isolates ReadOnly, so a file that is ReadOnly and Hidden returns false,
                // while Hidden alone returns true.
                if ((attInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return false;
                }
                return true;
            }
            // A missing file returns true, which is what lets the Write methods create new files.
            return true;
        }


        /// <summary>
        /// Returns true when the folder's explicit or inherited rules contain at least one Allow
        /// rule for any account, and also when there are no rules or ACLs are unsupported. Deny
        /// rules and the current user are not considered. Only a refused ACL read gives false, and
        /// other exception types propagate to the caller.
        /// </summary>
        protected bool IsDirCtrlPermission(string strFolderPath)
        {
            try
            {
                DirectorySecurity dirsecurity = Directory.GetAccessControl(strFolderPath);
                AuthorizationRuleCollection acl = dirsecurity.GetAccessRules(true, true, typeof(NTAccount));

                foreach (FileSystemAccessRule ace in acl)
                {
                    // The first Allow rule ends the scan. A list containing only Deny rules falls
                    // through to the final true.
                    if (ace.AccessControlType == AccessControlType.Allow)
                        return true;
                }
            }
            catch (UnauthorizedAccessException ue)
            {
                // Only this exception type yields false, and it is logged together with the folder
                // path.
                WSLog.WriteLog(m_enobj, "PB", LOG_LEVEL.CP_ERROR, "Permission false with path" + strFolderPath + ue.Message);
                return false;
            }
            catch (PlatformNotSupportedException) { } // no ACLs here (Mono on Linux): as with no rules
            return true;
        }
        #endregion //检测权限部分
    }
}
