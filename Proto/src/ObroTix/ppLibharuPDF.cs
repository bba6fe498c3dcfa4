using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WNBaseObject;

namespace ObroTix
{
    using Image = System.Drawing.Image;

    /// <summary>The language of a PDF's texts (bookmarks, subject, keywords).</summary>
    public enum PDFlanguage
    {
        ENG = 0,
        lang_ENGLISH = 0,
        // Traditional Chinese, Big5
        CHT = 1,
        PDF_Big5 = 1,
        lang_TIJITIAO = 1,
        // Simplified Chinese, GBK
        PDF_Chinese = 2,
    }

    public class PDFPage
    {
        public string strBookmark;
        public string strJpgFileName;
    }

    public class PDFObject
    {
        public PDFlanguage lType;
        public string PDFSavePathAndFName;
        public string InfoKeyWord;
        public string InfoSubject;
        internal List<PDFPage> Pages = new List<PDFPage>();

        public void AddPage(string sJpgFileName, string sBookmark)
        {
            Pages.Add(new PDFPage { strJpgFileName = sJpgFileName, strBookmark = sBookmark });
        }
    }

    /// <summary>
    /// Builds a PDF, one A4 page per ink page, through libharu: libhpdf.dll on Windows,
    /// libhpdf.so (Debian's libhpdf-dev) elsewhere. One document is open at a time.
    /// </summary>
    public class ppLibharuPDF
    {
        public enum CnvErr
        {
            CNV_OK = 0,
            Success = 0,
            No_Err = 0,
            Cancel = 1,
            CNV_PARAMETER_ERROR = 2,
            Param_Err = 2,
            CNV_EXPORT_PDF_ERROR = 3,
            Fail = 3,
        }

        private const string HPDF = "libhpdf";
        private const uint HPDF_COMP_ALL = 0x0F;
        private const int HPDF_INFO_SUBJECT = 6;
        private const int HPDF_INFO_KEYWORDS = 7;
        private const int HPDF_PAGE_SIZE_A4 = 3;
        private const int HPDF_PAGE_PORTRAIT = 0;

        [DllImport(HPDF)] private static extern IntPtr HPDF_New(IntPtr user_error_fn, IntPtr user_data);
        [DllImport(HPDF)] private static extern void HPDF_Free(IntPtr pdf);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_GetError(IntPtr pdf);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_SetCompressionMode(IntPtr pdf, uint mode);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_UseCNTEncodings(IntPtr pdf);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_UseCNSEncodings(IntPtr pdf);
        [DllImport(HPDF)] private static extern IntPtr HPDF_GetEncoder(IntPtr pdf, string encoding_name);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_SetCurrentEncoder(IntPtr pdf, string encoding_name);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_SetInfoAttr(IntPtr pdf, int type, byte[] value);
        [DllImport(HPDF)] private static extern IntPtr HPDF_AddPage(IntPtr pdf);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_Page_SetSize(IntPtr page, int size, int direction);
        [DllImport(HPDF)] private static extern float HPDF_Page_GetWidth(IntPtr page);
        [DllImport(HPDF)] private static extern float HPDF_Page_GetHeight(IntPtr page);
        [DllImport(HPDF)] private static extern IntPtr HPDF_LoadJpegImageFromMem(IntPtr pdf, byte[] buffer, uint size);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_Page_DrawImage(IntPtr page, IntPtr image, float x, float y, float width, float height);
        [DllImport(HPDF)] private static extern IntPtr HPDF_CreateOutline(IntPtr pdf, IntPtr parent, byte[] title, IntPtr encoder);
        [DllImport(HPDF)] private static extern IntPtr HPDF_Page_CreateDestination(IntPtr page);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_Outline_SetDestination(IntPtr outline, IntPtr dst);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_SaveToStream(IntPtr pdf);
        [DllImport(HPDF)] private static extern uint HPDF_GetStreamSize(IntPtr pdf);
        [DllImport(HPDF)] private static extern UIntPtr HPDF_ReadFromStream(IntPtr pdf, byte[] buf, ref uint size);

        private static IntPtr m_pPdf = IntPtr.Zero;

        /// <summary>Starts a document with the object's subject and keywords.</summary>
        public static CnvErr CreatePDFptr(PDFObject pObj)
        {
            if (pObj == null)
            {
                return CnvErr.CNV_PARAMETER_ERROR;
            }
            FreePDFPtr();
            m_pPdf = HPDF_New(IntPtr.Zero, IntPtr.Zero);
            if (m_pPdf == IntPtr.Zero)
            {
                return CnvErr.CNV_EXPORT_PDF_ERROR;
            }
            HPDF_SetCompressionMode(m_pPdf, HPDF_COMP_ALL);
            HPDF_UseCNTEncodings(m_pPdf);
            HPDF_UseCNSEncodings(m_pPdf);
            HPDF_SetCurrentEncoder(m_pPdf, EncoderName(pObj.lType));
            if (!string.IsNullOrEmpty(pObj.InfoSubject))
            {
                HPDF_SetInfoAttr(m_pPdf, HPDF_INFO_SUBJECT, TextBytes(pObj.InfoSubject, pObj.lType));
            }
            if (!string.IsNullOrEmpty(pObj.InfoKeyWord))
            {
                HPDF_SetInfoAttr(m_pPdf, HPDF_INFO_KEYWORDS, TextBytes(pObj.InfoKeyWord, pObj.lType));
            }
            return HPDF_GetError(m_pPdf) == UIntPtr.Zero ? CnvErr.CNV_OK : CnvErr.CNV_EXPORT_PDF_ERROR;
        }

