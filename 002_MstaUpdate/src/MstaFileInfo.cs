/*
 * Plain data record for one update file, serialized by XmlSerializer as an element of
 * MstaUpdateData's files array.
 */
using System;

namespace MstaUpdate
{
	public class MstaFileInfo
	{
		public string FilePath = "";		//ファイルパス
		public string FileName = "";		//ファイル名
		public string FileURI = "";			//ダウンロードURL
        public System.DateTime FileTimeStamp;     //最終更新日時
		public bool exec;					//実行可否
		public string stopProcess = "";		//実行停止するプロセス名("outlook.exe")

		public MstaFileInfo()
		{
		}
	}
}
