using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Pegasus.Library;
using Pegasus.Library.Internal;

namespace Pegasus.Components
{
	[System.Drawing.ToolboxBitmap(@"P:\SolreNo\Toolbox.png")]
	public class PegasusPen : System.ComponentModel.Component,	IDisposable
	{
		#region Private Data

		private bool Disposing = false;
		private Device FDevice;
		private bool FEnabled = false;
		private bool FDownloading = false;

		private PenEventDelegate FOnPenDown;
		private PenEventDelegate FOnPenMove;
		private PenEventDelegate FOnPenUp;
		private PenEventDelegate FOnPenHover;
		private BatteryStatusDelegate FOnBatteryStatus;
		private System.EventHandler FOnConnect;
		private System.EventHandler FOnDisconnect;
		private System.EventHandler FOnLowSignal;
		private PenModeDelegate FOnPenModeChange;
		private PenButtonDelegate FOnPenButtonDown;
		private PenButtonDelegate FOnPenButtonUp;
		private System.EventHandler FOnDownloadStarted;
		private PenDownloadProgressDelegate FOnDownloadProgress;
		private PenDownloadCompletedDelegate FOnDownloadCompleted;
		private System.EventHandler FOnDetectStarted;
		private DetectCompletedDelegate FOnDetectCompleted;
		private RawDataReceivedDelegate FOnRawDataReceived;

		/// <summary>
		/// These defaults are read by StartDetect and passed to Core unchanged.
		/// </summary>
		private bool skipSerialPortDetection = true;
		private int initialComPort = -1;

		#endregion

		#region Constructors, Destructor

		/// <summary>
		/// The auto-property EnableActivityEvents starts as false, and DefaultValue(true) only
		/// guides the designer. Both constructors must set it explicitly.
		/// </summary>
		public PegasusPen()
		{
			InitializeComponent();

			// Backward compatible: Old code may not set this property.
			this.EnableActivityEvents = true;
		}

		public PegasusPen(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();

			// Backward compatible: Old code may not set this property.
			this.EnableActivityEvents = true;
		}

		~PegasusPen()
		{
			// Disposing stays false here, so finalization clears Device and raises OnDisconnect,
			// with the handlers running on the finalizer thread.
			this.Enabled = false;
		}

		/// <summary>
		/// Only calls made through the IDisposable interface reach this method, a using block for
		/// example. The public Dispose inherited from Component goes to Dispose(bool), which also
		/// clears Enabled.
		/// </summary>
		void IDisposable.Dispose()
		{
			// This must be set before Enabled is cleared, or the setter would raise OnDisconnect
			// during disposal.
			Disposing = true;
			this.Enabled = false;
		}
		#endregion

		#region Properties
		[ReadOnly(true)]
		[Browsable(false)]
		public Device  Device	// The tablet device instance.
		{
			get
			{
				return FDevice;
			}
		}

		[DefaultValue(true)]
		[Browsable(true)]
		public bool SkipSerialPortDetection
		{
			get
			{
				return skipSerialPortDetection;
			}
			set
			{
				skipSerialPortDetection = value;
			}
		}

		public int InitialComPort
		{
			get
			{
				return initialComPort;
			}
			set
			{
				initialComPort = value;
			}
		}

		/// <summary>
		/// Set the Enabled property to true to enable the component.
		/// This will start the device detection process.
		/// </summary>
		[Browsable(false)]	// This member will be hidden from Visual Studio
		public bool Enabled
		{
			get
			{
				return FEnabled;
			}
			set
			{
				// Nothing happens when the value is unchanged or in design mode. Setting Enabled
				// in the designer never registers with Core or starts detection, and repeated sets
				// of true never register twice.
				if ((FEnabled != value) && !DesignMode)
				{
					FEnabled = value;
					if (value)
					{
						Core.RegisterComponent(this);
						// When Core already reports a pen, Device is created here and no detection
						// starts. Otherwise Device stays null until DoConnect runs.
						if (Core.IsPenConnected())
						{
							FDevice = new Device();
						}
						else
						{
							this.StartDetect();
						}
					}
					else
					{
						// Unregistering comes first. DoDisconnect then clears Device and raises
						// OnDisconnect, except inside IDisposable.Dispose. There Disposing is set,
						// so no handler runs and Device is left as it was.
						Core.UnRegisterComponent(this);
						if (!Disposing)
							DoDisconnect(this, new EventArgs());
					}

				}
			}
		}

		/// <summary>
		/// If the EnableActivityEvents property is false, don't fire off pen events.
		/// </summary>
		[Browsable(false)]	// This member will be hidden from Visual Studio
		[DefaultValue(true)]
		public bool EnableActivityEvents { get; set; }

