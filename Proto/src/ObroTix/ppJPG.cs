using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using WNBaseObject;

namespace ObroTix
{
    using Image = System.Drawing.Image;

    /// <summary>
    /// Draws a page's ink into images: the page, thumbnail and half-size files, the A4 export
    /// JPEG and the crop of a recognised rectangle. The full image is A4 at 300 dpi (2480 x 3508)
    /// and the ink is scaled to fit it, the mapping ModifyRect and the page views use.
    /// </summary>
    public class ppJPG
    {
        public enum ppJPGEErr
        {
            SUCCESS = 0,
            Success = 0,
            JPG_RET_OK = 0,
            PPJ_SUCCESS = 0,
            NO_ERR = 0,
            ERR_NONE = 0,
            PARAMETER_ERR = 1,
            SAVE_FAIL = 2,
            ERR_SAVE_FILE = 2,
        }

        public enum SaveType
        {
            // the file the caller names
            SAVETYPE_ORIPATH = 0,
            Save_Current = 0,
            // a JPEG file the user picks
            Jpg = 1,
        }

        private const int A4Width = 2480;
        private const int A4Height = 3508;
        // pen width in pixels of the full-size image
        private const float InkWidth = 5f;

        public ppJPGEErr OfflineInkToThumbFile(WNBPage wPage, WNBTrack wTrack, string sPageFile, string sThumbFile, string sResizeFile)
        {
            if (wPage == null || wTrack == null)
            {
                return ppJPGEErr.PARAMETER_ERR;
            }
            ppJPGEErr eErr = SaveImage(DrawInk(wPage, wTrack, 1.0, null), sPageFile, ImageFormat.Jpeg);
            if (eErr == ppJPGEErr.SUCCESS)
            {
                eErr = SaveImage(DrawInk(wPage, wTrack, 0.1, null), sThumbFile, ImageFormat.Png);
            }
            if (eErr == ppJPGEErr.SUCCESS)
            {
                eErr = SaveImage(DrawInk(wPage, wTrack, 0.5, null), sResizeFile, ImageFormat.Png);
            }
            return eErr;
        }

        /// <summary>
        /// Writes the A4 JPEG of a page. Description, keywords and text go into the file's
        /// Subject, Tags and Comments, except on XP.
        /// </summary>
        public ppJPGEErr OffineInkToA4Image(WNBPage wPage, WNBTrack wTrack, string sFile, SaveType sType, string sDescription, string sKeyWord, string sContent, bool bXpOs)
        {
            if (wPage == null || wTrack == null)
            {
                return ppJPGEErr.PARAMETER_ERR;
            }
            if (sType == SaveType.Jpg)
            {
                sFile = AskSaveFile(sFile, "JPEG (*.jpg)|*.jpg");
                // the user chose not to save
                if (sFile == null)
                {
                    return ppJPGEErr.SUCCESS;
                }
            }
            return SaveImage(DrawInk(wPage, wTrack, 1.0, null), sFile, ImageFormat.Jpeg, bXpOs ? null : ExifSegment(sDescription, sKeyWord, sContent));
        }

        /// <summary>The pen window's JPEG, which has no description, keywords or text.</summary>
        public ppJPGEErr OnlineInkToA4Image(WNBPage wPage, WNBTrack wTrack, bool bXpOs, string sFile, SaveType sType)
        {
            return OffineInkToA4Image(wPage, wTrack, sFile, sType, null, null, null, bXpOs);
        }

        public ppJPGEErr SetJpgInfo(string sFile, string sDescription, string sKeyWord, string sContent)
        {
            Image img;
            try
            {
                img = Image.FromStream(new MemoryStream(File.ReadAllBytes(sFile)));
            }
            catch (Exception)
            {
                return ppJPGEErr.PARAMETER_ERR;
            }
            return SaveImage(img, sFile, ImageFormat.Jpeg, ExifSegment(sDescription, sKeyWord, sContent));
        }

        /// <summary>
        /// The ink inside wRect (page units) at the scale of the half-size page image, which the
        /// text editor uses for the word boxes.
        /// </summary>
        public ppJPGEErr GetPartInkPng(WNBPage wPage, WNBTrack wTrack, string sFile, WNBRectangle wRect, WNBRecogResult wResult)
        {
            if (wPage == null || wTrack == null || wRect == null)
            {
                return ppJPGEErr.PARAMETER_ERR;
            }
            return SaveImage(DrawInk(wPage, wTrack, 0.5, wRect), sFile, ImageFormat.Png);
        }

