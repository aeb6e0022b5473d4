/*
 * Copies a directory tree recursively: missing destination folders are created with the source
 * folder's attributes and existing files are overwritten. The overload taking IProgressCallback
 * copies the same way but reports progress and calls Application.DoEvents after each step, so the
 * window keeps responding during the synchronous copy.
 */
using System;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;

namespace Fenmedor.Com.MailStaff.Util
{
    class MstaFileUtil
    {
        /// <summary>
        /// サブディレクトリを含むディレクトリのコピー
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        public static void CopyDirectory(string sourceDirName, string destDirName)
        {
            if (!System.IO.Directory.Exists(destDirName))
            {
                System.IO.Directory.CreateDirectory(destDirName);
                // Attributes are copied only for a folder created here; an existing destination
                // keeps its own.
                System.IO.File.SetAttributes(destDirName, System.IO.File.GetAttributes(sourceDirName));
            }

            // A trailing separator lets file and folder names be appended by plain concatenation.
            if (destDirName[destDirName.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                destDirName = destDirName + System.IO.Path.DirectorySeparatorChar;
            }

            string[] files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                // Overwrite is true, so files already in the destination are replaced.
                System.IO.File.Copy(file, destDirName + System.IO.Path.GetFileName(file), true);
            }

            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                // Each call handles one level, then recurses into every subfolder with the
                // matching destination path.
                CopyDirectory(dir, destDirName + System.IO.Path.GetFileName(dir));
            }
        }
        /// <summary>
        /// サブディレクトリを含むディレクトリのコピー
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        /// <param name="callback"></param>
        public static void CopyDirectory(string sourceDirName, string destDirName ,IProgressCallback callback)
        {
            if (!System.IO.Directory.Exists(destDirName))
            {
                System.IO.Directory.CreateDirectory(destDirName);
                System.IO.File.SetAttributes(destDirName, System.IO.File.GetAttributes(sourceDirName));
            }

            if (destDirName[destDirName.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                destDirName = destDirName + System.IO.Path.DirectorySeparatorChar;
            }

            // If counting fails the error is ignored and the range stays 0..1. The count covers
            // only this level's files and subfolders.
            int max = 1;
            int count = 0;

            try
            {
                max = System.IO.Directory.GetFiles(sourceDirName).Length
                    + System.IO.Directory.GetDirectories(sourceDirName).Length;
            }
            catch (Exception)
            {
            }

            callback.SetRange(0, max);
            callback.StepTo(count);
            Application.DoEvents();

            string[] files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                System.IO.File.Copy(file, destDirName + System.IO.Path.GetFileName(file), true);
                callback.StepTo(count++);
                Application.DoEvents();
            }

            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                // The same callback goes to the recursive call, which sets its own range for the
                // subfolder before this level resumes stepping.
                CopyDirectory(dir, destDirName + System.IO.Path.GetFileName(dir), callback);

                callback.StepTo(count++);
                Application.DoEvents();
            }
        }
    }
}
