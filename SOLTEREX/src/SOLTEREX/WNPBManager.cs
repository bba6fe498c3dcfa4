/*
 * Stores notes as a folder tree under one root path. Each note is a folder named by its GUID, each
 * page is a GUID folder inside it, each track is a GUID-named file with TRACKEXTENNAME in the page
 * folder, and each recog is a GUID folder in the page folder. Public calls add, read, update,
 * delete, copy and move these items; a change usually writes the item, rewrites the parent's index
 * list (pages, tracks or recogs) and refreshes the note's ModifyTime through updateNoteTime.
 * Copies give every copied page, track and recog a new GUID and rebuild the lists from old-to-new
 * maps, while moves keep GUIDs. The root path and the log environment set in the constructor are
 * the only instance state, and results come back as ePBCtrlReturn codes, with most exceptions
 * logged through WSLog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using WNBaseObject;
using WNBUtility;
using System.IO;

namespace SOLTEREX
{
    /// <summary>手冊實作class</summary>
    public sealed class WNPBManager:SOLTEREX
    {
        #region [白板]
         
        /// <summary>
        /// Only stores the root path and the environment object that every WSLog.WriteLog call
        /// receives; nothing touches the disk here. Every path in this class is built by appending
        /// a GUID string straight to m_strFilePath with no separator, so the root string must
        /// already end with a backslash for note folders to land inside it.
        /// </summary>
        public WNPBManager(string strFilePath, EnviObj Enobj)
        {   //strFilePath 為根目錄可以放在config裡
            this.m_strFilePath = strFilePath;
            this.m_enobj = Enobj;
        }
        /// <summary>初始化</summary>
        /// <returns></returns>
        public bool Init()
        {
            // Init creates nothing and checks nothing else: its result is just IsDirCtrlPermission
            // on the root. The caller decides whether to go on; the other methods do their own
            // existence checks, for example creatFolder returns S_FileNotFind when the root is
            // absent.
            if (!IsDirCtrlPermission(this.m_strFilePath))
            {
                return false; 
            }           
            return true;
        }
        /// <summary>取得筆記列表</summary>
        /// <param name="nts">筆記列表id</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getNotes(out WNBNotes nts)
        {
            // nts is created before the try so the out value is never null, even when the scan
            // throws and S_ErrorSetting comes back; in that case it holds whatever notes were
            // collected before the exception.
            nts = new WNBNotes();
            try
            {
                // Only the direct subfolders of the root are scanned; files lying in the root are
                // ignored, and nothing below the note folders is walked here.
                DirectoryInfo folder = new DirectoryInfo(m_strFilePath);

                //取出所有目錄結構
                DirectoryInfo[] dir = folder.GetDirectories();
                //掃描所有目錄
                for (int i = 0; i < dir.Length; i++)
                {
                    WNBNote note = null;

                    Guid tguid;
                    // A folder counts as a note only if its name parses as a GUID. Such folders
                    // are read through getNote, and a note that does not read back as S_OK is
                    // skipped but kept on disk. Folders with any other name are treated as
                    // incomplete data and deleted, so a listing call can remove stray folders from
                    // the root.
                    if (Guid.TryParse(dir[i].Name, out tguid))
                    {
                        if (getNote(tguid, out note) == ePBCtrlReturn.S_OK)
                        {
                            // After each folder the list is re-sorted newest CreateTime first. The
                            // sort replaces nts.Notes with a new ObservableCollection each pass,
                            // so callers should read the property after the call returns instead
                            // of holding an earlier instance.
                            nts.Notes.Add(note);
                        }
                    }
                    else
                    {
                        // 資料不完整
                        DeleteDirectory(folder + dir[i].Name);
                    }
                    //set list order by date
                    nts.Notes = new ObservableCollection<WNBNote>(nts.Notes.OrderByDescending(item => item.CreateTime));
                }

                // S_OK is returned even when some folders were skipped or deleted, so the count of
                // returned notes is the only sign that a note failed to read.
                return ePBCtrlReturn.S_OK;// 成功執行


            }

            catch (System.Exception authExc)
            {
                // Any exception from the scan lands here, for example DirectoryNotFoundException
                // from GetDirectories when the root is missing. It is logged and reported as
                // S_ErrorSetting.
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message); ;
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤


            }
        }
        /// <summary>新增一份筆記，並存入</summary>
        /// <param name="aNote">類別資料</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn addNote(WNBNote aNote)
        {
            try
            {

                WNBNote current_note = aNote;
                // The note folder, named by the note's ID, is created before anything is written.
                // Any code other than S_OK stops the call, including S_FALSE when a folder with
                // that ID already exists, so adding the same note twice fails on the second call
                // instead of overwriting it. A null note throws here and ends as S_ErrorSetting.
                ePBCtrlReturn ret = creatFolder(current_note.ID.ToString());
                if (ret != ePBCtrlReturn.S_OK)
                {
                    return ret;
                }

                // The code from WriteNote is returned as is; when it fails, the folder created
                // above is not removed.
                return WriteNote(current_note);
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message); ;
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤
            }
        }

        /// <summary>刪除一份筆記</summary>
        /// <param name="guidNote">欲刪除的筆記guid</param>
        /// <param name="onDelete">刪除進度事件</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn deleteNote(Guid guidNote, EventCopyProgressChange onDelete = null)
        {
            // Deletes the whole note folder tree through the note-level branch of deleteFolder,
            // which returns S_FileNotFind when the folder is absent. onDelete receives one event
            // for each direct subfolder of the note (the page folders). Deeper levels report
            // nothing because DeleteDirectory does not pass the callback down.
            return deleteFolder(guidNote.ToString(), null, null, onDelete);
        }


        /// <summary>更正一份筆記的資料</summary>
        /// <param name="aNote">類別資料</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn setNote(WNBNote aNote)
        {
            try
            {
                if (aNote != null)
                {
                    // ModifyTime is stamped with local time before writing, so the caller's object
                    // is changed even when WriteNote then fails. A null note returns
                    // S_InvalidParameter without touching the disk.
                    aNote.ModifyTime = DateTime.Now;
                    return WriteNote(aNote);// 成功執行
                }
                else
                {
                    return ePBCtrlReturn.S_InvalidParameter;
                }

            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message); ;
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤
            }
        }
        /// <summary>取得指定的筆記</summary>
        /// <param name="guidNote">筆記guid</param>
        /// <param name="aNote">筆記類別資料</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getNote(Guid guidNote, out WNBNote aNote)
        {
            // aNote is cleared first so an exception leaves the caller with null and
            // S_ErrorSetting; otherwise both the code and the note come straight from ReadNote,
            // keyed by the GUID's default hyphenated string, which is also the folder name.
            aNote = null;
            try
            {
                return ReadNote(guidNote.ToString(), out aNote);
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤


            }

        }

        /// <summary>將一份筆記複製到指定的目的地</summary>
        /// <param name="guidNoteSrc">來源筆記</param>
        /// <param name="aNote">複製後的筆記</param>
        /// <param name="onCopy">複製進度事件</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn copyNoteTo(Guid guidNoteSrc, out WNBNote aNote, EventCopyProgressChange onCopy)
        {
            aNote = null;
            // The copy gets a brand-new note GUID, so it never collides with the source folder.
            Guid NewGuid = Guid.NewGuid();

            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            if (ret == ePBCtrlReturn.S_OK)
            {
                // CopyNoteDirectory builds the new folder under NewGuid. It gives every copied
                // page, track and recog a fresh GUID, rewrites their lists, sets the copy's note
                // times and reports page progress through onCopy. Files lying directly in the
                // source note folder are copied unchanged.
                ret = CopyNoteDirectory(this.m_strFilePath, guidNoteSrc, NewGuid, ref onCopy);
                if (ret == ePBCtrlReturn.S_OK)
                {
                    // The copy is read back from its new folder; if that read leaves aNote null,
                    // its code is returned and nothing further is written.
                    ret = getNote(NewGuid, out aNote);
                    if (aNote != null)
                    {
                        // Both times take the current local time. The new CreateTime matters
                        // because getNotes sorts by it, so the copy lists first.
                        aNote.CreateTime = DateTime.Now;
                        aNote.ModifyTime = DateTime.Now;
                        // The name is made unique among the existing notes before saving; see
                        // GetSeqRename for how the suffix is counted.
                        getNoteNameIfRepeatedNewName(ref aNote);
                        // setNote writes the renamed copy and stamps ModifyTime once more; its
                        // code becomes the result of the whole copy.
                        ret = setNote(aNote);
                    }
                }
                return ret;
            }
            return ret;


        }

        /// <summary>
        /// Re-keys the contents of note folder newguid. Each page folder is renamed to a fresh
        /// GUID, the recog folders inside it are renamed to fresh GUIDs, and the recog list of that
        /// page is rewritten. The note's page list is rewritten at the end. S_ErrorSetting comes
        /// back only when the page list cannot be read.
        /// </summary>
        private ePBCtrlReturn resetNoteSubElementsID(Guid newguid)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            WNBPagesInfo data = null;
            ret = getPagesInfo(newguid, out data);
            if (ret == ePBCtrlReturn.S_OK)
            {
                for (int index = 0; index < data.Pages.Count; index++)
                {
                    Guid newpageguid = Guid.NewGuid();
                    ret = renameFolder(newpageguid.ToString(), newguid.ToString(), data.Pages[index] + "");
                    // The list entry takes the new GUID, and its recogs are re-keyed, only when
                    // the folder rename reports S_OK; otherwise the entry keeps its old ID and the
                    // loop goes on to the next page.
                    if (ret == ePBCtrlReturn.S_OK)
                    {
                        data.Pages[index].ID = newpageguid;
                        PBRecogsInfo recogdata = null;
                        ret = getRecogsInfo(newguid, data.Pages[index].ID, out recogdata);
                        if (ret == ePBCtrlReturn.S_OK)
                        {
                            for (int recogindex = 0; recogindex < recogdata.Recogs.Count; recogindex++)
                            {
                                Guid newrecogguid = Guid.NewGuid();
                                renameFolder(newrecogguid.ToString(), newguid.ToString(), data.Pages[index].ID.ToString(), recogdata.Recogs[recogindex].ID.ToString());
                                recogdata.Recogs[recogindex].ID = newrecogguid;
                            }
                            WriteRecogs(newguid.ToString(), data.Pages[index].ID.ToString(), recogdata);

                        }
                    }

                }

                // The page list is written once, after every page has been handled, so the new
                // page IDs reach disk only at this point.
                WritePages(newguid.ToString(), data);
                return ePBCtrlReturn.S_OK;
            }
            return ePBCtrlReturn.S_ErrorSetting;
        }
        /// <summary>若重新命名後會有重複者則再加上遞增號碼</summary>
        /// <param name="aNote"></param>
        /// <returns>去掉遞增號碼後的名字</returns>
        public string getNoteNameIfRepeatedNewName(ref WNBNote aNote)
        {
            // Stores the name chosen by GetSeqRename in aNote.Name when it differs and returns it;
            // a null note gives an empty string. The object is changed in place and the ref is
            // never reassigned. When GetSeqRename returns an empty string because the note list
            // could not be read, that empty string replaces a non-empty name.
            if (aNote != null)
            {
                string oldname = aNote.Name;
                string newname = GetSeqRename(aNote);                
                if (!oldname.Equals(newname))
                {
                    aNote.Name = newname;
                }
                return newname;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Picks a unique name by counting clashes rather than searching for a free number. It
        /// counts other notes (different ID) whose name equals Name or begins with Name plus the
        /// copy suffix. It returns an empty string when Name is null or empty, or when the note
        /// list cannot be read.
        /// </summary>
        private string GetSeqRename(WNBNote aNote)
        {
            string strindex = "";
            if (!string.IsNullOrEmpty(aNote.Name))
            {
                var name = aNote.Name;

                ePBCtrlReturn ret = ePBCtrlReturn.S_OK; //default
                string strcopyerror = "-複製"; //default
                // totallength is the length of Name plus the suffix, the prefix length compared
                // against every other note's name; for Name "AB" plus the three-character suffix
                // it is 5.
                int totallength = name.Length + strcopyerror.Length;
                WNBNotes Notes = null;
                // getNotes rereads every note from disk on each call, and as a side effect it
                // deletes root folders whose names are not GUIDs.
                ret = getNotes(out Notes);
                if (ret == ePBCtrlReturn.S_OK && Notes.Notes != null)
                {
                    int searchednameid = 0;

                    for (int i = 0; i < Notes.Notes.Count; i++)
                    {  
                        if (name.Equals(Notes.Notes[i].Name))
                        {//notename is same but not himself 
                            // The note being renamed is left out by its ID, so a note never
                            // clashes with itself even though it is already in the list.
                            if (aNote.ID != Notes.Notes[i].ID)
                            {
                                searchednameid++;
                            }
                        }
                        else
                        {  //notename is not same check if it is sub            
                            // The length check keeps Substring from throwing on shorter names. Any
                            // name that merely starts with Name plus the suffix counts, so names
                            // such as Name-複製, Name-複製(3) and Name-複製x are all one clash each.
                            if (Notes.Notes[i].Name.Length >= totallength
                                && (name + strcopyerror).Equals(Notes.Notes[i].Name.Substring(0, totallength))
                                && aNote.ID != Notes.Notes[i].ID)
                            {
                                searchednameid++;
                            }
                        }
                    }

                    if(searchednameid <=0)
                    {
                        strindex = name;
                    }
                    // Maps the count to a name. 0 keeps Name. 1 gives Name-複製. For n of 2 or more,
                    // the bracketed number is n minus 1. Example: with other notes "Math" and
                    // "Math-複製", the count is 2 and the result is "Math-複製(1)"; adding
                    // "Math-複製(1)" makes the count 3 and the result "Math-複製(2)".
                    switch (searchednameid)
                    {
                        case 0:
                            break;
                        case 1:
                            strindex = name + strcopyerror;
                            break;
                        default:
                            searchednameid--;
                            strindex = name + strcopyerror + "(" + searchednameid.ToString() + ")";
                            break;
                    }
                }
            }
            return strindex;
        }
        /// <summary>取得指定筆記的所有PAGE資訊s</summary>
        /// <param name="guidNote">筆記guid</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getPagesInfo(Guid guidNote, out WNBPagesInfo pages)
        {

            // Entries whose page fails CheckPageFormatOK are dropped from the returned list only;
            // the list on disk is not rewritten here. Callers that write the list back, such as
            // changePageIndex, drop those entries from disk too.
            ePBCtrlReturn ret = ReadPages(guidNote.ToString(), out pages);
            if (ret == ePBCtrlReturn.S_OK&&pages != null)
            {
                for (int i = 0; i < pages.Pages.Count; i++)
                {
                    if (!CheckPageFormatOK(guidNote, pages.Pages[i].ID))
                    {
                        pages.Pages.RemoveAt(i);
                        // The i-- keeps the index on the entry that slid into the removed slot.
                        // Removing index 1 of [A,B,C] moves C to index 1, and the next pass checks
                        // index 1 again instead of skipping C.
                        i--;
                    }
                }             //保留正確結果
            }
            return ret;
        }

        /// <summary>新增一份PAGE資訊</summary>
        /// <param name="guidNote">在何份筆記新增</param>
        /// <param name="aPage">PAGE內容</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn addPage(Guid guidNote, WNBPage aPage)
        {
            try
            {
                // The page folder is created under the note folder. S_FALSE when it already
                // exists, or S_FileNotFind when the note folder is missing, ends the call before
                // anything is written.
                ePBCtrlReturn ret = creatFolder(guidNote.ToString(), aPage.ID.ToString());
                if (ret != ePBCtrlReturn.S_OK)
                {
                    return ret;
                }
                if (ret != ePBCtrlReturn.S_OK)
                {
                    return ret;
                }
                // The page's own data is written first; the note's page list is touched only when
                // that succeeds.
                ret = WritePage(guidNote.ToString(), aPage);
                if (ret == ePBCtrlReturn.S_OK)
                {
                    WNBPagesInfo pages = null;
                    ret = ReadPages(guidNote.ToString(), out pages);
                    if (ret != ePBCtrlReturn.S_OK)
                    {
                        return ret;
                    }
                    // The list holds a separate WNBPageBase carrying only the IDs and the three
                    // file names, so later changes to aPage do not reach the list unless it is
                    // rewritten.
                    WNBPageBase newpage = new WNBPageBase();
                    newpage.ID = aPage.ID;
                    newpage.BelongNoteID = guidNote;
                    newpage.PageThumbFile = aPage.PageThumbFile;
                    newpage.PageFile = aPage.PageFile;
                    newpage.PageResizeFile = aPage.PageResizeFile;
                    // A new page always goes to the end of the list; changePageIndex moves it
                    // afterwards. No check is made for an entry with the same ID already in the
                    // list.
                    pages.Pages.Add(newpage);
                    ret = WritePages(guidNote.ToString(), pages);
                    // The note time update's code is not used; the result is the code from
                    // WritePages.
                    updateNoteTime(guidNote);
                }
                return ret;
            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message); ;
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤
            }
        }

        /// <summary>刪除一份PAGE資訊</summary>
        /// <param name="guidNote">指定刪除的筆記</param>
        /// <param name="guidPage">欲刪除的PAGE guid</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn deletePage(Guid guidNote, Guid guidPage)
        {
            // This method has no try block of its own, and it reads the unfiltered list through
            // ReadPages instead of getPagesInfo.
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            WNBPagesInfo pages = null;
            ret = ReadPages(guidNote.ToString(), out pages);
            if (ret != ePBCtrlReturn.S_OK)
            {
                return ret;
            }
            // Only the first entry with this ID is removed; when none matches, the list is written
            // back unchanged and the folder delete is still attempted.
            for (int i = 0; i < pages.Pages.Count; i++)
            {
                if (pages.Pages[i].ID == guidPage)
                {
                    pages.Pages.RemoveAt(i);
                    break;
                }
            }
            // The list is rewritten before the folder is deleted. If the delete then fails with
            // S_FileNotFind or an error, the page is already gone from the list while its folder
            // stays on disk.
            ret = WritePages(guidNote.ToString(), pages);
            if (ret != ePBCtrlReturn.S_OK)
            {
                return ret;
            }
            ret = deleteFolder(guidNote.ToString(), guidPage.ToString());
            if (ret == ePBCtrlReturn.S_OK)
            {
                // The note's ModifyTime changes only when the folder delete reports S_OK.
                ret = updateNoteTime(guidNote);
            }
            return ret;
        }

        /// <summary>更正一份PAGE的資料</summary>
        /// <param name="guidNote">指定的筆記</param>
        /// <param name="aPage">PAGE資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn setPage(Guid guidNote, WNBPage aPage)
        {
            try
            {
                ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
                if (aPage != null)
                {
                    // Only the page's own data is rewritten; its entry in the note's page list,
                    // including the file names, is left as it was.
                    ret = WritePage(guidNote.ToString(), aPage);
                    if (ret == ePBCtrlReturn.S_OK)
                    {
                        ret = updateNoteTime(guidNote);
                    }
                    return ret;
                }
                else
                {
                    return ePBCtrlReturn.S_InvalidParameter;
                }

            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;  // error
            }
        }

        /// <summary>取得指定PAGE資訊</summary>
        /// <param name="guidnote">筆記guid</param>
        /// <param name="guidpage">PAGE guid</param>
        /// <param name="aPage">PAGE資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getPage(Guid guidnote, Guid guidpage, out WNBPage aPage)
        {
            // Same pattern as getNote: the out value is cleared first, and an exception becomes
            // S_ErrorSetting with aPage null.
            aPage = null;
            try
            {
                return ReadPage(guidnote.ToString(), guidpage.ToString(), out aPage);
            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤


            }
        }
        /// <summary>取得一份指定notebook裡面有幾個page</summary>
        /// <param name="guidNote">欲查詢的筆記</param>
        /// <param name="PageNum">查詢結果</param>
        /// <returns></returns>
        public ePBCtrlReturn getPageNums(Guid guidNote, out uint PageNum)
        {
            // The count comes from the PageCount stored in the note itself, not from the page
            // folders on disk; getIOPageNums counts the folders instead.
            WNBNote note;
            ePBCtrlReturn ret = ReadNote(guidNote.ToString(), out note);
            PageNum = note.PageCount;
            return ret;
        }

        /// <summary>
        /// Counts the subfolders of the note folder that hold at least one file with the .page
        /// extension directly inside. With three page folders, one of them empty, the result is 2.
        /// A missing note folder makes GetDirectories throw, and nothing here catches it.
        /// </summary>
        private uint getIOPageNums(Guid guidNote)
        {
            uint Num = 0;
            string strPath = m_strFilePath + guidNote.ToString() + "\\";
            DirectoryInfo danxuan = new DirectoryInfo(strPath);
            DirectoryInfo[] dir = danxuan.GetDirectories();

            for (int i = 0; i < dir.Length; i++)
            {
                DirectoryInfo danxuan1 = new DirectoryInfo(strPath + dir[i].ToString() + "\\");
                FileInfo[] file = danxuan1.GetFiles("*.page");
                if (file.Length > 0)
                    Num++;
            }

            return Num;
        }

        /// <summary>
        /// Read-modify-write of the note: it reads the note through getNote, stamps ModifyTime, and
        /// also CreateTime when bCreateTime is true (as after a whole-note copy), then writes it
        /// back. If the read fails, nothing is written and that code is returned. Many callers
        /// ignore or overwrite this result.
        /// </summary>
        private ePBCtrlReturn updateNoteTime(Guid guidNote, bool bCreateTime = false)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            WNBNote note = null;
            ret = getNote(guidNote, out note);
            if (ret == ePBCtrlReturn.S_OK)
            {
                if (bCreateTime)
                {
                    note.CreateTime = DateTime.Now;
                }
                note.ModifyTime = DateTime.Now;
                ret = WriteNote(note);
            }
            return ret;
        }

        /// <summary>改變PAGE的順位</summary>
        /// <param name="guidNote">筆記guid</param>
        /// <param name="guidPage">PAGE guid</param>
        /// <param name="Index">新的位置，null 代表移到最後</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn changePageIndex(Guid guidNote, Guid guidPage, int? Index = null)
        {
            // Works on the filtered list from getPagesInfo, so entries failing CheckPageFormatOK
            // are dropped from disk when the list is written back. If the page is not found, the
            // list is written back unchanged.
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            WNBPagesInfo pages = null;
            ret = getPagesInfo(guidNote, out pages);
            if (ret == ePBCtrlReturn.S_OK)
            {
                // The found entry is copied into a fresh WNBPageBase before removal so it can be
                // reinserted after RemoveAt.
                WNBPageBase page = new WNBPageBase();
                for (int i = 0; i < pages.Pages.Count; i++)
                {
                    if (pages.Pages[i].ID == guidPage)
                    {
                        page.ID = pages.Pages[i].ID;
                        page.BelongNoteID = pages.Pages[i].BelongNoteID;
                        page.PageThumbFile = pages.Pages[i].PageThumbFile;
                        page.PageFile = pages.Pages[i].PageFile;
                        page.PageResizeFile = pages.Pages[i].PageResizeFile;
                        pages.Pages.RemoveAt(i);
                        // Index counts positions after removal. With [A,B,C,D], moving B to 3
                        // removes B to give [A,C,D] and inserts at 3, giving [A,C,D,B]. A null
                        // Index, or one larger than the shortened count, appends. A negative Index
                        // makes Insert throw, and there is no try block here. The loop does not
                        // break, so a page moved further back is met again and put back in the
                        // same place, which leaves the order unchanged.
                        if (Index!=null&&Index <= pages.Pages.Count)
                        {
                            pages.Pages.Insert(Index.Value, page);
                        }
                        else
                        {
                            pages.Pages.Add(page);
                        }

                    }
                }
                return WritePages(guidNote.ToString(), pages);

            }
            return ret;
        }
        /// <summary>將一份PAGE搬移到指定的筆記</summary>
        /// <param name="guidNoteSrc">原始筆記</param>
        /// <param name="guidPageSrc">PAGE guid</param>
        /// <param name="guidNoteDest">目的地筆記</param>
        /// <param name="guidPageNew">搬移後的PAGE guid</param>
        /// <param name="iDestIndexStart">複製到目的地筆記的第幾個PAGE</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn cutPageTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidNoteDest, out Guid guidPageNew, int? iDestIndexStart = null)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            // A move within one note is refused with S_FALSE, and guidPageNew is set to the source
            // ID; reordering inside a note goes through changePageIndex.
            if (guidNoteSrc == guidNoteDest)
            {
                guidPageNew = guidPageSrc;
                return ePBCtrlReturn.S_FALSE; //使用 changePageIndex() 交換順序
            }
            // Moves keep the page GUID, so guidPageNew is just the source ID. movePage is called
            // with a null index, so the page is appended at the end of the destination list.
            guidPageNew = guidPageSrc;
            ret = movePage(guidNoteSrc, guidPageSrc, guidNoteDest, null);
            if (ret == ePBCtrlReturn.S_OK)
            {
                // Both notes get a new ModifyTime. The code returned is the destination update's,
                // since it overwrites the source update's result.
                ret = updateNoteTime(guidNoteSrc);
                ret = updateNoteTime(guidNoteDest);
            }
            return ret;
        }

        /// <summary>將一份PAGE複製到指定的筆記</summary>
        /// <param name="guidNoteSrc">原始筆記</param>
        /// <param name="guidPageSrc">PAGE guid</param>
        /// <param name="guidNoteDest">目的地筆記</param>
        /// <param name="guidPageNew">複製後的PAGE guid</param>
        /// <param name="iDestIndexStart">複製到目的地筆記的第幾個PAGE</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn copyPageTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidNoteDest, out Guid guidPageNew, int? iDestIndexStart = null)
        {
            // The new page GUID is picked up front and goes back through guidPageNew even when the
            // copy fails. Unlike cutPageTo, a copy within the same note is allowed.
            guidPageNew = Guid.NewGuid();

            try
            {

                ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
                // CopyPageDirectory copies the page folder under the new GUID, gives its tracks
                // and recogs new GUIDs, and adds the page to the destination list at
                // iDestIndexStart, or at the end when it is null.
                ret = CopyPageDirectory(this.m_strFilePath, guidNoteSrc, guidPageSrc, guidNoteDest, guidPageNew, iDestIndexStart);
                int count = 0;
                // Polls for the new page folder with 50 ms sleeps; count is checked after it is
                // incremented, with > 5, so the wait is at most six sleeps. The loop then carries
                // on whether or not the folder appeared, and only the copy's code decides the
                // result.
                while (!IsFolderExist(guidNoteDest.ToString(), guidPageNew.ToString()))
                {
                    Thread.Sleep(50);
                    count++;
                    if (count > 5)//Try 5 times 
                        break;
                }


                //add page
                if (ret == ePBCtrlReturn.S_OK)
                {
                    ret = updateNoteTime(guidNoteDest);
                }
                return ret;
            }
            catch (System.Exception copyerr)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "Copy fail:" + copyerr.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }
        }

        /// <summary>
        /// Handles a page already copied under newguid into guidnoteDest. It adds a summary entry
        /// to the destination page list, appended or inserted at iDestIndexStart, then renames each
        /// of the new page's recog folders to a fresh GUID and rewrites that recog list. The
        /// summary's file names come from the default-name helpers of the source entry.
        /// </summary>
        private ePBCtrlReturn resetPageSubElementsID(Guid guidnoteSrc, Guid guidnoteDest, Guid guidPageSrc, Guid newguid, int? iDestIndexStart = null)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            WNBPagesInfo pages = null;
            ret = getPagesInfo(guidnoteSrc, out pages);
            WNBPageBase newpage = new WNBPageBase();

            for (int i = 0; i < pages.Pages.Count; i++)
            {
                if (pages.Pages[i].ID == guidPageSrc)
                {
                    newpage.ID = newguid;
                    newpage.BelongNoteID = guidnoteDest;
                    newpage.PageThumbFile = pages.Pages[i].GetDefaultThumbFileName();
                    newpage.PageResizeFile = pages.Pages[i].GetDefaultResizeFileName();
                    newpage.PageFile = pages.Pages[i].GetDefaultFileName();
                    break;
                }
            }

            if (ret == ePBCtrlReturn.S_OK)
            {
                ret = getPagesInfo(guidnoteDest, out pages);
                if (!iDestIndexStart.HasValue)//Insert Page
                {
                    pages.Pages.Add(newpage);
                }
                else
                {
                    pages.Pages.Insert(iDestIndexStart.Value, newpage);
                }

                ret = WritePages(guidnoteDest.ToString(), pages);

                if (ret == ePBCtrlReturn.S_OK)
                {
                    PBRecogsInfo recogdata = null;
                    ret = getRecogsInfo(guidnoteDest, newguid, out recogdata);
                    if (ret == ePBCtrlReturn.S_OK)
                    {

                        for (int recogindex = 0; recogindex < recogdata.Recogs.Count; recogindex++)
                        {
                            Guid newrecogguid = Guid.NewGuid();
                            ret = renameFolder(newrecogguid.ToString(), newguid.ToString(), newguid.ToString(), recogdata.Recogs[recogindex].ID.ToString());
                            recogdata.Recogs[recogindex].ID = newrecogguid;
                        }
                        ret = WriteRecogs(guidnoteDest.ToString(), newguid.ToString(), recogdata);

                       
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Moves the page folder first, keeping its GUID, then edits both lists. The entry is taken
        /// out of the source list, with BelongNoteID set to the destination and its file names
        /// reset through the default-name helpers, and that list is written back; then the entry is
        /// added to the destination list. If the folder move fails, no list is touched.
        /// </summary>
        private ePBCtrlReturn movePage(Guid guidnoteSrc, Guid guidpageSrc, Guid guidnoteDest, int? iDestIndexStart = null)
        {

            ePBCtrlReturn dirresult = ePBCtrlReturn.S_OK;//預設複製成功
            WNBPagesInfo pages = null;

            //複製
            string strnewPath = m_strFilePath + guidnoteSrc + "\\" + guidpageSrc;
            // MoveDirectory runs garbage collection before Directory.Move; the destination folder
            // must not exist yet, or the move throws and comes back as S_ReadWriteFailed.
            dirresult = MoveDirectory(strnewPath, m_strFilePath + guidnoteDest + "\\" + guidpageSrc);
            if (dirresult == ePBCtrlReturn.S_OK)
            {
                dirresult = ReadPages(guidnoteSrc.ToString(), out pages);
                if (dirresult == ePBCtrlReturn.S_OK)
                {
                    WNBPageBase existedpage = null;
                    for (int i = 0; i < pages.Pages.Count; i++)
                    {
                        if (pages.Pages[i].ID == guidpageSrc)
                        {
                            existedpage = pages.Pages[i];
                            existedpage.BelongNoteID = guidnoteDest;
                            existedpage.PageFile = existedpage.GetDefaultFileName();
                            existedpage.PageThumbFile = existedpage.GetDefaultThumbFileName();
                            existedpage.PageResizeFile = existedpage.GetDefaultResizeFileName();

                            pages.Pages.RemoveAt(i);
                            break;
                        }
                    }

                    // The code from the source list write is overwritten by the destination read
                    // below, so only that read decides whether the destination list is updated.
                    dirresult = WritePages(guidnoteSrc.ToString(), pages);

                    WNBPagesInfo Destpages = null;
                    dirresult = ReadPages(guidnoteDest.ToString(), out Destpages);
                    if (dirresult == ePBCtrlReturn.S_OK)
                    {

                        // The entry joins the destination list only if CheckPageFormatOK accepts
                        // the folder now under the destination note; an index places it there, and
                        // null appends it.
                        if (CheckPageFormatOK(guidnoteDest, existedpage.ID))
                        {
                            if (iDestIndexStart.HasValue)
                                Destpages.Pages.Insert(iDestIndexStart.Value, existedpage);
                            else
                                Destpages.Pages.Add(existedpage);
                        }
                        // The code from the destination WritePages is not kept; the method returns
                        // the code from the destination read.
                        WritePages(guidnoteDest.ToString(), Destpages);

                    }

                }
            }


            return dirresult;

        }
        /// <summary>取得所有clip的資訊</summary>
        /// <param name="guidNote">筆記guid</param>
        /// <param name="guidPage">PAGE guid</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getTracksInfo(Guid guidNote, Guid guidPage, out WNBTracksInfo tracks)
        {


            // Same in-memory filtering as getPagesInfo, using CheckTrackFormatOK on each track ID;
            // the list on disk is left as it was.
            ePBCtrlReturn ret = ReadTracks(guidNote.ToString(), guidPage.ToString(), out tracks);
            if (ret == ePBCtrlReturn.S_OK && tracks != null)
            {
                for (int i = 0; i < tracks.Tracks.Count; i++)
                {
                    if (!CheckTrackFormatOK(guidNote, guidPage, tracks.Tracks[i].ID))
                    {
                        tracks.Tracks.RemoveAt(i);
                        i--;
                    }
                }             //保留正確結果
            }
            return ret;
        }
        /// <summary>新增一個clip的資訊</summary>
        /// <param name="guidNote">在何筆記新增</param>
        /// <param name="guidPage">在何PAGE新增</param>
        /// <param name="aTrack">clip的資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn addTrack(Guid guidNote, Guid guidPage, WNBTrack aTrack)
        {
            try
            {

                ePBCtrlReturn ret = ePBCtrlReturn.S_OK;



                // Unlike addPage and addRecog, no folder is created. A track is a file inside the
                // existing page folder, as DeleteFile and MoveFile show with GUID plus
                // TRACKEXTENNAME, and WriteTrack writes there directly.
                ret = WriteTrack(guidNote.ToString(), guidPage.ToString(), aTrack);

                if (ret == ePBCtrlReturn.S_OK)
                {
                    //updatenote time
                    ret = updateNoteTime(guidNote);

                    //update info
                    WNBTracksInfo data = null;
                    ret = ReadTracks(guidNote.ToString(), guidPage.ToString(), out data);
                    if (ret != ePBCtrlReturn.S_OK)
                    {
                        return ret;
                    }
                    // The list entry carries only ID and BelongPageID. BelongPageID comes from the
                    // track object, not from guidPage, so the caller has to keep the two in
                    // agreement. No check is made for an entry with the same ID, so adding the
                    // same track twice leaves two entries.
                    WNBTrackBase track = new WNBTrackBase();
                    track.ID = aTrack.ID;
                    track.BelongPageID = aTrack.BelongPageID;
                    data.Tracks.Add(track);
                    ret = WriteTracks(guidNote.ToString(), guidPage.ToString(), data);
                }

                return ret;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message); ;
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤
            }
        }

        /// <summary>刪除一個clip資訊</summary>
        /// <param name="guidNote">指定的筆記guid</param>
        /// <param name="guidPage">指定的PAGE guid</param>
        /// <param name="guidTrack">欲刪除的clip guid</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn deleteTrack(Guid guidNote, Guid guidPage, Guid guidTrack)
        {
            // Order of work: remove the entry from the track list and write it, delete the track
            // file, delete every recog folder whose BelongTrackID is this track, and finally touch
            // the note time.
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            WNBTracksInfo trackInfo = null;
            ret = ReadTracks(guidNote.ToString(), guidPage.ToString(), out trackInfo);
            for (int i = 0; i < trackInfo.Tracks.Count; i++)
            {
                if (trackInfo.Tracks[i].ID == guidTrack)
                {
                    trackInfo.Tracks.RemoveAt(i);
                    break;
                }
            }
            ret = WriteTracks(guidNote.ToString(), guidPage.ToString(), trackInfo);
            if (ret == ePBCtrlReturn.S_OK)
            {
                // The code from the file delete is overwritten by the recog read below, so a
                // missing track file (S_FileNotFind) does not stop the recog cleanup.
                ret = DeleteFile(m_strFilePath, guidNote, guidPage, guidTrack);

                PBRecogsInfo data = null;
                ret = getRecogsInfo(guidNote, guidPage, out data);
                if (ret == ePBCtrlReturn.S_OK)
                {
                    for (int i = 0; i < data.Recogs.Count; i++)
                    {
                        // Matching recog folders are deleted one by one; this method does not
                        // rewrite the recog list itself.
                        if (data.Recogs[i].BelongTrackID == guidTrack) //search recog track if it's this folder id 
                        {

                            ret = deleteFolder(guidNote.ToString(), guidPage.ToString(), data.Recogs[i].ID.ToString());
                            if (ret != ePBCtrlReturn.S_OK)
                            {
                                // A failed recog-folder delete is logged with its code and the
                                // loop goes on to the remaining recogs.
                                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "刪除相對應的recog資料夾錯誤" + ret);
                            }
                        }

                    }
                }
                // The final code is that of the note time update, so earlier recog-folder failures
                // show only in the log.
                ret = updateNoteTime(guidNote);
            }

            return ret;
        }

        /// <summary>更正一個clip的資訊</summary>
        /// <param name="guidNote">指定的筆記guid</param>
        /// <param name="guidPage">指定的PAGE guid</param>
        /// <param name="aTrack">clip資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn setTrack(Guid guidNote, Guid guidPage, WNBTrack aTrack)
        {
            try
            {
                ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
                if (aTrack != null)
                {
                    // Only the track's own data is rewritten; its entry in the page's track list
                    // stays as it was.
                    ret = WriteTrack(guidNote.ToString(), guidPage.ToString(), aTrack);


                    if (ret == ePBCtrlReturn.S_OK)
                    {
                        ret = updateNoteTime(guidNote);
                    }

                    return ret;
                }
                else
                {
                    return ePBCtrlReturn.S_InvalidParameter;
                }

            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message); ;
                return ePBCtrlReturn.S_ErrorSetting;  // error
            }
        }

        /// <summary>取得一個清除的Clip資訊</summary>
        /// <param name="guidnote">指定的筆記guid</param>
        /// <param name="guidpage">指定的PAGE guid</param>
        /// <param name="guidTrack">指定的Clip guid</param>
        /// <param name="aTrack">Clip資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getTrack(Guid guidnote, Guid guidpage, Guid guidTrack, out WNBTrack aTrack)
        {
            // Same pattern as getNote: the out value is cleared first, and an exception becomes
            // S_ErrorSetting with aTrack null.
            aTrack = null;
            try
            {
                return ReadTrack(guidnote.ToString(), guidpage.ToString(), guidTrack.ToString(), out aTrack);
            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤


            }
        }

        /// <summary>將一個Clip資訊搬遷到指定的筆記與PAGE</summary>
        /// <param name="guidNoteSrc">原始的筆記</param>
        /// <param name="guidPageSrc">原始的PAGE</param>
        /// <param name="guidTrackSrc">原始的Clip</param>
        /// <param name="guidNoteDest">目的地的筆記</param>
        /// <param name="guidPageDest">目的地的PAGE</param>
        /// <param name="guidTrackNew">搬遷後的Clip guid</param>
        /// <returns></returns>
        public ePBCtrlReturn cutTrackTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidTrackSrc, Guid guidNoteDest, Guid guidPageDest, ref Guid guidTrackNew, int? iDestIndexStart = null)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            // A move within the same note and page returns S_FALSE. guidTrackNew is the source ID
            // in every case, because moves keep GUIDs.
            if (guidNoteSrc == guidNoteDest && guidPageSrc == guidPageDest)
            {
                guidTrackNew = guidTrackSrc;
                return ePBCtrlReturn.S_FALSE; //使用 changePageIndex() 交換順序
            }
            guidTrackNew = guidTrackSrc;
            // moveTrack receives a null index, so moved recogs are appended at the end of the
            // destination recog list.
            ret = moveTrack(guidNoteSrc, guidPageSrc, guidTrackSrc, guidNoteDest, guidPageDest, null);
            if (ret == ePBCtrlReturn.S_OK)
            {
                ret = updateNoteTime(guidNoteSrc);
                ret = updateNoteTime(guidNoteDest);
            }
            return ret;
        }

        /// <summary>
        /// Moves every recog tied to the track first, then the track file. ret holds the code of
        /// the most recent recog move, and the file is moved only when that code is S_OK; with no
        /// matching recogs, ret stays S_OK.
        /// </summary>
        private ePBCtrlReturn moveTrack(Guid guidnoteSrc, Guid guidpageSrc, Guid guidTrackSrc, Guid guidnoteDest, Guid guidpageDest, int? iDestIndexStart = null)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            PBRecogsInfo data = null;
            getRecogsInfo(guidnoteSrc, guidpageSrc, out data);
            for (int i = 0; i < data.Recogs.Count; i++)
            {
                if (data.Recogs[i].BelongTrackID == guidTrackSrc) //search recog track if it's this folder id 
                {

                    // moveRecog keeps each recog's GUID and BelongTrackID, which is why the track
                    // file below also keeps its GUID as its name.
                    ret = moveRecog(guidnoteSrc, guidpageSrc, data.Recogs[i].ID, guidnoteDest, guidpageDest, iDestIndexStart);

                }
            }
            if (ret == ePBCtrlReturn.S_OK)
            {
                // The track file keeps its GUID name in the destination page folder; MoveFile's
                // code does not become part of the returned result.
                MoveFile(guidnoteSrc, guidpageSrc, guidnoteDest, guidpageDest, guidTrackSrc);
            }
            return ret;
        }
        /// <summary>將一個Clip資訊複製到指定的筆記與PAGE</summary>
        /// <param name="guidNoteSrc">原始的筆記</param>
        /// <param name="guidPageSrc">原始的PAGE</param>
        /// <param name="guidTrackSrc">原始的Clip</param>
        /// <param name="guidNoteDest">目的地的筆記</param>
        /// <param name="guidPageDest">目的地的PAGE</param>
        /// <param name="guidTrackNew">複製後的Clip guid</param>
        /// <returns></returns>
        public ePBCtrlReturn copyTrackTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidTrackSrc, Guid guidNoteDest, Guid guidPageDest, ref Guid guidTrackNew, int? iDestIndexStart = null)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            // The new track GUID is made first so each copied recog can point at it; it goes back
            // through the ref parameter even on failure.
            guidTrackNew = Guid.NewGuid();

            try
            {
                PBRecogsInfo data = null;
                getRecogsInfo(guidNoteSrc, guidPageSrc, out data);
                for (int i = 0; i < data.Recogs.Count; i++)
                {
                    if (data.Recogs[i].BelongTrackID == guidTrackSrc) //search recog track if it's this folder id 
                    {

                        Guid newRecog = new Guid();
                        // Each recog tied to the source track is copied under a fresh recog GUID
                        // and linked to guidTrackNew, so the copies point at the copied track
                        // rather than at the original. ret keeps only the most recent recog copy's
                        // code.
                        ret = copyRecogTo(guidNoteSrc, guidPageSrc, data.Recogs[i].ID, guidNoteDest, guidPageDest, out newRecog, guidTrackNew);

                    }
                }
                if (ret == ePBCtrlReturn.S_OK)
                {
                    // CopyFile copies the track file into the destination page folder under
                    // guidTrackNew. File.Copy without overwrite throws when that name already
                    // exists, and CopyFile turns this into S_ReadWriteFailed.
                    ret = CopyFile(guidNoteSrc, guidPageSrc, guidTrackSrc, guidNoteDest, guidPageDest, guidTrackNew);
                }
                //updatenote time
                if (ret == ePBCtrlReturn.S_OK)
                {
                    ret = updateNoteTime(guidNoteDest);
                }
                return ret;
            }
            catch (System.Exception copyerr)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "Copy fail:" + copyerr.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }
        }

        /// <summary>取得指定PAGE的所有辨識清單</summary>
        /// <param name="guidNote">指定的筆記guid</param>
        /// <param name="guidPage">指定的PAGE guid</param>
        /// <param name="recogs">辨識過的資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getRecogsInfo(Guid guidNote, Guid guidPage, out PBRecogsInfo recogs)
        {


            // Same in-memory filtering as getPagesInfo, using CheckRecogFormatOK on each recog ID;
            // the list on disk is left as it was.
            ePBCtrlReturn ret = ReadRecogs(guidNote.ToString(), guidPage.ToString(), out recogs);
            if (ret == ePBCtrlReturn.S_OK && recogs != null)
            {
                for (int i = 0; i < recogs.Recogs.Count; i++)
                {
                    if (!CheckRecogFormatOK(guidNote, guidPage, recogs.Recogs[i].ID))
                    {
                        recogs.Recogs.RemoveAt(i);
                        i--;
                    }
                }             //保留正確結果
            }
            return ret;
        }

        /// <summary>新增指定PASE的辨識資訊</summary>
        /// <param name="guidNote">指定的筆記guid</param>
        /// <param name="guidPage">指定的PAGE guid</param>
        /// <param name="aRecog">辨識資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn addRecog(Guid guidNote, Guid guidPage, WNBRecogResult aRecog)
        {
            try
            {
                // A recog lives in its own folder under the page folder, named by its ID.
                // creatFolder returns S_FALSE when that folder already exists, or S_FileNotFind
                // when the page folder is missing, and either code ends the call.
                ePBCtrlReturn ret = creatFolder(guidNote.ToString(), guidPage.ToString(), aRecog.ID.ToString());
                if (ret != ePBCtrlReturn.S_OK)
                {
                    return ret;
                }
                ret = WriteRecog(guidNote.ToString(), guidPage.ToString(), aRecog);
                if (ret == ePBCtrlReturn.S_OK)
                {
                    ret = updateNoteTime(guidNote);
                    PBRecogsInfo data = null;
                    ret = ReadRecogs(guidNote.ToString(), guidPage.ToString(), out data);
                    if (ret != ePBCtrlReturn.S_OK)
                    {
                        return ret;
                    }
                    // The list entry holds only ID and BelongTrackID. CropImageFile is not filled
                    // here, whereas the copy and move paths fill it through
                    // GetDefaultCropFileName.
                    WNBRecogBase newrecog = new WNBRecogBase();
                    newrecog.ID = aRecog.ID;
                    newrecog.BelongTrackID = aRecog.BelongTrackID;
                    data.Recogs.Add(newrecog);
                    ret = WriteRecogs(guidNote.ToString(), guidPage.ToString(), data);
                }
                return ret;
            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message); ;
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤


            }

        }


        /// <summary>刪除指定PAGE的辨識資訊</summary>
        /// <param name="guidNote">指定的筆記guid</param>
        /// <param name="guidPage">指定的PAGE guid</param>
        /// <param name="guidRecog">辨識資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn deleteRecog(Guid guidNote, Guid guidPage, Guid guidRecog)
        {
            // The reverse order of deletePage: the folder goes first, and the list changes only
            // after that succeeds. A missing folder (S_FileNotFind) leaves the list untouched.
            ePBCtrlReturn ret = deleteFolder(guidNote.ToString(), guidPage.ToString(), guidRecog.ToString());
            if (ret != ePBCtrlReturn.S_OK)
            {
                return ret;
            }

            PBRecogsInfo data = null;
            // Only the first entry with this ID is removed; with no match, the list is written
            // back as read.
            ret = ReadRecogs(guidNote.ToString(), guidPage.ToString(), out data);
            for (int i = 0; i < data.Recogs.Count; i++)
            {
                if (data.Recogs[i].ID == guidRecog)
                {
                    data.Recogs.RemoveAt(i);
                    break;
                }
            }
            ret = WriteRecogs(guidNote.ToString(), guidPage.ToString(), data);
            if (ret == ePBCtrlReturn.S_OK)
            {
                ret = updateNoteTime(guidNote);
            }
            return ret;
        }

        /// <summary>修改指定PAGE的辨識資訊</summary>
        /// <param name="guidNote">指定的筆記guid</param>
        /// <param name="guidPage">指定的PAGE guid</param>
        /// <param name="aRecog">辨識資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn setRecog(Guid guidNote, Guid guidPage, WNBRecogResult aRecog)
        {
            try
            {
                ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
                // Only the recog's own data is rewritten; its list entry, including BelongTrackID,
                // is left as it was.
                if (aRecog != null)
                {
                    ret = WriteRecog(guidNote.ToString(), guidPage.ToString(), aRecog);
                    if (ret == ePBCtrlReturn.S_OK)
                    {
                        ret = updateNoteTime(guidNote);
                    }
                    return ret;
                }
                else
                {
                    return ePBCtrlReturn.S_InvalidParameter;
                }

            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;  // error
            }

        }

        /// <summary>取得指定PAGE的辨識資訊</summary>
        /// <param name="guidnote">指定的筆記guid</param>
        /// <param name="guidpage">指定的PAGE guid</param>
        /// <param name="guidRecog">欲擷取的辨識</param>
        /// <param name="aRecog">辨識資訊</param>
        /// <returns>執行結果代碼</returns>
        public ePBCtrlReturn getRecog(Guid guidnote, Guid guidpage, Guid guidRecog, out WNBRecogResult aRecog)
        {
            // Same pattern as getNote: the out value is cleared first, and an exception becomes
            // S_ErrorSetting with aRecog null.
            aRecog = null;
            try
            {
                return ReadRecog(guidnote.ToString(), guidpage.ToString(), guidRecog.ToString(), out aRecog);
            }
            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;  // 異常錯誤


            }
        }
        /// <summary>將一個辨識資訊搬遷到指定的筆記與PAGE</summary>
        /// <param name="guidNoteSrc">原始的筆記</param>
        /// <param name="guidPageSrc">原始的PAGE</param>
        /// <param name="guidRecogSrc">原始的辨識資訊</param>
        /// <param name="guidNoteDest">目的地的筆記</param>
        /// <param name="guidPageDest">目的地的PAGE</param>
        /// <param name="guidRecogNew">複製後的辨識類別</param>
        /// <returns></returns>
        public ePBCtrlReturn cutRecogTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidRecogSrc, Guid guidNoteDest, Guid guidPageDest, out Guid guidRecogNew, int? iDestIndexStart = null)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            // Moving to the same note and page returns S_FALSE, and guidRecogNew is the source ID
            // in every case because moves keep GUIDs.
            if (guidNoteSrc == guidNoteDest && guidPageSrc == guidPageDest)
            {
                guidRecogNew = guidRecogSrc;
                return ePBCtrlReturn.S_FALSE; //使用 changePageIndex() 交換順序
            }
            guidRecogNew = guidRecogSrc;
            ret = moveRecog(guidNoteSrc, guidPageSrc, guidRecogSrc, guidNoteDest, guidPageDest, null);
            if (ret == ePBCtrlReturn.S_OK)
            {
                ret = updateNoteTime(guidNoteSrc);
                ret = updateNoteTime(guidNoteDest);
            }
            return ret;
        }
        /// <summary>將一個辨識資訊複製到指定的筆記與PAGE</summary>
        /// <param name="guidNoteSrc">原始的筆記</param>
        /// <param name="guidPageSrc">原始的PAGE</param>
        /// <param name="guidRecogSrc">原始的辨識資訊</param>
        /// <param name="guidNoteDest">目的地的筆記</param>
        /// <param name="guidPageDest">目的地的PAGE</param>
        /// <param name="guidRecogNew">複製後的辨識類別</param>
        /// <returns></returns>
        public ePBCtrlReturn copyRecogTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidRecogSrc, Guid guidNoteDest, Guid guidPageDest, out Guid guidRecogNew, Guid guidTrackNew, int? iDestIndexStart = null)
        {
            // The new recog GUID is chosen first and goes back to the caller even when the copy
            // fails.
            guidRecogNew = Guid.NewGuid();

            try
            {
                ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
                string strOldPath = m_strFilePath + guidNoteSrc + "\\" + guidPageSrc.ToString() + "\\" + guidRecogSrc.ToString();
                // The whole recog folder is copied recursively to the destination page under the
                // new GUID; the destination page folder has to exist for that path to be valid.
                ret = CopyDirectory(strOldPath, m_strFilePath + guidNoteDest + "\\" + guidPageDest.ToString() + "\\" + guidRecogNew.ToString());
                // The code from CopyDirectory is overwritten here, so the returned code reflects
                // the list update; the new entry is linked to guidTrackNew.
                ret = resetRecogSubElementsID(guidNoteDest, guidPageDest, guidRecogNew, guidTrackNew, iDestIndexStart);
                //add Recog
                if (ret == ePBCtrlReturn.S_OK)
                {
                    ret = updateNoteTime(guidNoteDest);
                }
                return ret;
            }
            catch (System.Exception copyerr)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "Copy fail:" + copyerr.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }
        }

        /// <summary>
        /// Builds the list entry for a copied recog from its new ID, its owning track and a crop
        /// file name from GetDefaultCropFileName for the destination note and page, then writes the
        /// destination recog list.
        /// </summary>
        private ePBCtrlReturn resetRecogSubElementsID(Guid guidnoteDest, Guid guidpageDest, Guid newguid, Guid newTrack, int? iDestIndexStart = null)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.S_OK;
            WNBRecogBase newTrackrecog = new WNBRecogBase();
            newTrackrecog.ID = newguid;
            newTrackrecog.BelongTrackID = newTrack;
            newTrackrecog.CropImageFile = newTrackrecog.GetDefaultCropFileName(guidnoteDest, guidpageDest);
            PBRecogsInfo track = null;
            ret = getRecogsInfo(guidnoteDest, guidpageDest, out track);
            if (ret == ePBCtrlReturn.S_OK)
            {
                // A null index appends. An index larger than the list makes Insert throw
                // ArgumentOutOfRangeException, which copyRecogTo catches and reports as
                // S_ErrorSetting.
                if (!iDestIndexStart.HasValue)
                {
                    track.Recogs.Add(newTrackrecog);
                }
                else
                {
                    track.Recogs.Insert(iDestIndexStart.Value, newTrackrecog);
                }
                ret = WriteRecogs(guidnoteDest.ToString(), guidpageDest.ToString(), track);
            }
            return ret;
        }

        /// <summary>
        /// Moves the recog folder keeping its GUID. The entry is then removed from the source list,
        /// with CropImageFile recomputed for the destination, and placed in the destination list at
        /// the given index, or appended. BelongTrackID is kept as it was. If the folder move fails,
        /// neither list is touched.
        /// </summary>
        private ePBCtrlReturn moveRecog(Guid guidnoteSrc, Guid guidpageSrc, Guid guidRecogSrc, Guid guidnoteDest, Guid guidpageDest, int? iDestIndexStart = null)
        {
            ePBCtrlReturn dirresult = ePBCtrlReturn.S_OK;//預設複製成功
            PBRecogsInfo pages = null;

            //複製
            string strnewPath = m_strFilePath + guidnoteSrc + "\\" + guidpageSrc + "\\" + guidRecogSrc;
            dirresult = MoveDirectory(strnewPath, m_strFilePath + guidnoteDest + "\\" + guidpageDest + "\\" + guidRecogSrc);
            if (dirresult == ePBCtrlReturn.S_OK)
            {
                dirresult = ReadRecogs(guidnoteSrc.ToString(), guidpageSrc.ToString(), out pages);
                if (dirresult == ePBCtrlReturn.S_OK)
                {
                    WNBRecogBase existedRecog = null;
                    for (int i = 0; i < pages.Recogs.Count; i++)
                    {
                        if (pages.Recogs[i].ID == guidRecogSrc)
                        {
                            existedRecog = pages.Recogs[i];
                            existedRecog.ID = guidRecogSrc;
                            existedRecog.CropImageFile = existedRecog.GetDefaultCropFileName(guidnoteDest, guidpageDest);
                            pages.Recogs.RemoveAt(i);
                            break;
                        }
                    }
                    // The code from the source list write is overwritten by the destination read,
                    // so only that read decides whether the destination list is updated.
                    dirresult = WriteRecogs(guidnoteSrc.ToString(), guidpageSrc.ToString(), pages);
                    PBRecogsInfo Destrecogs = null;
                    dirresult = ReadRecogs(guidnoteDest.ToString(), guidpageDest.ToString(), out Destrecogs);
                    if (dirresult == ePBCtrlReturn.S_OK)
                    {
                        if (iDestIndexStart.HasValue)
                        {
                            Destrecogs.Recogs.Insert(iDestIndexStart.Value, existedRecog);
                        }
                        else
                        {
                            Destrecogs.Recogs.Add(existedRecog);
                        }
                        // The code from the destination WritePages is not kept; the method returns
                        // the code from the destination read.
                        WriteRecogs(guidnoteDest.ToString(), guidpageDest.ToString(), Destrecogs);

                    }

                }
            }


            return dirresult;
        }
        /// <summary>更名資料夾或檔案名稱</summary>
        /// <param name="strNewname">要變更的資料夾或檔案名稱</param>
        /// <param name="strNodeID">若是要修改筆記所在的資料夾，輸入要更改名稱的資料夾的名字</param>
        /// <param name="strPageID">若是要修改Page 則輸入所屬的Note(null：不是)</param>
        /// <param name="strRecogID">若是要修改Recog，則輸入所屬的page(null:不是)</param>
        /// <returns></returns>
        private ePBCtrlReturn renameFolder(string strNewname, string strNodeID, string strPageID = null, string strRecogID = null)
        {
            string oldpath = "";
            string newpath = "";
            if (strPageID == null)
            {
                oldpath = m_strFilePath + strNodeID;
                newpath = m_strFilePath + strNewname;
            }
            else if (strRecogID == null)
            {
                oldpath = m_strFilePath + strNodeID + "\\" + strPageID;
                newpath = m_strFilePath + strNodeID + "\\" + strNewname;
            }
            else
            {
                oldpath = m_strFilePath + strNodeID + "\\" + strPageID + "\\" + strRecogID;
                newpath = m_strFilePath + strNodeID + "\\" + strPageID + "\\" + strNewname;
            }
            try
            {
                // Directory.Move throws when the target exists or the source is missing. That
                // message goes to the console, not to WSLog, and comes back as S_ErrorSetting.
                System.IO.Directory.Move(oldpath, newpath);
                return ePBCtrlReturn.S_OK;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }
        }
        /// <summary>更名資料夾或檔案名稱</summary>
        /// <param name="strPath">修改指定資料夾下面的某個檔案或資料夾名稱</param>
        /// <param name="strOldname">要變更的資料夾或檔案名稱</param>
        /// <param name="strNewname">變更後的名稱</param>
        /// <returns></returns>
        public ePBCtrlReturn renameFolderPath(string strPath, string strOldname, string strNewname)
        {
            try
            {
                // strPath is joined to both names by plain concatenation, so it must end with a
                // separator; the target name must not exist yet.
                System.IO.Directory.Move(strPath + strOldname, strPath + strNewname);
                return ePBCtrlReturn.S_OK;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }
        }

        /// <summary>刪除資料夾</summary>
        /// <param name="strNodeID">若是要刪除筆記所在的資料夾，輸入要刪除的資料夾的名字</param>
        /// <param name="strPageID">若是要刪除Page 則輸入所屬的Note(null：不是)</param>
        /// <param name="strRecogID">若是要刪除Recog，則輸入所屬的page(null:不是)</param>
        /// <returns></returns>
        private ePBCtrlReturn deleteFolder(string strNodeID, string strPageID = null, string strRecogID = null, EventCopyProgressChange onDelete = null)
        {

            // Uses the same three-level path rule as renameFolder, and a missing folder gives
            // S_FileNotFind without deleting anything.
            try
            {
                if (strPageID == null)
                {
                    string deletePath = m_strFilePath + strNodeID;
                    if (System.IO.Directory.Exists(deletePath))
                    {
                        // Only the note-level branch passes onDelete on; page and recog deletes
                        // report no progress.
                        DeleteDirectory(deletePath, onDelete);
                        return ePBCtrlReturn.S_OK;
                    }
                    return ePBCtrlReturn.S_FileNotFind;
                }

                else if (strRecogID == null)
                {
                    string deletePath = m_strFilePath + strNodeID + "\\" + strPageID;
                    if (System.IO.Directory.Exists(deletePath))
                    {
                        DeleteDirectory(deletePath);
                        return ePBCtrlReturn.S_OK;
                    }
                    return ePBCtrlReturn.S_FileNotFind;
                }

                else
                {
                    string deletePath = m_strFilePath + strNodeID + "\\" + strPageID + "\\" + strRecogID;

                    if (System.IO.Directory.Exists(deletePath))
                    {
                        DeleteDirectory(deletePath);
                        return ePBCtrlReturn.S_OK;
                    }
                    return ePBCtrlReturn.S_FileNotFind;
                }

            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }
        }
        /// <summary>指定資料夾下面刪除某個檔案或者資料夾</summary>
        /// <param name="strPath">指定的資料夾</param>
        /// <param name="strName">要刪除的檔案或資料夾 </param>
        /// <returns></returns>
        public ePBCtrlReturn deleteFolderPath(string strPath, string strName)
        {
            // Only directories are handled: Directory.Exists is false for a plain file, so a file
            // of that name gives S_FileNotFind and stays on disk.
            if (Directory.Exists(strPath + strName))
            {
                try
                {
                    DeleteDirectory(strPath + strName);
                    return ePBCtrlReturn.S_OK;
                }
                catch (System.Exception authExc)
                {
                    WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                    return ePBCtrlReturn.S_ErrorSetting;
                }
            }
            else
            {
                return ePBCtrlReturn.S_FileNotFind;
            }

        }

        /// <summary>建立檔案</summary>
        /// <param name="strNodeID">輸入要建立的前置檔改</param>
        /// <param name="strPageID">輸入要建立的檔案 若NULL：則表示不是</param>
        /// <param name="strRecogID">輸入要建立的辨識資料夾 若NULL：則表示不是</param>
        /// <returns></returns>
        private ePBCtrlReturn creatFolder(string strNodeID, string strPageID = null, string strRecogID = null)
        {

            // Uses the same three-level path rule as renameFolder. At each level the parent (root,
            // note folder or page folder) must already exist, or S_FileNotFind comes back. An
            // existing target gives S_FALSE, which addNote, addPage and addRecog treat as failure,
            // and a newly made folder gives S_OK.
            try
            {
                if (strPageID == null)
                {
                    string srcPath = m_strFilePath;
                    if (System.IO.Directory.Exists(srcPath))
                    {
                        srcPath += strNodeID;

                        if (System.IO.Directory.Exists(srcPath))
                        {  //已經存在計算數量
                            return ePBCtrlReturn.S_FALSE;

                        }
                        else
                        {

                            DirectoryInfo di = System.IO.Directory.CreateDirectory(srcPath);
                            if (di.Exists)
                            {
                                // Only the note level re-checks after creation. It polls
                                // Directory.Exists up to five times, 50 ms apart, before giving up
                                // with S_FileNotFind.
                                for (int i = 0; i < 5; i++)
                                {
                                    if (System.IO.Directory.Exists(srcPath))
                                        return ePBCtrlReturn.S_OK;
                                    Thread.Sleep(50);
                                }

                                return ePBCtrlReturn.S_FileNotFind;
                            }
                            else
                            {
                                return ePBCtrlReturn.S_FileNotFind;
                            }

                        }
                    }
                    else
                    {
                        return ePBCtrlReturn.S_FileNotFind;
                    }

                }

                else if (strRecogID == null)
                {
                    string srcPath = m_strFilePath + strNodeID + "\\";
                    if (System.IO.Directory.Exists(srcPath))
                    {
                        srcPath += strPageID;

                        //check exisit
                        if (System.IO.Directory.Exists(srcPath))
                            return ePBCtrlReturn.S_FALSE;    //已經存在計算數量

                        //path not exsite
                        DirectoryInfo di = System.IO.Directory.CreateDirectory(srcPath);
                        // At the page and recog levels, the DirectoryInfo returned by
                        // CreateDirectory decides the result, with no polling.
                        if (di.Exists)
                        {
                            return ePBCtrlReturn.S_OK;
                        }
                        //create fail
                        return ePBCtrlReturn.S_FileNotFind;

                    }
                    return ePBCtrlReturn.S_FileNotFind;// creatpage

                }

                else
                {
                    //creatRecord
                    string srcPath = m_strFilePath + strNodeID + "\\" + strPageID + "\\";
                    if (System.IO.Directory.Exists(srcPath))
                    {

                        srcPath += strRecogID;
                        //check exisit
                        if (System.IO.Directory.Exists(srcPath))
                            return ePBCtrlReturn.S_FALSE;    //已經存在計算數量

                        //path not exsite
                        DirectoryInfo di = System.IO.Directory.CreateDirectory(srcPath);
                        if (di.Exists)
                        {
                            return ePBCtrlReturn.S_OK;
                        }
                        //create fail
                        return ePBCtrlReturn.S_FileNotFind;
                    }
                    return ePBCtrlReturn.S_FileNotFind;
                }
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }
        }

        /// <summary>
        /// Uses the same three-level path rule as renameFolder and returns Directory.Exists for the
        /// chosen path; copyPageTo polls it while waiting for a new page folder.
        /// </summary>
        private bool IsFolderExist(string strNodeID, string strPageID = null, string strRecogID = null)
        {
            if (strPageID == null)
            {
                string srcPath = m_strFilePath + strNodeID;
                if (System.IO.Directory.Exists(srcPath))
                {
                    return true;
                }

                return false;
            }

            else if (strRecogID == null)
            {
                string srcPath = m_strFilePath + strNodeID + "\\" + strPageID;
                if (System.IO.Directory.Exists(srcPath))
                {
                    return true;
                }
                return false;
            }
            else
            {
                string srcPath = m_strFilePath + strNodeID + "\\" + strPageID + "\\" + strRecogID;
                if (System.IO.Directory.Exists(srcPath))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Recursively copies every file and subfolder of strSrcPath into strDestPath, keeping
        /// names. Each nested call catches and logs its own errors.
        /// </summary>
        private ePBCtrlReturn CopyDirectory(string strSrcPath, string strDestPath)
        {
            try
            {

                DirectoryInfo dir = new DirectoryInfo(strSrcPath);

                System.IO.Directory.CreateDirectory(strDestPath);
                foreach (FileSystemInfo file in dir.GetFileSystemInfos())
                {
                    string destName = System.IO.Path.Combine(strDestPath, file.Name);
                    if (file is System.IO.FileInfo)
                    {                 //判断是否文件                            
                        // File.Copy without overwrite throws when the destination file exists, so
                        // copying onto a folder that already holds the same names ends in
                        // S_ErrorSetting.
                        System.IO.File.Copy(file.FullName, destName);//复制文件 
                    }
                    else
                    {                                                //否则递归调用复制子文件夹 
                        System.IO.Directory.CreateDirectory(destName);
                        CopyDirectory(file.FullName, destName);
                    }
                }
                // After the copy, it waits up to five 50 ms sleeps for strDestPath to be visible
                // and then returns S_OK either way.
                int count = 0;
                while (!System.IO.Directory.Exists(strDestPath))
                {
                    Thread.Sleep(50);
                    count++;
                    if (count == 5)//Try 5 times 
                        break;
                }

                return ePBCtrlReturn.S_OK;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }

        }

        /// <summary>
        /// Copies note SrcNoteID into a new folder DestNoteID, with fresh GUIDs below it. Files
        /// directly in the note folder are copied as they are. Each subfolder whose name matches a
        /// page in the source page list becomes a page folder with a new GUID, and other subfolders
        /// are skipped. Inside each page, track files get new GUIDs, other files keep their names,
        /// and listed recog folders get new GUIDs. The copy's page, track and recog lists are then
        /// rebuilt in source order.
        /// </summary>
        private ePBCtrlReturn CopyNoteDirectory(string strPath, Guid SrcNoteID, Guid DestNoteID, ref EventCopyProgressChange onCopy)
        {

            try
            {

                DirectoryInfo dir = new DirectoryInfo(strPath + SrcNoteID.ToString());
                System.IO.Directory.CreateDirectory(strPath + DestNoteID.ToString());
                // Each entry pairs a copied page's index in the source list with its new GUID.
                // Folders are visited in file-system order, so the index is what restores the
                // source order later.
                var listPageGuid = new List<Tuple<int, Guid>>();
                WNBPagesInfo pages = null;
                // The filtered source list from getPagesInfo decides which page folders are
                // copied, so a page failing CheckPageFormatOK is left out of the copy.
                getPagesInfo(SrcNoteID, out pages);
                int copycount = 0;
                bool bfirst = true;
                foreach (FileSystemInfo file in dir.GetFileSystemInfos())
                {
                    if (file is System.IO.FileInfo)
                    {                 //判断是否文件                            

                        // Files directly in the note folder are copied byte for byte; the page
                        // list of the copy is set by the WritePages call at the end.
                        string destName = System.IO.Path.Combine(strPath + DestNoteID.ToString(), file.Name);
                        System.IO.File.Copy(file.FullName, destName);//复制文件 
                    }
                    else
                    {
                        //else copy chid file
                        for (int i = 0; i < pages.Pages.Count; i++)
                        {
                            // Matches the subfolder name against each listed page's GUID string;
                            // the break at the end means each subfolder becomes at most one copied
                            // page.
                            if (pages.Pages[i].ID.ToString() == file.Name)
                            {

                                // Progress is counted only when a callback exists. The first page
                                // sends START, the last sends COMPLETE, and the rest send RUNNING.
                                // With 3 pages: START 1/3, RUNNING 2/3, COMPLETE 3/3. A single
                                // page sends COMPLETE 1/1.
                                if (onCopy != null)
                                {
                                    ProgressChangeArgs arg = new ProgressChangeArgs();
                                    arg.iCurrent = copycount + 1;
                                    arg.iTotal = pages.Pages.Count;
                                    if (bfirst && pages.Pages.Count > 1)
                                    {
                                        arg.eProgMsg = eProgressMsg.PROGRESSMSG_START;
                                        bfirst = false;
                                    }
                                    else if (copycount == pages.Pages.Count - 1)
                                    {
                                        arg.eProgMsg = eProgressMsg.PROGRESSMSG_COMPLETE;
                                    }
                                    else
                                    {
                                        arg.eProgMsg = eProgressMsg.PROGRESSMSG_RUNNING;
                                    }
                                    onCopy(this, arg);
                                    copycount++;
                                }


                                // Each copied page gets its own new GUID folder inside the new
                                // note.
                                Guid newPageID = Guid.NewGuid();
                                string strnewPath = System.IO.Path.Combine(strPath + DestNoteID.ToString(), newPageID.ToString());
                                System.IO.Directory.CreateDirectory(strnewPath);
                                listPageGuid.Add(new Tuple<int, Guid>(i, newPageID));




                                PBRecogsInfo recogs = null;
                                getRecogsInfo(SrcNoteID, pages.Pages[i].ID, out recogs);

                                WNBTracksInfo trackInfo = null;
                                getTracksInfo(SrcNoteID, pages.Pages[i].ID, out trackInfo);

                                DirectoryInfo subdir = new DirectoryInfo(strPath + SrcNoteID.ToString() + "\\" + pages.Pages[i].ID.ToString());



                                // listRecogGuid keeps (source index, owning track's old GUID, new
                                // recog GUID) and listTrackGuid keeps (source index, old track
                                // GUID, new track GUID). The shared old track GUID is the key that
                                // links each copied recog to its copied track.
                                var listRecogGuid = new List<Tuple<int, Guid, Guid>>();
                                var listTrackGuid = new List<Tuple<int, Guid, Guid>>();


                                foreach (FileSystemInfo subfile in subdir.GetFileSystemInfos())
                                {
                                    if (subfile is System.IO.FileInfo)
                                    {
                                        // Track files are recognised by TRACKEXTENNAME, and the
                                        // name without the extension must parse as a GUID.
                                        // Guid.Parse throws FormatException otherwise, which is
                                        // logged, and that file is not copied. A track file
                                        // missing from the source track list is still copied under
                                        // a new GUID but gets no list entry. A file whose name is
                                        // only the extension is skipped.
                                        if (subfile.Extension == TRACKEXTENNAME)
                                        {
                                            try
                                            {
                                                Guid newTrackGUID = Guid.NewGuid();
                                                if (subfile.Name.Length > subfile.Extension.Length)
                                                {
                                                    string strTrackGUID = subfile.Name.Substring(0, subfile.Name.Length - subfile.Extension.Length);
                                                    Guid oldTrackGUD = Guid.Parse(strTrackGUID);
                                                    for (int recogindex = 0; recogindex < trackInfo.Tracks.Count; recogindex++)
                                                    {
                                                        if (trackInfo.Tracks[recogindex].ID == oldTrackGUD)
                                                        {
                                                            listTrackGuid.Add(new Tuple<int, Guid, Guid>(recogindex, oldTrackGUD, newTrackGUID));
                                                        }
                                                    }

                                                    string destName = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + newPageID.ToString(), newTrackGUID + TRACKEXTENNAME);
                                                    System.IO.File.Copy(subfile.FullName, destName);//复制文件 
                                                }
                                            }
                                            catch (Exception copyerr)
                                            {
                                                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "track檔名不為guid格式" + copyerr.Message);
                                            }

                                        }
                                        else
                                        {
                                            // Files other than tracks keep their names in the new
                                            // page folder.
                                            string destName = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + newPageID.ToString(), subfile.Name);
                                            System.IO.File.Copy(subfile.FullName, destName);//复制文件 
                                        }

                                    }
                                    else
                                    {
                                        // A recog subfolder is copied only when its name matches
                                        // an ID in the source recog list; other subfolders of the
                                        // page are not copied.
                                        for (int recogindex = 0; recogindex < recogs.Recogs.Count; recogindex++)
                                        {
                                            if (recogs.Recogs[recogindex].ID.ToString() == subfile.Name)
                                            {

                                                Guid newRecogID = Guid.NewGuid();
                                                string strnewrecogPath = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + newPageID.ToString(), newRecogID.ToString());
                                                System.IO.Directory.CreateDirectory(strnewrecogPath);
                                                listRecogGuid.Add(new Tuple<int, Guid, Guid>(recogindex, recogs.Recogs[recogindex].BelongTrackID, newRecogID));
                                                DirectoryInfo recogdir = new DirectoryInfo(strPath + SrcNoteID.ToString() + "\\" + pages.Pages[i].ID.ToString() + "\\" + recogs.Recogs[recogindex].ID.ToString());
                                                foreach (FileSystemInfo recogfile in recogdir.GetFileSystemInfos())
                                                {
                                                    string strCropdestName = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + newPageID.ToString() + "\\" + newRecogID.ToString(), recogfile.Name);
                                                    // Only files directly inside a recog folder are
                                                    // copied; nested folders inside it are skipped.
                                                    if (recogfile is System.IO.FileInfo)
                                                    {
                                                        System.IO.File.Copy(recogfile.FullName, strCropdestName);//复制文件 
                                                    }

                                                }

                                                break;
                                            }
                                        }

                                    }
                                }


                                //recog information
                                PBRecogsInfo NewRecogs = null;
                                // Whatever getRecogsInfo returns for the new page is cleared and
                                // rebuilt from listRecogGuid, sorted by source index.
                                getRecogsInfo(DestNoteID, newPageID, out NewRecogs);
                                NewRecogs.Recogs.Clear();
                                if (listRecogGuid != null)
                                {
                                    listRecogGuid = listRecogGuid.OrderBy(page => page.Item1).ToList();
                                    for (int recogindex = 0; recogindex < listRecogGuid.Count; recogindex++)
                                    {
                                        WNBRecogBase newTrackrecog = new WNBRecogBase();
                                        newTrackrecog.ID =listRecogGuid[recogindex].Item3;
                                        // A recog whose owning track has no match in listTrackGuid
                                        // gets new Guid() as its BelongTrackID.
                                        Guid NewtrackID = new Guid();
                                        if (listTrackGuid != null)
                                        {
                                            for (int trackindex = 0; trackindex < listTrackGuid.Count; trackindex++)
                                            {
                                                if (listRecogGuid[recogindex].Item2 == listTrackGuid[trackindex].Item2)
                                                {
                                                    NewtrackID = listTrackGuid[trackindex].Item3;
                                                    break;
                                                }
                                            }
                                        }

                                        newTrackrecog.BelongTrackID = NewtrackID;
                                        newTrackrecog.CropImageFile = newTrackrecog.GetDefaultCropFileName(DestNoteID, newPageID);
                                        // An entry is kept only if CheckRecogFormatOK accepts the
                                        // copied recog folder.
                                        if (CheckRecogFormatOK(DestNoteID, newPageID, newTrackrecog.ID))
                                        {
                                            NewRecogs.Recogs.Add(newTrackrecog);
                                        }
                                    }
                                }
                                WriteRecogs(DestNoteID.ToString(), newPageID.ToString(), NewRecogs);


                                //track information
                                WNBTracksInfo NewtrackInfo = null;
                                // The track list is rebuilt in the same way, with each entry's
                                // BelongPageID set to the new page and only entries that pass
                                // CheckTrackFormatOK kept.
                                getTracksInfo(DestNoteID, newPageID, out NewtrackInfo);
                                NewtrackInfo.Tracks.Clear();
                                if (listTrackGuid != null)
                                {
                                    listTrackGuid = listTrackGuid.OrderBy(page => page.Item1).ToList();
                                    for (int trackindex = 0; trackindex < listTrackGuid.Count; trackindex++)
                                    {
                                        WNBTrackBase newtrack = new WNBTrackBase();
                                        newtrack.ID = listTrackGuid[trackindex].Item3;
                                        newtrack.BelongPageID = newPageID;
                                        if (CheckTrackFormatOK(DestNoteID, newPageID, newtrack.ID))
                                        {
                                            NewtrackInfo.Tracks.Add(newtrack);
                                        }
                                    }
                                }
                                WriteTracks(DestNoteID.ToString(), newPageID.ToString(), NewtrackInfo);
                                break;
                            }
                        }
                    }
                }


                // The copy's CreateTime and ModifyTime are set to now before the page list is
                // rebuilt; copyNoteTo sets both again afterwards.
                updateNoteTime(DestNoteID, true);
                getPagesInfo(DestNoteID, out pages);
                pages.Pages.Clear();
                if (listPageGuid!=null)
                {
                    // Sorting by source index restores page order. If folders were visited as page
                    // 2 and then page 0, the list [(2,g2),(0,g0)] becomes [(0,g0),(2,g2)]. Each
                    // entry's file names come from the default-name helpers for its new GUID, and
                    // pages failing CheckPageFormatOK are left out.
                    listPageGuid = listPageGuid.OrderBy(page => page.Item1).ToList();
                    for (int pageindex = 0; pageindex < listPageGuid.Count; pageindex++)
                    {
                        WNBPageBase newpage = new WNBPageBase();
                        newpage.BelongNoteID = DestNoteID;
                        newpage.ID = listPageGuid[pageindex].Item2;
                        newpage.PageFile = newpage.GetDefaultFileName();
                        newpage.PageResizeFile = newpage.GetDefaultResizeFileName();
                        newpage.PageThumbFile = newpage.GetDefaultThumbFileName();
                        if (CheckPageFormatOK(DestNoteID, listPageGuid[pageindex].Item2))
                        {
                            pages.Pages.Add(newpage);
                        }
                    }
                }
                WritePages(DestNoteID.ToString(), pages);

                return ePBCtrlReturn.S_OK;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "CopyNote Fail" + authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }

        }

        /// <summary>
        /// Copies a single page with the same page step as CopyNoteDirectory: a new folder
        /// NewPageID in DestNoteID, track files and recog folders under new GUIDs, then rebuilt
        /// recog and track lists. The new page is added to the destination page list, at iIndex or
        /// at the end, before those lists are written. The destination note's time is left to the
        /// caller.
        /// </summary>
        private ePBCtrlReturn CopyPageDirectory(string strPath, Guid SrcNoteID, Guid SrcPageID, Guid DestNoteID, Guid NewPageID, int? iIndex)
        {
            try
            {
                var listRecogGuid = new List<Tuple<int, Guid, Guid>>();
                var listTrackGuid = new List<Tuple<int, Guid, Guid>>();
                string strnewPath = System.IO.Path.Combine(strPath + DestNoteID.ToString(), NewPageID.ToString());
                System.IO.Directory.CreateDirectory(strnewPath);
                PBRecogsInfo recogs = null;
                getRecogsInfo(SrcNoteID, SrcPageID, out recogs);

                WNBTracksInfo trackInfo = null;
                getTracksInfo(SrcNoteID, SrcPageID, out trackInfo);
                DirectoryInfo subdir = new DirectoryInfo(strPath + SrcNoteID.ToString() + "\\" + SrcPageID.ToString());
                foreach (FileSystemInfo subfile in subdir.GetFileSystemInfos())
                {
                    if (subfile is System.IO.FileInfo)
                    {
                        if (subfile.Extension == TRACKEXTENNAME)
                        {
                            try
                            {
                                Guid newTrackGUID = Guid.NewGuid();
                                if (subfile.Name.Length > subfile.Extension.Length)
                                {
                                    string strTrackGUID = subfile.Name.Substring(0, subfile.Name.Length - subfile.Extension.Length);
                                    Guid oldTrackGUD = Guid.Parse(strTrackGUID);
                                    for (int recogindex = 0; recogindex < trackInfo.Tracks.Count; recogindex++)
                                    {
                                        if (trackInfo.Tracks[recogindex].ID == oldTrackGUD)
                                        {
                                            listTrackGuid.Add(new Tuple<int, Guid, Guid>(recogindex, oldTrackGUD, newTrackGUID));
                                            // Only the first list entry with this track GUID is
                                            // mapped.
                                            break;
                                        }
                                    }

                                    string destName = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + NewPageID.ToString(), newTrackGUID + TRACKEXTENNAME);
                                    System.IO.File.Copy(subfile.FullName, destName);//复制文件 
                                }
                            }
                            catch (Exception copyerr)
                            {
                                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "track檔名不為guid格式" + copyerr.Message);
                            }

                        }
                        else
                        {
                            string destName = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + NewPageID.ToString(), subfile.Name);
                            System.IO.File.Copy(subfile.FullName, destName);//复制文件 
                        }

                    }
                    else
                    {
                        for (int recogindex = 0; recogindex < recogs.Recogs.Count; recogindex++)
                        {
                            if (recogs.Recogs[recogindex].ID.ToString() == subfile.Name)
                            {

                                Guid newRecogID = Guid.NewGuid();
                                string strnewrecogPath = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + NewPageID.ToString(), newRecogID.ToString());
                                System.IO.Directory.CreateDirectory(strnewrecogPath);
                                listRecogGuid.Add(new Tuple<int, Guid, Guid>(recogindex, recogs.Recogs[recogindex].BelongTrackID, newRecogID));
                                DirectoryInfo recogdir = new DirectoryInfo(strPath + SrcNoteID.ToString() + "\\" + SrcPageID.ToString() + "\\" + recogs.Recogs[recogindex].ID.ToString());
                                foreach (FileSystemInfo recogfile in recogdir.GetFileSystemInfos())
                                {
                                    string strCropdestName = System.IO.Path.Combine(strPath + DestNoteID.ToString() + "\\" + NewPageID.ToString() + "\\" + newRecogID.ToString(), recogfile.Name);
                                    if (recogfile is System.IO.FileInfo)
                                    {
                                        System.IO.File.Copy(recogfile.FullName, strCropdestName);//复制文件 
                                    }

                                }

                                break;
                            }
                        }

                    }
                }

                //add page
                WNBPagesInfo destPages = null;
                // getPagesInfo filters the destination list, so entries failing CheckPageFormatOK
                // are dropped from disk when it is written back below.
                getPagesInfo(DestNoteID, out destPages);
                if (destPages != null)
                {
                    WNBPageBase newpage = new WNBPageBase();
                    newpage.ID = NewPageID;
                    newpage.BelongNoteID = DestNoteID;
                    newpage.PageFile = newpage.GetDefaultFileName();
                    newpage.PageResizeFile = newpage.GetDefaultResizeFileName();
                    newpage.PageThumbFile = newpage.GetDefaultThumbFileName();
                    // The new page is listed only if CheckPageFormatOK accepts the folder just
                    // copied.
                    if (CheckPageFormatOK(DestNoteID, NewPageID))
                    {
                        if (!iIndex.HasValue)
                        {
                            destPages.Pages.Add(newpage);
                        }
                        else
                        {
                            // An iIndex larger than the list makes Insert throw, which ends in
                            // S_ErrorSetting after the files are already copied.
                            destPages.Pages.Insert(iIndex.Value, newpage);
                        }
                    }
                }
                WritePages(DestNoteID.ToString(), destPages);

                //recog information
                PBRecogsInfo NewRecogs = null;
                // The new page's recog list is cleared and rebuilt from listRecogGuid in source
                // order, in the same way as in CopyNoteDirectory.
                getRecogsInfo(DestNoteID, NewPageID, out NewRecogs);
                NewRecogs.Recogs.Clear();
                if (listRecogGuid != null)
                {
                    listRecogGuid = listRecogGuid.OrderBy(page => page.Item1).ToList();
                    for (int recogindex = 0; recogindex < listRecogGuid.Count; recogindex++)
                    {
                        WNBRecogBase newTrackrecog = new WNBRecogBase();
                        newTrackrecog.ID = listRecogGuid[recogindex].Item3;
                        Guid newTrackID = new Guid();
                        if (listTrackGuid != null)
                        {
                            for (int trackindex = 0; trackindex < listTrackGuid.Count; trackindex++)
                            {
                                if (listRecogGuid[recogindex].Item2 == listTrackGuid[trackindex].Item2)
                                {
                                    newTrackID = listTrackGuid[trackindex].Item3;
                                    break;
                                }
                            }
                        }

                        newTrackrecog.BelongTrackID = newTrackID;
                        newTrackrecog.CropImageFile = newTrackrecog.GetDefaultCropFileName(DestNoteID, NewPageID);
                        if (CheckRecogFormatOK(DestNoteID, NewPageID, newTrackrecog.ID))
                        {
                            NewRecogs.Recogs.Add(newTrackrecog);
                        }
                    }
                }
                WriteRecogs(DestNoteID.ToString(), NewPageID.ToString(), NewRecogs);


                //track information
                WNBTracksInfo NewtrackInfo = null;
                getTracksInfo(DestNoteID, NewPageID, out NewtrackInfo);
                NewtrackInfo.Tracks.Clear();
                if (listTrackGuid != null)
                {
                    listTrackGuid = listTrackGuid.OrderBy(page => page.Item1).ToList();
                    for (int trackindex = 0; trackindex < listTrackGuid.Count; trackindex++)
                    {
                        WNBTrackBase newtrack = new WNBTrackBase();
                        newtrack.ID = listTrackGuid[trackindex].Item3;
                        newtrack.BelongPageID = NewPageID;
                        if (CheckTrackFormatOK(DestNoteID, NewPageID, newtrack.ID))
                        {
                            NewtrackInfo.Tracks.Add(newtrack);
                        }
                    }
                }
                WriteTracks(DestNoteID.ToString(), NewPageID.ToString(), NewtrackInfo);

                return ePBCtrlReturn.S_OK;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "CopyPage Fail" + authExc.Message);
                return ePBCtrlReturn.S_ErrorSetting;
            }

        }

        /// <summary>刪除資料夾</summary>
        public ePBCtrlReturn DeleteDirectory(string target_dir, EventCopyProgressChange onDelete = null)
        {
            // Deletes bottom-up. Files in target_dir are set to Normal attributes, since a
            // read-only file makes File.Delete throw, and then deleted. Each subfolder is removed
            // by a recursive call, and target_dir itself goes last with recursive false, which
            // needs it empty by then.
            try
            {



                int current = 0;
                bool bfirst = false;
                string[] child_files/*檔案*/ = Directory.GetFiles(target_dir);
                string[] child_dirs/*檔名*/ = Directory.GetDirectories(target_dir);
                if (onDelete != null)
                {
                    // The progress total is the number of direct subfolders. With none, no event
                    // is raised.
                    current = child_dirs.Length;
                    bfirst = true;
                }
                foreach (string img_name in child_files)
                {
                    File.SetAttributes(img_name, FileAttributes.Normal); // 重設 file 屬性
                    File.Delete(img_name);//刪除檔案
                }
                for (int i = 0; i < child_dirs.Length; i++)
                {
                    // Nested calls get no callback. A failure inside one is logged there, and the
                    // non-empty folder then makes Directory.Delete below throw, which returns
                    // S_ReadWriteFailed.
                    DeleteDirectory(child_dirs[i]);

                    if (onDelete != null)
                    {

                        ProgressChangeArgs arg = new ProgressChangeArgs();
                        arg.iCurrent = i + 1;
                        arg.iTotal = current;
                        // Uses the same START, RUNNING and COMPLETE rule as the copy. A single
                        // subfolder reports COMPLETE.
                        if (bfirst && current > 1)
                        {
                            arg.eProgMsg = eProgressMsg.PROGRESSMSG_START;
                            bfirst = false;
                        }
                        else if (i == current - 1)
                        {
                            arg.eProgMsg = eProgressMsg.PROGRESSMSG_COMPLETE;
                        }
                        else
                        {
                            arg.eProgMsg = eProgressMsg.PROGRESSMSG_RUNNING;
                        }
                        onDelete(this, arg);
                    }
                }
                Directory.Delete(target_dir, false);
                return ePBCtrlReturn.S_OK;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, "DeleteDirectory Fail" + authExc.Message);
                return ePBCtrlReturn.S_ReadWriteFailed;
            }
        }



        /// <summary>移動檔案夾</summary>
        /// <param name="strSrcPath">原本的檔案位置</param>
        /// <param name="strDestPath">新的檔案位置</param>
        /// <returns></returns>
        public ePBCtrlReturn MoveDirectory(string strSrcPath, string strDestPath)
        {
            try
            {
                // A full garbage collection runs, then a wait for it to finish, then another
                // collection, all before Directory.Move.
                GC.Collect();
                try { GC.WaitForFullGCComplete(); } catch (NotImplementedException) { } // not in Mono
                GC.Collect();
                // Directory.Move throws when the destination already exists or the source is
                // missing; the catch turns that into S_ReadWriteFailed.
                System.IO.Directory.Move(strSrcPath, strDestPath);
                int count = 0;
                // Waits up to five 50 ms sleeps for the destination to be visible, then returns
                // S_OK either way.
                while (!System.IO.Directory.Exists(strDestPath))
                {
                    Thread.Sleep(50);
                    count++;
                    if (count == 5)//Try 5 times 
                        break;
                }
                return ePBCtrlReturn.S_OK;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ReadWriteFailed;
            }




        }


        /// <summary>刪除清除資料</summary>
        /// <param name="strPath">指定刪除檔案的路徑</param>
        /// <param name="guidNote">要刪除的筆記</param>
        /// <param name="guidPage">指定的Page</param>
        /// <param name="guidTrack">指定刪除的Clip</param>
        /// <returns></returns>
        private ePBCtrlReturn DeleteFile(string strPath, Guid guidNote, Guid guidPage, Guid guidTrack)
        {          

            // Deletes only the track file named guidTrack plus TRACKEXTENNAME in the page folder
            // under strPath; S_FileNotFind comes back when it is absent.
            try
            {
                string strDeleteTrack = strPath + guidNote.ToString() + "\\" + guidPage.ToString() + "\\" + guidTrack.ToString() + TRACKEXTENNAME;
                if (System.IO.File.Exists(strDeleteTrack))
                {
                    System.IO.File.Delete(strDeleteTrack);
                    return ePBCtrlReturn.S_OK;
                }
                else
                {
                    return ePBCtrlReturn.S_FileNotFind;
                }
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ReadWriteFailed;
            }
        }


        /// <summary>
        /// Moves a track file between page folders, keeping its GUID name. File.Move throws when
        /// the source is missing or the destination exists, giving S_ReadWriteFailed.
        /// </summary>
        private ePBCtrlReturn MoveFile(Guid guidNoteSrc, Guid guidPageSrc, Guid guidNoteDest, Guid guidPageDest, Guid guidTrcak)
        {
            try
            {
                //src
                string strSrcTrack = m_strFilePath + guidNoteSrc.ToString() + "\\" + guidPageSrc.ToString() + "\\" + guidTrcak.ToString() + TRACKEXTENNAME;
                //dest
                string strDestTrack = m_strFilePath + guidNoteDest.ToString() + "\\" + guidPageDest.ToString() + "\\" + guidTrcak.ToString() + TRACKEXTENNAME;
                System.IO.File.Move(strSrcTrack, strDestTrack);
                return ePBCtrlReturn.S_OK;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ReadWriteFailed;
            }
        }

        /// <summary>
        /// Copies a track file into another page folder under guidNewTrack. File.Copy without
        /// overwrite throws when that name exists, giving S_ReadWriteFailed.
        /// </summary>
        private ePBCtrlReturn CopyFile(Guid guidNoteSrc, Guid guidPageSrc, Guid guidTrcakSrc, Guid guidNoteDest, Guid guidPageDest, Guid guidNewTrack)
        {
            try
            {
                //src
                string strSrcTrack = m_strFilePath + guidNoteSrc.ToString() + "\\" + guidPageSrc.ToString() + "\\" + guidTrcakSrc.ToString() + TRACKEXTENNAME;
                //dest
                string strDestTrack = m_strFilePath + guidNoteDest.ToString() + "\\" + guidPageDest.ToString() + "\\" + guidNewTrack.ToString() + TRACKEXTENNAME;
                System.IO.File.Copy(strSrcTrack, strDestTrack);
                return ePBCtrlReturn.S_OK;
            }

            catch (System.Exception authExc)
            {
                WSLog.WriteLog(m_enobj, "PBManager", LOG_LEVEL.LOG_ERROR, authExc.Message);
                return ePBCtrlReturn.S_ReadWriteFailed;
            }
        }
        
        #endregion
        #region[監控模式]
        #region [EventCopyProgressChange ProgressArgs]
        /// <summary>
        /// 進度條顯示事件參數定義類別..
        /// </summary>
        public class ProgressChangeArgs : EventArgs
        {
            #region properties
            /// <summary>
            /// eProgMsg is START, RUNNING or COMPLETE as chosen by the copy and delete loops.
            /// iCurrent counts from 1, and iTotal is the number of listed pages for a copy or of
            /// direct subfolders for a delete.
            /// </summary>
            public eProgressMsg eProgMsg;
            public int iCurrent;
            public int iTotal;
            #endregion properties
            #endregion [Delegate EventProgressChange ProgressArgs]
        }
        /// <summary>
        /// Shared by copyNoteTo's onCopy and deleteNote's onDelete; the sender passed is this
        /// manager instance.
        /// </summary>
        public delegate void EventCopyProgressChange(object sender, ProgressChangeArgs e);
       

        /// <summary>當進度條發生變化時呼叫的事件，請實做此事件...
        /// 進度變化事件，你必須實作此事件</summary>
        public event EventCopyProgressChange OnPercentageChanged;
        #endregion [監控模式]

    }
    

}
