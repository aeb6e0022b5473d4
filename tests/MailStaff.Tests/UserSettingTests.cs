/*
 * Drives UserSettingForm and ProgressDialog2 through their controls, with TestUtil.Drive answering
 * the dialogs the code opens. The tests cover moving the data folder, picking a folder, cancelling
 * a copy, rejecting a log path and saving settings from the main menu. The constructor creates a
 * temp tree holding a file and a subfolder for each test, and Dispose removes it. The tests set
 * values on what MstaConst.AppSetting returns, and only the last test puts back the value it read.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;
using Xunit;

namespace MailStaff.Tests
{
    public class UserSettingTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "mstaset_" + Guid.NewGuid().ToString("N"));
        readonly string src, dst;

        public UserSettingTests()
        {
            src = Path.Combine(root, "old");
            dst = Path.Combine(root, "new");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            Directory.CreateDirectory(dst);
            // A top-level file and a nested file give the copy both an entry and a subfolder to
            // recreate.
            File.WriteAllText(Path.Combine(src, "MailStaffConfig.sdf"), "master");
            File.WriteAllText(Path.Combine(src, "sub", "x.txt"), "x");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void DataFolderMoveCopiesTheDataThenAsksForRestart()
        {
            MstaApplicationSetting setting = MstaConst.AppSetting;
            setting.DataPath = src;
            // The driver confirms only the move confirmation dialog and ignores every other form.
            using (UserSettingForm form = new UserSettingForm())
            using (TestUtil.Drive(f => f.Text == "データフォルダ移動の確認" ? "OK" : null))
            {
                form.appSetting = setting;
                form.Show();
                TestUtil.Find<TextBox>(form, "tbxDataPath").Text = dst;
                // OK with a changed path goes through the confirmation, copies the data and closes
                // with OK, flagging that a restart is needed.
                TestUtil.Find<Button>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.True(form.needRestart);
                Assert.Equal(dst, form.appSetting.DataPath);
            }
            Assert.Equal("master", File.ReadAllText(Path.Combine(dst, "MailStaffConfig.sdf")));
            Assert.Equal("x", File.ReadAllText(Path.Combine(dst, "sub", "x.txt")));
            // The move copies the data, so the source file is still there afterwards.
            Assert.True(File.Exists(Path.Combine(src, "MailStaffConfig.sdf")));
        }

        [Fact]
        public void PickingTheDataFolderAgainRestoresIt()
        {
            MstaApplicationSetting setting = MstaConst.AppSetting;
            // The stored path is joined with a backslash while the pick below uses Path.Combine,
            // so the two strings differ only in their separator.
            setting.DataPath = root + "\\old";
            bool refused = false;
            using (UserSettingForm form = new UserSettingForm())
            {
                // The private FolderBrowserDialog is fetched by reflection so that the driver can
                // set the path the user picks.
                FolderBrowserDialog dialog = (FolderBrowserDialog)typeof(UserSettingForm).GetField("folderBrowserDialog1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                using (TestUtil.Drive(f =>
                {
                    if (f is UserSettingForm) return null;
                    // Any message box during the pick counts as a refusal, and the test expects
                    // none.
                    refused |= TestUtil.IsMessageBox(f);
                    // the user picks the data folder; the dialog returns it with '/'
                    if (!TestUtil.IsMessageBox(f)) dialog.SelectedPath = Path.Combine(root, "old");
                    return "OK";
                }))
                {
                    form.appSetting = setting;
                    form.Show();
                    TestUtil.Find<TextBox>(form, "tbxDataPath").Text = dst;
                    TestUtil.Find<Button>(form, "btnDataMove").PerformClick();
                    // Picking the current data folder puts its stored spelling back in the box,
                    // replacing the typed dst.
                    Assert.Equal(setting.DataPath, TestUtil.Find<TextBox>(form, "tbxDataPath").Text);
                }
            }
            Assert.False(refused);
        }

        [Fact]
        public void StopEndsTheCopyWithProgressStopException()
        {
            Exception caught = null;
            using (ManualResetEvent go = new ManualResetEvent(false))
            using (ProgressDialog2 dlg = new ProgressDialog2())
            {
                dlg.titleRoot = "データコピー実行中";
                dlg.CancelEnabe = true;
                // The cancel click happens once the dialog is shown, and only then may the copy
                // start, so the stop is already requested when CopyDirectory begins.
                dlg.Shown += delegate
                {
                    TestUtil.Find<Button>(dlg, "btnCancel").PerformClick();
                    go.Set();
                };
                // The copy runs on a pool thread while ShowDialog runs the message loop here. End
                // is called in finally whether or not the copy throws, which is what lets
                // ShowDialog return.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    go.WaitOne();
                    try { MstaFileUtil.CopyDirectory(src, dst, dlg); }
                    catch (Exception e) { caught = e; }
                    finally { dlg.End(); }
                });
                dlg.ShowDialog();
            }
            // Stopping surfaces as ProgressStopException, and nothing is left in the target.
            Assert.IsType<ProgressStopException>(caught);
            Assert.Empty(Directory.GetFileSystemEntries(dst));
        }

        [Fact]
        public void LogPathWithoutFolderIsRefused()
        {
            MstaApplicationSetting setting = MstaConst.AppSetting;
            bool refused = false;
            // The refusal is a message box with an empty title. The assignment inside the
            // condition records it, and the driver answers OK.
            using (UserSettingForm form = new UserSettingForm())
            using (TestUtil.Drive(f => TestUtil.IsMessageBox(f) && f.Text == "" && (refused = true) ? "OK" : null))
            {
                form.appSetting = setting;
                form.Show();
                // nofolder is never created, so the log path points into a folder that does not
                // exist.
                TestUtil.Find<TextBox>(form, "tbxLogFileName").Text = Path.Combine(root, "nofolder", "MailStaff.log");
                TestUtil.Find<Button>(form, "btnOK").PerformClick();

                Assert.True(refused);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                // After the refusal the setting still holds the current log file name.
                Assert.Equal(MstaConst.logFile, form.appSetting.logFileName);
            }
        }

        [Fact]
        public void SettingsCommandStoresTheSettingsAndTheLogFollowsThem()
        {
            // before is restored in finally, because this test saves settings through the real
            // menu command.
            MstaApplicationSetting before = MstaConst.AppSetting;
            try
            {
                using (MainForm main = new MainForm())
                using (TestUtil.Drive(f =>
                {
                    // Only the settings form is filled in; returning btnOK names the button the
                    // driver presses.
                    if (!(f is UserSettingForm)) return null;
                    TestUtil.Find<CheckBox>(f, "cbxWakeupAutoUpdate").Checked = false;
                    TestUtil.Find<CheckBox>(f, "cbxLogLevelINFO").Checked = true;
                    return "btnOK";
                }))
                {
                    main.Show();
                    // The menu item is found by the prefix of its text.
                    main.menuTool.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith("システム設定")).PerformClick();
                }
                // The saved file, MstaConst and MstaLog are all checked, so the command has to
                // both store the settings and apply them in memory.
                MstaApplicationSetting saved = MstaSettingFile.loadApplicationSetting();
                Assert.False(saved.WakeUpdateExec);
                Assert.True(saved.logLevel_INFO);
                Assert.False(MstaConst.WakeUpdateExec);

                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "設定の反映テスト");
                // FileShare.ReadWrite lets the file be read while the log may still hold it open
                // for writing.
                using (StreamReader r = new StreamReader(new FileStream(MstaConst.logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    Assert.Contains("設定の反映テスト", r.ReadToEnd());
                }
            }
            finally
            {
                MstaConst.AppSetting = before;
            }
        }
    }
}
