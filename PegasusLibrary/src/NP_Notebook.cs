/*
 * Parses a downloaded byte buffer into notes, and each note into a list of points. Notebook walks
 * the buffer, where each note starts with a 3-byte little-endian field, copies the note's bytes
 * out and passes them with the product ID to the Note constructor. Note decodes a 14-byte header
 * (orientation, page and file numbers, creation time) and then 4-byte points, marking each as a
 * stroke start, a move or an up. Ink conversion is left to Internal.Core.
 */
using System;
using System.Collections.Generic;

using SPI = Pegasus.Library.Internal;

namespace Pegasus.Library
{
    [Serializable]
    public class Note
    {
        /// <summary>
        /// Decoded points in order. State 1 is the first point after an up, State 2 each later
        /// point, and State 3 an up entry with x and y set to 0.
        /// </summary>
        public List<PointState> Data;
        public Boolean IsDataFlipped;

        /// <summary>
        /// Stays at DateTime.MaxValue for notes built with the public constructor; only the
        /// byte-array constructor computes it.
        /// </summary>
        public DateTime CreationDate = DateTime.MaxValue;
        public uint PID;
        public int FileNumber;
        public int PageNumber;

        private byte[] noteData;
        
        public Note()
        {
            Data = new List<PointState>();
        }

        internal Note(byte[] NoteData, uint PID)
        {
            this.noteData = NoteData;
            this.Data = new List<PointState>();

            this.PID = PID;

            // Bytes 6 to 9 hold a little-endian count of minutes, added to the fixed base date.
            // For example, bytes 10 00 00 00 give the base date plus 16 minutes.
            Double temp = NoteData[6] + (NoteData[7] << 8) + (NoteData[8] << 16) + (NoteData[9] << 24);
            this.CreationDate = new DateTime(2008, 1, 1).AddMinutes(temp);

            byte orientationByte = NoteData[3];
            // Only bits 2 and 3 of byte 3 are tested, and only the value 4 sets the flag. For
            // example, 0x05 masks to 4 and sets it, while 0x0C masks to 12 and does not.
            int orientation = orientationByte & 0x0c;
            if (orientation == 4) IsDataFlipped = true;

            // Page and file numbers are decoded only for product ID 81 and stay 0 otherwise. Both
            // are little-endian 16-bit fields, at bytes 4-5 and 12-13.
            if (PID == 81)
            {
                PageNumber = Convert.ToInt32((NoteData[4] + (NoteData[5] << 8)));
                FileNumber = Convert.ToInt32((NoteData[12] + (NoteData[13] << 8)));
            }

            bool IsFirstPoint = true;
            PointState pointState = new PointState();
            // Points start at byte 14 and take four bytes each; the inner check skips a trailing
            // group of fewer than four bytes.
            for (int i = 14; i < NoteData.Length; i += 4)
            {
                if (i + 3 < NoteData.Length)
                { 
                    pointState = new PointState();
                    byte x1 = NoteData[i];
                    byte x2 = NoteData[i + 1];
                    byte y1 = NoteData[i + 2];
                    byte y2 = NoteData[i + 3];

                    // Each coordinate is a little-endian signed 16-bit value. For example, bytes
                    // 0x10 0x27 give x = 10000.
                    short x = (short)((x2 << 8) + x1);
                    short y = (short)((y2 << 8) + y1);

                    // The pair x = 0, y = -32768 (bytes 00 00 00 80) records a State 3 entry and
                    // makes the next point a State 1 start.
                    if ((x == 0) && (y == -32768)) // detect up
                    {
                        pointState.State = 3;
                        pointState.x = 0;
                        pointState.y = 0;

                        IsFirstPoint = true;
                    }
                    else
                    {
                        if (IsFirstPoint)
                        {
                            pointState.State = 1;
                            IsFirstPoint = false;
                        }
                        else
                            pointState.State = 2;

                        pointState.x = x;
                        pointState.y = y;
                    }

                    Data.Add(pointState);
                }
            }

            // If the data ends mid-stroke, a closing State 3 entry is appended, so every stroke in
            // Data ends with an up entry.
            if (IsFirstPoint == false)
            {
                pointState = new PointState();
                pointState.State = 3;
                pointState.x = 0;
                pointState.y = 0;
                Data.Add(pointState);
            }
        }

        /// <summary>
        /// Create an Ink object containing all the Strokes in the Note.
        /// </summary>
        /// <param name="ink">The ink object that will contain the Note Strokes</param>
        /// <returns>The Ink object contaning all the strokes in the Note</returns>
        public Microsoft.Ink.Strokes CreateInkStrokes(Microsoft.Ink.Ink ink)
        {
            return Pegasus.Library.Internal.Core.CreateInkStrokes(ink, this);
        }

        public RawStrokes GetRawStrokes()
        {
            return Pegasus.Library.Internal.Core.GetRawStrokes(this);
        }

        public byte[] getNoteData()
        {
            return noteData;
        }

        /// <summary>
        /// Builds a new Ink, fills it through CreateInkStrokes and returns the Base64 text from
        /// Internal.Core. The ref overload does the same into the caller's string.
        /// </summary>
        public string AsBase64ISF()
        {
            Microsoft.Ink.Ink ink = new Microsoft.Ink.Ink();
            CreateInkStrokes(ink);
            string Text = null;
            Pegasus.Library.Internal.Core.InkToBase64(ink, ref Text);
            return Text;
        }

        public void AsBase64ISF(ref string Text)
        {
            Microsoft.Ink.Ink ink = new Microsoft.Ink.Ink();
            CreateInkStrokes(ink);
            Pegasus.Library.Internal.Core.InkToBase64(ink, ref Text);
        }
    }

    public class Notebook
    {
        public List<Note> Notes;

        public Notebook()
        {
            Notes = new List<Note>();
        }

        internal Notebook(byte[] DownloadedDataBuffer, int PID)
            : this()
        {
            uint from = 0;
            // Parsing stops silently at the first incomplete or inconsistent header and keeps the
            // notes already added.
            while (from < DownloadedDataBuffer.Length) //loop through downloaded buffer for all notes
            {
                if (from + 3 > DownloadedDataBuffer.Length)
                    return;

                //note size in first 3 bytes
                uint noteSize = Convert.ToUInt32(DownloadedDataBuffer[from + 0] + (DownloadedDataBuffer[from + 1] << 8) + (DownloadedDataBuffer[from + 2] << 16));
                // The 3-byte field is the note's absolute end offset in the buffer, not its
                // length. Zero stops parsing, and the end must lie at least 14 bytes past from and
                // within the buffer. For example, in a 60-byte buffer with 30 at offset 0 and 60
                // at offset 30, the notes cover bytes 0-29 and 30-59.
                if (noteSize == 0)   //if null note abort
                    return;

                //note end must lie past its 14 byte header and inside the buffer
                if (noteSize <= from || noteSize - from < 14 || noteSize > DownloadedDataBuffer.Length)
                    return;

                // The copy includes the size field, so the Note constructor reads the header at
                // the same offsets: byte 3 for orientation and points from byte 14.
                byte[] newNote = new byte[noteSize - from];
                Array.Copy(DownloadedDataBuffer, from, newNote, 0, newNote.Length);

                Note newNoteObject = new Note(newNote, Convert.ToUInt32(PID));
                Notes.Add(newNoteObject);

                //Get ready for the next note
                from = noteSize;
            }
        }

        /// <summary>
        /// Passes straight to Notes, so an out-of-range index throws as List does.
        /// </summary>
        public Note this[int index]
        {
            get
            {
                return Notes[index];
            }
            set
            {
                Notes[index] = value;
            }
        }
    }
}
