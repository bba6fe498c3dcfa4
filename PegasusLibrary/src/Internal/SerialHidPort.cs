/*
 * Tracks at most one serial device. CheckDevicePresent first rechecks the device it already holds,
 * and otherwise probes the requested COM port: it opens the port at fixed settings, wraps it in a
 * new SpecifiedSerialDevice and keeps that device only if it answers. The SpecifiedDevice setter
 * raises the arrived or removed event as the held device goes between none and some. The one
 * SerialPort field is shared by probing and the held device.
 */
using System;
using System.Security.Permissions;
using System.Security.Policy;
using Microsoft.Win32.SafeHandles;
using System.Windows.Forms;
using System.IO.Ports;

using Pegasus.Library;

namespace Pegasus.Library.Internal
{
    class SerialHidPort
    {
        SpecifiedSerialDevice specified_device;
        internal SpecifiedSerialDevice SpecifiedDevice
        {
            get { return specified_device; }
            set
            {
                // Only changes between no device and a device do anything; setting a device while
                // one is held, or null while none is held, changes nothing.
                if (specified_device == null && value != null)
                {
                    if (OnSpecifiedDeviceArrived != null)
                    {
                        specified_device = value;
                        OnSpecifiedDeviceArrived(this, EventArgs.Empty);
                    }
                }
                else if (specified_device != null && value == null)
                {
                    try
                    {
                        // A failure to close is ignored so that removal still goes ahead.
                        SerialPort.Close();
                    }
                    catch (Exception) { }
                    
                    if (OnSpecifiedDeviceRemoved != null)
                    {
                        specified_device.Dispose();
                        specified_device = null;
                        OnSpecifiedDeviceRemoved(this, EventArgs.Empty);
                    }
                }
            }
        }

        
        public event EventHandler OnSpecifiedDeviceArrived;
        public event EventHandler OnSpecifiedDeviceRemoved; 
        
        #region private implementation

        bool OpenSerialPort(int portNumber)
        {
            if (SerialPort.IsOpen)
            {
                SerialPort.Close();
            }

            // Each probe gets a fresh SerialPort instance, and the field now points to it.
            SerialPort = new SerialPort();

            SerialPort.StopBits = StopBits.One;
            SerialPort.BaudRate = 38400;
            SerialPort.DataBits = 8;
            SerialPort.Parity = Parity.None;
            SerialPort.RtsEnable = true;
            SerialPort.DtrEnable = true;
            SerialPort.ReceivedBytesThreshold = 1;
            SerialPort.WriteTimeout = 500;

            // For example, port number 3 gives the name "Com3".
            SerialPort.PortName = "Com" + portNumber.ToString();

            try
            {
                SerialPort.Open();
                return true;
            }
            catch (Exception)
            {
                // Any failure to open, such as a missing or busy port, gives false instead of
                // throwing.
                return false;
            }
        }
        #endregion

        #region memeber variables
        SerialPort SerialPort = new SerialPort();
        #endregion

        #region internal interface

        internal bool CheckDevicePresent(int portNumber)
        {
            if (SpecifiedDevice != null)
            {
                // If the held device still answers, no probe is made: for example, with a device
                // on port 3, asking about port 4 returns false.
                bool b = SpecifiedDevice.CheckDevicePresent();
                if (b)
                    return SpecifiedDevice.PortNumber == portNumber;
                else
                {
                    // The port number is read before clearing because the setter disposes the
                    // device. A device that has stopped answering is dropped, and only a different
                    // requested port goes on to be probed.
                    int port = SpecifiedDevice.PortNumber;
                    SpecifiedDevice = null;
                    if (port == portNumber)
                        return false;
                }
            }

            SpecifiedSerialDevice device = null;
            if (OpenSerialPort(portNumber))
            {
                device = new SpecifiedSerialDevice(SerialPort);
            }

            if (device != null)
            {
                if (device.CheckDevicePresent())
                {
                    SpecifiedDevice = device;
                }
                else
                {
                    device.Dispose();
                    device = null;
                }
            }

            // Closing here keeps a failed probe from leaving the COM port open.
            if (SpecifiedDevice == null && SerialPort.IsOpen)
            {
                SerialPort.Close();
            }

            return (SpecifiedDevice != null);
        }

        #endregion
    }
}
