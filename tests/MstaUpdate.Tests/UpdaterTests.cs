/*
 * Runs the MstaUpdate updater as a separate mono process against a Python http.server, in a fresh
 * temp tree for each test. inst holds copies of the test's exe and dll files plus the settings
 * XML; srv is the folder served; HOME and XDG_CONFIG_HOME point under the tree, so the log and the
 * work folders land there too. Publish writes files and the mstaUpdate.xml list to srv, RunUpdater
 * starts the updater in auto mode and waits for it, and LogText reads the log. The tests cover a
 * normal update, an unreachable server, restoring backups after a failed write, waiting on a
 * running program, and log setup with a bare file name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using MstaUpdate;
using Xunit;

namespace MstaUpdate.Tests
{
    /// <summary>
    /// MstaUpdate.exe run as a user would: installed in a folder of its own (no registry key, so
    /// that folder is the install folder), its settings pointing at a local HTTP server.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// a.txt is installed with OldTime. NewTime is the server time Publish gives a.txt, written
        /// there as a string.
        /// </summary>
        static readonly DateTime OldTime = new DateTime(2026, 1, 1, 10, 0, 0);
        static readonly DateTime NewTime = new DateTime(2026, 6, 1, 12, 30, 0);
        readonly string root, inst, srv;
        readonly Process server;
        /// <summary>
        /// Set by the waiting test before Publish, which copies it into every entry.
        /// </summary>
        string stopProcess = "";

        public UpdaterTests()
        {
            root = Path.Combine(Path.GetTempPath(), "mstaupd_" + Guid.NewGuid().ToString("N"));
            inst = Path.Combine(root, "inst");
            srv = Path.Combine(root, "srv");
            Directory.CreateDirectory(inst);
            Directory.CreateDirectory(srv);
            // The updater and its assemblies are copied from the test's own folder, so the exe
            // runs from inst.
            foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                if (f.EndsWith(".exe") || f.EndsWith(".dll")) File.Copy(f, Path.Combine(inst, Path.GetFileName(f)));
            }
            int port = TestUtil.FreePort();
            MstaUpdateSetting setting = new MstaUpdateSetting();
            setting.UpdateDataRootURI = "http://127.0.0.1:" + port + "/";
            using (FileStream fs = File.Create(Path.Combine(inst, "MstaUpdateSetting.xml")))
            {
                new XmlSerializer(typeof(MstaUpdateSetting)).Serialize(fs, setting);
            }
            // The server starts only after the settings file is written; it serves srv on a free
            // loopback port.
            server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port + " --directory " + srv) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            TestUtil.WaitForPort(port);
            File.WriteAllText(Path.Combine(inst, "a.txt"), "old a");
            File.SetLastWriteTime(Path.Combine(inst, "a.txt"), OldTime);
        }

        public void Dispose()
        {
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            Directory.Delete(root, true);
        }

        /// <summary>Puts files on the server and lists them in mstaUpdate.xml.</summary>
        void Publish(params string[] nameTimeContent)
        {
            MstaUpdateData dat = new MstaUpdateData();
            // Arguments come in threes: path, timestamp and content. A path with a folder, such as
            // sub/b.txt, keeps that folder in FilePath.
            for (int i = 0; i < nameTimeContent.Length; i += 3)
            {
                MstaFileInfo fi = new MstaFileInfo();
                fi.FilePath = Path.GetDirectoryName(nameTimeContent[i]);
                fi.FileName = Path.GetFileName(nameTimeContent[i]);
                // Server copies sit flat under files/ and are keyed by file name alone.
                fi.FileURI = "files/" + fi.FileName;
                // The timestamps carry no zone, so they compare directly with the local times that
                // GetLastWriteTime returns in the asserts.
                fi.FileTimeStamp = DateTime.Parse(nameTimeContent[i + 1]);
                fi.stopProcess = stopProcess;
                Directory.CreateDirectory(Path.Combine(srv, "files"));
                File.WriteAllText(Path.Combine(srv, fi.FileURI), nameTimeContent[i + 2]);
                dat.addFile(fi);
            }
            MstaUpdateDataFactory.saveData(dat, Path.Combine(srv, "mstaUpdate.xml"));
        }

        string LogText()
        {
            // The log lands under XDG_CONFIG_HOME, which RunUpdater points at root/cfg. A missing
            // log reads as empty.
            string log = Path.Combine(root, "cfg", "fenmedor", "MailStaff", "MstaUpdate.log");
            if (!File.Exists(log)) return "";
            using (StreamReader r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return r.ReadToEnd();
            }
        }

        /// <summary>Runs "MstaUpdate.exe auto" until it ends, or until the log shows the given line
        /// (the program then waits on a message box, which nobody closes here: it is ended).</summary>
        void RunUpdater(string waitForLog)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(inst, "MstaUpdate.exe") + "\" auto");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // MONO_IOMAP makes mono tolerate Windows-style paths and differences in case.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // HOME and XDG_CONFIG_HOME keep the updater's per-user files inside the temp tree.
            psi.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(root, "cfg");
            using (Process p = Process.Start(psi))
            {
                // An empty handler together with BeginOutputReadLine keeps draining stdout, so the
                // child does not block on a full pipe.
                p.OutputDataReceived += delegate { };
                p.BeginOutputReadLine();
                DateTime limit = DateTime.Now.AddSeconds(60);
                // Polls every 200 ms for up to 60 seconds; when waitForLog is given, the loop also
                // ends as soon as the log contains that line.
                while (!p.HasExited && DateTime.Now < limit && (waitForLog == null || !LogText().Contains(waitForLog)))
                {
                    Thread.Sleep(200);
                }
                bool ended = p.HasExited;
                if (!ended) p.Kill();
                // Waiting after Kill makes sure the process is gone before the next run or before
                // Dispose deletes root.
                p.WaitForExit();
                // Passes when the awaited line appeared or, with no line given, when the updater
                // exited by itself. The log text serves as the failure message.
                Assert.True(waitForLog != null ? LogText().Contains(waitForLog) : ended, LogText());
            }
        }

        [Fact]
        public void ReplacesOlderAddsNewWithServerTimesThenFindsNoUpdate()
        {
            // a.txt is older locally and gets replaced; sub/b.txt is new, and its folder has to be
            // created.
            Publish("a.txt", "2026-06-01T12:30:00", "new a", "sub/b.txt", "2026-06-02T08:15:00", "new b");
            RunUpdater(null);
            Assert.Contains("MstaUpdate NORMAL END. FILE UPDATE", LogText());
            Assert.Equal("new a", File.ReadAllText(Path.Combine(inst, "a.txt")));
            // The installed files take the server timestamps, not the download time.
            Assert.Equal(NewTime, File.GetLastWriteTime(Path.Combine(inst, "a.txt")));
            Assert.Equal("new b", File.ReadAllText(Path.Combine(inst, "sub", "b.txt")));
            Assert.Equal(new DateTime(2026, 6, 2, 8, 15, 0), File.GetLastWriteTime(Path.Combine(inst, "sub", "b.txt")));
            // the work folder (downloads and backups) is removed
            Assert.Empty(Directory.GetDirectories(Path.Combine(root, "cfg", "fenmedor", "MailStaff"), "UPDATE_*"));

            // A second run with the same list finds every file current.
            RunUpdater("NO NEW FILE");
        }

        [Fact]
        public void ServerNotAnsweringIsUpdateErrorAndFilesStay()
        {
            Publish("a.txt", "2026-06-01T12:30:00", "new a");
            // The list is published, but the server is gone before the updater asks, so the check
            // itself fails.
            server.Kill();
            server.WaitForExit();
            RunUpdater("更新エラー");
            Assert.Equal("old a", File.ReadAllText(Path.Combine(inst, "a.txt")));
            Assert.Equal(OldTime, File.GetLastWriteTime(Path.Combine(inst, "a.txt")));
        }

        [Fact]
        public void FailedReplacementPutsBackupsBack()
        {
            // x/c.txt can't be written: a file named x stands where its folder would be made
            File.WriteAllText(Path.Combine(inst, "x"), "x");
            // a.txt is a valid update sitting beside the failing one. The asserts show it ends
            // with its old content and time, and that x is left untouched.
            Publish("a.txt", "2026-06-01T12:30:00", "new a", "x/c.txt", "2026-06-01T12:30:00", "new c");
            RunUpdater("更新エラー");
            Assert.Contains("ファイル戻し", LogText());
            Assert.Equal("old a", File.ReadAllText(Path.Combine(inst, "a.txt")));
            Assert.Equal(OldTime, File.GetLastWriteTime(Path.Combine(inst, "a.txt")));
            Assert.Equal("x", File.ReadAllText(Path.Combine(inst, "x")));
        }

        [Fact]
        public void WaitsForTheClosedProgramToEndBeforeReplacing()
        {
            // a running program that, asked to close, saves a.txt and ends a second later
            string script = Path.Combine(root, "stopper.py"), ready = Path.Combine(root, "ready");
            // The script writes the ready file once its SIGTERM handler is in place. On SIGTERM it
            // waits a second, writes a.txt and exits.
            File.WriteAllText(script, "import signal, sys, time\n"
                + "def close(*a):\n    time.sleep(1)\n    open(sys.argv[1], 'w').write('saved at close')\n    sys.exit(0)\n"
                + "signal.signal(signal.SIGTERM, close)\nopen(sys.argv[2], 'w').write('')\n"
                + "while True: time.sleep(0.1)\n");
            // named as the update list names it: a copy of python3 (a process is known by its program file)
            stopProcess = "mstastopper" + Guid.NewGuid().ToString("N").Substring(0, 4);
            // The copy runs under stopProcess's name, the name the update list gives as the
            // program to stop.
            File.Copy("/usr/bin/python3", Path.Combine(root, stopProcess));
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(root, stopProcess), script + " " + Path.Combine(inst, "a.txt") + " " + ready);
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            using (Process stopper = Process.Start(psi))
            {
                // Waits up to 10 seconds for the ready file, so the handler is in place before the
                // updater signals.
                for (int i = 0; i < 100 && !File.Exists(ready); i++) Thread.Sleep(100);
                Publish("a.txt", "2026-06-01T12:30:00", "new a");
                RunUpdater(null);
                // The stopper must have ended. The new a.txt content then shows the updater
                // replaced the file after the stopper's own write at close.
                Assert.True(stopper.WaitForExit(10000));
            }
            Assert.Contains("MstaUpdate NORMAL END. FILE UPDATE", LogText());
            Assert.Equal("new a", File.ReadAllText(Path.Combine(inst, "a.txt")));
        }

        [Fact]
        public void LogWithAPlainFileNameIsSetUp()
        {
            string cwd = Environment.CurrentDirectory;
            // A bare file name resolves against the current directory, which is process-wide, so
            // the test moves it into root and restores it in finally.
            Environment.CurrentDirectory = root;
            try
            {
                new MstaUpdateLog("plain.log", 1, "INFO").outLog(MstaUpdateLog.LOG_LVL.INFO, "hello");
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            Assert.Contains("hello", File.ReadAllText(Path.Combine(root, "plain.log")));
        }
    }
}
