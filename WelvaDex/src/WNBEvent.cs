/*
 * Acts as a hub for application events. Each Notify method checks that its event has subscribers,
 * builds a fresh argument object from its parameters, and raises the event synchronously on the
 * calling thread. With no handler attached, a call does nothing and creates no argument object.
 * NotifyCommand, reached through WNBCommand, is the only method that raises two events: it fires
 * cancel-crop before the command, so crop mode ends before any command handler runs.
 */
using System;
using WNBaseObject;
using WNBUtility;

namespace WelvaDex
{
  public class WNBEvent
  {
    /// <summary>
    /// Each delegate pairs a sender with its own argument type; the copy and delete progress
    /// delegates share FileCtrlProgressChangeArgs.
    /// </summary>
    public delegate void EventCmdRecive(object sender, CmdReciveEventArgs e);
    public delegate void EventViewModeChanged(object sender, ViewModeChangedArgs e);
    public delegate void EventTrackNote(object sender, TrackNoteEventArgs e);
    public delegate void EventTrackPage(object sender, TrackPageEventArgs e);
    public delegate void EventNoteProptyChanged(object sender, NoteProptyChangedEventArgs e);
    public delegate void EventStatusvmChange(object sender, StatusvmChangeArgs e);
    public delegate void EventDownloading(object sender, DownloadingArgs e);
    public delegate void EventDougleConnectChanged(object sender, DougleConnectChangedArgs e);
    public delegate void ToolBar2ClientMsgSent(object sender, ToolBarToClientMsgArgs e);
    public delegate void FileCopyPercentageChanged(object sender, FileCtrlProgressChangeArgs e);
    public delegate void FileDeletePercentageChanged(object sender, FileCtrlProgressChangeArgs e);

    public event EventTrackNote OnNoteCollectionChange;
    public event EventTrackPage OnPageCollectionChange;
    public event EventCmdRecive OnCmdRecive;
    public event EventViewModeChanged OnViewModeChanged;
    public event EventDougleConnectChanged OnDougleConnectChanged;
    /// <summary>
    /// Both of these use the plain EventHandler and carry nothing beyond the sender.
    /// </summary>
    public event EventHandler OnOpreateChange;
    public event EventHandler OnCancelCropMode;
    public event EventStatusvmChange OnStatusvmChange;
    public event EventDownloading OnDownloading;
    public event EventNoteProptyChanged OnNoteProptyChanged;
    public event ToolBar2ClientMsgSent OnPagesToolbar2ClientMsgSent;
    public event ToolBar2ClientMsgSent OnMGToolbar2ClientMsgSent;
    public event FileCopyPercentageChanged OnFilCopyProgressChange;
    public event FileDeletePercentageChanged OnFileDeleteProgressChange;

    /// <summary>
    /// Unused parameters default to null, so a command sent with fewer arguments leaves the
    /// remaining slots null for its handler.
    /// </summary>
    public void NotifyCommand(object sender,
                CMDID nid, object Param1 = null, object Param2 = null, object Param3 = null)
    {
      if (null != OnCmdRecive)
      {
        // Cancel-crop is raised only when a command subscriber exists, so crop listeners alone
        // never see it from here. Its handlers finish before the command handler starts.
        NotifyCancelCropMode(sender);

        CmdReciveEventArgs e = new CmdReciveEventArgs();
        e.ID = nid;
        e.Param1 = Param1;
        e.Param2 = Param2;
        e.Param3 = Param3;
        // Attached handlers run in subscription order; an exception from one propagates to the
        // caller and skips those after it.
        OnCmdRecive(sender, e);
      }
    }

    public void NotifyDownloading(object sender, bool IsDownloading)
    {
      if (null != OnDownloading)
      {
        DownloadingArgs e = new DownloadingArgs();
        e.IsDownload = IsDownloading;
        OnDownloading(sender, e);
      }
    }

    /// <summary>
    /// Passes both the new and the previous mode, so handlers can compare them without keeping
    /// their own copy.
    /// </summary>
    public void NotifyViewModeChanged(object sender, ViewMode Current, ViewMode Old)
    {
      if (null != OnViewModeChanged)
      {
        ViewModeChangedArgs e = new ViewModeChangedArgs();
        e.Current = Current;
        e.Old = Old;
        OnViewModeChanged(sender, e);
      }
    }

