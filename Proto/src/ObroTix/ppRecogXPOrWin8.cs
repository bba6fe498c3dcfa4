/*
 * Adds operating-system settings and single-text recognition to ppRecog. SetXpOrWin78 stores the
 * OS flags and, through IsSettingUseMSRecog, can run SetUseMSRecog to fill the per-language flags,
 * while RecognitionOneText sends one set of points to the Chinese engine and turns the returned
 * WordInfo into a WNBWord.
 */
using System;
using System.Runtime.InteropServices;//DLLImport

using WNBaseObject;

namespace ObroTix
{
    public partial class ppRecog
    {
        //设置操作系统
        public void SetXpOrWin78(bool aIsXpOS, bool aIsWin78)
        {
            // The flags are static, so this affects every ppRecog instance; this method only ever
            // sets IsSettingUseMSRecog to true, never back to false.
            IsXpOS = aIsXpOS;
            IsWin78 = aIsWin78;
            if (IsXpOS == false && IsWin78 == true)
            {
                IsSettingUseMSRecog = true;
            }
        }

        //检测是否可使用微软手写识别替代
        private void SetUseMSRecog()
        {
            // Each flag stores what EnabledLangageRecog returns for the given number and list.
            int[] iTCLcids = new int[] { 1028, 3076, 4100, 5124 };
            m_TCUseMSRecog = EnabledLangageRecog(-1, iTCLcids);
            m_SCUseMSRecog = EnabledLangageRecog(2052, iTCLcids);
            m_JPUseMSRecog = EnabledLangageRecog(1041, null);
        }

        /// <summary>
        /// 规范化一个单行文字
        /// </summary>
        /// <param name="aWNBWord"></param>
        /// <returns></returns>
        public RecogCnvErr RecognitionOneText(short[] PointX, short[] PointY, int iPointCount, out WNBWord aWNBWord)
        {
            // Reads the WordInfo record, takes the first 32-bit code behind CandCodes as the word
            // and the next CandCount - 1 codes as alternatives: CandCount 4 gives a word and three
            // alternatives, while CandCount 1 gives CandWord null. A null pointer returns SUCCESS
            // with aWNBWord null, and a nonzero engine code returns INTERNAL_FAIL. The point
            // arrays are passed on exactly as the caller built them.
            aWNBWord = null;
            if (!m_bInitSuccess)
            {
                return RecogCnvErr.INIT_FAIL;
            }
            try
            {
                WordInfo aWordInfo = null;
                int iResult = -1;
                IntPtr iPtr = ppRecognitionOneText(ref m_iRecogLib, PointX, PointY, iPointCount, ref iResult);
                if (iPtr != IntPtr.Zero)
                {
                    if (iResult == 0)
                    {
                        try
                        {
                            aWordInfo = (WordInfo)Marshal.PtrToStructure(iPtr, typeof(WordInfo));
                            aWNBWord = new WNBWord();
                            int iCandCount = aWordInfo.CandCount - 1;
                            if (iCandCount > 0)
                            {
                                aWNBWord.CandWord = new string[iCandCount];
                            }
                            else
                            {
                                aWNBWord.CandWord = null;
                            }
                            UInt32 uValue = 0;
                            // CandCodes is read as a packed UInt32 array, so the pointer moves on
                            // four bytes after each code.
                            uValue = (UInt32)Marshal.PtrToStructure(aWordInfo.CandCodes, typeof(UInt32));
                            aWordInfo.CandCodes = aWordInfo.CandCodes + Marshal.SizeOf(typeof(UInt32));
                            aWNBWord.Word = GetUFT32String(uValue);
                            for (int i = 0; i < iCandCount; ++i)
                            {
                                uValue = (UInt32)Marshal.PtrToStructure(aWordInfo.CandCodes, typeof(UInt32));
                                aWordInfo.CandCodes = aWordInfo.CandCodes + Marshal.SizeOf(typeof(UInt32));
                                aWNBWord.CandWord[i] = GetUFT32String(uValue);
                            }
                        }
                        catch
                        {
                            // Native memory is released on both the marshal-failure path and the
                            // success path once reading stops.
                            DeleteRecogTempMemory();
                            return RecogCnvErr.MARSHAL_FAIL;
                        }
                        DeleteRecogTempMemory();
                    }
                    else
                    {
                        return RecogCnvErr.INTERNAL_FAIL;
                    }
                }
            }
            catch
            {
                return RecogCnvErr.INTERNAL_FAIL;
            }
            return RecogCnvErr.SUCCESS;
        }
    }
}
