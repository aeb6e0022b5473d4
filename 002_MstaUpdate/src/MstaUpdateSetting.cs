/*
 * Settings record deserialized from XML by MstaUpdateSettingFile; each field initializer is the
 * value kept when that element is absent from the file.
 */
using System;
using System.Windows.Forms;

namespace MstaUpdate
{
	public class MstaUpdateSetting
	{
        public const String REG_KIND_UserLocal = "UserLocal";
        public const String REG_KIND_LocalMachine = "LocalMachine";

		/// <summary>
		/// Expected to be one of the two constants above; nothing in this class validates the
		/// string.
		/// </summary>
		public string Reg_kind = REG_KIND_UserLocal;	// [UserLocal|LocalMachine] デフォルトは UserLocal
		public string Reg_Path = "Software\\fenmedor\\MailStaff";		//レジストリパス
		public string Reg_Key = "PATH";				//[PATH|TEST_PATH] インストールパス
		public string APPDATA_Path = "fenmedor\\MailStaff";	//ログ出力先

		public string LogFileName = "MstaUpdate.log";	//ファイル名固定
		public int LogMaxSizeMB = 10;	//ログファイル最大MB
		/// <summary>
		/// Parsed by MstaUpdateLog, where an unrecognised value leaves every level enabled.
		/// </summary>
		public string LogLevel = "DEBUG";		// DEBUG|INFO|WARN|ERROR|NONE

        public string UpdateDataRootURI = "http://www.fenmedor.example/download/mailstaff/Update/";   //アップデートデータルートURI
        public string UpdateDataFileName = "mstaUpdate.xml";  //アップデート情報ファイル名

		public MstaUpdateSetting()
		{
		}
	}
}
