/*
 * Drives a pen device on a serial port through a request and reply protocol. Commands go out
 * through SendSerialCommand, while the port's DataReceived handler gathers bytes in a 65-byte
 * buffer and ProcessSerialReceivedData parses them. The two threads meet through shared fields:
 * ResultBuffer carries a parsed reply, CommandMode tracks the device mode, and
 * MainThreadManualResetEvent wakes the blocked caller. Commands sent with wake-up are queued, and
 * each 0xFC byte from the device releases the next one. Download, Erase and the memory queries
 * enter command mode first, then leave it in a finally block only if they were the ones who
 * entered it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pegasus.Library.Internal
{
    //This class represents a Pegasus pen device that is connected to a COM port.
    internal class SpecifiedSerialDevice : IPenDevice, IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) so that the handler is detached only once.
        /// </summary>
        bool disposed = false;

        #region Comunication Commands
        /// <summary>
        /// Sent without wake-up by SendGetVersionCommand; the reply is parsed in the 0x0c branch,
        /// which runs only outside command mode.
        /// </summary>
        internal static byte[] GetVersionCommand = new byte[] { 0x95 };
        /// <summary>
        /// Written before a queued command. The device answers 0xFC, which
        /// ProcessSerialReceivedData treats either as detection or as the signal to send the next
        /// queued command.
        /// </summary>
        private static byte[] WakeupCommand = new byte[] { 0xFF };
        private static byte[] MemoryStatusCommand = new byte[] { 0xB5 };
        /// <summary>
        /// Kept as a single byte because SerialGetNoteSize appends the note number after it.
        /// </summary>
        private static byte NoteInformationCommand = 0xB6;
        private static byte UploadNoteCommand = 0xB7;
        /// <summary>
        /// Sent with 0x01 to enter command mode and 0x00 to leave it. The device echoes it back
        /// behind a length byte of 0x03.
        /// </summary>
        private static byte SetCommandModeCommand = 0xA0;
        private static byte[] SetDataModeCommand = new byte[] { 0xA0, 0x00 };
        /// <summary>
        /// SerialDeleteNotes accepts a reply only if its first payload byte equals this value.
        /// </summary>
        private static byte EraseCommand = 0xB0;
        #endregion

        //ManualResetEvent for internal communications in main thread
        ManualResetEvent MainThreadManualResetEvent = new ManualResetEvent(false);

        //ManualResetEvent for synchronizing between main thread and SerialPort thread when a Device was Detected
        ManualResetEvent DetectManualResetEvent = new ManualResetEvent(false);

        //Serial data buffer size
        private const int BufferSize = 65;

        //ivar SerialPort that controls to ports
        private SerialPort SerialPort;

        //ivar that holds the pen port number
        internal int PortNumber;

        //ivar SerialPort state
        private SerialPortState SerialPortState;

        //ivar the SerialPort threads queue
        private Queue<byte[]> SerialPortCommandQueue = new Queue<byte[]>();

        //ivar SerialPort received data offset
        private int SerialDataOffset;

        //ivar SerialPort received data
        private byte[] SerialReceivedData = new byte[BufferSize];

        //ivar holds the pen command data result
        private byte[] ResultBuffer;

        //ivar holds the pen command mode current state
        private bool CommandMode;

        #region Download Status

        /// <summary>
        /// Filled with the total notes size by Download and used as the divisor for the progress
        /// percentage.
        /// </summary>
        private int DownloadTotalSize;
        /// <summary>
        /// Running count of bytes received across all notes in one Download, reset to zero at its
        /// start.
        /// </summary>
        private int DownloadCurrentSize;
        /// <summary>
        /// Last percentage reported, so a progress event fires only when the integer percent rises.
        /// </summary>
        private int LastProgressPercent;

        #endregion

        #region Constructors

        /// <summary>
        /// The port is not opened here, so writes work only once the caller has opened it. Received
        /// bytes reach ProcessSerialReceivedData on the port's event thread.
        /// </summary>
        public SpecifiedSerialDevice(SerialPort SerialPort)
        {
            this.SerialPort = SerialPort;
            this.SerialPort.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceived);
        }

        #endregion

        #region device init methods

        /// <summary>
        /// wait for device response
        /// </summary>
        /// <returns>true for response return from device</returns>
        internal bool CheckDevicePresent()
        {
            // While the state is Detecting, a 0xFC byte signals DetectManualResetEvent instead of
            // releasing a queued command.
            SerialPortState = SerialPortState.Detecting;
            try
            {
                //Set events state
                this.DetectManualResetEvent.Reset();

                // A write failure is ignored, so with no device attached the method returns false
                // after the one-second wait instead of throwing.
                try
                {
                    //Write wakeup command to serial port
                    WriteSerialData(WakeupCommand);
                }
                catch (Exception)
                {
                }

                //Wait for device response
                return this.DetectManualResetEvent.WaitOne(1000, false);
            }
            finally
            {
                // Reset even after a timeout, so a late 0xFC is then handled as a queue
                // acknowledgement.
                SerialPortState = SerialPortState.None;
            }
        }

        #endregion

        #region Data Handling

        /// <summary>
        /// Handle serial port write
        /// </summary>
        /// <param name="Data">Data to write</param>
        private void WriteSerialData(byte[] Data)
        {
            // Any exception from the port write is rethrown as ApplicationException, so callers
            // see only that type.
            try
            {
                SerialPort.Write(Data, 0, Data.Length);
            }
            catch (Exception)
            {
                throw new ApplicationException("Couldn't write to serial port. Is the device connected?");
            }
        }

        /// <summary>
        /// Handle data that read from the serial port and fire Handle Packet Event
        /// </summary>
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Loops until the driver has no bytes left, because one event may cover several
            // packets or part of one.
            while (SerialPort.BytesToRead > 0)
            {
                int bytesRead = SerialPort.BytesToRead;

                //Keep buffer max size
                int remainingBufferSpace = SerialReceivedData.Length - SerialDataOffset;
                // Caps the read at the free space so the fixed buffer cannot overflow. For
                // example, at offset 60 with 10 bytes waiting, only 5 are read now and the rest on
                // the next pass.
                if (bytesRead > remainingBufferSpace)
                    bytesRead = remainingBufferSpace;

                //Stack data in receive buffer
                int readResult = SerialPort.Read(SerialReceivedData, SerialDataOffset, bytesRead);
                // Read may return fewer bytes than requested, so the offset advances by the count
                // actually read.
                SerialDataOffset += readResult;

                //parse packet
                int dataProcessed = ProcessSerialReceivedData(SerialReceivedData, SerialDataOffset);

                //Move buffer data to start
                if (dataProcessed > 0)
                {
                    // Moves the unconsumed tail to index 0 of a fresh buffer. For example, with
                    // offset 20 and 13 processed, 7 bytes move and the offset becomes 7.
                    byte[] b = new byte[BufferSize];
                    Array.Copy(SerialReceivedData, dataProcessed, b, 0, SerialDataOffset - dataProcessed);
                    SerialReceivedData = b;
                    SerialDataOffset -= dataProcessed;
                }
            }
        }

        #endregion

        #region Pen Core Methods

        /// <summary>
        /// XORs every byte together; the array must hold at least one byte. For example, {0xA0,
        /// 0x01} gives 0xA1.
        /// </summary>
        private int Checksum(byte[] bytes)
        {
            int check = bytes[0];
            for (int i = 1; i < bytes.Length; i++)
            {
                check = check ^ bytes[i];
            }
            return check;
        }

        /// <summary>
        /// Scans bytes 0 to Length-1 and returns the index of the first byte not consumed. When a
        /// recognised packet is cut short it returns early, so the caller keeps those bytes for the
        /// next call.
        /// </summary>
        private int ProcessSerialReceivedData(byte[] data, int Length)
        {
            int i = 0;

            while (i < Length)
            {
                //Device detected int serial port
                if (data[i] == 0xFC)
                {
                    // Detection wins over the queue, so a wake-up reply during CheckDevicePresent
                    // never releases a queued command.
                    if (SerialPortState == SerialPortState.Detecting)
                    {
                        this.SerialPortState = SerialPortState.None;
                        this.DetectManualResetEvent.Set();
                    }
                    else if (SerialPortCommandQueue.Count > 0)
                    {
                        // Sends the next queued command. If more remain, another wake-up goes out
                        // so the next 0xFC releases the next command.
                        byte[] data2 = SerialPortCommandQueue.Dequeue();
                        WriteSerialData(data2);
                        //Write wakeup command for next command in queue
                        if (SerialPortCommandQueue.Count > 0)
                        {
                            WriteSerialData(WakeupCommand);
                        }
                    }
                    i++;
                }
                else
                {
                    bool handled = false;

                    //Version Response
                    if (data[i] == 0x0c && !CommandMode)
                    {
                        // Incomplete version reply, so it is kept in the buffer until more bytes
                        // arrive.
                        if (Length - i < 13)
                        {
                            return i;
                        }

                        byte[] tempArray1 = new byte[11];
                        Array.Copy(data, i + 1, tempArray1, 0, 11);
                        // On a checksum mismatch, handled stays false and the byte falls through
                        // to the generic handling below.
                        if (Checksum(tempArray1) == data[i + 12])
                        {
                            Core.ParseGetVersionResponse(tempArray1);
                            i += 13;
                            this.MainThreadManualResetEvent.Set();
                            handled = true;
                        }
                    }
                    //Command mode response
                    else if (data[i] == 0x03)
                    {
                        if (Length - i >= 4)
                        {
                            if (data[i + 1] == SetCommandModeCommand)
                            {
                                byte[] temparray = new byte[2];
                                temparray[0] = data[i + 1];
                                temparray[1] = data[i + 2];
                                if (Checksum(temparray) == data[i + 3])
                                {
                                    // ResultBuffer and CommandMode change only when the checksum
                                    // matches. The event below is still set, so a bad reply wakes
                                    // the caller with the null that SendSerialCommand stored
                                    // before sending.
                                    ResultBuffer = temparray;
                                    if (data[i + 2] == 0x01)
                                    {
                                        CommandMode = true;
                                    }
                                    else if (data[i + 2] == 0x00)
                                    {
                                        CommandMode = false;
                                    }
                                }

                                this.MainThreadManualResetEvent.Set();
                                i += 4;
                                handled = true;
                            }
                        }
                        else if (!CommandMode)
                        {
                            // Fewer than 4 bytes outside command mode, so it waits for more. In
                            // command mode the generic branch below also waits, because a length
                            // of 3 needs 4 bytes.
                            return i;
                        }
                    }

                    if (!handled)
                    {
                        if (CommandMode)
                        {
                            // In command mode every reply is length-prefixed. The first byte L
                            // counts the payload bytes plus the checksum, so the whole packet is
                            // L+1 bytes. An L of 0, or one too large for the buffer, is skipped as
                            // noise.
                            int PacketLength = data[i];
                            if (PacketLength == 0 || PacketLength + 1 > BufferSize)
                            {
                                i++;
                                continue;
                            }
                            if (Length - i < PacketLength + 1)
                            {
                                return i;
                            }

                            // XORs bytes i+1 through i+L-1 and compares the result with byte i+L.
                            // For example, with L=3, two payload bytes are checked against the
                            // third, and ResultBuffer receives the 2 payload bytes.
                            byte SumOfEverythingExceptPacketLength = 0;

                            for (int j = 1; j < PacketLength; j++)
                            {
                                SumOfEverythingExceptPacketLength ^= data[i + j];
                            }

                            //Check packet checksum
                            if (SumOfEverythingExceptPacketLength == data[i + PacketLength])
                            {
                                ResultBuffer = new byte[PacketLength - 1];
                                Array.Copy(data, i + 1, ResultBuffer, 0, PacketLength - 1);
                            }
                            else
                            {
                                // A bad checksum still wakes the caller, but with null.
                                // SerialDownloadNote retries on that, and SerialGetMemoryStatus
                                // throws.
                                ResultBuffer = null;
                            }

                            this.MainThreadManualResetEvent.Set();
                            i += PacketLength + 1;
                        }
                        //Analyze device packet
                        else if (((data[i] & 0xFC) == 0x80) && (i + 1 < Length) && ((data[i + 1] & 0xF0) == 0x80))
                        {
                            if (Length - i < 6)
                            {
                                return i;
                            }

                            byte[] packet = new byte[6];
                            Array.Copy(data, i, packet, 0, 6);
                            Core.ParsePacket(packet);
                            i += 6;
                        }
                        else
                        {
                            // An unrecognised byte is dropped one at a time until the parser lines
                            // up with a packet again.
                            i++;
                        }
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// Send Command to serial port
        /// </summary>
        /// <param name="Command">array of bytes command</param>
        /// <param name="WakeUp">Wait for device to be detected</param>
        private void SendSerialCommand(byte[] Command, bool WakeUp)
        {
            // Only the first queued entry triggers a wake-up write. Later entries are released one
            // by one by the 0xFC chain in ProcessSerialReceivedData.
            if (WakeUp)
            {
                SerialPortCommandQueue.Enqueue(Command);

                if (SerialPortCommandQueue.Count == 1)
                {
                    WriteSerialData(WakeupCommand);
                }
            }
            else
            {
                WriteSerialData(Command);
            }
        }

        /// <summary>
        /// Sends {0xA0, 0x00} or {0xA0, 0x01} and blocks for the echo. Returns whether CommandMode,
        /// which the receive thread updates, now matches the request. A timeout throws from
        /// SendSerialCommand instead.
        /// </summary>
        private bool SetCommandMode(bool commandMode)
        {
            byte[] PacketData = new byte[2] { SetCommandModeCommand, 0x00 };
            if (commandMode)
            {
                PacketData[1] = 0x01;
            }

            SendSerialCommand(PacketData, true, 1000);

            return (commandMode == this.CommandMode);
        }

        /// <summary>
        /// Sends a command wait for it response and Returns the command result (Remove command and checksum)
        /// </summary>
        /// <param name="Command">Command byte array</param>
        private byte[] RunSerialCommand(byte[] Command)
        {
            // Enters command mode if needed, sends the command with wake-up, and returns the
            // payload the receive thread parsed, which is null on a checksum failure.
            byte[] result = null;
            bool CommandModeChanged = !this.CommandMode;

            if (!this.CommandMode)
            {
                this.SetCommandMode(true);
            }

            if (CommandMode)
            {
                result = SendSerialCommand(Command, true, 1000);
            }
            else
            {
                throw new PegasusPenException("Couldnt change device state to Command Mode. (RunSerialCommand Function)");
            }

            // Returns to data mode only if this call left it. When Download or Erase has already
            // entered command mode, the mode stays as it is.
            if (CommandModeChanged)
            {
                SetCommandMode(false);
            }

            return result;
        }

        private void SerialGetMemoryStatus(ref int NotesSize, ref int NumberOfNotes)
        {
            // The -1 values stay in the caller's variables if the command throws before they are
            // assigned.
            NumberOfNotes = -1;
            NotesSize = -1;

            byte[] result = RunSerialCommand(MemoryStatusCommand);

            if (result == null)
            {
                throw new PegasusDeviceNotRespondedException();
            }

            // Both values are little-endian. For example, the payload {0x03, 0x00, 0x10, 0x27,
            // 0x00, 0x00} gives 3 notes and 10000 bytes.
            NumberOfNotes = result[0] + (result[1] << 8);
            NotesSize = result[2] + (result[3] << 8) + (result[4] << 16) + (result[5] << 24);
        }

        private int SerialGetNoteSize(int NoteNumber)
        {
            byte[] Command = new byte[3];
            Command[0] = NoteInformationCommand;
            // The note number is sent as 16 bits, low byte first. For example, note 258 becomes
            // 0x02, 0x01; bits above 16 are dropped.
            Command[1] = (byte)(NoteNumber & 0xFF);
            Command[2] = (byte)((NoteNumber & 0xFF00) >> 8);

            int result = -1;

            byte[] dataResult = RunSerialCommand(Command);
            // Requires at least 5 payload bytes, but only the first four are read, as a
            // little-endian size.
            if (dataResult != null && dataResult.Length >= 5)
            {
                result = dataResult[0] + (dataResult[1] << 8) + (dataResult[2] << 16) + (dataResult[3] << 24);
            }
            else
            {
                throw new PegasusPenException("Get Note Size Error.");
            }
            return result;
        }

        private bool SerialDeleteNotes()
        {
            bool result = false;
            byte[] Command = new byte[1];
            Command[0] = EraseCommand;

            byte[] DataResult = RunSerialCommand(Command);
            // The reply must echo EraseCommand. A second byte of zero means success; any other
            // value returns false.
            if (DataResult != null && DataResult.Length >= 2 && DataResult[0] == EraseCommand)
            {
                result = (DataResult[1] == 0);
            }
            else
            {
                throw new PegasusPenException("DeleteNotes command return unrecognized data from the device.");
            }

            return result;
        }

        /// <summary>
        /// Download a single note from the device and return with the data result
        /// </summary>
        /// <param name="NoteNumber">Query Note Number</param>
        private byte[] SerialDownloadNote(int NoteNumber)
        {
            // Reads the note size, then requests chunks until the buffer is full. Only the first
            // request uses wake-up. Each later request is 0xB8 followed by 0x00 after a good chunk
            // or 0x02 after a bad one. Three consecutive failures stop the loop.
            byte[] resultBuffer = null;
            int retryCounter = 0;
            bool commandModeChanged = !CommandMode;

            if (!CommandMode)
            {
                SetCommandMode(true);
            }

            try
            {
                //Check for command mode
                if (CommandMode)
                {
                    int noteSize = SerialGetNoteSize(NoteNumber);

                    //Check return
                    if (noteSize > -1)
                    {
                        // Sized exactly to the reported note size, so a chunk that would run past
                        // it makes Array.Copy throw.
                        resultBuffer = new byte[noteSize];
                        int currentOffset = 0;
                        byte[] commandData = new byte[3];
                        commandData[0] = UploadNoteCommand;
                        commandData[1] = (byte)(NoteNumber & 0xFF);
                        commandData[2] = (byte)((NoteNumber & 0xFF00) >> 8);

                        bool wakeup = true;
                        while (currentOffset < noteSize && retryCounter < 3)
                        {
                            // A timeout throws out of this loop. Null here means only that the
                            // reply failed its checksum.
                            byte[] dataResult = SendSerialCommand(commandData, wakeup, 1000);
                            wakeup = false;

                            //Command success
                            if (dataResult != null)
                            {
                                Array.Copy(dataResult, 0, resultBuffer, currentOffset, dataResult.Length);
                                currentOffset += dataResult.Length;

                                DownloadCurrentSize = DownloadCurrentSize + dataResult.Length;

                                //Command next packet
                                commandData = new byte[2];
                                commandData[0] = 0xB8;
                                // Reset after each good chunk, so the limit counts consecutive
                                // failures, not total ones.
                                retryCounter = 0;
                            }
                            //Command Failed move to previous packet
                            else
                            {
                                commandData = new byte[2];
                                commandData[0] = 0xB8;
                                commandData[1] = 0x02;
                                retryCounter++;
                            }

                            // Progress covers all notes, in integer percent. For example, 2500 of
                            // 10000 bytes gives 25, reported only if above the last value.
                            int NewProgressPercent = (this.DownloadCurrentSize * 100 / this.DownloadTotalSize);
                            if (NewProgressPercent > this.LastProgressPercent)
                            {
                                Core.AsyncCallEvent(PenActions.PenDownloadProgress, NewProgressPercent, 0);
                                this.LastProgressPercent = NewProgressPercent;
                            }


                            // On cancellation, 0xB8 with 0x03 is sent without waiting for a reply.
                            // The short sleep gives the device time to take it, and the finally
                            // block still restores the mode.
                            if (Core.DownloadCancellationPending())
                            {
                                commandData = new byte[2];
                                commandData[0] = 0xB8;
                                commandData[1] = 0x03;
                                SendSerialCommand(commandData, wakeup);
                                Thread.Sleep(50);
                                return null;
                            }
                        }

                        //Check that the whole note downloaded
                        if (currentOffset < noteSize)
                        {
                            // Retries were exhausted before the note was full; Download turns this
                            // null into an exception.
                            return null;
                        }

                        //Download complete release device from transmission mode
                        SendSerialCommand(commandData, false);
                        Thread.Sleep(50);
                    }
                }
                else
                {
                    throw new PegasusPenException("Couldnt change device state to Command Mode. (SerialDownloadNote function)");
                }
            }
            finally
            {
                if (commandModeChanged)
                {
                    SetCommandMode(false);
                }
            }

            return resultBuffer;
        }

        /// <summary>
        /// This method invokes the sending of command to the serial port
        /// MainThreadManualResetEvent is blocking until command is responded or max timeout has exceeded
        /// </summary>
        /// <param name="Command">The command to write to serial port</param>
        /// <param name="WakeUp">Weather to send the wakeup packet first</param>
        /// <returns>Return the pen device response</returns>
        internal byte[] SendSerialCommand(byte[] Command, bool WakeUp,int stam)
        {
            // The third parameter is not read; the wait is always 5000 ms.
            int milisecondsTimeout = 5000;

            //Clear the serial port read buffer
            if (SerialPort.BytesToRead > 0)
            {
                // Drops unread driver bytes so that earlier traffic is not taken as this command's
                // reply.
                SerialPort.DiscardInBuffer();
            }

            //Set synchronization events state
            ResultBuffer = null;
            // The event is reset before the write, so a reply that arrives quickly on the receive
            // thread is not lost.
            MainThreadManualResetEvent.Reset();
            SendSerialCommand(Command, WakeUp);

            bool waitResult = (MainThreadManualResetEvent.WaitOne((int)milisecondsTimeout, false));

            if (waitResult)
            {
                return ResultBuffer;
            }
            else
            {
                // After a timeout the queue is emptied, so a later 0xFC cannot release commands
                // that no one is waiting for.
                SerialPortCommandQueue.Clear();
                throw new PegasusPenException("Pen device didn't responde as expected. \n(Command=" + Core.ByteArrayToHexString(Command) + ";Wakeup=" + WakeUp.ToString() + ";milisecondsTimeout=" + milisecondsTimeout.ToString() + ")");
            }
        }

        /// <summary>
        /// Simple method for converting a byte array to a hex string view
        /// </summary>
        /// <param name="bytes">The array to convert</param>
        /// <returns>Hex string of the array</returns>
        static string ByteArrayToHexString(byte[] bytes)
        {
            // Writes each byte as a space and two lowercase hex digits. For example, {0x0A, 0xFF}
            // gives " 0a ff".
            StringBuilder builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                builder.AppendFormat(" {0:x2}", b);
            return builder.ToString();
        }

        #endregion

        #region IPenDevice Implementation

        public string GetPortName()
        {
            return SerialPort.PortName;
        }

        /// <summary>
        /// Downloads notes numbered 1 to the count reported by the device into a new Notebook.
        /// Core.notebook is replaced only when every note succeeds. Cancelling returns early and
        /// leaves the previous notebook in place.
        /// </summary>
        public void Download()
        {
            Notebook notes = new Notebook();
            this.DownloadCurrentSize = 0;
            bool commandModeChanged = !CommandMode;

            if (!CommandMode)
            {
                SetCommandMode(true);
            }

            try
            {
                //Check Command Mode
                if (CommandMode)
                {
                    int notesCount = -1;

                    //Get memory status
                    SerialGetMemoryStatus(ref this.DownloadTotalSize, ref notesCount);

                    this.LastProgressPercent = 00;

                    //Download each note from the pen device
                    for (int i = 1; i <= notesCount; i++)
                    {
                        // SerialDownloadNote leaves command mode alone here, because this method
                        // already entered it.
                        byte[] temp = SerialDownloadNote(i);

                        // Checked before the null test, so a cancelled note ends the download
                        // quietly instead of throwing.
                        if (Core.DownloadCancellationPending())
                        {
                            return;
                        }
                        if (temp == null)
                        {
                            throw new PegasusPenException("Download note number " + i.ToString() + " had failed!");
                        }

                        Note note = new Note(temp, Core.PID);
                        notes.Notes.Add(note);
                    }
                }
                else
                {
                    throw new PegasusPenException("Couldnt change device state to Command Mode. (SerialDownload Function)");
                }
            }
            finally
            {
                if (commandModeChanged)
                {
                    SetCommandMode(false);
                }
            }

            Core.notebook = notes;
        }

        /// <summary>
        /// Always returns false; the method sends nothing to the device.
        /// </summary>
        public bool SetTabletAndPenMode(byte tabletModeValue, byte penModeValue)
        {
            return false;
        }

        public void SetDeviceID(int DeviceID)
        {
            throw new NotSupportedException();
        }

        public int GetDeviceID()
        {
            throw new NotSupportedException();
        }

        public void ClearDeviceID()
        {
            throw new NotSupportedException();
        }

        public byte[] GetDeviceChipID()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sent without wake-up. The call blocks until the version reply is parsed by
        /// Core.ParseGetVersionResponse, and the returned buffer is discarded.
        /// </summary>
        public void SendGetVersionCommand()
        {
            SendSerialCommand(GetVersionCommand, false, 1000);
        }

        /// <summary>
        /// Returns the device's erase result from SerialDeleteNotes. Unrecognised replies and
        /// timeouts throw.
        /// </summary>
        public bool Erase()
        {
            bool result = false;
            bool commandModeChanged = !CommandMode;
            if (!CommandMode)
            {
                SetCommandMode(true);
            }

            try
            {
                if (CommandMode)
                {
                    result = SerialDeleteNotes();
                }
                else
                {
                    throw new PegasusPenException("Couldnt change device state to Command Mode. (SerialDownload Function)");
                }
            }
            finally
            {
                if (commandModeChanged)
                {
                    SetCommandMode(false);
                }
            }

            return result;
        }

        /// <summary>
        /// Each call makes a full memory-status exchange with the device.
        /// </summary>
        public int GetNotesSize()
        {
            int notesSize = 0;
            int pageCount = -1;
            GetNotesCountAndSize(ref notesSize, ref pageCount);
            return notesSize;
        }

        /// <summary>
        /// Returns -1 only if the exchange did not assign the count; failures otherwise throw.
        /// </summary>
        public int GetNumberOfNotes()
        {
            int notesSize = 0;
            int pageCount = -1;
            GetNotesCountAndSize(ref notesSize, ref pageCount);
            return pageCount;
        }

        /// <summary>
        /// Sets the defaults first, then overwrites both values from the device's memory status.
        /// </summary>
        public void GetNotesCountAndSize(ref int NotesSize, ref int PageCount)
        {
            NotesSize = 0;
            PageCount = -1;

            bool commandModeChanged = !CommandMode;
            if (!CommandMode)
            {
                SetCommandMode(true);
            }

            try
            {
                if (CommandMode)
                {
                    SerialGetMemoryStatus(ref NotesSize, ref PageCount);
                }
                else
                {
                    throw new PegasusPenException("Couldnt change device state to Command Mode. (SerialDownload Function)");
                }
            }
            finally
            {
                if (commandModeChanged)
                {
                    SetCommandMode(false);
                }
            }
        }

        public void SetDateTime()
        {
            throw new NotSupportedException();
        }

        public void SetCalibration(Point[] PenCoordinates, Point[] TabletCoordinates)
        {
            throw new NotSupportedException();
        }

        public void SetCalibration(int ScaleX, int OffsetX, int ScaleY, int OffsetY, int Cos_α, int Sin_α)
        {
            throw new NotSupportedException();
        }

        public void SetCalibration(Matrix TransformMatrix)
        {
            throw new NotSupportedException();
        }

        public void SendOSCommand(byte osVersion)
        {
            throw new NotSupportedException();
        }

        public void DisconnectDevice()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Closes the port only. The DataReceived handler stays attached until Dispose.
        /// </summary>
        public void Close()
        {
            if (SerialPort.IsOpen)
            {
                SerialPort.Close();
            }
        }

        public Point TestPenToTablet(int X, int Y)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches the handler and clears the port reference. The port is not closed here, so
        /// Close must be called before Dispose, because Close reads SerialPort.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!(disposed))
            {
                this.SerialPort.DataReceived -= new SerialDataReceivedEventHandler(SerialPort_DataReceived);
                this.SerialPort = null;
            }
            disposed = true;
        }

        #endregion
    }
}