		[ReadOnly(true)]
		[Browsable(false)]	// This member will be hidden from Visual Studio
		public bool Connected
		{
			get
			{
				// Design mode always reports false, whatever the fields hold.
				if (this.DesignMode)
					return false;

				if (!Enabled)
					return false;

				// Device is set by DoConnect or by enabling while a pen is already connected, and
				// it is cleared by DoDisconnect.
				return (FDevice != null);
			}
		}

		[ReadOnly(true)]
		[Browsable(false)]	// This member will be hidden from Visual Studio
		public bool Detecting
		{
			get
			{
				if (this.DesignMode)
					return false;

				// Detection state is held by Core, not by this instance, so it does not depend on
				// Enabled.
				return Core.IsDetectionInProgress();
			}
		}

		/// <summary>
		// Read only property. The transform matrix used to traslate the pen coordidates to the ink coordinates
		// The matrix is provided in case the host application wants to use it to transform other objects.
		/// </summary>
		[ReadOnly(true)]
		[Browsable(false)]	// This member will be hidden from Visual Studio
		public System.Drawing.Drawing2D.Matrix PenToInkTransformMatrix
		{
			get
			{
				return Core.PenToInkTranformMatrix;
			}
		}

		/// <summary>
		/// Check if pen is currently downloading
		/// </summary>
		public bool Downloading
		{
			get
			{
				return FDownloading;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Checks if the pen device is currently connected.
		/// </summary>
		/// <returns>true if pen device is connected, otherwise false.
		/// </returns>
		public bool IsPenConnected()
		{
			if (!Enabled)
				return false;

			// Returns false when disabled, even if Core reports a pen.
			return Core.IsPenConnected();
		}

		public int GetNumberOfNotes()
		{	
			return Core.PenDevice.GetNumberOfNotes();
		}

		public byte[] DownloadNote(int NoteNumber)
		{
			return null;
		}

		/// <summary>
		/// Downloads all notes to a Notebook object.
		/// </summary>
		/// <returns>A Notebook instance.</returns>
		public Notebook Download()
		{
			// Runs synchronously and neither sets nor clears Downloading.
			return Core.DownloadSync(this);
		}

		/// <summary>
		/// Asynchronous download of all notes.  
		/// </summary>
		public void StartDownload()
		{
			// This is set before Core.StartDownload so that a DoDownloadCompleted raised during
			// that call still leaves the flag false. Only DoDownloadCompleted clears it.
			// StopDownload and Download leave it as it is.
			FDownloading = true;
			Core.StartDownload(this);
		}

		/// <summary>
		/// Stops download.
		/// </summary>
		public void StopDownload()
		{
			Core.StopDownload();
		}

		/// <summary>
		/// Indicates if the pen has notes.
		/// </summary>
		public bool Downloaded
		{
			get
			{
				return Core.Downloaded;
			}
		}

		/// <summary>
		/// Get or set the saved state of the pen.
		/// </summary>
		public bool Saved
		{
			get
			{
				return Core.Saved;
			}

			set
			{
				Core.Saved = value;
			}
		}

		/// <summary>
		/// Erases all notes.
		/// </summary>
		public bool Erase()
		{
			// Returns exactly the result of Core.Erase.
			if (!Core.Erase())
				return false;

			return true;
		}

		/// <summary>
		/// Checks for pen device.
		/// </summary>
		/// <returns>Starts detecting if there is a tablet device connected.</returns>
		public void StartDetect()
		{
			// The call is skipped while Core reports detection in progress, so a second call never
			// starts overlapping detection. SkipSerialPortDetection and InitialComPort are read at
			// this moment, and later changes apply only to the next detection.
			if (!Detecting)
				Core.StartDetect(this, SkipSerialPortDetection, InitialComPort);
		}

		/// <summary>
		/// Sets the calibration values as a matrix from Point arrays.
		/// </summary>
		/// <param name="PenCoordinates">Pen X and Y coordinates.</param>
		/// <param name="TabletCoordinates">Tablet X and Y coordinates.</param>
		public void SetCalibration(Point[]PenCoordinates, Point[] TabletCoordinates)
		{
			// Does nothing when Core has no PenDevice, and the calibration is not kept for a later
			// connection.
			if (Core.PenDevice != null)
				Core.PenDevice.SetCalibration(PenCoordinates, TabletCoordinates);
		}

		/// <summary>
		/// Sets the calibration values as a matrix.
		/// </summary>
		/// <param name="ScaleX">X scale factor.</param>
		/// <param name="OffsetX">X offset.</param>
		/// <param name="ScaleY">Y scale factor.</param>
		/// <param name="OffsetY">Y offset.</param>
		/// <param name="Cos_α">Cosine of rotation angle.</param>
		/// <param name="Sin_α">Sine of rotation angle.</param>
		public void SetCalibration(int ScaleX, int OffsetX, int ScaleY, int OffsetY, int Cos_α, int Sin_α)
		{
			IPenDevice dev = Core.PenDevice;
			if (Core.PenDevice != null)
				Core.PenDevice.SetCalibration(ScaleX, OffsetX, ScaleY, OffsetY, Cos_α, Sin_α);
		}

		/// <summary>
		/// Sets the calibration values from a matrix.
		/// </summary>
		/// <param name="TransformMatrix">Transform matrix with calibration data.</param>
		/// 
		public void SetCalibration(System.Drawing.Drawing2D.Matrix TransformMatrix)
		{
			if (Core.PenDevice != null)
				Core.PenDevice.SetCalibration(TransformMatrix);
		}

		/// <summary>
		/// Tests the transformation of pen coordinates to tablet coordinates.
		/// </summary>
		/// <param name="X">Pen X coordinate.</param>
		/// <param name="Y">Pen Y coordinate.</param>
		/// <returns>A tablet point calculated from the pen point.</returns>
		public Point TestPenToTablet(int X, int Y)
		{
			if (Core.PenDevice != null)
				return Core.PenDevice.TestPenToTablet(X, Y);
			// With no PenDevice the result is Point(0,0), which cannot be told apart from a real
			// transform that lands on the origin.
			return new Point();
		}

		/// <summary>
		/// Sends the Windows OS Operating system Version number, 
		/// this should be sent after the device is connected.
		/// New devices starting from firmware version 2.0.18 send and expect to receive the operating system
		/// version after connection. If the device does not receive anything, the old device operation continues, 
		/// which should work with new devices, access is missing the new version number reading.  
		/// By supplying the version number new version number can be read from the device.
		/// </summary>
		/// <param name="osVersion">Version nummera value from the OperatingSystem.OSVersion property.</param>
		[Description("Send Windows OS version to device")]
		public void SendOSCommand(byte osVersion)
		{
			if (Core.PenDevice != null)
				Core.PenDevice.SendOSCommand(osVersion);
		}

		/// <summary>
		/// Send command to device to start disconnection procedure.  This should be sent before the device is disconnected.
		/// New devices starting from firmware version 2.0.18 need to have this command sent to them, when
		/// the program qsing the device is going off line.  The device can also disconnect by turning off power, etc.
		/// This command is not necessarily required with all applications.
		/// </summary>
		[Description("Send disconnect command to device")]
		public void DisconnectDevice()
		{
			if (Core.PenDevice != null)
				Core.PenDevice.DisconnectDevice();
		}

		#endregion

		#region Events

		/// <summary>
		/// Synchronized makes every add and remove in this region lock on this instance, so
		/// concurrent subscriptions on one component do not lose handlers.
		/// </summary>
		public event PenEventDelegate OnPenDown
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnPenDown += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnPenDown -= value; }
		}

