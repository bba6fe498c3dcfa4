/*
 * Lets the user correct a page's handwriting recognition result. The window shows the cropped ink
 * image next to an editable text box. A parallel list holds one record per character, with its
 * text, its box on the image and its candidate characters, and every edit changes that list in
 * step with the text box. Each key, text input and clipboard handler first turns the text box
 * caret into a list index through m_IndexMapping, which SetRealIndex rebuilds after each list
 * change, and then edits the list the way the text box is about to edit its text. Selection
 * changes outline the selected characters on the image and fill a candidate bar. SaveEdit turns
 * the list back into lines of words, and Closing offers to save while m_bIsNeedSave is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.ComponentModel;
using System.Windows.Media.Effects;
using WNBaseObject;
using WelvaDex;

namespace WNAEdit
{
    public partial class WNATextEdit : Window
    {
       
        #region 常數定義
        /// <summary>
        /// Divided by the page's width and height in SetXScaleSmall to get the factors that map
        /// recognition boxes onto the displayed image.
        /// </summary>
        private const int A4_WIDTH = 2480;
        private const int A4_HEIGHT = 3508;
        /// <summary>
        /// Margin taken off the scroll offsets so a selected box is not flush with the viewport's
        /// top or left edge. Offsets at or below it scroll to 0.
        /// </summary>
        private const uint VIEWOFFSET = 40;
        /// <summary>
        /// 控制項錯誤码
        /// </summary>
        public enum CtrlMsg
        {
            /// <summary>
            /// 成功
            /// </summary>
            Success = 0x0000,
            /// <summary>
            /// 失败
            /// </summary>
            Fail = 0x0001,
        }
        #endregion

        #region 成員变量

        /// <summary>
        /// Localized string table read by key (for example "ID_SAVECONFIRM") for message box texts,
        /// and exposed through the Text property.
        /// </summary>
        private MLG_WEDIT m_Mlg = new MLG_WEDIT();
        /// <summary>
        /// Note and page identifiers: used by the constructor to fetch the page and by SaveEdit to
        /// write the recognition result back.
        /// </summary>
        private System.Guid m_guidNode;
        
        private System.Guid m_guidPage;
        
        /// <summary>
        /// Set by every change to the character list, cleared by SaveEdit, and checked on Closing
        /// to decide whether to ask about saving.
        /// </summary>
        private bool m_bIsNeedSave = false;
        
        /// <summary>
        /// Reference characters for the reference buttons. Every selection change resets them to
        /// null, so those handlers only act once something has filled them.
        /// </summary>
        private char[] m_charPreReference;
        
        private char[] m_charNextReference;

        /// <summary>
        /// Holds the list elements (the same instances) taken by the last copy. Paste compares the
        /// clipboard text with their joined text to decide whether to reuse them.
        /// </summary>
        private List<StringExtension> m_LSSimulateTbStringCopy = null;
        
        /// <summary>
        /// The character list that mirrors Tb_Edit. It usually has one element per code point, and
        /// each line break is a "\r" element followed by a "\n" element. Only elements loaded from
        /// recognition have a nonzero box.
        /// </summary>
        private List<StringExtension> m_LSSimulateTbString = null;
        
        /// <summary>
        /// Set when PreviewKeyDown sees Key.ImeProcessed and reset on the next key or text input.
        /// While set, selection changes skip highlighting, and PreviewTextInput shifts its insert
        /// index.
        /// </summary>
        private bool m_bImeProcessed = false;
        
        /// <summary>
        /// Overtype mode, toggled by the Insert key. While set, typed text first removes as many
        /// elements at the caret as it adds.
        /// </summary>
        private bool m_bKeyInsert = false;
        
        /// <summary>
        /// List index of the element just before the caret, which is the "current" character for
        /// highlighting and candidates. It is -1 when the caret sits before the first element.
        /// </summary>
        private int m_iSelectedStart = 0;

        /// <summary>
        /// Recognition result being edited. LoadEdit reads its lines and SaveEdit replaces them.
        /// </summary>
        private WNBRecogResult m_Recog = null;
        
        /// <summary>
        /// Raised while aCand_Click rewrites the text box, so the selection changes it causes do
        /// not rebuild the candidate bar in the middle of the click.
        /// </summary>
        private bool m_bBtnClick = false;

        WNBaseObject.WNBPage m_Page = null;

        /// <summary>
        /// True when the width ratio is the smaller of the two. It selects which single factor both
        /// length conversions use, so the image keeps its aspect ratio.
        /// </summary>
        private bool m_dXScaleSmall = true;
        
        /// <summary>
        /// Half of the page-to-A4 ratios computed in SetXScaleSmall; only the smaller one is ever
        /// applied.
        /// </summary>
        private double m_XScale = 1f;
        
        private double m_YScale = 1f;

        /// <summary>
        /// One entry per UTF-16 char of the text box giving the index of the list element holding
        /// it, plus a final entry equal to the list count. For elements "a", a surrogate pair and
        /// "b", it is [0,1,1,2,3].
        /// </summary>
        private List<int> m_IndexMapping;
        
        /// <summary>
        /// Line tracking used only by the Right key branch to detect the first arrival on the last
        /// line.
        /// </summary>
        private int m_NowLine = 0;
        
        private bool m_IsLastLine = false;
        #endregion

        #region 屬性

        /// <summary>
        /// Exposes the localized string table, not the text box contents.
        /// </summary>
        public MLG_WEDIT Text
        {
            get{return m_Mlg;}
        }
        
        /// <summary>
        /// Null before Loaded and after Unloaded, so handlers that touch it must only run while the
        /// window is loaded.
        /// </summary>
        List<StringExtension> SimulateTbString
        {
            get { return m_LSSimulateTbString; }
            set { m_LSSimulateTbString = value; }
        }
        #endregion

        /// <summary>
        /// 获取系统
        /// </summary>
        /// <returns>返回系统</returns>
        private WNSystem GetSystem()
        {
            if (WNSystem.GetSystem() != null)
            {
                return WNSystem.GetSystem();
            }

            return null;
        }

        public WNATextEdit(System.Guid guidNote, System.Guid guidpage, WNBaseObject.WNBRecogResult rt)
        {
            // Must run first, since the lines below touch InkImg, which the XAML creates.
            InitializeComponent();

            m_IndexMapping = new List<int>();

            m_guidNode = guidNote;
            m_guidPage = guidpage;

            // Fills m_Page by reference. SetXScaleSmall needs its Width and Height.
            this.GetSystem().GetGrobalFileSystem().getPage(guidNote, guidpage, ref m_Page);

            if (rt != null)
            {
                if (rt.CropImageFile != null && rt.CropImageFile != "")
                {
                    double ddWidth = 0;
                    double ddHeight = 0;

                    // Loads the crop image and sizes the image box to the size the loader reports.
                    InkImg.ImgSource = WNBUtility.ImageTrans.loadPic(rt.CropImageFile, out ddWidth, out ddHeight);

                    InkImg.Box.Width = ddWidth;
                    InkImg.Box.Height = ddHeight;
                }

                m_Recog = rt;
                // Scales are only computed when a result is given. Without one they stay at 1, and
                // LoadEdit leaves the edit box empty.
                this.SetXScaleSmall();
            }
        }
        private void TextEditWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // The lists are created here rather than in the constructor because LoadEdit, called
            // next, appends into them.
            m_LSSimulateTbStringCopy = new List<StringExtension>();
            m_LSSimulateTbString = new List<StringExtension>();

            this.LoadEdit();

            Tb_Edit.Focus();
            // Called by hand so the first character is outlined and its candidates are shown as
            // soon as the window opens.
            Tb_Edit_SelectionChanged(this, null);
        }

        private void TextEditWnd_Unloaded(object sender, RoutedEventArgs e)
        {
            m_LSSimulateTbStringCopy = null;
            m_LSSimulateTbString = null;
        }

        private void TextEditWnd_Closing(object sender, CancelEventArgs e)
        {
            // Yes saves before closing and No closes without saving. The close is never cancelled
            // here.
            if (m_bIsNeedSave == true)
            {
                MessageBoxResult result = MessageBox.Show(this.Text["ID_SAVECONFIRM"], this.Text["ID_SAVETITLE"], MessageBoxButton.YesNo);

                if (result == MessageBoxResult.Yes)
                {
                    this.SaveEdit();
                }
            }
        }

        /// <summary>
        /// Get how to change the page
        /// </summary>
        private void SetXScaleSmall()
        {
            // Example: a 1000 x 2000 page gives ddX = 2.48 and ddY = 1.754. The Y ratio is
            // smaller, so m_dXScaleSmall is false and every length is multiplied by m_YScale =
            // 0.877.
            double ddX = (double)A4_WIDTH / m_Page.Width;
            double ddY = (double)A4_HEIGHT / m_Page.Height;

            if (ddX <= ddY)
            {
                m_dXScaleSmall = true;
            }
            else
            {
                m_dXScaleSmall = false;
            }
            m_XScale = ddX / 2f;
            m_YScale = ddY / 2f;
        }

        /// <summary>
        /// 将WWA的矩形框转成原始的矩形框大小
        /// </summary>
        /// <param name="rectSource">WWA的矩形框</param>
        /// <returns></returns>
        private Rect RectTransBelongPixcel(Rect rectSource)
        {
            // Every component goes through the same factor, because both helpers pick the same
            // scale, so a box keeps its shape. With factor 0.877, a box at (100,200) of size 50x60
            // becomes (87.7,175.4) of size 43.85x52.62.
            Rect rectTempt = new Rect(LengthTransBelongPixcelW(rectSource.Left),
                LengthTransBelongPixcelH(rectSource.Top),
                LengthTransBelongPixcelW(rectSource.Width),
                LengthTransBelongPixcelH(rectSource.Height));

            return rectTempt;
        }

        /// <summary>
        /// 将WWA內的長度資料轉換至實際長度
        /// </summary>
        /// <param name="dLength">WWA的长度资料</param>
        /// <returns></returns>
        private double LengthTransBelongPixcelW(double dLength)
        {
            // Uses the smaller of the two ratios whichever direction the length is in.
            // LengthTransBelongPixcelH makes the same choice.
            if (m_dXScaleSmall == true)
            {
                return dLength * m_XScale;
            }
            else
            {
                return dLength * m_YScale;
            }
        }

        /// <summary>
        /// 将WWA內的長度資料轉換至實際長度
        /// </summary>
        /// <param name="dLength">WWA的长度资料</param>
        /// <returns>轉換至實際資料長度</returns>
        private double LengthTransBelongPixcelH(double dLength)
        {
            if (m_dXScaleSmall == true)
            {
                return dLength * m_XScale;
            }
            else
            {
                return dLength * m_YScale;
            }
        }

        private void Btn_Save_Click(object sender, RoutedEventArgs e)
        {
            this.SaveEdit();
        }

        private void NextWord()
        {
            // Advances the caret while the current element has an empty box, which covers line
            // breaks and typed characters. Each SelectionStart change raises
            // Tb_Edit_SelectionChanged, and that recomputes m_iSelectedStart, so the loop re-tests
            // the new element and stops on the next recognized character or at the end of the
            // text.
            if (SimulateTbString[m_iSelectedStart] != null)
            {
                while ((SimulateTbString[m_iSelectedStart].Position.Height <= 0) || SimulateTbString[m_iSelectedStart].Position.Width <= 0)
                {
                    if (Tb_Edit.SelectionStart + 1 <= Tb_Edit.Text.Length)
                    {
                        Tb_Edit.SelectionStart += 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }


        private void aCand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SimulateTbString[m_iSelectedStart] != null)
                {
                    // The clicked button shows either the current text (the first button) or one
                    // of the candidates.
                    String charTemp = (e.Source as Button).Content.ToString();

                    if (charTemp == SimulateTbString[m_iSelectedStart].Text)
                    {
                        return;
                    }

                    // Swaps rather than overwrites: the candidate slot that held the clicked text
                    // takes the old text, so the replaced character stays selectable later.
                    for (int iSecTemp1 = 0; iSecTemp1 < SimulateTbString[m_iSelectedStart].CharCand.Length; iSecTemp1++)
                    {
                        if (SimulateTbString[m_iSelectedStart].CharCand[iSecTemp1] == charTemp)
                        {
                            SimulateTbString[m_iSelectedStart].CharCand[iSecTemp1] = SimulateTbString[m_iSelectedStart].Text;
                            break;
                        }
                    }

                    SimulateTbString[m_iSelectedStart].Text = charTemp;
                    // The new text may have a different UTF-16 length, for example a surrogate
                    // pair replacing a single char, so the mapping must be rebuilt before
                    // GetPosLength and the selection calls.
                    this.SetRealIndex();
                    m_bBtnClick = true;//加上這個flag控制對下一個字元去呼叫字候選的函式
                    int Caret = 0;
                    // GetPosLength returns the UTF-16 offset where the current element starts.
                    // Selecting one char there and setting SelectedText replaces that char in the
                    // text box.
                    GetPosLength(m_iSelectedStart, out Caret);
                    Tb_Edit.Select(Caret, 1);
                    Tb_Edit.SelectedText = charTemp;
                    Tb_Edit.SelectionLength = 0;
                    m_bBtnClick = false;
                    // Moves the caret past the replaced character, and one more step when the text
                    // allows, so a following element becomes current. NextWord then skips any
                    // elements without a box.
                    Tb_Edit.SelectionStart += 1;
                    if (Tb_Edit.SelectionStart + 1 <= Tb_Edit.Text.Length)
                    {
                        Tb_Edit.SelectionStart += 1;
                    }

                    this.NextWord();

                    m_bIsNeedSave = true;
                }
            }
            catch (Exception ee)
            {
                // Any exception during the swap is only logged. Changes already made to the list
                // or the text box stay as they are.
                this.GetSystem().WriteLog("WNEdit.log", WNBUtility.LOG_LEVEL.ERROR, "Candidate fail: " + ee.Message);
            }
        }


        private void bCand_Click(object sender, RoutedEventArgs e)
        {
            if (SimulateTbString[m_iSelectedStart] != null)
            {
                String charTemp = (e.Source as Button).Content.ToString();

                // The reference character becomes plain typed text: its box is zeroed and its
                // candidates are dropped, so it is no longer outlined and offers no candidates.
                SimulateTbString[m_iSelectedStart].Text = charTemp;
                SimulateTbString[m_iSelectedStart].Position = new Rect(0, 0, 0, 0);
                SimulateTbString[m_iSelectedStart].CharCand = null;
                // Selects the one UTF-16 char after the caret and replaces it with the chosen
                // character, then moves the caret past it.
                Tb_Edit.SelectionLength = 1;
                if (Tb_Edit.SelectionLength > 0)
                {
                    Tb_Edit.SelectedText = charTemp;
                }
                Tb_Edit.SelectionLength = 0;
                Tb_Edit.SelectionStart += 1;
            }
        }

        private void BtnPreRederence_Click(object sender, RoutedEventArgs e)
        {
            // Builds a bordered wrap panel with one button per nonzero reference character, each
            // wired to bCand_Click. Zero entries are skipped, and an empty or null array builds
            // nothing.
            if (m_charPreReference != null)
            {
                if (m_charPreReference.Length != 0)
                {
                    Border BdTemp = new Border();
                    BdTemp.CornerRadius = new CornerRadius(2);
                    DropShadowEffect d = new DropShadowEffect();
                    d.Color = new Color { A = 255, R = 0x00, G = 0x00, B = 0x00 };
                    d.Direction = 0;
                    d.ShadowDepth = 2;
                    d.Opacity = 1;
                    BdTemp.Effect = d;

                    WrapPanel WarpPalaTemp = new WrapPanel();
                    WarpPalaTemp.Orientation = Orientation.Horizontal;
                    WarpPalaTemp.HorizontalAlignment = HorizontalAlignment.Stretch;
                    WarpPalaTemp.VerticalAlignment = VerticalAlignment.Center;
                    WarpPalaTemp.Width = 170;
                    WarpPalaTemp.VerticalAlignment = VerticalAlignment.Bottom;
                    Color clTemp = new Color();
                    clTemp.R = 0x82;
                    clTemp.G = 0x9A;
                    clTemp.B = 0x50;
                    clTemp.A = 0xff;
                    BdTemp.Background = new SolidColorBrush(clTemp);

                    // Only nonzero characters become buttons, so the panel may hold fewer buttons
                    // than the array has entries.
                    for (int iSecTemp = 0; iSecTemp < m_charPreReference.Length; iSecTemp++)
                    {
                        char charTemp = (char)m_charPreReference.GetValue(iSecTemp);
                        if (charTemp != 0)
                        {
                            Button buttonTemp = new Button();
                            buttonTemp.Style = (Style)Resources["BN_Normal_Style"];
                            buttonTemp.Content = charTemp;
                            buttonTemp.Click += new RoutedEventHandler(this.bCand_Click);
                            WarpPalaTemp.Children.Add(buttonTemp);
                        }
                    }

                    BdTemp.Child = WarpPalaTemp;
                    m_bIsNeedSave = true;
                }
            }
        }

        private void BtnNextReference_Click(object sender, RoutedEventArgs e)
        {
            // Same panel construction as the previous-reference handler, using the next-reference
            // characters and a different shadow direction and depth.
            if (m_charNextReference != null)
            {
                if (m_charNextReference.Length != 0)
                {
                    Border BdTemp = new Border();
                    BdTemp.CornerRadius = new CornerRadius(2);
                    DropShadowEffect d = new DropShadowEffect();
                    d.Color = new Color { A = 255, R = 0x00, G = 0x00, B = 0x00 };
                    d.Direction = 320;
                    d.ShadowDepth = 0;
                    d.Opacity = 1;
                    BdTemp.Effect = d;
                    WrapPanel WarpPalaTemp = new WrapPanel();
                    WarpPalaTemp.Orientation = Orientation.Horizontal;
                    WarpPalaTemp.HorizontalAlignment = HorizontalAlignment.Stretch;
                    WarpPalaTemp.VerticalAlignment = VerticalAlignment.Center;
                    WarpPalaTemp.Width = 170;
                    WarpPalaTemp.VerticalAlignment = VerticalAlignment.Bottom;
                    Color clTemp = new Color();
                    clTemp.R = 0x82;
                    clTemp.G = 0x9A;
                    clTemp.B = 0x50;
                    clTemp.A = 0xff;
                    BdTemp.Background = new SolidColorBrush(clTemp);

                    for (int iSecTemp = 0; iSecTemp < m_charNextReference.Length; iSecTemp++)
                    {
                        char charTemp = (char)m_charNextReference.GetValue(iSecTemp);
                        if (charTemp != 0)
                        {
                            Button buttonTemp = new Button();
                            buttonTemp.Style = (Style)Resources["BN_Normal_Style"];
                            buttonTemp.Content = charTemp;
                            buttonTemp.Click += new RoutedEventHandler(this.bCand_Click);
                            WarpPalaTemp.Children.Add(buttonTemp);
                        }
                    }

                    BdTemp.Child = WarpPalaTemp;
                    m_bIsNeedSave = true;
                }
            }
        }

        private bool CheckUTF32(String aChar)
        {
            // True only when the string starts with a high surrogate followed by a low surrogate,
            // which is how one code point above U+FFFF is stored as two chars.
            char[] charTemp = aChar.ToCharArray();
            if (charTemp.Length > 1)
            {
                if (char.IsHighSurrogate(charTemp[0]) == true && char.IsLowSurrogate(charTemp[1]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 虛擬的edit box 文字長度轉換成執行期間的Pos Index
        /// </summary>
        /// <param name="iVLength"></param>
        /// <param name="iRIndex"></param>
        private void GetRealPosIndex(int iVLength, out int iRIndex)
        {
            // Turns a text box caret offset into a list index. With mapping [0,1,1,2,3], offset 3
            // gives 2 and offset 4 gives 3 (the list count, meaning "append"). Offsets past the
            // table give the last element's index. An empty mapping gives 0.
            iRIndex = 0;

            int iTextLen = m_IndexMapping.Count;

            if (m_IndexMapping.Count != 0)
            {
                if (iVLength < iTextLen)
                {
                    iRIndex = m_IndexMapping[iVLength];
                }
                else
                {
                    iRIndex = SimulateTbString.Count - 1;
                }
            }
            return;
        }

        /// <summary>
        /// 獲取 Virtual 的長度
        /// </summary>
        /// <param name="iPos"></param>
        /// <param name="iLength"></param>
        private void GetPosLength(int iPos, out int iLength)
        {
            iLength = 0;

            // Adds up the Text lengths of the elements before iPos to get the UTF-16 offset where
            // element iPos starts. For "a", a surrogate pair and "b", iPos 2 gives 1 + 2 = 3. An
            // iPos at or beyond the count gives 0.
            int iCount = SimulateTbString.Count;
            StringExtension strTemp = null;

            if (iPos < iCount)
            {
                for (int i = 1; i <= iPos; i++)
                {
                    strTemp = SimulateTbString[i - 1];
                    iLength += strTemp.Text.Length;
                }
            }
        }

        private void Tb_Edit_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Ignores selection changes caused by aCand_Click's own text replacement.
            if (m_bBtnClick == true)
            {
                return;
            }
            m_charPreReference = null;
            m_charNextReference = null;

            // The value that counts is the one set below: the caret's list index minus one. With
            // mapping [0,1,1,2,3] and the caret at 3, the index is 2, so the current element is 1.
            m_iSelectedStart = Tb_Edit.SelectionStart - 1;
            int iTemp = 0;
            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp);
            m_iSelectedStart = iTemp;
            m_iSelectedStart--;
            if (m_bImeProcessed == false)
            {
                InkImg.ClearRectangle();
                this.Stack_Candidate.Children.Clear();
                int iLenth = 0;

                // Counts the selection in code points, so a surrogate pair is one outlined
                // character.
                this.GetUTF32StringLength(this.Tb_Edit.SelectedText, out iLenth);

                if (iLenth >= 1)
                {
                    // With a selection, outlines one box per selected code point, starting at the
                    // element at the caret. Index errors are swallowed per box. It then returns,
                    // so no candidates are shown for a selection.
                    for (int iTempt = 0; iTempt < iLenth; iTempt++)
                    {
                        if (SimulateTbString.Count > (m_iSelectedStart + 1))
                        {
                            try
                            {
                                InkImg.AddRectangle(RectTransBelongPixcel(SimulateTbString[m_iSelectedStart + 1 + iTempt].Position));
                            }
                            catch
                            {

                            }
                        }
                    }

                    return;
                }
                string[] strszTemp = new string[0];
                if (m_iSelectedStart >= 0)
                {
                    if (SimulateTbString[m_iSelectedStart] != null)
                    {
                        // Scrolls only when the box has a size, putting its top-left corner
                        // VIEWOFFSET inside the viewport. Line breaks and typed characters leave
                        // the scroll position unchanged.
                        if (SimulateTbString[m_iSelectedStart].Position.Height > 0 && SimulateTbString[m_iSelectedStart].Position.Width > 0)
                        {
                            double dddTemp = this.LengthTransBelongPixcelH(SimulateTbString[m_iSelectedStart].Position.Top);
                            if (dddTemp > VIEWOFFSET)
                            {
                                dddTemp -= VIEWOFFSET;
                            }
                            else
                            {
                                dddTemp = 0;
                            }

                            double dddTempWidth = this.LengthTransBelongPixcelW(SimulateTbString[m_iSelectedStart].Position.Left);
                            if (dddTempWidth > VIEWOFFSET)
                            {
                                dddTempWidth -= VIEWOFFSET;
                            }
                            else
                            {
                                dddTempWidth = 0;
                            }

                            ScrollImg.ScrollToVerticalOffset(dddTemp);
                            ScrollImg.ScrollToHorizontalOffset(dddTempWidth);
                        }

                        InkImg.AddRectangle(RectTransBelongPixcel(SimulateTbString[m_iSelectedStart].Position));
                        // When the caret is before the first element, strszTemp stays an empty
                        // array, so the bar below stays empty.
                        strszTemp = SimulateTbString[m_iSelectedStart].CharCand;
                    }
                }
                if (strszTemp != null)
                {
                    if (strszTemp.Length > 0)
                    {
                        // The first button repeats the current text and the rest list the
                        // candidates. All of them go to aCand_Click, which swaps the clicked one
                        // in.
                        Button buttonTemp = new Button();
                        buttonTemp.Style = (Style)Resources["BN_Normal_Style"];
                        buttonTemp.Content = SimulateTbString[m_iSelectedStart].Text;
                        buttonTemp.Click += new RoutedEventHandler(this.aCand_Click);
                        this.Stack_Candidate.Children.Add(buttonTemp);

                        for (int iTempt = 0; iTempt < strszTemp.Length; iTempt++)
                        {
                            Button buttonTemp1 = new Button();
                            buttonTemp1.Style = (Style)Resources["BN_Normal_Style"];
                            buttonTemp1.Content = strszTemp[iTempt];
                            buttonTemp1.Click += new RoutedEventHandler(this.aCand_Click);
                            this.Stack_Candidate.Children.Add(buttonTemp1);
                        }
                    }
                }
            }
        }

        private void GetReferenceChar(char[] charpre, char[] charafter)
        {
            int iPre = 0;
            int iAfter = 0;
            if (charpre != null)
            {
                // The counter is tested before a button is made, so each of the two arrays gives
                // at most five buttons, and only for nonzero characters.
                for (int iSecTemp1 = 0; iSecTemp1 < charpre.Length; iSecTemp1++)
                {
                    if (iPre > 4)
                    {
                        break;
                    }
                    if (charpre[iSecTemp1] != 0)
                    {
                        Button buttonTemp = new Button();
                        buttonTemp.Style = (Style)Resources["BN_Normal_Style"];
                        buttonTemp.Content = charpre[iSecTemp1];
                        buttonTemp.Click += new RoutedEventHandler(this.bCand_Click);
                        iPre++;
                    }
                }
            }

            if (charafter != null)
            {
                for (int iSecTemp1 = 0; iSecTemp1 < charafter.Length; iSecTemp1++)
                {
                    if (iAfter > 4)
                    {
                        return;
                    }
                    if (charafter[iSecTemp1] != 0)
                    {
                        Button buttonTemp = new Button();
                        buttonTemp.Style = (Style)Resources["BN_Normal_Style"];
                        buttonTemp.Content = charafter[iSecTemp1];
                        buttonTemp.Click += new RoutedEventHandler(this.bCand_Click);
                        iAfter++;
                    }
                }
            }
        }

        private void Tb_Edit_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Runs before the text box inserts the text, so SelectionStart is still where the text
            // is going. It is mapped to a list index once, before any list change below.
            int iStart = Tb_Edit.SelectionStart;

            int iTemp1 = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp1);
            iStart = iTemp1;

            string strInput = e.TextComposition.Text;

            int iTempt = 0;

            if (m_bImeProcessed == true)
            {
                // After an IME key, the single-character insert index is shifted back by one.
                iTempt = 1;
            }

            if (!string.IsNullOrEmpty(strInput))
            {
                // Selected text is about to be replaced by the input, so its elements are removed
                // first. In overtype mode one more element at the caret is then removed.
                DeleteSelectedString();

                if (m_bKeyInsert == true)
                {
                    InsertWords(1);
                }

                int iCounT = 0;
                string[] arrAAA = null;
                // Splits the input into code points, so a surrogate pair becomes one element.
                this.UTF32StringToUTF32StringArray(strInput, out arrAAA, out iCounT);

                if (iCounT > 1)
                {
                    if (iCounT > 0)
                    {
                        if (Tb_Edit.SelectionStart == 0)
                        {
                            if (arrAAA != null)
                            {
                                // Inserting from last to first at the same index leaves the
                                // elements in input order: "ab" at 0 inserts "b" and then "a",
                                // giving a,b.
                                for (int iTempCount = (iCounT - 1); iTempCount >= 0; iTempCount--)
                                {
                                    StringExtension stringTemp;
                                    stringTemp = new StringExtension();
                                    stringTemp.Text = arrAAA[iTempCount];
                                    SimulateTbString.Insert(0, stringTemp);
                                }
                                this.SetRealIndex();
                            }
                        }
                        else if (Tb_Edit.SelectionStart == Tb_Edit.Text.Length)
                        {
                            if (arrAAA != null)
                            {
                                for (int iTempCount = 0; iTempCount < iCounT; iTempCount++)
                                {
                                    StringExtension stringTemp;
                                    stringTemp = new StringExtension();
                                    stringTemp.Text = arrAAA[iTempCount];
                                    SimulateTbString.Add(stringTemp);
                                }
                                this.SetRealIndex();
                            }
                        }
                        else
                        {
                            if (arrAAA != null)
                            {
                                for (int iTempCount = (iCounT - 1); iTempCount >= 0; iTempCount--)
                                {
                                    StringExtension stringTemp;
                                    stringTemp = new StringExtension();
                                    stringTemp.Text = arrAAA[iTempCount];
                                    // For input in the middle of the text, each code point is
                                    // inserted at iStart minus the number of code points.
                                    SimulateTbString.Insert(iStart - iCounT, stringTemp);
                                }
                                this.SetRealIndex();
                            }
                        }
                    }
                }
                else
                {
                    if (Tb_Edit.SelectionStart == 0)
                    {
                        StringExtension stringTemp;
                        stringTemp = new StringExtension();
                        stringTemp.Text = arrAAA[0];
                        SimulateTbString.Insert(0, stringTemp);

                        this.SetRealIndex();
                    }
                    else if (Tb_Edit.SelectionStart == Tb_Edit.Text.Length)
                    {
                        StringExtension stringTemp;
                        stringTemp = new StringExtension();
                        stringTemp.Text = arrAAA[0];
                        SimulateTbString.Add(stringTemp);  //加在最後

                        this.SetRealIndex();
                    }
                    else
                    {
                        // For one code point in the middle, the insert index is iStart, less one
                        // after an IME key and less one more when the code point is a surrogate
                        // pair. When that would be negative, nothing is inserted.
                        if (iStart - iTempt >= 0)
                        {
                            StringExtension stringTemp;
                            stringTemp = new StringExtension();
                            stringTemp.Text = arrAAA[0];
                            if (stringTemp.Text.Length > 1)
                            {
                                iTempt += 1;
                            }
                            SimulateTbString.Insert(iStart - iTempt, stringTemp);

                            this.SetRealIndex();
                        }
                    }
                }

                m_bIsNeedSave = true;
            }
            // Cleared even when the input was empty, so the IME flag never carries over to a later
            // input.
            m_bImeProcessed = false;
        }

        private void Tb_Edit_TextChanged(object sender, TextChangedEventArgs e)
        {
            int iStart = Tb_Edit.SelectionStart;

            int iTemp1 = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp1);
            iStart = iTemp1;

            // Acts only when overtype and IME input are both active. It takes the UTF-16 length
            // added by the first change and removes that many elements at the caret through
            // InsertWords.
            if (m_bKeyInsert == true && m_bImeProcessed == true)
            {
                if (e.Changes.ToList() != null)
                {
                    if (e.Changes.ToList().Count > 0)
                    {
                        int iCount = e.Changes.ToList()[0].AddedLength;

                        InsertWords(iCount);

                        // Inserts one element per added char, reading the text box from the last
                        // added char back to the first, so the list keeps the text box order.
                        for (int iTemp = 0; iTemp < iCount; iTemp++)
                        {
                            StringExtension stringTemp;
                            stringTemp = new StringExtension();
                            stringTemp.Text = Tb_Edit.Text[iStart + iCount - 1 - iTemp].ToString();
                            SimulateTbString.Insert(iStart, stringTemp);
                        }
                        m_bImeProcessed = false;

                        m_bIsNeedSave = true;
                    }
                }
            }
        }

        private void Tb_Edit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key clears the IME flag. Only the ImeProcessed case below sets it again.
            m_bImeProcessed = false;
            bool bIsCtrlKey = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));

            int iStart = Tb_Edit.SelectionStart;

            int iTemp1 = 0;

            this.GetRealPosIndex(iStart, out iTemp1);
            iStart = iTemp1;

            int iTextLen = Tb_Edit.Text.Length;
            // iTextLen ends up as the code-point count, not the UTF-16 length read on the line
            // before.
            this.GetUTF32StringLength(Tb_Edit.Text, out iTextLen);

            StringExtension stringTemp = null;

            switch (e.Key)
            {
                case Key.Back:
                    // Backspace with a selection only removes the selected elements. Without one,
                    // it removes the element before the caret. Before a "\n" it removes the "\n"
                    // and, when the check below passes, the "\r" that Enter placed before it. At
                    // the start of the text nothing is removed.
                    if (this.DeleteSelectedString() == false)
                    {
                        if (iTextLen > 0)
                        {
                            if (iStart > 0 && SimulateTbString[iStart - 1].Text.ToString() == "\n")
                            {
                                SimulateTbString.RemoveAt(iStart - 1);
                                if (iStart > 1 && SimulateTbString[iStart - 2].ToString() == "\r")
                                {
                                    SimulateTbString.RemoveAt(iStart - 2);
                                    this.SetRealIndex();
                                    m_bIsNeedSave = true;
                                    break;
                                }
                            }
                            else if (Tb_Edit.SelectionStart <= iTextLen && iStart > 0)
                            {
                                SimulateTbString.RemoveAt(iStart - 1);
                                this.SetRealIndex();
                                m_bIsNeedSave = true;
                                break;
                            }
                        }
                    }
                    break;
                case Key.Space:
                    // Ctrl+Space is left alone. A plain space is added to the list here as a " "
                    // element at the caret, after any overtype removal and selection removal.
                    if (bIsCtrlKey == true)
                    {
                        break;
                    }
                    if (m_bKeyInsert == true)
                    {
                        InsertWords(1);
                    }
                    this.DeleteSelectedString();
                    stringTemp = new StringExtension();
                    stringTemp.Text = " ";
                    SimulateTbString.Insert(iStart, stringTemp);
                    m_bIsNeedSave = true;
                    this.SetRealIndex();
                    break;
                case Key.Return:
                    if (bIsCtrlKey == true)
                    {
                        break;
                    }
                    // Enter puts a line break into the list at the caret. Inserting "\n" and then
                    // "\r" at the same index gives the order "\r","\n", which is the pair LoadEdit
                    // uses between lines and SaveEdit splits lines on.
                    this.DeleteSelectedString();
                    stringTemp = new StringExtension();
                    stringTemp.Text = "\n";
                    SimulateTbString.Insert(iStart, stringTemp);
                    stringTemp = new StringExtension();
                    stringTemp.Text = "\r";
                    SimulateTbString.Insert(iStart, stringTemp);
                    m_bIsNeedSave = true;
                    this.SetRealIndex();
                    break;
                case Key.Delete:
                    // Delete is handled entirely by CommandDelete, and the shared code after the
                    // switch is skipped.
                    this.CommandDelete();
                    return;
                case Key.Right:
                    if (iTextLen > 0 && iStart > 0 && iStart < SimulateTbString.Count)
                    {
                        // Moving right: scrolls to the line after the caret's line unless that is
                        // the last line. The first time the last line is reached, the caret is
                        // pushed one char further, or two when the element at the caret is "\r" so
                        // the line break pair is skipped, and m_NowLine is reset to -1.
                        int index = Tb_Edit.GetLineIndexFromCharacterIndex(Tb_Edit.SelectionStart);
                        index += 1;
                        m_NowLine = index;
                        if (index < Tb_Edit.LineCount - 1)
                        {
                            Tb_Edit.ScrollToLine(index);
                            m_IsLastLine = false;
                        }
                        else
                            if (SimulateTbString[iStart].Text.ToString() == "\r")
                                m_NowLine++;
                        if (m_NowLine == Tb_Edit.LineCount && m_IsLastLine == false)
                        {
                            m_IsLastLine = true;
                            if (SimulateTbString[iStart].Text.ToString() == "\r")
                                Tb_Edit.SelectionStart += 2;
                            else
                                Tb_Edit.SelectionStart += 1;
                            m_NowLine = -1;
                        }
                        break;
                    }
                    break;
                case Key.Left:
                    // Moving left clears the last-line marker so Right can handle the last line
                    // again, and scrolls to the line before the caret's line when there is one.
                    if (iTextLen > 0 && iStart - 1 > 0 && iStart - 1 < SimulateTbString.Count)
                    {
                        m_IsLastLine = false;
                        int index = Tb_Edit.GetLineIndexFromCharacterIndex(Tb_Edit.SelectionStart);
                        index -= 1;
                        if (index < 0)
                            break;
                        Tb_Edit.ScrollToLine(index);
                    }
                    break;
                case Key.ImeProcessed:
                    m_bImeProcessed = true;
                    break;
                case Key.Insert:
                    // Insert toggles overtype mode for the typing handlers.
                    if (m_bKeyInsert == false)
                    {
                        m_bKeyInsert = true;
                    }
                    else
                    {
                        m_bKeyInsert = false;
                    }
                    break;
                default:
                    break;
            }
        }

        private void Btn_CopyToWord_Click(object sender, RoutedEventArgs e)
        {
            // The selection is passed on, or the whole text when nothing is selected.
            WNAIEFunc.WNOfficeWord.ShowOfficeWord(this.GetSelectedText());
        }

        private void Btn_CopyToClipbaord_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.GetSelectedText());
        }

        private void Btn_CopyToMail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> lsstr = new List<string>();
                // The file name is the recognition folder, the bracketed localized label and the
                // local date and time parts joined without padding. The file is written, attached
                // to a mail, and then deleted. Any failure is only logged.
                string wnaimg = this.GetSystem().GetCrrentProject().GetPath(ProjectFolderID.RECOG) + "[" + Text["ID_WNRECOG"] + "]" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + ".txt";
                lsstr.Add(wnaimg);
                WNAIEFunc.WNTxt.SaveTxt(this.GetSelectedText(), wnaimg);
                this.GetSystem().SendMail("", lsstr);
                File.Delete(wnaimg);
            }
            catch (Exception ex)
            {
                this.GetSystem().WriteLog("WNEdit.log", WNBUtility.LOG_LEVEL.ERROR, "SentMail Fail Msg : " + ex.Message);
            }
        }

        private void Btn_CopyToText_Click(object sender, RoutedEventArgs e)
        {
            WNAIEFunc.WNTxt.ShowTxt(this.GetSelectedText());
        }

        private String GetSelectedText()
        {
            // Returns the selection when there is one, otherwise the whole text. Every export
            // button uses this.
            if (this.Tb_Edit.SelectionLength > 0)
            {
                return this.Tb_Edit.SelectedText;
            }
            return this.Tb_Edit.Text;
        }

        /// <summary>
        /// Runs before the text box executes a command, so the list is updated first. Cut, copy,
        /// paste and delete are not marked handled, so the text box still changes its text
        /// afterwards.
        /// </summary>
        private void Tb_Edit_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command.Equals(ApplicationCommands.Cut))
            {
                CommandCut();
            }
            else if (e.Command.Equals(ApplicationCommands.Copy))
            {
                CommandCopy();
            }
            else if (e.Command.Equals(ApplicationCommands.Paste))
            {
                CommandPaste();
            }
            else if (e.Command.Equals(ApplicationCommands.Delete))
            {
                CommandDelete();
            }
            else if (e.Command.Equals(ApplicationCommands.Redo))
            {
                // Undo and Redo are swallowed so the text box never makes changes the list would
                // not follow.
                e.Handled = true;
            }
            else if (e.Command.Equals(ApplicationCommands.Undo))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 不同於預設的Edit Control使用StringExtension實作編輯控制項
        /// 需實作預設的貼上複製等指令
        /// </summary>
        private void CommandDelete()
        {
            // The caret is mapped to a list index, and the text length is taken in code points.
            int iStart = Tb_Edit.SelectionStart;
            int iTemp = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp);
            iStart = iTemp;
            int iTextLen = Tb_Edit.Text.Length;
            this.GetUTF32StringLength(Tb_Edit.Text, out iTextLen);

            if (Tb_Edit.SelectionLength == 0)
            {
                if (iTextLen > 0)
                {
                    // With no selection, removes the element at the caret. When that element is
                    // "\r" and the next is "\n", the check below lets both go together so a line
                    // break is removed as a pair. When the caret element is the last one, it is
                    // removed alone.
                    if ((iStart + 1) < (SimulateTbString.Count))
                    {
                        if (SimulateTbString[iStart + 1].Text.ToString() == "\n")
                        {
                            StringExtension stringTempA = SimulateTbString[iStart + 1];
                            StringExtension stringTempB = SimulateTbString[iStart];

                            if (SimulateTbString[iStart].ToString() == "\r")
                            {
                                SimulateTbString.Remove(stringTempA);
                                SimulateTbString.Remove(stringTempB);
                                this.SetRealIndex();
                                m_bIsNeedSave = true;
                                return;
                            }
                        }
                        else
                        {
                            SimulateTbString.RemoveAt(iStart);
                            this.SetRealIndex();
                            m_bIsNeedSave = true;
                            return;
                        }
                    }
                    else if (iStart < SimulateTbString.Count)
                    {
                        SimulateTbString.RemoveAt(iStart);
                        this.SetRealIndex();
                        m_bIsNeedSave = true;
                        return;
                    }
                }
            }
            else
            {
                // With a selection, the selected elements are removed. When that removes nothing,
                // one element at the caret is removed instead, if the caret index is below the
                // code-point count.
                if (this.DeleteSelectedString() == false)
                {
                    if (Tb_Edit.Text.Length > 0 && iStart < iTextLen)
                    {
                        SimulateTbString.RemoveAt(iStart);
                        m_bIsNeedSave = true;
                        this.SetRealIndex();
                    }
                }

            }
        }

        private void CommandCopy()
        {
            // The buffer is cleared first, so it always holds just the latest copy.
            m_LSSimulateTbStringCopy.Clear();

            int iLength = Tb_Edit.SelectionLength;

            // The length is taken in code points, so each copied element matches one selected
            // character.
            this.GetUTF32StringLength(Tb_Edit.SelectedText, out iLength);

            int iStatrt = Tb_Edit.SelectionStart;

            int iTemp = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp);
            iStatrt = iTemp;

            for (int i = 0; i < iLength; i++)
            {
                // Adds the list elements themselves, not copies. Paste clones them when inserting.
                m_LSSimulateTbStringCopy.Add(SimulateTbString[iStatrt + i]);
            }

            this.SetRealIndex();
        }

        private void CommandPaste()
        {
            int iStart = Tb_Edit.SelectionStart;

            int iTemp = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp);
            iStart = iTemp;

            // The selection is removed before pasting. iStart was taken before this, and it
            // already points at the selection start, which is where the pasted text goes.
            this.DeleteSelectedString();

            if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                // Availability is checked for TextDataFormat.Text, but the text is read as
                // UnicodeText.
                string strText = Clipboard.GetText(TextDataFormat.UnicodeText);

                string stringTemp = "";

                if (m_LSSimulateTbStringCopy.Count > 0)
                {
                    for (int i = 0; i < m_LSSimulateTbStringCopy.Count; i++)
                    {
                        stringTemp += m_LSSimulateTbStringCopy[i].Text;
                    }
                }

                // When the clipboard holds exactly the text of the last copy, copies of the copied
                // elements are inserted. They keep their boxes and candidates. Any other text becomes
                // plain elements, one per code point.
                if (strText.Equals(stringTemp))
                {
                    for (int i = 0; i < m_LSSimulateTbStringCopy.Count; i++)
                    {
                        // Walks the copy buffer from the end and inserts each clone at the same
                        // index, so the pasted elements keep their copied order.
                        StringExtension aCopy = m_LSSimulateTbStringCopy[m_LSSimulateTbStringCopy.Count - 1 - i];
                        SimulateTbString.Insert(iStart, new StringExtension { Text = aCopy.Text, Position = aCopy.Position, CharCand = aCopy.CharCand == null ? null : (string[])aCopy.CharCand.Clone() });
                    }

                    m_bIsNeedSave = true;
                    this.SetRealIndex();
                }
                else
                {
                    int iCounT = 0;
                    string[] arrAAA = null;
                    this.UTF32StringToUTF32StringArray(strText, out arrAAA, out iCounT);

                    if (iCounT > 0)
                    {
                        // Foreign text becomes elements without boxes or candidates, one per code
                        // point, inserted last to first so they keep their order. An unparsable
                        // string gives a count of 0 and inserts nothing.
                        for (int iTempCount = 0; iTempCount < iCounT; iTempCount++)
                        {
                            StringExtension stringTemp2 = new StringExtension();
                            stringTemp2.Text = arrAAA[iCounT - 1 - iTempCount];
                            SimulateTbString.Insert(iStart, stringTemp2);
                        }

                        m_bIsNeedSave = true;
                        this.SetRealIndex();
                    }
                    // Cleared so a later paste of this same text is not matched against an older
                    // copy.
                    m_LSSimulateTbStringCopy.Clear();
                }
            }
        }

        private void CommandCut()
        {
            // Copy must run before the delete, since the delete removes the elements the copy
            // buffer refers to.
            this.CommandCopy();
            this.DeleteSelectedString();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            int iStart = Tb_Edit.SelectionStart;

            int iTemp = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp);
            iStart = iTemp;
            int iSelectLen = 0;
            int iTextLen = 0;

            this.GetUTF32StringLength(Tb_Edit.SelectedText, out iSelectLen);
            this.GetUTF32StringLength(Tb_Edit.Text, out iTextLen);

            // Enabled when the text is not empty and there is either a selection or a character
            // after the caret. Otherwise CanExecute keeps its default of false.
            if (iTextLen > 0)
            {
                if (iSelectLen > 0 || iStart < iTextLen)
                {
                    e.CanExecute = true;
                }
            }
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Forwards to the built-in Delete editing command on whatever element has keyboard
            // focus.
            EditingCommands.Delete.Execute(null, Keyboard.FocusedElement);
        }
        /// <summary>
        /// 字串轉成以UTF32字元為單位的字串array
        /// </summary>
        /// <param name="aInputStr"></param>
        /// <param name="Output"></param>
        /// <param name="iWordCount"></param>
        private void UTF32StringToUTF32StringArray(String aInputStr, out string[] Output, out int iWordCount)
        {
            // Output stays null and the count 0 when the input is null or the split throws.
            iWordCount = 0;
            Output = null;

            if (aInputStr != null)
            {
                List<String> lsCharTemp = new List<string>();
                Int32 iChar = 0;
                String strOfChar = null;
                char[] charTemp = aInputStr.ToCharArray();
                int iLength = charTemp.Length;

                try
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        if (Char.IsHighSurrogate(charTemp[i]) == true)
                        {
                            // A surrogate pair becomes one two-char string. A high surrogate not
                            // followed by a low one is dropped. A high surrogate as the last char
                            // reads past the array, and the exception leaves Output null.
                            if (Char.IsLowSurrogate(charTemp[i + 1]) == true)
                            {
                                iChar = Char.ConvertToUtf32(charTemp[i], charTemp[i + 1]);
                                strOfChar = Char.ConvertFromUtf32(iChar);
                                lsCharTemp.Add(strOfChar);
                                i += 1;
                            }
                        }
                        else
                        {
                            // ConvertFromUtf32 throws for a lone low surrogate, so such input also
                            // ends with Output null and a count of 0.
                            strOfChar = Char.ConvertFromUtf32((int)charTemp[i]);
                            lsCharTemp.Add(strOfChar);
                        }
                    }

                    int iCounts = lsCharTemp.Count;

                    iWordCount = iCounts;

                    Output = new string[iCounts];

                    for (int i = 0; i < iCounts; i++)
                    {
                        Output[i] = lsCharTemp[i];
                    }

                    lsCharTemp.Clear();
                    lsCharTemp = null;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 獲取字串的長度
        /// </summary>
        /// <param name="aInputStr"></param>
        /// <param name="iLength"></param>
        private void GetUTF32StringLength(String aInputStr, out int iLength)
        {
            // Counts code points the way UTF32StringToUTF32StringArray splits them. "a", a
            // surrogate pair and "b" give 3. Null gives 0.
            iLength = 0;
            if (aInputStr != null)
            {
                char[] charTemp = aInputStr.ToCharArray();
                int iLen = charTemp.Length;

                try
                {
                    for (int i = 0; i < iLen; i++)
                    {
                        if (Char.IsHighSurrogate(charTemp[i]) == true)
                        {
                            // An unpaired high surrogate is not counted. One at the very end
                            // throws, and the count reached so far is kept.
                            if (Char.IsLowSurrogate(charTemp[i + 1]) == true)
                            {
                                iLength += 1;
                                i += 1;
                            }
                        }
                        else
                        {
                            iLength += 1;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private bool DeleteSelectedString()
        {
            // The selection is measured in code points so it matches the number of list elements
            // to remove.
            int iLength = Tb_Edit.SelectionLength;

            this.GetUTF32StringLength(Tb_Edit.SelectedText, out iLength);

            int iStatrt = Tb_Edit.SelectionStart;

            int iTemp = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp);
            iStatrt = iTemp;
            if (iLength > 0)
            {
                for (int i = 0; i < iLength; i++)
                {
                    // Removing at the same index repeatedly takes out consecutive elements,
                    // starting with the one at the selection start.
                    SimulateTbString.RemoveAt(iStatrt);
                }

                this.SetRealIndex();

                m_bIsNeedSave = true;

                // Returns true only when a selection was removed, which callers use to choose
                // between deleting the selection and their single-character delete.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 將OverType模式的字元Update到Simulate 資料中
        /// </summary>
        /// <param name="iWords">要insert的字數</param>
        private void InsertWords(int iWords)
        {
            int iStatrt = Tb_Edit.SelectionStart;

            int iTemp = 0;

            this.GetRealPosIndex(Tb_Edit.SelectionStart, out iTemp);
            iStatrt = iTemp;

            // Overtype removes iWords elements at the caret. Each removal also removes a "\n" that
            // then sits at the caret. At a "\r", the end of a line, nothing is removed, so typing
            // there inserts.
            if (SimulateTbString.Count > iStatrt)
            {
                if (SimulateTbString[iStatrt].Text != "\r")
                {
                    for (int i = 0; i < iWords; i++)
                    {
                        if (iStatrt < SimulateTbString.Count)
                        {
                            SimulateTbString.RemoveAt(iStatrt);
                            if (iStatrt < SimulateTbString.Count)
                            {
                                if (SimulateTbString[iStatrt].Text == "\n")
                                {
                                    SimulateTbString.RemoveAt(iStatrt);
                                }
                            }
                        }
                    }
                    m_bIsNeedSave = true;
                }
            }
        }

        /// <summary>
        /// 將辨識結果的資料帶到EDIT的模擬資料
        /// </summary>
        private void LoadEdit()
        {
            //有Recognize的字元
            if (m_Recog != null)
            {
                StringExtension stringTemp;

                // Each recognized word becomes an element with its frame as the box (width right
                // minus left, height buttom minus top) and its candidates, and it is appended to
                // the text box too.
                for (int i = 0; i < m_Recog.Lines.Count; i++)
                {
                    for (int j = 0; j < m_Recog.Lines[i].Words.Count; j++)
                    {
                        stringTemp = new StringExtension();
                        stringTemp.Text = m_Recog.Lines[i].Words[j].Word.ToString();
                        stringTemp.Position = new Rect(m_Recog.Lines[i].Words[j].Frame.left,
                        m_Recog.Lines[i].Words[j].Frame.top, m_Recog.Lines[i].Words[j].Frame.right - m_Recog.Lines[i].Words[j].Frame.left, m_Recog.Lines[i].Words[j].Frame.buttom - m_Recog.Lines[i].Words[j].Frame.top);
                        stringTemp.CharCand = m_Recog.Lines[i].Words[j].CandWord;
                        SimulateTbString.Add(stringTemp);
                        Tb_Edit.AppendText(stringTemp.Text);
                    }
                    //for enter line

                    if (m_Recog.Lines.Count - i > 1)
                    {
                        stringTemp = new StringExtension();
                        stringTemp.Text = "\r";
                        SimulateTbString.Add(stringTemp);
                        Tb_Edit.AppendText(stringTemp.Text);

                        stringTemp = new StringExtension();
                        stringTemp.Text = "\n";
                        SimulateTbString.Add(stringTemp);
                        Tb_Edit.AppendText(stringTemp.Text);
                    }
                }

                if (SimulateTbString.Count > 0)
                {
                    // The mapping must exist before the caret is moved. Placing the caret after
                    // the first element makes it current, and NextWord then moves on if it has no
                    // box.
                    this.SetRealIndex();
                    int iLen = SimulateTbString[0].Text.Length;
                    m_iSelectedStart = iLen;
                    Tb_Edit.SelectionStart = iLen;

                    this.NextWord();
                }
            }
        }

        /// <summary>
        /// 當SimulateTbstring改變的時候對應的字到實際的Index
        /// </summary>
        private void SetRealIndex()
        {
            // Rebuilds the caret-to-element table after any list change. Each element adds one
            // entry per UTF-16 char, null elements add none, and a final entry equal to the count
            // lets a caret at the end map to "append".
            int iCount = SimulateTbString.Count;
            m_IndexMapping.Clear();
            for (int i = 0; i < iCount; i++)
            {
                if (SimulateTbString[i] != null)
                {
                    for (int j = 0; j < SimulateTbString[i].Text.Length; j++)
                    {
                        m_IndexMapping.Add(i);
                    }
                }
            }
            m_IndexMapping.Add(iCount);
        }

        /// <summary>
        /// 將模擬資料的內容存回WNB的檔案資料庫
        /// </summary>
        /// <returns></returns>
        private bool SaveEdit()
        {
            if (m_Recog == null)
            {
                MessageBox.Show(Text["ID_WRITEFAIL"]);
                return false;
            }
            // Cleared before writing, so the close prompt does not return whatever setRecog
            // reports.
            m_bIsNeedSave = false;

            m_Recog.Lines.Clear();
            WNBaseObject.WNBLine line = new WNBLine();

            // Words collect into the current line until a "\r" or "\n" element. That element
            // closes the line, and the following element is skipped as the other half of the pair.
            // Elements a,b,\r,\n,c give lines [a,b] and [c].
            for (int i = 0; i < SimulateTbString.Count; i++)
            {
                if (SimulateTbString[i].Text != "\r" && SimulateTbString[i].Text != "\n")
                {
                    WNBaseObject.WNBWord word = new WNBaseObject.WNBWord();
                    word.CandWord = SimulateTbString[i].CharCand;
                    word.Word = SimulateTbString[i].Text;
                    WNBaseObject.WNBRectangle temp = new WNBaseObject.WNBRectangle();
                    // Boxes are truncated to integers. Typed characters keep their all-zero box.
                    temp.top = (int)SimulateTbString[i].Position.Top;
                    temp.buttom = (int)SimulateTbString[i].Position.Bottom;
                    temp.left = (int)SimulateTbString[i].Position.Left;
                    temp.right = (int)SimulateTbString[i].Position.Right;
                    word.Frame = temp;

                    line.Words.Add(word);
                    // The last line is added only when the final element is a word. When the text
                    // ends with a line break, the line was already added at that break.
                    if (i == SimulateTbString.Count - 1)
                    {
                        m_Recog.Lines.Add(line);
                    }
                }
                else
                {
                    m_Recog.Lines.Add(line);
                    line = new WNBaseObject.WNBLine();
                    i++;

                }
            }

            // Writes the rebuilt result for this note and page. Only SUCCESS returns true, and
            // each other result shows a message.
            WNBaseObject.ePBCtrlReturn ret = this.GetSystem().GetGrobalFileSystem().setRecog(m_guidNode, m_guidPage, m_Recog);

            if (ret == WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                return true;
            }
            else if (ret == WNBaseObject.ePBCtrlReturn.PATHNOTEXIST)
            {
                MessageBox.Show(Text["ID_SAVEPATHNOTEXIST"]);
                return false;
            }
            else
            {
                MessageBox.Show(Text["ID_WRITEFAIL"]);
                return false;
            }
        }

        private void Tb_Edit_PreviewDrop(object sender, DragEventArgs e)
        {

        }

        private void Tb_Edit_LostFocus(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
