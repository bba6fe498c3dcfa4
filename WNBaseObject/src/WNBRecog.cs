using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WNBaseObject
{
    /// <summary>
    /// A rectangle by its edges, in pen units.
    /// </summary>
    public class WNBRectangle
    {
        public int left;
        public int top;
        public int right;
        public int buttom;
    }

    public class WNBWord
    {
        public string Word { get; set; }
        public string[] CandWord { get; set; }
        public WNBRectangle Frame { get; set; }
    }

    public class WNBLine
    {
        public ObservableCollection<WNBWord> Words { get; set; }

        public WNBLine()
        {
            Words = new ObservableCollection<WNBWord>();
        }
    }

    public class WNBRecogBase
    {
        public Guid ID { get; set; }
        public Guid BelongTrackID { get; set; }
        public string CropImageFile { get; set; }

        /// <summary>
        /// The crop image of this result: PartInk.png in the result's own folder.
        /// </summary>
        public string GetDefaultCropFileName(Guid noteID, Guid pageID, bool bIsTempPath = false)
        {
            return WNBNotes.GetRecogResultPath(noteID, pageID, this.ID, bIsTempPath) + "PartInk.png";
        }
    }

    public class WNBRecogResult : WNBRecogBase
    {
        public WNBRectangle FullFrame { get; set; }
        public List<WNBLine> Lines { get; set; }
        public EMRecogCharset RecogCharset { get; set; }

        public WNBRecogResult()
        {
            Lines = new List<WNBLine>();
        }
    }

    public class WNBRecogResults
    {
        public Guid BelongPageID { get; set; }
        public List<WNBRecogResult> Results { get; set; }

        public WNBRecogResults()
        {
            Results = new List<WNBRecogResult>();
        }
    }

    public class PBRecogsInfo
    {
        public ObservableCollection<WNBRecogBase> Recogs { get; set; }

        public PBRecogsInfo()
        {
            Recogs = new ObservableCollection<WNBRecogBase>();
        }
    }
}