		public event PenEventDelegate OnPenMove
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnPenMove += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnPenMove -= value; }
		}

		public event PenEventDelegate OnPenUp
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnPenUp += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnPenUp -= value; }
		}

		public event PenEventDelegate OnPenHover
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnPenHover += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnPenHover -= value; }
		}

		public event BatteryStatusDelegate OnBatteryStatus
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnBatteryStatus += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnBatteryStatus -= value; }
		}

		public event System.EventHandler OnConnect
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnConnect += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnConnect -= value; }
		}

		public event System.EventHandler OnDisconnect
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnDisconnect += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnDisconnect -= value; }
		}

		public event System.EventHandler OnLowSignal
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnLowSignal += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnLowSignal -= value; }
		}

		public event PenModeDelegate OnPenModeChange
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnPenModeChange += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnPenModeChange -= value; }
		}

		public event PenButtonDelegate OnPenButtonDown
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnPenButtonDown += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnPenButtonDown -= value; }
		}

		public event PenButtonDelegate OnPenButtonUp
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnPenButtonUp += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnPenButtonUp -= value; }
		}

		public event System.EventHandler OnDownloadStarted
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnDownloadStarted += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnDownloadStarted -= value; }
		}

		public event PenDownloadProgressDelegate OnDownloadProgress
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnDownloadProgress += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnDownloadProgress -= value; }
		}

		public event PenDownloadCompletedDelegate OnDownloadCompleted
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnDownloadCompleted += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnDownloadCompleted -= value; }
		}

		public event System.EventHandler OnDetectStarted
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnDetectStarted += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnDetectStarted -= value; }
		}

		public event DetectCompletedDelegate OnDetectCompleted
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnDetectCompleted += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnDetectCompleted -= value; }
		}

		// Raw notification of OEM data
		public event RawDataReceivedDelegate OnRawDataReceived
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.FOnRawDataReceived += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.FOnRawDataReceived -= value; }
		}
        #endregion

        #region Event Callback Methods 
        internal void DoPenDown(object source, PenEventArgs e) 
		{
			if (FOnPenDown != null) 
			{
				// Pen activity events are dropped, not queued, while EnableActivityEvents is
				// false.
				if (EnableActivityEvents)
					FOnPenDown(source, e);
			}
		}

		internal void DoPenMove(object source, PenEventArgs e) 
		{
			if (FOnPenMove != null)
			{
				if (EnableActivityEvents)
					FOnPenMove(source, e);
			}
		}
		
		internal void DoPenUp(object source, PenEventArgs e) 
		{
			if (FOnPenUp != null) 
			{
				if (EnableActivityEvents)
					FOnPenUp(source, e);
			}
		}
		
		internal void DoPenHover(object source, PenEventArgs e) 
		{
			if (FOnPenHover != null) 
			{
				if (EnableActivityEvents)
					FOnPenHover(source, e);
			}
		}

		internal void DoBatteryStatus(object source, BatteryStatusEventArgs e) 
		{
			// Battery, connection, signal, download, detect and raw-data events are raised
			// whatever the values of EnableActivityEvents and Device.
			if (FOnBatteryStatus != null) FOnBatteryStatus(source, e);
		}

		internal void DoConnect(object source, System.EventArgs e) 
		{
			// Device is assigned before OnConnect, so while Enabled is true the handlers already
			// see Connected as true.
			FDevice = new Device();

			if (FOnConnect != null) 
			FOnConnect(source, e);
		}

		internal void DoDisconnect(object source, System.EventArgs e) 
		{
			// Device is cleared before OnDisconnect, so handlers see Connected as false.
			FDevice = null;

			if (FOnDisconnect != null) 
			FOnDisconnect(source, e);
		}

		internal void DoLowSignal(object source, System.EventArgs e) 
		{
			if (FOnLowSignal != null) 
			FOnLowSignal(source, e);
		}

		internal void DoPenModeChange(object source, PenModeEventArgs e) 
		{
			if (FOnPenModeChange != null) 
			{
				// Mode changes need a Device but ignore EnableActivityEvents.
				if (Device != null) FOnPenModeChange(source, e);
			}
		}

		internal void DoPenButtonDown(object source, PenEventArgs e) 
		{
			if (FOnPenButtonDown != null) 
			{
				// Button events need both a Device and EnableActivityEvents.
				if (Device != null) 
				{
					if (EnableActivityEvents)
						FOnPenButtonDown(source, e);
				}
			}
		}
		
		internal void DoPenButtonUp(object source, PenEventArgs e) 
		{
			if (FOnPenButtonUp != null) 
			{
				if (Device != null) 
				{
					if (EnableActivityEvents)
						FOnPenButtonUp(source, e);
				}
			}
		}
		
		internal void DoDownloadStarted(object source, System.EventArgs e) 
		{
			if (FOnDownloadStarted != null) 
			FOnDownloadStarted(source, e);
		}

		internal void DoDownloadProgress(object source, PenDownloadProgressEventArgs e) 
		{
			if (FOnDownloadProgress != null) 
			FOnDownloadProgress(source, e);
		}

		internal void DoDownloadCompleted(object source, PenDownloadCompletedEventArgs e) 
		{
			// The flag is cleared before the handlers run, so a handler that checks Downloading
			// sees the download as finished.
			FDownloading = false;
			if (FOnDownloadCompleted != null) 
			{
				FOnDownloadCompleted(source, e);
			}
		}

		internal void DoDetectStarted(object source, System.EventArgs e) 
		{
			if (FOnDetectStarted != null) 
			FOnDetectStarted(source, e);
		}	

		internal void DoDetectCompleted(object source, DetectCompletedEventArgs e) 
		{
			if (FOnDetectCompleted != null) 
			{
				FOnDetectCompleted(source, e);
			}
		}

		internal void DoRawDataReceived(object source, RawDataEventArgs e) 
		{
			if (FOnRawDataReceived != null) 
				FOnRawDataReceived(source,e);
		}
		#endregion

		#region Private Methods
		private void CheckEnabled()
		{
			// Throws only when not disposing, because disposal disables the component.
			if (!Disposing)
				if (!Enabled) throw new PegasusPenException("Component is not Enabled. Set the Enabled property to true.");
		}
		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Disposes the designer container. When disposing, it also clears Enabled, which
		/// unregisters from Core.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Disposing = true;
				this.Enabled = false;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
