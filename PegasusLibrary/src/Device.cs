/*
 * Exposes the connected pen's settings and status as one object with no state of its own. Every
 * getter and setter forwards to static members of SPI.Core, so all Device instances see and change
 * the same device. Raw mode and command sending also require SPI.Core.PenDevice to be a
 * SpecifiedUSBDevice. Several obsolete properties pack values into 16-bit words or tenths, and the
 * private byte and word helpers split and join them.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using SPI = Pegasus.Library.Internal;

namespace Pegasus.Library
{
    [Description("Device is a class representing a collection of all runtime Pen peoperties. Some of the properties are read only. Some of the are internal device settings, which can be modified by changing the property value. The Device class is available only at runtime, after connecting to the device.")]
    public class Device
    {
        #region Clear Device ID
        /// <summary>
        /// Forwards straight to SPI.Core, without the connection check that SendCommand makes.
        /// </summary>
        public void ClearDeviceID()
        {
            SPI.Core.ClearDeviceID();
        }
        #endregion

        #region SendCommand (USB devices only)
        /// <summary>
        /// The checks run in order, so a missing device gives the not-connected message before the
        /// type test. Any non-USB device is rejected, and the command bytes are passed unchanged to
        /// SpecifiedUSBDevice.SendUSBCommand.
        /// </summary>
        public void SendCommand(byte[] Command)
        {
            if (SPI.Core.PenDevice == null)
                throw new PegasusPenException("Device is not connected.");

            if ((SPI.Core.PenDevice is SPI.SpecifiedUSBDevice) == false)
                throw new PegasusPenException("Only USB devices supports sending commands.");

            (SPI.Core.PenDevice as SPI.SpecifiedUSBDevice).SendUSBCommand(Command);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Hidden from property browsers and marked obsolete. The value is read from SPI.Core on
        /// every get, and the private setter does nothing.
        /// </summary>
        [ReadOnly(true),
        Category("Capabilities"),
        Browsable(false),
        Description("Returns true if the connected Pen device support Orientation feature.")]
        [Obsolete]
        public bool OrientationSupport
        {
            get
            {
                return SPI.Core.IsOrientationSupported();
            }
            private set { }
        }

        [ReadOnly(true),
        Category("Device Info"),
        Description("Gets the device battery status. Read Only.")]
        public BatteryStatus BatteryStatus
        {
            get
            {
                return SPI.Core.GetBatteryStatus();
            }
        }

        [ReadOnly(true),
        Category("Device Info"),
        Description("Get the port which the device is connected to. can be USB or COM number. Read Only.")]
        public string Port
        {
            get
            {
                // Reads the name from the PenDevice object that SPI.Core holds at the time of the
                // call.
                return SPI.Core.PenDevice.GetPortName();
            }
        }

        [Category("Device Settings"),
        Description("Indicates if Mouse Emulation is active or not. When Mouse Emulation is active, the Pen Device behaves like an additional mouse, in addition to its Pen functionality.")]
        public bool MouseEmulation
        {
            get
            {
                return SPI.Core.MouseEmulation;
            }
            set
            {
                // Assignment writes through to SPI.Core, so the change is seen by every Device
                // instance.
                SPI.Core.MouseEmulation = value;
            }
        }

        /// <summary>
        /// The masks keep each result within the target type, so Convert never throws here. For
        /// example, LowWord(0x12345678) is 0x5678 and HiWord gives 0x1234.
        /// </summary>
        private ushort LowWord(uint integer)
        {
            return Convert.ToUInt16(integer & 0xffff);
        }

        private ushort HiWord(uint integer)
        {
            return Convert.ToUInt16((integer >> 16) & 0xffff);
        }

        /// <summary>
        /// LowByte(0x0A05) is 0x05 and HiByte(0x0A05) is 0x0A.
        /// </summary>
        private byte LowByte(ushort integer)
        {
            return Convert.ToByte(integer & 0xff);
        }

        private byte HiByte(ushort integer)
        {
            return Convert.ToByte((integer >> 8) & 0xff);
        }

        /// <summary>
        /// Joins two bytes into a word with HiByte in bits 8-15, the inverse of LowByte and HiByte.
        /// For example, MakeWord(0x05, 0x0A) is 0x0A05.
        /// </summary>
        private ushort MakeWord(byte LowByte, byte HiByte)
        {
            ushort hi = Convert.ToUInt16(HiByte & 0xff);
            ushort wlow = Convert.ToUInt16(LowByte & 0xff);
            ushort hi2 = Convert.ToUInt16(hi << 8);
            return (ushort)(hi2 | wlow);
        }

        [ReadOnly(true)]
        [Category("Device Info")]
        [Description("Gets the device firmware version. Read Only.")]
        public string Firmware
        {
            get
            {
                string firmware = SPI.Core.GetFirmwareVersion();
                return firmware;
            }
        }

        [Category("Device Settings"),
        Description("Gets or Sets the device ID - A uniqe integer number, identifying the device.")]
        public int DeviceID
        {
            get
            {
                return SPI.Core.GetDeviceID();
            }
            set
            {
                SPI.Core.SetDeviceID(value);
            }
        }

        [Category("Device Info"),
        Description("Gets the device chip ID - A uniqe 96 bit number, identifying the specified device. Read Only.")]
        public Byte[] DeviceChipID
        {
            get
            {
                return SPI.Core.GetDeviceChipID();
            }
        }

        [Category("State"),
        Description("Gets or sets the Tablet mode.")]
        public Boolean TabletMode
        {
            get
            {
                return SPI.Core.GetTabletMode();
            }
            set
            {
                SPI.Core.SetTabletMode(value);
            }
        }

        [Category("State"),
        Description("Gets device mode mode.")]
        public int PenDeviceMode
        {
            get
            {
                return SPI.Core.GetPenDevicetMode();
            }
        }

        [Category("State"),
        Description("Gets or sets the pen mode.")]
        public PenMode PenMode
        {
            // Write-only: with no getter, the current mode cannot be read back through this
            // property.
            set
            {
                SPI.Core.SetPenMode(value);
            }
        }

        [Category("State"),
        Description("Gets or sets the Raw mode."),
        Browsable(true)]
        public Boolean RawMode
        {
            get
            {
                // Unlike the setter, the getter never throws; with no device or a non-USB device
                // it reports false.
                if ((SPI.Core.PenDevice != null) && (SPI.Core.PenDevice is SPI.SpecifiedUSBDevice))
                    return (SPI.Core.PenDevice as SPI.SpecifiedUSBDevice).RawMode;
                return false;
            }
            set
            {
                // Setting requires a connected USB device, and the two checks give distinct
                // messages, not-connected first.
                if (SPI.Core.PenDevice == null)
                    throw new PegasusPenException("Device is not connected.");

                if ((SPI.Core.PenDevice is SPI.SpecifiedUSBDevice) == false)
                    throw new PegasusPenException("Only USB devices supports Raw Mode.");

                (SPI.Core.PenDevice as SPI.SpecifiedUSBDevice).RawMode = value;
            }
        }

        /// <summary>
        /// Obsolete with error set to true, so any code that uses it fails to compile. The getter
        /// returns PenMode.Pen and the setter discards the value.
        /// </summary>
        [Browsable(false),
        Obsolete("This property is obsolete, and no longer implemented.", true)]
        public PenMode DefaultPenMode
        {
            get
            {
                return PenMode.Pen;
            }
            set
            {
            }
        }

        [Category("State"),
        Description("Gets or sets the device position on the page"),
        Browsable(false),
        Obsolete]
        public DevicePosition DevicePosition
        {
            get
            {
                return SPI.Core.GetDevicePosition();
            }
            set
            {
                SPI.Core.SetDevicePosition(value);
            }
        }

        [Category("Device Settings"),
        Description("The device x and y offset, from the page origin."),
        Browsable(false),
        Obsolete]
        public Point DeviceOffset
        {
            get
            {
                // The offset is packed into one 16-bit word with X in the low byte and Y in the
                // high byte, so each coordinate ranges 0 to 255. For example, 0x0A05 reads as (5,
                // 10).
                ushort wordEx = (ushort)SPI.Core.GetDeviceOffset();
                byte x = LowByte(wordEx);
                byte y = HiByte(wordEx);
                return new Point(Convert.ToInt32(x), Convert.ToInt32(y));
            }
            set
            {
                // In the default unchecked context the byte casts keep only the low 8 bits of each
                // coordinate, so X = 300 is stored as 44.
                SPI.Core.SetDeviceOffset(MakeWord((byte)value.X, (byte)value.Y));
            }
        }

        [Category("Device Settings"),
        Description("DeviceAngle"),
        Browsable(false),
        Obsolete]
        public float DeviceAngle
        {
            get
            {
                // The raw value holds tenths and is read as a signed 16-bit number. For example, a
                // raw 125 reads as 12.5, and low bits 0xFF9C read as -10.0.
                return (short)SPI.Core.GetDeviceAngle() / 10.0f;
            }
            set
            {
                // Multiplies by 10 and truncates toward zero, so 12.57 is sent as 125.
                SPI.Core.SetDeviceAngle((uint)(value * 10.0f));
            }
        }

        [Category("Device Settings"),
        Description("MouseResolution"),
        Browsable(false),
        Obsolete]
        public UInt32 MouseResolution
        {
            get
            {
                return SPI.Core.GetMouseResolution();
            }
            set
            {
                SPI.Core.SetMouseResolution(value);
            }
        }

        [ReadOnly(true)]
        [Category("Device Info")]
        [Description("The USB ProductID identification number of the connected device.")]
        public UInt32 ProductID
        {
            get
            {
                // The private setter is empty; the value comes from SPI.Core on each access.
                return SPI.Core.GetProductId();
            }
            private set
            {
            }
        }
        #endregion
    }
}
