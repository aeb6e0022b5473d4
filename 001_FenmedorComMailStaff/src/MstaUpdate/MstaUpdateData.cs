/*
 * Reads and writes an update manifest as XML. MstaUpdateData holds a version string and an array
 * of MstaFileInfo entries, and MstaUpdateDataFactory converts that object to a file and back
 * through XmlSerializer. loadData reads from any stream the caller opens, while saveData opens its
 * own file by path.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace MstaUpdate
{
	public class MstaUpdateDataFactory
	{
		/// <summary>
		/// 設定データーを読込みます。
		/// </summary>
		/// <returns></returns>
		public static MstaUpdateData loadData(Stream stream)
		{
			XmlSerializer s = new XmlSerializer( typeof( MstaUpdateData ) );
			try
			{
				return (MstaUpdateData) s.Deserialize( stream );
			}
			finally
			{
				// The stream is closed here even when deserialization throws, so a caller can't
				// reuse it after loadData returns or fails.
				stream.Close();
			}
		}

		/// <summary>
		/// 設定データーを保存します。
		/// </summary>
		/// <param name="dat"></param>
		public static void saveData( MstaUpdateData dat ,string path)
		{
			string fileName = path;
			string directory = Path.GetDirectoryName(fileName);
			// A bare file name such as "update.xml" has an empty directory part, so nothing is
			// created and the file is written to the current directory.
			if( directory.Length > 0 && directory != "." && !Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}

			XmlSerializer s = new XmlSerializer( typeof( MstaUpdateData ) );
			// FileMode.Create truncates an existing file, so a save replaces the whole manifest
			// rather than merging into it.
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


	public class MstaUpdateData
	{
		public string		UpdateVersion;

		public MstaFileInfo[] files = new MstaFileInfo[0];

		public MstaUpdateData()
		{
		}

		public void addFile( MstaFileInfo value )
		{
			// Arrays can't grow, so each call copies into an ArrayList and back; the first add on
			// the empty default array gives length 1.
			ArrayList list = new ArrayList( files );
			list.Add( value );
			files = (MstaFileInfo[]) list.ToArray( typeof(MstaFileInfo) );
		}
	}

	public class MstaFileInfo
	{
		public string		FilePath = "";
		public string		FileName = "";
		public string		FileURI = "";
		public DateTime		FileTimeStamp;
		public bool			exec;
		public string		stopProcess = "";

		public MstaFileInfo()
		{
		}
	}
}
