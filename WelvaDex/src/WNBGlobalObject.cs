/*
 * Keeps per-project folder and settings state and the application-wide record of which UI commands
 * are enabled. WNBProject.Initial takes a root folder, creates fixed subfolders under it,
 * publishes the data paths to global storage and loads settings from a Project.setting file.
 * UnInitial saves those settings when IfSaveSetting is true and clears the paths. WNBProject also
 * stores an unlock flag as a DES-encrypted, Base64 string inside a protocol-buffer file beside the
 * product logs. In WNBGlobalObject, each change to view mode, page mode, crop mode, dongle
 * connection or the copied-ID lists recomputes the flags on one shared WNOperateable.
 */
using System;
using System.Text;
using System.Windows;
using WNBaseObject;
using WNBUtility;


namespace WelvaDex
{
    /// <summary>
    /// Plain holder for values kept in Project.setting under the "IEFunc" section;
    /// WNBProject.InitSettingValue fills it and SaveSettingValue writes it back.
    /// </summary>
    public class WNBProjectSetting
    {
        /// <summary>
        /// Falls back to 1 when the stored value cannot be read.
        /// </summary>
        public int ImportNoteSeq;
        /// <summary>
        /// Falls back to an empty string when the stored value cannot be read.
        /// </summary>
        public string LastImportExportPath;
        
        /// <summary>
        /// When reading fails, IsFirstRun and IsShowRegMsg fall back to true and IsHaveSampleNote
        /// to false.
        /// </summary>
        public bool IsFirstRun;
        public bool IsShowRegMsg;
        public bool IsHaveSampleNote;
    }

    /// <summary>
    /// Call Initial before using GetPath or Setting: the root folder starts unset and m_setting
    /// starts null.
    /// </summary>
    public class WNBProject
    {
        /// <summary>
        /// Null until Initial loads the settings, and null again after UnInitial, so callers of
        /// Setting must handle null.
        /// </summary>
        private WNBProjectSetting m_setting = null;
        /// <summary>
        /// Root folder; GetPath appends subfolder names to it directly, so a root of "C:\\Proj\\"
        /// gives "C:\\Proj\\DBFile\\", while a root with no trailing separator gives
        /// "C:\\ProjDBFile\\".
        /// </summary>
        private string m_WCP_FilePath;

        #region Setting 
        /// <summary>
        /// Replacing this object changes what SaveSettingValue writes; if it is null, every save
        /// step throws inside its own try and is only logged.
        /// </summary>
        public WNBProjectSetting Setting
        {
            get
            {
                return m_setting;
            }
            set
            {
                m_setting = value;
            }
        }

        #endregion

        #region Setting operation

        /// <summary>
        /// Nothing is cached: each get reads and decrypts the lock file, and each set rewrites it.
        /// </summary>
        public  bool IsUnlockMyInk
        {
            get
            {
                return GetIsUnlockMyInk();
            }
            set
            {
                WriteUnlockMyInk(value);
            }
        }

