/*
 * Exports the handwriting of the selected page to a binary .pnt file and opens it in an installed
 * MyScript application. RunMyScriptRecog drives the flow. LoadPage fetches the selected note and
 * page and, through GetPageTrack, the first track of that page. MyScriptIsExist finds the
 * application's executable in the registry. CreatePntFile turns the track's points into stroke
 * objects placed behind a file header and a page header, and the application is then started with
 * that file as its argument. Failures are shown to the user in a message box and returned as
 * MyScriptErr codes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using Microsoft.Win32;


namespace WNAIEFunc
{
    public class MyScripts
    {
        private static MLG_WNAIEFUNC m_Mlg = new MLG_WNAIEFUNC();


        // PCNTFILEHEADER
        private class PCNTFILEHEADER
        {
            public int dwSignature;   // "PCNT" in ASCII (0x544E4350)
            public byte bMinor = 0;     // Minor version
            public byte bMajor = 0;     // Major version
            public short wPageCount = 0;  // Number of pages in the file
        }


        // PCNTPAGEHEADER
        private class PCNTPAGEHEADER
        {
            public int dwSignature;   // "PAGE" in ASCII (0x45474150)
            public int dwLowTimestamp;  // Lower 32 bits of the page timestamp
            public int dwHighTimestamp; // Upper 32 bits of the page timestamp
            public int rgbBgColor;  // Page background color
            public short wPageWidth;  // Page width
            public short wPageHeight; // Page height
            /// <summary>
            /// CreatePntFile fills this with the number of strokes that were closed while the point
            /// buffer was built.
            /// </summary>
            public int dwObjects; // Number of objects who follow
        }


        // PCNTSTROKEOBJECT
        private class PCNTSTROKEOBJECT
        {
            /// <summary>
            /// Together these fields make up the 8-byte stroke prefix built by GetStrokeInfoBytes:
            /// 1 + 1 + 2 + 4 bytes.
            /// </summary>
            public byte bObjectType = 0; // 0 for stroke object
            public byte bPenType;   // Pen type;
            public short wPenWidth;  // Width of the pen used to paint the stroke
            public int rgbPenColor; // Pen color
        }


        private static WelvaDex.WNSystem GetSystem()
        {
            return WelvaDex.WNSystem.GetSystem();
        }


        /// <summary>
        /// Same string-table lookup as in the dialogs: \r\n sequences become line breaks, an empty
        /// result falls back to the enum name, and no system object gives an empty string.
        /// </summary>
        private static string GetString(MLG_WNAIEFUNC.strID sID)
        {
            if (WelvaDex.WNSystem.GetSystem() != null)
            {
                string sString = WelvaDex.WNSystem.GetSystem().GetUIString("WNAIEFUNC.MLG", (int)sID);
                WNBUtility.WNUtility.ReplaceString("\\r\\n", "\r\n", ref sString);
                if (!string.IsNullOrEmpty(sString))
                {
                    return sString;
                }
                return sID.ToString();
            }
            return "";
        }


        /// <summary>
        /// Reports whether a MyScript Studio or MyScript Notes Lite entry with an install path
        /// exists under HKLM. If the Software\Vision Objects\MyScript key is missing, the two
        /// product subkeys are looked for directly under Software\Vision Objects instead. This
        /// overload checks Studio first.
        /// </summary>
        public static bool MyScriptIsExist()
        {
            string sPath = string.Empty;
            RegistryKey aKey = Registry.LocalMachine.OpenSubKey("Software\\Vision Objects\\MyScript");
            if (aKey == null)
            {
                // Fallback: the vendor key itself becomes the parent of the product subkeys.
                RegistryKey aVisionKey = Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("Vision Objects");
                if (aVisionKey == null)
                {
                    return false;
                }
                aKey = aVisionKey;
            }
            if (aKey != null)
            {
                RegistryKey aStudioKey = aKey.OpenSubKey("MyScript Studio");
                RegistryKey aNotesLiteKey = aKey.OpenSubKey("MyScript Notes Lite");
                if (aStudioKey != null)
                {
                    sPath = GetMyScriptPath(aStudioKey);
                }
                else if (aNotesLiteKey != null)
                {
                    sPath = GetMyScriptPath(aNotesLiteKey);
                }
            }
            // A non-empty install folder counts as present; the executable itself is not checked
            // on disk.
            if (sPath != string.Empty)
            {
                sPath += "\\MyScriptNotes.exe";
                return true;
            }
            return false;
        }


        /// <summary>
        /// Same registry search as the overload above, but Notes Lite is preferred over Studio when
        /// both are registered. The folder found is returned with \MyScriptNotes.exe appended, e.g.
        /// a Path of C:\Apps\MyScript gives C:\Apps\MyScript\MyScriptNotes.exe.
        /// </summary>
        public static bool MyScriptIsExist(out string aPath)
        {
            aPath = string.Empty;
            RegistryKey aKey = Registry.LocalMachine.OpenSubKey("Software\\Vision Objects\\MyScript");
            if (aKey == null)
            {
                RegistryKey aVisionKey = Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("Vision Objects");
                if (aVisionKey == null)
                {
                    return false;
                }
                aKey = aVisionKey;
            }
            if (aKey != null)
            {
                RegistryKey aStudioKey = aKey.OpenSubKey("MyScript Studio");
                RegistryKey aNotesLiteKey = aKey.OpenSubKey("MyScript Notes Lite");
                if (aNotesLiteKey != null)
                {
                    aPath = GetMyScriptPath(aNotesLiteKey);
                }
                else if (aStudioKey != null)
                {
                    aPath = GetMyScriptPath(aStudioKey);
                }
            }
            if (aPath != string.Empty)
            {
                aPath = aPath + "\\MyScriptNotes.exe";
                return true;
            }
            return false;
        }


        /// <summary>
        /// Reads the install folder from the key's Path value and falls back to InstallDir. If both
        /// are absent, the result is null rather than an empty string.
        /// </summary>
        private static string GetMyScriptPath(RegistryKey aRegistryKey)
        {
            string sPath = string.Empty;
            if (aRegistryKey != null)
            {
                sPath = (string)aRegistryKey.GetValue("Path");
                if (sPath == null)
                {
                    sPath = (string)aRegistryKey.GetValue("InstallDir");
                }
                return sPath;
            }
            return sPath;
        }


        /// <summary>
        /// Empties wTrackInfo if the caller passed one, lets the file manager refill it for the
        /// page, and then loads only the first track listed. Returns NO_DATA when the page lists no
        /// tracks, and passes on the failure code of either file-manager call.
        /// </summary>
        private static WNBaseObject.ePBCtrlReturn GetPageTrack(Guid gNoteID, Guid gPageID, ref WNBaseObject.WNBTracksInfo wTrackInfo, out WNBaseObject.WNBTrack wTrack)
        {
            WelvaDex.WNBGrobalFileManager aFileManager = GetSystem().GetGrobalFileSystem();
            WNBaseObject.ePBCtrlReturn eRet = WNBaseObject.ePBCtrlReturn.NO_DATA;
            wTrack = null;
            if (wTrackInfo != null)
            {
                int iTotal = wTrackInfo.Tracks.Count;
                // Removing index 0 once per original entry empties the list, e.g. 3 tracks lead to
                // three RemoveAt(0) calls.
                for (int iCount = 0; iCount < iTotal; iCount++)
                {
                    wTrackInfo.Tracks.RemoveAt(0);
                }
            }
            eRet = aFileManager.getTracksInfo(gNoteID, gPageID, ref wTrackInfo);
            if (eRet != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                return eRet;
            }
            if (wTrackInfo.Tracks.Count > 0)
            {
                eRet = aFileManager.getTrack(gNoteID, gPageID, wTrackInfo.Tracks[0].ID, ref wTrack);
                if (eRet != WNBaseObject.ePBCtrlReturn.SUCCESS)
                {
                    return eRet;
                }
            }
            else
            {
                return WNBaseObject.ePBCtrlReturn.NO_DATA;
            }
            return WNBaseObject.ePBCtrlReturn.SUCCESS;
        }


        /// <summary>
        /// Resolves the page selected in the global file system and its note, then reads the page
        /// record and the page's first track. Each failure shows the read-failure message before
        /// returning PAGE_NULL or DB_FAIL.
        /// </summary>
        private static MyScriptErr LoadPage(out WNBaseObject.WNBNote wNote, out WNBaseObject.WNBPage wPage, out WNBaseObject.WNBTrack wTrack)
        {
            wTrack = null;
            wPage = null;
            wNote = null;
            WNBaseObject.WNBPageBase aSelectedPage = GetSystem().GetGrobalFileSystem().SelectedPage;
            if (aSelectedPage == null)
            {
                GetSystem().ShowMessageBox(GetString(MLG_WNAIEFUNC.strID.ID_MYSCRIPT_READ_FAIL), "WorldNote");
                return MyScriptErr.PAGE_NULL;
            }
            wNote = GetSystem().GetGrobalFileSystem().SelectedNote;
            // Passed as null, so GetPageTrack skips its clearing loop.
            WNBaseObject.WNBTracksInfo wTrackInfo = null;
            WNBaseObject.ePBCtrlReturn eRet = GetSystem().GetGrobalFileSystem().getPage(wNote.ID, aSelectedPage.ID, ref wPage);
            if (eRet != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                GetSystem().ShowMessageBox(GetString(MLG_WNAIEFUNC.strID.ID_MYSCRIPT_READ_FAIL), "WorldNote");
                return MyScriptErr.DB_FAIL;
            }
            eRet = GetPageTrack(wNote.ID, wPage.ID, ref wTrackInfo, out wTrack);
            if (eRet != WNBaseObject.ePBCtrlReturn.SUCCESS)
            {
                GetSystem().ShowMessageBox(GetString(MLG_WNAIEFUNC.strID.ID_MYSCRIPT_READ_FAIL), "WorldNote");
                return MyScriptErr.DB_FAIL;
            }
            return MyScriptErr.SUCCESS;
        }


        /// <summary>
        /// Works on the selected page as loaded by LoadPage. An empty track is not an error:
        /// NOPOINT from CreatePntFile shows the no-word message and returns SUCCESS. SUCCESS
        /// otherwise means the process was started; the method does not wait for it to exit.
        /// </summary>
        public static MyScriptErr RunMyScriptRecog(Guid PageID)
        {
            WNBaseObject.WNBNote wNote = null;
            WNBaseObject.WNBPage wPage = null;
            WNBaseObject.WNBTrack wTrack = null;
            if (LoadPage(out wNote, out wPage, out wTrack) != MyScriptErr.SUCCESS)
            {
                GetSystem().ShowMessageBox(GetString(MLG_WNAIEFUNC.strID.ID_MYSCRIPT_READ_FAIL), "WorldNote");
                return MyScriptErr.PARAMETER_ERR;
            }
            // If any of the three objects is missing, the run ends with PARAMETER_ERR and no
            // further message.
            if (wNote == null || wPage == null || wTrack == null)
            {
                return MyScriptErr.PARAMETER_ERR;
            }
            string sMyScriptPath = string.Empty;
            if (!MyScriptIsExist(out sMyScriptPath))
            {
                return MyScriptErr.MYSCRIPT_NO_EXIST;
            }
            // The .pnt file goes into a Temp folder under the product's application-data path. The
            // path returned by GetPath is used as a prefix, with no separator added before Temp.
            string sPntFile = GetSystem().GetProduct().GetPath(WelvaDex.ProductFolderID.APP_DATA) + "Temp";
            DateTime dtNow = DateTime.Now;
            // Date and time fields are joined without zero padding, so the stamp varies in length
            // and only resolves to the second.
            string sTime = dtNow.Year.ToString() + dtNow.Month + dtNow.Day + dtNow.Hour + dtNow.Minute + dtNow.Second;
            // Characters that are not valid in a file name are replaced in the note name.
            sPntFile = sPntFile + "\\" + string.Join("_", wNote.Name.Split(Path.GetInvalidFileNameChars())) + "_" + sTime + ".pnt";
            MyScriptErr eErr = MyScriptErr.ERROR;
            eErr = CreatePntFile(wTrack, wPage, sPntFile);
            if (eErr != MyScriptErr.SUCCESS)
            {
                if (eErr == MyScriptErr.NOPOINT)
                {
                    GetSystem().ShowMessageBox(GetString(MLG_WNAIEFUNC.strID.ID_RECOG_NOWORD), "WorldNote");
                    return MyScriptErr.SUCCESS;
                }
                GetSystem().ShowMessageBox(GetString(MLG_WNAIEFUNC.strID.ID_MYSCRIPT_READ_FAIL), "WorldNote");
                return MyScriptErr.CREATE_PNT_FAIL;
            }
            // The executable's own folder becomes the working directory. The .pnt path is quoted
            // so that spaces in the note name or the data folder stay within one argument.
            System.Diagnostics.ProcessStartInfo sStartInfo = new System.Diagnostics.ProcessStartInfo();
            sStartInfo.FileName = sMyScriptPath;
            sStartInfo.WorkingDirectory = Path.GetDirectoryName(sMyScriptPath);
            sStartInfo.Arguments = "\"" + sPntFile + "\" -A -I";
            try
            {
                System.Diagnostics.Process.Start(sStartInfo);
                return MyScriptErr.SUCCESS;
            }
            catch (Exception)
            {
                GetSystem().ShowMessageBox(GetString(MLG_WNAIEFUNC.strID.ID_MYSCRIPT_START_FAIL), "WorldNote");
                return MyScriptErr.PROCESS_START_FAIL;
            }
        }


        /// <summary>
        /// Builds the 8-byte prefix written before every stroke: object type 0, pen type 0, a
        /// 2-byte pen width of 1 and a 4-byte colour of 0. Every stroke in CreatePntFile gets these
        /// same bytes.
        /// </summary>
        private static void GetStrokeInfoBytes(out byte[] StrokeInfoBytes)
        {
            StrokeInfoBytes = null;
            List<byte> iList = new List<byte>();
            byte[] btArray = null;
            PCNTSTROKEOBJECT pcFileObject = new PCNTSTROKEOBJECT();
            pcFileObject.bObjectType = 0;
            iList.Add(pcFileObject.bObjectType);
            pcFileObject.bPenType = 0;
            iList.Add(pcFileObject.bPenType);
            pcFileObject.wPenWidth = 1;
            btArray = BitConverter.GetBytes(pcFileObject.wPenWidth);
            for (int iCount = 0; iCount < btArray.Length; iCount++)
            {
                iList.Add(btArray[iCount]);
            }
            pcFileObject.rgbPenColor = 0;
            btArray = BitConverter.GetBytes(pcFileObject.rgbPenColor);
            for (int iCount = 0; iCount < btArray.Length; iCount++)
            {
                iList.Add(btArray[iCount]);
            }
            int iTotal = iList.Count;
            StrokeInfoBytes = new byte[iTotal];
            for (int iCount = 0; iCount < iTotal; iCount++)
            {
                StrokeInfoBytes[iCount] = iList[iCount];
            }
            iList.Clear();
        }


        /// <summary>
        /// Appends the bytes of aSrc in order. aBuffer is passed by ref, but only its contents
        /// change.
        /// </summary>
        private static void AddBytesToBuffer(byte[] aSrc, ref List<byte> aBuffer)
        {
            for (int iCount = 0; iCount < aSrc.Length; iCount++)
            {
                aBuffer.Add(aSrc[iCount]);
            }
        }


        /// <summary>
        /// Converts the track's point list into PCNT stroke objects, then writes the 8-byte file
        /// header, the 24-byte page header and the stroke bytes. An empty point list gives NOPOINT
        /// without creating a file. Any exception, including one from creating the file, becomes
        /// UNKNOW_ERR.
        /// </summary>
        private static MyScriptErr CreatePntFile(WNBaseObject.WNBTrack aTracks, WNBaseObject.WNBPage aPage, string aFileName)
        {
            try
            {
                System.Collections.ObjectModel.ObservableCollection < WNBaseObject.WNBTrackPoint > aPoints = aTracks.points.Points;
                int iTotal = aPoints.Count;
                if (iTotal <= 0)
                {
                    return MyScriptErr.NOPOINT;
                }
                List<byte> aBuffer = new List<byte>();
                byte[] StrokeInfoBytes = null;
                GetStrokeInfoBytes(out StrokeInfoBytes);
                byte[] aTmpInt;
                // iIsInit marks an open stroke. iPointInfoBufferIndex remembers where that
                // stroke's point count must be inserted once the stroke ends.
                bool iIsInit = false;
                short sPosX = 0;
                short sPosY = 0;
                int iPointCount = 0;
                int iPointInfoBufferIndex = 0;
                int iObjects = 0;
                for (int iCount=0;iCount<iTotal;iCount++)
                {
                    // Coordinates are cast to 16 bits, so each point takes 4 bytes: X then Y.
                    sPosX = (short)aPoints[iCount].posX;
                    sPosY = (short)aPoints[iCount].posY;
                    switch(aPoints[iCount].ps)
                    {
                        // A pen-down opens a stroke: the prefix, then the first point, with the
                        // count to be filled in later.
                        case WNBaseObject.WNBPointStatus.ePSDown:
                            iPointCount = 0;
                            iIsInit = true;
                            AddBytesToBuffer(StrokeInfoBytes, ref aBuffer);
                            iPointInfoBufferIndex = aBuffer.Count;
                            aTmpInt = BitConverter.GetBytes(sPosX);
                            AddBytesToBuffer(aTmpInt, ref aBuffer);
                            aTmpInt = BitConverter.GetBytes(sPosY);
                            AddBytesToBuffer(aTmpInt, ref aBuffer);
                            iPointCount++;
                            break;
                        case WNBaseObject.WNBPointStatus.ePSMove:
                            // Move points that come before any pen-down, or after a stroke has
                            // ended, are skipped.
                            if (!iIsInit)
                            {
                                continue;
                            }
                            aTmpInt = BitConverter.GetBytes(sPosX);
                            AddBytesToBuffer(aTmpInt, ref aBuffer);
                            aTmpInt = BitConverter.GetBytes(sPosY);
                            AddBytesToBuffer(aTmpInt, ref aBuffer);
                            iPointCount++;
                            break;
                        // Any other status closes the open stroke. The 4 count bytes are inserted
                        // at the saved index from last to first, so they end up in normal order.
                        // Example: Down(10,20), Move(11,21) and then a closing status give 8
                        // prefix bytes, a count of 2 and 8 point bytes, 20 bytes for one object.
                        default:
                            if(iIsInit)
                            {
                                aTmpInt = BitConverter.GetBytes(iPointCount);
                                for (int jCount = aTmpInt.Length - 1; jCount >= 0;jCount--)
                                {
                                    aBuffer.Insert(iPointInfoBufferIndex, aTmpInt[jCount]);
                                }
                                iObjects++;
                            }
                            iIsInit = false;
                            break;
                    }
                }
                // The headers are written only after the loop because dwObjects needs the final
                // stroke count.
                FileStream sFileStream = System.IO.File.Create(aFileName);
               BinaryWriter dFileStream = new BinaryWriter(sFileStream);
               PCNTFILEHEADER iPCNTFILEHEADER = new PCNTFILEHEADER();
               iPCNTFILEHEADER.dwSignature = 0x544E4350;
               dFileStream.Write(iPCNTFILEHEADER.dwSignature);
               // Version 1.5 is written major first, which differs from the field order declared
               // in PCNTFILEHEADER.
               iPCNTFILEHEADER.bMajor = 1;
               dFileStream.Write(iPCNTFILEHEADER.bMajor);
               iPCNTFILEHEADER.bMinor = 5;
               dFileStream.Write(iPCNTFILEHEADER.bMinor);
               iPCNTFILEHEADER.wPageCount = 1;
               dFileStream.Write(iPCNTFILEHEADER.wPageCount);
               // The page size is cast to 16 bits to fit the header's short fields.
               short iWidth = (short)(aPage.Width);
               short iHeight = (short)(aPage.Height);
               PCNTPAGEHEADER iPCNTPAGEHEADER = new PCNTPAGEHEADER();
               iPCNTPAGEHEADER.dwSignature = 0x45474150;
               dFileStream.Write(iPCNTPAGEHEADER.dwSignature);
               // The timestamps and the background colour are written as zero.
               iPCNTPAGEHEADER.dwLowTimestamp = 0;
               dFileStream.Write(iPCNTPAGEHEADER.dwLowTimestamp);
               iPCNTPAGEHEADER.dwHighTimestamp = 0;
               dFileStream.Write(iPCNTPAGEHEADER.dwHighTimestamp);
               iPCNTPAGEHEADER.rgbBgColor = 0;
               dFileStream.Write(iPCNTPAGEHEADER.rgbBgColor);
               iPCNTPAGEHEADER.wPageWidth = iWidth;
               dFileStream.Write(iPCNTPAGEHEADER.wPageWidth);
               iPCNTPAGEHEADER.wPageHeight = iHeight;
               dFileStream.Write(iPCNTPAGEHEADER.wPageHeight);
               iPCNTPAGEHEADER.dwObjects = iObjects;
               dFileStream.Write(iPCNTPAGEHEADER.dwObjects);

               // The list is copied into an array so that BinaryWriter can write it in a single
               // call.
               aTmpInt = new byte[aBuffer.Count];
               for (int iCount = 0; iCount < aTmpInt.Length; iCount++)
               {
                   aTmpInt[iCount] = aBuffer[iCount];
               }
               dFileStream.Write(aTmpInt);
               // Closing the writer flushes the buffered data before the stream is closed.
               dFileStream.Close();
               sFileStream.Close();
               aBuffer.Clear();
               aTmpInt = null ;

               return MyScriptErr.SUCCESS;
            }
            catch
            {
                return MyScriptErr.UNKNOW_ERR;
            }
        }
    }
}