        /// <summary>
        /// Draws the track at dZoom times the A4 size: the whole page, or only wRect. The page
        /// reaches as far as its size, or as the ink plus the right and bottom margins.
        /// </summary>
        internal static Bitmap DrawInk(WNBPage wPage, WNBTrack wTrack, double dZoom, WNBRectangle wRect)
        {
            int iRight = Math.Max(1, (int)wPage.Width);
            int iBottom = Math.Max(1, (int)wPage.Height);
            foreach (WNBTrackPoint p in wTrack.points.Points)
            {
                if (p.ps != WNBPointStatus.PS_UP)
                {
                    iRight = Math.Max(iRight, p.posX + (int)wPage.MarginRight);
                    iBottom = Math.Max(iBottom, p.posY + (int)wPage.MarginButtom);
                }
            }
            float fScale = (float)(Math.Min((double)A4Width / iRight, (double)A4Height / iBottom) * dZoom);
            float fLeft = 0, fTop = 0;
            Bitmap bmp;
            if (wRect == null)
            {
                bmp = new Bitmap((int)(A4Width * dZoom), (int)(A4Height * dZoom), PixelFormat.Format24bppRgb);
            }
            else
            {
                fLeft = wRect.left * fScale;
                fTop = wRect.top * fScale;
                bmp = new Bitmap(Math.Max(1, (int)((wRect.right - wRect.left) * fScale)), Math.Max(1, (int)((wRect.buttom - wRect.top) * fScale)), PixelFormat.Format24bppRgb);
            }
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen pen = new Pen(Color.Black, Math.Max(1f, InkWidth * (float)dZoom)))
            {
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                List<PointF> lStroke = new List<PointF>();
                foreach (WNBTrackPoint p in wTrack.points.Points)
                {
                    if (p.ps == WNBPointStatus.PS_UP)
                    {
                        DrawStroke(g, pen, lStroke);
                        lStroke.Clear();
                    }
                    else
                    {
                        lStroke.Add(new PointF(p.posX * fScale - fLeft, p.posY * fScale - fTop));
                    }
                }
                DrawStroke(g, pen, lStroke);
            }
            return bmp;
        }

        private static void DrawStroke(Graphics g, Pen pen, List<PointF> lStroke)
        {
            if (lStroke.Count > 1)
            {
                g.DrawLines(pen, lStroke.ToArray());
            }
            else if (lStroke.Count == 1)
            {
                g.FillEllipse(Brushes.Black, lStroke[0].X - pen.Width / 2, lStroke[0].Y - pen.Width / 2, pen.Width, pen.Width);
            }
        }

        /// <summary>Saves and disposes the image; bExif goes right after a JPEG's start marker.</summary>
        internal static ppJPGEErr SaveImage(Image img, string sFile, ImageFormat fFormat, byte[] bExif = null)
        {
            MemoryStream ms = new MemoryStream();
            img.Save(ms, fFormat);
            img.Dispose();
            byte[] bImage = ms.ToArray();
            bExif = bExif ?? new byte[0];
            try
            {
                using (FileStream fs = new FileStream(sFile, FileMode.Create))
                {
                    fs.Write(bImage, 0, 2);
                    fs.Write(bExif, 0, bExif.Length);
                    fs.Write(bImage, 2, bImage.Length - 2);
                }
            }
            catch (Exception)
            {
                return ppJPGEErr.SAVE_FAIL;
            }
            return ppJPGEErr.SUCCESS;
        }

        /// <summary>The file the user picks, or null if he cancels.</summary>
        internal static string AskSaveFile(string sFile, string sFilter)
        {
            using (System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog())
            {
                dlg.Filter = sFilter;
                dlg.FileName = sFile ?? "";
                return dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dlg.FileName : null;
            }
        }

        /// <summary>
        /// An EXIF segment with Windows' Comments, Tags and Subject (XPComment, XPKeywords,
        /// XPSubject) in UTF-16, or null if all are empty. Two terminators keep every value
        /// longer than the 4 bytes an entry would hold itself.
        /// </summary>
        private static byte[] ExifSegment(string sDescription, string sKeyWord, string sContent)
        {
            // in the ascending order of the tags
            int[] aTags = { 0x9C9C, 0x9C9E, 0x9C9F };
            string[] aValues = { sContent, sKeyWord, sDescription };
            List<int> lTags = new List<int>();
            List<byte[]> lValues = new List<byte[]>();
            for (int i = 0; i < aTags.Length; i++)
            {
                if (!string.IsNullOrEmpty(aValues[i]))
                {
                    lTags.Add(aTags[i]);
                    lValues.Add(Encoding.Unicode.GetBytes(aValues[i] + "\0\0"));
                }
            }
            if (lTags.Count == 0)
            {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // APP1 marker, length (set below), "Exif", little-endian TIFF header, IFD0 at 8
            bw.Write(new byte[] { 0xFF, 0xE1, 0, 0, 0x45, 0x78, 0x69, 0x66, 0, 0, 0x49, 0x49, 42, 0, 8, 0, 0, 0 });
            bw.Write((ushort)lTags.Count);
            int iOffset = 8 + 2 + lTags.Count * 12 + 4;
            for (int i = 0; i < lTags.Count; i++)
            {
                bw.Write((ushort)lTags[i]);
                bw.Write((ushort)1);
                bw.Write(lValues[i].Length);
                bw.Write(iOffset);
                iOffset += lValues[i].Length;
            }
            bw.Write(0);
            foreach (byte[] b in lValues)
            {
                bw.Write(b);
            }
            byte[] bSegment = ms.ToArray();
            bSegment[2] = (byte)((bSegment.Length - 2) >> 8);
            bSegment[3] = (byte)(bSegment.Length - 2);
            return bSegment;
        }
    }
}
