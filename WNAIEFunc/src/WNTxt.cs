/*
 * Writes text to a new .txt file in the user's Documents folder and opens it with the program
 * Windows associates with that file type. ShowTxt picks a name that does not exist yet and SaveTxt
 * writes the file. A failure while opening is reported in a localized message box.
 */
using System;
using System.Windows;


namespace WNAIEFunc
{
    public class WNTxt
    {
        /// <summary>
        /// Suffix counter shared by all calls for the life of the process. It is never reset, so
        /// numbering continues from the last value used.
        /// </summary>
        private static int iIndex = 0;
        private static MLG_WNAIEFUNC Text
        {
            get { return m_Mlg; }
        }

        private static MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();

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
        private static WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }
        /// <summary>
        /// Writes sWords with StreamWriter's default UTF-8 encoding, replacing any existing file.
        /// It returns false instead of throwing on any error.
        /// </summary>
        public static bool SaveTxt(string sWords, string sPathAndFileName)
        {
            try
            {
                System.IO.StreamWriter sWriter = new System.IO.StreamWriter(sPathAndFileName);
                sWriter.Write(sWords);
                sWriter.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }
        public static void ShowTxt(string sWords)
        {

            string sWNBFileName = GetString(MLG_WNAIEFUNC.strID.ID_TXT_NONAME);
            string sMyDocumentFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); 
          
            string sPath = string.Empty;
            sPath = sMyDocumentFolder + "\\" +  sWNBFileName;
            string sTxtPath = sPath +  ".txt";
            // The base name comes from the ID_TXT_NONAME string. Example: if Name.txt exists and
            // iIndex is 0, Name(1).txt is tried next; if that exists too, Name(2).txt follows, and
            // so on.
            if (System.IO.File.Exists(sTxtPath))
            {
                iIndex++;
                sTxtPath = sPath + "(" +  iIndex + ").txt";
                while (System.IO.File.Exists(sTxtPath))
                {
                    iIndex++;
                    sTxtPath = sPath + "(" +  iIndex + ").txt";
                }
            }
            try
            {
                SaveTxt(sWords, sTxtPath);
                // Process.Start with a file path opens the file in its associated application.
                System.Diagnostics.Process.Start(sTxtPath);
            }
            catch
            {
                string sMSG = GetString(MLG_WNAIEFUNC.strID.ID_MESSAGE);
                string sMsg1 = GetString(MLG_WNAIEFUNC.strID.ID_TXT_FAIL);
                GetSystem().ShowMessageBox(sMsg1, sMSG);
            }      
        }
    }
}
