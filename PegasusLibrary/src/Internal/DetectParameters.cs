namespace Pegasus.Library.Internal
{
	/// <summary>
	/// Contains parameters for the autodetect process.
	/// </summary>
	internal class DetectParameters
	{
		/// <summary>
		/// The serial port on which to attempt a connection with a serial tablet.
		/// </summary>
		public int InitialComPort;
		
		/// <summary>
		/// True to skip the com port detection step and continue with comm protocol detection.
		/// </summary>
		public bool SkipSerialPortDetection;
	}
}
