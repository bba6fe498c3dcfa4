/*
 * Wraps MLGDLL to fetch localized UI strings by message file and ID. It remembers the last file
 * and language so the DLL is told to switch only when they change. Initial must run before
 * GetUIString, because it creates mlgDll.
 */
using System.Text;
using WNBUtility;

namespace WelvaDex
{
    class WNMLangUIstr
    {

        MLGDLL mlgDll;

        private EnviObj m_EnviObj;

        private string m_csMsgFolder;

        /// <summary>
        /// Reused for every lookup; its capacity is fixed at 2048.
        /// </summary>
        private StringBuilder m_strBuild = new StringBuilder(2048, 2048);
        
        private string strLastMsgFile;
        private uint lLastLangu;

        public  WNMLangUIstr(string csMsgFolder, EnviObj enviObj)
	    {
            m_EnviObj = enviObj;
            m_csMsgFolder = csMsgFolder;

	    }
        public bool Initial()
        {
            mlgDll = new MLGDLL(m_EnviObj);

            return mlgDll.InitMLG();
        }
        public void Uninitial()
        {
            mlgDll.UninitMLG();
        }
        ~WNMLangUIstr()
        {
            mlgDll.UninitMLG();
        }

        /// <summary>
        /// Logs and returns "" on any failure. The last file name and language are stored only
        /// after a successful switch. Because lLastLangu starts at 0, a first call with language 0
        /// skips SetActLang. The buffer size passed is Capacity*2, which is 4096.
        /// </summary>
        public string GetUIString(string strFileName, int nID, uint dwLang)
        {
            string csMsgFile = m_csMsgFolder + strFileName;

            m_strBuild.Clear();

            if (strFileName != strLastMsgFile)
            {
                if (!mlgDll.SetMLGFile(csMsgFile))
                {
                    WSLog.WriteLog(m_EnviObj, "WSBGlobal", LOG_LEVEL.ERROR, "WNMLangUIstr.GetUIString.SetMLGFile = false");
                    return "";
                }                
            }
            strLastMsgFile = strFileName;

            if (lLastLangu != dwLang)
            {
                if (!mlgDll.SetActLang(dwLang))
                {
                    WSLog.WriteLog(m_EnviObj, "WSBGlobal", LOG_LEVEL.ERROR, "WNMLangUIstr.GetUIString.SetActLang = false");
                    return "";
                }
            }
            lLastLangu = dwLang;
            if (!mlgDll.GetString(nID, m_strBuild, m_strBuild.Capacity * 2))
            {
                WSLog.WriteLog(m_EnviObj, "WSBGlobal", LOG_LEVEL.ERROR, "WNMLangUIstr.GetUIString.GetString = false");
                return "";
            }  

    
            return m_strBuild.ToString();
        }
    }
}
