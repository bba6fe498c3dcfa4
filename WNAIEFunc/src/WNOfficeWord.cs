/*
 * Opens Microsoft Word through COM interop and shows the given text in a new document, reporting
 * failures in a localized message box. ShowOfficeWord nests two try blocks, so a failure to start
 * Word and a failure to create or fill the document show different messages.
 */
using System.Windows;
using Microsoft.Office.Interop.Word;


namespace WNAIEFunc
{
    public class WNOfficeWord
    {
        private static string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WelvaDex.WNSystem.GetSystem() != null)
            {
                string sString = WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref sString);
                if (!string.IsNullOrEmpty(sString))
                {
                    return sString;
                }
                return sID.ToString();
            }
            return "";
        }


        /// <summary>
        /// Word is made visible before the document is added and is not closed here, so it stays
        /// open for the user. Missing.Value fills the optional parameters of Add.
        /// </summary>
        public static void ShowOfficeWord(string sWords)
        {
            try
            {
                object missing = System.Reflection.Missing.Value;
                Microsoft.Office.Interop.Word.Application MyWordApp = new Microsoft.Office.Interop.Word.Application();
                MyWordApp.Visible = true;
                try
                {
                    Microsoft.Office.Interop.Word._Document myDoc = MyWordApp.Documents.Add( ref missing , ref missing , ref missing , ref missing );
                    myDoc.Content.Text = sWords;
                    // Only the local reference is dropped; the visible Word instance keeps
                    // running.
                    MyWordApp = null;
                }
                catch
                {
                    ShowFail(MLG_WNAIEFUNC.strID.ID_WORD_WFAIL);
                }
                
            }
            catch
            {
                ShowFail(MLG_WNAIEFUNC.strID.ID_WORD_OFAIL);
            }
        }

        /// <summary>
        /// Shows the message for sID in the WPF MessageBox, with the ID_MESSAGE string as its
        /// caption.
        /// </summary>
        private static void ShowFail(MLG_WNAIEFUNC.strID sID)
        {
            string sMSG = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
            string sMsg1 = GetString(sID);
            System.Windows.MessageBox.Show(sMsg1, sMSG);
        }
    }
}
