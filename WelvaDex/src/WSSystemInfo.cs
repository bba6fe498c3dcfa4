/*
 * Builds a plain-text system report for display, made of sections with bracketed headers separated
 * by blank lines. The first part lists product name and version, project work path, product main
 * folder, log folder and an OS description with bitness and service pack. The second part lists
 * the CPU name read through WMI and the current process's memory counters. GetSystemInfo joins the
 * two parts, and the second part starts with its own blank lines so the joined layout stays even.
 * Paths and version come from the globally registered WNSystem, so its product and current project
 * must exist before those sections are built.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Management;
using System.Diagnostics;
using WelvaDex;

namespace WelvaDex
{
        public class WSSystemInfo
        {
            public WSSystemInfo()
            {

            }
            /// <summary>
            /// Reads the static registration on every call, so it always uses whatever
            /// WNSystem.SetSystem last stored.
            /// </summary>
            private WNSystem GetSystem()
            {
                return WNSystem.GetSystem();
            }
            public string GetCPUInfo()
            {
                // Grab all CPUs available
                ManagementClass cpuClass = new ManagementClass("Win32_Processor");
                // Queries WMI for all Win32_Processor instances on the local machine.
                ManagementObjectCollection cpuCollection = cpuClass.GetInstances();

                // Get back the first result
                string cpuString = "";
                // Only the first processor's Name is taken before the loop breaks, so a machine
                // with several processors reports one; with no instances the result is an empty
                // string.
                foreach (ManagementObject cpuObj in cpuCollection)
                {
                    cpuString = cpuObj.Properties["Name"].Value.ToString();
                    cpuObj.Dispose();
                    break;
                }
                return cpuString;
            }

            private string GetFileFolder()
            {
                // Product main folder, which is distinct from the project work path used in
                // GetWorkPath.
                return GetSystem().GetProduct().GetPath(ProductFolderID.WCPF_MAIN);
            }

            public string GetVersionInfo()
            {
                // Name and version text are joined with one space.
                return (GetSystem().GetProduct().ProductName + " " + GetSystem().GetProduct().VersionText);
            }

            public string GetUserLogInfo()
            {
                return GetSystem().GetProduct().GetPath(ProductFolderID.WCPF_LOG);
            }

            public string GetMemoryinfo()
            {
                Process w3wp = Process.GetCurrentProcess();
                // Shifting right by 10 divides by 1024 and drops the remainder, so 5,000,000 bytes
                // shows as 4882 KBytes.
                long MemorySize = w3wp.PagedMemorySize64 >> 10; //以KB表示
                long WorkingSet = w3wp.WorkingSet64 >> 10; //以KB表示

                string retStr;
                // Produces two lines: paged memory first, then working set.
                retStr = string.Format("PagedMemorySize = {0} KBytes" + "\r\n" + "WorkingSet = {1} KBytes", MemorySize, WorkingSet);
                return retStr;
            }
            public string GetSystemInfoPart1()
            {
                string strRtn = "[Software Version]" + "\r\n";
                // Each section ends with a blank line; the OS section does not, because part 2
                // begins with its own separator.
                strRtn += GetVersionInfo() + "\r\n\r\n";
                strRtn += "[Work Path]" + "\r\n";
                strRtn += GetWorkPath() + "\r\n\r\n";
                strRtn += "[File Folder]" + "\r\n";
                strRtn += GetFileFolder() + "\r\n\r\n";
                strRtn += "[User Log Folder]" + "\r\n";
                strRtn += GetUserLogInfo() + "\r\n\r\n";
                strRtn += "[OS Info]" + "\r\n";
                strRtn += GetOSInfo();
                return strRtn;
            }
            public string GetSystemInfoPart2()
            {
                string strRtn = string.Empty;

                // Leading blank lines separate this part from the OS line that part 1 ends with.
                strRtn += "\r\n\r\n";
                strRtn += "[CPU Info]" + "\r\n";
                strRtn += GetCPUInfo() + "\r\n\r\n";
                strRtn += "[Memory Info]" + "\r\n";
                strRtn += GetMemoryinfo();
                return strRtn;
            }

            /// <summary>
            /// 回傳系統資訊字串
            /// </summary>
            /// <returns>系統資訊字串</returns>
            public string GetSystemInfo()
            {
                // The parts are simply joined, so the section order is part 1 then part 2.
                string strRtn = GetSystemInfoPart1() + GetSystemInfoPart2();
                
                return strRtn;
            }

            public string GetOSInfo()
            {
                OperatingSystem os = Environment.OSVersion;
 
                /*
                PlatformID    Major   Minor
                Win32Windows  4       0  Windows 95
                Win32Windows  4       10  Windows 98
                Win32Windows  4       90  Windows Me
                Win32NT       4       0   Windows NT 4.0
                Win32NT       5       0   Windows 2000
                Win32NT       5       1   Windows XP
                Win32NT       5       2   Windows 2003
                Win32NT       6       0   Windows Vista
                Win32NT       6       1   Windows 7
                Win32NT       6       2   Windows 8
                Win32NT       6       3   Windows 8.1
                Win32S        N/A     N/A Win32S on Windows 3.1
                WinCE         N/A     N/A Windows CE
                */


                // Variable for the OS id
                 string osType = null;

                  // Map the major and minor version to a Windows name.
                  switch (os.Version.Major)
                  {
                      // Major 4 covers the 9x family; any minor number not listed leaves osType
                      // null, which is handled by the fallback below.
                      case 4:
                          {
                              switch (os.Version.Minor)
                              {
                                  case 0:
                                      osType = "Windows 95"; 
                                      break;
                                  case 10:
                                      osType = "Windows 98";
                                      break;
                                  case 90:
                                      osType = "Windows Me";
                                      break;
                              }
                              break;
                          }
                      case 5:
                          {
                              switch (os.Version.Minor)
                              {
                                  case 0:
                                      osType = "Windows 2000";
                                      break;
                                  case 1:
                                      osType = "Windows XP";
                                      break;
                                  case 2:
                                      osType = "Windows 2003";
                                      break;
                              }
                              break;
                          }
                      // Major 6 with a minor number other than 0 to 3 also leaves osType null.
                      case 6:
                          {
                              switch (os.Version.Minor)
                              {
                                  case 0:
                                      osType = "Windows Vista";
                                      break;
                                  case 1:
                                      osType = "Windows 7";
                                      break;
                                  case 2:
                                      osType = "Windows 8";
                                      break;
                                  case 3:
                                      osType = "Windows 8.1";
                                      break;
                              }
                              break;
                          }

                      // Any major version other than 4, 5, or 6 is reported only as "Windows".
                      default:
                          {
                              osType = "Windows";
                              break;
                          }
                  }

                string strInfo = null;
                // A null osType, left by an unmatched minor number, falls back to "Windows" too.
                if (string.IsNullOrEmpty(osType) == false)
                {
                    strInfo = osType;
                }
                else
                {
                    strInfo = "Windows";
                }

                // This checks the operating system, not the process, so a 32-bit process on 64-bit
                // Windows still reports "64 Bit".
                if (Environment.Is64BitOperatingSystem == true)
                {
                    strInfo = strInfo + " 64 Bit";
                }
                else
                {
                    strInfo = strInfo + " 32 Bit";
                }

                if (os.ServicePack != null)
                {
                    // Worked example: version 6.1 on a 64-bit system with service pack "Service
                    // Pack 1" gives "Windows 7 64 Bit Service Pack 1".
                    strInfo = strInfo + " " + os.ServicePack.ToString();
                }

                return strInfo;
            }

            private string GetWorkPath()
            {
                // Requires the current project created in WNSystem.Initial; it reads the project's
                // main path.
                return GetSystem().GetCrrentProject().GetPath(ProjectFolderID.WCP_MAIN_PATH);
            }
        }
}
