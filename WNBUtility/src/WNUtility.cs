using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

namespace WNBUtility
{
    /// <summary>
    /// Static Win32 helpers for window activation, OS version detection and string conversion.
    /// </summary>
    public class WNUtility
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern long ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        public static extern bool SetFocus(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern long SetForegroundWindow(IntPtr hWnd);

        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }
        [DllImport("kernel32.dll")]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);
        [DllImport("user32.dll")]
        static extern int GetSystemMetrics(int nIndex);
        const int VER_NT_WORKSTATION = 1;
        const int VER_NT_DOMAIN_CONTROLLER = 2;
        const int VER_NT_SERVER = 3;
        const int VER_SUITE_SMALLBUSINESS = 1;
        const int VER_SUITE_ENTERPRISE = 2;
        const int VER_SUITE_TERMINAL = 16;
        const int VER_SUITE_DATACENTER = 128;
        const int VER_SUITE_SINGLEUSERTS = 256;
        const int VER_SUITE_PERSONAL = 512;
        const int VER_SUITE_BLADE = 1024;
        const int VER_SUITE_STORAGE_SERVER = 8192;
        const int VER_SUITE_WH_SERVER = 32768;
        const int SM_SERVERR2 = 89;

        const string ERR = "取得失敗";

        public static TimeSpan GetTimeDef(DateTime dtStart, DateTime dtEnd)
        {
            //兩時間之差
            TimeSpan datDef = new TimeSpan(dtEnd.Ticks).Subtract(new TimeSpan(dtStart.Ticks)).Duration();
            return datDef;
        }

        public static char[] UniStrToAnsiChar(string stUnis)
        {
            Encoding asciiEncoding = Encoding.ASCII;
            Encoding unicodeEncoding = Encoding.Unicode;

            byte[] unicodeBytes = unicodeEncoding.GetBytes(stUnis);
            //轉換
            byte[] asciiBytes = 
                Encoding.Convert(unicodeEncoding, asciiEncoding, unicodeBytes);

            //從byte[]取得ASCII編碼轉換過後的字串
            char[] asciiChars =
                new char[asciiEncoding.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
            asciiEncoding.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);

            return asciiChars;
        }

        public static void ReplaceString(string strKey, string strTarget, ref string strSrc)
        {
            int nKeyPos = strSrc.IndexOf(strKey);
            if (nKeyPos >= 0)
            {
                // Only the first occurrence is replaced. An empty key matches at 0, so the target
                // is inserted at the front.
                strSrc = strSrc.Substring(0, nKeyPos) + strTarget + strSrc.Substring(nKeyPos + strKey.Length, strSrc.Length - (nKeyPos + strKey.Length));
            }
        }

        public static void ReplaceAllString(string strKey, string strTarget, ref string strSrc)
        {
            // An empty key would match at every position and never stop matching, so it is
            // rejected up front.
            if (string.IsNullOrEmpty(strKey))
            {
                return;
            }
            int nKeyPos = strSrc.IndexOf(strKey);
            while (nKeyPos >= 0)
            {
                strSrc = strSrc.Substring(0, nKeyPos) + strTarget + strSrc.Substring(nKeyPos + strKey.Length, strSrc.Length - (nKeyPos + strKey.Length));
                // The search resumes after the inserted text, so a target that contains the key
                // cannot loop: key "a" and target "aa" turn "a" into "aa" and stop.
                nKeyPos = strSrc.IndexOf(strKey, nKeyPos + (strTarget ?? "").Length);
            }
        }

        public static string GetUTF8(string strSource)
        {
            String str = "";
            if (strSource != null)
            {
                // Every UTF-8 byte, ASCII included, becomes "%" plus two hex digits: "A" gives
                // "%41" and "é" gives "%C3%A9". Null gives null.
                Byte[] By = System.Text.Encoding.UTF8.GetBytes(strSource);
                foreach (Byte b in By)
                {
                    string s = "%" + b.ToString("X").PadLeft(2, '0');
                    str = str + s;
                }
            }
            else
            {
                return null;
            }
            return str;
        }

        public static bool IsXpOS()
        {
            OSVERSIONINFOEX osVersion = new OSVERSIONINFOEX();
            osVersion = new OSVERSIONINFOEX();
            OperatingSystem operatingSystem = Environment.OSVersion;
            // The size field must be set before GetVersionEx so the call knows which structure it
            // fills; otherwise the call fails and false is returned.
            osVersion.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

            if (!GetVersionEx(ref osVersion))
            {
                return false;
            }
            if (operatingSystem.Platform == PlatformID.Win32NT)
            {
                // Version 5.2 is shared with Server 2003, so here only a workstation product
                // counts as XP.
                if (operatingSystem.Version.Major == 5 && (operatingSystem.Version.Minor == 2))
                {
                    // IntPtr.Size is 8 only when the current process is 64-bit, so a 32-bit
                    // process on this version gets false.
                    if ((osVersion.wProductType == VER_NT_WORKSTATION) && (IntPtr.Size == 8))
                    {
                        return true;
                    }
                }
                else if (operatingSystem.Version.Major == 5 && operatingSystem.Version.Minor == 1)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsWin78()
        {
            OSVERSIONINFOEX osVersion = new OSVERSIONINFOEX();
            osVersion = new OSVERSIONINFOEX();
            OperatingSystem operatingSystem = Environment.OSVersion;
            osVersion.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

            if (!GetVersionEx(ref osVersion))
            {
                return false;
            }
            else if ((operatingSystem.Version.Major == 6) && (operatingSystem.Version.Minor >= 1))
            {
                return true;
            }
            return false;
        }

        public static string GetOSDisplayString()
        {
            string osName = ERR;
            OSVERSIONINFOEX osVersion = new OSVERSIONINFOEX();
            osVersion = new OSVERSIONINFOEX();

            OperatingSystem operatingSystem = Environment.OSVersion;

            osVersion.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

            if (!GetVersionEx(ref osVersion))
            {
                return ERR;
            }
            if (operatingSystem.Platform == PlatformID.Win32NT)
            {
                // Versions not matched below keep only "Microsoft " plus any service-pack text,
                // and major 4 or lower keeps the ERR text.
                if (operatingSystem.Version.Major > 4)
                {
                    osName = "Microsoft ";
                }
                if (operatingSystem.Version.Major == 6)
                {
                    if (operatingSystem.Version.Minor == 0)
                    {
                        if (osVersion.wProductType == VER_NT_WORKSTATION)
                        {
                            osName += "Windows Vista";
                        }
                        else
                        {
                            osName += "Windows Server 2008";
                        }
                    }
                    else if (operatingSystem.Version.Minor == 1)
                    {
                        if (osVersion.wProductType == VER_NT_WORKSTATION)
                        {
                            osName += "Windows 7";
                        }
                        else
                        {
                            osName += "Windows Server 2008 R2";
                        }
                    }
                }
                else if (operatingSystem.Version.Major == 5)
                {
                    if (operatingSystem.Version.Minor == 2)
                    {
                        // This is checked before the suite and product tests because R2 would
                        // otherwise be reported as plain Server 2003.
                        if (GetSystemMetrics(SM_SERVERR2) != 0)
                        {
                            osName += "Windows Server 2003 R2";
                        }
                        else if ((osVersion.wSuiteMask & VER_SUITE_STORAGE_SERVER) > 0)
                        {
                            osName += "Windows Storage Server 2003";
                        }
                        else if ((osVersion.wSuiteMask & VER_SUITE_WH_SERVER) > 0)
                        {
                            osName += "Windows Home Server";
                        }
                        else if ((osVersion.wProductType == VER_NT_WORKSTATION) && (IntPtr.Size == 8))
                        {
                            osName += "Windows XP Professional x64 Edition";
                        }
                        else
                        {
                            osName += "Windows Server 2003";
                        }
                    }
                    else if (operatingSystem.Version.Minor == 1)
                    {
                        osName += "Windows XP";
                    }
                    else if (operatingSystem.Version.Minor == 0)
                    {
                        osName += "Windows 2000";
                    }
                }

                // Non-empty service-pack text is appended after a space.
                if (osVersion.szCSDVersion.Length > 0)
                {
                    osName = osName + " " + osVersion.szCSDVersion;
                }
            }
            else if (operatingSystem.Platform == PlatformID.Win32Windows)
            {
                osName = "This sample does not support this version of Windows.";
            }
            return osName;
        }

        /// <summary>
        /// Appends a trailing backslash when the last character is not one; null or empty paths are
        /// left unchanged.
        /// </summary>
        public static void CheckPathValidate(ref string strPath)
        {
            if (!string.IsNullOrEmpty(strPath))
            {
                string strCheck = strPath.Substring(strPath.Length - 1, 1);
                if (strCheck == "\\")
                {
                    return;
                }
                else
                {
                    strPath += "\\";
                    if (strPath.Length >= 2)
                    {
                        string strLast2Check = strPath.Substring(strPath.Length - 2, 1);
                        if (strLast2Check == "\\")
                        {
                            strPath.Remove(strPath.Length - 2, 1);
                        }
                    }
                }
            }
        }

        public static bool IsBelongAsia(string str)
        {
            if (str == null) return false;
            foreach (char c in str)
            {
                // The ranges cover CJK radicals through CJK unified ideographs, kana included,
                // plus Hangul syllables. The first match returns true and null returns false.
                if (((c >= 0x2E80) && (c <= 0x9FA5)) || ((c >= 0xAC00) && (c <= 0xD7A3))) return true;
            }
            return false;
        }
    }
}
