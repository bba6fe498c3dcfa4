/*
 * Acts as the application's central service hub: one instance is registered through the static
 * SetSystem and read back everywhere through GetSystem. Initial builds the shared services in a
 * fixed order: log environment, product, command, event, global objects, global storage, ink,
 * language strings, PDF, current project, recognition and the two file managers. It stops at the
 * first hard failure, so every later service stays null. The getters simply return those fields,
 * and GetPDFLib and GetJpgLib also create their objects on first use. The remaining methods are UI
 * helpers built on the same state: localized strings, logging through EnviObj, printing, mail
 * dialogs, opening URLs and message boxes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WNBaseObject;
using System.IO;
using System.Windows;
using WNBUtility;
using SOLTEREX;
using ObroTix;
using System.Net.Mail;
using System.Windows.Documents;
using pelleTor;
using System.Security.Permissions;
namespace WelvaDex
{
    /// <summary>
    /// An instance holds nothing until Initial runs, and SetSystem must be given it so that
    /// GetSystem, which WSSystemInfo also calls, returns it.
    /// </summary>
    public class WNSystem
    {
        #region MEMBER
        /// <summary>
        /// Capacity and maximum capacity are both 1024 characters, so appending past that length
        /// throws ArgumentOutOfRangeException instead of growing the buffer.
        /// </summary>
        private static System.Text.StringBuilder m_csStringBuf = new System.Text.StringBuilder(1024, 1024);//目前執行字串
        private WSSystemInfo m_SystemInfo = null;
        /// <summary>
        /// Shared by every caller of GetSystem; it holds only what SetSystem last stored.
        /// </summary>
        private static WNSystem m_System=null;
        private WNMLangUIstr m_Mlang = null;
        private ppLibharuPDF m_PDFLib = null;
        private WNProduct m_Product = null;
        private ppJPG m_pJpg = null;
        private ppRecog m_Recog = null;
        private MyInkCS m_MyInk = null;
        private WNBGlobalObject m_GlobalObj = null;
        private WNBEvent m_Event = null;
        private WNBCommand m_Command = null;
        XGlobalStorage m_XGlobal = null;
        private WNBUtility.EnviObj m_EnviObj = null;
        /// <summary>
        /// Null until Initial runs, and the log calls and most sub-objects built in Initial are
        /// given this same object.
        /// </summary>
        public EnviObj EnviObj { get { return m_EnviObj; } }
        private WNBGrobalFileManager m_fileManager = null;
        private WNBGrobalTempFileManager m_tempfileManager = null;
        private WNBProject m_CurrentProject = null;
        #endregion

        /// <summary>
        /// The ref parameter is only read, and the reference it holds is copied into the static
        /// field, replacing any earlier registration.
        /// </summary>
        public static void SetSystem(ref WNSystem rSystem)
        {
            m_System = rSystem;
        }

        /// <summary>
        /// Creates nothing, so it returns null until SetSystem has been called.
        /// </summary>
        public static WNSystem GetSystem()
        {
            return m_System;
        }

        public WNBProject GetCrrentProject()
        {
            return m_CurrentProject;
        }

        public WNProduct GetProduct()
        {
            return m_Product;
        }

        public WNBGrobalFileManager GetGrobalFileSystem()
        {
            return m_fileManager;
        }

        public WNBGrobalTempFileManager GetGrobalTempFileSystem()
        {
            return m_tempfileManager;
        }

        public WNBEvent GetEvent()
        {
            return m_Event;
        }

        public WNBGlobalObject GetGlobalObject()
        {
            return m_GlobalObj;
        }

        public ppLibharuPDF GetPDFLib()
        {
            // Created lazily here so callers get a PDF object even if Initial stopped before its
            // PDF step.
            if (m_PDFLib == null)
            {
                m_PDFLib = new ppLibharuPDF();
            }
            return m_PDFLib;
        }

        public ppRecog GetRecog()
        {
            // Null before Initial, and also after Initial when recognition start-up failed.
            return m_Recog;
        }

        public ppJPG GetJpgLib()
        {
            // Same lazy creation as GetPDFLib; Initial never creates this object, so the first
            // call here does.
            if (m_pJpg == null)
            {
                m_pJpg = new ppJPG();
            }

            return m_pJpg;
        }

        public MyInkCS GetMyInk()
        {
            return m_MyInk;
        }

        public WNBCommand GetCommand()
        {
            return m_Command;
        }

        public void UnInitial()
        {
            // Only the language and project objects are released, and their fields are not
            // cleared, so the getters still return the released objects.
            if (m_Mlang != null)
            {
                m_Mlang.Uninitial();
            }

            if (m_CurrentProject != null)
            {
                m_CurrentProject.UnInitial();
            }
        }

        /// <summary>
        /// The SYS_ names are aliases with the same numeric values as the SI_ and ER_ names, so
        /// either set compares equal.
        /// </summary>
        public enum SystemInit
        {
            SI_SUCCESS = 0,
            ER_IS_OBJECT_INFO_INITFAIL = 1,
            ER_NO_RIGHT_TO_WRITE_FILE = 2,
            SYS_SUCCESS = SI_SUCCESS,
            SYS_DENY_STARTWND = ER_IS_OBJECT_INFO_INITFAIL,
            SYS_DENY_PERMISSION = ER_NO_RIGHT_TO_WRITE_FILE,
        }

        ///Create Date:2012/9/25 
        ///process:           create log environment, product, mlang, ink, recognition and project objects
        ///return description:SI_SUCCESS, or the reason the start-up failed.
        public SystemInit Initial()
        {
            // Each step below is guarded by a null check, so a repeated call only builds the
            // services that are still missing, such as those skipped after an earlier failure.
            if (m_SystemInfo == null)
                m_SystemInfo = new WSSystemInfo();
            SystemInit sysInitRtn = SystemInit.SI_SUCCESS;

            // The environment must exist first because WriteLog and the product, global storage,
            // language, and file manager constructors all use it.
            if (m_EnviObj == null)
            {
                m_EnviObj = new EnviObj();
                m_EnviObj.LogPath = WNProduct.GetDefaultLogPath();
                ulong SL = SystemRegKey.GetLogLevel();
                // A stored level of 0 means no usable level was found; the code then stores
                // warning level, and if that write fails it falls back to LELVE_CORRECT for this
                // run only.
                if (SL == 0)
                {
                    m_EnviObj.SystemLogLevel = LOG_LEVEL.LELVE_WARNING;
                    if (!SystemRegKey.WriteLevel((ulong)m_EnviObj.SystemLogLevel))
                    {
                        m_EnviObj.SystemLogLevel = LOG_LEVEL.LELVE_CORRECT;
                    }
                }
                else
                {
                    // Any non-zero stored number is cast straight to LOG_LEVEL without checking it
                    // against the enum's members.
                    m_EnviObj.SystemLogLevel = (LOG_LEVEL)SL;
                }
            }

            // Each "new before" entry is written just before a step runs, so the last such entry
            // in the log shows which step start-up reached.
            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Product new before");
            if (m_Product == null)
            {
                m_Product = new WNProduct(m_EnviObj);
                // A failed product is discarded and start-up ends here, since the language,
                // project, and later steps all read folder paths from the product.
                if (!m_Product.Initial())
                {
                    m_Product = null;
                    WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, "Product INIT FAIL");
                    sysInitRtn = SystemInit.ER_IS_OBJECT_INFO_INITFAIL;
                    return sysInitRtn;
                }
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Command new before");
            if (m_Command == null)
            {
                m_Command = new WNBCommand();
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Event new before");
            if (m_Event == null)
            {
                m_Event = new WNBEvent();
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "GlobalObj new before");
            if (m_GlobalObj == null)
            {
                m_GlobalObj = new WNBGlobalObject();
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Global new before");
            if (m_XGlobal == null)
            {
                m_XGlobal = new XGlobalStorage(m_EnviObj);
                // Registering the instance statically lets code without a WNSystem reference reach
                // the same global storage.
                XGlobalStorage.SetGlobalX(m_XGlobal);
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "MyInk new before");
            if (m_MyInk == null)
            {
                m_MyInk = new MyInkCS();
                if (m_MyInk != null)
                {
                    m_MyInk.Init();
                }
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Mlang new before");
            if (m_Mlang == null)
            {
                try
                {
                    // The message folder comes from the product, so this step depends on the
                    // product step having succeeded.
                    m_Mlang = new WNMLangUIstr(m_Product.GetPath(ProductFolderID.WCPF_MSG), m_EnviObj);
                    if (!m_Mlang.Initial())
                    {
                        m_Mlang = null;
                        WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, "WNMLangUIstr INIT FAIL");
                        sysInitRtn = SystemInit.ER_IS_OBJECT_INFO_INITFAIL;
                        return sysInitRtn;
                    }
                }
                catch (Exception e)
                {
                    m_Mlang = null;
                    WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, "WNMLangUIstr INIT exception e:" + e.Message);
                    sysInitRtn = SystemInit.ER_IS_OBJECT_INFO_INITFAIL;
                    return sysInitRtn;
                }
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "PDFLib new before");
            if (m_PDFLib == null)
            {
                // Created here even though GetPDFLib would create it lazily, so the PDF object
                // exists from start-up.
                m_PDFLib = new ppLibharuPDF();
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "CurrentProject new before");
            if (m_CurrentProject == null)
            {
                m_CurrentProject = new WNBProject();
                ProjectInitRtn pijr = m_CurrentProject.Initial(m_Product.GetPath(ProductFolderID.WCPF_DEFAULT_WORK_PROJECT));
                // Only PIR_NO_RIGHT_TO_WRITE is fatal; every other result, including non-success
                // ones, falls to default and keeps the project.
                switch (pijr)
                {
                    case ProjectInitRtn.PIR_SUCCESS:
                        //do nothing.
                        break;
                    case ProjectInitRtn.PIR_NO_RIGHT_TO_WRITE:
                        sysInitRtn = SystemInit.ER_NO_RIGHT_TO_WRITE_FILE;
                        m_CurrentProject = null;
                        WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, "CurrentProject NoRightToWrite");
                        return sysInitRtn;
                    default:
                        //do nothing.
                        break;
                }
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Recog new before");
            if (m_Recog == null)
            {
                m_Recog = new ppRecog();
                WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Recog Init before");
                ppRecog.RecogCnvErr rgRtn = m_Recog.Init();
                WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "Recog Init after");
                // Any result other than cnvNoError drops the recognizer, and the log entry is the
                // enum name of the result.
                if (rgRtn != ppRecog.RecogCnvErr.cnvNoError)
                {
                    m_Recog = null;
                    WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, rgRtn.ToString());
                    sysInitRtn = SystemInit.ER_IS_OBJECT_INFO_INITFAIL;
                    return sysInitRtn;
                }
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "GfileManager new before");
            if (m_fileManager == null)
            {
                // Needs the project created above; a failed Init is reported in the return code
                // but start-up continues and the manager stays assigned.
                m_fileManager = new WNBGrobalFileManager(m_CurrentProject.GetPath(ProjectFolderID.WCP_DATA), m_EnviObj);
                if (!m_fileManager.Init())
                {
                    WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, "GfileManager NoRightToWrite");
                    sysInitRtn = SystemInit.ER_NO_RIGHT_TO_WRITE_FILE;
                }
            }

            WriteLog("Startup", LOG_LEVEL.LELVE_CORRECT, "GtempfileManager new before");
            if (m_tempfileManager == null)
            {
                m_tempfileManager = new WNBGrobalTempFileManager(m_CurrentProject.GetPath(ProjectFolderID.WCP_TEMP_DATA), m_EnviObj);

                if (!m_tempfileManager.Init())
                {
                    WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, "GTempfileManager NoRightToWrite");
                    sysInitRtn = SystemInit.ER_NO_RIGHT_TO_WRITE_FILE;
                }
                // Clearing runs even when Init failed, and a clear failure is only logged and does
                // not change the return code.
                ePBCtrlReturn retClear = m_tempfileManager.clearNotes();
                if (retClear != ePBCtrlReturn.epbSuccess)
                {
                    WriteLog("Startup", LOG_LEVEL.LELVE_ERROR, "GTempfileManager Clear Fail");
                }
            }
            // The result is SI_SUCCESS only when neither file manager failed; otherwise it is
            // ER_NO_RIGHT_TO_WRITE_FILE with all services still created.
            return sysInitRtn;
        }

        // 取得指定 string 資源通用介面
        public string GetUIString(string strMsgFile, int uID)
        {
            if (m_Mlang != null)
            {
                // GetProduct is safe to call here because the language object is only created
                // after the product step succeeded, and the product's UI language selects the
                // text.
                string outStr = m_Mlang.GetUIString(strMsgFile, uID, (ushort)GetProduct().UILanguage);

                if (!string.IsNullOrEmpty(outStr))
                {
                    // Message files store line breaks as the literal two-character escapes, so a
                    // stored "A\r\nB" becomes "A" and "B" on separate lines; null or empty text is
                    // returned unchanged.
                    return outStr.Replace("\\r\\n", "\r\n");
                }
                return outStr;
            }
            else
            {
                return "";
            }
        }

        //Create Date:2013/3/28 
        //show condition:    go to mlang to translate to string in the given charset
        //early process:     Create mlang 
        //return description:empty string when mlang was not created.
        public string GetUIString(string strMsgFile, int uID, WCUI_CharSet wCharset)
        {
            if (m_Mlang != null)
            {
                // Same lookup and escape handling as the overload above, but the caller-given
                // character set replaces the product's UI language.
                string outStr = m_Mlang.GetUIString(strMsgFile, uID, (ushort)wCharset);

                if (!string.IsNullOrEmpty(outStr))
                {
                    return outStr.Replace("\\r\\n", "\r\n");
                }
                return outStr;
            }
            else
            {
                return "";
            }
        }

        public void WriteLog(string stFileName, LOG_LEVEL nLevel, string stMsg, params object[] args)
        {
            // Both overloads pass the shared EnviObj, which decides the log path and the active
            // log level.
            WSLog.WriteLog(EnviObj, stFileName, nLevel, stMsg, args);
        }

        public void WriteLog(string stFileName, LOG_LEVEL nLevel, string stMsg)
        {
            WSLog.WriteLog(EnviObj, stFileName, nLevel, stMsg);
        }

        public WSSystemInfo GetSystemInfo()
        {
            return m_SystemInfo;
        }


        /// <summary>
        /// Execute Print by Print File.
        /// </summary>
        /// <param name="fixedDc">FixedDocument to print.</param>
        /// <returns>Print Result</returns>
        public bool PrintDocument(FixedDocument fixedDc)
        {
            // A new print manager is made for each call, and its OnPrint result is returned
            // unchanged.
            PrintIOManager printObj = new PrintIOManager();
            return printObj.OnPrint(fixedDc);
        }

        /// <summary>
        /// Send Mail by text
        /// </summary>
        /// <param name="strWord">The main contents of mail.</param>
        /// <returns>if Mail Agent not exist return fail.</returns>
        public bool SendMail(string strWord)
        {
            bool bRtn = false;
            // The subject is message 8 of WSYSTEM.MLG wrapped in square brackets; null attachments
            // and recipients are passed because only body text is sent.
            string mTitle = "[" + GetSystem().GetUIString("WSYSTEM.MLG", 8) + "]";
            MapiInter mInter = new MapiInter(mTitle, strWord, null, null, m_EnviObj);
            bRtn = mInter.ShowDialog();

            // When the mail dialog returns false, message 3 of the same file is shown before false
            // is returned.
            if (!bRtn)
            {
                GetSystem().ShowMessageBox(GetSystem().GetUIString("WSYSTEM.MLG", 3), "WorldNote", MessageBoxButton.OK);
            }

            return bRtn;
        }

        /// <summary>
        /// Send Mail by Attachment
        /// </summary>
        /// <param name="strNoteName">Note name appended to the mail title.</param>
        /// <param name="rAttachment">Paths of attachment files of mail.</param>
        /// <returns>Presence of mail Agent and operation confirm Dialog will return OK.</returns>
        public bool SendMail(string strNoteName, List<string> rAttachment)
        {
            bool bRtn = false;
            List<MailRecipient> recipients = new List<MailRecipient>();
            List<MailAttachment> attachments = new List<MailAttachment>();
            if (rAttachment != null)
            {
                MailAttachment AttachFile;
                foreach (string strAttachmentPath in rAttachment)
                {
                    // Null, empty, or non-existent paths are skipped without notice, so the mail
                    // may end up with fewer attachments than paths given.
                    if (!string.IsNullOrEmpty(strAttachmentPath) && File.Exists(strAttachmentPath))
                    {
                        AttachFile = new MailAttachment(strAttachmentPath);
                        attachments.Add(AttachFile);
                    }
                }
            }
            // The note name follows the bracketed subject prefix, and the body is empty with an
            // empty recipient list.
            string mTitle = "[" + GetSystem().GetUIString("WSYSTEM.MLG", 8) + "]" + strNoteName;
            MapiInter mInter = new MapiInter(mTitle, "", attachments, recipients, m_EnviObj);
            bRtn = mInter.ShowDialog();

            if (!bRtn)
            {
                GetSystem().ShowMessageBox(GetSystem().GetUIString("WSYSTEM.MLG", 3), "WorldNote", MessageBoxButton.OK);
            }

            return bRtn;
        }

        /// <summary>
        /// Open some Site by URL.
        /// </summary>
        /// <param name="strURL"></param>
        /// <returns>if keep failure exception, return fail.</returns>
        public bool GoURL(string strURL)
        {
            try
            {
                if (strURL.IndexOf("http://") != 0 && strURL.IndexOf("https://") != 0 && strURL.IndexOf("ftp://") != 0)
                {
                    strURL = "http://" + strURL;
                }
                // The string is started as a shell target, so the system's default handler for the
                // scheme opens it.
                System.Diagnostics.Process.Start(strURL);
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including a null URL, which throws at IndexOf, ends here: the
                // exception text is shown and false is returned.
                ShowMessageBox(e.Message, "WorldNote");
                return false;
            }
        }

        /// <summary>
        /// Show a MessageBox
        /// </summary>
        /// <param name="messageBoxText">MessageBox Content.</param> 
        /// <param name="messageBoxTitle">MessageBox Title.</param> 
        /// <param name="owner">MessageBox Owner.</param>        
        /// <param name="button">MessageBox ButtonType.</param> 
        /// <param name="icon">MessageBox Icon.</param>  
        /// <returns>The button the user clicked.</returns>
        public MessageBoxResult ShowMessageBox(string messageBoxText, string messageBoxTitle = "WorldNote", MessageBoxButton button = MessageBoxButton.OK, Window owner = null, MessageBoxImage icon = MessageBoxImage.None)
        {
            // A null owner uses the overload without an owner window, so the box is not tied to
            // any window.
            if (owner == null)
                return MessageBox.Show(messageBoxText, messageBoxTitle, button, icon);
            else
                return MessageBox.Show(owner, messageBoxText, messageBoxTitle, button, icon);
        }
    }
}
