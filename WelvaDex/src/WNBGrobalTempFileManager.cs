/*
 * Stores notes, pages, pen or erase tracks and recognition results under a temporary folder
 * through one WNPBManager built on that folder path. Almost every method forwards its arguments
 * and returns the manager's ePBCtrlReturn code unchanged; addNote alone turns exceptions into a
 * logged error code. moveTempNoteToFilePath hands a finished note over to the global file system
 * by renaming its folder and then moving it. clearNotes deletes every stored note one by one.
 */
using System;
using WNBaseObject;
using WNBUtility;
using SOLTEREX;
using Google.ProtocolBuffers;

namespace WelvaDex
{
    public sealed class WNBGrobalTempFileManager : WNBGrobalFileManagerBase
    {
        /// <summary>
        /// The inherited path, environment and WNPBManager fields are set here, and every later
        /// call goes through that manager, so the path given here decides where all data is read
        /// and written.
        /// </summary>
        public WNBGrobalTempFileManager(string strFilePath, EnviObj Enobj)
        {
            m_strFilePath = strFilePath;
            m_enobj = Enobj;
            m_pbManager = new WNPBManager(m_strFilePath, m_enobj);
        }
        #region Note(record)
        public ePBCtrlReturn getNote(Guid guidNote, out WNBNote aNote)
        {
            return m_pbManager.getNote(guidNote,out aNote);
        }
        /// <summary>
        /// Exceptions thrown while adding are logged at error level under the "GTmpFile" tag and
        /// reported as eFSCtrl_Exp instead of reaching the caller.
        /// </summary>
        public ePBCtrlReturn addNote(WNBNote addNote)
        {
            try
            {
                return m_pbManager.addNote(addNote);
            }
            catch (Exception ex)
            {
                WSLog.WriteLog(m_enobj, "GTmpFile", LOG_LEVEL.LOG_ERROR, ex.Message);
                return ePBCtrlReturn.eFSCtrl_Exp;
            }
        }
        public ePBCtrlReturn setNote(WNBNote aNote)
        {
            return m_pbManager.setNote(aNote);
        }
        public ePBCtrlReturn deleteNote(Guid guidNote)
        {
            return m_pbManager.deleteNote(guidNote);

        }
        //copy path temp to grobal and rename note file path
        public ePBCtrlReturn moveTempNoteToFilePath(Guid guidNote)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.eCtrl_Success;
            // The note folder is named after the note's GUID; the suffix marks the renamed folder,
            // and the same name is used at both the temporary and the global location.
            String strTempTargetPath = guidNote.ToString() + TEMPEXTENDNAME;
            //1. rename note path match strTempTargetPath
            ret = m_pbManager.renameFolderPath(this.m_strFilePath, guidNote.ToString(), strTempTargetPath);
            // The move runs only after a successful rename, so a failed rename returns its own
            // code and leaves the folder where it is.
            if (ret == ePBCtrlReturn.eCtrl_Success) //ok so move file path to grobal right now
            {
                // Source and target are built by plain string concatenation, so both base paths
                // need a trailing directory separator.
                ret = m_pbManager.MoveDirectory(this.m_strFilePath + strTempTargetPath, 
                    WNSystem.GetSystem().GetGrobalFileSystem().FilePath + strTempTargetPath);
            }
            return ret;
        }

        public ePBCtrlReturn clearNotes()
        {
            WNBNotes aNotes = null;
            ePBCtrlReturn ret = m_pbManager.getNotes(out aNotes);
            for (int i = 0; i < aNotes.Notes.Count; ++i)
            {
                ret = m_pbManager.deleteNote(aNotes.Notes[i].ID);
            }
            aNotes.Notes.Clear();
            // Returns the code of the last deletion, or the getNotes code when there were no
            // notes.
            return ret;
        }
        #endregion

        #region Page
        public ePBCtrlReturn getPage(Guid guidNote, Guid guidPage, out WNBPage aPage)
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
        public ePBCtrlReturn deletePage(Guid guidNote, Guid guidPage)
        {
            return m_pbManager.deletePage(guidNote, guidPage);
        }
        #endregion

