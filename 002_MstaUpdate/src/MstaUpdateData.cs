/*
 * Holds an update version string and the array of file entries that the XML update description
 * deserializes into.
 */
using System.Collections;

namespace MstaUpdate
{
	public class MstaUpdateData
	{
		public string UpdateVersion;		//アップデート版数
		public MstaFileInfo[] files = new MstaFileInfo[0];

		public MstaUpdateData()
		{
		}

		public void addFile(MstaFileInfo value)
		{
			// Copies the array into a list, appends, and rebuilds it, so each add costs a full
			// copy and replaces the files reference.
			ArrayList al = new ArrayList(files);
			al.Add(value);
			files = (MstaFileInfo[])al.ToArray(typeof(MstaFileInfo));
		}
	}
}
