// Plain stand-in for MyScript Notes (MyScriptNotes.exe), the handwriting program that
// WNAIEFunc.MyScripts starts as `MyScriptNotes.exe "<file>.pnt" -A -I`. MyScripts finds it through
// the registry: HKLM\Software\Vision Objects\MyScript Notes Lite (or MyScript Studio), value "Path"
// (else "InstallDir") = the folder that holds this program. It takes the PNT stroke file it is
// given and reports what it took (page size, strokes, points) on its output and in MyScriptNotes.log
// beside the file. A file that is not a PNT stroke file ends it with exit code 1.
using System;
using System.IO;

namespace Stubs.MyScriptNotes
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !File.Exists(args[0]))
                return 1;
            using (BinaryReader r = new BinaryReader(File.OpenRead(args[0])))
            {
                if (r.BaseStream.Length < 32 || r.ReadInt32() != 0x544E4350)
                    return 1;
                r.ReadBytes(4);
                if (r.ReadInt32() != 0x45474150)
                    return 1;
                r.ReadBytes(12);
                short width = r.ReadInt16(), height = r.ReadInt16();
                int strokes = r.ReadInt32(), points = 0;
                for (int i = 0; i < strokes; i++)
                {
                    r.ReadBytes(8);
                    int n = r.ReadInt32();
                    r.ReadBytes(4 * n);
                    points += n;
                }
                string line = string.Format("{0}: page {1}x{2}, {3} strokes, {4} points", Path.GetFileName(args[0]), width, height, strokes, points);
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), "MyScriptNotes.log"), line + Environment.NewLine);
            }
            return 0;
        }
    }
}
