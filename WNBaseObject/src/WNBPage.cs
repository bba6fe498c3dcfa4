using System;
using System.Collections.ObjectModel;

namespace WNBaseObject
{
    /// <summary>
    /// A page with its size and ink margins, in pen units.
    /// </summary>
    public class WNBPage : WNBPageBase
    {
        public uint Width { get; set; }
        public uint Height { get; set; }
        public uint MarginLeft { get; set; }
        public uint MarginTop { get; set; }
        public uint MarginRight { get; set; }
        public uint MarginButtom { get; set; }
    }

    public class WNBPagesInfo
    {
        public ObservableCollection<WNBPageBase> Pages { get; set; }

        public WNBPagesInfo()
        {
            Pages = new ObservableCollection<WNBPageBase>();
        }
    }

    public class WNBNotes
    {
        public ObservableCollection<WNBNote> Notes { get; set; }

        public WNBNotes()
        {
            Notes = new ObservableCollection<WNBNote>();
        }

        /// <summary>
        /// The folder of one recognition result: base + note ID + "\\" + page ID + "\\" +
        /// result ID + "\\", under the store or the temporary store.
        /// </summary>
        public static string GetRecogResultPath(Guid noteID, Guid pageID, Guid recogID, bool bIsTempPath)
        {
            string strBase = bIsTempPath ? XGlobalStorage.GetGlobalX().CurrentTempDBPath : XGlobalStorage.GetGlobalX().CurrentDBPath;
            return strBase + noteID.ToString() + "\\" + pageID.ToString() + "\\" + recogID.ToString() + "\\";
        }
    }
}
