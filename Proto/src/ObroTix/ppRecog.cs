/*
 * Wraps a native handwriting recognition library with one Chinese and one Japanese engine handle,
 * and converts between the program's point and result objects and the library's flat arrays. Init
 * loads both engines and sets the flag that the recognition, reorder and fly-point methods check
 * before doing anything. Ink goes in as short arrays in which (-1,-1) closes a stroke and the last
 * entry is forced to (-1,0). ReOrderInk and RemoveFlyPoint write the rewritten points back into
 * the caller's collections. RecognitionInFrame and RecognitionInFrameJP marshal native character
 * records into WNBRecogResult lines and words, and native temporary memory is released once those
 * records are copied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;//DLLImport


using System.IO;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Collections.ObjectModel;

using Microsoft.Ink;

using WNBaseObject;

using ObroTix;



namespace ObroTix
{
    public partial class ppRecog
    {
        //Recognition Methods

        #region 接口方法声明
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "GetRecogLib")]
        static extern bool GetRecogLib(ref IntPtr hLib);
        /// <summary>
        /// InitRecog and InitRecogJP return 0 on success; LoadChineseLib and LoadJPLib hand that
        /// result straight to Init, which treats any nonzero value as failure.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "InitRecog", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int InitRecog(ref IntPtr hLib);
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ppRecognition", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr ppRecognition(
                    ref IntPtr  hLib,
                    short[] PointX,
                    short[] PointY,
                    ref ushort usCharCount,
                    ref ushort usLineCount,
                    ushort[] usLineCharCount,
                    int iPointCount,
                    ref int iErrCode);

        /// <summary>
        /// Returns a pointer to usCharCount consecutive CharInfo records, or IntPtr.Zero when
        /// nothing was recognized. usLineCount and usLineCharCount tell how those records split
        /// into lines, iErrCode is 0 on success, and the four ints pass the frame the ink lies in.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ppRecognitionRect", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr ppRecognitionRect(
                    ref IntPtr  hLib,
                    short[] PointX,
                    short[] PointY,
                    ref ushort usCharCount,
                    ref ushort usLineCount,
                    ushort[] usLineCharCount,
                    int iPointCount,
                    ref int iErrCode,
                    int Left,
                    int Top,
                    int Right,
                    int Bottom);

        /// <summary>
        /// Called only after every CharInfo or WordInfo record has been copied into managed
        /// objects, because those pointers are read up to that point.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "DeleteRecogTempMemory", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern void DeleteRecogTempMemory();

        /// <summary>
        /// Fills usResult with up to iResultSize 16-bit codes that the caller casts to char;
        /// uForward takes a PenEvent value, uArea a LanguageType value, and a return of 0 means
        /// success.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "GetForBackwardPhrase", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern short GetForBackwardPhrase(
            ref IntPtr hLib,
            ushort uCharCode,
            ushort uForward,
            ushort uArea,
            ushort[] usResult,
            int iResultSize);

        /// <summary>
        /// iType takes one of the combined flag values produced by GetLanguageValue.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ppSetRecogType", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool ppSetRecogType(ref IntPtr hLib, int iType);

        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ReleaseFileMapping", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern void ReleaseFileMapping(ref IntPtr hLib);

        [DllImport("ppMyInkRecognition.dll", EntryPoint = "FreeRecogLib", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool FreeRecogLib(ref IntPtr hLib);

        /// <summary>
        /// Rewrites PointX and PointY in place; RemoveFlyPoint copies them back only when the
        /// return value is positive.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ppRemoveFlyPoint", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int ppRemoveFlyPoint(
            ref IntPtr hLib,
            short[] PointX,
            short[] PointY,
            int iPointCount);

        /// <summary>
        /// Reorders the point arrays in place and writes line data into pResult: a 32-bit line
        /// count in the first two entries, then six entries per line, parsed by ReOrderInk.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ppReOrderInk", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern void ppReOrderInk(
            ref IntPtr hLib,
            short[] PointX,
            short[] PointY,
            int iPointCount,
            ushort[] pResult,
            int ResultSize,
            ref int iErrCode);

        /// <summary>
        /// Returns a pointer to a single WordInfo record, or IntPtr.Zero; iErrCode is 0 on success.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ppRecognitionOneText", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr ppRecognitionOneText(
            ref IntPtr hLib,
            short[] PointX,
            short[] PointY,
            int iPointCount,
            ref int iErrCode);

        #region 日文手写识别接口声明
        /// <summary>
        /// Japanese counterparts of GetRecogLib and InitRecog; in this class they are only given
        /// m_iRecogLibJP.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "GetRecogLibJP", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool GetRecogLibJP(ref IntPtr hLib);
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "InitRecogJP", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int InitRecogJP(ref IntPtr hLib);
        /// <summary>
        /// Same contract as ppRecognitionRect; RecognitionJP calls it with the Japanese handle.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "ppRecognitionRectJP", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr ppRecognitionRectJP(
            ref IntPtr hLib,
            short[] PointX,
            short[] PointY,
            ref ushort usCharCount,
            ref ushort usLineCount,
            ushort[] usLineCharCount,
            int iPointCount,
            ref int iErrCode,
            int Left,
            int Top,
            int Right,
            int Bottom);

        /// <summary>
        /// RecognitionJP calls this once the Japanese records have been copied.
        /// </summary>
        [DllImport("ppMyInkRecognition.dll", EntryPoint = "DeleteRecogTempMemoryJP", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern void DeleteRecogTempMemoryJP();
        #endregion
        #endregion

        #region  私有参数声明
        /// <summary>
        /// Mirrors one native character record, read one after another with Marshal.PtrToStructure.
        /// Field order and types fix the record size, so changing either shifts every following
        /// record. Because CandCount includes the character itself, CandCode2 through CandCode10
        /// carry at most nine alternatives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class CharInfo
        {
            public uint CharCode;              //  该字符编码
            public UInt16 Left;          //  该字外边框矩形左边位置
            public UInt16 Right;         //  该字外边框矩形右边位置
            public UInt16 Top;           //  该字外边框矩形上边位置
            public UInt16 Bottom;        //  该字外边框矩形下边位置
            public UInt16 CandCount;     //  候选字数，至少为 1， 即该字本身
            public uint CandCode2;      //  第二候选字
            public uint CandCode3;      //  第三候选字
            public uint CandCode4;      //  第四候选字
            public uint CandCode5;      //  第五候选字
            public uint CandCode6;      //  第六候选字
            public uint CandCode7;      //  第七候选字
            public uint CandCode8;      //  第八候选字
            public uint CandCode9;      //  第九候选字
            public uint CandCode10;     //  第十候选字
        };
        /// <summary>
        /// Four ints in left, top, right, bottom order, embedded at the start of WordInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class CRect
        {
            public int left;                //四个整数分别表示矩形的
            public int top;                 //左右上下位置
            public int right;
            public int bottom;
        };
        /// <summary>
        /// Mirrors the record returned by ppRecognitionOneText; RecognitionOneText reads the first
        /// code behind CandCodes as the recognized text and the rest as alternatives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class WordInfo
        {
            public CRect rect;      // WordInfo代表的词范围
            public UInt16 CandCount; // 候选词候数(含词本身)，至少为 1
            public IntPtr  CandCodes; // CandCode 指向一个编码数组，该数组共 CandCount 个数组元素
            public UInt16 StrokeCount;   // WordInfo中的笔画数
            public IntPtr  StrokeIndex;   // StrokeIndex 指向包含了StrokeCount个数组元素的数组
        };

        //规范化短语语CharInfo结果
        public class CharInfos
        {
            public Rectangle Rect;      // 字符边界框
            public UInt16 CandCount; // 候选词候数(含词本身)，
            public UInt16[] CandCodes; // CandCode 指向一个编码数组，该数组共 CandCount 个数组元素
        };
        //规范化短语语RecogResult结果
        public class RecogResult
        {
            public UInt16 usCharCount; // 字符总数
            public UInt16 usLineCount; // 行总数
            public UInt16[] usLineCharCount; // 每行字符数
            public CharInfos[] CharInfo; // 识别结果
        };
        //墨水行Point列表信息
        public class InkLineInfo
        {
            public int iStartIndex; // 行开始点索引
            public WNBRectangle wRect; // 边界点
        }
        //英文句子
        class EnglishInfo
        {
            public Rectangle Rect;
            public string Word;

            public EnglishInfo(Rectangle aRect,string aWord)
            {
                Rect = aRect;
                Word = aWord;
            }
        }
        #endregion

        #region  属性& 字段
        //开发工具提供接口参数
        private IntPtr m_iRecogLib = IntPtr.Zero;
        /// <summary>
        /// Separate handle for the Japanese engine. Both handles start at IntPtr.Zero, and
        /// LoadChineseLib and LoadJPLib only fetch a handle while it is still zero.
        /// </summary>
        private IntPtr m_iRecogLibJP = IntPtr.Zero;
        /// <summary>
        /// Divisor applied to ordinary points before recognition; at 1 it leaves coordinates
        /// unchanged. End points are copied undivided, so their -1 markers stay intact whatever the
        /// divisor is.
        /// </summary>
        private const int m_iDPIDiv = 1;
        /// <summary>
        /// Flag bits ORed into the values passed to ppSetRecogType: 0x077F | 0x1000 gives 0x177F
        /// for Simplified, 0x077F | 0x2000 gives 0x277F for Traditional, and 0x077F | 0x0800 gives
        /// 0x0F7F for TraditionalHK.
        /// </summary>
        private const int m_VALID_TYPE = 0x0000077F;
        private const int m_TRADITIONAL_ONLY  =  0x00002000;
        private const int m_IN_HK_TYPE     =   0x00000800;
        private const int m_SIMPLIFIED_ONLY   =  0x00001000;
        //识别类型转换符
        private const int m_iTraditionalValueTW = (m_TRADITIONAL_ONLY | m_VALID_TYPE);
        private const int m_iTraditionalValueHK = (m_IN_HK_TYPE | m_VALID_TYPE);
        private const int m_iSimplifiedValue = (m_SIMPLIFIED_ONLY | m_VALID_TYPE);

        /// <summary>
        /// Static, so SetXpOrWin78 called on any instance changes them for all instances.
        /// </summary>
        public static bool IsXpOS;
        public static bool IsWin78;//操作系统版本
        /// <summary>
        /// Backing field for IsSettingUseMSRecog. The three language flags below are filled only by
        /// SetUseMSRecog and stay false until it runs.
        /// </summary>
        private bool m_IsSettingUseMSRecog = false;//是否使用微软手写替代
        private bool m_TCUseMSRecog = false;//是否使用微软繁体替代
        private bool m_SCUseMSRecog = false;//是否使用微软简体替代
        private bool m_JPUseMSRecog = false;//是否使用微软日文替代
        public bool IsSettingUseMSRecog
        {
            get { return m_IsSettingUseMSRecog; }
            set
            {
                // SetUseMSRecog runs only on a change from false to true, so setting true again,
                // or setting false, leaves the three language flags as they were.
                if (value == true && m_IsSettingUseMSRecog != value)
                {
                    SetUseMSRecog();
                }
                m_IsSettingUseMSRecog = value;
            }
        }
        public bool TCUseMSRecog { get {return m_TCUseMSRecog;} }
        public bool SCUseMSRecog { get { return m_SCUseMSRecog; } }
        public bool JPUseMSRecog { get { return m_JPUseMSRecog; } }
        #endregion

        #region 识别类方法
        ~ppRecog()
        {
            // Runs the release calls only when Init completed both loads; the mapping and
            // temporary memory are released before the library handle is freed.
            if (m_bInitSuccess)
            {
                ReleaseFileMapping(ref m_iRecogLib);
                DeleteRecogTempMemory();
                FreeRecogLib(ref m_iRecogLib);
            }
        }
        //加载识别系统，成功返回 RecogCnvErr.SUCCESS
        private bool m_bInitSuccess = false;
        /// <summary>
        /// Loads the Chinese engine first and stops there if it fails, so the Japanese engine is
        /// tried only after the Chinese one succeeds; either failure leaves m_bInitSuccess false.
        /// </summary>
        public RecogCnvErr Init()
        {
            if (LoadChineseLib() != 0)
            {
                return RecogCnvErr.INIT_FAIL;
            }
            if (LoadJPLib() != 0)
            {
                return RecogCnvErr.INIT_FAIL;
            }
            m_bInitSuccess = true;
            return RecogCnvErr.SUCCESS;
        }
        private int LoadChineseLib()
        {
            int iErrCode = -1;
            if (m_iRecogLib == IntPtr.Zero)
            {
                // Returns -1 when no handle can be obtained; otherwise InitRecog's result on the
                // new handle becomes the return value.
                if (GetRecogLib(ref m_iRecogLib) == false)
                {
                    return -1;
                }
                iErrCode = InitRecog(ref m_iRecogLib);//加载并初始化繁简体
            }
            return iErrCode;
        }
        private int LoadJPLib()
        {
            int iErrCode = -1;
            if (m_iRecogLibJP == IntPtr.Zero)
            {
                // Same steps as LoadChineseLib, applied to the Japanese handle.
                if (GetRecogLibJP(ref m_iRecogLibJP) == false)
                {
                    return -1;
                }
                iErrCode = InitRecogJP(ref m_iRecogLibJP);//加载并初始化日文
            }
            return iErrCode;
        }
        //设置繁简体语言
        public bool SetRecognType(LanguageType ltType)
        {
            // Works on the Chinese handle only and does not check m_bInitSuccess; the language is
            // turned into its flag value by GetLanguageValue.
            return ppSetRecogType(ref m_iRecogLib, GetLanguageValue(ltType));
        }
        //Get Language Type
        public static int GetLanguageValue(LanguageType aType)
        {
            // Any value outside the three named members falls through to the Traditional (TW)
            // flag, for example a LanguageType cast from 7.
            switch (aType)
            {
                case LanguageType.Simplified:
                    return m_iSimplifiedValue;
                case LanguageType.TraditionalHK:
                    return m_iTraditionalValueHK;
                case LanguageType.Traditional:
                default:
                    return m_iTraditionalValueTW;
            }
        }
        //Get Recognition type
        public static int GetLanguageValue(EMRecogCharset Charset)
        {
            // Same mapping for EMRecogCharset, so matching members of the two enums produce
            // identical flag values.
            switch (Charset)
            {
                case EMRecogCharset.Simplified:
                    return m_iSimplifiedValue;
                case EMRecogCharset.TraditionalHK:
                    return m_iTraditionalValueHK;
                case EMRecogCharset.Traditional:
                default:
                    return m_iTraditionalValueTW;
            }
        }
        //Get EMRecogCharset by recognition type
        public static LanguageType GetLanguageType(EMRecogCharset Charset)
        {
            switch (Charset)
            {
                case EMRecogCharset.Simplified:
                    return LanguageType.Simplified;
                case EMRecogCharset.TraditionalHK:
                    return LanguageType.TraditionalHK;
                case EMRecogCharset.Traditional:
                default:
                    return LanguageType.Traditional;
            }
        }
        //Get recognition type by recognition type value
        public static EMRecogCharset GetLanguageType(int iLanguageValue)
        {
            // Inverse of GetLanguageValue: 0x0F7F gives TraditionalHK, 0x177F gives Simplified,
            // and every other value, including 0x277F, gives Traditional.
            if (iLanguageValue == m_iTraditionalValueHK)
                return EMRecogCharset.TraditionalHK;
            else if (iLanguageValue == m_iSimplifiedValue)
                return EMRecogCharset.Simplified;
            return EMRecogCharset.Traditional;
        }

        //Recognition System Cnv Type
        public enum LanguageType : int
        {
            /// <summary>
            /// These numbers are also passed as uArea to GetForBackwardPhrase, so renumbering them
            /// changes what the native side receives.
            /// </summary>
            Traditional=1,//繁体TW系统结果
            TraditionalHK=2,//繁体HK系统结果
            Simplified=3//简体系统结果
        };
        //前后向短语方向
        private enum PenEvent : ushort
        {
            /// <summary>
            /// Passed as uForward to GetForBackwardPhrase.
            /// </summary>
            Backward = 0,
            Forward = 1
        };
        //Recognition System Cnv Result
        public enum RecogCnvErr : int
        {
            /// <summary>
            /// Several names share one value, so SUCCESS, Success, cnvNoError and RECOG_RET_OK are
            /// interchangeable; callers such as RecognitionInFrame simply compare the result with
            /// 0.
            /// </summary>
            SUCCESS = 0,
            cnvNoError = 0,
            RECOG_RET_OK = 0,
            Success = 0,
            INTERNAL_FAIL = 1, //内部函数调用失败
            Exception = 1,
            INIT_FAIL = 2, //库初始化失败
            NotInit = 2,
            BACKWARDPHRASES_FAIL =3,
            RECOG_NULL = 4,//识别系统空指针
            ERROR = 5,//其他错误
            REMOVE_FLY_FAIL = 6,
            MARSHAL_FAIL=7
        };
       #endregion
       #region 坐标整数转换
       /// <summary>
       /// Ushort转字节数组
       /// </summary>
       /// <param name="sInput"></param>
       /// <returns></returns>
        private byte[] ShortToBytes(ushort sInput)
        {
            try
            {
                // BitConverter.GetBytes on a ushort returns two bytes in the machine's byte order.
                return BitConverter.GetBytes(sInput);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 从两个Ushort中获取一个整数
        /// </summary>
        /// <param name="uHigh"></param>
        /// <param name="uLow"></param>
        /// <returns></returns>
        private int BytesToInt(ushort uHigh, ushort uLow)
        {
            // Builds a 32-bit int from two 16-bit halves, placing the low word's bytes first. On a
            // little-endian machine this equals (uHigh << 16) | uLow, so uHigh 1 and uLow 2 give
            // 65538, and a high word of 0x8000 or more gives a negative result.
            byte[] byResult = new byte[4];
            byte[] byHigh = ShortToBytes(uHigh);
            byte[] byLow = ShortToBytes(uLow);
            byResult[0] = byLow[0];
            byResult[1] = byLow[1];
            byResult[2] = byHigh[0];
            byResult[3] = byHigh[1];
            try
            {
                return BitConverter.ToInt32(byResult, 0);
            }
            catch
            {
                return 0;
            }
        }
        #endregion

        //Recogntion Methods
      #region 通讯接口函数
       /// <summary>
       /// 获取墨水的连笔序列OldOrder
       /// </summary>
       /// <param name="wPage">输入的墨水串，输出OldOrder序列</param>
       /// <returns></returns>
       public RecogCnvErr ReOrderInk(WNBPage wPage, WNBTrackPoints wTrack, ref List<InkLineInfo> iliLines)
       {
           // Sends the points to the native reorder routine, rewrites wTrack in the new order with
           // rebuilt stroke statuses, and returns one InkLineInfo per line found. With zero or one
           // point it skips the native call and returns a single line covering the whole page.
           iliLines = null;
           if (!m_bInitSuccess)
           {
               return RecogCnvErr.INTERNAL_FAIL;
           }
           int iErrCode = -1;
           int iArraySize = wTrack.Points.Count;
           if (iArraySize <= 1)
           {
               iliLines = new List<InkLineInfo>();
               InkLineInfo iliItem = new InkLineInfo();
               iliItem.iStartIndex = 0;
               iliItem.wRect = new WNBRectangle();
               iliItem.wRect.left = 0;
               iliItem.wRect.top = 0;
               iliItem.wRect.right = (int)wPage.Width;
               iliItem.wRect.buttom = (int)wPage.Height;
               iliLines.Add(iliItem);
               return RecogCnvErr.SUCCESS;
           }
           short[] usOldOrderX = new short[iArraySize];
           short[] usOldOrderY = new short[iArraySize];
           for (int i = 0; i < iArraySize; i++)
           {
               // The native routine takes 16-bit coordinates, so each value is cast to short.
               usOldOrderX[i] = (short)wTrack.Points[i].posX;
               usOldOrderY[i] = (short)wTrack.Points[i].posY;
           }

           // Fixed output buffer of 81920 entries; with two entries for the line count and six per
           // line, it holds up to 13653 line records.
           int ResultSize = 81920;
           ushort[] pResult = new ushort[ResultSize];
           // Gives the last entry Y = 0, so the array ends with the (-1,0) terminator once its X
           // is -1; the same pair is written back to the last point after the call.
           usOldOrderY[iArraySize - 1] = 0;
           // The native routine reorders usOldOrderX and usOldOrderY in place, and the loop
           // further down copies them back into wTrack.
           ppReOrderInk(ref m_iRecogLib, usOldOrderX, usOldOrderY, iArraySize, pResult, ResultSize, ref iErrCode);

           if (iErrCode == 0)
           {
               iliLines = new List<InkLineInfo>();
               // pResult[0] holds the low word and pResult[1] the high word of the line count.
               int iLineCount=BytesToInt(pResult[1], pResult[0]);
               int iParse=2;
               InkLineInfo iliItem = null;
               for (int i = 0; i < iLineCount;i++)
               {
                   iliItem = new InkLineInfo();
                   // Each line record takes six entries: a 32-bit value in the first two, halved
                   // to give the line's starting point index, then left, top, right and bottom.
                   // For pResult[2..7] = {10, 0, 5, 8, 100, 40} the line starts at point 5 with
                   // rectangle left 5, top 8, right 100, bottom 40.
                   iliItem.iStartIndex = BytesToInt(pResult[iParse + 1], pResult[iParse]) / 2;//获取数量
                   iliItem.wRect=new WNBRectangle();
                   iliItem.wRect.right=pResult[iParse + 4];
                   iliItem.wRect.left=pResult[iParse + 2];
                   iliItem.wRect.buttom=pResult[iParse + 5];
                   iliItem.wRect.top=pResult[iParse + 3];
                   iParse += 6;

                   iliLines.Add(iliItem);
               }

               // Rebuilds statuses from the reordered coordinates: the first point, and each point
               // after a (-1,-1) marker, becomes BEGIN_POINT; markers become END_POINT; all others
               // become VALID_POINT. For X = {3, 4, -1, 7, -1} and Y = {5, 6, -1, 8, 0} that gives
               // BEGIN, VALID, END, BEGIN, and the last point is then forced to END.
               bool bStart = true;
               for (int i = 0; i < iArraySize; i++)
               {
                   if (bStart)
                   {
                       bStart = false;
                       wTrack.Points[i].ps = WNBPointStatus.BEGIN_POINT;
                   }
                   else
                   {
                       wTrack.Points[i].ps = WNBPointStatus.VALID_POINT;
                   }
                   // Coordinates come back from the reordered arrays, so the point count stays the
                   // same while the order may change.
                   wTrack.Points[i].posX = (int)usOldOrderX[i];
                   wTrack.Points[i].posY = (int)usOldOrderY[i];
                   if (usOldOrderX[i] == -1 && usOldOrderY[i] == -1)
                   {
                       wTrack.Points[i].ps = WNBPointStatus.END_POINT;
                       bStart = true;
                   }
               }
               // The final point is always rewritten to the (-1,0) terminator with END_POINT,
               // whatever the loop set for it.
               wTrack.Points[iArraySize - 1].posX = -1;
               wTrack.Points[iArraySize - 1].posY = 0;
               wTrack.Points[iArraySize - 1].ps = WNBPointStatus.END_POINT;
               return RecogCnvErr.SUCCESS;
           }
           else
           {
               return RecogCnvErr.INTERNAL_FAIL;
           }
       }
       public RecogCnvErr ReOrderInk(WNBTrackPoints wTrack, out List<int> iLineStartPointIndex)
       {
           // Same reorder as the page overload, but it returns only each line's starting point
           // index and has no separate path for zero or one point.
           iLineStartPointIndex = null;
           if (!m_bInitSuccess)
           {
               return RecogCnvErr.INTERNAL_FAIL;
           }
           int iErrCode = -1;
           int iArraySize = wTrack.Points.Count;

           short[] usOldOrderX = new short[iArraySize];
           short[] usOldOrderY = new short[iArraySize];
           for (int i = 0; i < iArraySize; i++)
           {
               usOldOrderX[i] = (short)wTrack.Points[i].posX;
               usOldOrderY[i] = (short)wTrack.Points[i].posY;
           }

           int ResultSize = 81920;
           ushort[] pResult = new ushort[ResultSize];
           usOldOrderY[iArraySize - 1] = 0;
           ppReOrderInk(ref m_iRecogLib, usOldOrderX, usOldOrderY, iArraySize, pResult, ResultSize, ref iErrCode);

           if (iErrCode == 0)
           {
               iLineStartPointIndex = new List<int>();
               int iLineCount = BytesToInt(pResult[1], pResult[0]);
               int iParse = 2;
               for (int i = 0; i < iLineCount; i++)
               {
                   // Only the start index of each six-entry record is kept; the four rectangle
                   // entries are stepped over.
                   iLineStartPointIndex.Add( BytesToInt(pResult[iParse + 1], pResult[iParse]) / 2);//获取数量
                   iParse += 6;
               }

               bool bStart = true;
               for (int i = 0; i < iArraySize; i++)
               {
                   if (bStart)
                   {
                       bStart = false;
                       wTrack.Points[i].ps = WNBPointStatus.BEGIN_POINT;
                   }
                   else
                   {
                       wTrack.Points[i].ps = WNBPointStatus.VALID_POINT;
                   }
                   wTrack.Points[i].posX = (int)usOldOrderX[i];
                   wTrack.Points[i].posY = (int)usOldOrderY[i];
                   if (usOldOrderX[i] == -1 && usOldOrderY[i] == -1)
                   {
                       wTrack.Points[i].ps = WNBPointStatus.END_POINT;
                       bStart = true;
                   }
               }
               wTrack.Points[iArraySize - 1].posX = -1;
               wTrack.Points[iArraySize - 1].posY = 0;
               wTrack.Points[iArraySize - 1].ps = WNBPointStatus.END_POINT;
               return RecogCnvErr.SUCCESS;
           }
           else
           {
               return RecogCnvErr.INTERNAL_FAIL;
           }
       }
       public RecogCnvErr ReOrderInk(WNBTrackPoints wPage)
       {
           // Reorders the points in place and rebuilds their statuses in the same way as the other
           // overloads, without handing any line data back to the caller.
           if (!m_bInitSuccess)
           {
               return RecogCnvErr.INTERNAL_FAIL;
           }
           int iErrCode = -1;
           int iArraySize = wPage.Points.Count;
           short[] usOldOrderX = new short[iArraySize];
           short[] usOldOrderY = new short[iArraySize];
           for (int i = 0; i < iArraySize; i++)
           {
               usOldOrderX[i] = (short)wPage.Points[i].posX;
               usOldOrderY[i] = (short)wPage.Points[i].posY;
           }

           int ResultSize = 81920;
           ushort[] pResult = new ushort[ResultSize];
           usOldOrderY[iArraySize - 1] = 0;
           ppReOrderInk(ref m_iRecogLib, usOldOrderX, usOldOrderY, iArraySize, pResult, ResultSize, ref iErrCode);

           if (iErrCode == 0)
           {
               int iLineCount = BytesToInt(pResult[1], pResult[0]);

               bool bStart = true;
               for (int i = 0; i < iArraySize; i++)
               {
                   if (bStart)
                   {
                       bStart = false;
                       wPage.Points[i].ps = WNBPointStatus.BEGIN_POINT;
                   }
                   else
                   {
                       wPage.Points[i].ps = WNBPointStatus.VALID_POINT;
                   }
                   wPage.Points[i].posX = (int)usOldOrderX[i];
                   wPage.Points[i].posY = (int)usOldOrderY[i];
                   if (usOldOrderX[i] == -1 && usOldOrderY[i] == -1)
                   {
                       wPage.Points[i].ps = WNBPointStatus.END_POINT;
                       bStart = true;
                   }
               }
               wPage.Points[iArraySize - 1].posX = -1;
               wPage.Points[iArraySize - 1].posY = 0;
               wPage.Points[iArraySize - 1].ps = WNBPointStatus.END_POINT;
               return RecogCnvErr.SUCCESS;
           }
           else
           {
               return RecogCnvErr.INTERNAL_FAIL;
           }
       }
        //wPage中去除飞笔
        public RecogCnvErr RemoveFlyPoint(WNBTrackPoints wPage)
        {
            // Copies the points into short arrays ending in (-1,0) and lets the native routine
            // rewrite them. A positive return means all points are copied back, after which the
            // last point becomes (-1,-1); a zero or negative return still gives SUCCESS with wPage
            // untouched. Only coordinates change here, never statuses.
            if (m_bInitSuccess)
            {
                int iCount = wPage.Points.Count;
                short[] usX = new short[iCount];
                short[] usY = new short[iCount];

                for (int i = 0; i < iCount; i++)
                {
                    usX[i] = (short)wPage.Points[i].posX;
                    usY[i] = (short)wPage.Points[i].posY;
                }

                usX[iCount - 1] = -1;
                usY[iCount - 1] = 0;

                int ErrCode = 0;
                try
                {
                    ErrCode = ppRemoveFlyPoint(ref m_iRecogLib, usX, usY, iCount);
                    if (ErrCode > 0)
                    {
                        for (int i = 0; i < iCount; i++)
                        {
                            wPage.Points[i].posX = (int)usX[i];
                            wPage.Points[i].posY = (int)usY[i];
                        }
                        wPage.Points[iCount - 1].posX = -1;
                        wPage.Points[iCount - 1].posY = -1;
                    }
                    usX = null;
                    usY = null;
                    return RecogCnvErr.SUCCESS;
                }
                catch
                {
                    return RecogCnvErr.REMOVE_FLY_FAIL;
                }
            }
            else
            {
                return RecogCnvErr.INIT_FAIL;
            }
        }
        public RecogCnvErr RemoveFlyPoint(ref ObservableCollection<RoundPolyline> Polylines)
        {
            if (m_bInitSuccess)
            {
                // Flattens all polylines into one array with a (-1,-1) marker after each, so its
                // length is the total point count plus the polyline count. Polylines of 3 and 2
                // points give 7 entries, and the seventh becomes the (-1,0) terminator.
                int iCount=Polylines.Count;
                int iAllPoints = 0;
                int iCurCount = 0;
                PointCollection pcPoints =null;
                for (int i = 0; i < iCount; i++)
                {
                    iAllPoints += Polylines[i].Points.Count;
                    iAllPoints += 1;
                }
                short[] usX = new short[iAllPoints];
                short[] usY = new short[iAllPoints];


                int iIndex = 0;
                for (int i = 0; i < iCount; i++)
                {
                    pcPoints = Polylines[i].Points;
                    iCurCount = pcPoints.Count;
                    for (int j = 0; j < iCurCount; j++)
                    {
                        usX[iIndex] = (short)pcPoints[j].X;
                        usY[iIndex] = (short)pcPoints[j].Y;
                        iIndex++;
                    }
                    usX[iIndex] = -1;
                    usY[iIndex] = -1;
                    iIndex++;
                }

                usX[iAllPoints - 1] = -1;
                usY[iAllPoints - 1] = 0;

                int ErrCode = 0;
                try
                {
                    ErrCode = ppRemoveFlyPoint(ref m_iRecogLib, usX, usY, iAllPoints);
                    // System.Windows.Point is a struct, so Add stores a copy and reusing pItem
                    // does not alter points already added.
                    System.Windows.Point pItem = new System.Windows.Point();
                    if (ErrCode > 0)
                    {
                        // Refills each polyline with exactly as many points as it had before and
                        // steps over the separator slot after each one, so each stroke must keep
                        // its point count through the native call.
                        iIndex = 0;
                        for (int i = 0; i < iCount; i++)
                        {
                            iCurCount = Polylines[i].Points.Count;
                            Polylines[i].Points.Clear();
                            for (int j = 0; j < iCurCount; j++)
                            {
                                pItem.X = usX[iIndex];
                                pItem.Y = usY[iIndex];

                                Polylines[i].Points.Add(pItem);
                                iIndex++;
                            }
                            iIndex++;
                        }
                    }
                    usX = null;
                    usY = null;
                    return RecogCnvErr.SUCCESS;
                }
                catch
                {
                    return RecogCnvErr.REMOVE_FLY_FAIL;
                }
            }
            else
            {
                return RecogCnvErr.INIT_FAIL;
            }
        }

          //指定区域识别
        public RecogCnvErr RecognitionInFrame(WNBRectangle wRect, WNBTrackPoints pPage,ref WNBRecogResult wResult, ref WNBRectangle wNewRect, ref int iErrcode)
        {
            // Recognizes the Chinese ink inside wRect and returns its words with frames relative
            // to wNewRect, the smallest rectangle that holds wRect and every word frame. wResult
            // and wNewRect stay null when there are no points, no words or no lines, and the
            // result is still SUCCESS in each of those cases.
            iErrcode = -1;
            wNewRect = null;
            int iLeft = wRect.left;
            int iRight = wRect.right;
            int iTop = wRect.top;
            int iButtom = wRect.buttom;
            wResult = null;
            WNBRecogResult wTemp = null;
            RecogCnvErr iErr = RecogCnvErr.ERROR;
            if (pPage.Points.Count == 0)
            {
                return RecogCnvErr.SUCCESS;
            }
            bool bHasWord = false;
            try
            {
                iErr = Recognition(out wTemp, pPage, out iErrcode, wRect, out bHasWord);
            }
            catch
            {
                return RecogCnvErr.INTERNAL_FAIL;
            }
            // Any nonzero result from Recognition, including INIT_FAIL, ends as INTERNAL_FAIL
            // here.
            if (iErr == 0)
            {
                if (!bHasWord)
                {
                    return RecogCnvErr.SUCCESS;
                }
                int iLinesCount = wTemp.Lines.Count;
                if (iLinesCount > 0)
                {
                    WNBLine wLine = null;
                    WNBWord WWord = null;
                    wResult = new WNBRecogResult();
                    wResult.ID = Guid.NewGuid();
                    int iWordCount = 0;
                    for (int i = 0; i < iLinesCount; i++)
                    {
                        iWordCount = wTemp.Lines[i].Words.Count;
                        wLine = new WNBLine();
                        for (int j = 0; j < iWordCount; j++)
                        {
                            WWord =new WNBWord();
                            // The word object from wTemp itself is added, so the frame shift done
                            // by ModifyFrameValue also changes the words held by wTemp.
                            WWord = wTemp.Lines[i].Words[j];
                            wLine.Words.Add(WWord);
                            // Grows the starting rectangle to cover each word frame. With wRect
                            // (100, 50, 300, 150) and a word frame (90, 60, 320, 140), the new
                            // rectangle is (90, 50, 320, 150).
                            if (WWord.Frame.left < iLeft)
                            {
                                iLeft = WWord.Frame.left;
                            }
                            if (WWord.Frame.right > iRight)
                            {
                                iRight = WWord.Frame.right;
                            }
                            if (WWord.Frame.top < iTop)
                            {
                                iTop = WWord.Frame.top;
                            }
                            if (WWord.Frame.buttom > iButtom)
                            {
                                iButtom = WWord.Frame.buttom;
                            }
                        }
                        wResult.Lines.Add(wLine);
                    }
                    if (wResult.Lines.Count>0)
                    {
                        wNewRect = new WNBRectangle();
                        wNewRect.right = iRight;
                        wNewRect.left = iLeft;
                        wNewRect.buttom = iButtom;
                        wNewRect.top = iTop;

                        // Frames are shifted only after the union is complete, so every word is
                        // measured from the same origin.
                        ModifyFrameValue(ref wResult, wNewRect);
                    }
                }
                return RecogCnvErr.SUCCESS;
            }
            return RecogCnvErr.INTERNAL_FAIL;
        }

        //修正识别结果坐标
        private void ModifyFrameValue(ref WNBRecogResult wResult, WNBRectangle wRect)
        {
            // Subtracts the rectangle's left from each word's left and right, and its top from top
            // and bottom. Using the example above, a frame (90, 60, 320, 140) becomes (0, 10, 230,
            // 90).
            int iLineCount = wResult.Lines.Count;
            int iWordCount = 0;
            for (int i = 0; i < iLineCount; i++)
            {
                iWordCount = wResult.Lines[i].Words.Count;
                for (int j = 0; j < iWordCount; j++)
                {
                    wResult.Lines[i].Words[j].Frame.left = wResult.Lines[i].Words[j].Frame.left - wRect.left;
                    wResult.Lines[i].Words[j].Frame.right = wResult.Lines[i].Words[j].Frame.right - wRect.left;
                    wResult.Lines[i].Words[j].Frame.top = wResult.Lines[i].Words[j].Frame.top - wRect.top;
                    wResult.Lines[i].Words[j].Frame.buttom = wResult.Lines[i].Words[j].Frame.buttom - wRect.top;
                }
            }
        }
        /// <summary>
        /// Sends the ink and frame to the Chinese engine and, when characters come back, copies the
        /// native CharInfo array into a WNBRecogResult through SetResultValue. HasWord becomes true
        /// only when the engine returns a non-null pointer with code 0; a null pointer with code 0
        /// counts as success with no result. An exception or a nonzero engine code gives
        /// INTERNAL_FAIL, with iErrcode set to the engine code.
        /// </summary>
        private RecogCnvErr Recognition(out WNBRecogResult wResult, WNBTrackPoints pPage,out int iErrcode, WNBRectangle wRect, out bool HasWord)
        {
            HasWord=false;
            iErrcode = -1;
            int ErrCode = -1;
            int iPointCount = pPage.Points.Count;
            wResult = null;
            if (m_bInitSuccess)
            {
                UInt16 usCharCount = 0;
                UInt16 usLineCount = 0;
                // The engine writes one character count per line into this buffer, which therefore
                // allows at most 1000 lines.
                UInt16[] usLineCharCount = new UInt16[1000];
                short[] PointX = new short[iPointCount];
                short[] PointY = new short[iPointCount];
                for (int i = 0; i < iPointCount; i++)
                {
                    // End points keep their raw coordinates so their -1 markers are never divided.
                    if (pPage.Points[i].ps != WNBPointStatus.END_POINT)
                    {
                        PointX[i] = (short)(pPage.Points[i].posX / m_iDPIDiv);
                        PointY[i] = (short)(pPage.Points[i].posY / m_iDPIDiv);
                    }
                    else
                    {
                        PointX[i] = (short)(pPage.Points[i].posX);
                        PointY[i] = (short)(pPage.Points[i].posY);
                    }
                }
                // Forces the (-1,0) terminator onto the last entry, as the native routines expect.
                PointY[iPointCount - 1] = 0;
                IntPtr pCharsInfo = IntPtr.Zero;
                try
                {
                    pCharsInfo = ppRecognitionRect(ref m_iRecogLib, PointX, PointY, ref usCharCount, ref usLineCount, usLineCharCount, iPointCount, ref ErrCode, wRect.left, wRect.top, wRect.right, wRect.buttom);
                    if (ErrCode == 0)
                    {
                        if (pCharsInfo == IntPtr.Zero)
                        {
                            return RecogCnvErr.SUCCESS;//没有汉字
                        }
                        HasWord = true;
                        CharInfo[] CharsInfo;
                        try
                        {
                            CharsInfo = new CharInfo[usCharCount];

                            for (int i = 0; i < usCharCount; i++)
                            {
                                // Records lie back to back, so the pointer moves on by the
                                // marshaled size of CharInfo after each read.
                                CharsInfo[i] = (CharInfo)Marshal.PtrToStructure(pCharsInfo, typeof(CharInfo));
                                pCharsInfo = pCharsInfo + Marshal.SizeOf(typeof(CharInfo));
                            }

                            // Native memory is released only after every record has been copied,
                            // and pCharsInfo is cleared so it cannot be read again.
                            DeleteRecogTempMemory();
                            pCharsInfo = IntPtr.Zero;
                            wResult = new WNBRecogResult();
                            SetResultValue(ref wResult, ref CharsInfo, usCharCount, usLineCount, usLineCharCount);


                            for (int i = 0; i < usCharCount; i++)
                            {
                                CharsInfo[i] = null;
                            }
                        }
                        catch
                        {
                            iErrcode = ErrCode;
                            return RecogCnvErr.INTERNAL_FAIL;
                        }
                    }
                }
                catch
                {
                    iErrcode = ErrCode;
                    return RecogCnvErr.INTERNAL_FAIL;
                }
            }
            else
            {
                iErrcode = ErrCode;
                return RecogCnvErr.INIT_FAIL;
            }
            iErrcode = ErrCode;
            if (ErrCode == 0)
            {
                return RecogCnvErr.SUCCESS;
            }
            else 
            {
                return RecogCnvErr.INTERNAL_FAIL;
            }
            

        }
        //解决UFT32码转换到unicode的问题
        private String GetUFT32String(uint aCode)
        {
            // Char.ConvertFromUtf32 throws for surrogate values and for codes above 0x10FFFF, and
            // such codes become a single space. Codes above 0xFFFF give a two-char surrogate-pair
            // string.
            try
            {
                String sAffixLeft = Char.ConvertFromUtf32((int)aCode);
                return sAffixLeft;
            }
            catch
            {
                return " ";
            }
        }
        //设置结果值
        private void SetResultValue(ref WNBRecogResult wResult, ref CharInfo[] ciCharData, UInt16 usCharCount, UInt16 usLineCount, UInt16[] usLineCharCount)
        {
            // Walks the flat CharInfo array in order and gives line i the next usLineCharCount[i]
            // records: with usLineCount 2 and counts {3, 2}, records 0–2 form the first line and
            // records 3–4 the second. Each record becomes a WNBWord holding the main code as Word,
            // the alternatives as CandWord and the box as Frame.
            WNBWord wWord=null;
            UInt16 uCount = 0;
            UInt32[] sCandTemp = new UInt32[9];
            int iNoneCount = (int)usLineCharCount[0];
            WNBLine wLineTemp = null;
            int iAllWordCount = 0;
            for (int i = 0; i < usLineCount; i++)
            {
                wLineTemp = new WNBLine();
                for (int j = 0; j < usLineCharCount[i]; j++)
                {
                    wWord = new WNBWord();
                    wWord.Word = GetUFT32String(ciCharData[iAllWordCount].CharCode);
                    uCount = ciCharData[iAllWordCount].CandCount;
                    if (uCount > 0)
                    {
                        // CandCount counts the character itself, so CandCount 3 gives two
                        // alternatives taken from CandCode2 and CandCode3; CandCount 1 gives an
                        // empty array and 0 gives null.
                        wWord.CandWord = new String[uCount - 1];
                    }
                    else
                    {
                        wWord.CandWord = null;
                    }
                    // The nine alternative fields are gathered into one array so the loop below
                    // can index them by position.
                    sCandTemp[0] = ciCharData[iAllWordCount].CandCode2;
                    sCandTemp[1] = ciCharData[iAllWordCount].CandCode3;
                    sCandTemp[2] = ciCharData[iAllWordCount].CandCode4;
                    sCandTemp[3] = ciCharData[iAllWordCount].CandCode5;
                    sCandTemp[4] = ciCharData[iAllWordCount].CandCode6;
                    sCandTemp[5] = ciCharData[iAllWordCount].CandCode7;
                    sCandTemp[6] = ciCharData[iAllWordCount].CandCode8;
                    sCandTemp[7] = ciCharData[iAllWordCount].CandCode9;
                    sCandTemp[8] = ciCharData[iAllWordCount].CandCode10;
                    for (int uBigger = 0; uBigger < uCount - 1; uBigger++)
                    {
                        wWord.CandWord[uBigger] = GetUFT32String(sCandTemp[uBigger]);
                    }
                    wWord.Frame = new WNBRectangle();
                    wWord.Frame.right =(int)ciCharData[iAllWordCount].Right;
                    wWord.Frame.left =(int)ciCharData[iAllWordCount].Left;
                    wWord.Frame.buttom =(int)ciCharData[iAllWordCount].Bottom;
                    wWord.Frame.top =(int)ciCharData[iAllWordCount].Top;

                    wLineTemp.Words.Add(wWord);

                    iAllWordCount++;
                }
                wResult.Lines.Add(wLineTemp);
            }
            iAllWordCount++;
        }
        //获取前后向短语
        private void GetCharBF()
        {
            // Calls GetForBackwardPhrases once with a fixed character, eleven slots and the
            // Traditional type, and discards the results.
            char[] cb = null; 
            char[] cf = null;
            UInt16 iTemp = 27794;
            char c = (char)iTemp;
            GetForBackwardPhrases(c, out  cb, out cf, 11, LanguageType.Traditional);
            iTemp = 26377;
            return;
        }
        public RecogCnvErr GetForBackwardPhrases(char cWord,out char[] cBackward,out char[] cForward, UInt16 uForwardCount, LanguageType lType)
        {
            // Asks the Chinese engine for phrase characters in both directions around cWord, each
            // into a buffer of uForwardCount entries. The forward query runs first, and a failure
            // there skips the backward one. Success needs both calls to return 0. Each entry is
            // cast to char unchanged, so slots the engine leaves unwritten stay 0.
            cBackward = null;
            cForward = null;
            if (!m_bInitSuccess)
            {
                return RecogCnvErr.INIT_FAIL;
            }
            UInt16 uCharCode = (UInt16)cWord;
            short iErrCode = -1;
            ushort[] ForwardPhrase = new ushort[uForwardCount];
            ushort[] BackwardPhrase = new ushort[uForwardCount];
            iErrCode = GetForBackwardPhrase(ref m_iRecogLib, uCharCode, (UInt16)PenEvent.Forward, (UInt16)lType, ForwardPhrase, ForwardPhrase.Length);

            if (iErrCode != 0)
            {
                BackwardPhrase = null;
                ForwardPhrase = null;
                return RecogCnvErr.BACKWARDPHRASES_FAIL;
            }
            iErrCode = GetForBackwardPhrase(ref m_iRecogLib, uCharCode, (UInt16)PenEvent.Backward, (UInt16)lType, BackwardPhrase, BackwardPhrase.Length);
            if (iErrCode == 0)
            {
                cBackward = new char[uForwardCount];
                cForward = new char[uForwardCount];
                //检查结果
                string sTemp1 = "";
                string sTemp2 = "";
                for (int i = 0; i < uForwardCount; i++)
                {
                    sTemp2 += (char)(ForwardPhrase[i]);
                    sTemp1 += (char)(BackwardPhrase[i]);
                    cForward[i] = (char)(ForwardPhrase[i]);
                    cBackward[i] = (char)(BackwardPhrase[i]);
                }
                BackwardPhrase = null;
                ForwardPhrase = null;
                return RecogCnvErr.SUCCESS;
            }
            BackwardPhrase = null;
            ForwardPhrase = null;
            return RecogCnvErr.BACKWARDPHRASES_FAIL;
        }
       //枚举顶牛返回TINK格式墨水
        public void CreateTINKFile(WNBTrack aTracks)
        {
            // Writes the track's points as a binary file: a 32-bit header value, a 32-bit byte
            // count of iCount * 4, then four bytes per point. Each point except the last is
            // written as two shorts, or as 0xFFFFFFFF when it is an END_POINT. The literal 0xFFFF
            // is an int, so the closing record is four bytes too, and 10 points give nine records
            // plus the closing one, 40 bytes, matching the count. Any exception ends the method
            // silently.
            try
            {
                ObservableCollection<WNBTrackPoint> wPages =aTracks.points.Points;
                int iCount = wPages.Count;
                // File.Create replaces any existing file at that path.
                FileStream aTINK = File.Create("D:/test.TINK");
                BinaryWriter bWriter = new BinaryWriter(aTINK);
                bWriter.Write((uint)(0xAAABACAD));
                bWriter.Write((uint)(iCount * 4));
                short x = 0;
                short y = 0;
                for (int i = 0; i < iCount - 1; i++)
                {
                    if (wPages[i].ps != WNBPointStatus.END_POINT)
                    {
                        x = (short)wPages[i].posX;
                        y = (short)wPages[i].posY;
                        bWriter.Write(x);
                        bWriter.Write(y);
                    }
                    else
                    {
                        bWriter.Write((uint)0xFFFFFFFF);
                    }
                }
                bWriter.Write(0xFFFF);
                bWriter.Close();
                aTINK.Close();
            }
            catch
            {
                return;
            }
        }
      #endregion 

      #region 日文手写识别接口声明

      /// <summary>
      /// Same steps as Recognition, but sends the ink to the Japanese engine through m_iRecogLibJP
      /// and releases its memory with DeleteRecogTempMemoryJP. The records are read as CharInfo and
      /// converted by the shared SetResultValue, so both engines must return the same record
      /// layout.
      /// </summary>
      private RecogCnvErr RecognitionJP(out WNBRecogResult wResult, WNBTrackPoints pPage, out int iErrcode, WNBRectangle wRect, out bool HasWord)
      {
          HasWord = false;
          iErrcode = -1;
          int ErrCode = -1;
          int iPointCount = pPage.Points.Count;
          wResult = null;
          if (m_bInitSuccess)
          {
              UInt16 usCharCount = 0;
              UInt16 usLineCount = 0;
              UInt16[] usLineCharCount = new UInt16[1000];
              short[] PointX = new short[iPointCount];
              short[] PointY = new short[iPointCount];
              for (int i = 0; i < iPointCount; i++)
              {
                  if (pPage.Points[i].ps != WNBPointStatus.END_POINT)
                  {
                      PointX[i] = (short)(pPage.Points[i].posX / m_iDPIDiv);
                      PointY[i] = (short)(pPage.Points[i].posY / m_iDPIDiv);
                  }
                  else
                  {
                      PointX[i] = (short)(pPage.Points[i].posX);
                      PointY[i] = (short)(pPage.Points[i].posY);
                  }
              }
              // Same (-1,0) terminator as in Recognition.
              PointY[iPointCount - 1] = 0;
              IntPtr pCharsInfo = IntPtr.Zero;
              try
              {
                  pCharsInfo = ppRecognitionRectJP(ref m_iRecogLibJP, PointX, PointY, ref usCharCount, ref usLineCount, usLineCharCount, iPointCount, ref ErrCode, wRect.left, wRect.top, wRect.right, wRect.buttom);
                  if (ErrCode == 0)
                  {
                      if (pCharsInfo == IntPtr.Zero)
                      {
                          return RecogCnvErr.SUCCESS;//没有汉字
                      }
                      HasWord = true;
                      CharInfo[] CharsInfo;
                      try
                      {
                          CharsInfo = new CharInfo[usCharCount];


                          for (int i = 0; i < usCharCount; i++)
                          {
                              CharsInfo[i] = (CharInfo)Marshal.PtrToStructure(pCharsInfo, typeof(CharInfo));
                              pCharsInfo = pCharsInfo + Marshal.SizeOf(typeof(CharInfo));
                          }

                          // Frees the Japanese engine's temporary memory.
                          DeleteRecogTempMemoryJP();
                          pCharsInfo = IntPtr.Zero;
                          wResult = new WNBRecogResult();
                          SetResultValue(ref wResult, ref CharsInfo, usCharCount, usLineCount, usLineCharCount);


                          for (int i = 0; i < usCharCount; i++)
                          {
                              CharsInfo[i] = null;
                          }
                      }
                      catch
                      {
                          iErrcode = ErrCode;
                          return RecogCnvErr.INTERNAL_FAIL;
                      }
                  }
              }
              catch
              {
                  iErrcode = ErrCode;
                  return RecogCnvErr.INTERNAL_FAIL;
              }
          }
          else
          {
              iErrcode = ErrCode;
              return RecogCnvErr.INIT_FAIL;
          }
          iErrcode = ErrCode;
          if (ErrCode == 0)
          {
              return RecogCnvErr.SUCCESS;
          }
          else
          {
              return RecogCnvErr.INTERNAL_FAIL;
          }


      }

      public RecogCnvErr RecognitionInFrameJP(WNBRectangle wRect, WNBTrackPoints pPage, ref WNBRecogResult wResult, ref WNBRectangle wNewRect, ref int iErrcode)
      {
          // Japanese counterpart of RecognitionInFrame, with the same handling of empty input, no
          // words and the enclosing rectangle; recognition is done by RecognitionJP.
          iErrcode = -1;
          wNewRect = null;
          int iLeft = wRect.left;
          int iRight = wRect.right;
          int iTop = wRect.top;
          int iButtom = wRect.buttom;
          wResult = null;
          WNBRecogResult wTemp = null;
          RecogCnvErr iErr = RecogCnvErr.ERROR;
          if (pPage.Points.Count == 0)
          {
              return RecogCnvErr.SUCCESS;
          }
          bool bHasWord = false;
          try
          {
              iErr = RecognitionJP(out wTemp, pPage, out iErrcode, wRect, out bHasWord);
          }
          catch
          {
              return RecogCnvErr.INTERNAL_FAIL;
          }
          if (iErr == 0)
          {
              if (!bHasWord)
              {
                  return RecogCnvErr.SUCCESS;
              }
              int iLinesCount = wTemp.Lines.Count;
              if (iLinesCount > 0)
              {
                  WNBLine wLine = null;
                  WNBWord WWord = null;
                  wResult = new WNBRecogResult();
                  wResult.ID = Guid.NewGuid();
                  int iWordCount = 0;
                  for (int i = 0; i < iLinesCount; i++)
                  {
                      iWordCount = wTemp.Lines[i].Words.Count;
                      wLine = new WNBLine();
                      for (int j = 0; j < iWordCount; j++)
                      {
                          WWord = new WNBWord();
                          WWord = wTemp.Lines[i].Words[j];
                          wLine.Words.Add(WWord);
                          if (WWord.Frame.left < iLeft)
                          {
                              iLeft = WWord.Frame.left;
                          }
                          if (WWord.Frame.right > iRight)
                          {
                              iRight = WWord.Frame.right;
                          }
                          if (WWord.Frame.top < iTop)
                          {
                              iTop = WWord.Frame.top;
                          }
                          if (WWord.Frame.buttom > iButtom)
                          {
                              iButtom = WWord.Frame.buttom;
                          }
                      }
                      wResult.Lines.Add(wLine);
                  }
                  if (wResult.Lines.Count > 0)
                  {
                      wNewRect = new WNBRectangle();
                      wNewRect.right = iRight;
                      wNewRect.left = iLeft;
                      wNewRect.buttom = iButtom;
                      wNewRect.top = iTop;

                      ModifyFrameValue(ref wResult, wNewRect);
                  }
              }
              return RecogCnvErr.SUCCESS;
          }
          return RecogCnvErr.INTERNAL_FAIL;
      }
      #endregion
    }
}
