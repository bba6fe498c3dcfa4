/*
 * Loads product and version details from an XML settings file into a WNVersion and exposes them,
 * along with folder paths and registry roots. Initial must run before Version or SaveMainSetting,
 * since both dereference the WNVersion it creates; while none exists, the string properties return
 * empty text instead. Initial builds the path from GetPath(WCPF_PRODUCT_SETTING) plus Main.Setting
 * and deserializes it with XmlSerializer. SaveMainSetting fills the same object with fixed values
 * and serializes it back to that file.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace WelvaDex
{
    /// <summary>
    /// XmlSerializer maps these public fields to elements by name, so a renamed field is no longer
    /// filled from existing settings files.
    /// </summary>
    public class WNVersion
    {
        public ushort nMain;            // 1.x.x
        public ushort nSub;             // x.1.x
        public ushort nSub2;            // x.x.1
        public string strBuild;         // B0002
        public string strPackage;       // TC, SC, EN
        public string strSpec;          // full, trial
        public string ReleaseDate;      // 2016/01/01
        public string ProductName;      // WorldNote
        public string CompanyName;
        public string FullProductName;
        public string FullCompanyName;
        public string CompanyWeb;
        public string SupportEmail;
        /// <summary>
        /// A fresh WNVersion carries this value, and it is kept when the settings file has no
        /// wcsLang element.
        /// </summary>
        public WCUI_CharSet wcsLang = WCUI_CharSet.CHINESE_TC;

        /// <summary>
        /// Example: nMain 1, nSub 0, nSub2 1, strBuild "", strPackage "TC", and empty strSpec and
        /// ReleaseDate give "1.0.1 TC". strBuild joins the numbers with no separator, while each
        /// later part gets one leading space.
        /// </summary>
        public override string ToString()
        {
            string strVersion = nMain.ToString() + "." + nSub.ToString() + "." + nSub2.ToString() + strBuild;
            if (!String.IsNullOrEmpty(strPackage))
            {
                strVersion = strVersion + " " + strPackage;
            }
            if (!String.IsNullOrEmpty(strSpec))
            {
                strVersion = strVersion + " " + strSpec;
            }
            if (!String.IsNullOrEmpty(ReleaseDate))
            {
                strVersion = strVersion + " " + ReleaseDate;
            }
            return strVersion;
        }
    }
    public class WNProduct
    {
        /// <summary>
        /// The page limit exposed through MAXPAGE is a constant and is not read from the settings
        /// file.
        /// </summary>
        private const uint m_MAXPAGE = 199;
        private WNVersion m_versionInfo;        
        /// <summary>
        /// Used only for the log calls in Initial and SaveMainSetting.
        /// </summary>
        private WNBUtility.EnviObj m_EnviObj;
        public uint MAXPAGE
        {
            get
            {
                return m_MAXPAGE;
            }
        }
        /// <summary>
        /// A fixed key used to build the log and default work folder paths, independent of the
        /// loaded ProductName.
        /// </summary>
        public static string ProductKeyName
        {
            get
            {
                return "WorldNote";
            }
        }
        public int Version
        {
            get
            {
                // Packs the parts into one integer: 1.0.1 gives 1*1000 + 0*100 + 1*10 = 1010.
                // Results stay distinct only while nSub and nSub2 are below 10; 1.10.0 and 2.0.0
                // both give 2000.
                return m_versionInfo.nMain * 1000 + m_versionInfo.nSub * 100 + m_versionInfo.nSub2 * 10;
            }
        }
        public string ProductName
        {
            get
            {
                // Before Initial this returns empty text. After Initial it returns whatever was
                // deserialized, which is null if the element was absent.
                if (m_versionInfo != null)
                {
                    return m_versionInfo.ProductName;
                }
                return "";
            }
        }
        public string CompanyName
        {
            get
            {
                if (m_versionInfo != null)
                {
                    return m_versionInfo.CompanyName;
                }
                return "";
            }
        }
        public string FullProductName
        {
            get
            {
                if (m_versionInfo != null)
                {
                    return m_versionInfo.FullProductName;
                }
                return "";
            }
        }
        public string FullCompanyName
        {
            get
            {
                if (m_versionInfo != null)
                {
                    return m_versionInfo.FullCompanyName;
                }
                return "";
            }
        }
        public string CompanyWeb
        {
            get
            {
                if (m_versionInfo != null)
                {
                    return m_versionInfo.CompanyWeb;
                }
                return "";
            }
        }
        public string SupportEmail
        {
            get
            {
                if (m_versionInfo != null)
                {
                    return m_versionInfo.SupportEmail;
                }
                return "";
            }
        }
        public WCUI_CharSet UILanguage
        {
            get
            {
                if (m_versionInfo != null)
                {
                    return m_versionInfo.wcsLang;
                }
                // With no WNVersion yet this falls back to ENGLISH, whereas a fresh WNVersion
                // defaults to CHINESE_TC.
                return WCUI_CharSet.ENGLISH;
            }
        }
        public string VersionText
        {
            get
            {
                if (m_versionInfo != null)
                {
                    return m_versionInfo.ToString();
                }
                return "";
            }
        }
        public WNProduct(WNBUtility.EnviObj obj)
        {
            m_EnviObj = obj;
        }

        public bool Initial()
        {
            // Replaces any earlier WNVersion before loading. A failed load therefore leaves a
            // default-valued object, and the properties return null strings and CHINESE_TC rather
            // than their empty fallbacks.
            m_versionInfo = new WNVersion();
            string path = GetPath(ProductFolderID.WCPF_PRODUCT_SETTING);
            string filename = "Main.Setting";            
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(m_versionInfo.GetType());
                // The settings folder path ends in a backslash, so plain concatenation with the
                // file name works.
                StreamReader sw = new StreamReader(path + filename);
                m_versionInfo = (WNVersion)serializer.Deserialize(sw);
                sw.Close();
            }
            catch (Exception ex)
            {
                WNBUtility.WSLog.WriteLog(m_EnviObj, "WSBGlobal", WNBUtility.LOG_LEVEL.LV_ERROR, "WSProduct.Initial" + ex.Message);
                return false;
            }            
            return true;
        }
        /// <summary>
        /// With the default false this returns the key path GetLogLevel and WriteLevel use; true
        /// adds the Wow6432Node segment, where 64-bit Windows keeps the 32-bit view of the software
        /// hive.
        /// </summary>
        public static string GetProductRegisterRoot(bool b64bit = false)
        {
            if (b64bit == false)
                return "SOFTWARE\\Sollano\\WorldNote";//WOW6432Node
            else
                return "SOFTWARE\\Wow6432Node\\Sollano\\WorldNote";
        }
        /// <summary>
        /// Built from the per-user local application data folder, a vendor folder, ProductKeyName
        /// and log, and it ends in a backslash so file names can be appended.
        /// </summary>
        public static string GetDefaultLogPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\penpower\" + ProductKeyName + @"\log\";
        }

        /// <summary>
        /// Every non-empty result ends in a backslash. The result is empty for WCPF_MAIN when
        /// BaseDirectory is empty, and for any unlisted ID.
        /// </summary>
        public string GetPath(ProductFolderID pfid)
        {
            string path, path_default;
            switch (pfid)
            {
                case ProductFolderID.WCPF_MAIN:
                    path = AppDomain.CurrentDomain.BaseDirectory;
                    if (!String.IsNullOrEmpty(path))
                    {
                        // The separator is added only when missing: C:\App\ stays as it is, while
                        // C:\App becomes C:\App\.
                        if (path[path.Length - 1] != '\\')
                        {
                            path = path + @"\";
                        }
                        return path;
                    }
                    return "";
                case ProductFolderID.WCPF_LOG:
                    return GetDefaultLogPath();
                case ProductFolderID.WCPF_DEFAULT_EXPORT:
                    return System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\";
                case ProductFolderID.WCPF_NOTE_TEMPLATE:
                    // Resolved against the parent of the base directory through the .. segment;
                    // the path is returned without normalizing.
                    return AppDomain.CurrentDomain.BaseDirectory + @"\..\NoteTemplate\";
                case ProductFolderID.WCPF_DEFAULT_WORK_PROJECT:
                    path_default = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\" + ProductKeyName + @"\";
                    return path_default;
                case ProductFolderID.WCPF_MSG:
                    return AppDomain.CurrentDomain.BaseDirectory + @"\..\Msg\";
                case ProductFolderID.WCPF_PRODUCT_SETTING:
                    return AppDomain.CurrentDomain.BaseDirectory + @"\..\Setting\";
                default:
                    return "";
            }            
        }

        /// <summary>
        /// Requires Initial to have run, since it writes into the existing WNVersion. It overwrites
        /// the version numbers, language, package and name fields with fixed values but leaves
        /// ReleaseDate as loaded. It then writes the whole object to the same Main.Setting that
        /// Initial reads. Errors are logged, not returned or thrown.
        /// </summary>
        public void SaveMainSetting()
        {            
            m_versionInfo.nMain = 1;
            m_versionInfo.nSub = 0;
            m_versionInfo.nSub2 = 1;
            m_versionInfo.strBuild = "";
            m_versionInfo.strSpec = "";
            
            m_versionInfo.wcsLang = WCUI_CharSet.CHINESE_TC;
            m_versionInfo.strPackage = "TC";            
            m_versionInfo.FullProductName = "蒙恬科技" + " " + "WorldNote";
            m_versionInfo.FullCompanyName = "蒙恬科技股份有限公司";
            m_versionInfo.ProductName = "WorldNote";
            m_versionInfo.CompanyName = "蒙恬科技";
            m_versionInfo.CompanyWeb = "http://www.sollano.example";
            m_versionInfo.SupportEmail = "support@sollano.example";
            string path = GetPath(ProductFolderID.WCPF_PRODUCT_SETTING);
            string filename = "Main.Setting";
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(m_versionInfo.GetType());
                StreamWriter sw = new StreamWriter(path + filename);
                serializer.Serialize(sw, m_versionInfo);
                sw.Close();
            }
            catch (Exception ex)
            {
                WNBUtility.WSLog.WriteLog(m_EnviObj, "Global", WNBUtility.LOG_LEVEL.LV_DEF, "product.SaveMainSetting" + ex.Message);
            }
            
        }
    }
}
