using WNBUtility;
using SOLTEREX;

namespace WelvaDex
{
    /// <summary>
    /// Base of the note stores: the root folder (ending with a separator) and the WNPBManager
    /// bound to it.
    /// </summary>
    public class WNBGrobalFileManagerBase
    {
        // Suffix of a note folder while it is moved from the temp store into the main store.
        protected const string TEMPEXTENDNAME = "_TEMP";
        protected string m_strFilePath;
        protected EnviObj m_enobj;
        protected WNPBManager m_pbManager;

        public string FilePath
        {
            get
            {
                return m_strFilePath;
            }
        }

        public bool Init()
        {
            return m_pbManager.Init();
        }
    }
}
