using System;
using System.Configuration;
using System.IO;
using WNBUtility;
using Xunit;

namespace WorldNote.Tests
{
    public class UtilityTests
    {
        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wn-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ProjectSettingKeysRoundTripAndMissingKeyThrows()
        {
            string file = NewDir() + "Project.setting";
            WCSetting.SetValue(file, "IEFunc", "ImportNoteSeq", 7);
            WCSetting.SetValue(file, "IEFunc", "LastImportExportPath", "/tmp/out");
            WCSetting.SetValue(file, "IEFunc", "IsFirstRun", false);

            int seq; string path; bool first;
            WCSetting.GetValue(file, "IEFunc", "ImportNoteSeq", out seq);
            WCSetting.GetValue(file, "IEFunc", "LastImportExportPath", out path);
            WCSetting.GetValue(file, "IEFunc", "IsFirstRun", out first);
            Assert.Equal(7, seq);
            Assert.Equal("/tmp/out", path);
            Assert.False(first);

            bool shown;
            Assert.Throws<ConfigurationException>(() => WCSetting.GetValue(file, "IEFunc", "IsShowRegMsg", out shown));
            Assert.Throws<ConfigurationException>(() => WCSetting.GetValue(Path.GetDirectoryName(file) + "/none.setting", "IEFunc", "IsFirstRun", out shown));
        }

        [Fact]
        public void LogWritesOnlyAtOrUnderTheConfiguredLevel()
        {
            var env = new EnviObj { LogPath = NewDir(), SystemLogLevel = LOG_LEVEL.LELVE_WARNING };
            WSLog.WriteLog(env, "app", LOG_LEVEL.ERROR, "e{0}", 1);
            WSLog.WriteLog(env, "app", LOG_LEVEL.WARNING, "w{0}", 2);
            WSLog.WriteLog(env, "app", LOG_LEVEL.DEBUG, "d{0}", 3);
            string text = File.ReadAllText(env.LogPath + "app" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            Assert.Contains("e1", text);
            Assert.Contains("w2", text);
            Assert.DoesNotContain("d3", text);
        }
    }
}
