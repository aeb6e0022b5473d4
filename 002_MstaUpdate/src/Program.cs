/*
 * Starts the updater by running MailForm, passing the first command-line argument, if there is
 * one, as its mode.
 */
using System;
using System.Windows.Forms;

namespace MstaUpdate
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// 引数：[manual|auto] 省略時は manual
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			MailForm form = new MailForm();
			// Without arguments, mode keeps MailForm's own value.
			if (args.Length > 0)
			{
				form.mode = args[0];
			}
			Application.Run(form);
		}
	}
}
