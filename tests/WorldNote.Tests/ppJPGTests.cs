using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ObroTix;
using WNBaseObject;
using Xunit;

namespace WorldNote.Tests
{
    public class ppJPGTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "ppJPGTests" + Guid.NewGuid().ToString("N"));
        private readonly WNBPage m_wPage = new WNBPage();
        private readonly WNBTrack m_wTrack = new WNBTrack();

        public ppJPGTests()
        {
            Directory.CreateDirectory(m_sDir);
            // A4 in pen units: the full image has 0.248 pixels a unit.
            m_wPage.Width = 10000;
            m_wPage.Height = 14145;
            m_wPage.MarginLeft = m_wPage.MarginTop = m_wPage.MarginRight = m_wPage.MarginButtom = 500;
            // across at y 2000 from x 2000 to 8000; down at x 5000 from y 6000 to 12000
            AddStroke(2000, 2000, 8000, 2000);
            AddStroke(5000, 6000, 5000, 12000);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private void AddStroke(int x1, int y1, int x2, int y2)
        {
            m_wTrack.points.AddPoint(x1, y1, WNBPointStatus.PS_DOWN);
            m_wTrack.points.AddPoint((x1 + x2) / 2, (y1 + y2) / 2, WNBPointStatus.PS_MOVE);
            m_wTrack.points.AddPoint(x2, y2, WNBPointStatus.PS_MOVE);
            m_wTrack.points.AddPoint(-1, -1, WNBPointStatus.PS_UP);
        }

        private static string Latin1(byte[] b)
        {
            return System.Text.Encoding.GetEncoding(28591).GetString(b);
        }

        private static Bitmap Load(string sFile)
        {
            return new Bitmap(new MemoryStream(File.ReadAllBytes(sFile)));
        }

        // some pixel next to page point (x, y) is dark
        private static bool Ink(Bitmap bmp, double dScale, int x, int y)
        {
            int px = (int)(x * dScale), py = (int)(y * dScale);
            for (int i = px - 1; i <= px + 1; i++)
                for (int j = py - 1; j <= py + 1; j++)
                    if (bmp.GetPixel(i, j).R < 200) return true;
            return false;
        }

        private static bool Blank(Bitmap bmp, double dScale, int x, int y)
        {
            return bmp.GetPixel((int)(x * dScale), (int)(y * dScale)).R > 240;
        }

        private static void AssertStrokesOnly(Bitmap bmp, double dScale)
        {
            Assert.True(Ink(bmp, dScale, 3000, 2000) && Ink(bmp, dScale, 7000, 2000));
            Assert.True(Ink(bmp, dScale, 5000, 7000) && Ink(bmp, dScale, 5000, 11000));
            // between the strokes (no line across the pen-up), beside them, at the pen-up point
            Assert.True(Blank(bmp, dScale, 6500, 4000) && Blank(bmp, dScale, 2000, 9000) && Blank(bmp, dScale, 8000, 13000) && Blank(bmp, dScale, 0, 0));
        }

        [Fact]
        public void PageThumbnailAndHalfFilesShowTheStrokes()
        {
            string[] aFiles = { Path.Combine(m_sDir, "Page.png"), Path.Combine(m_sDir, "PageThumb.png"), Path.Combine(m_sDir, "PageHalf.png") };
            Assert.Equal(ppJPG.ppJPGEErr.Success, new ppJPG().OfflineInkToThumbFile(m_wPage, m_wTrack, aFiles[0], aFiles[1], aFiles[2]));
            double[] aZoom = { 1, 0.1, 0.5 };
            // the page file is what the JPEG export copies
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, File.ReadAllBytes(aFiles[0]).Take(3).ToArray());
            for (int i = 0; i < 3; i++)
            {
                using (Bitmap bmp = Load(aFiles[i]))
                {
                    Assert.Equal((int)(2480 * aZoom[i]), bmp.Width);
                    AssertStrokesOnly(bmp, 0.248 * aZoom[i]);
                }
            }
        }

        [Fact]
        public void A4JpegOfThePage()
        {
            string sFile = Path.Combine(m_sDir, "a4.jpg");
            Assert.Equal(ppJPG.ppJPGEErr.ERR_NONE, new ppJPG().OffineInkToA4Image(m_wPage, m_wTrack, sFile, ppJPG.SaveType.SAVETYPE_ORIPATH, "desc", "key", "text", false));
            // the description rides in the EXIF segment, in UTF-16
            Assert.Contains(Latin1(System.Text.Encoding.Unicode.GetBytes("desc")), Latin1(File.ReadAllBytes(sFile)));
            using (Bitmap bmp = Load(sFile))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, bmp.RawFormat.Guid);
                Assert.Equal(new Size(2480, 3508), bmp.Size);
                AssertStrokesOnly(bmp, 0.248);
            }
        }

        [Fact]
        public void CropOfARectangleHoldsOnlyItsInk()
        {
            // around the end of the first stroke, at the half image's 0.124 pixels a unit
            WNBRectangle wRect = new WNBRectangle { left = 6000, top = 1000, right = 10000, buttom = 9000 };
            string sFile = Path.Combine(m_sDir, "PartInk.png");
            Assert.Equal(ppJPG.ppJPGEErr.SUCCESS, new ppJPG().GetPartInkPng(m_wPage, m_wTrack, sFile, wRect, new WNBRecogResult()));
            using (Bitmap bmp = Load(sFile))
            {
                Assert.Equal(new Size(496, 992), bmp.Size);
                Assert.True(Ink(bmp, 0.124, 7000 - 6000, 2000 - 1000));
                Assert.True(Blank(bmp, 0.124, 1000, 5000));
            }
        }

        [Fact]
        public void PdfOfTwoPagesWithBookmarksAndInfo()
        {
            string sFile = Path.Combine(m_sDir, "note.pdf");
            PDFObject pObj = new PDFObject { lType = PDFlanguage.lang_ENGLISH, PDFSavePathAndFName = sFile, InfoSubject = "About", InfoKeyWord = "ink" };
            Assert.Equal(ppLibharuPDF.CnvErr.CNV_OK, ppLibharuPDF.CreatePDFptr(pObj));
            PDFPage pPage = new PDFPage { strJpgFileName = Path.Combine(m_sDir, "temppng.png"), strBookmark = "One" };
            Assert.Equal(ppLibharuPDF.CnvErr.CNV_OK, ppLibharuPDF.AddPageToPdf(m_wPage, m_wTrack, pPage, pObj.lType));
            pPage.strBookmark = "\u7b46\u8a18";
            Assert.Equal(ppLibharuPDF.CnvErr.No_Err, ppLibharuPDF.AddPageToPdf(m_wPage, m_wTrack, pPage, PDFlanguage.PDF_Big5));
            Assert.Equal(ppLibharuPDF.CnvErr.CNV_OK, ppLibharuPDF.SavePDF(pObj, m_sDir));

            string sPdf = Latin1(File.ReadAllBytes(sFile));
            Assert.StartsWith("%PDF", sPdf);
            Assert.Equal(2, Regex.Matches(sPdf, @"/Type /Page\b(?!s)").Count);
            // each page's image, read as the JPEG it is, whatever its file is named
            Assert.Equal(2, Regex.Matches(sPdf, @"/DCTDecode").Count);
            // texts go out as UTF-16: "One", the Big5 bookmark, the subject and the keywords
            foreach (string s in new[] { "One", "\u7b46\u8a18", "About", "ink" })
            {
                Assert.Contains("<FEFF" + string.Concat(s.Select(c => ((int)c).ToString("X4"))) + ">", sPdf);
            }
        }

        [Fact]
        public void SaveIntoAFolderThatCannotBeWrittenFails()
        {
            // a file stands where the folder should be
            string sNotDir = Path.Combine(m_sDir, "file");
            File.WriteAllText(sNotDir, "");
            Assert.Equal(ppJPG.ppJPGEErr.SAVE_FAIL, new ppJPG().OffineInkToA4Image(m_wPage, m_wTrack, Path.Combine(sNotDir, "a.jpg"), ppJPG.SaveType.Save_Current, null, null, null, true));

            PDFObject pObj = new PDFObject { PDFSavePathAndFName = Path.Combine(sNotDir, "a.pdf") };
            ppLibharuPDF.CreatePDFptr(pObj);
            ppLibharuPDF.AddPageToPdf(m_wPage, m_wTrack, new PDFPage { strJpgFileName = Path.Combine(m_sDir, "t.jpg") }, pObj.lType);
            Assert.Equal(ppLibharuPDF.CnvErr.CNV_EXPORT_PDF_ERROR, ppLibharuPDF.SavePDF(pObj, m_sDir));
        }
    }
}
