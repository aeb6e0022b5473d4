using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            File.WriteAllText(Path.Combine(src, "MailStaffConfig.sdf"), "master");
            File.WriteAllText(Path.Combine(src, "sub", "x.txt"), "x");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Answers the modal windows that a click opens: every 100 ms each open form not yet
        /// answered is handed to answer, which returns the button (name or text) to press.
        /// </summary>
        internal static System.Windows.Forms.Timer Drive(Func<Form, string> answer)
        {
            HashSet<Form> done = new HashSet<Form>();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 100;
            t.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (done.Contains(f)) continue;
                    string button = answer(f);
                    if (button == null) continue;
                    done.Add(f);
                    Button b = AllControls(f).OfType<Button>().First(c => c.Name == button || c.Text == button);
                    f.BeginInvoke((MethodInvoker)delegate { b.PerformClick(); });
                }
            };
            t.Start();
            return t;
        }

        static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grand in AllControls(child)) yield return grand;
            }
        }

        internal static bool IsMessageBox(Form f)
        {
            return f.GetType().Name == "MessageBoxForm";
        }

        static T Find<T>(Form f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true)[0];
        }

        [Fact]
        public void DataFolderMoveCopiesTheDataThenAsksForRestart()
        {
            MstaApplicationSetting setting = MstaConst.AppSetting;
            setting.DataPath = src;
            using (UserSettingForm form = new UserSettingForm())
            using (Drive(f => f.Text == "データフォルダ移動の確認" ? "OK" : null))
            {
                form.appSetting = setting;
                form.Show();
                Find<TextBox>(form, "tbxDataPath").Text = dst;
                Find<Button>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.True(form.needRestart);
                Assert.Equal(dst, form.appSetting.DataPath);
            }
            Assert.Equal("master", File.ReadAllText(Path.Combine(dst, "MailStaffConfig.sdf")));
            Assert.Equal("x", File.ReadAllText(Path.Combine(dst, "sub", "x.txt")));
            Assert.True(File.Exists(Path.Combine(src, "MailStaffConfig.sdf")));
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
                dlg.Shown += delegate
                {
                    Find<Button>(dlg, "btnCancel").PerformClick();
                    go.Set();
                };
                ThreadPool.QueueUserWorkItem(delegate
                {
                    go.WaitOne();
                    try { MstaFileUtil.CopyDirectory(src, dst, dlg); }
                    catch (Exception e) { caught = e; }
                    finally { dlg.End(); }
                });
                dlg.ShowDialog();
            }
            Assert.IsType<ProgressStopException>(caught);
            Assert.Empty(Directory.GetFileSystemEntries(dst));
        }

        [Fact]
        public void LogPathWithoutFolderIsRefused()
        {
            MstaApplicationSetting setting = MstaConst.AppSetting;
            bool refused = false;
            using (UserSettingForm form = new UserSettingForm())
            using (Drive(f => IsMessageBox(f) && f.Text == "" && (refused = true) ? "OK" : null))
            {
                form.appSetting = setting;
                form.Show();
                Find<TextBox>(form, "tbxLogFileName").Text = Path.Combine(root, "nofolder", "MailStaff.log");
                Find<Button>(form, "btnOK").PerformClick();

                Assert.True(refused);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.Equal(MstaConst.logFile, form.appSetting.logFileName);
            }
        }

        [Fact]
        public void SettingsCommandStoresTheSettingsAndTheLogFollowsThem()
        {
            MstaApplicationSetting before = MstaConst.AppSetting;
            try
            {
                using (MainForm main = new MainForm())
                using (Drive(f =>
                {
                    if (!(f is UserSettingForm)) return null;
                    Find<CheckBox>(f, "cbxWakeupAutoUpdate").Checked = false;
                    Find<CheckBox>(f, "cbxLogLevelINFO").Checked = true;
                    return "btnOK";
                }))
                {
                    main.Show();
                    main.menuTool.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith("システム設定")).PerformClick();
                }
                MstaApplicationSetting saved = MstaSettingFile.loadApplicationSetting();
                Assert.False(saved.WakeUpdateExec);
                Assert.True(saved.logLevel_INFO);
                Assert.False(MstaConst.WakeUpdateExec);

                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "設定の反映テスト");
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
