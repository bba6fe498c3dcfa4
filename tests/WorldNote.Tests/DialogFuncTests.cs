using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using WNAIEFunc;
using WNBaseObject;
using Xunit;

namespace WorldNote.Tests
{
    // The editor's Text and Word buttons (WNATextEdit) and the MyScript choice of the recognition
    // menu (WNAPage_ClientR) end in these parts of WNAIEFunc.
    public class DialogFuncTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "wn-dialog-" + Guid.NewGuid().ToString("N"));

        public DialogFuncTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void TextFileHoldsTheEditedText()
        {
            string sText = "第一行\r\nline 2";
            string sFile = Path.Combine(m_sDir, "recog.txt");
            Assert.True(WNTxt.SaveTxt(sText, sFile));
            Assert.Equal(sText, File.ReadAllText(sFile));
            Assert.False(WNTxt.SaveTxt(sText, Path.Combine(m_sDir, "none", "recog.txt")));
        }

        [Fact]
        public void WordReceivesTheText()
        {
            Environment.SetEnvironmentVariable("WORLDNOTE_WORD_OUT", m_sDir);
            WNOfficeWord.ShowOfficeWord("Hello Word");
            Environment.SetEnvironmentVariable("WORLDNOTE_WORD_OUT", null);
            Assert.Equal("Hello Word", File.ReadAllText(Path.Combine(m_sDir, "word1.txt")));
        }

        // RunMyScriptRecog shows its failures in WPF message boxes, so it cannot run here: the
        // test goes through its steps, the registry look-up and the stroke file.
        [Fact]
        public void MyScriptIsFoundInTheRegistryAndTakesTheStrokeFileOfATrack()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "wn-registry"));
            Registry.LocalMachine.CreateSubKey("Software").Close();
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Vision Objects", false);
            string sExe;
            Assert.False(MyScripts.MyScriptIsExist(out sExe));

            using (RegistryKey aKey = Registry.LocalMachine.CreateSubKey(@"Software\Vision Objects\MyScript Notes Lite"))
                aKey.SetValue("Path", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            Assert.True(MyScripts.MyScriptIsExist(out sExe));
            Assert.EndsWith("MyScriptNotes.exe", sExe);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Vision Objects", false);
            using (RegistryKey aKey = Registry.LocalMachine.CreateSubKey(@"Software\Vision Objects\MyScript\MyScript Studio"))
                aKey.SetValue("Path", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            Assert.True(MyScripts.MyScriptIsExist());
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Vision Objects", false);

            WNBPage wPage = new WNBPage { Width = 5000, Height = 7072 };
            WNBTrack wTrack = new WNBTrack();
            wTrack.points.AddPoint(100, 200, WNBPointStatus.PS_DOWN);
            wTrack.points.AddPoint(110, 210, WNBPointStatus.PS_MOVE);
            wTrack.points.AddPoint(120, 220, WNBPointStatus.PS_MOVE);
            wTrack.points.AddPoint(-1, -1, WNBPointStatus.PS_UP);
            wTrack.points.AddPoint(300, 400, WNBPointStatus.PS_DOWN);
            wTrack.points.AddPoint(310, 410, WNBPointStatus.PS_MOVE);
            wTrack.points.AddPoint(-1, 0, WNBPointStatus.PS_UP);
            string sPnt = Path.Combine(m_sDir, "Note 1_2024.pnt");
            MethodInfo create = typeof(MyScripts).GetMethod("CreatePntFile", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(MyScriptErr.SUCCESS, create.Invoke(null, new object[] { wTrack, wPage, sPnt }));
            byte[] aPnt = File.ReadAllBytes(sPnt);
            // headers 8 + 24, then per stroke 8 + 4 + 4 a point
            Assert.Equal(32 + 12 + 3 * 4 + 12 + 2 * 4, aPnt.Length);
            Assert.Equal("PCNT", System.Text.Encoding.ASCII.GetString(aPnt, 0, 4));
            Assert.Equal(7072, BitConverter.ToInt16(aPnt, 26));
            Assert.Equal(2, BitConverter.ToInt32(aPnt, 28));
            Assert.Equal(3, BitConverter.ToInt32(aPnt, 40));
            Assert.Equal(200, BitConverter.ToInt16(aPnt, 46));
        }
    }
}
