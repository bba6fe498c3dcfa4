namespace TorviRa
{
    /// <summary>
    /// Messages between TorviRa's toolbars, panels and clients, carried in
    /// ToolBarToClientMsgArgs.Param1.
    /// </summary>
    public enum TOOLBARMsg
    {
        SEARCH_TEXT = 1,
        SEARCH_CLEAN,
        COPY,
        CUT,
        PASTE,
        DELETE,
        SELECTALL,
        GOTOFIRST,
        GOTOLAST,
        GOTONEXT,
        GOTOPREV,
        FITWIDTH,
        FITIMG,
        BIG,
        SMALL,
        RUNRECOG,
        CHANGE_PAGE,
        GOTFOCUS,
        INK_IDENTIFY,
    }

    /// <summary>
    /// The job a progress dialog runs. A page copy is pasted by the paste dialog's PAGE_PASTE
    /// branch.
    /// </summary>
    public enum ProgressAction
    {
        NOTE_DEL = 1,
        PAGE_DEL,
        NOTE_COPY,
        PAGE_PASTE,
        PAGE_CUT,
        PAGE_COPY = PAGE_PASTE,
    }
}
