/*
 * Starts the application: enables visual styles, builds the main window, optionally checks for
 * updates without a progress display, then runs the message loop on that window.
 */
using System;
using System.Windows.Forms;

namespace Fenmedor.Com.MailStaff
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Forms.MainForm form = new Forms.MainForm();
            // 起動時の更新バージョン確認
            if (Util.MstaConst.WakeUpdateExec) MstaUpdate.MstaUpdateCheck.doCheckNonProgress();
            Application.Run(form);
        }
    }
}
