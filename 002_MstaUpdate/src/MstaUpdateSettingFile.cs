/*
 * Loads and saves the MstaUpdateSetting record as XML in one fixed file beside the running
 * executable. Loading throws an ApplicationException when that file is missing, so callers can
 * check UpdateSettingFileExists first. Saving creates the folder if needed and overwrites the
 * whole file with the given record.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace MstaUpdate
{
	public class MstaUpdateSettingFile
	{
		/// <summary>
		/// Resolved once from the executable's startup folder when the class is first used, so
		/// every method works on the same path.
		/// </summary>
		private static string UpdateSettingFileName = System.Windows.Forms.Application.StartupPath + @"\MstaUpdateSetting.xml"; //アップデート設定ファイル名

		public MstaUpdateSettingFile()
		{
		}

		/// <summary>
		/// アップデート設定ファイルの存在チェック
		/// </summary>
		public static bool UpdateSettingFileExists()
		{
			if(File.Exists(UpdateSettingFileName)) return true;

			return false;
		}

		/// <summary>
		/// 設定ファイルより設定情報を取得する
		/// </summary>
		public static MstaUpdateSetting loadUpdateSetting()
		{
			//アプリケーション設定ファイルのロードチェック
			if(!File.Exists(UpdateSettingFileName))
			{
				// Thrown before any stream is opened, so a missing file never reaches the
				// serializer.
				throw new ApplicationException("アプリケーション設定ファイルがありません。path:" + UpdateSettingFileName);
			}
			var serializer = new XmlSerializer(typeof(MstaUpdateSetting));
			// Read access with shared read lets other readers open the file at the same time.
			var stream     = new FileStream(UpdateSettingFileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
			try
			{
				return (MstaUpdateSetting)serializer.Deserialize(stream);
			}
			finally
			{
				stream.Close();
			}
		}

		/// <summary>
		/// アップデート設定情報を設定ファイルへ保存
		/// </summary>
		public static void saveUpdateSetting(MstaUpdateSetting dat)
		{
			//アプリケーション設定ファイルの保存
			String DirName = Path.GetDirectoryName(UpdateSettingFileName);
			if(!Directory.Exists(DirName))
			{
				Directory.CreateDirectory(DirName);
			}
			var serializer = new XmlSerializer(typeof(MstaUpdateSetting));
			// FileMode.Create truncates the file, so only the values held in dat are written and
			// nothing from the old file survives.
			var stream     = new FileStream(UpdateSettingFileName, FileMode.Create);
			try
			{
				serializer.Serialize(stream,dat);
			}
			finally
			{
				stream.Close();
			}
		}
	}
}