    /// <summary>
    /// IsPenView is copied into bPenViewTrigger; callers that omit it report false.
    /// </summary>
    public void NotifyNoteCollectionChange(object sender, WNBNote CtrlNote, CollectionArgAction Action, bool IsPenView = false)
    {
      if (null != OnNoteCollectionChange)
      {
        TrackNoteEventArgs e = new TrackNoteEventArgs();
        e.Note = CtrlNote;
        e.Action = Action;
        e.bPenViewTrigger = IsPenView;
        OnNoteCollectionChange(sender, e);
      }
    }

    public void NotifyPageCollectionChange(object sender,
                      WNBPageBase CtrlPage, CollectionArgAction Action)
    {
      if (null != OnPageCollectionChange)
      {
        TrackPageEventArgs e = new TrackPageEventArgs();
        e.Page = CtrlPage;
        e.Action = Action;
        OnPageCollectionChange(sender, e);
      }
    }
    
    public void NotifyNoteProptyChanged(object sender, WNBNote CurrentNote)
    {
      if (null != OnNoteProptyChanged)
      {
        NoteProptyChangedEventArgs e = new NoteProptyChangedEventArgs();
        e.Note = CurrentNote;
        OnNoteProptyChanged(sender, e);
      }
    }

    public void NotifyStatusvmChange(object sender, SSViewMode ssvm)
    {
      if (null != OnStatusvmChange)
      {
        StatusvmChangeArgs e = new StatusvmChangeArgs();
        e.vm = ssvm;
        OnStatusvmChange(sender, e);
      }
    }

    public void NotifyDougleConnectChanged(object sender, bool bConnected)
    {
      if (null != OnDougleConnectChanged)
      {
        DougleConnectChangedArgs e = new DougleConnectChangedArgs();
        e.IsConnected = bConnected;
        OnDougleConnectChanged(sender, e);
      }
    }

    public void NotifyOpreateChange(object sender)
    {
      if (null != OnOpreateChange)
      {
        EventArgs e = new EventArgs();
        OnOpreateChange(sender, e);
      }
    }

    public void NotifyCancelCropMode(object sender)
    {
      if (null != OnCancelCropMode)
      {
        EventArgs e = new EventArgs();
        OnCancelCropMode(sender, e);
      }
    }


    /// <summary>
    /// The pages-toolbar and MG-toolbar methods share ToolBarToClientMsgArgs but raise separate
    /// events, so a subscriber receives only the one it attached to.
    /// </summary>
    public void NotifyPagesToolbar2ClientMsgSent(object sender,
                            object Param1, object Param2)
    {
      if (null != OnPagesToolbar2ClientMsgSent)
      {
        ToolBarToClientMsgArgs e = new ToolBarToClientMsgArgs();
        e.Param1 = Param1;
        e.Param2 = Param2;
        OnPagesToolbar2ClientMsgSent(sender, e);
      }
    }

    public void NotifyMGToolbar2ClientMsgSent(object sender,
                             object Param1, object Param2)
    {
      if (null != OnMGToolbar2ClientMsgSent)
      {
        ToolBarToClientMsgArgs e = new ToolBarToClientMsgArgs();
        e.Param1 = Param1;
        e.Param2 = Param2;
        OnMGToolbar2ClientMsgSent(sender, e);
      }
    }

    /// <summary>
    /// Passes raw counts rather than a percentage, so the subscriber computes the ratio; for
    /// example, iCurrent 3 of iTotal 12 is 25 percent. eMsg travels alongside unchanged.
    /// </summary>
    public void NotifyFileCopyPercentageChanged(object sender,
              int iTotal, int iCurrent, eProgressMsg eMsg)
    {
      if (null != OnFilCopyProgressChange)
      {
        FileCtrlProgressChangeArgs e = new FileCtrlProgressChangeArgs();
        e.iTotal = iTotal;
        e.iCurrent = iCurrent;
        e.eProgMsg = eMsg;
        OnFilCopyProgressChange(sender, e);
      }
    }

    /// <summary>
    /// Mirrors the copy notification but raises the delete event, so copy and delete progress reach
    /// separate handlers and can be tracked at once.
    /// </summary>
    public void NotifyFileDeletePercentageChanged(object sender,
          int iTotal, int iCurrent, eProgressMsg eMsg)
    {
      if (null != OnFileDeleteProgressChange)
      {
        FileCtrlProgressChangeArgs e = new FileCtrlProgressChangeArgs();
        e.iTotal = iTotal;
        e.iCurrent = iCurrent;
        e.eProgMsg = eMsg;
        OnFileDeleteProgressChange(sender, e);
      }
    }
  }
}
