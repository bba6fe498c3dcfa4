/*
 * Enumerations shared by the pen library: a public battery status for callers, and internal codes
 * for packet bits, HID command and message bytes, tablet modes and pen-action message numbers.
 * Core masks packet bytes with DevicePacketType, matches version-report bytes against TabMode, and
 * posts PenActions as window messages that it later dispatches by number.
 */
using System;

namespace Pegasus.Library
{
    public enum BatteryStatus
    {
        Low,
        Normal
    }
}

namespace Pegasus.Library.Internal
{
#region Definded
    // Internal Flags
    internal enum DevicePacketType
    {
        /// <summary>
        /// These are masks for different bytes, which is why values repeat: Core.ParsePacket masks
        /// byte 0 with BatteryState and compares the result with BatteryLow or BatteryNormal, and
        /// tests PenTip, PenButton and PenHover as bits of byte 1.
        /// </summary>
        PenHover = 0x08,
        BatteryState = 0x03,
        BatteryNormal = 0x02,
        BatteryLow = 0x01,
        PenTip = 0x01,
        PenButton = 0x02
    }

    internal enum HIDPDataProtocol
    {
        ExternalFlash_HEADER_START_CODE = 0x0AA551FD,
        ExternalFlash_SECTOR_SIZE = 0x00080000,
        HIDPacketSize = 16,
        PacketSize = 32
    }

    internal enum HIDCommand
    {
        CLEAR_DEV_ID = 0x99,
        DISCONNECT_USB = 0x98,
        GET_CHIP_ID = 0x97,
        SEND_OS_VERSION = 0x96,
        SET_DEV_ID = 0x95,
        SET_REG = 0x94,
        SET_TRANS_DRIVER = 0x93,
        GET_VERSION = 0x92,
    }

    internal enum HIDMessages
    {
        Flash = 0x90,
        Data = 0x91,

        DisableReport = 0x93,
        SetDateTime = 0x94,
        ClearMemory = 0x95,

        ThawPen = 0x96,
        SetPenMode = 0x97,
        Hover = 0x98,
        Identify = 0x99
    }

    internal enum HIDCommands
    {
        TryLock = 0xE1,
        OpenLock = 0xE2,
        CloseLock = 0xE3,
        SetPenMode = 0xE4,
        ClearChip = 0xE5,
        SectorErase = 0xE6,
        ChipErase = 0xE7,
        ReadChip = 0xE8,
        ProgramAddress = 0xE9,
        ProgramData = 0xEA,
        DownloadFinish = 0xEB
    }

    internal enum TabMode
    {
        Reserved = 0x00,
        XYMode = 0x01,
        TabletMode = 0x02,
        MobileMode = 0x03
    }

    internal enum PenActions
    {
        /// <summary>
        /// Each value is WM_HCTNOTIFY plus an offset so it can travel as a window message;
        /// Core.ProcessMsesages accepts only numbers above WM_HCTNOTIFY and below 0x0428, so new
        /// actions must stay in that range.
        /// </summary>
        PenHover = Core.WM_HCTNOTIFY + 0x0C,
        PenDown = Core.WM_HCTNOTIFY + 0x01,
        PenMove = Core.WM_HCTNOTIFY + 0x02,
        PenUp = Core.WM_HCTNOTIFY + 0x03,
        BatteryState = Core.WM_HCTNOTIFY + 0x04,
        PenButtonDown = Core.WM_HCTNOTIFY + 0x05,
        PenButtonUp = Core.WM_HCTNOTIFY + 0x06,
        PenDownloadProgress = Core.WM_HCTNOTIFY + 0x07,
        Disconnect = Core.WM_HCTNOTIFY + 0x08,
        Connect = Core.WM_HCTNOTIFY + 0x09,
        PenDownloadStarted = Core.WM_HCTNOTIFY + 0x0A,
        PenDownloadCompleted = Core.WM_HCTNOTIFY + 0x0B

    }
#endregion
}
