/*
 * Converts notes, ink tracks and handwriting recognition results to and from a protobuf Exchange
 * message saved as one file, with each page stored as a gzip-compressed serialized Page. Writing
 * calls WNFileBuilderOpen to create the Exchange builder, which may carry note metadata. It then
 * calls WNFileBuilderWrite once per page: the ink and recognition data become a Page, which passes
 * through a temporary file for compression and is appended to the page list. WNFileBuilderClose
 * then writes the file. Reading calls WNFileReadOpen to parse the file and its note metadata, then
 * WNFileReadWriteData per page index to decompress that page through a temporary file and rebuild
 * its page, track and recognition results. Temporary files use fixed names under the given work
 * path, so conversions that share a path use the same files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using WNBaseObject;
using Google.ProtocolBuffers;
using Proto;

namespace ObroTix
{
    public partial class WorldnoteFile
    {
        /// <summary>
        /// Written as the version field of every Exchange, Page and Note built here; the reading
        /// methods in this class do not look at it.
        /// </summary>
        private const int m_iVersion = 100;
        /// <summary>
        /// Size limit given to CodedInputStream when a file is read: 419,430,400 bytes. A larger
        /// Exchange fails to parse, and WNFileReadOpen then returns INTERNAL_FAIL.
        /// </summary>
        private const int m_iFileMaxSize = 1024 * 1024 * 400;//protobufdefault:64MB; //B

        private enum Dialog
        {
            SAVE_DIALOG = 0,
            OPEN_DIALOG = 1,
        }

        /// <summary>
        /// Result codes for every conversion step. Several names share a value (0 for success, 3
        /// for close/cancel), so comparing against any alias gives the same answer; the methods
        /// here compare against SUCCESS.
        /// </summary>
        public enum WFCnvErr
        {
            SUCCESS = 0,
            WFCNV_SUCCESS = 0,
            WFCONNECT_SUCCESS = 0,
            WF_CNV_ERR_NONE = 0,
            INTERNAL_FAIL = 1,
            PARAMETER_ERR = 2,
            DIALOG_CLOSE = 3,
            WFCONNECT_CANCELE = 3,
            SERIALIIZE_FAIL = 4,
            DESERIALIIZE_FAIL = 5,
            NO_RECOG = 6,
            COMPRESS_FAIL = 7,
            DECOMPRESS_FAIL = 8,
            RAWBYTES_ERR = 9,
            NO_PAGE = 10,
            GET_UTF32_FAIL = 11,
        }
        
        /// <summary>
        /// Returns the two bytes of sInput in the machine's byte order, low byte first on
        /// little-endian hardware. An input of -1 gives two 0xFF bytes, the pattern used for stroke
        /// sentinels.
        /// </summary>
        private static byte[] ShortToBytes(short sInput)
        {
            try 
            {
                return BitConverter.GetBytes(sInput);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Inverse of ShortToBytes: bLow goes to index 0 and bHigh to index 1, read in machine byte
        /// order. On little-endian hardware bLow 0x2C with bHigh 0x01 gives 300, and 0xFF with 0xFF
        /// gives -1, which callers receive sign-extended as an int.
        /// </summary>
        private static short BytesToInt(byte bHigh, byte bLow)
        {
	        byte[] sTemp = new byte[2];
	        sTemp[0] = bLow;
	        sTemp[1] = bHigh;
	        try
	        {
		        return BitConverter.ToInt16(sTemp, 0);
	        }
	        catch
	        {
		        return 0;
	        }
        }
        
        /// <summary>
        /// Starts a new Page builder for wnbpPage that holds exactly one Ink built from wTrack.
        /// Points are packed as 4 bytes each, X then Y, and the page size is recorded as the ink's
        /// raw size. Recognition results are added by the caller afterwards. If anything throws,
        /// the method returns SERIALIIZE_FAIL and npbPage may already hold the partly built page.
        /// </summary>
        private static WFCnvErr AddInkToBuilder(Exchange.Builder exNote, 
                                                WNBPage wnbpPage, 
                                                WNBTrack wTrack, 
                                                out Page.Builder npbPage)
        {
            Ink.Builder nibInk = null;
	        npbPage = null;
        	
	        try
	        {
                Google.ProtocolBuffers.ByteString raw;
                BaseStruct.Point.Builder bpOrigin = new BaseStruct.Point.Builder();

                npbPage = new Page.Builder();

                npbPage.SetVersion(m_iVersion);
                npbPage.SetIdentifier(GuidToIdentifier(wnbpPage.ID));
		        
		        nibInk = new Ink.Builder();

                int iPointCount = wTrack.points.Points.Count;
                
                // Every point takes 4 bytes, so a 3-point track gives a 12-byte buffer. Sentinels
                // take the same room as real points, which keeps point i at offset i * 4.
                byte[] bBytes = new byte[iPointCount * 4];
                byte[] bX = null;
                byte[] bY = null;
                byte[] bSentinel = ShortToBytes(-1);

                for (int i = 0; i < iPointCount; i++)
                {
			        if( wTrack.points.Points.ElementAt(i).ps != WNBPointStatus.PS_SENTINEL )
			        {
                        // Coordinates are cast to short, so only values in -32768..32767 are
                        // stored as given. On little-endian hardware the point (300, 20) is
                        // written as 2C 01 14 00.
                        bX = ShortToBytes((short)wTrack.points.Points.ElementAt(i).posX);
                        bY = ShortToBytes((short)wTrack.points.Points.ElementAt(i).posY);
                        bBytes[i * 4] = bX[0];
                        bBytes[i * 4 + 1] = bX[1];
                        bBytes[i * 4 + 2] = bY[0];
                        bBytes[i * 4 + 3] = bY[1];
                    }
			        else
			        {
                        // A pen-up sentinel is written as X = -1, Y = -1 (FF FF FF FF) whatever
                        // coordinates the point holds. BuilderToInk recognises this pattern, so a
                        // real point at (-1,-1) is also read back as a sentinel.
                        bBytes[i * 4] = bSentinel[0];
                        bBytes[i * 4 + 1] = bSentinel[1];
                        bBytes[i * 4 + 2] = bSentinel[0];
                        bBytes[i * 4 + 3] = bSentinel[1];
			        }
                }
                raw = Google.ProtocolBuffers.ByteString.CopyFrom(bBytes);
		        bBytes = null;
		        nibInk.SetRawPointBytes(raw);
		        
		        BaseStruct.Rect.Builder brRect = new BaseStruct.Rect.Builder();
		        BaseStruct.Size.Builder bsSize = new BaseStruct.Size.Builder();
                BaseStruct.Point.Builder bpPoint = new BaseStruct.Point.Builder();

                int iWidth = 0;
                int iHeight = 0;

		        // Page dimensions are truncated to int and stored as the ink's raw size; on load,
		        // BuilderToInk raises each to at least the valid ink region.
		        iWidth = (int)wnbpPage.Width;
		        iHeight = (int)wnbpPage.Height;
		        bsSize.SetHeight(iHeight);
		        bsSize.SetWidth(iWidth);
		        brRect.SetSize(bsSize);
		        bpPoint.SetX(0);
		        bpPoint.SetY(0);
		        brRect.SetOrigin(bpPoint);
		        nibInk.SetRawSize(bsSize);
                // The ink identifier is the track GUID written as 32 hex digits (see
                // GuidToIdentifier), so the track keeps its ID across a save and load.
                nibInk.SetIdentifier(GuidToIdentifier(wTrack.ID));

                npbPage.AddInks(nibInk);

                bsSize.Clear();
                brRect.Clear();

		        return WFCnvErr.SUCCESS;
	        }
	        catch
	        {
		        return WFCnvErr.SERIALIIZE_FAIL;
	        }	
        }

        /// <summary>
        /// Rebuilds a page and its single track from the first Ink of npPage; any further inks on
        /// the page are not read. The first point of each stroke comes back as DOWN, the rest as
        /// MOVE, and pen-up markers as SENTINEL. Returns PARAMETER_ERR for a null exchange,
        /// RAWBYTES_ERR when the byte count is not a multiple of 4, and DESERIALIIZE_FAIL if
        /// decoding the points throws.
        /// </summary>
        private static WFCnvErr BuilderToInk(Exchange neChange,
                                             Page npPage,
                                             int iPageIndex,
                                             out WNBPage wnbpPage,
                                             out WNBTrack wTrack)
        {
	        wnbpPage = null;
	        wTrack = null;
        	
	        if (neChange != null)
	        {
                Guid gNoteID = new Guid();
		        bool bFirst = true;
		        int iX = 0, iY = 0;
		        int iPointsNum = 0;
		        Ink nIInk = null;

		        wnbpPage = new WNBPage();
		        wTrack = new WNBTrack();
        		
                nIInk = npPage.GetInks(0);

                // The owning note is the exchange's note ID when a note is present, otherwise the
                // empty GUID.
                if (neChange.HasNote == true)
                {
                    gNoteID = IdentifierToGuid(neChange.Note.Identifier);
		        }
		        else
		        {
                    gNoteID = new Guid();
		        }

                // The page identifier is parsed without a HasIdentifier check and outside any try
                // block. A missing or malformed identifier therefore throws out of this method
                // instead of producing an error code.
                wnbpPage.ID = IdentifierToGuid(npPage.Identifier);
                wTrack.BelongPageID = wnbpPage.ID;
                wnbpPage.BelongNoteID = gNoteID;
		        if (npPage.HasIdentifier == true)
		        {
                    wTrack.points.BelongPageID = IdentifierToGuid(npPage.Identifier);
		        }
		        // A track with no stored identifier gets a fresh random GUID, so its ID differs on
		        // every load.
		        if (nIInk.HasIdentifier == true)
		        {
                    wTrack.ID = IdentifierToGuid(nIInk.Identifier);
		        }
		        else
		        {
                    wTrack.ID = Guid.NewGuid();
		        }

                // Every point takes 4 bytes, so a length such as 10 cannot be split into points
                // and is rejected before any decoding.
                if ((nIInk.RawPointBytes.Length % 4) != 0)
                {
                    return WFCnvErr.RAWBYTES_ERR;
		        }

		        iPointsNum = (nIInk.RawPointBytes.Length / 4);
		        
		        bFirst = true;
                // Margins are not stored in the file; every loaded page gets the default ink
                // margin on all four sides.
                wnbpPage.MarginButtom = pelleTor.MyInkCS.GetDefaultInkMargin();
                wnbpPage.MarginLeft = pelleTor.MyInkCS.GetDefaultInkMargin();
                wnbpPage.MarginRight = pelleTor.MyInkCS.GetDefaultInkMargin();
                wnbpPage.MarginTop = pelleTor.MyInkCS.GetDefaultInkMargin();
        		
                double lpWidth = 0d;
                double lpHeight = 0d;

                pelleTor.MyInkCS.GetInkVaildRgn(out lpWidth, out lpHeight);

		        // With a stored raw size, each dimension becomes the larger of the stored value
		        // and the valid ink region. A stored width of 800 against a region width of 1024
		        // gives 1024; a stored width of 1200 stays 1200. Without a raw size, Width and
		        // Height keep the values of a new WNBPage.
		        if (nIInk.HasRawSize == true)
		        {
			        if (nIInk.RawSize.Width >= lpWidth)
			        {
				        wnbpPage.Width = (uint)nIInk.RawSize.Width;
                        if (wnbpPage.Width < lpWidth)
				        {
					        wnbpPage.Width = (uint)lpWidth;
				        }
			        }
			        else
			        {
				        wnbpPage.Width = (uint)lpWidth;
			        }

			        if (nIInk.RawSize.Height >= lpHeight)
			        {
				        wnbpPage.Height = (uint)nIInk.RawSize.Height;
                        if (wnbpPage.Height < lpHeight)
				        {
					        wnbpPage.Height = (uint)lpHeight;
				        }
			        }
			        else
			        {
				        wnbpPage.Height = (uint)lpHeight;
			        }
		        }


                // A page with no point bytes is valid: the track comes back empty, and the caller
                // still goes on to read recognition results.
                if (iPointsNum == 0)
                {
                    return WFCnvErr.SUCCESS;
                }

                try
                {
                    byte[] bList = nIInk.RawPointBytes.ToByteArray();

                    int i = 0;

                    for (i = 0; i < iPointsNum; i++)
                    {
                        // Each 4-byte record is X low, X high, Y low, Y high, and BytesToInt takes
                        // the high byte first.
                        iX = BytesToInt(bList[i * 4 + 1], bList[i * 4]);
                        iY = BytesToInt(bList[i * 4 + 3], bList[i * 4 + 2]);

                        // Only X == -1 with Y of -1 or 0 counts as a pen-up marker. It is stored
                        // as SENTINEL, and the next point starts a new stroke. X == -1 with any
                        // other Y falls through and is kept as an ordinary point.
                        if (iX == -1)
                        {
                            if (iY == -1 || iY == 0)
                            {
                                wTrack.points.AddPoint(iX, iY, WNBPointStatus.PS_SENTINEL);
                                bFirst = true;
                                continue;
                            }
                        }

                        // bFirst starts true and is reset after each sentinel, so records (-1,-1),
                        // (5,5), (6,6) become SENTINEL, DOWN, MOVE.
                        if (bFirst == true)
                        {
                            wTrack.points.AddPoint(iX, iY, WNBPointStatus.PS_DOWN);
                            bFirst = false;
                        }
                        else
                        {
                            wTrack.points.AddPoint(iX, iY, WNBPointStatus.PS_MOVE);
                        }
                    }

                    bList = null;

                    // Each loop pass adds exactly one point, so when the new track starts empty,
                    // index iPointsNum - 1 is the last decoded point. Its Y is set to 0 whatever
                    // value was stored.
                    wTrack.points.Points[iPointsNum - 1].posY = 0;
                    return WFCnvErr.SUCCESS;
                }
                catch
                {
                    return WFCnvErr.DESERIALIIZE_FAIL;
                }
	        }
	        else
	        {
		        return WFCnvErr.PARAMETER_ERR;
	        }
        }

        /// <summary>
        /// Converts one recognition result into a RecogHistory builder. Entries go in reading
        /// order: one per word, then one newline entry at the end of each line. ResultString is the
        /// concatenated word text with a newline after each line. A null input returns
        /// PARAMETER_ERR with a null builder. Any exception returns SERIALIIZE_FAIL, and the out
        /// builder is then the empty one created at the start.
        /// </summary>
        private static WFCnvErr AddRecogToBuilder(WNBRecogResult wResult, out RecogHistory.Builder nRecogHistory)
        {
            nRecogHistory = null;

            if (wResult == null)
            {
                return WFCnvErr.PARAMETER_ERR;
            }


            int i = 0;
            int j = 0;
            int k = 0;
            int l = 0;
            int iSpaceNum = 0;
            string aWord = "";
            string aCand = "";
            string aNext = "\n";
            System.Collections.ObjectModel.ObservableCollection<WNBWord> cwCands;
            WNBRectangle brRect = null;

            try
            {
                nRecogHistory = new RecogHistory.Builder();

                RecogHistory.Builder rhRecogTemp = new RecogHistory.Builder();
                RecogHistory.Types.TextResult.Builder trTRTemp = new RecogHistory.Types.TextResult.Builder();
                BaseStruct.Rect.Builder brRectTemp = new BaseStruct.Rect.Builder();
                BaseStruct.Size.Builder bsSizeTemp = new BaseStruct.Size.Builder();
                BaseStruct.Point.Builder bpPointTemp = new BaseStruct.Point.Builder();

                i = wResult.Lines.Count;
                int iWidth = 0;
	            int iHeight = 0;
	            int iBottomBlankHeight = (int)pelleTor.MyInkCS.GetDefaultInkMargin();
	            int iLeftBlankWidth = (int)pelleTor.MyInkCS.GetDefaultInkMargin();

                for (k = 0; k < i; k++)
                {
                    j = wResult.Lines.ElementAt(k).Words.Count;

                    cwCands = wResult.Lines.ElementAt(k).Words;

                    for (l = 0; l < j; l++)
                    {
                        WNBWord wNWord = cwCands.ElementAt(l);
                        // For one line holding words "A" and "B", ResultString becomes "AB"
                        // followed by a newline. A null Word adds nothing to the string.
                        aWord += wNWord.Word;
                        if (wNWord.Word != null)
                            aCand = wNWord.Word;
                        else
                            aCand = "";

                        // The candidate string is the word itself followed by every CandWord entry
                        // in order; the loop and the final append together concatenate all of
                        // them. Word "A" with candidates ["x","y"] gives "Axy". BuilderToRecog
                        // drops the first code point to get the candidate list back.
                        if (wNWord.CandWord != null)
                        {
                            iSpaceNum = wNWord.CandWord.Length;
                            for (int s = 0; s < (iSpaceNum - 1); s++)
                            {
                                aCand += wNWord.CandWord[s];
                            }

                            if (iSpaceNum > 0)
                                aCand += wNWord.CandWord[iSpaceNum - 1];
                            else
                                aCand += "";

                            trTRTemp.SetCandidate(aCand);
                        }
                        else
                        {
                            trTRTemp.SetCandidate(aCand);
                        }
                        // The frame is stored as origin (left, top) plus size, with width = right
                        // - left and height = buttom - top. A frame with left 10, top 20, right
                        // 40, buttom 60 becomes origin (10,20) with size 30x40.
                        brRect = wNWord.Frame;
                        iWidth = brRect.right - brRect.left;
                        iHeight = brRect.buttom - brRect.top;
                        bsSizeTemp.SetHeight(iHeight);
                        bsSizeTemp.SetWidth(iWidth);
                        brRectTemp.SetSize(bsSizeTemp);
                        bpPointTemp.SetX(brRect.left);
                        bpPointTemp.SetY(brRect.top);
                        brRectTemp.SetOrigin(bpPointTemp);
                        trTRTemp.SetRect(brRectTemp);
                        rhRecogTemp.AddRecognitionResults(trTRTemp);

                        // The temporary builders are cleared after each entry so that no field of
                        // one word carries over into the next.
                        bsSizeTemp.Clear();
                        trTRTemp.Clear();
                        brRectTemp.Clear();
                        bpPointTemp.Clear();
                    }

                    // Each line ends with an extra entry whose candidate is a newline and whose
                    // rect is zero-sized at (0,0), matching the newline appended to the result
                    // string.
                    aWord += "\n";
                    trTRTemp.SetCandidate(aNext);
                    iWidth = 0;
                    iHeight = 0;
                    bsSizeTemp.SetHeight(iHeight);
                    bsSizeTemp.SetWidth(iWidth);
                    brRectTemp.SetSize(bsSizeTemp);
                    bpPointTemp.SetX(0);
                    bpPointTemp.SetY(0);
                    brRectTemp.SetOrigin(bpPointTemp);
                    trTRTemp.SetRect(brRectTemp);
                    rhRecogTemp.AddRecognitionResults(trTRTemp);

                    bsSizeTemp.Clear();
                    trTRTemp.Clear();
                    brRectTemp.Clear();
                    bpPointTemp.Clear();
                }

                // The clip rect uses the same origin-plus-size encoding as the word frames, taken
                // from FullFrame.
                brRect = wResult.FullFrame;

                iWidth = brRect.right - brRect.left;
                iHeight = brRect.buttom - brRect.top;
                bsSizeTemp.SetHeight(iHeight);
                bsSizeTemp.SetWidth(iWidth);
                brRectTemp.SetSize(bsSizeTemp);
                bpPointTemp.SetX(brRect.left);
                bpPointTemp.SetY(brRect.top);
                brRectTemp.SetOrigin(bpPointTemp);
                rhRecogTemp.SetClipRect(brRectTemp);
                rhRecogTemp.SetIdentifier(GuidToIdentifier(wResult.ID));
                rhRecogTemp.SetResultString(aWord);

                nRecogHistory = rhRecogTemp;

                return WFCnvErr.SUCCESS;
            }
            catch (Exception e)
            {
                return WFCnvErr.SERIALIIZE_FAIL;
	        }
        }

        /// <summary>
        /// Splits a string into one string per Unicode code point, joining surrogate pairs: "a😀b"
        /// gives ["a", "😀", "b"] with iWordCount 3. With isCand the first code point is dropped,
        /// giving ["😀", "b"] and 2. Null input, or any exception while splitting, returns
        /// GET_UTF32_FAIL and leaves Output null.
        /// </summary>
        private static WFCnvErr UTF32StringToUTF32StringArray(string aInputStr, out string[] Output, out int iWordCount, bool isCand = false)
        {
            iWordCount = 0;
            Output = null;
            if (aInputStr == null)
            {
                return WFCnvErr.GET_UTF32_FAIL;
            }

            List<string> strNew = new List<string>();
            int uniCodes = 0;
            string strChar = null;

            char[] aChar = aInputStr.ToCharArray();
            int iCount = aChar.Length;
            try
            {
                for (int i = 0; i < iCount; i++)
                {
                    // A high surrogate that is not followed by a low surrogate is dropped. One in
                    // the last position makes aChar[i + 1] throw, and a lone low surrogate makes
                    // ConvertFromUtf32 throw; both end in GET_UTF32_FAIL.
                    if (Char.IsHighSurrogate(aChar[i]) == true)
                    {
                        if (Char.IsLowSurrogate(aChar[i + 1]) == true)
                        {
                            uniCodes = Char.ConvertToUtf32(aChar[i], aChar[i + 1]);   //surrogate pair to UTF-32 code
                            strChar = Char.ConvertFromUtf32(uniCodes);
                            strNew.Add(strChar);
                            i++;
                            continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        strChar = Char.ConvertFromUtf32(aChar[i]);
                        strNew.Add(strChar);
                        continue;
                    }
                }

                if (!isCand)
                {
                    int iLen = strNew.Count;
                    iWordCount = iLen;
                    Output = new string[iLen];
                    for (int i = 0; i < iLen; i++)
                    {
                        Output[i] = strNew.ElementAt(i);
                    }
                }
                else
                {
                    // With isCand and an empty input, iLen is -1. iWordCount is set to -1 before
                    // the array allocation throws, so the method returns GET_UTF32_FAIL with a
                    // count of -1.
                    int iLen = strNew.Count - 1;
                    iWordCount = iLen;
                    Output = new string[iLen];
                    for (int i = 0; i < iLen; i++)
                    {
                        Output[i] = strNew.ElementAt(i + 1);
                    }
                }

                strNew.Clear();
                strNew = null;

                return WFCnvErr.SUCCESS;
            }
            catch (Exception e)
            {
                return WFCnvErr.GET_UTF32_FAIL;
            }
        }
        
        /// <summary>
        /// Rebuilds the recognition results stored on npPage. Each RecogHistory becomes a
        /// WNBRecogResult whose lines come from splitting ResultString on newlines and whose words
        /// are single code points. Each word takes the next RecognitionResults entry for its frame
        /// and candidates. Returns PARAMETER_ERR for a null exchange and NO_RECOG, with wRecogs
        /// null, for a page with no results. If anything throws, such as an entry index past the
        /// end of the list, it returns DESERIALIIZE_FAIL and wRecogs may hold the results built so
        /// far.
        /// </summary>
        private static WFCnvErr BuilderToRecog(Exchange neChange,
                                               Page npPage,
                                               int iPageIndex,
                                               out WNBRecogResults wRecogs)
        {
            wRecogs = null;
            if (neChange == null)
            {
                return WFCnvErr.PARAMETER_ERR;
            }


            try
            {
                int iRecogCount = npPage.RecognizationsCount;
                if (iRecogCount == 0)
                {
                    return WFCnvErr.NO_RECOG;
                }

                WNBLine wLine = null;
                WNBWord wWord = null;
                WNBRecogResult wResult = null;
                BaseStruct.Rect brRect = null;
                RecogHistory.Types.TextResult trTR = null;
                RecogHistory rhRecog = null;
                int iCouldBeWordCount = 0;
                int iLineCount = 0;
                int iStringLen = 0;
                int iWordCount = 0;
                string strCand = "";

                wRecogs = new WNBRecogResults();
                wRecogs.BelongPageID = IdentifierToGuid(npPage.Identifier);

                int iBottomBlankHeight = (int)pelleTor.MyInkCS.GetDefaultInkMargin();
	            int iLeftBlankWidth = (int)pelleTor.MyInkCS.GetDefaultInkMargin();

                for (int iRecogIndex = 0; iRecogIndex < iRecogCount; iRecogIndex++)
                {
                    wResult = new WNBRecogResult();
                    rhRecog = npPage.GetRecognizations(iRecogIndex);

                    iCouldBeWordCount = rhRecog.RecognitionResultsList.Count;
                    wResult.ID = IdentifierToGuid(rhRecog.Identifier);
                    wResult.FullFrame = new WNBRectangle(); 
                    // The clip rect's origin and size are turned back into edges: origin (10,20)
                    // with size 30x40 gives left 10, top 20, right 40, buttom 60.
                    wResult.FullFrame.right = rhRecog.ClipRect.Origin.X + rhRecog.ClipRect.Size.Width;
                    wResult.FullFrame.left = rhRecog.ClipRect.Origin.X;
                    wResult.FullFrame.buttom = rhRecog.ClipRect.Origin.Y + rhRecog.ClipRect.Size.Height;
                    wResult.FullFrame.top = rhRecog.ClipRect.Origin.Y;

                    string aString = rhRecog.ResultString;

                    string[] aLines = aString.Split('\n');
                    string[] aWords = null;
                    string[] aCands = null;

                    string aNext = "\n";

                    iStringLen = 0;
                
                    iLineCount = aLines.Length;
                    iStringLen = 0;
                    GetRecogStrLen(iLineCount, ref iStringLen, ref aLines);
                    
                    // The line count drops by one at the first empty piece, and the scan stops
                    // there. A result string of "AB", newline, "CD", newline splits into ["AB",
                    // "CD", ""], so 2 lines are processed.
                    for (int i = 0; i < iLineCount; i++)
                    {
                        if (aLines[i].Length < 1)
                        {
                            iLineCount--;
                            break;
                        }
                    }

                    int iResultIndex = 0;
                    
                    for (int i = 0; i < iLineCount; i++)
                    {
                        iWordCount = 0;
                        wLine = new WNBLine();
                        aWords = null;
                    
                        // Each code point of the line becomes its own WNBWord. iResultIndex
                        // advances once per word and keeps counting across all lines of the same
                        // result.
                        UTF32StringToUTF32StringArray(aLines[i], out aWords, out iWordCount);
                        for(int j = 0; j < iWordCount; j++)
                        {
                            if (aWords[j] == aNext)
                            {
                                iResultIndex++;
                                continue;
                            }
                        
                            wWord = new WNBWord();

                            trTR = rhRecog.RecognitionResultsList[iResultIndex];
                            
                            // Frame is set only when the entry has a rect with both an origin and
                            // a size; otherwise the word keeps the Frame of a new WNBWord.
                            if (trTR.HasRect == true)
                            {
                                brRect = trTR.Rect;
                                if (brRect.HasOrigin == true && brRect.HasSize == true)
                                {
                                    wWord.Frame = new WNBRectangle();
                                    wWord.Frame.right = brRect.Origin.X + brRect.Size.Width;
                                    wWord.Frame.left = brRect.Origin.X;
                                    wWord.Frame.buttom = brRect.Origin.Y + brRect.Size.Height;
                                    wWord.Frame.top = brRect.Origin.Y;
                                }
                            }

                            wWord.Word = aWords[j];
                            strCand = trTR.Candidate;

                            aCands = null;

                            // The stored candidate begins with the word itself (see
                            // AddRecogToBuilder), so isCand drops that first code point. A
                            // candidate holding only the word gives a count of 0, an empty one
                            // gives -1, and in both cases CandWord stays null.
                            UTF32StringToUTF32StringArray(strCand, out aCands, out iCouldBeWordCount, true);
                            if (iCouldBeWordCount > 0)
                            {
                                wWord.CandWord = aCands;
                            }
                            else
                            {
                                wWord.CandWord = null;
                            }

                            wLine.Words.Add(wWord);

                            iResultIndex++;
                        }
                        wResult.Lines.Add(wLine);
                        // RecogCharset is reassigned on every line from the history's Language, so
                        // a result with no lines keeps the charset of a new WNBRecogResult.
                        wResult.RecogCharset = ppRecog.GetLanguageType(rhRecog.Language);
                    }
                    wRecogs.Results.Add(wResult);
                }
                return WFCnvErr.SUCCESS;
            }
            catch (Exception e)
            {
                return WFCnvErr.DESERIALIIZE_FAIL;
	        }        
        }

        /// <summary>
        /// Maps the five note face styles one to one onto stored note styles; any other value is
        /// saved as AppleGreen.
        /// </summary>
        private static Note.Types.NoteStyle GetNoteStyle(NoteFaceStyle style)
        {
	        switch( style )
	        {
	        case NoteFaceStyle.NFS_WN1:
		        return Note.Types.NoteStyle.AppleGreen;
	        case NoteFaceStyle.NFS_WN2:
		        return Note.Types.NoteStyle.OceanBlue;
	        case NoteFaceStyle.NFS_WN3:
		        return Note.Types.NoteStyle.Orange;
	        case NoteFaceStyle.NFS_WN4:
		        return Note.Types.NoteStyle.RubyRed;
	        case NoteFaceStyle.NFS_WN5:
		        return Note.Types.NoteStyle.RomanticPurple;
	        default:
		        return Note.Types.NoteStyle.AppleGreen;
	        }
        }

        /// <summary>
        /// Inverse of the mapping above, so NFS_WN1 through NFS_WN5 survive a save and load
        /// unchanged. An unknown stored style loads as NFS_WN1.
        /// </summary>
        private static NoteFaceStyle GetNoteStyle(Note.Types.NoteStyle style)
        {
	        switch( style )
	        {
	        case Note.Types.NoteStyle.AppleGreen:
		        return NoteFaceStyle.NFS_WN1;
	        case Note.Types.NoteStyle.OceanBlue:
		        return NoteFaceStyle.NFS_WN2;
	        case Note.Types.NoteStyle.Orange:
		        return NoteFaceStyle.NFS_WN3;
	        case Note.Types.NoteStyle.RubyRed:
		        return NoteFaceStyle.NFS_WN4;
	        case Note.Types.NoteStyle.RomanticPurple:
		        return NoteFaceStyle.NFS_WN5;
	        default:
		        return NoteFaceStyle.NFS_WN1;
	        }
        }

        /// <summary>
        /// Copies note metadata into a new Note builder. Name, keyword and description are written
        /// only when non-null, and the page count only when above 0, so absent fields stay unset
        /// and BuilderToNote leaves them at their defaults on load. Times are stored as whole
        /// seconds since the Unix epoch.
        /// </summary>
        private static WFCnvErr NoteToBuilder(WNBNote wnbNote, out Note.Builder nbNote)
        {
	        nbNote = null;

	        try
	        {
                nbNote = new Note.Builder();

                nbNote.SetVersion(m_iVersion);

                nbNote.SetIdentifier(GuidToIdentifier(wnbNote.ID));

                if (wnbNote.Name != null)
                    nbNote.SetName(wnbNote.Name);

                if (wnbNote.KeyWord != null)
                    nbNote.SetKeyword(wnbNote.KeyWord);

                nbNote.SetCreatedTime(ConvertToUnixTimestamp(wnbNote.CreateTime));
                nbNote.SetModifiedTime(ConvertToUnixTimestamp(wnbNote.ModifyTime));

                if (wnbNote.PageCount > 0)
                {
                    nbNote.SetPageCount((int)wnbNote.PageCount);
                }

                if (wnbNote.Description != null)
                {
                    nbNote.SetDesc(wnbNote.Description);
                }

                nbNote.SetStyle(GetNoteStyle(wnbNote.Style));

	            return WFCnvErr.SUCCESS;
            }
            catch
            {
                return WFCnvErr.SERIALIIZE_FAIL;
            }
        }

        /// <summary>
        /// Reverse of NoteToBuilder: only the fields present in the stored note are copied, so
        /// missing ones keep the defaults of a new WNBNote. Returns PARAMETER_ERR when the exchange
        /// is null or has no note. Returns DESERIALIIZE_FAIL if a field conversion throws, such as
        /// an identifier shorter than 32 characters.
        /// </summary>
        private static WFCnvErr BuilderToNote(Exchange neChange, out WNBNote wnbNote)
        {
	        wnbNote = null;

        	if( neChange != null )
        	{
		        if( !neChange.HasNote )
		        {
			        return WFCnvErr.PARAMETER_ERR;
		        }
		        try
		        {
                    Note nNote = neChange.Note;

			        wnbNote = new WNBNote();
			        if( nNote.HasIdentifier == true )
			        {
                        wnbNote.ID = IdentifierToGuid(nNote.Identifier);
                    }
			        if( nNote.HasName == true )
			        {
				        wnbNote.Name = nNote.Name;
			        }
			        if( nNote.HasKeyword == true )
			        {
				        wnbNote.KeyWord = nNote.Keyword;
			        }
			        if( nNote.HasCreatedTime == true )
			        {
				        wnbNote.CreateTime = ConvertFromUnixTimestamp(nNote.CreatedTime);
			        }
			        if( nNote.HasModifiedTime == true )
			        {
				        wnbNote.ModifyTime = ConvertFromUnixTimestamp(nNote.ModifiedTime);
			        }
			        if( nNote.HasPageCount == true )
			        {
				        wnbNote.PageCount = (uint)nNote.PageCount;
			        }
			        if( nNote.HasDesc == true )
			        {
				        wnbNote.Description = nNote.Desc;
			        }

			        // An absent style falls back to NFS_WN1, the same value an unknown style maps
			        // to.
			        if( nNote.HasStyle == true )
			        {
				        wnbNote.Style = GetNoteStyle(nNote.Style);
			        }
			        else
			        {
				        wnbNote.Style = NoteFaceStyle.NFS_WN1;
			        }
		        }
		        catch
		        {
			        return WFCnvErr.DESERIALIIZE_FAIL;
		        }

		        return WFCnvErr.SUCCESS;
        	}
        	else
        	{
		        return WFCnvErr.PARAMETER_ERR;
	        }
        }

        /// <summary>
        /// Starts an Exchange builder carrying only the version. The caller then adds pages with
        /// WNFileBuilderWrite and writes the file with WNFileBuilderClose.
        /// </summary>
        public static WFCnvErr WNFileBuilderOpen(out Exchange.Builder exNote)
        {
            exNote = new Exchange.Builder();

            if (exNote != null)
            {
                exNote.SetVersion(m_iVersion);
                return WFCnvErr.SUCCESS;
            }

	        return WFCnvErr.INTERNAL_FAIL;
        }

        /// <summary>
        /// Like the overload above, but also stores the note's metadata. exNote is replaced with a
        /// new builder before the arguments are checked, so a null note returns PARAMETER_ERR with
        /// the caller's reference already pointing at a new builder that has no version. A failed
        /// note conversion is reported as DESERIALIIZE_FAIL.
        /// </summary>
        public static WFCnvErr WNFileBuilderOpen(WNBNote wnbNote, ref Exchange.Builder exNote)
        {
            exNote = new Exchange.Builder();
            Note.Builder nbNote = new Note.Builder();

            if ((exNote != null) && (wnbNote != null))
            {
                exNote.SetVersion(m_iVersion);

                WFCnvErr eError = NoteToBuilder(wnbNote, out nbNote);
                if (eError != WFCnvErr.SUCCESS)
                {
                    return WFCnvErr.DESERIALIIZE_FAIL;
                }

                try
                {
                    exNote.SetNote(nbNote);
                    return WFCnvErr.SUCCESS;
                }
                catch
                {
                    return WFCnvErr.DESERIALIIZE_FAIL;
                }
            }
            else
            {
                return WFCnvErr.PARAMETER_ERR;
            }
        }

        /// <summary>
        /// Removes the two temporary page files if they exist. A failed delete is ignored, so
        /// cleanup never changes the caller's result.
        /// </summary>
        private static void DeleteTempZipData(string sFile, string sNewFile)
        {
	        if (System.IO.File.Exists(sFile) == true)
	        {
		        try
		        {
			        System.IO.File.Delete(sFile);
		        }
		        catch
		        {
		        }
	        }

	        if (System.IO.File.Exists(sNewFile) == true)
	        {
		        try
		        {
			        System.IO.File.Delete(sNewFile);
		        }
		        catch
		        {
		        }
	        }
        }

        /// <summary>
        /// Adds one page to the exchange. The ink and any recognition results are built into a
        /// Page, serialized to sWorkTempPath + "page", compressed by CSharpZip and appended to the
        /// exchange's page list, and then the temporary files are deleted. Pages are appended in
        /// call order, which fixes the index later passed to WNFileReadWriteData. sWorkTempPath is
        /// joined by plain concatenation, so it needs a trailing directory separator for the files
        /// to land inside that directory.
        /// </summary>
        public static WFCnvErr WNFileBuilderWrite(Exchange.Builder exNote,
                                                  WNBPage wnbpPage,
                                                  WNBTrack wTrack,
                                                  WNBRecogResults wResults,
                                                  string sWorkTempPath)
        {
            Page.Builder pbNote = null;
            RecogHistory.Builder rhRecog = null;

	        WFCnvErr ceError = AddInkToBuilder(exNote, wnbpPage, wTrack, out pbNote);
	        if (ceError != WFCnvErr.SUCCESS)
	        {
		        return ceError;
	        }

	        if (wResults != null)
	        {
		        int iRecogCount = wResults.Results.Count;
		        for (int i = 0; i < iRecogCount; i++)
		        {
			        AddRecogToBuilder(wResults.Results.ElementAt(i), out rhRecog);
			        // Each result's language is stored beside it as the value from
			        // ppRecog.GetLanguageValue; BuilderToRecog maps it back with
			        // ppRecog.GetLanguageType.
			        rhRecog.SetLanguage(ppRecog.GetLanguageValue(wResults.Results.ElementAt(i).RecogCharset));

			        if (rhRecog != null)
			        {
				        pbNote.AddRecognizations(rhRecog);
			        }
		        }
            }

            System.IO.FileStream file;
            try
            {
                // From building the page through compression, any exception returns INTERNAL_FAIL.
                Page pPage = pbNote.Build();

                string aPageUncompressedName = sWorkTempPath + "page";
                string aPageCompressedName = sWorkTempPath + "page.gz";

                file = System.IO.File.Create(aPageUncompressedName);
                pPage.WriteTo(file);
                file.Close();


                byte[] bCompressedBytes = null;
                System.IO.FileInfo fPageFile = new System.IO.FileInfo(aPageUncompressedName);
                // The compressed bytes come back through the out parameter, and a null result is
                // treated as a compression failure.
                CSharpZip.CompressFileToGz(fPageFile, out bCompressedBytes);

                // Both temporary files are deleted on the success path and on each failure path
                // after compression.
                if (bCompressedBytes != null)
                {
                    try
                    {
                        Google.ProtocolBuffers.ByteString bsPage = Google.ProtocolBuffers.ByteString.CopyFrom(bCompressedBytes);
                        exNote.AddZipPages(bsPage);
                        DeleteTempZipData(aPageUncompressedName, aPageCompressedName);
                        bCompressedBytes = null;
                        return WFCnvErr.SUCCESS;
                    }
                    catch
                    {
                        DeleteTempZipData(aPageUncompressedName, aPageCompressedName);
                        bCompressedBytes = null;
                        return WFCnvErr.INTERNAL_FAIL;
                    }
                }
                else
                {
                    DeleteTempZipData(aPageUncompressedName, aPageCompressedName);
                    return WFCnvErr.INTERNAL_FAIL;
                }
            }
            catch (Exception e)
            {
                return WFCnvErr.INTERNAL_FAIL;
            }
        }

        /// <summary>
        /// Builds the finished exchange and writes it to sFileName, replacing any existing file.
        /// Returns PARAMETER_ERR for a null name and INTERNAL_FAIL if building or writing fails.
        /// </summary>
        public static WFCnvErr WNFileBuilderClose(Exchange.Builder exNote, string sFileName)
        {
	        if (sFileName != null)
	        {
                try
                {
                    Exchange myExchange = exNote.Build();
                    try
                    {
                        System.IO.FileStream file = System.IO.File.Create(sFileName);            
                        myExchange.WriteTo(file);
                        file.Close();
                        return WFCnvErr.SUCCESS;
                    }
                    catch (InvalidProtocolBufferException e)
                    {
                        return WFCnvErr.INTERNAL_FAIL;
                    }
                    catch (IOException e)
                    {
                        return WFCnvErr.INTERNAL_FAIL;
                    }
                }
                catch
                {
                    return WFCnvErr.INTERNAL_FAIL;
                }
	        }
	    
	        return WFCnvErr.PARAMETER_ERR;
        }

        /// <summary>
        /// Deletes the given file if it exists and ignores any failure.
        /// </summary>
        private static void DeleteTempppsrc(string sppsrc)
        {
	        if (System.IO.File.Exists(sppsrc) == true)
	        {
		        try
		        {
			        System.IO.File.Delete(sppsrc);
		        }
		        catch
		        {
		        }
	        }
        }

        /// <summary>
        /// Parses the whole file into an Exchange, with the size limit raised to m_iFileMaxSize,
        /// and converts the note metadata when a note is present. A file without a note returns
        /// SUCCESS with wNote null. Pages are read afterwards, one at a time, through
        /// WNFileReadWriteData. Protobuf parse errors and IO errors return INTERNAL_FAIL;
        /// exceptions of other types reach the caller.
        /// </summary>
        public static WFCnvErr WNFileReadOpen(string sWorkPath, string sFileName, out Exchange neChange, out WNBNote wNote)
        {
            neChange = null;
            wNote = null;
            try
            {
                System.IO.FileStream fs = new System.IO.FileStream(sFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                CodedInputStream cis = CodedInputStream.CreateInstance(fs);

                cis.SetSizeLimit(m_iFileMaxSize);

                // ParseFrom reads the whole stream into the message, so fs can be closed straight
                // away, and later page reads work only from the in-memory Exchange.
                neChange = Exchange.ParseFrom(cis);
                fs.Close();
                
                if (neChange.HasNote == true)
                {
                    WFCnvErr eError;
                    eError = BuilderToNote(neChange, out wNote);
                    return eError;
                }
                else
                {
                    return WFCnvErr.SUCCESS;
                }
            }
            catch (InvalidProtocolBufferException e)
            {
                return WFCnvErr.INTERNAL_FAIL;
            }
            catch (IOException e)
            {
                return WFCnvErr.INTERNAL_FAIL;
            }
        }
        
        /// <summary>
        /// Wraps the array in a MemoryStream so the gzip helper, which reads from a stream, can
        /// decompress it.
        /// </summary>
        private static Stream BytesToStream(byte[] bytes)
        {
            Stream stream = new MemoryStream(bytes);
            return stream;
        }

        /// <summary>
        /// Decompresses page iPage of the exchange to sOutPath + "page" and parses that file into a
        /// Page. An out-of-range index, an empty entry, a decompressor result other than 0 or a
        /// missing output file each give DECOMPRESS_FAIL. The caller deletes the temporary file.
        /// </summary>
        private static WFCnvErr GetPageFromZipByte(Exchange neChange, int iPage, string sOutPath, out Page pPage)
        {
            pPage = null;

            try
            {
                Google.ProtocolBuffers.ByteString cRawByte = neChange.ZipPagesList[iPage];
                byte[] bPageBuffer = cRawByte.ToByteArray();
                if (bPageBuffer != null)
                {

                    if (bPageBuffer.Length > 0)
                    {
                        Stream sCompressedPage = BytesToStream(bPageBuffer);

                        //GZip不支持字节解压，只能先由字节变成流，再解压到文件，再加载
                        string aUncompressedName = sOutPath + "page";

                        if (CSharpZip.DecompressGzToFile(sCompressedPage, aUncompressedName) == 0)
                        {
                            if (System.IO.File.Exists(aUncompressedName) == true)
                            {
                                // The Page is fully parsed before the file is closed, so the
                                // caller can delete the file as soon as this returns.
                                System.IO.FileStream file = new System.IO.FileStream(aUncompressedName, System.IO.FileMode.Open);
                                pPage = Page.ParseFrom(file);
                                file.Close();
                                sCompressedPage.Close();
                                return WFCnvErr.SUCCESS;
                            }
                            else
                            {
                                sCompressedPage.Close();
                                return WFCnvErr.DECOMPRESS_FAIL;
                            }
                        }

                        sCompressedPage.Close();
                    }

                    return WFCnvErr.DECOMPRESS_FAIL;
                }
                else
                {
                    return WFCnvErr.DECOMPRESS_FAIL;
                }
            }
            catch
            {
                return WFCnvErr.DECOMPRESS_FAIL;
            }
        }

        /// <summary>
        /// Reads one page by index. It clears leftover temporary files, decompresses and parses the
        /// page, deletes the temporary files again, rebuilds the page and track, and then rebuilds
        /// the recognition results. A page without recognition results still returns SUCCESS, with
        /// wResults null. A null exchange, or an index at or past the page count, returns
        /// INTERNAL_FAIL. A negative index passes the first check and ends as DECOMPRESS_FAIL.
        /// </summary>
        public static WFCnvErr WNFileReadWriteData(Exchange neChange,
                                                   string sOutPath,
                                                   int iPageIndex,
                                                   out WNBPage wnbpPage,
                                                   out WNBTrack wTrack,
                                                   out WNBRecogResults wResults)
        {
            string aPageUncompressedName = sOutPath + "page";
            string aPageCompressedName = sOutPath + "page.gz";
	        Page pPage = null;
            wnbpPage = null;
            wTrack = null;
            wResults = null;

            if (neChange != null && iPageIndex >= neChange.ZipPagesList.Count)
            {
                return WFCnvErr.INTERNAL_FAIL;
            }

            if (neChange != null)
            {
                DeleteTempZipData(aPageUncompressedName, aPageCompressedName);

                WFCnvErr ceError;
        
                ceError = GetPageFromZipByte(neChange, iPageIndex, sOutPath, out pPage);
        
                // The files are deleted before the error check, so they are removed whether or not
                // decompression succeeded.
                DeleteTempZipData(aPageUncompressedName, aPageCompressedName);

                if (ceError != WFCnvErr.SUCCESS)
                {
                    return ceError;
                }

                ceError = BuilderToInk(neChange, pPage, iPageIndex, out wnbpPage, out wTrack);
                if (ceError != WFCnvErr.SUCCESS)
                {
                    return ceError;
                }

                ceError = BuilderToRecog(neChange, pPage, iPageIndex, out wResults);
                
                if (ceError == WFCnvErr.SUCCESS || ceError == WFCnvErr.NO_RECOG)
                {
                    return WFCnvErr.SUCCESS;
                }

                return ceError;
            }
            else
            {
                return WFCnvErr.INTERNAL_FAIL;
            }
        }
        
        /// <summary>
        /// WNFileReadOpen already read the whole exchange into memory and closed the file, so there
        /// is nothing to release and this only returns SUCCESS.
        /// </summary>
        public static WFCnvErr WNFileReadClose(Exchange neChange)
        {                            
            return WFCnvErr.SUCCESS;
        }
        
        /// <summary>
        /// Turns whole seconds since the Unix epoch into local time: 86400 is one day past the
        /// epoch, which is then shifted into the current time zone.
        /// </summary>
        private static DateTime ConvertFromUnixTimestamp(double dTimestamp)  
        {  
	        DateTime dBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0); 
	        DateTime dTimeDate = dBaseTime.AddSeconds(dTimestamp);  
	        TimeZone TimeCurrentZone = TimeZone.CurrentTimeZone;
	        DateTime TimeConvertedZone = TimeCurrentZone.ToLocalTime(dTimeDate);

	        return TimeConvertedZone;  
        }

        /// <summary>
        /// Inverse of ConvertFromUnixTimestamp. The value is converted to UTC (an unspecified-kind
        /// value is treated as local), the epoch is subtracted and the result is floored, so 90.7
        /// seconds past the epoch is stored as 90. Because of this, a saved time comes back rounded
        /// down to the whole second.
        /// </summary>
        private static double ConvertToUnixTimestamp(System.DateTime date)
        {
	        DateTime dTimeUniversal = date.ToUniversalTime();
	        DateTime dBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
	        double iIntervalSecond = (dTimeUniversal.ToUniversalTime() - dBaseTime).TotalSeconds;

	        return Math.Floor(iIntervalSecond);
        }

        /// <summary>
        /// Stores a GUID as its 32 hex digits without hyphens: the default Guid.ToString text is
        /// split on '-' and joined, so 0f8fad5b-d9cb-469f-a165-70867728950e becomes
        /// 0f8fad5bd9cb469fa16570867728950e.
        /// </summary>
        private static string GuidToIdentifier(Guid gID)
        {
	        string sIdentifier = "";
	        string sOrigin = gID.ToString();
	        string[] sSplitedString;
	    
	        sSplitedString = sOrigin.Split('-');

	        foreach (string singlestr in sSplitedString)
	        {
		        sIdentifier += singlestr;
	        }

	        return sIdentifier;
        }

        /// <summary>
        /// Parses an identifier written by GuidToIdentifier. The first 32 characters are copied in
        /// groups of 8, 4, 4, 4 and 12. No group size is below 4, so the hyphen branch is never
        /// taken and Guid.Parse receives the 32 digits unbroken, a form it accepts. Characters past
        /// 32 are ignored. Fewer than 32 throws IndexOutOfRangeException, and non-hex digits make
        /// Guid.Parse throw; both exceptions go to the caller.
        /// </summary>
        private static Guid IdentifierToGuid(string Identifier)
        {
            int i;
            int[] k = { 8, 4, 4, 4, 12 };
            char[] camIdentifier = Identifier.ToCharArray();
            string sNew = "";
            int iCount = 0;
            int length = k.Length;

            foreach (int arr in k)
            {
                for (i = 0; i < arr; i++)
                {
                    sNew += camIdentifier[iCount];
                    iCount++;
                }

                if (arr < (length - 1))
                {
                    sNew += "-";
                }
            }

            return  Guid.Parse(sNew);
        }

    }
}
