/*
 * Handwriting recognition through the system ink recognizers enumerated by Microsoft.Ink, together
 * with static probes that report whether a recognizer for a given LCID can be opened. The probes
 * walk every Recognizer and its Languages, and on the first LCID match they try
 * CreateRecognizerContext. The recognition methods look up a RecognizerContext for the LCID, let
 * CreateInkStrokes keep the strokes inside the frame and split them into lines, recognize each
 * line on its own, and turn the top result into WNBLine and WNBWord objects whose frames are
 * relative to the frame's top-left corner. CreateInkStrokes reorders through the native
 * ReOrderInk, so when strokes lie in the frame these paths return ERROR unless Init has succeeded.
 * RecogEnglishNoReOrder is the exception: it gathers strokes with CreateInkStroke and does not
 * reorder them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Ink;

using WNBaseObject;

using RCO = Microsoft.Ink.RecognizerContext;
using Microsoft.Ink;
using System.Windows;
using System.Globalization;

namespace ObroTix
{
    using Ink = Microsoft.Ink.Ink;
    public partial class ppRecog
    {
        #region 识别其他语种

        /// <summary>
        /// 测试弹出窗口是否可用，若成功创建RecognizerContext则可用
        /// </summary>
        /// <returns></returns>
        public static bool EnabledEnglishRecog()
        {
            // The outer catch turns any exception raised while enumerating the installed
            // recognizers into false, so this probe never throws to its caller.
            try
            {
                // LCIDs ending in 0x09 are the English locale variants, so the low byte selects
                // the language.
                int[] iRecognizerIds = new int[18] { 0x409, 0x809, 0xc09, 0x2809, 0x1009, 0x2409, 0x3c09, 0x4009, 0x3809, 0x1809, 0x2009, 0x4409, 0x1409, 0x3409, 0x4809, 0x1c09, 0x2c09, 0x3009 };
                // The bound of the innermost loop, which covers all 18 English LCIDs for every
                // language of every recognizer.
                int iCount = iRecognizerIds.Length;
                // Recognizers are visited in enumeration order. The first recognizer that lists
                // any of the LCIDs settles the result, true or false, and no later recognizer is
                // tried even if the first one fails to create a context.
                foreach (Recognizer r in new Recognizers())
                {
                    // Each language a recognizer reports is compared with every entry of the list,
                    // so a recognizer counts if any one of its languages matches.
                    foreach (short lang in r.Languages)
                    {
                        for (int i = 0; i < iCount; i++)
                        {
                            if (iRecognizerIds[i] == lang)
                            {
                                // Only whether a context can be created is tested. The context is
                                // a local and is dropped when the method returns.
                                RecognizerContext rcSysCTC = null;
                                try
                                {
                                    // A throwing CreateRecognizerContext is reported as
                                    // unavailable instead of letting the exception escape.
                                    rcSysCTC = r.CreateRecognizerContext();
                                }
                                catch
                                {
                                    return false;
                                }
                                // A null context counts as unavailable, the same as an exception.
                                if (rcSysCTC == null)
                                {
                                    return false;
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Reached when enumerating Recognizers or their Languages throws.
                return false;
            }
            // Reached when no installed recognizer lists any of the English LCIDs.
            return false;
        }
        /// <summary>
        /// 测试系统语言是否存在
        /// </summary>
        /// <param name="aLcid"></param>
        /// <returns></returns>
        public static bool EnabledLocalRecog(ref int aLcid)
        {
            // aLcid starts at -1, so the caller sees -1 only when reading the current culture
            // throws before it is reassigned.
            aLcid = -1;
            try
            {
                // The probed LCID is the current culture's, and it stays in aLcid whatever is
                // returned, so a caller can reuse it even after a false result.
                aLcid = System.Globalization.CultureInfo.CurrentCulture.LCID;//当前语言
                // As in EnabledEnglishRecog, the first recognizer whose languages include the LCID
                // decides the outcome, and no later recognizer is consulted.
                foreach (Recognizer r in new Recognizers())
                {
                    foreach (short lang in r.Languages)
                    {
                        if (aLcid == lang)
                        {
                            // LCIDs that GetEMRecogCharsetByLCID maps to Traditional are refused
                            // even when a recognizer exists. That covers the Chinese LCIDs and
                            // every LCID the switch does not list. For example, 0x409 falls to the
                            // default case, so this method returns false for it.
                            if (GetEMRecogCharsetByLCID(aLcid) == EMRecogCharset.Traditional)
                            {
                                return false;
                            }
                            RecognizerContext rcSysCTC = null;
                            try
                            {
                                // An exception from context creation means false rather than an
                                // error propagated to the caller.
                                rcSysCTC = r.CreateRecognizerContext();
                            }
                            catch
                            {
                                return false;
                            }
                            if (rcSysCTC == null)
                            {
                                return false;
                            }
                            // True only when the current culture has a recognizer, is not mapped
                            // to Traditional, and a context could be created.
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // Reading the culture or enumerating recognizers threw. aLcid then holds whatever
                // was assigned before the failure.
                return false;
            }
            // No recognizer lists the current culture's LCID.
            return false;
        }
        /// <summary>
        /// Checks one LCID when aLcid is not -1; otherwise checks any LCID in aLcids, which must be
        /// non-null in that case. The first match decides the result.
        /// </summary>
        public static bool EnabledLangageRecog(int aLcid=-1,int[] aLcids=null)
        {
            // -1 marks that no single LCID was given. Any other value takes this branch, and
            // aLcids is ignored even if it is supplied.
            if (aLcid != -1)
            {
                try
                {
                    // Only the first recognizer listing aLcid is tested. Its context creation
                    // decides the result, and later recognizers with the same language are not
                    // tried.
                    foreach (Recognizer r in new Recognizers())
                    {
                        foreach (short lang in r.Languages)
                        {
                            if (aLcid == lang)
                            {
                                RecognizerContext rcSysCTC = null;
                                try
                                {
                                    rcSysCTC = r.CreateRecognizerContext();
                                }
                                catch
                                {
                                    return false;
                                }
                                if (rcSysCTC == null)
                                {
                                    return false;
                                }
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                    // Reached when enumerating recognizers or their languages throws in the
                    // single-LCID branch.
                    return false;
                }
            }
            else
            {
                try
                {
                    // A null aLcids throws at Length inside this try. The catch below turns that
                    // into false, so calling with both defaults returns false.
                    int iCount = aLcids.Length;
                    foreach (Recognizer r in new Recognizers())
                    {
                        foreach (short lang in r.Languages)
                        {
                            // For each language every list entry is tried, so the match follows
                            // recognizer and language order, not the order of entries in aLcids.
                            for (int i = 0; i < iCount; i++)
                            {
                                if (aLcids[i] == lang)
                                {
                                    RecognizerContext rcSysCTC = null;
                                    try
                                    {
                                        rcSysCTC = r.CreateRecognizerContext();
                                    }
                                    catch
                                    {
                                        return false;
                                    }
                                    if (rcSysCTC == null)
                                    {
                                        return false;
                                    }
                                    // The first matching pair ends the whole search, whichever
                                    // entry of aLcids it was.
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            // Reached when no recognizer matches in either branch, including when aLcids is empty.
            return false;
        }
        /// <summary>
        /// 检测系统语言是否可以
        /// </summary>
        /// <returns></returns>
        public static int GetLCID()
        {
            try
            {
                // Returns the current culture's LCID. On failure -1 comes back, the same value
                // EnabledLocalRecog and EnabledLangageRecog use for no LCID.
                int iValue = System.Globalization.CultureInfo.CurrentCulture.LCID;
                return iValue;
            }
            catch
            {
                return -1;
            }
        }
        #endregion
        #region 其他语言的繁简体识别
        //是否为日、韩、繁、简语种
        private bool LcidIsJpKoTwSc(int Lcid)
        {
            // Seven LCIDs. 1041 and 1042 are the values RecogOtherLanguage sends to
            // RecogJapanOrKorean, and GetEMRecogCharsetByLCID maps them (0x0411, 0x0412) to Japan
            // and Korean. 1028, 2052, 3076, 4100 and 5124 are the decimal forms of its Chinese
            // cases 0x0404, 0x0804, 0x0C04, 0x1004 and 0x1404, which go to RecogTCSC.
            int[] iLcids = new int[] { 1028, 1041, 1042, 2052, 3076, 4100, 5124 };
            int iCount = iLcids.Length;
            // A linear scan. Seven entries make a set unnecessary, and the first equal entry
            // returns true.
            for (int i = 0; i < iCount; i++)
            {
                if (Lcid == iLcids[i])
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Routes Japanese and Korean (1041, 1042) and the Chinese LCIDs to their own paths. Any
        /// other LCID is recognized line by line with the system recognizer, splitting words on
        /// spaces and ordering them by left edge.
        /// </summary>
        public RecogCnvErr RecogOtherLanguage(int Lcid, WNBRectangle wRect, WNBTrackPoints wPage, ref WNBRecogResult wResult, ref WNBRectangle wNewRect)
        {
            // The dispatch happens before any local state is built. The callee assigns wResult and
            // wNewRect through its own out parameters, which satisfies this method's ref
            // parameters.
            if (LcidIsJpKoTwSc(Lcid))
            {
                if (Lcid == 1041 || Lcid == 1042)
                {
                    return RecogJapanOrKorean(Lcid, wRect, wPage, out wResult, out wNewRect);
                }
                else
                {
                    return RecogTCSC(Lcid, wRect, wPage, out wResult, out wNewRect);
                }
            }
            // wNewRect is handed back as the same object as wRect. This path never grows or shifts
            // the frame, unlike RecognitionInFrame.
            wNewRect = wRect;
            // These four copies of the frame edges are overwritten for each word before they are
            // read, so their starting values never reach the result.
            int iLeft = wRect.left;
            int iRight = wRect.right;
            int iTop = wRect.top;
            int iButtom = wRect.buttom;
            wResult = null;
            // 在指定的区域内识别
            Ink aInks = new Ink();
            // aInks, created just above, owns every Strokes and Stroke made for this call, both
            // the context's collection and the per-line collections from CreateInkStrokes.
            RecognizerContext rcSysCTC = null;
            List<RecognizerContext> rcRecogs = new List<RecognizerContext>();
            // For 1033, any English-variant recognizer is accepted; the last match found in
            // enumeration wins, since break leaves only the innermost loop.
            if (Lcid == 1033)
            {
                int[] iRecognizerIds = new int[18] { 0x409, 0x809, 0xc09, 0x2809, 0x1009, 0x2409, 0x3c09, 0x4009, 0x3809, 0x1809, 0x2009, 0x4409, 0x1409, 0x3409, 0x4809, 0x1c09, 0x2c09, 0x3009 };
                int iCount = iRecognizerIds.Length;
                // Each match overwrites rcSysCTC. A context created for an earlier match is
                // replaced, not reused.
                foreach (Recognizer r in new Recognizers())
                {
                    foreach (short lang in r.Languages)
                    {
                        for (int i = 0; i < iCount; i++)
                        {
                            if (iRecognizerIds[i] == lang)
                            {
                                // This lookup sits outside the try below, so an exception from
                                // CreateRecognizerContext reaches the caller instead of becoming
                                // an error code.
                                rcSysCTC = r.CreateRecognizerContext();
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Any other LCID needs a recognizer that lists exactly that value. break exits
                // only the language loop, so a later recognizer with the same LCID replaces the
                // context.
                foreach (Recognizer r in new Recognizers())
                {
                    foreach (short lang in r.Languages)
                    {
                        if (Lcid == lang)
                        {
                            rcSysCTC = r.CreateRecognizerContext();
                            break;
                        }
                    }
                }
            }
            // No matching recognizer gives ERROR with wResult still null and wNewRect equal to
            // wRect.
            if (rcSysCTC == null)
            {
                return RecogCnvErr.ERROR;
            }
            try
            {
                if (rcSysCTC != null)
                {
                    // rcSysCTC.Strokes must come from the same Ink as the line strokes so that
                    // they can be added to it.
                    rcSysCTC.Strokes = aInks.CreateStrokes();
                    Strokes tInks = aInks.CreateStrokes();
                    List<Strokes> aLineStrokes = null;
                    // CreateInkStrokes returns false when ReOrderInk fails, including before a
                    // successful Init, or when stroke creation throws. Both cases are reported as
                    // ERROR with wResult null.
                    if (!CreateInkStrokes(wPage, wRect, aInks, out aLineStrokes))
                    {
                        return RecogCnvErr.ERROR;
                    }
                    // No stroke lies fully inside wRect, so the result is SUCCESS with wResult
                    // still null.
                    if (aLineStrokes.Count == 0)
                    {
                        return RecogCnvErr.SUCCESS;
                    }

                    // From here wResult is non-null even if every line is skipped, so a caller can
                    // get SUCCESS with an empty Lines list.
                    wResult = new WNBRecogResult();
                    string sTemp = null;
                    WNBWord wLineWord = null;
                    WNBLine wLine = null;
                    Strokes aWordStrokes = null;
                    RecognitionStatus rsStatus;
                    int iWordIndex = 0;
                    int iWordCount = 0;
                    int iCount = 0;
                    int iCharCount = aLineStrokes.Count;
                    int iWordAll = 0;
                    bool bInsert = false;
                    // aWords holds one line's words sorted by left edge. It is cleared at the top
                    // of each line so words never mix between lines.
                    List<EnglishInfo> aWords = new List<EnglishInfo>();
                    EnglishInfo aItem=null;
                    string rTemp = null;
                    // iCharCount counts lines, not characters. There is one pass per Strokes
                    // collection from CreateInkStrokes, in the line order ReOrderInk produced.
                    for (int i = 0; i < iCharCount; i++)
                    {
                        if (aWords.Count > 0)
                        {
                            aWords.Clear();
                        }
                        // The context's strokes are replaced on each pass, so each Recognize call
                        // sees only the current line's strokes.
                        rcSysCTC.Strokes.Clear();
                        rcSysCTC.Strokes.Add(aLineStrokes[i]);
                        // Recognize runs synchronously on the current line. Its status is checked
                        // before TopString is read.
                        RecognitionResult rsRecognitionResult = rcSysCTC.Recognize(out rsStatus);
                        iWordIndex = 0;
                        // A line whose status is not NoError is skipped and adds no WNBLine, and
                        // the lines after it are still processed.
                        if (rsStatus == RecognitionStatus.NoError) //识别结果没有错误
                        {
                            //若识别点不存在(识别字符为空)，则返回
                            string word = rsRecognitionResult.TopString;
                            if (word.Length == 0)
                            {
                                // Empty recognized text also skips the line, so wResult.Lines can
                                // hold fewer entries than there were stroke lines.
                                continue;
                            }

                            wLine = new WNBLine();
                            // Worked example: TopString "to be" splits into "to" and "be". The
                            // first range is index 0 with length 2. iWordIndex then becomes 2, and
                            // 3 after the space, so "be" is looked up at index 3 with length 2.
                            string[] sSplit = word.Split(' ');
                            iWordCount = sSplit.Length;
                            for (int j = 0; j < iWordCount; j++)
                            {
                                sTemp = sSplit[j];
                                iCount = sTemp.Length;
                                // GetStrokesFromTextRange may change iWordIndex and iCount to the
                                // actual matched range; the later advance uses the updated values.
                                aWordStrokes = rsRecognitionResult.TopAlternate.GetStrokesFromTextRange(ref iWordIndex, ref iCount);
                                // The word's box is the bounding box of the strokes the recognizer
                                // ties to that text range, in the same coordinates as the track
                                // points.
                                Rectangle wLineRect = aWordStrokes.GetBoundingBox();

                                // The entry keeps the split text, not the possibly widened range,
                                // so the characters emitted below are exactly those of the word.
                                aItem = new EnglishInfo(wLineRect, sSplit[j]);
                                iWordAll = aWords.Count;
                                bInsert = false;
                                // Insertion sort by left edge, so words come out in visual order
                                // even if the recognizer returned them otherwise.
                                for (int k = 0; k < iWordAll; k++)
                                {
                                    if (wLineRect.Left < aWords[k].Rect.Left)
                                    {
                                        bInsert = true;
                                        aWords.Insert(k, aItem);
                                        break;
                                    }
                                }
                                if (!bInsert)
                                {
                                    aWords.Add(aItem);
                                }
                                // Advancing by the possibly adjusted iCount keeps iWordIndex
                                // aligned with positions in TopString for the next word.
                                iWordIndex += iCount;
                                // Steps over the space that separated this word from the next in
                                // TopString.
                                iWordIndex++;
                            }

                            #region 插入识别结果
                            // Words are emitted in their sorted order, and each word becomes one
                            // WNBWord per character.
                            iWordAll = aWords.Count;
                            for (int m = 0; m < iWordAll; m++)
                            {
                                Rectangle wLineRect = aWords[m].Rect;
                                // Frames are made relative to wRect's top-left corner. Every
                                // character of a word shares the word's box.
                                iLeft = wLineRect.Left - wRect.left;
                                iTop = wLineRect.Top - wRect.top;
                                iRight = wLineRect.Right - wRect.left;
                                iButtom = wLineRect.Bottom - wRect.top;

                                // The character count comes from the stored word text, so a range
                                // the recognizer widened does not add or drop characters here.
                                iCount =aWords[m].Word.Length;
                                rTemp = aWords[m].Word;
                                
                                for (int n = 0; n < iCount; n++)
                                {
                                    wLineWord = new WNBWord();
                                    wLineWord.Frame = new WNBRectangle();
                                    wLineWord.Frame.right = iRight;
                                    wLineWord.Frame.left = iLeft;
                                    wLineWord.Frame.buttom = iButtom;
                                    wLineWord.Frame.top = iTop;
                                    // Each character becomes its own entry, without alternates.
                                    wLineWord.Word = rTemp[n].ToString();
                                    wLineWord.CandWord = null;
                                    wLine.Words.Add(wLineWord);
                                }
                                // A space entry with an empty frame follows each word, including
                                // the last one in the line.
                                wLineWord = new WNBWord();
                                wLineWord.Frame = new WNBRectangle();
                                wLineWord.Word = " ";
                                wLineWord.CandWord = null;
                                wLine.Words.Add(wLineWord);
                            }
                            #endregion
                            // A line is added only when recognition succeeded with non-empty text.
                            // Its entries follow the left-edge order from aWords.
                            wResult.Lines.Add(wLine);
                        }
                    }
                    // Each call gets a fresh ID. FullFrame is the requested frame unchanged,
                    // matching wNewRect.
                    wResult.ID = Guid.NewGuid();
                    wResult.FullFrame = wRect;
                }
            }
            catch (Exception aEx)
            {
                // Any exception while building strokes or recognizing returns RECOG_NULL. wResult
                // may already hold lines filled before the failure.
                return RecogCnvErr.RECOG_NULL;
            }
            return RecogCnvErr.SUCCESS;
        }
        /// <summary>
        /// Earlier variant of RecogOtherLanguage that inserts characters one at a time at the sort
        /// position, which reverses the letters of a word placed before existing ones.
        /// </summary>
        public RecogCnvErr RecogOtherLanguageOld(int Lcid, WNBRectangle wRect, WNBTrackPoints wPage, out WNBRecogResult wResult, out WNBRectangle wNewRect)
        {
            // Dispatches the same LCIDs the same way as RecogOtherLanguage before any local work.
            if (LcidIsJpKoTwSc(Lcid))
            {
                if (Lcid == 1041 || Lcid == 1042)
                {
                    return RecogJapanOrKorean(Lcid, wRect, wPage, out wResult, out wNewRect);
                }
                else
                {
                    return RecogTCSC(Lcid, wRect, wPage, out wResult, out wNewRect);
                }
            }
            // As in RecogOtherLanguage, wNewRect is the caller's wRect, and the result frames are
            // relative to its top-left corner.
            wNewRect = wRect;
            int iLeft = wRect.left;
            int iRight = wRect.right;
            int iTop = wRect.top;
            int iButtom = wRect.buttom;
            wResult = null;
            // 在指定的区域内识别
            Ink aInks = new Ink();
            RecognizerContext rcSysCTC = null;
            List<RecognizerContext> rcRecogs = new List<RecognizerContext>();
            // The recognizer lookup, including the 1033 English-variant list and its
            // last-match-wins behavior, is the same as in RecogOtherLanguage.
            if (Lcid == 1033)
            {
                int[] iRecognizerIds = new int[18] { 0x409, 0x809, 0xc09, 0x2809, 0x1009, 0x2409, 0x3c09, 0x4009, 0x3809, 0x1809, 0x2009, 0x4409, 0x1409, 0x3409, 0x4809, 0x1c09, 0x2c09, 0x3009 };
                int iCount = iRecognizerIds.Length;
                foreach (Recognizer r in new Recognizers())
                {
                    foreach (short lang in r.Languages)
                    {
                        for (int i = 0; i < iCount; i++)
                        {
                            if (iRecognizerIds[i] == lang)
                            {
                                rcSysCTC = r.CreateRecognizerContext();
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (Recognizer r in new Recognizers())
                {
                    foreach (short lang in r.Languages)
                    {
                        if (Lcid == lang)
                        {
                            rcSysCTC = r.CreateRecognizerContext();
                            break;
                        }
                    }
                }
            }
            if (rcSysCTC == null)
            {
                return RecogCnvErr.ERROR;
            }
            try
            {
                if (rcSysCTC != null)
                {
                    rcSysCTC.Strokes = aInks.CreateStrokes();
                    Strokes tInks = aInks.CreateStrokes();
                    List<Strokes> aLineStrokes = null;
                    if (!CreateInkStrokes(wPage, wRect, aInks, out aLineStrokes))
                    {
                        return RecogCnvErr.ERROR;
                    }
                    if (aLineStrokes.Count == 0)
                    {
                        return RecogCnvErr.SUCCESS;
                    }

                    wResult = new WNBRecogResult();
                    string sTemp = null;
                    WNBWord wLineWord = null;
                    WNBLine wLine = null;
                    Strokes aWordStrokes = null;
                    RecognitionStatus rsStatus;
                    int iWordIndex = 0;
                    int iWordCount = 0;
                    int iCount = 0;
                    int iCharCount = aLineStrokes.Count;
                    // Unlike RecogOtherLanguage, no separate word list is kept. Characters are
                    // placed directly into wLine.Words, and aWords sorting is absent.
                    for (int i = 0; i < iCharCount; i++)
                    {
                        rcSysCTC.Strokes.Clear();
                        rcSysCTC.Strokes.Add(aLineStrokes[i]);
                        RecognitionResult rsRecognitionResult = rcSysCTC.Recognize(out rsStatus);
                        iWordIndex = 0;
                        if (rsStatus == RecognitionStatus.NoError) //识别结果没有错误
                        {
                            //若识别点不存在(识别字符为空)，则返回
                            string word = rsRecognitionResult.TopString;
                            if (word.Length == 0)
                            {
                                continue;
                            }

                            wLine = new WNBLine();
                            string[] sSplit = word.Split(' ');
                            iWordCount = sSplit.Length;
                            for (int j = 0; j < iWordCount; j++)
                            {
                                sTemp = sSplit[j];
                                iCount = sTemp.Length;
                                // As in RecogOtherLanguage, iWordIndex and iCount may be updated
                                // by reference to the range the recognizer actually matched.
                                aWordStrokes = rsRecognitionResult.TopAlternate.GetStrokesFromTextRange(ref iWordIndex, ref iCount);
                                Rectangle wLineRect = aWordStrokes.GetBoundingBox();

                                // The frame is made relative to wRect before it is compared with
                                // existing entries, so the comparison uses relative left edges.
                                iLeft = wLineRect.Left - wRect.left;
                                iTop = wLineRect.Top - wRect.top;
                                iRight = wLineRect.Right - wRect.left;
                                iButtom = wLineRect.Bottom - wRect.top;
                                int iAllWords = wLine.Words.Count;
                                // The insertion index is the first existing entry whose left edge
                                // is greater than this word's. It stays fixed for every character
                                // of the word.
                                int iInsertWordIndex = 0;
                                bool bInsert = false;
                                for (int k = 0; k < iAllWords; k++)
                                {
                                    if (iLeft < wLine.Words[k].Frame.left)
                                    {
                                        iInsertWordIndex = k;
                                        bInsert = true;
                                        break;
                                    }
                                }
                                for (int m = 0; m < iCount; m++)
                                {
                                    wLineWord = new WNBWord();
                                    wLineWord.Frame = new WNBRectangle();
                                    wLineWord.Frame.right = iRight;
                                    wLineWord.Frame.left = iLeft;
                                    wLineWord.Frame.buttom = iButtom;
                                    wLineWord.Frame.top = iTop;
                                    wLineWord.Word = sTemp[m].ToString();
                                    wLineWord.CandWord = null;
                                    if (!bInsert)
                                    {
                                        wLine.Words.Add(wLineWord);
                                    }
                                    else
                                    {
                                        // Every character goes in at the same index, so later
                                        // characters land in front of earlier ones. Example:
                                        // inserting "ab" at index 0 leaves "b" then "a".
                                        wLine.Words.Insert(iInsertWordIndex, wLineWord);
                                    }
                                }
                                // Advances past the matched range. The increment after the space
                                // entry below then skips the separating space.
                                iWordIndex += iCount;

                                wLineWord = new WNBWord();
                                wLineWord.Frame = new WNBRectangle();
                                wLineWord.Word = " ";
                                wLineWord.CandWord = null;
                                // The space entry is always appended at the end of the line, even
                                // when the word's characters were inserted earlier in it.
                                wLine.Words.Add(wLineWord);
                                iWordIndex++;
                            }
                            wResult.Lines.Add(wLine);
                        }
                    }
                    wResult.ID = Guid.NewGuid();
                    // FullFrame is the caller's frame, the same object returned as wNewRect.
                    wResult.FullFrame = wRect;
                }
            }
            catch
            {
                // Any exception returns RECOG_NULL, possibly with wResult partly filled.
                return RecogCnvErr.RECOG_NULL;
            }
            return RecogCnvErr.SUCCESS;
        }
        /// <summary>
        /// Recognizes each line with the system recognizer one character at a time, keeping up to
        /// nine alternates per character and ordering characters by left edge.
        /// </summary>
        public RecogCnvErr RecogJapanOrKorean(int Lcid, WNBRectangle wRect, WNBTrackPoints wPage, out WNBRecogResult wResult, out WNBRectangle wNewRect)
        {
            // wNewRect is the caller's frame. Character frames below are relative to its top-left
            // corner.
            wNewRect = wRect;
            int iLeft = wRect.left;
            int iRight = wRect.right;
            int iTop = wRect.top;
            int iButtom = wRect.buttom;
            wResult = null;
            // 在指定的区域内识别
            Ink aInks = new Ink();
            RecognizerContext rcSysCTC = null;
            List<RecognizerContext> rcRecogs = new List<RecognizerContext>();
            // Only exact LCID matches are accepted here. The English variant list used for 1033
            // does not apply.
            foreach (Recognizer r in new Recognizers())
            {
                foreach (short lang in r.Languages)
                {
                    if (Lcid == lang)
                    {
                        rcSysCTC = r.CreateRecognizerContext();
                        break;
                    }
                }
            }
            // No recognizer for this LCID gives ERROR with wResult null.
            if (rcSysCTC == null)
            {
                return RecogCnvErr.ERROR;
            }
            try
            {
                if (rcSysCTC != null)
                {
                    rcSysCTC.Strokes = aInks.CreateStrokes();
                    Strokes tInks = aInks.CreateStrokes();
                    List<Strokes> aLineStrokes = null;
                    // Lines come from CreateInkStrokes, so this path also depends on the native
                    // ReOrderInk and on Init having succeeded.
                    if (!CreateInkStrokes(wPage, wRect, aInks, out aLineStrokes))
                    {
                        return RecogCnvErr.ERROR;
                    }
                    if (aLineStrokes.Count == 0)
                    {
                        return RecogCnvErr.SUCCESS;
                    }

                    wResult = new WNBRecogResult();
                    string sTemp = null;
                    WNBWord wLineWord = null;
                    WNBLine wLine = null;
                    Strokes aWordStrokes = null;
                    RecognitionResult rTemp = null;
                    RecognitionStatus rsStatus;
                    bool bInsert = false;
                    int iItems = 0;
                    string str2;
                    int length;
                    int iCharCount = aLineStrokes.Count;
                    RecognitionAlternates rcAlternate = null;
                    int iStart = 0;
                    int iEnd = 0;
                    // One Recognize call is made per line. The inner loop then walks that line's
                    // TopString one character request at a time.
                    for (int i = 0; i < iCharCount; i++)
                    {
                        rcSysCTC.Strokes.Clear();
                        rcSysCTC.Strokes.Add(aLineStrokes[i]);
                        rTemp = rcSysCTC.Recognize(out rsStatus);
                        // iStart is reset per line. It is reassigned before use inside the
                        // character loop.
                        iStart = 0;
                        if (rsStatus == RecognitionStatus.NoError) //识别结果没有错误
                        {
                            //若识别点不存在(识别字符为空)，则返回
                            string word = rTemp.TopString;
                            if (word.Length == 0)
                            {
                                continue;
                            }
                            length = word.Length;
                            wLine = new WNBLine();
                            str2 = "";
                            // j is the text position being consumed. The body changes it through
                            // the by-reference call and at the end, as well as through the loop's
                            // own increment.
                            for (int j = 0; j < length; j++)
                            {
                                str2 = "";
                                // Each step asks for a single character. The recognizer may widen
                                // the request to the whole segment that shares those strokes.
                                iEnd = 1;
                                // j and iEnd are passed by reference and may be widened to the
                                // range the recognizer actually maps to those strokes.
                                aWordStrokes = rTemp.TopAlternate.GetStrokesFromTextRange(ref j, ref iEnd);
                                
                                // Called after GetStrokesFromTextRange, so the alternates cover
                                // the same adjusted range as the stroke box.
                                rcAlternate = rTemp.GetAlternatesFromSelection(j, iEnd);
                                // iEnd turns from a length into an exclusive end index. Example: j
                                // 3 with length 2 gives iStart 3 and iEnd 5, so characters 3 and 4
                                // are taken.
                                iStart = j;
                                iEnd = iStart + iEnd;
                                // A range with no strokes produces no entry, but j still moves
                                // past it below.
                                if (aWordStrokes != null && aWordStrokes.Count != 0)
                                {
                                    try
                                    {
                                        // Every character from iStart to the end of the range is
                                        // collected in order.
                                        for (int k = iStart; k < iEnd; k++)
                                        {
                                            str2 += word[k].ToString();
                                        }
                                    }
                                    catch
                                    {
                                        // continue applies to the character loop and skips the j =
                                        // iEnd - 1 step, so the loop resumes from the current j
                                        // plus one.
                                        continue;
                                    }
                                    sTemp = str2;
                                    // The box of the strokes behind this text range, shifted below
                                    // to be relative to wRect.
                                    Rectangle wLineRect = aWordStrokes.GetBoundingBox();

                                    iLeft = wLineRect.Left - wRect.left;
                                    iTop = wLineRect.Top - wRect.top;
                                    iRight = wLineRect.Right - wRect.left;
                                    iButtom = wLineRect.Bottom - wRect.top;

                                    wLineWord = new WNBWord();
                                    wLineWord.Frame = new WNBRectangle();
                                    wLineWord.Frame.right = iRight;
                                    wLineWord.Frame.left = iLeft;
                                    wLineWord.Frame.buttom = iButtom;
                                    wLineWord.Frame.top = iTop;
                                    wLineWord.Word = sTemp;
                                    wLineWord.CandWord = null;
                                    int iAllWords = wLine.Words.Count;
                                    bInsert = false;
                                    // Entries are kept ordered by relative left edge. A character
                                    // whose left equals an existing one goes after it, because the
                                    // test is strictly less than.
                                    for (int m = 0; m < iAllWords; m++)
                                    {
                                        if (iLeft < wLine.Words[m].Frame.left)
                                        {
                                            bInsert = true;
                                            wLine.Words.Insert(m, wLineWord);
                                            break;
                                        }
                                    }
                                    if (!bInsert)
                                    {
                                        wLine.Words.Add(wLineWord);
                                    }
                                    if (rcAlternate != null)
                                    {
                                        iItems = rcAlternate.Count;
                                        // Index 0 of the alternates is the top result, so
                                        // alternates 1..9 are copied, at most nine. A count of 0
                                        // would make the array size negative, which is caught by
                                        // the outer handler.
                                        if (iItems > 9)
                                        {
                                            iItems = 9;
                                            wLineWord.CandWord = new string[iItems];
                                            // Example: 12 alternates give a nine-element array
                                            // holding alternates 1 to 9.
                                            for (int count = 1; count < iItems + 1; count++)
                                            {
                                                wLineWord.CandWord[count - 1] = rcAlternate[count].ToString();
                                            }
                                        }
                                        else
                                        {
                                            // Example: 4 alternates give a three-element array
                                            // holding alternates 1 to 3, and a single alternate
                                            // gives an empty array.
                                            wLineWord.CandWord = new string[iItems - 1];
                                            for (int kk = 1; kk < iItems; kk++)
                                            {
                                                wLineWord.CandWord[kk - 1] = rcAlternate[kk].ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without alternates CandWord is null, which differs from
                                        // the empty array produced by a count of one.
                                        wLineWord.CandWord = null;
                                    }
                                }
                                // Continues after the consumed range; the loop's j++ cancels the
                                // -1.
                                j = iEnd - 1;
                            }
                            // A line is added whenever its text was non-empty, even if no
                            // character had strokes behind it and the line stayed empty.
                            wResult.Lines.Add(wLine);
                        }
                    }
                    wResult.ID = Guid.NewGuid();
                    // FullFrame is the caller's frame, matching wNewRect.
                    wResult.FullFrame = wRect;
                }
            }
            catch
            {
                // Any exception, including an out-of-range alternate count, returns RECOG_NULL
                // with whatever wResult held.
                return RecogCnvErr.RECOG_NULL;
            }
            return RecogCnvErr.SUCCESS;
        }
        /// <summary>
        /// Same algorithm as RecogJapanOrKorean, applied to the Chinese LCIDs through the system
        /// recognizers.
        /// </summary>
        public RecogCnvErr RecogTCSC(int Lcid, WNBRectangle wRect, WNBTrackPoints wPage, out WNBRecogResult wResult, out WNBRectangle wNewRect)
        {
            wNewRect = wRect;
            int iLeft = wRect.left;
            int iRight = wRect.right;
            int iTop = wRect.top;
            int iButtom = wRect.buttom;
            wResult = null;
            // 在指定的区域内识别
            Ink aInks = new Ink();
            RecognizerContext rcSysCTC = null;
            List<RecognizerContext> rcRecogs = new List<RecognizerContext>();
            // An exact-LCID lookup, as for Japanese and Korean. break leaves only the language
            // loop, so a later recognizer with the same LCID replaces the context.
            foreach (Recognizer r in new Recognizers())
            {
                foreach (short lang in r.Languages)
                {
                    if (Lcid == lang)
                    {
                        rcSysCTC = r.CreateRecognizerContext();
                        break;
                    }
                }
            }
            if (rcSysCTC == null)
            {
                return RecogCnvErr.ERROR;
            }
            try
            {
                if (rcSysCTC != null)
                {
                    rcSysCTC.Strokes = aInks.CreateStrokes();
                    Strokes tInks = aInks.CreateStrokes();
                    List<Strokes> aLineStrokes = null;
                    // Lines come from CreateInkStrokes and are limited to strokes fully inside
                    // wRect.
                    if (!CreateInkStrokes(wPage, wRect, aInks, out aLineStrokes))
                    {
                        return RecogCnvErr.ERROR;
                    }
                    if (aLineStrokes.Count == 0)
                    {
                        return RecogCnvErr.SUCCESS;
                    }

                    wResult = new WNBRecogResult();
                    string sTemp = null;
                    WNBWord wLineWord = null;
                    WNBLine wLine = null;
                    Strokes aWordStrokes = null;
                    RecognitionResult rTemp = null;
                    RecognitionStatus rsStatus;
                    bool bInsert = false;
                    int iItems = 0;
                    int iStart = 0;
                    int iCount = 0;
                    string str2;
                    int length;
                    int iCharCount = aLineStrokes.Count;
                    RecognitionAlternates rcAlternate = null;
                    for (int i = 0; i < iCharCount; i++)
                    {
                        rcSysCTC.Strokes.Clear();
                        rcSysCTC.Strokes.Add(aLineStrokes[i]);
                        rTemp = rcSysCTC.Recognize(out rsStatus);
                        iStart = 0;
                        if (rsStatus == RecognitionStatus.NoError) //识别结果没有错误
                        {
                            //若识别点不存在(识别字符为空)，则返回
                            string word = rTemp.TopString;
                            if (word.Length == 0)
                            {
                                continue;
                            }
                            length = word.Length;
                            wLine = new WNBLine();
                            str2 = "";
                            for (int j = 0; j < length; j++)
                            {
                                str2 = "";
                                // iCount plays the part iEnd plays in RecogJapanOrKorean. It
                                // starts as a one-character request length and, after widening,
                                // becomes an exclusive end index.
                                iCount = 1;
                                aWordStrokes = rTemp.TopAlternate.GetStrokesFromTextRange(ref j, ref iCount);
                                // Alternates are requested for the adjusted range before iCount is
                                // turned into an end index, so the call still receives a length.
                                rcAlternate = rTemp.GetAlternatesFromSelection(j, iCount);
                                iStart = j;
                                iCount = iStart + iCount;
                                if (aWordStrokes != null && aWordStrokes.Count != 0)
                                {
                                    try
                                    {
                                        for (int k = iStart; k < iCount; k++)
                                        {
                                            str2 += word[k].ToString();
                                        }
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                    sTemp = str2;
                                    Rectangle wLineRect = aWordStrokes.GetBoundingBox();

                                    // Frames are relative to wRect's top-left corner, as in the
                                    // other recognition paths.
                                    iLeft = wLineRect.Left - wRect.left;
                                    iTop = wLineRect.Top - wRect.top;
                                    iRight = wLineRect.Right - wRect.left;
                                    iButtom = wLineRect.Bottom - wRect.top;
                                    wLineWord = new WNBWord();
                                    wLineWord.Frame = new WNBRectangle();
                                    wLineWord.Frame.right = iRight;
                                    wLineWord.Frame.left = iLeft;
                                    wLineWord.Frame.buttom = iButtom;
                                    wLineWord.Frame.top = iTop;
                                    wLineWord.Word = sTemp;
                                    int iAllWords = wLine.Words.Count;
                                    bInsert = false;
                                    // Characters are kept in left-edge order, with ties placed
                                    // after existing entries.
                                    for (int ii = 0; ii < iAllWords; ii++)
                                    {
                                        if (iLeft < wLine.Words[ii].Frame.left)
                                        {
                                            bInsert = true;
                                            wLine.Words.Insert(ii, wLineWord);
                                            break;
                                        }
                                    }
                                    if (!bInsert)
                                    {
                                        wLine.Words.Add(wLineWord);
                                    }
                                    if (rcAlternate != null)
                                    {
                                        iItems = rcAlternate.Count;
                                        // Alternate 0 is skipped and at most nine are kept, as in
                                        // RecogJapanOrKorean.
                                        if (iItems > 9)
                                        {
                                            iItems = 9;
                                            wLineWord.CandWord = new string[iItems];
                                            for (int kk = 1; kk < iItems + 1; kk++)
                                            {
                                                wLineWord.CandWord[kk - 1] = rcAlternate[kk].ToString();
                                            }
                                        }
                                        else
                                        {
                                            wLineWord.CandWord = new string[iItems - 1];
                                            for (int kk = 1; kk < iItems; kk++)
                                            {
                                                wLineWord.CandWord[kk - 1] = rcAlternate[kk].ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        wLineWord.CandWord = null;
                                    }
                                }
                                // Continues after the consumed range, and the loop's increment
                                // cancels the minus one.
                                j = iCount - 1;
                            }
                            wResult.Lines.Add(wLine);
                        }
                    }
                    wResult.ID = Guid.NewGuid();
                    wResult.FullFrame = wRect;
                }
            }
            catch
            {
                return RecogCnvErr.RECOG_NULL;
            }
            return RecogCnvErr.SUCCESS;
        }
        //识别并将识别结果信息写入二进制文件
        private RecogCnvErr RecogOtherLanguageuse(int Lcid, WNBRectangle wRect, WNBTrackPoints wPage, out WNBRecogResult wResult, out WNBRectangle wNewRect)
        {
            // Japanese, Korean and Chinese LCIDs are dispatched before the file is created, so
            // those calls write no binary file.
            if (LcidIsJpKoTwSc(Lcid))
            {
                if (Lcid == 1041 || Lcid == 1042)
                {
                    return RecogJapanOrKorean(Lcid, wRect, wPage, out wResult, out wNewRect);
                }
                else
                {
                    return RecogTCSC(Lcid, wRect, wPage, out wResult, out wNewRect);
                }
            }
            wNewRect = wRect;
            int iLeft = wRect.left;
            int iRight = wRect.right;
            int iTop = wRect.top;
            int iButtom = wRect.buttom;
            wResult = null;
            // 在指定的区域内识别
            Ink aInks = new Ink();
            RecognizerContext rcSysCTC = null;
            List<RecognizerContext> rcRecogs = new List<RecognizerContext>();
            // The recognizer lookup matches RecogOtherLanguage, including the English-variant list
            // for 1033.
            if (Lcid == 1033)
            {
                int[] iRecognizerIds = new int[18] { 0x409, 0x809, 0xc09, 0x2809, 0x1009, 0x2409, 0x3c09, 0x4009, 0x3809, 0x1809, 0x2009, 0x4409, 0x1409, 0x3409, 0x4809, 0x1c09, 0x2c09, 0x3009 };
                int iCount = iRecognizerIds.Length;
                foreach (Recognizer r in new Recognizers())
                {
                    foreach (short lang in r.Languages)
                    {
                        for (int i = 0; i < iCount; i++)
                        {
                            if (iRecognizerIds[i] == lang)
                            {
                                rcSysCTC = r.CreateRecognizerContext();
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (Recognizer r in new Recognizers())
                {
                    foreach (short lang in r.Languages)
                    {
                        if (Lcid == lang)
                        {
                            rcSysCTC = r.CreateRecognizerContext();
                            break;
                        }
                    }
                }
            }
            if (rcSysCTC == null)
            {
                return RecogCnvErr.ERROR;
            }
            try
            {
                if (rcSysCTC != null)
                {
                    rcSysCTC.Strokes = aInks.CreateStrokes();
                    Strokes tInks = aInks.CreateStrokes();
                    List<Strokes> aLineStrokes = null;
                    if (!CreateInkStrokes(wPage, wRect, aInks, out aLineStrokes))
                    {
                        return RecogCnvErr.ERROR;
                    }
                    if (aLineStrokes.Count == 0)
                    {
                        return RecogCnvErr.SUCCESS;
                    }

                    wResult = new WNBRecogResult();
                    string sTemp = null;
                    WNBWord wLineWord = null;
                    WNBLine wLine = null;
                    Strokes aWordStrokes = null;
                    RecognitionStatus rsStatus;
                    int iWordIndex = 0;
                    int iWordCount = 0;
                    int iCount = 0;
                    int iCharCount = aLineStrokes.Count;
                    // The file written below holds 16-bit values unless noted. It starts with the
                    // line count. Each recognized line then writes its box and word count, and
                    // each word writes its box, stroke count, global stroke indices, character
                    // count and character codes.
                    short sStrokeOffset = 0;
                    short sLineCount = (short)iCharCount;
                    // File.Create overwrites any existing file at this fixed path on every call
                    // that reaches this point.
                    FileStream fsInfo = File.Create("D:/info.binary");
                    BinaryWriter bwInfo = new BinaryWriter(fsInfo);
                    short sLeft = 0;
                    short sTop = 0;
                    short sRight = 0;
                    short sBottom = 0;
                    short sWordCount = 0;
                    short sCharCount = 0;
                    short sStrokeCount = 0;
                    short sStrokeIndex = 0;
                    byte[] byChar = null;
                    // The header counts every stroke line, including lines later skipped for an
                    // error status or empty text, which write nothing.
                    bwInfo.Write(sLineCount);
                    sStrokeOffset = 0;
                    short sChar = 0;
                    for (int i = 0; i < iCharCount; i++)
                    {
                        // The offset grows for skipped lines too, so indices follow
                        // CreateInkStrokes' order. Example: lines of 4 and 3 strokes give offsets
                        // 0, 4 and 7 for lines one to three.
                        if (i > 0)
                        {
                            // Stroke indices in the file are global: each line's indices are
                            // offset by the total stroke count of all earlier lines.
                            sStrokeOffset = (short)(sStrokeOffset + aLineStrokes[i - 1].Count);
                        }
                        rcSysCTC.Strokes.Clear();
                        rcSysCTC.Strokes.Add(aLineStrokes[i]);
                        RecognitionResult rsRecognitionResult = rcSysCTC.Recognize(out rsStatus);
                        iWordIndex = 0;
                        if (rsStatus == RecognitionStatus.NoError) //识别结果没有错误
                        {
                            string word = rsRecognitionResult.TopString;
                            if (word.Length == 0)
                            {
                                continue;
                            }
                            // The line box comes from all of the line's strokes, not from the
                            // recognized words, and it is written before the word count.
                            Rectangle wLineRect = aLineStrokes[i].GetBoundingBox();
                            iLeft = wLineRect.Left - wRect.left;
                            iTop = wLineRect.Top - wRect.top;
                            iRight = wLineRect.Right - wRect.left;
                            iButtom = wLineRect.Bottom - wRect.top;
                            // Coordinates are narrowed to short for the file. The WNBWord frames
                            // below keep the int values.
                            sLeft = (short)iLeft;
                            sTop = (short)iTop;
                            sRight = (short)iRight;
                            sBottom = (short)iButtom;
                            bwInfo.Write(sLeft);
                            bwInfo.Write(sTop);
                            bwInfo.Write(sRight);
                            bwInfo.Write(sBottom);

                            wLine = new WNBLine();
                            string[] sSplit = word.Split(' ');
                            iWordCount = sSplit.Length;
                            sWordCount = (short)sSplit.Length;
                            bwInfo.Write(sWordCount);
                            for (int j = 0; j < iWordCount; j++)
                            {
                                sTemp = sSplit[j];
                                iCount = sTemp.Length;
                                // The range may be adjusted by reference, as in
                                // RecogOtherLanguage. The updated iCount drives the character
                                // output below.
                                aWordStrokes = rsRecognitionResult.TopAlternate.GetStrokesFromTextRange(ref iWordIndex, ref iCount);
                                wLineRect = aWordStrokes.GetBoundingBox();
                                iLeft = wLineRect.Left - wRect.left;
                                iTop = wLineRect.Top - wRect.top;
                                iRight = wLineRect.Right - wRect.left;
                                iButtom = wLineRect.Bottom - wRect.top;
                                sLeft = (short)iLeft;
                                sTop = (short)iTop;
                                sRight = (short)iRight;
                                sBottom = (short)iButtom;
                                bwInfo.Write(sLeft);
                                bwInfo.Write(sTop);
                                bwInfo.Write(sRight);
                                bwInfo.Write(sBottom);

                                sStrokeCount = (short)aWordStrokes.Count;
                                bwInfo.Write(sStrokeCount);
                                for (short s = 0; s < sStrokeCount; s++)
                                {
                                    // IndexOf gives the stroke's position within its own line
                                    // collection. Adding sStrokeOffset turns it into a position
                                    // across all lines.
                                    sStrokeIndex = (short)aLineStrokes[i].IndexOf(aWordStrokes[s]);
                                    sStrokeIndex += sStrokeOffset;
                                    bwInfo.Write(sStrokeIndex);
                                }
                                // iCount here is the length after GetStrokesFromTextRange. It
                                // bounds both the characters written to the file and the WNBWord
                                // entries.
                                sCharCount = (short)iCount;
                                bwInfo.Write(sCharCount);
                                for (int m = 0; m < iCount; m++)
                                {
                                    // A one-byte UTF-8 character is written as a 16-bit value;
                                    // longer characters are written as only their first two UTF-8
                                    // bytes.
                                    byChar = Encoding.UTF8.GetBytes(sTemp[m].ToString());
                                    if (byChar.Length == 1)
                                    {
                                        // Example: "A" encodes to the single byte 0x41 and is
                                        // written as the short 0x0041.
                                        sChar = byChar[0];
                                        bwInfo.Write(sChar);
                                    }
                                    else
                                    {
                                        for (int n = 0; n < 2; n++)
                                        {
                                            bwInfo.Write(byChar[n]);
                                        }
                                    }
                                }
                                // The in-memory result mirrors RecogOtherLanguageOld's format but
                                // appends in recognition order, with no left-edge sorting.
                                for (int m = 0; m < iCount; m++)
                                {
                                    wLineWord = new WNBWord();
                                    wLineWord.Frame = new WNBRectangle();
                                    wLineWord.Frame.right = iRight;
                                    wLineWord.Frame.left = iLeft;
                                    wLineWord.Frame.buttom = iButtom;
                                    wLineWord.Frame.top = iTop;
                                    wLineWord.Word = sTemp[m].ToString();
                                    wLineWord.CandWord = null;
                                    wLine.Words.Add(wLineWord);
                                }
                                // Advances past the matched range. The increment after the space
                                // entry skips the separating space.
                                iWordIndex += iCount;

                                wLineWord = new WNBWord();
                                wLineWord.Frame = new WNBRectangle();
                                wLineWord.Word = " ";
                                wLineWord.CandWord = null;
                                wLine.Words.Add(wLineWord);
                                iWordIndex++;
                            }
                            wResult.Lines.Add(wLine);
                        }
                    }
                    wResult.ID = Guid.NewGuid();
                    wResult.FullFrame = wRect;
                    // The writer and stream are closed after all lines are written, before SUCCESS
                    // is returned.
                    bwInfo.Close();
                    fsInfo.Close();
                }
            }
            catch
            {
                // Any exception returns RECOG_NULL, whether it happens during recognition or
                // during file writing.
                return RecogCnvErr.RECOG_NULL;
            }
            return RecogCnvErr.SUCCESS;
        }
        //英文整体识别，不做分行
        public RecogCnvErr RecogEnglishNoReOrder(WNBRectangle wRect, WNBTrackPoints wPage, out WNBRecogResult wResult, out WNBRectangle wNewRect, out int iErrcode)
        {
            iErrcode = -1;
            wNewRect = wRect;
            wResult = null;
            Ink aInks = new Ink();
            RecognizerContext rcSysCTC = null;
            Strokes aStrokes = null;
            // Only a recognizer that lists exactly 1033 qualifies. The English-variant list is not
            // consulted here.
            foreach (Recognizer r in new Recognizers())
            {
                foreach (short lang in r.Languages)
                {
                    if (1033 == lang)
                    {
                        rcSysCTC = r.CreateRecognizerContext();
                        break;
                    }
                }
            }
            // No such recognizer gives ERROR with wResult null.
            if (rcSysCTC == null)
            {
                return RecogCnvErr.ERROR;
            }
            try
            {
                if (rcSysCTC != null)
                {
                    rcSysCTC.Strokes = aInks.CreateStrokes();
                    aStrokes = aInks.CreateStrokes();
                    // Only strokes whose bounding box lies fully within wRect are collected.
                    CreateInkStroke(wPage, wRect, aInks, ref aStrokes);
                    // No qualifying stroke gives SUCCESS with wResult null.
                    if (aStrokes.Count == 0)
                    {
                        return RecogCnvErr.SUCCESS;
                    }
                    // All strokes go into one recognition call, so line breaks are not detected
                    // and the whole text becomes a single WNBLine.
                    rcSysCTC.Strokes.Add(aStrokes);
                    RecognitionStatus rsStatus;
                    RecognitionResult rsRecognitionResult = rcSysCTC.Recognize(out rsStatus);
                    // TopString is read before the status is checked.
                    string word = rsRecognitionResult.TopString;
                    int iLength = word.Length;
                    if (rsStatus == RecognitionStatus.NoError) //识别结果没有错误
                    {
                        if (iLength == 0)
                        {
                            // Empty text with NoError is SUCCESS with wResult null.
                            return RecogCnvErr.SUCCESS;
                        }
                        wResult = new WNBRecogResult();
                        WNBWord wLineWord = null;
                        WNBLine wLine = new WNBLine();
                        // Each character of TopString, spaces included, becomes one entry with a
                        // default frame and no alternates.
                        for (int i = 0; i < iLength; i++)
                        {
                            wLineWord = new WNBWord();
                            wLineWord.Frame = new WNBRectangle();
                            wLineWord.Word = word[i].ToString();
                            wLineWord.CandWord = null;
                            wLine.Words.Add(wLineWord);
                        }
                        wResult.Lines.Add(wLine);
                        wResult.ID = Guid.NewGuid();
                        wResult.FullFrame = wRect;
                    }
                    else
                    {
                        // A status other than NoError returns RECOG_NULL with wResult null.
                        return RecogCnvErr.RECOG_NULL;
                    }
                }
            }
            catch
            {
                return RecogCnvErr.RECOG_NULL;
            }
            return RecogCnvErr.SUCCESS;
        }

        #endregion
    }
}
