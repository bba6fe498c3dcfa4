/*
 * Turns each user action into a command id plus up to three arguments and raises it through the
 * event object from WNSystem; no method returns a result. Through NotifyCommand, every command
 * first raises the cancel-crop event, and it is dropped when nothing listens for commands.
 */
using WNBaseObject;

namespace WelvaDex
{
  /// <summary>
  /// Handlers read Param1 to Param3 by position, so the argument order in each call is part of the
  /// contract with the command subscriber.
  /// </summary>
  public class WNBCommand
  {
    public void RunSwitchViewMode(ViewMode vm)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                  CMDID.CMSWitchView, vm);
    }

    public void RunEditRecogResult(WNBRecogResult aResult)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                    CMDID.CMEditRecogResult, aResult);
    }

    public void RunDownloadTrackPointFromDongle(WNBNote CurrentNote)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                        CMDID.CMDownloadTrack, CurrentNote);
    }

    /// <summary>
    /// Passes no arguments, so all three parameters reach the handler as null.
    /// </summary>
    public void RunClearTrackPointFromDongle()
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                            CMDID.CMClearTrack);
    }

    public void RunImportWorldNoteFile()
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                          CMDID.CMImportWN);
    }


    /// <summary>
    /// Param1 carries the note, Param2 the page selection and Param3 the file type.
    /// </summary>
    public void RunExportPages(WNBNote BelongNote,
         WNBPagesInfo exportPages, FileType ft)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
      CMDID.CMExportPages, BelongNote, exportPages, ft);
    }

    /// <summary>
    /// The file type travels in Param2 here, not Param3 as in RunExportPages, so a handler must
    /// branch on the command id before casting.
    /// </summary>
    public void RunExportNote(WNBNote BelongNote, FileType ft)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
          CMDID.CMExportNote, BelongNote, ft);
    }

    public void RunSendMailPages(WNBNote BelongNote, WNBPagesInfo exportPages)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                              CMDID.CMSendMailPages, BelongNote, exportPages);
    }

    public void RunSendMailNote(WNBNote BelongNote)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                              CMDID.CMSendMailNote, BelongNote);
    }

    /// <summary>
    /// The word goes out as the raw string in Param1, unlike the other mail commands, which pass a
    /// note.
    /// </summary>
    public void RunSendMailWord(string strWord)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                              CMDID.CMSendMailWord, strWord);
    }

    public void RunSetNotePropty(WNBNote CurrentNote)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this,
                          CMDID.CMSetNotePropty, CurrentNote);
    }
    public void RunHelp()
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this, CMDID.CMHelp);
    }

    public void RunAbout()
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this, CMDID.CMAbout);
    }

    public void RunOpenNote(WNBNote CurrentNote)
    {
      WNSystem.GetSystem().GetEvent().NotifyCommand(this, CMDID.CMOpenNote, CurrentNote);
    }

    public void RunRecogHistory()
    {
        WNSystem.GetSystem().GetEvent().NotifyCommand(this, CMDID.CMRecogHistory);
    }

    public void RunPrintPages()
    {
        WNSystem.GetSystem().GetEvent().NotifyCommand(this, CMDID.CMPrintPages);
    }
  }
}
