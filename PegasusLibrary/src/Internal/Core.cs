/*
 * Static hub between the pen hardware and the registered PegasusPen components. Port arrival and
 * removal handlers set or clear PenDevice and reset cached device information. ParsePacket decodes
 * device reports into PenActions, which are handed as messages to a hidden message-loop form;
 * ProcessMsesages turns such messages back into CallEvent calls, which fan each action out to a
 * snapshot of the registered components. Detection and asynchronous download each run on a
 * BackgroundWorker whose completion raises the matching Completed event. Stored page points are
 * also split into ink strokes or raw strokes here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Pegasus.Components;
using System.Drawing;
using System.Threading;
using System.Drawing.Text;
using System.IO.Ports;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Microsoft.Ink;

namespace Pegasus.Library.Internal
{
    internal static class Core
    {
        #region Managed only.

        public const int WM_DEVICECHANGE = 0x0219;
        public const int DBT_DEVICEARRIVAL = 0x8000; // system detected a new device        
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004; // device is gone      
        public const int DBT_DEVNODES_CHANGED = 0x0007;
        public const int DBT_DEVTYP_VOLUME = 0x00000002; // drive type is logical volume
        /// <summary>
        /// Base of the PenActions message numbers; ProcessMsesages treats messages strictly above
        /// it and below 0x0428 as pen actions.
        /// </summary>
        public const int WM_HCTNOTIFY = 0x0400;
		public const int WM_BEGINSTROKE = 0x0401;
		public const int WM_RECEIVEDATA = 0x0402;
        /// <summary>
        /// State codes stored with each PointState of a Note; CreateInkStrokes and GetRawStrokes
        /// close a stroke at each PENUP entry.
        /// </summary>
        internal const short PENDOWN = 1;
        internal const short PENMOVE = 2;
        internal const short PENUP = 3;

        [DllImport("kernel32.dll")]
        public static extern void OutputDebugString(string lpOutputString);

        /// <summary>
        /// Each port's arrival handler replaces PenDevice with that port's device, while both ports
        /// share one removal handler; the wiring is done in the static constructor.
        /// </summary>
        private static UsbHidPort UsbHidPort = new UsbHidPort();
        private static SerialHidPort SerialHidPort = new SerialHidPort();

        /// <summary>
        /// Every Do* method iterates over a ToArray copy of this list, so a handler can register or
        /// unregister components while an event is being delivered.
        /// </summary>
        private static List<Components.PegasusPen> Components = new List<Components.PegasusPen>();

        /// <summary>
        /// Actions given to AsyncCallEvent go through this form's message loop, so component events
        /// are raised on the thread that owns the form rather than on the thread that produced
        /// them.
        /// </summary>
        private static UserMessageLoopForm userMessageLoopForm = new UserMessageLoopForm ();
        /// <summary>
        /// BatteryStatus, TabMode, PID and the three version strings return to these defaults when
        /// a device is removed; PenDeviceMode is set only by ParseGetVersionResponse and keeps its
        /// last value.
        /// </summary>
        private static BatteryStatus BatteryStatus = BatteryStatus.Normal;
        private static TabMode TabMode = TabMode.Reserved;
        private static int PenDeviceMode = -1;
        /// <summary>
        /// Zero means no version response has been parsed since the last removal; GetProductId uses
        /// that to decide whether to ask the device.
        /// </summary>
        internal static uint PID;
        private static string FirmwareVersion = "0.0";
        private static string AnalogVersion = "0.0";
        private static string PadVersion = "0.0";
        /// <summary>
        /// Null means no device; VerifyDeviceIsConnected turns that into
        /// PegasusDeviceNotConnectedException and IsPenConnected reports it as false.
        /// </summary>
        public static IPenDevice PenDevice = null;
        public static bool Downloaded = false;
        public static bool Saved = false;
        /// <summary>
        /// True only while DetectBackgroundWorker_DoWork runs; IsDetectionInProgress also checks
        /// the worker's IsBusy, which covers the time between RunWorkerAsync and the completion
        /// handler.
        /// </summary>
        public static bool DetectInProgress = false;

        /// <summary>
        /// Set to null before each download and read afterwards for the completion event and for
        /// the return values of DownloadSync and DownloadSync2.
        /// </summary>
        internal static Notebook        notebook = null;
        /// <summary>
        /// The component that started the current download or detection; it is sent as the sender
        /// of the related events to every component, and DetectingComponent is cleared when
        /// detection completes.
        /// </summary>
        private static Components.PegasusPen DownloadingComponent = null;
        private static Components.PegasusPen DetectingComponent = null;
        /// <summary>
        /// Set when the background download's Download call returns, with or without an exception;
        /// DownloadSync2 blocks on it.
        /// </summary>
        private static ManualResetEvent DownloadManualResetEvent = new ManualResetEvent ( false );
        private static BackgroundWorker DownloadBackgroundWorker = new BackgroundWorker();
        private static BackgroundWorker DetectBackgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Cancel flag for DownloadSync, which runs without the worker; DownloadCancellationPending
        /// combines it with the worker's own flag.
        /// </summary>
        private static bool SyncDownloadCancelled = false;
        internal static bool IsInitialized = false;

        /// <summary>
        /// Stroke state carried between packets by ParsePacket: NextMoveIsPenDown turns the first
        /// contact after an up or hover into PenDown, and NextHoverIsPenUp makes a hover right
        /// after contact emit PenUp first.
        /// </summary>
        private static bool NextMoveIsPenDown = true;
        private static bool NextHoverIsPenUp = false;
        /// <summary>
        /// Last reported barrel button state; ParsePacket raises button events only when a packet
        /// differs from it, and both arrival handlers reset it.
        /// </summary>
        internal static bool PenButtonState = false;

        /// <summary>
        /// Created lazily by PenToInkTranformMatrix and then reused for every stroke transform.
        /// </summary>
        private static Matrix penToInkTranformMatrix;

        /// <summary>
        /// Runs once before Core is first used, wiring port events and both workers; only the
        /// download worker supports progress reports and cancellation.
        /// </summary>
        static Core()
        {
            UsbHidPort.OnSpecifiedDeviceArrived += new EventHandler(UsbHidPort_OnSpecifiedDeviceArrived);
            UsbHidPort.OnSpecifiedDeviceRemoved += new EventHandler(HidPort_OnSpecifiedDeviceRemoved);
            SerialHidPort.OnSpecifiedDeviceArrived += new EventHandler(SerialHidPort_OnSpecifiedDeviceArrived);
            SerialHidPort.OnSpecifiedDeviceRemoved += new EventHandler(HidPort_OnSpecifiedDeviceRemoved);

            DetectBackgroundWorker.WorkerReportsProgress = false;
            DetectBackgroundWorker.WorkerSupportsCancellation = false;
            DetectBackgroundWorker.DoWork += new DoWorkEventHandler(DetectBackgroundWorker_DoWork);
            DetectBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DetectBackgroundWorker_RunWorkerCompleted);

            DownloadBackgroundWorker.WorkerReportsProgress = true;
            DownloadBackgroundWorker.WorkerSupportsCancellation = true;
            DownloadBackgroundWorker.DoWork += new DoWorkEventHandler(DownloadBackgroundWorker_DoWork);
            DownloadBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DownloadBackgroundWorker_Completed);
        }

        /// <summary>
        /// Duplicates are not checked, so a component added twice receives each event twice.
        /// </summary>
        public static void RegisterComponent(Components.PegasusPen Component)
        {
            Components.Add(Component);
        }

        /// <summary>
        /// A component that is still downloading is told to stop, and the calling thread then
        /// blocks for one second before the component is removed.
        /// </summary>
        public static void UnRegisterComponent(Components.PegasusPen Component)
        {
            if (Component.Downloading == true)
            {
                Component.StopDownload();
                Thread.Sleep(1000);
            }
            Components.Remove(Component);

            // no more pen components so release the device.
            if (PenDevice != null && Components.Count == 0)
            {
                // Only a serial device is closed here; a USB device is just dereferenced.
                if (PenDevice is SpecifiedSerialDevice == true) 
                {
                    (PenDevice as SpecifiedSerialDevice).Close();
                }

                PenDevice = null;
            }
        }

        /// <summary>
        /// Guard used before device calls; throwing here spares each caller its own null check on
        /// PenDevice.
        /// </summary>
        private static void VerifyDeviceIsConnected()
        {
            if (PenDevice == null)
            {
                throw new PegasusDeviceNotConnectedException();
            }
        }

        internal static bool IsOrientationSupported()
        {
            throw new NotImplementedException();
        }

        [Obsolete("This Methodis obsolete, and no longer implemented.", true)]
        internal static uint GetRDistance()
        {
            throw new NotImplementedException();
        }

        [Obsolete("This Methodis obsolete, and no longer implemented.", true)]
        internal static void SetRDistance(uint value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Holds the value last set by a BatteryState action in CallEvent, or Normal before any
        /// battery packet and after a removal.
        /// </summary>
        internal static BatteryStatus GetBatteryStatus()
        {
            return BatteryStatus;
        }

        internal static uint GetCalibrations()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A "major.minor" string from bytes 3 and 4 of the last version response, or "0.0" when
        /// none has arrived since the last removal.
        /// </summary>
        internal static string GetFirmwareVersion()
        {
            return FirmwareVersion;
        }

        internal static int GetDeviceID()
        {
            VerifyDeviceIsConnected();

            return PenDevice.GetDeviceID();
        }

        internal static void ClearDeviceID()
        {
            VerifyDeviceIsConnected();

            PenDevice.ClearDeviceID();
        }

        internal static void SetDeviceID(int DeviceID)
        {
            VerifyDeviceIsConnected();

            PenDevice.SetDeviceID(DeviceID);
        }

        internal static void SendOSCommand(byte osVersion)
        {
            VerifyDeviceIsConnected();

            PenDevice.SendOSCommand(osVersion);
        }

        internal static void DisconnectDevice()
        {
            VerifyDeviceIsConnected();

            PenDevice.DisconnectDevice();
        }

        internal static byte[] GetDeviceChipID()
        {
            VerifyDeviceIsConnected();

            return PenDevice.GetDeviceChipID();
        }

        /// <summary>
        /// PenMode.Mouse sends mode byte 0x02 and every other value sends 0x01; the tablet-mode
        /// byte is passed as 0.
        /// </summary>
        internal static void SetPenMode(PenMode value)
        {
            VerifyDeviceIsConnected();

            byte Mode = 0x01;
            if (value == PenMode.Mouse)
            {
                Mode = 0x02;//TABLET_MOUSE_MODE
            }

            PenDevice.SetTabletAndPenMode(0, Mode);
        }

        /// <summary>
        /// TabMode comes from the last version response or a successful SetTabletMode; MobileMode
        /// and Reserved both read as false.
        /// </summary>
        internal static bool GetTabletMode()
        {
            //Tablet mode return true
            return (TabMode == TabMode.TabletMode);
        }
        /// <summary>
        /// Returns -1 until a version response has been parsed; response mode bytes other than 1, 2
        /// and 3 leave it unchanged.
        /// </summary>
        internal static int GetPenDevicetMode()
        {
            //TabletMode	    0x02
            //XYMode		    0x01
            return PenDeviceMode;
        }

        /// <summary>
        /// Sends XYMode or TabletMode as the tablet byte with 0 as the pen byte, and updates the
        /// cached TabMode only when the device reports success, so a failed call leaves
        /// GetTabletMode as it was.
        /// </summary>
        internal static void SetTabletMode(bool value)
        {
            byte TabletMode = Convert.ToByte(TabMode.XYMode);

            if (value)
            {
                TabletMode = Convert.ToByte ( TabMode.TabletMode );
            }

            if (PenDevice.SetTabletAndPenMode(TabletMode, 0) == true)
            {
                if (value == true)
                {
                    TabMode = TabMode.TabletMode;
                }
                else
                {
                    TabMode = TabMode.XYMode;
                }
            }
        }

        internal static DevicePosition GetDevicePosition()
        {
            throw new NotImplementedException();
        }

        internal static void SetDevicePosition(DevicePosition value)
        {
            throw new NotImplementedException();
        }

        internal static uint GetDeviceOffset()
        {
            throw new NotImplementedException();
        }

        internal static void SetDeviceOffset(uint value)
        {
            throw new NotImplementedException();
        }

        internal static uint GetDeviceAngle()
        {
            throw new NotImplementedException();
        }

        internal static void SetDeviceAngle(uint value)
        {
            throw new NotImplementedException();
        }

        internal static uint GetMouseResolution()
        {
            throw new NotImplementedException();
        }

        internal static void SetMouseResolution(uint value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// PID is set only when ParseGetVersionResponse handles a reply, so with none cached this
        /// requests the version and blocks for one second; any error, including no device, is
        /// swallowed and the result can still be 0.
        /// </summary>
        internal static uint GetProductId()
        {
            if (PID == 0)
            {
                try
                {
                    SendGetVersionCommand();
                }
                catch { }

                System.Threading.Thread.Sleep(1000);
            }

            return PID;
        }

        internal static bool MouseEmulation
        {
            get { return MouseEmulator.Enabled; }
            set { MouseEmulator.Enabled = value; }
        }

        /// <summary>
        /// Each Do* method builds one event-args object and hands the same instance to every
        /// registered component; pen and connection events pass each component as its own sender.
        /// </summary>
        internal static void DoPenDown(int x, int y)
        {
            PenEventArgs e = new PenEventArgs();
            e.X = x;
            e.Y = y;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoPenDown(Component, e);
            }
        }

        internal static void DoPenMove(int x, int y)
        {
            PenEventArgs e = new PenEventArgs();
            e.X = x;
            e.Y = y;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoPenMove(Component, e);
            }
        }

        internal static void DoPenUp(int x, int y)
        {
            PenEventArgs e = new PenEventArgs();
            e.X = x;
            e.Y = y;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoPenUp(Component, e);
            }
        }

        internal static void DoPenHover(int x, int y)
        {
            PenEventArgs e = new PenEventArgs();
            e.X = x;
            e.Y = y;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoPenHover(Component, e);
            }
        }

        internal static void DoBatteryStatus(BatteryStatus Status)
        {
            BatteryStatusEventArgs e = new BatteryStatusEventArgs();
            e.Status = Status;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoBatteryStatus(Component, e);
            }
        }

        /// <summary>
        /// Downloaded and Saved are cleared before components hear of the connection, so flags from
        /// an earlier device do not carry over.
        /// </summary>
        internal static void DoConnect()
        {
            Downloaded = false;
            Saved = false;

            EventArgs e = new EventArgs();

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoConnect(Component, e);
            }
        }

        internal static void DoDisconnect()
        {
            EventArgs e = new EventArgs();

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoDisconnect(Component, e);
            }
        }

        internal static void DoLowSignal()
        {
            EventArgs e = new EventArgs();

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoLowSignal(Component, e);
            }
        }

        internal static void DoPenModeChange(PenMode Mode)
        {
            PenModeEventArgs e = new PenModeEventArgs();
            e.Mode = Mode;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoPenModeChange(Component, e);
            }
        }

        internal static void DoPenButtonDown(int x, int y)
        {
            PenEventArgs e = new PenEventArgs();
            e.X = x;
            e.Y = y;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoPenButtonDown(Component, e);
            }
        }

        internal static void DoPenButtonUp(int x, int y)
        {
            PenEventArgs e = new PenEventArgs();
            e.X = x;
            e.Y = y;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoPenButtonUp(Component, e);
            }
        }

        /// <summary>
        /// Download events pass the downloading component as sender to all components, so receivers
        /// can tell which one asked for the download.
        /// </summary>
        internal static void DoDownloadStarted()
        {
            EventArgs e = new EventArgs();

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoDownloadStarted(DownloadingComponent, e);
            }
        }

        internal static void DoDownloadProgress(int ProgressPercent)
        {
            PenDownloadProgressEventArgs e = new PenDownloadProgressEventArgs();
            e.Progress = ProgressPercent;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoDownloadProgress(DownloadingComponent, e);
            }
        }

        internal static void DoDownloadCompleted(Pegasus.Library.Notebook notebook, Exception error, bool cancelled)
        {
            //キャンセルならnotebookはnull
            if (true == cancelled) notebook = null;

            // Error and Cancelled are passed through as given; only the notebook is dropped on
            // cancellation.
            PenDownloadCompletedEventArgs e = new PenDownloadCompletedEventArgs();
            e.Notebook = notebook;
            e.Error = error;
            e.Cancelled = cancelled;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoDownloadCompleted(DownloadingComponent, e);
            }
        }

        internal static void DoDetectStarted()
        {
            EventArgs e = new EventArgs();

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoDetectStarted(DetectingComponent , e);
            }
        }


        /// <summary>
        /// DetectingComponent is cleared in finally, so it no longer names a component after
        /// completion even when a handler throws.
        /// </summary>
        internal static void DoDetectCompleted(bool detected, Exception error)
        {
            try
            {
                DetectCompletedEventArgs e = new DetectCompletedEventArgs();
                e.Detected = detected;
                e.Error = error;

                foreach (Components.PegasusPen Component in Components.ToArray())
                {
                    Component.DoDetectCompleted(DetectingComponent, e);
                }
            }
            finally
            {
                DetectingComponent = null;
            }
        }

        /// <summary>
        /// The sender is DetectingComponent, which is null except between StartDetect and the
        /// detection's completion.
        /// </summary>
        internal static void DoRawDataReceived(byte[] rawData)
        {
           RawDataEventArgs e = new RawDataEventArgs();
            e.RawData = rawData;

            foreach (Components.PegasusPen Component in Components.ToArray())
            {
                Component.DoRawDataReceived(DetectingComponent, e);
            }
        }

        /// <summary>
        /// The Started event is raised on the calling thread before the worker is queued; the
        /// worker's Result later becomes the Detected flag of the completion event.
        /// </summary>
        internal static void StartDetect(Components.PegasusPen PegasusPenComponent, bool SkipSerialPortDetection, int InitialComPort)
        {
            if (IsDetectionInProgress() == true)
            {
                throw new PegasusPenException( "Detection is already in progress." );
            }

            DetectingComponent = PegasusPenComponent;
            DoDetectStarted();

            DetectParameters detectParameters = new DetectParameters();
            detectParameters.InitialComPort = InitialComPort;
            detectParameters.SkipSerialPortDetection = SkipSerialPortDetection;
            DetectBackgroundWorker.RunWorkerAsync(detectParameters);
        }

        static void DetectBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Result is read only when Error is null, because RunWorkerCompletedEventArgs.Result
            // throws when the work ended in an exception; Detected is true only for a clean run
            // that returned true.
            DoDetectCompleted(e.Error == null && (bool)e.Result , e.Error );
        }

        // 文字が数字ならTrue
        private static bool TryIntConversion(string s, out int result)
        {
            result = 0; // initialize the out parameter

            // Tries the longest prefix first and shortens it one character at a time, so "12ab"
            // yields 12, while "ab" or an empty string yields false with result 0.
            for (int i = s.Length; i > 0; --i)
            {
                if (int.TryParse(s.Substring(0, i),out result))
                    return true;
            }
            return false;
        }

        private static bool IsNumeric(char c)
        {
            // Only ASCII digits count, unlike char.IsDigit, which also accepts other Unicode
            // decimal digits.
            if ((c >= '0') && (c <= '9')) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on the worker thread: checks USB first, then, unless skipped, the given COM port
        /// and then every other candidate port number in turn, stopping at the first port where a
        /// device is found; Result stays false when none is.
        /// </summary>
        private static void DetectBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = false;
            int InitialComPort = (e.Argument as DetectParameters).InitialComPort;

            // An exception thrown here reaches the completion handler as e.Error, so the
            // overlapping request completes as not detected.
            if (DetectInProgress == true)
            {
                throw new PegasusPenException("Device detection is already in progress.");
            }

            DetectInProgress = true;
            try
            {
                if (UsbHidPort.CheckDevicePresent(typeof(SpecifiedUSBDevice), 0x0E20, 0x0101) == true)
                {
                    e.Result = true;
                    return;
                }

                if ((e.Argument as DetectParameters).SkipSerialPortDetection == false)
                {
                    // An InitialComPort of zero or less skips this direct check and goes straight
                    // to the scan.
                    if (InitialComPort > 0 && SerialHidPort.CheckDevicePresent(InitialComPort) == true)
                    {
                        e.Result = true;
                        return;
                    }

                    // Candidates come from the fourth and fifth characters of each port name:
                    // "COM7" adds 7, "COM12" adds both 1 and 12, and "COM123" adds 1 and 12; names
                    // of three characters or fewer, or with a non-digit fourth character, are
                    // ignored.
                    string[] Port = System.IO.Ports.SerialPort.GetPortNames();
                    List<int> Candidate = new List<int>();
                    for (int i = 0; i < Port.Length; i++)
                    {
                        string p = Port[i];
                        if (p.Length > 3)
                        {
                            Char x3 = p[3];
                            if (IsNumeric(x3) == true)
                            {
                                int v1 = (int)Char.GetNumericValue(x3);
                                if (Candidate.Contains(v1) == false)
                                {
                                    Candidate.Add(v1);
                                }
                                if (p.Length > 4) // 二桁まで来ているか？
                                {
                                    Char x4 = p[4];
                                    if (IsNumeric(x4) == true)
                                    {
                                        int v2 = v1 * 10 + (int)Char.GetNumericValue(x4);
                                        if (Candidate.Contains(v2) == false)
                                        {
                                            Candidate.Add(v2);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // 判明ポートを探索
                    for (int i = 0; i < Candidate.Count; i++)
                    {
                        // The initial port was already tried above, so it is skipped; the others
                        // are tried in the order their names were listed.
                        int n = Candidate[i];
                        if (n == InitialComPort)
                        {
                            continue;
                        }

                        if (SerialHidPort.CheckDevicePresent(n))
                        {
                            e.Result = true;
                            return;
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so that a throwing port check does not make later detections
                // fail the in-progress test.
                DetectInProgress = false;
            }
        }

        private static void SendGetVersionCommand()
        {
            VerifyDeviceIsConnected();

            PenDevice.SendGetVersionCommand();
        }

        /// <summary>
        /// Brings a newly arrived USB device into a known state: sets its date and time, selects
        /// pen mode, resets the button state and requests the version. When no detection is
        /// running, it raises its own Started and Completed pair around Connect, so components see
        /// the arrival as a successful detection. Connect is posted through the message form after
        /// a two-second block, while Completed is raised directly on this thread, so Completed can
        /// reach components before Connect.
        /// </summary>
        static void UsbHidPort_OnSpecifiedDeviceArrived(object sender, EventArgs e)
        {
            PenDevice = UsbHidPort.SpecifiedDevice as IPenDevice;

            PenDevice.SetDateTime();
            SetPenMode(PenMode.Pen);
            PenButtonState = false;
            SendGetVersionCommand();

            //検出中でなければ開始をコール
			if (!IsDetectionInProgress()) DoDetectStarted();

            Thread.Sleep(2000);
            AsyncCallEvent(PenActions.Connect, 0, 0);

            //検出中でなければ完了をコール
            if (!IsDetectionInProgress()) DoDetectCompleted(true, null);
        }

        /// <summary>
        /// Shared by both ports. PenDevice is cleared before Disconnect is posted, so CallEvent
        /// drops pen and button actions still queued behind it, since they need IsPenConnected;
        /// outside a detection, the removal is reported as a detection that found nothing.
        /// </summary>
        static void HidPort_OnSpecifiedDeviceRemoved(object sender, EventArgs e)
        {
            // Reset device information.
            BatteryStatus = BatteryStatus.Normal;
            TabMode = TabMode.Reserved;
            PID = 0;
            FirmwareVersion = "0.0";
            AnalogVersion = "0.0";
            PadVersion = "0.0";

            PenDevice = null;

            if (IsDetectionInProgress() == false) DoDetectStarted();

			AsyncCallEvent ( PenActions.Disconnect , 0 , 0 );

			if ( IsDetectionInProgress () == false ) DoDetectCompleted ( false , null );
		}

        /// <summary>
        /// Unlike the USB path, this sets neither the date nor the pen mode, ignores a failing
        /// version request and raises no detection events itself.
        /// </summary>
        static void SerialHidPort_OnSpecifiedDeviceArrived(object sender, EventArgs e)
        {
            PenDevice = SerialHidPort.SpecifiedDevice as IPenDevice;

            PenButtonState = false;
            try
            {
                SendGetVersionCommand();
            }
            catch { }
            AsyncCallEvent(PenActions.Connect, 0, 0);
        }

        /// <summary>
        /// Reads fixed offsets: byte 2 becomes PID, bytes 3-4, 5-6 and 7-8 become "major.minor"
        /// strings, and byte 10 selects the mode; for example, bytes 3 and 4 holding 1 and 12 give
        /// FirmwareVersion "1.12". The buffer needs at least 11 bytes, or an
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        internal static void ParseGetVersionResponse(byte[] buf)
        {
            PID = buf[2];
            FirmwareVersion = buf[3].ToString() + "." + buf[4].ToString();
            AnalogVersion = buf[5].ToString() + "." + buf[6].ToString();// pad ADC fw. version
            PadVersion = buf[7].ToString() + "." + buf[8].ToString();// pad version
            switch (buf[10])
            {
                case 0x01:
                    TabMode = TabMode.XYMode;
                    PenDeviceMode = (int)TabMode.XYMode;
                    break;
                case 0x02:
                    TabMode = TabMode.TabletMode;
                    PenDeviceMode = (int)TabMode.TabletMode;
                    break;
                case 0x03:
                    TabMode = TabMode.MobileMode;
                    PenDeviceMode = (int)TabMode.MobileMode;
                    break;
            }
          }

        /// <summary>
        /// Reads the first four bytes in the machine's byte order, little-endian on x86 and x64;
        /// IntToByteArray is its inverse, and a buffer shorter than four bytes throws.
        /// </summary>
        internal static int ByteArrayToInt(byte[] bytes)
        {
            //デバイスのデフォルトビットを使用する
            return BitConverter.ToInt32(bytes, 0);
        }

        internal static byte [] IntToByteArray(int value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Decodes one device report of at least six bytes and posts the resulting actions;
        /// battery, pen position and button are handled separately, so one packet can post up to
        /// three actions.
        /// </summary>
        internal static void ParsePacket(byte[] buf)
        {
            // parse the battery state.
            int batteryData = buf[0] & (int)DevicePacketType.BatteryState;
            // Only 0x01 and 0x02 in the low two bits of byte 0 post a battery action; 0x00 and
            // 0x03 leave the status unchanged. W carries 1 for low, which CallEvent maps back to
            // BatteryStatus.Low.
            if (batteryData ==  (int)DevicePacketType.BatteryLow)
            {
                AsyncCallEvent(PenActions.BatteryState, 1, 0);
            }
            else if (batteryData == (int)DevicePacketType.BatteryNormal)
            {
                AsyncCallEvent(PenActions.BatteryState, 0, 0);
            }

            // parse the pen status
            bool ButtonState = (buf[1] & (int)DevicePacketType.PenButton) == (int)DevicePacketType.PenButton;
            bool PenDown = (buf[1] & (int)DevicePacketType.PenTip) == (int)DevicePacketType.PenTip;
            // A button that was already held turns contact into hover even when the tip bit is
            // set; the first packet of a new press still reads as contact, because PenButtonState
            // is updated only at the end of this method.
            bool Hover = (buf[1] & (int)DevicePacketType.PenHover) == (int)DevicePacketType.PenHover || (ButtonState && PenButtonState);
            bool PenUp = (!PenDown) && (!Hover);

            // X and Y are little-endian signed 16-bit values: byte 2 = 0x10 and byte 3 = 0x01 give
            // 272, while 0xFE and 0xFF give -2.
            int X = (int)(Int16)(buf[3] << 8 | buf[2]);
            int Y = (int)(Int16)(buf[5] << 8 | buf[4]);

            // Every up packet posts PenUp at 0,0, not only the first after contact, and re-arms
            // the next contact as a PenDown.
            if ( PenUp == true ) // pen up
            {
                AsyncCallEvent ( PenActions.PenUp , 0 , 0 );
                NextMoveIsPenDown = true;
                NextHoverIsPenUp = false;
            }
            else if ( Hover == true ) // pen hover
            {
                NextMoveIsPenDown = true;
                // A hover that follows contact first closes the stroke with a PenUp, so components
                // see down, moves, up, then hover.
                if (NextHoverIsPenUp)
                {
                    // Make sure there is a corresponding PenUp event
                    AsyncCallEvent(PenActions.PenUp, 0, 0);
                    NextHoverIsPenUp = false;
                }
                AsyncCallEvent(PenActions.PenHover, X, Y);
            }
            else
            {
                NextHoverIsPenUp = true;
                // The first contact packet becomes PenDown; later ones become PenMove until an up
                // or a hover resets NextMoveIsPenDown.
                if (NextMoveIsPenDown)
                {
                    AsyncCallEvent(PenActions.PenDown, X, Y);
                    NextMoveIsPenDown = false;

                    Mouse.MouseMove(0, 0, true);
                }
                else
                {
                    AsyncCallEvent(PenActions.PenMove, X, Y);
                }
            }

            // Button changes are reported after the position action of the same packet, with the
            // same coordinates.
            if (PenButtonState != ButtonState)
            {
                PenButtonState = ButtonState;
                if (PenButtonState == true)
                {
                    AsyncCallEvent(PenActions.PenButtonDown, X, Y);
                }
                else
                {
                    AsyncCallEvent(PenActions.PenButtonUp, X, Y);
                }
            }
        }

        public static bool IsPenConnected()
        {
            return PenDevice != null;
        }

        internal static bool IsDetectionInProgress()
        {
            return (DetectBackgroundWorker.IsBusy || DetectInProgress == true);
        }

        /// <summary>
        /// The action number becomes the message id, and W and L travel as its two parameters;
        /// ProcessMsesages and CallEvent are the receiving end.
        /// </summary>
        internal static void AsyncCallEvent(PenActions Action, int W, int L)
        {
            userMessageLoopForm.PostMessage((int)Action, W, L);
        }

        /// <summary>
        /// Pen and button actions are forwarded only while a device is connected. Battery actions
        /// always update the cached status but notify components only while connected. Download
        /// progress, Connect and Disconnect are forwarded unconditionally, and actions without a
        /// case, such as PenDownloadStarted and PenDownloadCompleted, are ignored.
        /// </summary>
        private static void CallEvent(PenActions Action, int W, int L)
        {
            switch (Action)
            {
                case PenActions.PenDown:
                    if (IsPenConnected())
                    {
                        DoPenDown(W, L);
                    }
                    break;

                case PenActions.PenMove:
                    if (IsPenConnected())
                    {
                        DoPenMove(W, L);
                    }
                    break;

                case PenActions.PenUp:
                    if (IsPenConnected())
                    {
                        DoPenUp(W, L);
                    }
                    break;

                case PenActions.PenHover:
                    if (IsPenConnected())
                    {
                        DoPenHover(W, L);
                    }
                    break;

                case PenActions.BatteryState:
                    if (W == 1)
                    {
                        BatteryStatus = BatteryStatus.Low;
                    }
                    else
                    {
                        BatteryStatus = BatteryStatus.Normal;
                    }

                    if (IsPenConnected())
                    {
                        DoBatteryStatus(BatteryStatus);
                    }
                    break;

                case PenActions.PenButtonDown:
                    if (IsPenConnected())
                    {
                        DoPenButtonDown(W, L);
                    }
                    break;

                case PenActions.PenButtonUp:
                    if (IsPenConnected())
                    {
                        DoPenButtonUp(W, L);
                    }
                    break;

                case PenActions.PenDownloadProgress:
                    DoDownloadProgress (W);
                    break;

                case PenActions.Connect:
                    DoConnect();
                    break;

                case PenActions.Disconnect:
                    DoDisconnect();
                    break;

            }
        }

        internal static void ProcessMsesages(ref Message m)
        {
            // Accepts 0x0401 through 0x0427, a wider range than PenActions uses; numbers without a
            // case in CallEvent fall through it without effect.
            if ((((m.Msg > Core.WM_HCTNOTIFY) && (m.Msg < 0x0428)) ))
            {
                CallEvent((PenActions)m.Msg, (int)m.WParam, (int)m.LParam);
            }
        }

        /// <summary>
        /// Blocking wrapper over the background download: it starts the download, waits until the
        /// worker's Download call returns, and then returns notebook. The temporary handler
        /// rethrows an error reported through OnDownloadCompleted and is detached in finally.
        /// </summary>
        internal static Notebook DownloadSync2(Components.PegasusPen PegasusPenComponent)
        {
            PegasusPenComponent.OnDownloadCompleted += new PenDownloadCompletedDelegate(PegasusPenComponent_OnDownloadCompleted);
            try
            {
                // Reset before starting so that a signal left over from an earlier download does
                // not end the wait at once.
                DownloadManualResetEvent.Reset();
                StartDownload(PegasusPenComponent);
                DownloadManualResetEvent.WaitOne();

                return notebook;
            }
            finally
            {
                PegasusPenComponent.OnDownloadCompleted -= new PenDownloadCompletedDelegate(PegasusPenComponent_OnDownloadCompleted);
            }
        }

        internal static Notebook DownloadSync(Components.PegasusPen PegasusPenComponent)
        {
            // Runs the download on the calling thread; notebook and the cancel flag are cleared
            // first.
            VerifyDeviceIsConnected();

            DownloadingComponent = PegasusPenComponent;
            notebook = null;
            SyncDownloadCancelled = false;
            DoDownloadStarted();

            // An exception from Download propagates to the caller, skipping the completion event
            // and leaving Downloaded unchanged.
            PenDevice.Download();
            Downloaded = true;
            Saved = false;

            DoDownloadCompleted ( notebook , null , false );
            return notebook;
        }

        internal static bool Erase()
        {
            VerifyDeviceIsConnected();

            return PenDevice.Erase();
        }

        /// <summary>
        /// Rethrowing inside the event sends the error out through whatever code raised the
        /// completion event.
        /// </summary>
        static void PegasusPenComponent_OnDownloadCompleted(object source, PenDownloadCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                throw e.Error;
            }
        }

        /// <summary>
        /// A busy worker is rejected before any state changes; the Started event is raised on the
        /// caller's thread before the worker is queued.
        /// </summary>
        internal static void StartDownload(Components.PegasusPen PegasusPenComponent)
        {
            if (DownloadBackgroundWorker.IsBusy == true)
            {
                throw new PegasusPenException("Download is already in progress.");
            }
			notebook = null;
			VerifyDeviceIsConnected();
			DownloadingComponent = PegasusPenComponent;

            DoDownloadStarted();
            DownloadBackgroundWorker.RunWorkerAsync(null);
        }

        static void DownloadThreadProc()
        {
            try
            {
                PenDevice.Download();
            }
            finally
            {
                DownloadManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Combines both cancel flags, so one check covers background and synchronous downloads.
        /// </summary>
        internal static bool DownloadCancellationPending()
        {
            return DownloadBackgroundWorker.CancellationPending || SyncDownloadCancelled;
        }

        internal static void StopDownload()
        {
            // Only raises a flag: the worker's while it runs (cleared by RunWorkerAsync), otherwise
            // the synchronous download's. Completion is reported as cancelled at once, and again
            // when Download returns.
            if (DownloadBackgroundWorker.IsBusy) DownloadBackgroundWorker.CancelAsync(); else SyncDownloadCancelled = true;

            // The notebook passed here is discarded, because DoDownloadCompleted replaces it with
            // null when cancelled is true.
            DoDownloadCompleted(notebook, null, true);
        }

        /// <summary>
        /// An exception from Download is caught by the worker and reported as e.Error; cancellation
        /// is marked only after Download returns, and the reset event is set in finally so
        /// DownloadSync2 never waits forever on a throw.
        /// </summary>
        static void DownloadBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                PenDevice.Download();

                if (((BackgroundWorker)sender).CancellationPending == true)
                {
                    e.Cancel = true;
                }
            }
            finally
            {
                DownloadManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Runs after success, error and cancellation alike, so Downloaded becomes true even when
        /// the download failed or was stopped.
        /// </summary>
        internal static void DownloadBackgroundWorker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            Downloaded = true;
            Saved = false;

            DoDownloadCompleted(notebook, e.Error, e.Cancelled);
        }

        /// <summary>
        /// Built once as a uniform scale plus an X translation; Matrix operations prepend by
        /// default, so the offset is applied before scaling, and a point at x 0 maps to about
        /// 4960.63 × 2.1166666 ≈ 10500.
        /// </summary>
        internal static Matrix PenToInkTranformMatrix
        {
            get
            {
                if (penToInkTranformMatrix == null)
                {
                    penToInkTranformMatrix = new Matrix();
                    penToInkTranformMatrix.Scale(2.1166666f, 2.1166666f);
                    penToInkTranformMatrix.Translate(4960.63f, 0);
                }
                return penToInkTranformMatrix;
            }
        }

        /// <summary>
        /// Walks page.Data in order, storing down and move points at their own index; each PENUP
        /// closes a stroke of the entries after the previous PENUP up to just before itself, so the
        /// up entry's own coordinates are excluded. Example: down, move, move, up at indices 0-3
        /// give a three-point stroke of entries 0-2, and start becomes 3. Points after the last
        /// PENUP are dropped, and each stroke gets width 20 before it is transformed.
        /// </summary>
        internal static Microsoft.Ink.Strokes CreateInkStrokes(Microsoft.Ink.Ink ink, Note page)
        {
            Microsoft.Ink.Strokes strokes = ink.CreateStrokes();

            Point[] ps = new Point[page.Data.Count];

            int i = 0;
            int start = -1;

            Point[] points;
            Microsoft.Ink.Stroke stroke;

            foreach (PointState ts in page.Data)
            {
                if (ts.State == PENDOWN)
                {
                    ps[i].X = (int)ts.x;
                    ps[i].Y = (int)ts.y;
                }
                else if (ts.State == PENMOVE)
                {
                    ps[i].X = (int)ts.x;
                    ps[i].Y = (int)ts.y;
                }
                else if (ts.State == PENUP)
                {
                    points = new Point[i - start - 1];

                    Array.Copy(ps, start + 1, points, 0, i - start - 1);
                    stroke = ink.CreateStroke(points);
                    stroke.DrawingAttributes.Width = 20;

                    stroke.Transform(PenToInkTranformMatrix);

                    strokes.Add(stroke);

                    start = i;
                }

                i++;
            }

            return strokes;
        }

        /// <summary>
        /// Splits strokes the same way as CreateInkStrokes but keeps device units and fixed
        /// geometry defaults, with other offsets for PID 0x2c and a further X offset when that
        /// page's data is flipped.
        /// </summary>
        internal static RawStrokes GetRawStrokes(Note page)
        {
            RawStrokes rawStrokes = new RawStrokes();

            rawStrokes.DeviceAngle = 0;
            rawStrokes.DeviceOffsetX = 5000;
            rawStrokes.DeviceOffsetY = 0;
            rawStrokes.DPIx1000 = 1200 * 1000;

            //AMLM40の場合
            if ( page.PID == 0x2c )
            {
                rawStrokes.DeviceOffsetX = 5500;
                rawStrokes.DeviceOffsetY = -970;

                //Flipフラグの設定をしており、その後ダウンロードした場合のみ
                if (true == page.IsDataFlipped)
                {
                    rawStrokes.DeviceOffsetX = 4200;
                }
            }

            Point[] ps = new Point[page.Data.Count];

            int i = 0;
            int start = -1;

            RawStroke stroke;

            foreach (PointState ts in page.Data)
            {
                if (ts.State == PENDOWN)
                {
                    ps[i].X = (int)ts.x;
                    ps[i].Y = (int)ts.y;
                }
                else if (ts.State == PENMOVE)
                {
                    ps[i].X = (int)ts.x;
                    ps[i].Y = (int)ts.y;
                }
                else if (ts.State == PENUP)
                {
                    stroke = new RawStroke(i - start - 1);
                    Array.Copy(ps, start + 1, stroke.Points, 0, i - start - 1);

                    // Strokes with fewer than two points are left out, such as the empty one
                    // produced by two PENUP entries in a row.
                    if (stroke.Points.Length > 1)
                    {
                        rawStrokes.Items.Add(stroke);
                    }
                    start = i;
                }
                i++;
            }

            return rawStrokes;
        }

        /// <summary>
        /// Trims trailing zero bytes from the saved data, then decodes everything after the first
        /// seven bytes as UTF-8. Example: 100 bytes whose last three are zero give datalength 97
        /// and decode bytes 7 to 96. With fewer than seven bytes before the trailing zeros, the
        /// count is negative and GetString throws.
        /// </summary>
        internal static void InkToBase64(Microsoft.Ink.Ink ink, ref string Text)
        {
            byte[] temp = ink.Save(PersistenceFormat.Base64InkSerializedFormat);

            int datalength = temp.Length - 1;
            for (; datalength >= 0; datalength--)
            {
                if (temp[datalength] != 0)
                {
                    break;
                }
            }
            datalength++;

            UTF8Encoding utf8enc = new UTF8Encoding();
            Text = utf8enc.GetString(temp, 7, datalength - 7);
        }

        /// <summary>
        /// Each byte becomes a space followed by two uppercase hex digits, so {0x0A, 0xFF} gives "
        /// 0A FF" with a leading space.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.AppendFormat(" {0:X2}", b);
            }
            return sb.ToString();
        }
        #endregion
    }

}
