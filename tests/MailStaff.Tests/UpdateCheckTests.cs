/*
 * Runs the main program's update check, MstaUpdateCheck.doCheckDialog, against a Python
 * http.server serving a temporary folder. The constructor writes an MstaUpdateSetting XML that
 * points at that server and at a per-instance registry key, and redirects the private static
 * settings file name to it by reflection; Dispose undoes each of these steps. The theory publishes
 * one file entry, makes the installed copy older, slightly newer or absent, and records which
 * message box appears.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using MstaUpdate;
using Xunit;

namespace MailStaff.Tests
{
    /// <summary>
    /// The main program's update check against a local HTTP server; the install folder comes from
    /// the registry key that the settings name.
    /// </summary>
    public class UpdateCheckTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "mstachk_" + Guid.NewGuid().ToString("N"));
        readonly string regPath = @"Software\fenmedor\MailStaffTest_" + Guid.NewGuid().ToString("N");
        readonly string inst, srv;
        readonly Process server;
        /// <summary>
        /// The settings file name is a private static field. Its old value is read before the
        /// change and restored in Dispose.
        /// </summary>
        readonly FieldInfo settingFileField = typeof(MstaUpdateSettingFile).GetField("UpdateSettingFileName", BindingFlags.NonPublic | BindingFlags.Static);
        readonly object settingFileBefore;

        public UpdateCheckTests()
        {
            inst = Path.Combine(root, "inst");
            srv = Path.Combine(root, "srv");
            Directory.CreateDirectory(inst);
            Directory.CreateDirectory(srv);
            int port = TestUtil.FreePort();
            // python3 must be on PATH; the server serves srv on a free loopback port.
            server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port + " --directory " + srv) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            TestUtil.WaitForPort(port);

            // the settings file stands beside the exe; here, beside the test's data
            MstaUpdateSetting setting = new MstaUpdateSetting();
            setting.UpdateDataRootURI = "http://127.0.0.1:" + port + "/";
            setting.Reg_Path = regPath;
            string settingFile = Path.Combine(root, "MstaUpdateSetting.xml");
            using (FileStream fs = File.Create(settingFile))
            {
                new XmlSerializer(typeof(MstaUpdateSetting)).Serialize(fs, setting);
            }
            settingFileBefore = settingFileField.GetValue(null);
            // Because the field is static, the new name applies to every caller in the process
            // until Dispose puts the old value back.
            settingFileField.SetValue(null, settingFile);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(regPath))
            {
                // Reg_Key keeps its default from the same MstaUpdateSetting instance that was
                // serialized above.
                key.SetValue(setting.Reg_Key, inst);
            }
        }

        public void Dispose()
        {
            settingFileField.SetValue(null, settingFileBefore);
            // false: no exception is raised if the key is already gone.
            Registry.CurrentUser.DeleteSubKeyTree(regPath, false);
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            Directory.Delete(root, true);
        }

        [Theory]
        [InlineData("older", true)]
        [InlineData("same minute", false)]
        [InlineData("missing", true)]
        public void CheckOffersTheUpdateOnlyForOlderOrMissingFiles(string installed, bool offered)
        {
            // The same-minute case adds 40 seconds, landing at 50 seconds past the same minute,
            // and expects no offer; the older case goes one minute back.
            DateTime serverTime = new DateTime(2026, 6, 1, 12, 30, 10);
            MstaFileInfo fi = new MstaFileInfo();
            fi.FileName = "f.txt";
            fi.FileURI = "f.txt";
            fi.FileTimeStamp = serverTime;
            MstaUpdateData dat = new MstaUpdateData();
            dat.addFile(fi);
            MstaUpdateDataFactory.saveData(dat, Path.Combine(srv, "mstaUpdate.xml"));
            // missing leaves no local file, and that is expected to count as needing the update.
            if (installed != "missing")
            {
                File.WriteAllText(Path.Combine(inst, "f.txt"), "installed");
                File.SetLastWriteTime(Path.Combine(inst, "f.txt"), installed == "older" ? serverTime.AddMinutes(-1) : serverTime.AddSeconds(40));
            }

            // the offer asks OK/Cancel (Cancel here, so no updater starts); "no update" only says OK
            bool? asked = null;
            using (TestUtil.Drive(f =>
            {
                // Only message boxes with this title are answered; returning null lets other forms
                // pass.
                if (!TestUtil.IsMessageBox(f) || f.Text != "MailStaffアップデート") return null;
                // An OK/Cancel box is the offer, and a box with only OK is the no-update notice.
                // asked stays null if no box appears, which fails either expected value.
                asked = f.Controls.Cast<Control>().Any(c => c.Text == "Cancel");
                return asked.Value ? "Cancel" : "OK";
            }))
            {
                MstaUpdateCheck.doCheckDialog();
            }
            Assert.Equal(offered, asked);
        }
    }
}
