/*
 * Writes leveled log lines to a file through System.Diagnostics.Trace. The constructor sets the
 * level flags from a level name, creates the log directory, trims an oversized file to roughly its
 * last maxMB megabytes by whole lines, and registers a TextWriterTraceListener. The listener lives
 * in a static field, so constructing another instance detaches the previous one and the earlier
 * file stops receiving output. The outLog overloads filter by level and format each line; the
 * exception variants and exceptionTrace walk the InnerException chain with growing indentation,
 * showing up to five inner levels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace MstaUpdate
{
	internal class MstaUpdateLog
	{
		public MstaUpdateLog(string fileName, int maxMB,  string logLevel)
		{
			logFileInitial(fileName, maxMB, logLevel);
		}

		//##############################################
		// Log ファイル
		//##############################################
		private static System.Diagnostics.TextWriterTraceListener listner;
		private string logFile;
		private string logLevel;
		private bool logLevel_DEBUG;
		private bool logLevel_INFO;
		private bool logLevel_WARN;
		private bool logLevel_ERROR;

		//##############################################
		// Log ファイルイニシャライズ
		//##############################################
		private void logFileInitial(string logFileName,int maxMB, string logLevel_)
		{
			//loglevel
			logLevel = logLevel_;
			// Every level starts enabled, so null or an unrecognised or differently cased name
			// leaves all four on; each recognised name turns off the levels below it, e.g. "WARN"
			// disables DEBUG and INFO.
			logLevel_DEBUG = true;
			logLevel_INFO = true;
			logLevel_WARN = true;
			logLevel_ERROR = true;
			if(logLevel != null)
			{
				if(logLevel == "INFO")
				{
					logLevel_DEBUG = false;
				}
				if(logLevel == "WARN")
				{
					logLevel_DEBUG = false;
					logLevel_INFO = false;
				}
				if(logLevel == "ERROR")
				{
					logLevel_DEBUG = false;
					logLevel_INFO = false;
					logLevel_WARN = false;
				}
				if(logLevel == "NONE")
				{
					logLevel_DEBUG = false;
					logLevel_INFO = false;
					logLevel_WARN = false;
					logLevel_ERROR = false;
				}
			}

			//log dir
			String DirName = Path.GetDirectoryName(logFileName);
			// A bare file name has an empty directory part and needs no creation.
			if(DirName.Length > 0 && !Directory.Exists(DirName))
			{
                Directory.CreateDirectory(DirName);
			}

			//ログファイルが存在すればトリム
			if(File.Exists(logFileName))
			{
				try
				{
					FileInfo fi = new FileInfo(logFileName);
					// The 1024L factors widen maxMB to long, so 10 gives 10485760 bytes without
					// int overflow.
					if(fi.Length > (maxMB * 1024L * 1024L))
					{
						// Number of leading bytes to drop; e.g. a 12 MB file with maxMB 10 drops
						// about its first 2 MB.
						long trimPosition = fi.Length - (maxMB * 1024L * 1024L);
						// ここでの Encoding は、ログ出力の標準である UTF-8 とする。
						System.Text.Encoding enc = System.Text.Encoding.GetEncoding(65001);
						StreamReader sr = new StreamReader(logFileName, enc);
						StreamWriter sw = new StreamWriter(logFileName + "_tmp", false, enc);

						long seekIndex = 0;
						while(sr.Peek() > -1)
						{
							String rs = sr.ReadLine();
							// Byte offsets are estimated per line assuming two-byte line ends; a
							// line is written once its end offset passes trimPosition, so the line
							// spanning the cut is kept whole.
							int bytecount = enc.GetByteCount(rs) + 2; // 改行ぶん 2 バイト増やす。
							seekIndex += bytecount;

							if(seekIndex > trimPosition)
							{
								sw.WriteLine(rs);
							}
						}
						sr.Close();
						sw.Close();
						// The original is replaced only after both streams are closed; any
						// exception during trimming is swallowed and logging setup continues.
						File.Delete(logFileName);
						File.Move(logFileName + "_tmp", logFileName);
					}
				}
				catch(Exception)
				{
					//ログの容量チェックに失敗しても処理続行。何もしない。
				}
			}

			// Detaching the listener from an earlier instance stops output from also going to that
			// instance's file.
			if(listner != null)
			{
				System.Diagnostics.Trace.Listeners.Remove(listner);
			}

			// The listener opens the file for appending; AutoFlush pushes each line to disk as it
			// is written rather than when the listener closes.
			listner = new System.Diagnostics.TextWriterTraceListener(logFileName,"logFile");
			System.Diagnostics.Trace.Listeners.Add(listner);
			System.Diagnostics.Trace.AutoFlush = true;

			logFile = logFileName;
		}

		public void outLog(string msg)
		{
			outLog(LOG_LVL.DEBUG, msg);
		}

		public void outLog(string msg, Exception ex)
		{
			outLog(LOG_LVL.DEBUG, msg, ex);
		}

		public void outLog(LOG_LVL log_lv, string msg)
		{
			// The flags come from the constructor, so a filtered message costs only these
			// comparisons.
			if(log_lv == LOG_LVL.DEBUG && logLevel_DEBUG == false) return;
			if(log_lv == LOG_LVL.INFO && logLevel_INFO == false) return;
			if(log_lv == LOG_LVL.WARNING && logLevel_WARN == false) return;
			if(log_lv == LOG_LVL.ERROR && logLevel_ERROR == false) return;

			// Each line is the timestamp, the level name padded to seven characters so WARNING
			// aligns with the shorter names, then the message.
			System.Diagnostics.Trace.WriteLine(System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss :") + log_lv.ToString().PadRight(7) + ":" + msg);
		}

		public void outLog(LOG_LVL log_lv, string msg, Exception ex)
		{
			// Every part goes out at the same level, so a filtered level drops the whole block
			// including its separator lines.
			outLog(log_lv, "---------------------------------------");
			outLog(log_lv, msg);
			if(ex != null)
			{
				outLog(log_lv, "Exception:" + ex.GetType().ToString());
				outLog(log_lv, "Message:" + ex.Message);
				outLog(log_lv, "StackTrace:" + ex.StackTrace);
				// Inner exceptions start one indent deep at nest count 1, each deeper level adding
				// four spaces.
				innerExceptionOut(log_lv, ex,"    ",1);
			}
			else
			{
				outLog(log_lv, "Exception is null");
			}
			outLog(log_lv, "---------------------------------------");
		}

		private void innerExceptionOut(LOG_LVL log_lv, Exception ex,string beforeString,int nestCount)
		{
			if(ex == null) return;
			if(ex.InnerException == null) return;

			// Bounds long or cyclic chains: inner levels 1 to 5 are written in full, and a sixth
			// level prints only the marker and an ellipsis.
			if(nestCount > 5)
			{
				//なんか無限ネストしている雰囲気
				outLog(log_lv,beforeString + "--<InnerException>--");
				outLog(log_lv,beforeString + "...");
				return;
			}
			outLog(log_lv,beforeString + "--<InnerException>--");
			outLog(log_lv,beforeString + "Exception:" + ex.InnerException.GetType().ToString());
			outLog(log_lv,beforeString + "Message:" + ex.InnerException.Message);
			outLog(log_lv,beforeString + "StackTrace:" + ex.InnerException.StackTrace);
			outLog(log_lv,beforeString);

			if(ex.InnerException.InnerException != null)
			{
				innerExceptionOut(log_lv,ex.InnerException,beforeString + "    ",nestCount + 1);
			}
			return;
		}

		public string exceptionTrace(Exception ex)
		{
			System.Text.StringBuilder returnContent = new System.Text.StringBuilder();

			if(ex != null)
			{
				returnContent.Append("Exception:" + ex.GetType().ToString() + "\r\n");
				returnContent.Append("Message:" + ex.Message + "\r\n");
				returnContent.Append("StackTrace:" + ex.StackTrace + "\r\n");
				// innerExceptionTrace returns null when there is no inner exception, and
				// concatenation turns that into an empty string, leaving only the trailing CRLF.
				returnContent.Append(innerExceptionTrace(ex,"    ",1) + "\r\n");
			}
			else
			{
				return "";
			}

			return returnContent.ToString();
		}

		private string innerExceptionTrace(Exception ex,string beforeString,int nestCount)
		{
			if(ex == null) return null;
			if(ex.InnerException == null) return null;

			System.Text.StringBuilder returnContent = new System.Text.StringBuilder();

			if(nestCount > 5)
			{
				//なんか無限ネストしている雰囲気
				returnContent.Append(beforeString + "--<InnerException>--" + "\r\n");
				returnContent.Append(beforeString + "..." + "\r\n");
				return returnContent.ToString();
			}
			returnContent.Append(beforeString + "--<InnerException>--" + "\r\n");
			returnContent.Append(beforeString + "Exception:" + ex.InnerException.GetType().ToString() + "\r\n");
			returnContent.Append(beforeString + "Message:" + ex.InnerException.Message + "\r\n");
			returnContent.Append(beforeString + "StackTrace:" + ex.InnerException.StackTrace + "\r\n");
			returnContent.Append(beforeString + "\r\n");

			if(ex.InnerException.InnerException != null)
			{
				// Each nested block brings its own trailing CRLF, so deeper chains end with extra
				// blank lines.
				returnContent.Append(innerExceptionTrace(ex.InnerException,beforeString + "    ",nestCount + 1) + "\r\n");
			}
			return returnContent.ToString();
		}

		//##############################################
		// レベル定義
		//##############################################
		public enum LOG_LVL
		{
			/// <summary>
			/// Printed verbatim by ToString in log lines; the configured level name "WARN" controls
			/// the flag checked for WARNING.
			/// </summary>
			DEBUG,
			INFO,
			WARNING,
			ERROR
		}
	}
}
