using System;
using System.Linq;
using System.Text;
using WNBUtility;
using System.Runtime.InteropServices;

namespace WelvaDex
{
    /// <summary>
    /// Wraps the PPMlangCS.DLL exports around one thread-local storage ID per instance. Each
    /// wrapper returns false when the DLL reports failure or the call throws, and logs the
    /// exception message.
    /// </summary>
    public class MLGDLL
    {

        //--------------------------------------------------------------------------
        // Windows Multi-Lingual GUI Library Functions
        //--------------------------------------------------------------------------

        // Return a shared thread-local storage ID for use by the PPMLang DLL.
        //windows api:
        //DWORD PPMLANGCS_API InitializePPMlagTls();
        [DllImport("PPMlangCS.DLL", CharSet = CharSet.Auto)]
        private static extern uint InitializePPMlagTls();

        // Free a PPMLang DLL thread-local storage ID.
        //windows api
        //void PPMLANGCS_API UnInitializePPMlagTls(DWORD dwTlsID);
        [DllImport("PPMlangCS.DLL", CharSet = CharSet.Auto)]
        private static extern void UnInitializePPMlagTls(uint dwTlsID);

        // Read a string from the current Multi-Lingual GUI DLL. The string is NULL-terminated
        // and will be truncated if nBufferMax is too small. The return value is the length of
        // the string or a -1 on an error.
        //windows api:
        //DWORD PPMLANGCS_API GetLanguageStringW(DWORD dwTlsID, INT nID, LPTSTR lpBuffer, INT nBufferMax);
        [DllImport("PPMlangCS.DLL", CharSet = CharSet.Unicode)]
        private static extern uint GetLanguageStringW(uint dwTlsID, int nID, StringBuilder bufferRetStr , int buffSize );

        // Specify the Multi-Lingual GUI DLL file to use when looking up resource strings.
        //windows api:
        //DWORD PPMLANGCS_API SetMLGFile(DWORD dwTlsID, LPCTSTR lpszMsgFile);
        [DllImport("PPMlangCS.DLL", CharSet = CharSet.Unicode)]
        private static extern uint SetMLGFile(uint dwTlsID, string unicodeFileName);

        // Specify the user's language ID (e.g. 0x409 for English).
        //windows api:
        //DWORD PPMLANGCS_API SetActiveLanguage(DWORD dwTlsID, DWORD dwLangID);
        [DllImport("PPMlangCS.DLL")]
        private static extern uint SetActiveLanguage(uint dwTlsID, uint dwLangID);


        /// <summary>
        /// Passes an ini file name to the DLL for the given storage ID, marshalled as UTF-16.
        /// </summary>
        [DllImport("PPMlangCS.DLL", CharSet = CharSet.Unicode)]
        private static extern uint SetInitPPMlagIniFileW(uint dwTlsID, string unicodeFileName);

        //--------------------------------------------------------------------------

        private uint m_tlsID;

        private EnviObj m_EnviObj;

        public MLGDLL(EnviObj enviobj)
        {
            m_EnviObj = enviobj;
        }
        /// <summary>
        /// Call this before any other method, since they all pass m_tlsID, which stays 0 until
        /// then. A missing DLL or entry point throws on the first call and ends up here as false.
        /// The returned ID itself is not checked.
        /// </summary>
        public bool InitMLG()
        {
            try
            {
                m_tlsID = InitializePPMlagTls();
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "PPMLang", LOG_LEVEL.ERROR, "MLGDLL.InitMLG" + e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only resets the stored ID to 0 and does not call UnInitializePPMlagTls. Later calls pass
        /// 0 to the DLL.
        /// </summary>
        public bool UninitMLG()
        {
            try
            {
                m_tlsID = 0;
                return true;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "PPMLang", LOG_LEVEL.ERROR, "MLGDLL.UninitMLG" + e.Message);
                return false;
            }
        }

        public bool SetIniFileName(string fileName)
        {
            try
            {
                // Only a return value of exactly 1 counts as success. Every other value maps to
                // false.
                if (SetInitPPMlagIniFileW(m_tlsID, fileName) == 1)
                {
                    return true;
                } 
                return false;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "PPMLang", LOG_LEVEL.ERROR, "MLGDLL.SetIniFileName" + e.Message);
                return false;
            }

        }

        public bool SetMLGFile(string mlgFile)
        {
            try
            {
                if (SetMLGFile(m_tlsID, mlgFile) == 1)
                     return true;
                return false;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "PPMLang", LOG_LEVEL.ERROR, "MLGDLL.SetMLGFile" + e.Message);
                return false;
            }
        }
        public bool SetActLang(uint dwLangID)
        {
            try
            {
                if (SetActiveLanguage(m_tlsID, dwLangID) == 1)
                    return true;
                return false;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "PPMLang", LOG_LEVEL.ERROR, "MLGDLL.SetActLang" + e.Message);
                return false;
            }
        }
        /// <summary>
        /// buffSize is handed to the DLL as the buffer limit, so the caller's StringBuilder must
        /// have room for that many characters. As with the other wrappers, success requires a
        /// return of exactly 1.
        /// </summary>
        public bool GetString(int nID, StringBuilder bufferRetStr, int buffSize)
        {
            try
            {
                if (GetLanguageStringW(m_tlsID, nID, bufferRetStr, buffSize) == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "PPMLang", LOG_LEVEL.ERROR, "MLGDLL.GetString" + e.Message);
                return false;
            }
        }
    }

}