        #region Track(pen/erase)
        public ePBCtrlReturn getTracksInfo(Guid guidNote, Guid guidPage, out WNBTracksInfo tracks)
        {
            return m_pbManager.getTracksInfo(guidNote, guidPage, out tracks);
        }
        public ePBCtrlReturn getTrack(Guid guidNote, Guid guidPage, Guid guidTrack, out WNBTrack aTrack)
        {
            return m_pbManager.getTrack(guidNote, guidPage, guidTrack, out aTrack);
        }
        public ePBCtrlReturn addTrack(Guid guidNote, Guid guidPage, WNBTrack addTrack)
        {
            ePBCtrlReturn ret = ePBCtrlReturn.eCtrl_Success;
            ret = m_pbManager.addTrack(guidNote, guidPage, addTrack);
            return ret;
        }
        public ePBCtrlReturn setTrack(Guid guidNote, Guid guidPage, WNBTrack aTrack)
        {
            return m_pbManager.setTrack(guidNote, guidPage, aTrack);
        }
        public ePBCtrlReturn deleteTrack(Guid guidNote, Guid guidPage, Guid guidTrack)
        {
            ePBCtrlReturn ret = m_pbManager.deleteTrack(guidNote, guidPage, guidTrack);
            return ret;
        }
        public ePBCtrlReturn cutTrackTo(Guid guidNoteSrc, Guid guidPageSrc, Guid guidTrackSrc,
                                        Guid guidNoteDest, Guid guidPageDest, out Guid guidTrackNew, int? iDestIdxStart = null)
        {
            // An out parameter must be assigned before it can be passed by ref, so it starts as
            // Guid.Empty and then holds whatever ID the manager writes back.
            guidTrackNew = Guid.Empty;
            ePBCtrlReturn ret = m_pbManager.cutTrackTo(guidNoteSrc, guidPageSrc, guidTrackSrc, guidNoteDest,
                                           guidPageDest, ref guidTrackNew, iDestIdxStart);
            return ret;
        }

        public ePBCtrlReturn copyTrackTo(Guid guidNoteSrc,Guid guidPageSrc,Guid guidTrackSrc,
            Guid guidNoteDest,Guid guidPageDest,out Guid guidTrackNew, int? iDestIdxStart=null)
        {
            // Same flow as cutTrackTo: a null iDestIdxStart is passed on unchanged, leaving the
            // insert position to the manager.
            ePBCtrlReturn ret = ePBCtrlReturn.eCtrl_Success;
            guidTrackNew = Guid.Empty;
            ret = m_pbManager.copyTrackTo(guidNoteSrc, guidPageSrc, guidTrackSrc, guidNoteDest,
                guidPageDest, ref guidTrackNew, iDestIdxStart);
            return ret;
        }

        /// <summary>
        /// Scans the page's track list in order by ID. The lookup's return code is ignored, and a
        /// null list or a missing ID gives false.
        /// </summary>
        public bool IsTrackExist(Guid guidNote, Guid guidPage, Guid guidTrack)
        {
            WNBTracksInfo tracks;
            getTracksInfo(guidNote, guidPage, out tracks);
            if (tracks != null && tracks.Tracks != null)
            {
                for (int i = 0; i < tracks.Tracks.Count; ++i)
                {
                    if (tracks.Tracks[i].ID == guidTrack)
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region Recog
        /// <summary>
        /// Recognition results are addressed by note and page like tracks and are forwarded without
        /// checks.
        /// </summary>
        public ePBCtrlReturn addRecog(Guid guidNote, Guid guidPage, WNBRecogResult aRecog)
        {
            return m_pbManager.addRecog(guidNote, guidPage, aRecog);
        }

        public ePBCtrlReturn deleteRecog(Guid guidNote, Guid guidPage, Guid guidRecog)
        {
            return m_pbManager.deleteRecog(guidNote, guidPage, guidRecog);
        }

        public ePBCtrlReturn setRecog(Guid guidNote, Guid guidPage, WNBRecogResult aRecog)
        {
            return m_pbManager.setRecog(guidNote, guidPage, aRecog);
        }

        public ePBCtrlReturn getRecog(Guid guidnote, Guid guidpage, Guid guidRecog, out WNBRecogResult aRecog)
        {
            return m_pbManager.getRecog(guidnote, guidpage, guidRecog, out aRecog);
        }
        #endregion
    }
}
