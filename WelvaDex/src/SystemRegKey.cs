/*
 * Static registry helpers. The first reads a font cache service's Start value from the local
 * machine hive. The other two read and write a LogLevel value under the product key in the current
 * user hive. GetLogLevel and WriteLevel both take the key path from
 * WNProduct.GetProductRegisterRoot(false), so a decimal string written to an existing key is what
 * GetLogLevel parses back.
 */
using System;
using Microsoft.Win32;

namespace WelvaDex
{    
    public class SystemRegKey
    {
        /// <summary>
        /// Returns true only when a service key with an integer Start value is found, and sets
        /// bIsManual when that value is 3, the Windows manual-start code. A missing key or a
        /// non-integer value returns false with bIsManual false.
        /// </summary>
        public static bool IsServiceStartStatusManual(ref bool bIsManual)
        {
            bIsManual = false;
            bool bExist = false;
            string subKey = @"SYSTEM\CurrentControlSet\Services\WPFFontCache_v0400";
            // Picks the registry view matching the OS bitness, so a 32-bit process on 64-bit
            // Windows reads the native view.
            RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, (System.Environment.Is64BitOperatingSystem) ? RegistryView.Registry64 : RegistryView.Registry32);
            RegistryKey hkSoftware = String.IsNullOrEmpty(subKey) ? baseKey : baseKey.OpenSubKey(subKey);
            if (hkSoftware == null)
            {
                // The second service name is tried only when the first key is absent.
                subKey = @"SYSTEM\CurrentControlSet\Services\FontCache";
                hkSoftware = String.IsNullOrEmpty(subKey) ? baseKey : baseKey.OpenSubKey(subKey);
            }
            if (hkSoftware != null)
            {
                object value = hkSoftware.GetValue("Start");
                // A Start value stored as anything other than a 32-bit integer counts as not
                // found.
                if (value != null && value.GetType() == typeof(int))
                {
                    int startValue = (int)value;
                    if (startValue == 3)
                    {
                        bIsManual = true;
                    }
                    bExist = true;
                }
                hkSoftware.Close();
            }
            return bExist;
        }
        public static UInt64 GetLogLevel()
        {
            UInt64 ulret = 0;
            // Opened writable because a non-string LogLevel is deleted below; a missing key yields
            // 0.
            RegistryKey sePath = Registry.CurrentUser.OpenSubKey(WNProduct.GetProductRegisterRoot(false), true);
            if (sePath != null)
            {                
                object info = sePath.GetValue("LogLevel");
                if (info != null)
                {
                    // A LogLevel of any non-string type is deleted, and the level reads as 0.
                    if (info.GetType() != typeof(string))
                    {
                        sePath.DeleteValue("LogLevel");
                        ulret = 0;
                    }
                    else
                    {                        
                        // Parses decimal text, e.g. "7" gives 7; text that is not a valid unsigned
                        // number makes Parse throw out of this method.
                        ulret = UInt64.Parse((string)info);                                               
                    }
                }
                else
                {
                    ulret = 0;
                }
                sePath.Close();
            }
            return ulret;
        }
        /// <summary>
        /// Returns false only when the key is absent and cannot be created.
        /// </summary>
        public static bool WriteLevel(UInt64 llValue)
        {
            RegistryKey sePath = Registry.CurrentUser.OpenSubKey(WNProduct.GetProductRegisterRoot(false), true);
            
            if (sePath != null)
            {                
                sePath.SetValue("LogLevel", llValue.ToString());
                sePath.Close();
            }
            else
            {
                // When the key does not exist yet, it is created with read-write access and the
                // value is written there.
                sePath = Registry.CurrentUser.CreateSubKey(WNProduct.GetProductRegisterRoot(false), RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (sePath != null)
                {
                    sePath.SetValue("LogLevel", llValue);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
}