        /// <summary>
        /// Turns the text into UTF-8 bytes, encrypts them with DES using the fixed key and IV
        /// below, and returns Base64 with '+' replaced by '%'. If an exception is caught, the
        /// result is built from whatever reached mStream, which may be empty.
        /// </summary>
        private static string Encrypt(string sUnlock)
        {
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            try
            {
                string Key = "KEY_HERE";
                string IV = "IV__HERE";

                byte[] key = System.Text.Encoding.UTF8.GetBytes(Key);
                byte[] iv = System.Text.Encoding.UTF8.GetBytes(IV);

                //建立加密对象的密钥和偏移量
                byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(sUnlock);

                // .NET DES defaults to CBC with PKCS7 padding, so the output is a whole number of
                // 8-byte blocks: "MyInkIsUnlock" is 13 bytes, pads to 16, and becomes 24 Base64
                // characters.
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();

                System.Security.Cryptography.CryptoStream cStream = new System.Security.Cryptography.CryptoStream(mStream,
                        des.CreateEncryptor(key, iv), System.Security.Cryptography.CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // Writes the final padded block; without this call the last block would be missing
                // from mStream and Decrypt would fail.
                cStream.FlushFinalBlock();

            }
            catch (Exception e)
            {
                string strCe = e.Message;
            }
            // Decrypt swaps '%' back to '+' before decoding, so the two methods must keep the same
            // substitution.
            return Convert.ToBase64String(mStream.ToArray()).Replace("+", "%");
        }

        /// <summary>
        /// Reverses Encrypt with the same key and IV. Unlike Encrypt it catches nothing, so bad
        /// Base64 or bad padding throws to the caller; GetIsUnlockMyInk catches this and reports
        /// locked.
        /// </summary>
        private static string Decrypt(string sUnlock)
        {
            string Key = "KEY_HERE";
            string IV = "IV__HERE";

            byte[] key = System.Text.Encoding.UTF8.GetBytes(Key);
            byte[] iv = System.Text.Encoding.UTF8.GetBytes(IV);

            // This must run before decoding, because FromBase64String throws FormatException on
            // '%'.
            sUnlock = sUnlock.Replace("%", "+");
            byte[] inputByteArray = Convert.FromBase64String(sUnlock);
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();

            System.Security.Cryptography.CryptoStream cStream = new System.Security.Cryptography.CryptoStream(mStream,
                 des.CreateDecryptor(key, iv), System.Security.Cryptography.CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();

            return Encoding.UTF8.GetString(mStream.ToArray());
        }

        /// <summary>
        /// Writes "MyInkIsUnlock" or "MyInkIslock", encrypted, into a LockInfo message together
        /// with the running product version, replacing MyInk.hkinfo. Every failure is swallowed, so
        /// the IsUnlockMyInk setter gives the caller no sign of failure.
        /// </summary>
        private void WriteUnlockMyInk(bool bIsUnlock )
        {
            string m_strInfo = "MyInkIsUnlock";

            if (bIsUnlock)
            {
                m_strInfo = "MyInkIsUnlock";
            }
            else
            {
                m_strInfo = "MyInkIslock";
            }

            // The file name is appended to the log path directly, the same way GetIsUnlockMyInk
            // builds it, so both methods always point at the same file.
            string ProductDir = WNProduct.GetDefaultLogPath();
            
            string fname = ProductDir + "MyInk.hkinfo";
            try
            {
               

                // The version is saved so that GetIsUnlockMyInk can treat a file written by an
                // older product version as locked.
                int iVerion = WNSystem.GetSystem().GetProduct().Version;

                LockInfo.Builder info = new LockInfo.Builder();
                info.SetVersion(iVerion);

                string strValue = Encrypt(m_strInfo);
                // The Lock field holds the UTF-8 bytes of the Base64 text, not the raw cipher
                // bytes; GetIsUnlockMyInk undoes the same two steps in reverse order.
                byte[] buf = System.Text.Encoding.UTF8.GetBytes(strValue);

                Google.ProtocolBuffers.ByteString str = Google.ProtocolBuffers.ByteString.CopyFrom(buf);

                
                info.SetLock(str);

                LockInfo infoBuid = info.Build();


                // File.Create truncates any existing lock file before the new message is written.
                System.IO.FileStream fs = System.IO.File.Create(fname);

                infoBuid.WriteTo(fs);

                fs.Close();


            }
            catch
            {
            }

        }
        /// <summary>
        /// Returns true only when the file exists, parses, has a version not older than the running
        /// product's version, has a Lock field, and decrypts to one of the two recognised unlocked
        /// values. Every other case, including any exception, returns false.
        /// </summary>
        private bool GetIsUnlockMyInk()
        {
            bool bUnlock = false;
            string ProductDir = WNProduct.GetDefaultLogPath();
            string fname = ProductDir + "MyInk.hkinfo";
            if( System.IO.File.Exists(fname ))
            {
                try
                {
                    int iVerion = WNSystem.GetSystem().GetProduct().Version;


                    int ifileVersion = 0;

                    System.IO.FileStream fs = new System.IO.FileStream(fname, System.IO.FileMode.Open);
                                        
                    LockInfo infoBuid = LockInfo.ParseFrom(fs);

                    byte[] input = null;


                    // A file with no version field, or with a version but no Lock field, leaves
                    // bUnlock false.
                    if(infoBuid.HasVersion )
                    {
                        ifileVersion = infoBuid.Version;
                        // For example, with product version 5 a file version of 4 returns false,
                        // while 5 or 6 goes on to check the lock text.
                        if (iVerion > ifileVersion)
                        {
                            fs.Close();
                            return false;
                        }
                        if (infoBuid.HasLock)
                        {
                            Google.ProtocolBuffers.ByteString str = infoBuid.Lock;

                            input = str.ToByteArray();

                            string strFileValue = Encoding.UTF8.GetString(input);

                            string strValue = Decrypt(strFileValue);

                            // Either of the two strings below counts as unlocked; any other
                            // decrypted text, including "MyInkIslock", is locked.
                            if (strValue.Equals("MyInkIsUnlock"))
                            {
                                bUnlock = true;

                            }
                            else if (strValue.Equals("CrackMyInk"))
                            {
                                bUnlock = true;
                            }
                            else
                            {
                                bUnlock = false;
                            }
                        }
                    }
                    fs.Close();
                }
                catch
                {
                }
            }

            return bUnlock;
        }
      #endregion

        #region Log & Note path work

        #region path opreate

        /// <summary>
        /// Maps a folder ID to a fixed subfolder of the root; IDs with no case here return "".
        /// </summary>
        public string GetPath(ProjectFolderID iFolderID)
        {
            string path = "";
            string strUsrRegPath = Environment.CurrentDirectory;
            switch (iFolderID)
            {
                // The main path is the root itself, with nothing appended.
                case ProjectFolderID.WCP_MAIN_PATH:
                    path = this.m_WCP_FilePath;
                    break;
                case ProjectFolderID.WCP_DATA:
                    path = this.m_WCP_FilePath + "DBFile\\";
                    break;
                case ProjectFolderID.WCP_TEMP_DATA:
                    path = this.m_WCP_FilePath + "DBFileTemp\\";
                    break;
                case ProjectFolderID.WCP_TEMP_PATH:
                    path = this.m_WCP_FilePath + "Temp\\";
                    break;
                case ProjectFolderID.WCP_SETTING:
                    path = this.m_WCP_FilePath + "Setting\\";
                    break;
                default:
                    path = "";
                    break;

            }
            return path;
        }

        #endregion


        #region Setting work
        /// <summary>
        /// Always builds a fresh settings object, then reads each key in its own try, so one
        /// missing or malformed key resets only that field to its default.
        /// </summary>
        private void InitSettingValue()
        {
            m_setting = new WNBProjectSetting();

            string strFile = GetPath(ProjectFolderID.WCP_SETTING) + "Project.setting";

            try
            {
                // Only an exception from GetValue brings in the default in the catch; otherwise
                // the field keeps whatever GetValue put in the out parameter.
                WCSetting.GetValue(strFile, "IEFunc", "ImportNoteSeq", out this.m_setting.ImportNoteSeq);
            }
            catch (Exception)
            {
                this.m_setting.ImportNoteSeq = 1;
            }
            try
            {
                WCSetting.GetValue(strFile, "IEFunc", "LastImportExportPath", out this.m_setting.LastImportExportPath);
            }
            catch (Exception)
            {
                this.m_setting.LastImportExportPath = "";
            }
            try
            {
                WCSetting.GetValue(strFile, "IEFunc", "IsFirstRun", out this.m_setting.IsFirstRun);
            }
            catch (Exception)
            {
                this.m_setting.IsFirstRun = true;
            }
            try
            {
                WCSetting.GetValue(strFile, "IEFunc", "IsShowRegMsg", out this.m_setting.IsShowRegMsg);
            }
            catch (Exception)
            {
                this.m_setting.IsShowRegMsg = true;
            }
            try
            {
                WCSetting.GetValue(strFile, "IEFunc", "IsHaveSampleNote", out this.m_setting.IsHaveSampleNote);
            }
            catch (Exception)
            {
                this.m_setting.IsHaveSampleNote = false;
            }
            
        }

        /// <summary>
        /// Writes the five fields back to the same file and section that InitSettingValue reads.
        /// Each write is guarded on its own and failures are only logged, so one failed key does
        /// not stop the keys after it.
        /// </summary>
        public void SaveSettingValue()
        {
            string strFile = GetPath(ProjectFolderID.WCP_SETTING) + "Project.setting";
            
            try
            {
                WCSetting.SetValue(strFile, "IEFunc", "ImportNoteSeq", this.m_setting.ImportNoteSeq);
            }
            catch (Exception ex)
            {
                WNSystem.GetSystem().WriteLog("WelvaDex", LOG_LEVEL.ERROR, "Cant note write ImportNoteSeq" + ex.Message);
            }
            try
            {
                WCSetting.SetValue(strFile, "IEFunc", "LastImportExportPath", this.m_setting.LastImportExportPath);
            }
            catch (Exception ex)
            {
                WNSystem.GetSystem().WriteLog("WelvaDex", LOG_LEVEL.ERROR, "Cant note write LastImportExportPath" + ex.Message);
            }
            try
            {
                WCSetting.SetValue(strFile, "IEFunc", "IsFirstRun", this.m_setting.IsFirstRun);
            }
            catch (Exception ex)
            {
                WNSystem.GetSystem().WriteLog("WelvaDex", LOG_LEVEL.ERROR, "Cant note write IsFirstRun" + ex.Message);
            }
            try
            {
                WCSetting.SetValue(strFile, "IEFunc", "IsShowRegMsg", this.m_setting.IsShowRegMsg);
            }
            catch (Exception ex)
            {
                WNSystem.GetSystem().WriteLog("WelvaDex", LOG_LEVEL.ERROR, "Cant note write IsShowRegMsg" + ex.Message);
            }
            try
            {
                WCSetting.SetValue(strFile, "IEFunc", "IsHaveSampleNote", this.m_setting.IsHaveSampleNote);
            }
            catch (Exception ex)
            {
                WNSystem.GetSystem().WriteLog("WelvaDex", LOG_LEVEL.ERROR, "Cant note write IsHaveSampleNote" + ex.Message);
            }
        }

        /// <summary>
        /// Saves only when IfSaveSetting is true, and drops the settings object either way.
        /// </summary>
        private void UninitSettingValue()
        {
            if (IfSaveSetting)
            {
                this.SaveSettingValue();
            }
            m_setting = null;
        }
        
        #endregion

        

        #region Project option

        

        #endregion

        /// <summary>
        /// Lets callers skip saving on UnInitial; true by default.
        /// </summary>
        public bool IfSaveSetting = true;
        #region work
        /// <summary>
        /// Creates the four subfolders that GetPath names. It stops at the first exception, logs it
        /// as fatal and returns false, so later folders in the list may not exist.
        /// Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        private bool CreateAllPath()
        {
            try
            {
                string path = GetPath(ProjectFolderID.WCP_DATA);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                path = GetPath(ProjectFolderID.WCP_TEMP_DATA);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                path = GetPath(ProjectFolderID.WCP_TEMP_PATH);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                path = GetPath(ProjectFolderID.WCP_SETTING);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
            }
            catch (Exception e)
            {
                WNSystem.GetSystem().WriteLog("WNSystem", LOG_LEVEL.FATAL, "CreateAllPath exception:" + e.Message);
                return false;
            }
            return true;
            
        }
        #endregion

        #endregion

        /// <summary>
        /// After this call the root is "", so GetPath returns bare relative names such as
        /// "DBFile\\".
        /// </summary>
        public void UnInitial()
        {
            UninitSettingValue();

            m_WCP_FilePath = "";

            WNBaseObject.XGlobalStorage.GetGlobalX().CurrentDBPath = "";
        }

        /// <summary>
        /// Clears the root, creates the folder if it is missing, and checks again that it exists.
        /// It then sets the root, creates the subfolders, publishes the data and temp-data paths to
        /// global storage, and loads the settings. Any exception sets PIR_NO_RIGHT_TO_WRITE and is
        /// logged as fatal.
        /// </summary>
        public ProjectInitRtn Initial(string strDefaultPath)
        {

            m_WCP_FilePath = "";
            
            ProjectInitRtn rtn = ProjectInitRtn.PIR_SUCCESS;

            try
            {
                if (!System.IO.Directory.Exists(strDefaultPath))
                {
                    System.IO.Directory.CreateDirectory(strDefaultPath);
                }
                
                // The second check catches a folder that is still missing after CreateDirectory
                // returned without throwing; in that case the root stays "".
                if (!System.IO.Directory.Exists(strDefaultPath))
                {
                    rtn = ProjectInitRtn.PIR_NO_RIGHT_TO_WRITE;
                }
                else
                {

                    m_WCP_FilePath = strDefaultPath;

                    CreateAllPath();

                    // These run after m_WCP_FilePath is set, because GetPath builds both paths
                    // from it.
                    WNBaseObject.XGlobalStorage.GetGlobalX().CurrentDBPath = GetPath(ProjectFolderID.WCP_DATA);
                    WNBaseObject.XGlobalStorage.GetGlobalX().CurrentTempDBPath = GetPath(ProjectFolderID.WCP_TEMP_DATA);

                    // Settings load last, because their file sits under the Setting subfolder of
                    // the new root.
                    InitSettingValue();
                }
            }
            catch (Exception e)
            {
                rtn = ProjectInitRtn.PIR_NO_RIGHT_TO_WRITE;

                WNSystem.GetSystem().WriteLog("WNSystem", LOG_LEVEL.FATAL, "Initial exception:" + e.Message);
            }

            
            return rtn;
        }

        /// <summary>
        /// Creates or truncates the file and writes exactly two zero bytes; the third byte of the
        /// buffer is not written. Exceptions reach the caller.
        /// </summary>
        public void CreateProjectIDFile(string strPathFile)
        {
            System.IO.FileStream fs = System.IO.File.Create(strPathFile);
            byte[] bufdata = new byte[3];
            fs.Write(bufdata, 0, 2);
            fs.Close();
        }
    }
    /// <summary>
    /// Application-wide UI state. Every state setter here recalculates the flags on the single
    /// WNOperateable made in the constructor, and Opreateable returns that same instance, so
    /// holders of it see each update.
    /// </summary>
    public class WNBGlobalObject
    {
        
        private WNOperateable m_opreateable = null;
        /// <summary>
        /// Dongle connection state; outside crop mode it sets IsDownload and IsClearDoungle
        /// directly.
        /// </summary>
        private bool m_bDougleCnt;

        public Window MainWnd { get; set; }
        
        private ViewMode m_CurrViewMode;
        private bool m_bCrop;
        /// <summary>
        /// Copied page and note ID lists; a non-empty guid list turns on pasting in the matching
        /// view.
        /// </summary>
        private ViewAction m_LSWorldNote_PageIDs;
        private ViewAction m_LSWorldNote_NoteIDs;

        private PageModeSelected m_pageModeSeledted;

        /// <summary>
        /// -1 until set; this class only stores the value.
        /// </summary>
        private int m_iGotoPage = -1;
        private EMRecogCharset m_PrevRecogCharset = EMRecogCharset.RCN14;


        /// <summary>
        /// The WNOperateable must exist before any setter runs, because every setter calls
        /// UpdateOperableStatus, which writes to it.
        /// </summary>
        public WNBGlobalObject()
        {
            m_opreateable = new WNOperateable();
            this.InitDelgate();
            MainWnd = null;
        }


        private void InitDelgate()
        {
            // Subscribes to global note events through WNSystem; both handlers in this class have
            // empty bodies.
            WNSystem.GetSystem().GetEvent().OnNoteCollectionChange += new WNBEvent.EventTrackNote(WNBGlobalObject_OnNoteCollectionChange);
            WNSystem.GetSystem().GetEvent().OnNoteProptyChanged += new WNBEvent.EventNoteProptyChanged(WNBGlobalObject_OnNoteProptyChanged);
        }

        void WNBGlobalObject_OnNoteCollectionChange(object sender, TrackNoteEventArgs e)
        {
        }

        public int GotoPage
        {
            get
            {
                return m_iGotoPage;
            }
            set
            {
                m_iGotoPage = value;
            }
        }

        public EMRecogCharset PrevRecogCharset
        {
            get
            {
                return m_PrevRecogCharset;
            }
            set
            {
                m_PrevRecogCharset = value;
            }
        }
        void WNBGlobalObject_OnNoteProptyChanged(object sender, NoteProptyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Crop mode overrides every view-mode rule in UpdateOperableStatus, so changing it
        /// recalculates all flags.
        /// </summary>
        public bool IsCropMode
        {
            set
            {
                m_bCrop = value;

                UpdateOperableStatus();
            }
            get
            {
                return m_bCrop;
            }
        }
        #region IsCropMode
        /// <summary>
        /// The setter changes IsItemPasteable only in Pages view. Null turns pasting off, and a
        /// non-empty guid list turns it on. A non-null value with null or empty guids leaves the
        /// flag as it was.
        /// </summary>
        public ViewAction WorldNote_PageIDs
        {
            set
            {
                m_LSWorldNote_PageIDs = value;

                if (this.CurrentViewMode == ViewMode.VM_Pages)
                {
                    if (m_LSWorldNote_PageIDs != null)
                    {

                        if (m_LSWorldNote_PageIDs.guids != null)
                        {
                            if (m_LSWorldNote_PageIDs.guids.Count > 0)
                            {
                                m_opreateable.IsItemPasteable = true;
                            }
                        }
                    }
                    else
                    {
                        m_opreateable.IsItemPasteable = false;
                    }
                }
            }

            get
            {
                return m_LSWorldNote_PageIDs;
            }
        }

        /// <summary>
        /// Same rule as WorldNote_PageIDs, but it applies only in NoteManager view.
        /// </summary>
        public ViewAction WorldNote_NoteIDs
        {
            get
            {
                return m_LSWorldNote_NoteIDs;
            }

            set
            {
                m_LSWorldNote_NoteIDs = value;

                if (this.CurrentViewMode == ViewMode.VM_NoteManager)
                {
                    if (m_LSWorldNote_NoteIDs != null)
                    {

                        if (m_LSWorldNote_NoteIDs.guids != null)
                        {
                            if (m_LSWorldNote_NoteIDs.guids.Count > 0)
                            {
                                m_opreateable.IsItemPasteable = true;
                            }
                        }
                    }
                    else
                    {
                        m_opreateable.IsItemPasteable = false;
                    }
                }
            }
        }

        public WNOperateable Opreateable
        {
            get { return m_opreateable; }
        }

        /// <summary>
        /// Changing the page mode runs UpdateSSViewMode, which also recalculates the flags and
        /// raises the status event.
        /// </summary>
        public PageModeSelected CurrentPageMode
        {
            get { return m_pageModeSeledted; }
            set 
            { 
                m_pageModeSeledted = value;
                UpdateSSViewMode();
            }
        }
       
        #endregion

        /// <summary>
        /// Changing the view mode recalculates the flags and raises the status event through
        /// UpdateSSViewMode.
        /// </summary>
        public ViewMode CurrentViewMode
        {
            set
            {
                m_CurrViewMode = value;
                UpdateSSViewMode();
            }
            get
            {
                return m_CurrViewMode;
            }
        }

        /// <summary>
        /// Maps the view mode, plus the page mode in Pages view, to an SSViewMode; a view mode with
        /// no case here keeps SSVM_MANAGER. For example, VM_Pages with PMS_Single gives
        /// SSVM_SINGLEPAGE, and any other page mode gives SSVM_MULTIPAGES. The flags are refreshed
        /// before the event is raised, so listeners see the updated flags.
        /// </summary>
        private void UpdateSSViewMode()
        {
            SSViewMode currSSViewMode = SSViewMode.SSVM_MANAGER;
            switch (m_CurrViewMode)
            {
                case ViewMode.VM_NoteManager:
                    currSSViewMode = SSViewMode.SSVM_MANAGER;
                    break;
                case ViewMode.VM_Pages:
                    switch(this.CurrentPageMode)
                    {
                        case PageModeSelected.PMS_Single:
                            currSSViewMode = SSViewMode.SSVM_SINGLEPAGE;
                            break;
                        case PageModeSelected.PMS_Multi:
                        default:
                            currSSViewMode = SSViewMode.SSVM_MULTIPAGES;
                            break;
                    }
                    break;
                case ViewMode.VM_Pen:
                    currSSViewMode = SSViewMode.SSVM_PEN;
                    break;
            }
            this.UpdateOperableStatus();

            WNSystem.GetSystem().GetEvent().NotifyStatusvmChange( this, currSSViewMode);
           
        }

        #region IsDougneConnect
        /// <summary>
        /// The flags are updated before the connection event is raised, so listeners see IsDownload
        /// already matching the new state.
        /// </summary>
        public bool IsDougneConnect
        {
            set
            {
                m_bDougleCnt = value;
                UpdateOperableStatus();
                WNSystem.GetSystem().GetEvent().NotifyDougleConnectChanged(this, value);
            }
            get
            {
                return m_bDougleCnt;
            }
        }

        #endregion

        #region EnabledIsZoomIn

        /// <summary>
        /// Sets the flag directly; the next UpdateOperableStatus call may overwrite it.
        /// </summary>
        public void EnabledIsZoomIn( bool Enabled)
        {
            Opreateable.IsZoomIn = Enabled;
        }
        #endregion

        #region EnabledIsZoomOut

        public void EnabledIsZoomOut(bool Enabled)
        {
            Opreateable.IsZoomOut = Enabled;
        }
        #endregion

        #region UpdateOperableStatus
        /// <summary>
        /// Recalculates every command flag from crop mode, view mode, page mode and the selection
        /// held by the global file system. Crop mode sets a fixed set of flags and returns early. A
        /// view mode with no case in the switch, such as VM_Pen, changes only IsStartRecog, which
        /// it sets to false.
        /// </summary>
        public void UpdateOperableStatus()
        {
            // IsStartRecog is true only in crop mode, and every other call sets it to false.
            if (m_bCrop)
            {
                Opreateable.IsDownload = false;
                Opreateable.IsClearDoungle = false;
                Opreateable.IsImport = false;

                Opreateable.IsExport = false;
                Opreateable.IsExportPDF = false;
                Opreateable.IsExportJPG = false;
                Opreateable.IsExportWorldNote = false;
                Opreateable.IsSendMail = false;

                Opreateable.IsPrint = true;

                Opreateable.IsSetPrpoty = false;

                Opreateable.IsItemExist = false;
                Opreateable.IsItemCutable = false;

                Opreateable.IsCloseAPP = false;
                Opreateable.IsSelAll = false;

                Opreateable.IsRunRecog = false;
                Opreateable.IsShowRecogHistory=false;

                Opreateable.IsGoto =true;
                Opreateable.IsGotoFirst = true;
                Opreateable.IsGotoLast = true;
                Opreateable.IsGoPre = true;
                Opreateable.IsGoNext = false ;

                Opreateable.IsZoom = true;
                Opreateable.IsZoomIn = true;
                Opreateable.IsZoomOut = true;
                Opreateable.IsZoomWidthFit = true;
                Opreateable.IsZoomVisibleFit = true;

                Opreateable.IsPenMode = true;
                Opreateable.IsStartRecog = true;

                return;
            }
            else
            {
                Opreateable.IsStartRecog = false;
            }
            switch (CurrentViewMode)
            {
                case ViewMode.VM_NoteManager:

                    Opreateable.IsPrint = false;
                    Opreateable.IsDownload = m_bDougleCnt;
                    Opreateable.IsClearDoungle = m_bDougleCnt;
                    Opreateable.IsImport = true;
                    // Both counts stay 0 when the file system or the selection is null, which
                    // turns exporting off below.
                    int iSelectedItem = 0;
                    uint pageCount = 0;
                    if (WNSystem.GetSystem().GetGrobalFileSystem() != null)
                    {
                        WNBNotes notes = null;
                        WNSystem.GetSystem().GetGrobalFileSystem().getNotes(ref notes);
                        if (notes != null)
                        {
                            if (notes.Notes.Count > 0)
                            {
                                Opreateable.IsSelAll = true;

                            }
                            else
                            {
                                Opreateable.IsSelAll = false;
                            }
                           
                        }
                        if (WNSystem.GetSystem().GetGrobalFileSystem().SelectNotes != null)
                        {
                            iSelectedItem = WNSystem.GetSystem().GetGrobalFileSystem().SelectNotes.Notes.Count;
                        }
                        if( WNSystem.GetSystem().GetGrobalFileSystem().SelectedNote != null)
                        {
                            pageCount = WNSystem.GetSystem().GetGrobalFileSystem().SelectedNote.PageCount;
                        }

                    }


                    // Export commands are enabled only when exactly one note is selected and it
                    // has at least one page. For example, with two notes selected, export, print
                    // and properties are all off.
                    if (iSelectedItem == 1)
                    {
                        if (pageCount > 0)
                        {
                            Opreateable.IsExport = true;
                            Opreateable.IsExportPDF = true;
                            Opreateable.IsExportJPG = true;
                            Opreateable.IsExportWorldNote = true;
                            Opreateable.IsSendMail = true;
                            
                        }
                        else
                        {

                            Opreateable.IsExport = false;
                            Opreateable.IsExportPDF = false;
                            Opreateable.IsExportJPG = false;
                            Opreateable.IsExportWorldNote = false;
                            Opreateable.IsSendMail = false;
                        }
                        Opreateable.IsSetPrpoty = true;
                    }
                    else
                    {
                        Opreateable.IsExport = false;
                        Opreateable.IsExportPDF = false;
                        Opreateable.IsExportJPG = false;
                        Opreateable.IsExportWorldNote = false;
                        Opreateable.IsSendMail = false;

                        Opreateable.IsPrint = false;
                        Opreateable.IsSetPrpoty = false;
                    }
                    if (iSelectedItem > 0)
                    {
                        Opreateable.IsItemExist = true;
                        
                    }
                    else
                    {
                        Opreateable.IsItemExist = false;
                    }
                    // Pen mode is allowed when zero or one note is selected.
                    if (iSelectedItem > 1)
                    {
                        Opreateable.IsPenMode = false;
                    }
                    else
                    {
                        Opreateable.IsPenMode = true;
                    }
                    Opreateable.IsCloseAPP = true;
                    Opreateable.IsItemCutable = false;

                    Opreateable.IsRunRecog = false;
                    Opreateable.IsShowRecogHistory = false;

                    Opreateable.IsGoto = false;
                    Opreateable.IsGotoFirst = false;
                    Opreateable.IsGotoLast = false;
                    Opreateable.IsGoPre = false;
                    Opreateable.IsGoNext = false;

                    Opreateable.IsZoom = false;
                    Opreateable.IsZoomIn = false;
                    Opreateable.IsZoomOut = false;
                    Opreateable.IsZoomWidthFit = false;
                    Opreateable.IsZoomVisibleFit = false;


                    // Pasting follows the same rule as the WorldNote_NoteIDs setter, so the flag
                    // matches the current copied list.
                    if (m_LSWorldNote_NoteIDs != null)
                    {

                        if (m_LSWorldNote_NoteIDs.guids != null)
                        {
                            if (m_LSWorldNote_NoteIDs.guids.Count > 0)
                            {
                                m_opreateable.IsItemPasteable = true;
                            }
                        }
                    }
                    else
                    {
                        m_opreateable.IsItemPasteable = false;
                    }

       
                    break;

                case ViewMode.VM_Pages:


                    WNBPageBase selPage = WNSystem.GetSystem().GetGrobalFileSystem().SelectedPage;

                    WNBPagesInfo selPages = WNSystem.GetSystem().GetGrobalFileSystem().SelectedPages;

                    // Stays 0 when nothing is selected.
                    int iSelectPages = 0;
                    if (selPages != null)
                    {
                        if (selPages.Pages != null)
                        {
                            iSelectPages = selPages.Pages.Count;
                        }

                    }

                    int pagecount = 0;
                    // A current page turns on navigation, zoom, export, print and recognition, and
                    // IsShowRecogHistory then depends on whether that page has any recognition
                    // records.
                    if (selPage != null)
                    {
                        Opreateable.IsExport = true;
                        Opreateable.IsExportPDF = true;
                        Opreateable.IsExportJPG = true;
                        Opreateable.IsExportWorldNote = true;
                        Opreateable.IsSendMail = true;

                        Opreateable.IsPrint = true;

                        Opreateable.IsItemCutable = true;

                        Opreateable.IsItemExist = true;
                        Opreateable.IsSelAll = true;

                        Opreateable.IsGoto = true;
                        Opreateable.IsGotoFirst = true;
                        Opreateable.IsGotoLast = true;
                        Opreateable.IsGoPre = true;
                        Opreateable.IsGoNext = true;

                        Opreateable.IsZoom = true;
                        Opreateable.IsZoomWidthFit = true;
                        Opreateable.IsZoomIn = true;
                        Opreateable.IsZoomOut = true;
                        Opreateable.IsZoomVisibleFit = true;

                        Opreateable.IsRunRecog = true;
                        PBRecogsInfo recogs = null;
                        WNSystem.GetSystem().GetGrobalFileSystem().getRecogsInfo(selPage.BelongNoteID, selPage.ID, ref recogs);
                        // pagecount holds the number of recognition records for the selected page.
                        pagecount = recogs.Recogs.Count;


                        if (pagecount > 0)
                        {
                            Opreateable.IsShowRecogHistory = true; ;
                        }
                        else
                        {
                            Opreateable.IsShowRecogHistory = false;
                        }

                    }
                    else
                    {

                        Opreateable.IsExport = false;
                        Opreateable.IsExportPDF = false;
                        Opreateable.IsExportJPG = false;
                        Opreateable.IsExportWorldNote = false;
                        Opreateable.IsSendMail = false;

                        Opreateable.IsPrint = false;

                        Opreateable.IsItemExist = false;
                        Opreateable.IsItemCutable = false;
                        Opreateable.IsSelAll = false;

                        Opreateable.IsGoto = false;
                        Opreateable.IsGotoFirst = false;
                        Opreateable.IsGotoLast = false;
                        Opreateable.IsGoPre = false;
                        Opreateable.IsGoNext = false;

                        Opreateable.IsZoom = false;
                        Opreateable.IsZoomWidthFit = false;
                        Opreateable.IsZoomVisibleFit = false;
                        Opreateable.IsZoomIn = false;
                        Opreateable.IsZoomOut = false;
                        Opreateable.IsRunRecog = false;
                        Opreateable.IsShowRecogHistory = false;

                    }

                    Opreateable.IsCloseAPP = true;

                    Opreateable.IsDownload = m_bDougleCnt;
                    Opreateable.IsClearDoungle = m_bDougleCnt;
                    Opreateable.IsImport = false;

                    Opreateable.IsSetPrpoty = false;


                    // Single-page mode turns off paste, cut, item-exists and select-all,
                    // overriding the values set above.
                    switch(this.CurrentPageMode)
                    {
                        case PageModeSelected.PMS_Single:
                            m_opreateable.IsItemPasteable = false;
                            m_opreateable.IsItemCutable = false;
                            m_opreateable.IsItemExist = false;
                            m_opreateable.IsSelAll = false;
                            break;
                        case PageModeSelected.PMS_Multi:
                        default:

                            // In multi-page mode, and any other page mode, pasting follows the
                            // copied page list. Selecting more than one page also turns off
                            // recognition and pen mode: with three pages selected, IsRunRecog is
                            // false even though a current page set it to true.
                            if (this.WorldNote_PageIDs != null)
                            {
                                if (WorldNote_PageIDs.guids != null && WorldNote_PageIDs.guids.Count > 0)
                                {
                                    m_opreateable.IsItemPasteable = true;
                                }
                            }
                            else
                            {
                                m_opreateable.IsItemPasteable = false;
                            }

                            if (iSelectPages <= 1)
                            {
                                Opreateable.IsPenMode = true;
                            }
                            else
                            {
                                Opreateable.IsRunRecog = false;
                                Opreateable.IsPenMode = false;
                            }
                            break;

                    }


                    break;
            }
  
        }
        #endregion
    }
}