        /// <summary>
        /// Draws the page into pPage's image file as JPEG, whatever its name, and adds it as an A4
        /// page, with pPage's bookmark if it has one.
        /// </summary>
        public static CnvErr AddPageToPdf(WNBPage wPage, WNBTrack wTrack, PDFPage pPage, PDFlanguage lType)
        {
            if (m_pPdf == IntPtr.Zero || wPage == null || wTrack == null || pPage == null)
            {
                return CnvErr.CNV_PARAMETER_ERROR;
            }
            if (ppJPG.SaveImage(ppJPG.DrawInk(wPage, wTrack, 1.0, null), pPage.strJpgFileName, ImageFormat.Jpeg) != ppJPG.ppJPGEErr.SUCCESS)
            {
                return CnvErr.CNV_EXPORT_PDF_ERROR;
            }
            byte[] bImage = File.ReadAllBytes(pPage.strJpgFileName);
            IntPtr pImage = HPDF_LoadJpegImageFromMem(m_pPdf, bImage, (uint)bImage.Length);
            IntPtr pPdfPage = HPDF_AddPage(m_pPdf);
            if (pImage == IntPtr.Zero || pPdfPage == IntPtr.Zero)
            {
                return CnvErr.CNV_EXPORT_PDF_ERROR;
            }
            HPDF_Page_SetSize(pPdfPage, HPDF_PAGE_SIZE_A4, HPDF_PAGE_PORTRAIT);
            HPDF_Page_DrawImage(pPdfPage, pImage, 0, 0, HPDF_Page_GetWidth(pPdfPage), HPDF_Page_GetHeight(pPdfPage));
            if (!string.IsNullOrEmpty(pPage.strBookmark))
            {
                IntPtr pOutline = HPDF_CreateOutline(m_pPdf, IntPtr.Zero, TextBytes(pPage.strBookmark, lType), HPDF_GetEncoder(m_pPdf, EncoderName(lType)));
                HPDF_Outline_SetDestination(pOutline, HPDF_Page_CreateDestination(pPdfPage));
            }
            return HPDF_GetError(m_pPdf) == UIntPtr.Zero ? CnvErr.CNV_OK : CnvErr.CNV_EXPORT_PDF_ERROR;
        }

        /// <summary>Writes the document to pObj.PDFSavePathAndFName and frees it.</summary>
        public static CnvErr SavePDF(PDFObject pObj, string sWorkPath)
        {
            if (m_pPdf == IntPtr.Zero || pObj == null)
            {
                return CnvErr.CNV_PARAMETER_ERROR;
            }
            CnvErr eErr = CnvErr.CNV_EXPORT_PDF_ERROR;
            if (HPDF_SaveToStream(m_pPdf) == UIntPtr.Zero)
            {
                uint uSize = HPDF_GetStreamSize(m_pPdf);
                byte[] bPdf = new byte[uSize];
                HPDF_ReadFromStream(m_pPdf, bPdf, ref uSize);
                try
                {
                    File.WriteAllBytes(pObj.PDFSavePathAndFName, bPdf);
                    eErr = CnvErr.CNV_OK;
                }
                catch (Exception)
                {
                }
            }
            FreePDFPtr();
            return eErr;
        }

        public static void FreePDFPtr()
        {
            if (m_pPdf != IntPtr.Zero)
            {
                HPDF_Free(m_pPdf);
                m_pPdf = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The pen window's PDF: the page's ink, once per page pObj holds, into the file the user
        /// picks unless pObj names one.
        /// </summary>
        public static CnvErr JpgToPDFbyOnline(WNBPage wPage, WNBTrack wTrack, PDFObject pObj, string sTempFolder)
        {
            if (wPage == null || wTrack == null || pObj == null)
            {
                return CnvErr.CNV_PARAMETER_ERROR;
            }
            if (string.IsNullOrEmpty(pObj.PDFSavePathAndFName))
            {
                pObj.PDFSavePathAndFName = ppJPG.AskSaveFile(null, "PDF (*.pdf)|*.pdf");
                if (pObj.PDFSavePathAndFName == null)
                {
                    return CnvErr.Cancel;
                }
            }
            CnvErr eErr = CreatePDFptr(pObj);
            for (int i = 0; eErr == CnvErr.CNV_OK && i < pObj.Pages.Count; i++)
            {
                eErr = AddPageToPdf(wPage, wTrack, pObj.Pages[i], pObj.lType);
            }
            if (eErr != CnvErr.CNV_OK)
            {
                FreePDFPtr();
                return eErr;
            }
            return SavePDF(pObj, sTempFolder);
        }

        private static string EncoderName(PDFlanguage lType)
        {
            return lType == PDFlanguage.CHT ? "ETen-B5-H" : lType == PDFlanguage.PDF_Chinese ? "GBK-EUC-H" : "WinAnsiEncoding";
        }

        // the text in the code page of the language's encoder, zero-terminated
        private static byte[] TextBytes(string sText, PDFlanguage lType)
        {
            int iCodePage = lType == PDFlanguage.CHT ? 950 : lType == PDFlanguage.PDF_Chinese ? 936 : 1252;
            return Encoding.GetEncoding(iCodePage).GetBytes(sText + "\0");
        }
    }
}
