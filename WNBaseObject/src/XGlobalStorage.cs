using WNBUtility;

namespace WNBaseObject
{
    /// <summary>
    /// The process-wide store roots. The project sets them to its DBFile\ and DBFileTemp\
    /// folders; both end with a backslash, as the page and recognition paths append IDs directly.
    /// </summary>
    public class XGlobalStorage
    {
        private static XGlobalStorage m_GlobalX;

        public XGlobalStorage(EnviObj enviObj)
        {
        }

        public static void SetGlobalX(XGlobalStorage globalX)
        {
            m_GlobalX = globalX;
        }

        public static XGlobalStorage GetGlobalX()
        {
            return m_GlobalX;
        }

        public string CurrentDBPath { get; set; }
        public string CurrentTempDBPath { get; set; }
    }
}
