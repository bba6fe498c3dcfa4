// Plain stand-in for Word (Office automation, a host program reached over COM): the CoClass behind
// `new Application()` of the Word interfaces in WNAIEFunc/src/Properties/WNAIEFunc.cs, compiled
// into WNAIEFunc. Each document's text is taken and written as word<N>.txt into the folder that the
// environment variable WORLDNOTE_WORD_OUT names. Without that setting Word is not installed: starting
// it fails as COM does (class not registered).
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class ApplicationClass : Application, Documents
    {
        private readonly string m_Folder = Environment.GetEnvironmentVariable("WORLDNOTE_WORD_OUT");

        public ApplicationClass()
        {
            if (string.IsNullOrEmpty(m_Folder))
                throw new COMException("Word is not installed", unchecked((int)0x80040154));
        }

        public Documents Documents { get { return this; } }
        public bool Visible { get; set; }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            int n = 1;
            while (File.Exists(Path.Combine(m_Folder, "word" + n + ".txt")))
                n++;
            return new DocumentFile(Path.Combine(m_Folder, "word" + n + ".txt"));
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }

        private class DocumentFile : Document, Range
        {
            private readonly string m_File;

            public DocumentFile(string file)
            {
                m_File = file;
                File.WriteAllText(m_File, "");
            }

            public Range Content { get { return this; } }

            public string Text
            {
                get { return File.ReadAllText(m_File); }
                set { File.WriteAllText(m_File, value); }
            }
        }
    }
}
