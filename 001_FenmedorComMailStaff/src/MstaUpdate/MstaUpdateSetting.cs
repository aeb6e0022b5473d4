/*
 * Locates, loads and saves the updater's own settings, an XML-serialized MstaUpdateSetting kept
 * beside the executable. The path is fixed once from Application.StartupPath. loadUpdateSetting
 * throws when the file is absent, so callers can test UpdateSettingFileExists first, and
 * saveUpdateSetting overwrites the file. The field initializers in MstaUpdateSetting also act as
 * defaults for any element the XML leaves out, because XmlSerializer builds the object with its
 * constructor and then assigns only the elements it finds.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MstaUpdate
{
	/// <summary>
	/// 概要の説明です。
	/// </summary>
	public class MstaUpdateSettingFile
	{
		/// <summary>
		/// Static, so the full path is built once, on first use of the class, from the startup
		/// folder plus the fixed file name.
		/// </summary>
		private static String	UpdateSettingFileName =	Application.StartupPath + "\\MstaUpdateSetting.xml";

		public static bool UpdateSettingFileExists()
		{
			return	File.Exists( UpdateSettingFileName );
		}

		public static MstaUpdateSetting loadUpdateSetting()
		{
			string	fileName = UpdateSettingFileName;
			if(!File.Exists(fileName))
			{
				// A missing file is reported as an ApplicationException carrying the full path,
				// rather than as the FileNotFoundException the FileStream would raise.
				throw new ApplicationException("アプリケーション設定ファイルがありません。path:" + fileName );
			}
			XmlSerializer s = new XmlSerializer( typeof( MstaUpdateSetting ) );
			// The file is opened read-only with FileShare.Read, so other readers can hold it open
			// at the same time.
			FileStream fs = new FileStream( fileName , FileMode.Open , FileAccess.Read , FileShare.Read );
			try
			{
				return (MstaUpdateSetting) s.Deserialize( fs );
			}
			finally
			{
				fs.Close();
			}
		}

		public static void saveUpdateSetting( MstaUpdateSetting dat )
		{
			string fileName = UpdateSettingFileName;
			string directory = Path.GetDirectoryName(fileName);
			if(!Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}

			XmlSerializer s = new XmlSerializer( typeof( MstaUpdateSetting ) );
			// FileMode.Create truncates any existing settings file before the new XML is written.
			FileStream fs = new FileStream( fileName , FileMode.Create );
			try
			{
				s.Serialize( fs , dat );
			}
			finally
			{
				fs.Close();
			}
		}
	}

	public class MstaUpdateSetting
	{
		/// <summary>
		/// Reg_kind is compared against these two strings; new settings start as UserLocal.
		/// </summary>
		public const string REG_KIND_UserLocal   = "UserLocal";
		public const string REG_KIND_LocalMachine   = "LocalMachine";

		public string		Reg_kind = REG_KIND_UserLocal;
		public string		Reg_Path = @"Software\fenmedor\MailStaff";
		public string		Reg_Key  = @"PATH";
		public string		APPDATA_Path = @"fenmedor\MailStaff";

		public string		LogFileName = @"MstaUpdate.log";
		public int			LogMaxSizeMB = 10;
		public string		LogLevel = @"DEBUG";

		public string		UpdateDataRootURI = @"http://www.fenmedor.example/download/mailstaff/Update/";
		public string		UpdateDataFileName = @"mstaUpdate.xml";

		public MstaUpdateSetting()
		{
		}
	}
}
