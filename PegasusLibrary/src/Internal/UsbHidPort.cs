using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Pegasus.Library.Internal
{
    /// <summary>
    /// Finds the receiver among the HID devices by vendor and product ID, and holds it. The setting
    /// PEGASUS_HID_DEVICE (environment) names a device path to use instead of searching.
    /// </summary>
    class UsbHidPort
    {
        IPenDevice specified_device;
        internal IPenDevice SpecifiedDevice
        {
            get { return specified_device; }
            set
            {
                if (specified_device == null && value != null)
                {
                    specified_device = value;
                    if (OnSpecifiedDeviceArrived != null)
                        OnSpecifiedDeviceArrived(this, EventArgs.Empty);
                }
                else if (specified_device != null && value == null)
                {
                    (specified_device as IDisposable).Dispose();
                    specified_device = null;
                    if (OnSpecifiedDeviceRemoved != null)
                        OnSpecifiedDeviceRemoved(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler OnSpecifiedDeviceArrived;
        public event EventHandler OnSpecifiedDeviceRemoved;

        internal bool CheckDevicePresent(Type deviceType, int vendorId, int productId)
        {
            // A device still held was let go by Core; it is announced again.
            if (SpecifiedDevice != null)
            {
                if (OnSpecifiedDeviceArrived != null)
                    OnSpecifiedDeviceArrived(this, EventArgs.Empty);
                return true;
            }

            string path = Environment.GetEnvironmentVariable("PEGASUS_HID_DEVICE");
            if (string.IsNullOrEmpty(path))
                path = FindDevicePath(vendorId, productId);
            if (path == null)
                return false;

            Stream input = OpenDevice(path, FileAccess.Read);
            Stream output = OpenDevice(path, FileAccess.Write);
            if (input == null || output == null)
            {
                if (input != null) input.Dispose();
                if (output != null) output.Dispose();
                return false;
            }

            SpecifiedDevice = (IPenDevice)Activator.CreateInstance(deviceType,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { this, path, input, output }, null);
            return true;
        }

        #region HID device search (Windows)

        [StructLayout(LayoutKind.Sequential)]
        struct SP_DEVICE_INTERFACE_DATA
        {
            public int cbSize;
            public Guid InterfaceClassGuid;
            public int Flags;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct HIDD_ATTRIBUTES
        {
            public int Size;
            public ushort VendorID;
            public ushort ProductID;
            public ushort VersionNumber;
        }

        const int DIGCF_PRESENT = 0x02, DIGCF_DEVICEINTERFACE = 0x10;
        const uint GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000, FILE_SHARE_READ_WRITE = 3, OPEN_EXISTING = 3;

        [DllImport("hid.dll")]
        static extern void HidD_GetHidGuid(out Guid HidGuid);

        [DllImport("hid.dll")]
        static extern bool HidD_GetAttributes(SafeFileHandle HidDeviceObject, ref HIDD_ATTRIBUTES Attributes);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, IntPtr Enumerator, IntPtr hwndParent, int Flags);

        [DllImport("setupapi.dll")]
        static extern bool SetupDiEnumDeviceInterfaces(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, ref Guid InterfaceClassGuid, int MemberIndex, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr DeviceInfoSet, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData, IntPtr DeviceInterfaceDetailData, int DeviceInterfaceDetailDataSize, out int RequiredSize, IntPtr DeviceInfoData);

        [DllImport("setupapi.dll")]
        static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern SafeFileHandle CreateFile(string FileName, uint DesiredAccess, uint ShareMode, IntPtr SecurityAttributes, uint CreationDisposition, uint FlagsAndAttributes, IntPtr TemplateFile);

        static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        static string FindDevicePath(int vendorId, int productId)
        {
            if (!IsWindows)
                return null;

            Guid hidGuid;
            HidD_GetHidGuid(out hidGuid);
            IntPtr set = SetupDiGetClassDevs(ref hidGuid, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
            try
            {
                SP_DEVICE_INTERFACE_DATA data = new SP_DEVICE_INTERFACE_DATA();
                data.cbSize = Marshal.SizeOf(data);
                for (int i = 0; SetupDiEnumDeviceInterfaces(set, IntPtr.Zero, ref hidGuid, i, ref data); i++)
                {
                    int size;
                    SetupDiGetDeviceInterfaceDetail(set, ref data, IntPtr.Zero, 0, out size, IntPtr.Zero);
                    IntPtr detail = Marshal.AllocHGlobal(size);
                    try
                    {
                        // cbSize of SP_DEVICE_INTERFACE_DETAIL_DATA: 8 on 64-bit, 4 + char size on 32-bit.
                        Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                        if (!SetupDiGetDeviceInterfaceDetail(set, ref data, detail, size, out size, IntPtr.Zero))
                            continue;
                        string path = Marshal.PtrToStringAuto(new IntPtr(detail.ToInt64() + 4));
                        using (SafeFileHandle h = CreateFile(path, 0, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
                        {
                            HIDD_ATTRIBUTES attributes = new HIDD_ATTRIBUTES();
                            attributes.Size = Marshal.SizeOf(attributes);
                            if (!h.IsInvalid && HidD_GetAttributes(h, ref attributes)
                                && attributes.VendorID == vendorId && attributes.ProductID == productId)
                                return path;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(detail);
                    }
                }
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(set);
            }
            return null;
        }

        static Stream OpenDevice(string path, FileAccess access)
        {
            try
            {
                if (!IsWindows)
                    return new FileStream(path, FileMode.Open, access, FileShare.ReadWrite, 1);

                SafeFileHandle h = CreateFile(path, access == FileAccess.Read ? GENERIC_READ : GENERIC_WRITE,
                    FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (h.IsInvalid)
                    return null;
                return new FileStream(h, access, 1);
            }
            catch (IOException)
            {
                return null;
            }
        }

        #endregion
    }
}
