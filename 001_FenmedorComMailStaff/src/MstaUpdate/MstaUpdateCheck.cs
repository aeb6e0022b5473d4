/*
 * Checks a remote update list against the installed files and, if any are newer or missing, offers
 * to start the external updater. Each public entry point queues UpdateCheck on a thread-pool
 * thread with a progress object: doCheckNonProgress uses a plain callback and returns at once,
 * while doCheckDialog shows a modal progress dialog and then pumps messages until logicEnd is set.
 * UpdateCheck loads the settings, then finds the install folder from the registry or falls back to
 * the startup folder. It downloads the update XML through readUpdateData and compares timestamps
 * per file, using createPath to build the local paths.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;

namespace MstaUpdate
{
    class MstaUpdateCheck
    {
        /// <summary>
        /// Set to true only after the user accepts the update and the updater process is started.
        /// </summary>
        public bool updateExec = false;
        /// <summary>
        /// Set in UpdateCheck's finally block, so it becomes true on success, cancel, early return
        /// or failure alike; doCheckDialog waits on it.
        /// </summary>
        public bool logicEnd = false;
        /// <summary>
        /// When true, a "no updates" message box is shown; when false, the text goes to the
        /// progress object instead, followed by a one-second pause.
        /// </summary>
        public bool noUpdateDialog = true;

        /// <summary>
        /// Fire-and-forget variant: it does not wait for the worker, and with noUpdateDialog false
        /// the user sees nothing when everything is current.
        /// </summary>
        public static void doCheckNonProgress()
        {
            ProgressCallback dpr = new ProgressCallback();
            dpr.titleRoot = "更新バージョンの確認";

            MstaUpdateCheck p = new MstaUpdateCheck();
            p.noUpdateDialog = false;
            // The progress object is passed as the work item state and becomes UpdateCheck's
            // status argument.
            ThreadPool.QueueUserWorkItem(new WaitCallback(p.UpdateCheck), dpr);
        }
        public static void doCheckDialog()
        {
            // progress
            ProgressDialog2 dpr = new ProgressDialog2();
            dpr.titleRoot = "更新バージョンの確認";
            dpr.titleStatus = false;
            dpr.CancelEnabe = true;

            MstaUpdateCheck p = new MstaUpdateCheck();
            p.noUpdateDialog = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(p.UpdateCheck), dpr);

            // ShowDialog blocks this thread while the worker drives the dialog through the
            // progress interface.
            dpr.ShowDialog();
            dpr.Dispose();

            // The worker may still be running after the dialog closes (for example, while its
            // message boxes are open), so this loop keeps pumping messages every 100 ms until the
            // finally block sets logicEnd.
            while (!p.logicEnd)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs on a pool thread; status must be an IProgressCallback. Progress moves 0, 1, 2, 10,
        /// 30, then 40 to 100 across the file loop.
        /// </summary>
        private void UpdateCheck(object status)
        {
            IProgressCallback progress = null;
            try
            {
                progress = status as IProgressCallback;
                progress.Begin(0, 100);
                progress.SetText("更新情報の取得");
                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "更新情報の取得");

                progress.StepTo(0);

                //--------------------------------
                // アップデート設定ロード
                //--------------------------------
                string installPath = "";

                progress.SetText("更新設定ファイル読み込み");
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "UpdateSettingLoad start");
                MstaUpdateSetting setting = MstaUpdateSettingFile.loadUpdateSetting();
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "UpdateSettingLoad end");

                progress.StepTo(1);

                //----------------------------------
                // インストールパス取得
                //----------------------------------
                string mailStaffPathRoot = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), setting.APPDATA_Path);

                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "MstaUpdateSetting---------------- ");
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "Reg_kind : " + setting.Reg_kind);
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "Reg_Path : " + setting.Reg_Path);
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "Reg_Key : " + setting.Reg_Key);
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "APPDATA_Path : " + setting.APPDATA_Path);
                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "UpdateDataRootURI : " + setting.UpdateDataRootURI);
                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "UpdateDataFileName : " + setting.UpdateDataFileName);
                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "----------------------------------");

                progress.StepTo(2);

                try
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "setting.Reg_kind=" + setting.Reg_kind);

                    // Any value other than the LocalMachine kind reads from HKEY_CURRENT_USER.
                    if (setting.Reg_kind == MstaUpdateSetting.REG_KIND_LocalMachine)
                    {
                        // OpenSubKey returns null for a missing key, so the GetValue call throws
                        // and the catch below falls back to the startup folder.
                        RegistryKey rKey = Registry.LocalMachine.OpenSubKey(setting.Reg_Path);
                        // A missing value yields null rather than an exception; that case is
                        // rejected below.
                        installPath = (string)rKey.GetValue(setting.Reg_Key);
                        rKey.Close();

                        MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "installPath=" + installPath);
                    }
                    else
                    {
                        RegistryKey rKey = Registry.CurrentUser.OpenSubKey(setting.Reg_Path);
                        installPath = (string)rKey.GetValue(setting.Reg_Key);
                        rKey.Close();

                        MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "installPath=" + installPath);
                    }
                }
                catch (Exception eee)
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "RegExeption", eee);
                    // Any registry failure leaves installPath set to the folder the running
                    // executable started from.
                    installPath = Application.StartupPath;

                    MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "installPath=" + installPath);
                }

                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "installPath=" + installPath);
                // A null here only comes from a registry key that exists without the named value.
                if (installPath == null)
                {
                    throw new ApplicationException("インストールフォルダの取得に失敗しました。終了します");
                }
                if (!Directory.Exists(installPath))
                {
                    throw new ApplicationException("インストールフォルダがありませ。PATH[ " + installPath + " ] 終了します");
                }

                //--------------------------------
                // アップデートXML取得処理
                //--------------------------------
                progress.SetText("更新情報ファイルの取得：" + setting.UpdateDataRootURI + setting.UpdateDataFileName);
                progress.StepTo(10);

                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "更新ファイルXML取得start");
                // The root URI and file name are concatenated as-is, so the root must end with its
                // own separator.
                MstaUpdateData updataData = readUpdateData(setting.UpdateDataRootURI + setting.UpdateDataFileName);
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "更新ファイルXML取得end");

                progress.StepTo(30);

                // ret
                bool updateFlag = false;
                // 更新の必要なファイルを格納するリスト
                ArrayList ftable = new ArrayList();
                //----------------------------------
                // ファイル更新処理
                //----------------------------------
                for (int i = 0; i < updataData.files.Length; i++)
                {
                    progress.SetText("更新ファイルチェック（" + (i + 1) + " / " + updataData.files.Length + "）");
                    // Integer math maps the loop onto 40 to 99: with 5 files and i = 2, 40 + 120 /
                    // 5 = 64. Multiplying before dividing keeps small counts from rounding to 40.
                    progress.StepTo(40 + 60 * i / updataData.files.Length);

                    string tLocalPath = createPath(installPath, updataData.files[i], false);
                    MstaLog.outLog(MstaLog.LOG_LVL.INFO, "--------------------------------------------------");
                    MstaLog.outLog(MstaLog.LOG_LVL.INFO, "FileName=" + updataData.files[i].FileName);
                    MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "targetpath=" + tLocalPath);

                    if (File.Exists(tLocalPath))
                    {
                        // インストールされているファイルの日付
                        FileInfo tFileInfo = new FileInfo(tLocalPath);
                        // Both timestamps are cut to whole minutes, so local 10:15:59 and server
                        // 10:15:01 compare equal and no update is flagged.
                        DateTime installFileDate = new DateTime(tFileInfo.LastWriteTime.Year, tFileInfo.LastWriteTime.Month, tFileInfo.LastWriteTime.Day, tFileInfo.LastWriteTime.Hour, tFileInfo.LastWriteTime.Minute, 0);

                        DateTime updateFileDate = new DateTime(updataData.files[i].FileTimeStamp.Year, updataData.files[i].FileTimeStamp.Month, updataData.files[i].FileTimeStamp.Day, updataData.files[i].FileTimeStamp.Hour, updataData.files[i].FileTimeStamp.Minute, 0);
                        // Only a strictly newer server time triggers an update; a newer local file
                        // is treated the same as an equal one.
                        if (installFileDate < updateFileDate)
                        {
                            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "!! UpdateFile");
                            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "target Time =" + installFileDate.ToString());
                            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "server Time =" + updateFileDate.ToString());

                            // The queued entries are only collected here; after the loop, just the
                            // updateFlag result decides what happens.
                            ftable.Add(updataData.files[i]);
                            updateFlag = true;
                        }
                        else
                        {
                            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "Same Date");
                            MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "target Time =" + installFileDate.ToString());
                            MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "server Time =" + updateFileDate.ToString());
                        }
                    }
                    else
                    {
                        MstaLog.outLog(MstaLog.LOG_LVL.INFO, "!! NewFile");

                        ftable.Add(updataData.files[i]);
                        updateFlag = true;
                    }
                }

                // Update処理
                progress.StepTo(100);

                // 更新ダイアログ
                if (updateFlag)
                {
                    // ダイアログ表示
                    MstaLog.outLog(MstaLog.LOG_LVL.INFO, "最新バージョンがあります。最新版をダウンロードして置き換えますか。");

                    DialogResult res = MessageBox.Show("最新バージョンがあります。最新版をダウンロードして置き換えますか。", "MailStaffアップデート", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    if (res == DialogResult.Cancel)
                    {
                        MstaLog.outLog(MstaLog.LOG_LVL.INFO, "キャンセル");
                        // This return still runs the finally block, so the progress object is
                        // ended and logicEnd is set.
                        return;
                    }
                    // MstaUdateを起動して終了
                    updateExec = true;

                    MstaLog.outLog(MstaLog.LOG_LVL.INFO, "更新処理の起動：" + MstaConst.DoMstaUpdate + " " + MstaConst.DoMstaUpdate_Arg_auto);
                    // Launches the separate updater with its automatic-mode argument; this method
                    // does not wait for that process.
                    System.Diagnostics.Process.Start(MstaConst.DoMstaUpdate, MstaConst.DoMstaUpdate_Arg_auto);
                }
                else
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.INFO, "更新ファイルはありません");

                    // ダイアログ表示
                    if (noUpdateDialog)
                    {
                        MessageBox.Show("更新ファイルはありません。", "MailStaffアップデート", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        progress.SetText("更新ファイルはありません。");
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (ProgressStopException e)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, "更新バージョンの確認を中止しました。", e);
                MessageBox.Show("更新バージョンの確認を中止しました。");
            }
            catch (Exception e)
            {
                // ApplicationException comes from the install-folder checks above and is logged as
                // a warning; anything else is logged as an error. Both show the same kind of
                // dialog.
                if (e is ApplicationException)
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "更新バージョンの確認ができませんでした。理由：" + e.Message, e);
                    MessageBox.Show("更新バージョンの確認ができませんでした。理由：" + e.Message, "更新確認失敗", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.ERROR, "更新バージョンの確認に失敗しました。理由：" + e.Message, e);

                    MessageBox.Show("更新バージョンの確認に失敗しました。理由：" + e.Message, "更新確認失敗", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            finally
            {
                // The null check covers failures before progress was assigned.
                if (progress != null)
                {
                    progress.End();
                }

                logicEnd = true;
            }
        }


        /// <summary>
        /// XMLを取得する
        /// </summary>
        /// <param name="URI">URI</param>
        private MstaUpdateData readUpdateData(string URI)
        {
            // The response stream is disposed by the using block before the client is disposed in
            // finally, even if parsing throws.
            WebClient wc = new WebClient();
            try
            {
                using (Stream xmlStream = wc.OpenRead(URI))
                {
                    return MstaUpdateDataFactory.loadData(xmlStream);
                }
            }
            finally
            {
                wc.Dispose();
            }
        }

        /// <summary>
        /// Joins root, the optional FilePath subfolder and FileName. For example, "C:\App", "lib"
        /// and "a.dll" give "C:\App\lib\a.dll", while an empty FilePath gives "C:\App\a.dll". With
        /// createDir set, it also creates the parent folder.
        /// </summary>
        private string createPath(string root, MstaFileInfo fi, bool createDir)
        {
            string ret = root;
            if (fi.FilePath != null && fi.FilePath.Length > 0)
            {
                ret = Path.Combine(ret, fi.FilePath);
            }
            ret = Path.Combine(ret, fi.FileName);

            if (createDir)
            {
                if (!Directory.Exists(Path.GetDirectoryName(ret)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(ret));
                }
            }

            return ret;
        }
    }
}
