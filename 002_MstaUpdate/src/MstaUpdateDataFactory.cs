/*
 * Reads an update description from a stream into MstaUpdateData and writes one to a file path,
 * both through XmlSerializer and the public fields of the data classes.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MstaUpdate
{
	public class MstaUpdateDataFactory
	{
		public MstaUpdateDataFactory()
		{
		}

		/// <summary>
		/// 更新データ情報データの読込
		/// </summary>
		public static MstaUpdateData loadData(Stream stream)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MstaUpdateData));
			try
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				// DTDs are rejected and no resolver is set, so the reader fails on a DOCTYPE
				// instead of processing or fetching external entities.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				using(XmlReader reader = XmlReader.Create(stream, settings))
				{
					return (MstaUpdateData)serializer.Deserialize(reader);
				}
			}
			finally
			{
				// The caller's stream is closed here whether deserialization succeeds or throws,
				// so it cannot be reused afterwards.
				stream.Close();
			}
		}

		/// <summary>
		/// 更新データ情報データの保存
		/// </summary>
		/// <param name="dat"></param>
		/// <param name="path"></param>
		public static void saveData(MstaUpdateData dat, string path)
		{
			//元ファイルの保存
			String DirName = Path.GetDirectoryName(path);
			// A bare file name yields an empty directory and "." means the current one, so no
			// directory is created in either case.
			if(DirName.Length > 0 && DirName != "." && !Directory.Exists(DirName))
			{
				Directory.CreateDirectory(DirName);
			}
			XmlSerializer serializer = new XmlSerializer(typeof(MstaUpdateData));
			// FileMode.Create truncates an existing file, so the previous contents are fully
			// replaced.
			FileStream stream = new FileStream(path, FileMode.Create);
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
