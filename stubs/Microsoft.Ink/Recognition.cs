// Plain stand-in for the recognition part of the Tablet PC SDK's Microsoft.Ink, as Proto's ppRecog calls
// it: one recognizer, for English (0x0409). A result is built from the strokes given: strokes whose
// horizontal extents overlap make one group, and each group, left to right, is one placeholder
// character; it has no other alternates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
    public enum RecognitionStatus
    {
        NoError
    }

    public class Recognizers : IEnumerable
    {
        public IEnumerator GetEnumerator()
        {
            yield return new Recognizer();
        }
    }

    public class Recognizer
    {
        public short[] Languages
        {
            get { return new short[] { 0x0409 }; }
        }

        public RecognizerContext CreateRecognizerContext()
        {
            return new RecognizerContext();
        }
    }

    public class RecognizerContext
    {
        public Strokes Strokes { get; set; }

        public RecognitionResult Recognize(out RecognitionStatus status)
        {
            status = RecognitionStatus.NoError;
            return new RecognitionResult(Strokes);
        }
    }

    public class RecognitionResult
    {
        internal const char Placeholder = '\u25A1';
        internal readonly List<Strokes> groups = new List<Strokes>();

        internal RecognitionResult(Strokes strokes)
        {
            List<Stroke> sorted = new List<Stroke>();
            foreach (Stroke s in strokes)
                sorted.Add(s);
            sorted.Sort((a, b) => Box(a).Left.CompareTo(Box(b).Left));
            int right = int.MinValue;
            foreach (Stroke s in sorted)
            {
                Rectangle box = Box(s);
                if (groups.Count == 0 || box.Left > right)
                    groups.Add(new Strokes());
                groups[groups.Count - 1].Add(s);
                right = Math.Max(right, box.Right);
            }
            TopAlternate = new RecognitionAlternate(this, 0, groups.Count);
        }

        private static Rectangle Box(Stroke s)
        {
            Strokes one = new Strokes();
            one.Add(s);
            return one.GetBoundingBox();
        }

        public RecognitionAlternate TopAlternate { get; private set; }

        public string TopString
        {
            get { return TopAlternate.ToString(); }
        }

        public RecognitionAlternates GetAlternatesFromSelection(int selectionStart, int selectionLength)
        {
            return new RecognitionAlternates(new RecognitionAlternate(this, selectionStart, selectionLength));
        }
    }

    public class RecognitionAlternate
    {
        private readonly RecognitionResult result;
        private readonly int start;
        private readonly int length;

        internal RecognitionAlternate(RecognitionResult result, int start, int length)
        {
            this.result = result;
            this.start = Math.Max(0, Math.Min(start, result.groups.Count));
            this.length = Math.Max(0, Math.Min(length, result.groups.Count - this.start));
        }

        // The strokes behind the characters of the range, the range cut to this alternate's text.
        public Strokes GetStrokesFromTextRange(ref int selectionStart, ref int selectionLength)
        {
            selectionStart = Math.Max(0, Math.Min(selectionStart, length));
            selectionLength = Math.Max(0, Math.Min(selectionLength, length - selectionStart));
            Strokes strokes = new Strokes();
            for (int i = selectionStart; i < selectionStart + selectionLength; i++)
                strokes.Add(result.groups[start + i]);
            return strokes;
        }

        public override string ToString()
        {
            return new string(RecognitionResult.Placeholder, length);
        }
    }

    public class RecognitionAlternates
    {
        private readonly RecognitionAlternate[] items;

        internal RecognitionAlternates(params RecognitionAlternate[] items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Length; }
        }

        public RecognitionAlternate this[int index]
        {
            get { return items[index]; }
        }
    }
}
