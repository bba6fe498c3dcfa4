/*
 * Wraps a Pegasus pen component for a MyInk pen and passes its connect, disconnect, stroke and
 * download-progress events on as this class's own events. Init subscribes the private handlers,
 * and Uninit or the finalizer removes them. DownLoads fetches the notebook into the shared
 * nNoteData field, which the download-completed handler also writes. GetNoteData then turns the
 * selected notes into RawPage objects, uses ModifyPoint to shift points and pad margins, and
 * releases the cached notebook. SetXYPosScale or SetXYPosScale2 must run before the pen-to-display
 * mapping methods, because the scale fields stay zero until then. A device-arrival message in
 * WndProc starts a thread that checks the USB list through WMI and then starts detection.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Management;
using System.Threading;
using Pegasus.Components;
using Pegasus.Library;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows;
using System.Collections.Generic;

namespace pelleTor
{
    //
    // 摘要:
    //     表示作业进度改变时信号的类
    public class ProgressChangeArgs : EventArgs
    {
        /// <summary>
        /// Copied from the Pegasus download progress value, cast to unsigned, in
        /// pegasusPen_OnDownloadProgress.
        /// </summary>
        public UInt32 nProgress;
    }
    public class ConnectedChangeArgs : EventArgs
    {
        /// <summary>
        /// True when raised from the pen's connect handler and false when raised from its
        /// disconnect handler.
        /// </summary>
        public bool bIsConnected;
    }
    /// <summary>
    /// A single instance, pecGArgs, is reused for every forwarded pen event, so handlers should
    /// copy the fields they need rather than keep the object.
    /// </summary>
    public class PenEventChangeArgs : EventArgs
    {
        public WNBaseObject.WNBPointStatus pStatus;
        public System.Drawing.Point pPoint;
        /// <summary>
        /// Set to true only by hover events and to false only by pen-up events; pen-down and move
        /// events leave the previous value as it was.
        /// </summary>
        public bool bISHover;
    }

    /// <summary>
    /// One downloaded note converted by GetNoteData: wPage holds the page size, margins and a new
    /// Guid, and wTrack holds the points moved into page coordinates.
    /// </summary>
    public class RawPage
    {
        public WNBaseObject.WNBPage wPage { get; set; }
        public WNBaseObject.WNBTrack wTrack { get; set; }
    }
    public class MyInkCS
    {
        /// <summary>
        /// Native declarations that register a window for device-interface notifications and that
        /// let WndProc recognise device-arrival messages.
        /// </summary>
        class Win32
        {
            [DllImport("user32.dll", SetLastError = true)]
            public static extern IntPtr RegisterDeviceNotification(
                IntPtr hRecipient,
                IntPtr NotificationFilter,
                int Flags);

            [DllImport("kernel32.dll")]
            public static extern int GetLastError();

            public const int WM_DEVICECHANGE = 0x0219;
            public const int DBT_DEVICEARRIVAL = 0x8000;
            public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

            public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
            public const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;

            public const Int32 DBT_DEVTYP_DEVICEINTERFACE = 5;
            public static Guid GUID_DEVINTERFACE_HID = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");
            public static Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

            /// <summary>
            /// Laid out sequentially so that Marshal.StructureToPtr can copy it into the filter
            /// buffer passed to RegisterDeviceNotification.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public class DEV_BROADCAST_DEVICEINTERFACE
            {
                public Int32 dbcc_size;
                public Int32 dbcc_devicetype;
                public Int32 dbcc_reserved;
                public Guid dbcc_classguid;
                public Int16 dbcc_name;
            }
        }
        /// <summary>
        /// Product ID that MyInkInUSBList compares with the PID parsed from WMI device strings;
        /// MyInkPIDIS91 compares the connected device against iMyInkPID instead.
        /// </summary>
        private const int iProductID = 0x0101;
        /// <summary>
        /// Display units per pen unit, set by SetXYPosScale or SetXYPosScale2; until one of them
        /// runs they are zero, and every mapped point falls on the region offset.
        /// </summary>
        private double dWScale, dHScale;
        /// <summary>
        /// Display offsets added after scaling in PenPointToBmpPoint.
        /// </summary>
        private double dPenRgnTop, dPenRgnLeft;

        //
        // 摘要:
        //     表示一个作业进度改变信号的消息处理方法。
        //
        // 参数:
        //   sender:
        //     抛出此信号的对象。
        //
        //   e:
        //     ProgressChangeArgs类对象
        public delegate void EventHandleProgressChange(object sender, ProgressChangeArgs e);
        //
        // 摘要:
        //     当笔作业进度改变时发出。
        public event EventHandleProgressChange OnProgressChange;		// 表示一个作业进度改变的事件信号。

        //
        // 摘要:
        //     表示连接状态改变信号的处理方法。
        //
        // 参数:
        //   sender:
        //     抛出此信号的对象。
        //
        //   e:
        //     ConnectedChangeArgs类对象
        public delegate void EventHandleConnectedChange(object sender, ConnectedChangeArgs e);
        //
        // 摘要:
        //     当笔的连接状态改变时发出。
        public event EventHandleConnectedChange OnConnectedChange;          // 表示一个连接状态改变的事件信号。

        //
        // 摘要:
        //     表示笔事件信号变化时的信号的处理方法。
        //
        // 参数:
        //   sender:
        //     抛出此信号的对象。
        //
        //   e:
        //     PenEventChangeArgs类对象
        public delegate void EventHandlePenEventChange(object sender, PenEventChangeArgs e);
        //
        // 摘要:
        //     当有笔事件发生时发出。
        public event EventHandlePenEventChange OnPenEventChange;          // 表示有笔事件发生的事件信号。

        //
        // 摘要:
        //     当MyInk笔被插拔时发出
        public event EventHandler OnReloadMyInk;          // 当MyInk笔被插拔时发出

        //
        // 摘要:
        //     为连接事件添加事件处理器
        //
        // 参数:
        //   bAdd       true表示添加， false表示移除
        //   delgatefunc 事件处理器
        public void SetConnectDelegate(bool bAdd, EventHandler delgatefunc)
        {
            // Subscribes directly on the Pegasus component, so the handler receives the
            // component's sender and plain EventArgs, not ConnectedChangeArgs.
            if (bAdd)
                pegasusPen.OnConnect += delgatefunc;
            else
                pegasusPen.OnConnect -= delgatefunc;
        }
        //
        // 摘要:
        //     为断开连接事件添加事件处理器
        //
        // 参数:
        //   bAdd       true表示添加， false表示移除
        //   delgatefunc 事件处理器
        public void SetDisconnectDelegate(bool bAdd, EventHandler delgatefunc)
        {
            if (bAdd)
                pegasusPen.OnDisconnect += delgatefunc;
            else
                pegasusPen.OnDisconnect -= delgatefunc;
        }

        //
        // 摘要:
        //     为MyInk笔被插拔事件添加事件处理器
        //
        // 参数:
        //   bAdd       true表示添加， false表示移除
        //   delgatefunc 事件处理器
        public void SetOnReloadMyInkDelegate(bool bAdd, EventHandler delgatefunc)
        {
            // Adding wraps the handler in a new EventHandler, but removing still finds it because
            // delegate equality compares the target and the method.
            if (bAdd)
                OnReloadMyInk += new System.EventHandler(delgatefunc);
            else
                OnReloadMyInk -= delgatefunc;
        }

        public void SetPenMode()
        {
            // Any exception from the device is swallowed, so a failed mode change leaves the pen
            // in whatever mode it already had.
            try
            {
                // i counts retries and j caps them at 10; with one initial 80 ms sleep and up to
                // 10 more, the method can block the caller for about 880 ms.
                int i = 0, j = 10;
                if (this.pegasusPen != null)
                {
                    if (this.pegasusPen.Device != null)
                    {
                        this.pegasusPen.Device.PenMode = Pegasus.Library.PenMode.Download;
                        this.pegasusPen.Device.TabletMode = false;

                        Thread.Sleep(80);

                        // The loop ends as soon as the device reports TabletMode false, or after j
                        // attempts to clear it.
                        while (pegasusPen.Device.TabletMode)
                        {
                            pegasusPen.Device.TabletMode = false;
                            Thread.Sleep(80);
                            i++;
                            if (i >= j)
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        //
        // 摘要:
        //     当前连接的笔是否是MyInk笔
        //
        // 返回值:
        //     true 连接的笔是MyInk,  false 当前未连接笔或是连接的不是MyInk
        private bool MyInkPIDIS91()
        {
            // Callers must make sure pegasusPen is not null; MyInkIsConnected checks this before
            // calling.
            if (this.pegasusPen.Device != null)
            {
                UInt32 pID = this.pegasusPen.Device.ProductID;
                if (pID == iMyInkPID)
                    return true;
                else
                    return false;
            }
            return false;
        }

        //
        // 摘要:
        //     当前是否连接MyInk笔
        //
        // 返回值:
        //     true  已连接， false   未连接
        public bool MyInkIsConnected()
        {
            // Returns true only when the component exists, reports a connected pen, and that pen's
            // ProductID equals iMyInkPID.
            if (this.pegasusPen != null)
            {
                if (pegasusPen.IsPenConnected())
                {
                    if (MyInkPIDIS91())
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }
        //
        // 摘要:
        //     下载MyInk笔中所选择的页面
        //
        // 参数:
        //   Selected 选择页面列表数组
        //
        // 返回值:
        //    null或是是MyInk笔内数据
        public List<RawPage> DownLoads(bool[] Selected)
        {
            // Returns null when no pen is connected or when the download throws; the exception is
            // not passed on.
            List<RawPage> wNb = null;
            if (this.pegasusPen.IsPenConnected())
            {
                // The count returned here is discarded, and GetNoteData takes its page count from
                // the downloaded notebook instead.
                this.pegasusPen.GetNumberOfNotes();
                try
                {
                    // Replaces the shared nNoteData, which pegasusPen_OnDownloadCompleted also
                    // writes; GetNoteData reads this field and then clears it.
                    this.nNoteData = this.pegasusPen.Download();
                    // Selected is indexed by note position. An array shorter than the notebook
                    // throws inside GetNoteData, which catches the exception and returns null.
                    wNb = this.GetNoteData(Selected);
                }
                catch
                {
                    wNb = null;
                }
            }
            else
                wNb = null;

            return wNb;
        }
        //
        // 摘要:
        //     获取MyInk显示可做划线区域的宽度与高度
        //
        // 参数:
        //   &uWidth    MyInk显示可做划线区域的宽度
        //   &uHeight   MyInk显示可做划线区域的高度
        public static void GetRgnWidthHeight(ref ushort uWidth, ref ushort uHeight)
        {
            // Fixed values, separate from the dRgn constants that the rest of the class uses for
            // the drawing region.
            uWidth = 5000;
            uHeight = 7072;
        }
        //
        // 摘要:
        //     获取MyInk输出的可选取的划线区域矩形与宽度高度
        //
        // 参数:
        //   &dLeft    输出区域矩形的左边位置xmin
        //   &dTop     输出区域矩形的上边位置ymin
        //   &dRight   输出区域矩形的右边位置xmax
        //   &dBottom  输出区域矩形的下边ymax
        //   &dWidth   输出区域矩形的宽度(右-左)
        //   &dHeight  输出区域矩形的高度(下-上)
        public static void GetInkVaildRgn(ref double dLeft, ref double dTop, ref double dRight, ref double dBottom, ref double dWidth, ref double dHeight)
        {
            // Copies the fixed pen-coordinate region: left -5000, top 0, right 5000, bottom 14145,
            // which gives width 10000 and height 14145.
            dLeft = (double)dRgnLeft;
            dTop = (double)dRgnTop;
            dRight = (double)dRgnRight;
            dBottom = (double)dRgnBottom;
            dWidth = (double)dRgnWidth;
            dHeight = (double)dRgnHeight;
        }

        public static void GetInkVaildRgn(out double dWidth, out double dHeight)
        {
            // Returns the same width and height as the six-value overload, through out parameters
            // so callers need not initialise them.
            dWidth = (double)dRgnWidth;
            dHeight = (double)dRgnHeight;
        }

        //
        // 摘要:
        //     读取MyInk中存储的页面总数
        //
        // 返回值:
        //    MyInk笔中存储的总页数
        public int GetPageNumber()
        {
            try
            {
                // Any exception, including one from a null pegasusPen, makes the page count 0.
                return this.pegasusPen.GetNumberOfNotes();
            }
            catch
            {
                return 0;
            }
        }

        //
        // 摘要:
        //     擦除MyInk内的所有存储的页面数据
        //
        // 返回值:
        //    true  成功擦除所有内容， false 擦除失败
        public bool EraseMyInkAllPage()
        {
            if (this.pegasusPen != null)
            {
                try
                {
                    // Erase is skipped when the pen holds no notes, and the method reports
                    // success, so an empty pen counts as erased.
                    if (this.pegasusPen.GetNumberOfNotes() > 0)
                    {
                        bool flag = this.pegasusPen.Erase();
                        // After erasing, SetPenMode puts the pen back into Download mode with
                        // tablet mode off.
                        SetPenMode();
                        return flag;
                    }
                    else
                        return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        //
        // 摘要:
        //     开始自动检测笔
        public void Detect()
        {
            // The detection result reaches pegasusPen_OnDetectCompleted only after Init has
            // subscribed it; that handler stores the detected port.
            this.pegasusPen.StartDetect();
        }

        //
        // 摘要:
        //     构造函数
        public MyInkCS()
        {
            // The pen component is owned by components, and no events are subscribed until Init is
            // called.
            this.hGWnd = IntPtr.Zero;
            this.components = new System.ComponentModel.Container();
            this.pegasusPen = new Pegasus.Components.PegasusPen(this.components);
            this.pegasusPen.Enabled = true;

            // Created once and overwritten for each pen event forwarded by the four pen handlers.
            this.pecGArgs = new PenEventChangeArgs();
        }
        //
        // 摘要:
        //     析构函数
        ~MyInkCS()
        {
            // Runs on the finalizer thread: Uninit unsubscribes the handlers and disables the pen,
            // then the cached notebook is released.
            this.Uninit();
            this.DeletenNoteData();
        }
        private void DeletenNoteData()
        {
            // Clears each note's point list and nulls its slot, then empties the list and drops
            // the notebook; any exception is ignored.
            if (this.nNoteData != null)
            {
                try
                {
                    int k = this.nNoteData.Notes.Count;
                    for (int i = 0; i < this.nNoteData.Notes.Count; i++)
                    {
                        this.nNoteData.Notes[i].Data.Clear();
                        this.nNoteData.Notes[i] = null;
                    }
                    this.nNoteData.Notes.Clear();
                    this.nNoteData = null;
                }
                catch
                {
                    ;
                }
            }
        }

        //
        // 摘要:
        //     读取MyInk的划线外边框区域[出本软件确定的，这一区域有些划线的情况应过滤掉。]数据，单位：MyInk坐标
        //
        // 返回值:
        //     MyInk划线外边框区域[MyInk坐标]
        public static uint GetDefaultInkMargin()
        {
            // 500 pen units, applied to all four margins of every converted page and used by
            // ModifyPoint as the inset boundary.
            return uMargin;
        }
        //
        // 摘要:
        //     初始化自动检测
        public void Init()
        {
            // Must run before pen events reach this class. Every handler is added with +=, so
            // calling Init twice subscribes each handler twice.
            this.pegasusPen.Enabled = true;
            // Starts at -1; pegasusPen_OnDetectCompleted replaces it when a detection succeeds
            // with a port greater than 0.
            this.pegasusPen.InitialComPort = -1;
            this.pegasusPen.Saved = false;
            this.pegasusPen.OnPenDown += new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenDown);
            this.pegasusPen.OnPenMove += new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenMove);
            this.pegasusPen.OnPenUp += new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenUp);
            this.pegasusPen.OnPenHover += new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenHover);
            this.pegasusPen.OnBatteryStatus += new Pegasus.Library.BatteryStatusDelegate(this.pegasusPen_OnBatteryStatus);
            this.pegasusPen.OnConnect += new System.EventHandler(this.pegasusPen_OnConnect);
            this.pegasusPen.OnDisconnect += new System.EventHandler(this.pegasusPen_OnDisconnect);
            this.pegasusPen.OnPenModeChange += new Pegasus.Library.PenModeDelegate(this.pegasusPen_OnPenModeChange);
            this.pegasusPen.OnDownloadProgress += new Pegasus.Library.PenDownloadProgressDelegate(this.pegasusPen_OnDownloadProgress);
            this.pegasusPen.OnDownloadCompleted += new Pegasus.Library.PenDownloadCompletedDelegate(this.pegasusPen_OnDownloadCompleted);
            this.pegasusPen.OnDetectCompleted += new Pegasus.Library.DetectCompletedDelegate(this.pegasusPen_OnDetectCompleted);
        }
        //
        // 摘要:
        //     停止自动检测
        public void Uninit()
        {
            // Removing through new delegate instances works because delegate equality compares the
            // target and the method; the pen is disabled last.
            this.pegasusPen.OnPenDown -= new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenDown);
            this.pegasusPen.OnPenMove -= new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenMove);
            this.pegasusPen.OnPenUp -= new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenUp);
            this.pegasusPen.OnPenHover -= new Pegasus.Library.PenEventDelegate(this.pegasusPen_OnPenHover);
            this.pegasusPen.OnBatteryStatus -= new Pegasus.Library.BatteryStatusDelegate(this.pegasusPen_OnBatteryStatus);
            this.pegasusPen.OnConnect -= new System.EventHandler(this.pegasusPen_OnConnect);
            this.pegasusPen.OnDisconnect -= new System.EventHandler(this.pegasusPen_OnDisconnect);
            this.pegasusPen.OnPenModeChange -= new Pegasus.Library.PenModeDelegate(this.pegasusPen_OnPenModeChange);
            this.pegasusPen.OnDownloadProgress -= new Pegasus.Library.PenDownloadProgressDelegate(this.pegasusPen_OnDownloadProgress);
            this.pegasusPen.OnDownloadCompleted -= new Pegasus.Library.PenDownloadCompletedDelegate(this.pegasusPen_OnDownloadCompleted);
            this.pegasusPen.OnDetectCompleted -= new Pegasus.Library.DetectCompletedDelegate(this.pegasusPen_OnDetectCompleted);
            this.pegasusPen.Enabled = false;
        }

        private void pegasusPen_OnPenModeChange(object source, Pegasus.Library.PenModeEventArgs e)
        {
            // Whenever the device reports Normal mode it is set back to Download mode with tablet
            // mode off, the same settings SetPenMode applies but without its retry loop.
            if ((this.pegasusPen.Device != null) && (e.Mode == Pegasus.Library.PenMode.Normal))
            {
                this.pegasusPen.Device.PenMode = Pegasus.Library.PenMode.Download;
                this.pegasusPen.Device.TabletMode = false;
            }
        }
        private void pegasusPen_OnPenDown(object source, PenEventArgs e)
        {
            // Nothing is built or raised when no one is subscribed. Otherwise the shared pecGArgs
            // is overwritten before each raise, so handlers see only the latest event.
            if (this.OnPenEventChange != null)
            {
                this.pecGArgs.pStatus = WNBaseObject.WNBPointStatus.wPenDown;
                this.pecGArgs.pPoint = e.Location;
                this.OnPenEventChange(this, this.pecGArgs);
            }
        }
        private void pegasusPen_OnPenMove(object source, PenEventArgs e)
        {
            if (this.OnPenEventChange != null)
            {
                this.pecGArgs.pStatus = WNBaseObject.WNBPointStatus.wPenMove;
                this.pecGArgs.pPoint = e.Location;
                this.OnPenEventChange(this, this.pecGArgs);
            }
        }
        private void pegasusPen_OnPenUp(object source, PenEventArgs e)
        {
            if (this.OnPenEventChange != null)
            {
                this.pecGArgs.pStatus = WNBaseObject.WNBPointStatus.wPenUp;
                this.pecGArgs.pPoint = e.Location;
                // A real pen-up clears the hover flag that a hover event may have set.
                this.pecGArgs.bISHover = false;
                this.OnPenEventChange(this, this.pecGArgs);
            }
        }
        private void pegasusPen_OnPenHover(object source, PenEventArgs e)
        {
            if (this.OnPenEventChange != null)
            {
                // A hover is reported with status wPenUp and bISHover true, so subscribers can
                // tell it from a real pen-up only by that flag.
                this.pecGArgs.pStatus = WNBaseObject.WNBPointStatus.wPenUp;
                this.pecGArgs.pPoint = e.Location;
                this.pecGArgs.bISHover = true;
                this.OnPenEventChange(this, this.pecGArgs);
            }
        }

        private void pegasusPen_OnBatteryStatus(object source, Pegasus.Library.BatteryStatusEventArgs e)
        {
        }
        private void pegasusPen_OnConnect(object sender, System.EventArgs e)
        {
            // Unlike pen events, each connect creates a new arguments object.
            if (this.OnConnectedChange != null)
            {
                ConnectedChangeArgs args = new ConnectedChangeArgs();
                args.bIsConnected = true;
                OnConnectedChange(this, args);
            }
            // SetPenMode runs on every connect, whether or not anyone listens to
            // OnConnectedChange.
            this.SetPenMode();
        }
        private void pegasusPen_OnDisconnect(object sender, System.EventArgs e)
        {
            if (this.OnConnectedChange != null)
            {
                ConnectedChangeArgs args = new ConnectedChangeArgs();
                args.bIsConnected = false;
                this.OnConnectedChange(this, args);
            }
        }

        //
        // 摘要:
        //     停止下载MyInk中数据
        public void StopDownLoad()
        {
            this.pegasusPen.StopDownload();
        }
        private void pegasusPen_OnDownloadProgress(object source, Pegasus.Library.PenDownloadProgressEventArgs e)
        {
            if (this.OnProgressChange != null)
            {
                ProgressChangeArgs args = new ProgressChangeArgs();
                args.nProgress = (uint)e.Progress;
                this.OnProgressChange(this, args);
            }
        }
        private void pegasusPen_OnDownloadCompleted(object source, Pegasus.Library.PenDownloadCompletedEventArgs e)
        {
            // A cancelled or failed download clears nNoteData, so GetNoteData returns null
            // afterwards; a cancel also blocks the calling thread for one second.
            if (e.Cancelled)
            {
                this.nNoteData = null;
                System.Threading.Thread.Sleep(1000);
            }
            else if (e.Error != null)
            {
                this.nNoteData = null;
            }
            else
            {
                // A successful download stores the notebook and its page count for GetNoteData.
                this.nNoteData = e.Notebook;
                this.iPageCount = this.nNoteData.Notes.Count;
            }
        }
        private void pegasusPen_OnDetectCompleted(object source, Pegasus.Library.DetectCompletedEventArgs e)
        {
            // The port is stored as InitialComPort only when detection succeeds and reports a port
            // above zero.
            bool flag2 = e.Detected;
            if ((flag2 && (e.Port > 0)))
            this.pegasusPen.InitialComPort = e.Port;
        }
        //
        // 摘要:
        //     转换MyInk中数据为可识别的数据格式
        //
        // 参数:
        //   Selected   页面数据选择数组
        //
        // 返回值:
        //     可识别的数据格式
        public List<RawPage> GetNoteData(bool[] Selected)
        {
            // Turns each selected note into a RawPage. Pen states become WNB point statuses, and
            // the note's bounding box decides the page size and the point offset. Returns null
            // when there is no cached notebook, when it has no notes, or when any exception
            // occurs.
            List<RawPage> wNb = null;

            if (this.nNoteData != null)
            {
                try
                {
                    if (this.nNoteData.Notes.Count > 0)
                    {
                        // The bounding box starts inverted so that the first drawn point sets all
                        // four values. A note with no drawn points keeps it inverted, which passes
                        // the region test below and gets the fixed page size.
                        short x = Int16.MaxValue, y = Int16.MaxValue, x1 = Int16.MinValue, y1 = Int16.MinValue;

                        this.iPageCount = this.nNoteData.Notes.Count;

                        wNb = new List<RawPage>();
                        int nPointCount = 0;
                        short xx, yy;
                        RawPage wPage = null;
                        // nCurIndex counts only selected notes, so it indexes wNb while i indexes
                        // the notebook.
                        int nCurIndex = 0;
                        for (int i = 0; i < this.iPageCount; i++)
                        {
                            // Unselected notes produce no entry, so wNb can be shorter than the
                            // notebook.
                            if (Selected[i])
                            {
                                wPage = new RawPage();
                                wNb.Add(wPage);

                                wNb[nCurIndex].wPage = new WNBaseObject.WNBPage();
                                wNb[nCurIndex].wTrack = new WNBaseObject.WNBTrack();

                                // Each call gives every page a new Guid, so downloading the same
                                // note twice yields two different IDs.
                                wNb[nCurIndex].wPage.ID = Guid.NewGuid();

                                nPointCount = this.nNoteData.Notes[i].Data.Count;
                                x = Int16.MaxValue; y = Int16.MaxValue;
                                x1 = Int16.MinValue; y1 = Int16.MinValue;

                                for (int ii = 0; ii < (nPointCount - 1); ii++)
                                {
                                    // A point with State 3 becomes a (-1, -1) wPenUp marker; State
                                    // 1 becomes wPenDown and any other state wPenMove. Only drawn
                                    // points widen the bounding box.
                                    if (this.nNoteData.Notes[i].Data[ii].State != 3)
                                    {
                                        xx = this.nNoteData.Notes[i].Data[ii].x;
                                        yy = this.nNoteData.Notes[i].Data[ii].y;

                                        if (this.nNoteData.Notes[i].Data[ii].State == 1)
                                            wNb[nCurIndex].wTrack.points.AddPoint(xx, yy, WNBaseObject.WNBPointStatus.wPenDown);
                                        else
                                            wNb[nCurIndex].wTrack.points.AddPoint(xx, yy, WNBaseObject.WNBPointStatus.wPenMove);


                                        if (xx < x)
                                            x = xx;
                                        if (xx > x1)
                                            x1 = xx;
                                        if (yy < y)
                                            y = yy;
                                        if (yy > y1)
                                            y1 = yy;
                                    }
                                    else
                                        wNb[nCurIndex].wTrack.points.AddPoint(-1, -1, WNBaseObject.WNBPointStatus.wPenUp);
                                }
                                // Each track ends with a (-1, 0) wPenUp marker. ModifyPoint skips
                                // wPenUp points, so these markers are never shifted.
                                wNb[nCurIndex].wTrack.points.AddPoint(-1, 0, WNBaseObject.WNBPointStatus.wPenUp);

                                // When the stroke box lies inside x -5000..5000 and y 0..14145,
                                // the page takes the fixed 10000 x 14145 size and points shift
                                // only in x, by 5000, so x -5000 becomes 0.
                                if ((x >= dRgnLeft) && (x1 <= dRgnRight) && (y >= dRgnTop) && (y1 <= dRgnBottom))
                                {
                                    wNb[nCurIndex].wPage.Width = (uint)dRgnWidth;

                                    wNb[nCurIndex].wPage.Height = (uint)dRgnHeight;

                                    wNb[nCurIndex].wPage.MarginLeft = MyInkCS.uMargin;
                                    wNb[nCurIndex].wPage.MarginTop = MyInkCS.uMargin;
                                    wNb[nCurIndex].wPage.MarginRight = MyInkCS.uMargin;
                                    wNb[nCurIndex].wPage.MarginButtom = MyInkCS.uMargin;

                                    ModifyPoint(wNb[nCurIndex].wPage, wNb[nCurIndex].wTrack, Convert.ToInt16(MyInkCS.dRgnLeft), 0);
                                }
                                else
                                {
                                    // Outside the region the page is sized to the box, with the
                                    // fixed size as a floor. For example, a box from x 6000 to
                                    // 7000 gives width 1000, which the check below raises to
                                    // 10000.
                                    wNb[nCurIndex].wPage.Width = (uint)(x1 - x);
                                    wNb[nCurIndex].wPage.Height = (uint)(y1 - y);

                                    if (wNb[nCurIndex].wPage.Width < dRgnWidth)
                                        wNb[nCurIndex].wPage.Width = (uint)dRgnWidth;

                                    if (wNb[nCurIndex].wPage.Height < dRgnHeight)
                                        wNb[nCurIndex].wPage.Height = (uint)dRgnHeight;

                                    wNb[nCurIndex].wPage.MarginLeft = MyInkCS.uMargin;
                                    wNb[nCurIndex].wPage.MarginTop = MyInkCS.uMargin;
                                    wNb[nCurIndex].wPage.MarginRight = MyInkCS.uMargin;
                                    wNb[nCurIndex].wPage.MarginButtom = MyInkCS.uMargin;

                                    // Shifting by (x, y) moves the top-left corner of the box to
                                    // (0, 0).
                                    ModifyPoint(wNb[nCurIndex].wPage, wNb[nCurIndex].wTrack, x, y);
                                }

                                ++nCurIndex;
                            }
                        }
                        // The cached notebook is released after conversion, so a second call
                        // without a new download returns null.
                        this.DeletenNoteData();

                        return wNb;
                    }
                }
                catch (Exception e)
                {
                    // Any failure during conversion discards every page already built.
                    return null;
                }
            }
            return null;
        }
        //
        // 摘要:
        //     修正页面与划线数据
        //
        // 参数:
        //   wPage 页面数据
        //   wTrack 划线数据
        //
        //   sLeft: 左移量
        //   sTop: 上移量
        public void ModifyPoint(WNBaseObject.WNBPage wPage, WNBaseObject.WNBTrack wTrack, Int16 sLeft, Int16 sTop)
        {
            // Shifts drawn points by (sLeft, sTop). If they then fall inside the left or top
            // margin or past the inset right or bottom limit, it moves them inward and grows the
            // page by the overflow.
            int iCount = wTrack.points.Points.Count;
            WNBaseObject.WNBTrackPoints wPts = wTrack.points;

            // The inset right and bottom limits come from dRgnWidth and dRgnHeight, because points
            // are shifted to start at 0. With dRgnWidth = 10000 and uMargin = 500, iRight starts at 9500.
            int iLeft = (int)MyInkCS.uMargin, iTop = (int)MyInkCS.uMargin,
                iRight =(int)(MyInkCS.dRgnWidth - MyInkCS.uMargin),
                iButtom = (int)(MyInkCS.dRgnHeight - MyInkCS.uMargin);

            // mx1 and my1 are how far points must move right and down to clear the left and top
            // margins. MX2 and MY2 are how far points reach past the right and bottom limits. All
            // four are zero or positive, because each limit starts at its margin line.
            int mx1 = 0, my1 = 0, MX2 = 0, MY2 = 0;

            for (int i = 0; i < iCount; i++)
            {
                if (wPts.Points[i].ps != WNBaseObject.WNBPointStatus.wPenUp)
                {
                    // Only drawn points move; wPenUp markers keep their -1 coordinates.
                    wPts.Points[i].posX = wPts.Points[i].posX - sLeft;
                    wPts.Points[i].posY = wPts.Points[i].posY - sTop;

                    if (wPts.Points[i].posX < iLeft)
                        iLeft = wPts.Points[i].posX;
                    if (wPts.Points[i].posX > iRight)
                        iRight = wPts.Points[i].posX;
                    if (wPts.Points[i].posY < iTop)
                        iTop = wPts.Points[i].posY;
                    if (wPts.Points[i].posY > iButtom)
                        iButtom = wPts.Points[i].posY;
                }
            }
            // Example: points spanning x 0..10000 and y 0..14145 give mx1 = my1 = 500 and MX2 =
            // MY2 = 500, so points shift by (500, 500) and a 10000 x 14145 page becomes 11000 x
            // 15145.
            mx1 = (int)MyInkCS.uMargin - iLeft;
            my1 = (int)MyInkCS.uMargin - iTop;
            MX2 = iRight - (int)(MyInkCS.dRgnWidth - MyInkCS.uMargin);
            MY2 = iButtom - (int)(MyInkCS.dRgnHeight - MyInkCS.uMargin);

            // Each branch shifts only the axes that need it, but the size increase adds the
            // overflows of both axes.
            if ((mx1 != 0) && (my1 != 0))
            {
                for (int i = 0; i < iCount; i++)
                {
                    if (wPts.Points[i].ps != WNBaseObject.WNBPointStatus.wPenUp)
                    {
                        wPts.Points[i].posX = wPts.Points[i].posX + mx1;
                        wPts.Points[i].posY = wPts.Points[i].posY + my1;
                    }
                }
                // The page grows by mx1 + MX2 in width and my1 + MY2 in height.
                wPage.Width = wPage.Width + (uint)(mx1 + MX2);
                wPage.Height = wPage.Height + (uint)(my1 + MY2);
            }
            else
            {
                if ((mx1 != 0) && (my1 == 0))
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        if (wPts.Points[i].ps != WNBaseObject.WNBPointStatus.wPenUp)
                        {
                            wPts.Points[i].posX = wPts.Points[i].posX + mx1;
                        }
                    }
                    wPage.Width = wPage.Width + (uint)(mx1 + MX2);
                    wPage.Height = wPage.Height + (uint)(my1 + MY2);
                }
                else
                {
                    if ((mx1 == 0) && (my1 != 0))
                    {
                        for (int i = 0; i < iCount; i++)
                        {
                            if (wPts.Points[i].ps != WNBaseObject.WNBPointStatus.wPenUp)
                            {
                                wPts.Points[i].posY = wPts.Points[i].posY + my1;
                            }
                        }
                        wPage.Width = wPage.Width + (uint)(mx1 + MX2);
                        wPage.Height = wPage.Height + (uint)(my1 + MY2);
                    }
                }
            }
        }
        //
        // 摘要:
        //     将笔坐标转换为Myink显示坐标
        //
        // 参数:
        //   &pSrc  输入笔坐标 输出Myink显示坐标
        public void TransFormPoint(ref System.Drawing.Point pSrc)
        {
            // Halves both coordinates and adds 2700 to x, so pen (-5000, 1000) becomes (200, 500);
            // integer division truncates toward zero.
            pSrc.X = (pSrc.X / 2) + 2700;
            pSrc.Y = (pSrc.Y / 2);
        }
        //
        // 摘要:
        //     获取Myink上绘图区域的显示坐标
        //
        // 参数:
        //   &iRight  输出Myink上绘图区域右边位置
        //   &iBottom  输出Myink上绘图区域下边位置
        public void GetOnlineRightBottom(out int iRight, out int iBottom)
        {
            // After SetXYPosScale this returns about the window width and height passed to it;
            // after SetXYPosScale2 it returns 10000/11000 of that width and 14145/15145 of that
            // height.
            iRight = (int)(dRgnWidth * dWScale);
            iBottom = (int)(dRgnHeight * dHScale);
        }
        //
        // 摘要:
        //     将笔坐标映射至Myink显示坐标
        //
        // 参数:
        //   &penPoint  输入笔坐标，输出Myink显示坐标
        public void PenPointToBmpPoint(ref System.Drawing.Point penPoint)
        {
            double penX = penPoint.X;
            double penY = penPoint.Y;

            // Maps the region's left edge, -5000, to dPenRgnLeft. With dWScale 0.05 and
            // dPenRgnLeft 10, pen x 0 becomes (0 + 5000) * 0.05 + 10 = 260; the int cast
            // truncates.
            penX = (penX - dRgnLeft) * dWScale + dPenRgnLeft;
            penY = (penY - dRgnTop) * dHScale + dPenRgnTop;

            penPoint.X = (int)penX;
            penPoint.Y = (int)penY;
        }
        //
        // 摘要:
        //     将笔坐标映射至Myink显示坐标
        //
        // 参数:
        //   &penPoint  输入笔坐标，输出Myink显示坐标
        public void PenPointToBmpPoint(ref System.Drawing.PointF penPoint)
        {
            double penX = penPoint.X;
            double penY = penPoint.Y;

            // Same mapping as the Point overload, but the fractional part is kept.
            penX = (penX - dRgnLeft) * dWScale + dPenRgnLeft;
            penY = (penY - dRgnTop) * dHScale + dPenRgnTop;

            penPoint.X = (float)penX;
            penPoint.Y = (float)penY;
        }
        //
        // 摘要:
        //     设置映射缩放因子
        //
        // 参数:
        //   dWinWidth  Myink显示可划线区域宽度
        //   dWinHeight   Myink显示可划线区域高度
        //   dPenRgnTop   Myink显示可划线区域上边位置
        //   dPenRgnLeft  Myink显示可划线区域左边位置
        public void SetXYPosScale(double dWinWidth, double dWinHeight, double dPenRgnTop, double dPenRgnLeft)
        {
            // Scales are display units per pen unit over the fixed 10000 x 14145 region; for
            // example, a window 500 wide gives dWScale 0.05.
            dWScale = dWinWidth / dRgnWidth;
            dHScale = dWinHeight / dRgnHeight;
            this.dPenRgnTop = dPenRgnTop;
            this.dPenRgnLeft = dPenRgnLeft;
        }

        //
        // 摘要:
        //     设置映射缩放因子
        //
        // 参数:
        //   dWinWidth  Myink显示可划线区域宽度
        //   dWinHeight   Myink显示可划线区域高度
        //   dPenRgnTop   Myink显示可划线区域上边位置
        //   dPenRgnLeft  Myink显示可划线区域左边位置
        public void SetXYPosScale2(double dWinWidth, double dWinHeight, double dPenRgnTop, double dPenRgnLeft)
        {
            // Divides by the region size plus a 500 margin on each side, matching the 11000 x
            // 15145 page in ModifyPoint's example, so a padded page fills the window.
            dWScale = dWinWidth / (11000);
            dHScale = dWinHeight / (15145);//2*上下边界  2 * 500
            this.dPenRgnTop = dPenRgnTop;
            this.dPenRgnLeft = dPenRgnLeft;
        }
        //
        // 摘要:
        //     判断当前点是否在MyInk显示可划线区域内
        //
        // 参数:
        //   iXPos  输入显示x坐标点
        //   iYPos  输入显示y坐标点
        //
        // 返回值:
        //    true 在区域内， false

        public bool PointInRgn(int iXPos, int iYPos)
        {
            // Tests pen coordinates against the fixed region, inclusive at both ends: x
            // -5000..5000 and y 0..14145.
            if ((iXPos < dRgnLeft) || (iXPos > dRgnRight)) return false;
            if ((iYPos < dRgnTop) || (iYPos > dRgnBottom)) return false;

            return true;
        }
        //
        // 摘要:
        //     判断当前点是否在MyInk显示可划线区域内
        //
        // 参数:
        //   iXPos  输入显示x坐标点
        //   iYPos  输入显示y坐标点
        //
        // 返回值:
        //    true 在区域内， false

        public bool PointInRgn(double iXPos, double iYPos)
        {
            // Same inclusive test as the int overload, for fractional coordinates.
            if ((iXPos < dRgnLeft) || (iXPos > dRgnRight)) return false;
            if ((iYPos < dRgnTop) || (iYPos > dRgnBottom)) return false;

            return true;
        }

        //
        // 摘要:
        //     开始自动检测MyInk生并检测
        //
        // 参数:
        //   wThis 窗体句柄
        public void AutoDetectMyInk(Window wThis)
        {
        }

        /// <summary>
        /// Runs on the worker thread that WndProc starts. Detection starts only when WMI lists a
        /// USB device whose PID equals iProductID, and the window hook is removed only once the pen
        /// reports a MyInk connection.
        /// </summary>
        private void DetectMyInk()
        {
            if (MyInkInUSBList())
            {
                Detect();
                if (MyInkIsConnected())
                {
                    System.Windows.Interop.HwndSource.FromHwnd(hGWnd).RemoveHook((HwndSourceHook)hsGHook);
                }
            }
        }

        /// <summary>
        /// On WM_DEVICECHANGE with DBT_DEVICEARRIVAL it starts a thread named DetectMyInk, so the
        /// WMI query runs off the message loop. It never sets handled and always returns zero, so
        /// messages still reach other hooks.
        /// </summary>
        private IntPtr WndProc(System.IntPtr hwnd, int iMsg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (iMsg == Win32.WM_DEVICECHANGE)
                {
                    switch (wParam.ToInt32())
                    {
                        case Win32.DBT_DEVICEARRIVAL:
                            System.Threading.ThreadStart ts = new System.Threading.ThreadStart(DetectMyInk);
                            System.Threading.Thread TDetect = new System.Threading.Thread(ts);
                            TDetect.Name = "DetectMyInk";
                            TDetect.Start();
                            break;
                        case Win32.DBT_DEVICEREMOVECOMPLETE:
                            break;
                    }
                }

                return IntPtr.Zero;
            }
            catch
            {
                // An exception, for example from starting the thread, still returns zero.
                return IntPtr.Zero;
            }
        }
        //
        // 摘要:
        //     检测当前MyInk笔是否存在
        //
        // 返回值:
        //    true MyInk笔存在，false 不存在
        public bool MyInkInUSBList()
        {
            // Queries WMI's Win32_USBControllerDevice associations and searches each Dependent
            // reference for a VID_xxxx&PID_xxxx pattern; returns true on the first PID equal to
            // iProductID.
            ManagementObjectCollection devices;
            try
            {
                devices = (new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice")).Get();
                string deviceRegex = @"VID_[0-9|A-F]{4}&PID_[0-9|A-F]{4}";
                if (devices != null)
                {
                    foreach (ManagementObject device in devices)
                    {
                        string dependent = device["Dependent"] as string;
                        string deviceDesc = dependent.Split(new char[] { '=' })[1];
                        System.Text.RegularExpressions.Match usbMatch = System.Text.RegularExpressions.Regex.Match(deviceDesc, deviceRegex);
                        if (usbMatch.Success)
                        {
                            // Substring(4, 4) takes the four hex digits after VID_ and
                            // Substring(13, 4) those after &PID_; for example, VID_1234&PID_0101
                            // gives product 0x0101.
                            ushort usTemp = Convert.ToUInt16(usbMatch.Value.Substring(4, 4), 16);
                            ushort in_usProduct = Convert.ToUInt16(usbMatch.Value.Substring(13, 4), 16);
                            if (in_usProduct == iProductID)
                                return true;
                        }
                    }
                }
            }
            catch (ManagementException)
            {
                // A WMI failure counts as the pen being absent.
                return false;
            }
            return false;
        }
        //
        // 摘要:
        //     注册USB设备监听状态
        //
        // 返回值:
        //    true 注册成功，false  注册失败
        public bool RegisterHidNotification(ref IntPtr hWnd)
        {
            Win32.DEV_BROADCAST_DEVICEINTERFACE deviceInterface = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
            // dbcc_size must hold the marshalled size of the structure, or
            // RegisterDeviceNotification rejects the filter.
            Int32 nSize = Marshal.SizeOf(deviceInterface);
            deviceInterface.dbcc_size = nSize;
            deviceInterface.dbcc_devicetype = Win32.DBT_DEVTYP_DEVICEINTERFACE;
            deviceInterface.dbcc_reserved = 0;
            deviceInterface.dbcc_classguid = Win32.GUID_DEVINTERFACE_HID;
            deviceInterface.dbcc_name = 0;
            // The filter is copied into unmanaged memory because RegisterDeviceNotification takes
            // a pointer to it.
            IntPtr devicenotification = Marshal.AllocHGlobal(nSize);

            Marshal.StructureToPtr(deviceInterface, devicenotification, true);

            IntPtr hNotification = Win32.RegisterDeviceNotification(hWnd, devicenotification, Win32.DEVICE_NOTIFY_WINDOW_HANDLE);
            // Returns true when a notification handle comes back, meaning the window will receive
            // device messages for the HID interface class.
            if (hNotification != IntPtr.Zero)
            {
                return true;
            }
            return false;
        }

        private const uint iMyInkPID = 91;

        /// <summary>
        /// Fixed pen-coordinate region x -5000..5000 and y 0..14145; its width and height are right
        /// minus left and bottom minus top.
        /// </summary>
        private const double dRgnWidth = 10000.0;
        private const double dRgnHeight = 14145.0;
        private const double dRgnTop = 0.0;
        private const double dRgnLeft = -5000.0;
        private const double dRgnBottom = 14145.0;
        private const double dRgnRight = 5000.0;

        private const uint uMargin = 500;
        private IContainer components;
        private Pegasus.Components.PegasusPen pegasusPen;
        private IntPtr hGWnd;
        /// <summary>
        /// Last downloaded notebook, written by DownLoads and pegasusPen_OnDownloadCompleted and
        /// read then cleared by GetNoteData.
        /// </summary>
        private Notebook nNoteData;
        /// <summary>
        /// Note count of the last download, refreshed by GetNoteData before its loop.
        /// </summary>
        private int iPageCount;

        private PenEventChangeArgs pecGArgs;
        private Delegate hsGHook; // a Delegate, so that MyInkCS loads where WPF does not (Mono)
    }
}
