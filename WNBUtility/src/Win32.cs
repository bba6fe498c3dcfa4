using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WNBUtility
{
    public class Win32
    {
        /// <summary>
        /// Every caller that registers the same name gets the same message id; 0 means the call
        /// failed.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int RegisterWindowMessage(string msgName);

        [DllImport("kernel32.dll")]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32.dll")]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll")]
        public static extern int WideCharToMultiByte(uint CodePage, uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)]
                                                           string lpWideCharStr, int cchWideChar, [MarshalAs(UnmanagedType.LPArray)]
                                                           byte[] lpMultiByteStr, int cbMultiByte, IntPtr lpDefaultChar, out bool lpUsedDefaultChar);

        [DllImport("kernel32.dll")]
        public static extern int MultiByteToWideChar(uint CodePage, uint dwFlags, 
                                                           [MarshalAs(UnmanagedType.LPArray)]byte[] lpMultiByteStr, int cbMultiByte,
                                                           [Out][MarshalAs(UnmanagedType.LPArray)]byte[] lpWideCharStr, int cchWideChar);
    }
}
