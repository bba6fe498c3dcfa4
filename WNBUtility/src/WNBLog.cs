using System;
using System.IO;
using System.Threading;

namespace WNBUtility
{
    public enum LOG_LEVEL
    {
        LL_SERIUS_ERROR = 1,
        LL_SUB_FUNC = 2,
        LL_NORMAL_LOG = 3,
        LL_TRACE_LOG = 4,
        FATAL = LL_SERIUS_ERROR,
        ERROR = LL_SERIUS_ERROR,
        Error = LL_SERIUS_ERROR,
        ERR = LL_SERIUS_ERROR,
        LOG_ERROR = LL_SERIUS_ERROR,
        CP_ERROR = LL_SERIUS_ERROR,
        LV_ERROR = LL_SERIUS_ERROR,
        LELVE_ERROR = LL_SERIUS_ERROR,
        EXCEPTION_ERROR = LL_SERIUS_ERROR,
        LOG_ECEPTION = LL_SERIUS_ERROR,
        LELVE_CORRECT = LL_SUB_FUNC,
        WARNING = LL_NORMAL_LOG,
        LELVE_WARNING = LL_NORMAL_LOG,
        LOG_INFO = LL_NORMAL_LOG,
        LV_DEF = LL_NORMAL_LOG,
        DEBUG = LL_TRACE_LOG,
        MAX = LL_TRACE_LOG,
    }
    public class EnviObj
    {
        private string m_strLogPath;
        private LOG_LEVEL m_LogLevel;

        public LOG_LEVEL SystemLogLevel
        {
            get { return m_LogLevel; }
            set { m_LogLevel = value; }
        }
        public string LogPath
        {
            get { return m_strLogPath; }
            set { m_strLogPath = value; }
        }
    }

    public class WSLog
    {
        private static object m_sLockFlag = new object();

        public WSLog()
        {
        }

        /// <summary>
        /// 判斷是否要記錄某份log檔
        /// </summary>
        private static bool IsNeedWritelog(EnviObj envobj, LOG_LEVEL iLevel)
        {
            // Lower values are more severe. A message is written only when its level is at or
            // below the system level: with LL_NORMAL_LOG, LL_TRACE_LOG is dropped and LL_SUB_FUNC
            // is written.
            if (iLevel > envobj.SystemLogLevel)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 記錄Log
        /// </summary>
        /// <param name="envirObj">log訊息obj</param>
        /// <param name="FileName">log檔名</param>
        /// <param name="llLogLevel">llLogLevel log等級</param>
        /// <param name="stLogMsg">log訊息格式</param>
        /// <param name="args">訊息欄位</param>
        public static void WriteLog(EnviObj envirObj, string FileName, LOG_LEVEL llLogLevel, string stLogMsg, params Object[] args)
        {
            // The level is checked before formatting, so dropped messages cost no string.Format; a
            // bad format string throws here, outside the catch of the other overload.
            if (IsNeedWritelog(envirObj, llLogLevel))
            {
                string stMessage = string.Format(stLogMsg, args);

                WriteLog(envirObj, FileName, llLogLevel, stMessage);
            }
        }

        /// <summary>
        /// 記錄log
        /// </summary>
        /// <param name="envirObj">log訊息obj</param>
        /// <param name="FileName">log檔名</param>
        /// <param name="llLogLevel">llLogLevel log等級</param>
        /// <param name="LogStr">log訊息</param>
        public static void WriteLog(EnviObj envirObj, string FileName, LOG_LEVEL llLogLevel, string LogStr)
        {
            try
            {
                string stExtension = Path.GetExtension(FileName);
                if (stExtension == null || stExtension.Length == 0)
                {
                    stExtension = ".log";
                }
                if (envirObj == null)
                {
                    return;
                }
                string stTmpFileName = Path.GetFileNameWithoutExtension(FileName);
                string stOpenPath = envirObj.LogPath;
                // LogPath is joined without a separator, so it must end in one. "app" becomes
                // LogPath + "app" + yyyyMMdd + ".log", giving one file per day.
                string fileName = stOpenPath + stTmpFileName + System.DateTime.Now.ToString("yyyyMMdd") + stExtension;
                if (IsNeedWritelog(envirObj, llLogLevel))
                {
                    //wait for exclusive control.
                    if (!Directory.Exists(stOpenPath)) Directory.CreateDirectory(stOpenPath);
                    try
                    {
                        // Serializes appends from threads of this process only.
                        Monitor.Enter(m_sLockFlag);
                        StreamWriter DbgFile = null;
                        DbgFile = File.AppendText(fileName);
                        // The level is written by name in parentheses, as in "(LL_NORMAL_LOG)".
                        var sLevel = "(str)";
                        sLevel = sLevel.Replace("str", llLogLevel.ToString());
                        DbgFile.WriteLine("{0} {1} {2}", System.DateTime.Now.ToString("[yyyy/MM/dd hh:mm:ss:fff]"), sLevel, LogStr);
                        DbgFile.Flush();
                        if (DbgFile != null)
                        {
                            DbgFile.Close();
                        }
                    }
                    finally
                    {
                        //call release key
                        Monitor.Exit(m_sLockFlag);
                    }
                }
            }
            catch (System.Exception showNg)
            {
                // Every exception is swallowed, so this overload never throws to the caller.
                showNg.Message.ToString();
            }
        }
    }
}
