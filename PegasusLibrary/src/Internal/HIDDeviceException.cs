/*
 * Exception for HID device failures whose message starts with "Msg:"; GenerateWithWinError also
 * appends the thread's last Win32 error code as eight hex digits. The constructor is private, so
 * instances come only from these factories.
 */
using System;

namespace Pegasus.Library.Internal
{
    class HIDDeviceException : ApplicationException
    {
        private HIDDeviceException(string strMessage) : base(strMessage)
        {}
        /// <summary>
        /// OSから返された終了コードを取得して、情報に追加して例外を作る
        /// </summary>
        /// <param name="strMessage">メッセージ</param>
        /// <returns>指定情報を含んだ例外</returns>
        internal static HIDDeviceException GenerateWithWinError(string strMessage)
        {
            // GetLastWin32Error reports only the last call on this thread that set it, so this
            // must be built right after the failing call.
            return new HIDDeviceException(
                string.Format("Msg:{0} WinEr:{1:X8}",
                    strMessage, System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
        }
        /// <summary>
        /// 指定情報だけを含んだ例外を作る
        /// </summary>
        /// <param name="strMessage">情報</param>
        /// <returns>指定情報を含んだ例外</returns>
        internal static HIDDeviceException GenerateError(string strMessage)
        {
            return new HIDDeviceException(string.Format("Msg:{0}", strMessage));
        }
    }
}
