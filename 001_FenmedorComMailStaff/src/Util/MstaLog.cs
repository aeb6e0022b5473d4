/*
 * Writes timestamped, level-tagged lines through System.Diagnostics.Trace to a file listener whose
 * path comes from MstaConst.logFile. The static constructor sets up the listener when logging is
 * enabled. Every outLog call checks the setting again and rebuilds the listener if the configured
 * path has changed, then drops levels that the MstaConst flags switch off. The exception overloads
 * put the message, the exception's type, message and stack trace, and up to five nested inner
 * exceptions between separator lines. exceptionTrace builds the same details as a string.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;


namespace Fenmedor.Com.MailStaff.Util {
  public class MstaLog {
    /// <summary>ログファイルの場所を保持</summary>
    private static string logFile;

    /// <summary>ファイルおよびコンソール出力用のリスナー</summary>
    private static TextWriterTraceListener listner=null;

    /// <summary>排他制御用の任意のオブジェクト</summary>
    private static object lockObject=new object();


    /// <summary>
    /// When logging is off here, no listener is created. If the setting is turned on later, the
    /// first outLog call creates it, because logFile is still null.
    /// </summary>
    static MstaLog() {
      if (!MstaConst.logOutput) return;    //Consoleへのログ出力
      logFileInitial(MstaConst.logFile);  //ファイルへログ出力
    }


    /// <summary>
    /// ログ出力の初期化
    /// </summary>
    /// <param name="logFileName">ファイル名</param>
    private static void logFileInitial(string logFileName) {
      string dir=Path.GetDirectoryName(logFileName);
      if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
      // The old listener is removed and closed before the new one is added; without this, each
      // line would also go to the previous file, which would stay open.
      if (listner!=null) { Trace.Listeners.Remove(listner); listner.Close(); }
      listner=new TextWriterTraceListener(logFileName, "logFile");
      Trace.Listeners.Add(listner);
      // AutoFlush writes each line to the file at once, so recent entries are not lost if the
      // process ends abruptly.
      Trace.AutoFlush=true;
      logFile=logFileName;
    }


    /// <summary> ログレベル</summary>
    public enum LOG_LVL {
      DEBUG=0, INFO=1, WARNING=2, ERROR=3, DB=4, MAIL=5
    }


    /// <summary>
    /// コンソール／ファイルに整形してログ出力(LOG_LVL DEBUG固定)
    /// 重要度の低いログレベルで設定
    /// </summary>
    /// <param name="msg">ログメッセージ</param>
    public static void outLog(string msg) {
      outLog(LOG_LVL.DEBUG, msg);
    }


    /// <summary>
    /// コンソール／ファイルに整形してログ出力(LOG_LVL DEBUG固定)
    /// 重要度の低いログレベルで設定
    /// </summary>
    /// <param name="msg">ログメッセージ</param>
    /// <param name="ex">exception</param>
    public static void outLog(string msg, Exception ex) {
      outLog(LOG_LVL.DEBUG, msg, ex);
    }


    /// <summary>
    /// コンソール／ファイルに整形してログ出力
    /// </summary>
    /// <param name="log_lv">ログレベル</param>
    /// <param name="msg">ログメッセージ</param>
    public static void outLog(LOG_LVL log_lv, string msg) {
      lock(lockObject) {                   //排他制御
        if (!MstaConst.logOutput) return;  //ログ出力しない設定
        // The lock covers only the listener setup. The path is compared on every call, so
        // assigning a new MstaConst.logFile moves output to that file on the next call.
        if (logFile==null||logFile!=MstaConst.logFile) {   //logFile未設定または変更された場合のみ
          logFileInitial(MstaConst.logFile); //ファイルへログ出力
        }
      }
      // The level filter runs after the setup, so a filtered-out message can still create or
      // switch the listener.
      if (log_lv==LOG_LVL.DEBUG&&!MstaConst.logLevel_DEBUG) return;   //debug
      if (log_lv==LOG_LVL.INFO&&!MstaConst.logLevel_INFO) return;     //info
      if (log_lv==LOG_LVL.WARNING&&!MstaConst.logLevel_WARN) return;  //WARN
      if (log_lv==LOG_LVL.ERROR&&!MstaConst.logLevel_ERROR) return;   //ERROR
      if (log_lv==LOG_LVL.DB&&!MstaConst.logLevel_DB) return;         //DB
      if (log_lv==LOG_LVL.MAIL&&!MstaConst.logLevel_MAIL) return;      //MAIL

      // The level name is padded to seven characters so that messages line up. For example, "INFO"
      // becomes "INFO   " and "WARNING" fills the width exactly.
      Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss :")+log_lv.ToString().PadRight(7)+":"+msg); //ログ書き込み
    }


    /// <summary>
    /// コンソール／ファイルに整形してログ出力
    /// </summary>
    /// <param name="log_lv">ログレベル</param>
    /// <param name="msg">ログメッセージ</param>
    /// <param name="ex">ログexection</param>
    public static void outLog(LOG_LVL log_lv, string msg, Exception ex) {
      // Each line is a separate outLog call, so every line gets its own timestamp and level.
      // Output from other threads can fall between them, because the lock is released after each
      // call's setup.
      outLog(log_lv, "---------------------------------------");
      outLog(log_lv, msg);
      if (ex!=null) {
        outLog(log_lv, "Exception:"+ex.GetType().ToString());
        outLog(log_lv, "Message:"+ex.Message);
        outLog(log_lv, "StackTrace:"+ex.StackTrace);
        // Starting at depth 1 with a four-space indent, each nested level adds four more spaces.
        innerExceptionOut(log_lv, ex, "    ", 1);
      }
      else {
        outLog(log_lv, "Exception is null");
      }
      outLog(log_lv, "---------------------------------------");
    }


    /// <summary>
    /// ネストした例外を再起的に出力
    /// </summary>
    /// <param name="log_lv">ログレベル</param>
    /// <param name="ex">Exception</param>
    /// <param name="beforeString">先頭文字列（インデント）</param>
    /// <param name="nestCount">再帰的ネスト数</param>
    private static void innerExceptionOut(LOG_LVL log_lv, Exception ex, string beforeString, int nestCount) {
      if (ex==null) return;
      if (ex.InnerException==null) return;
      // Depths 1 to 5 are printed in full. A sixth inner exception is shown only as a header and
      // "...", and recursion stops there.
      if (nestCount > 5) {
        outLog(log_lv, beforeString+"--<InnerException>--");
        outLog(log_lv, beforeString+"...");
        return;
      }
      outLog(log_lv, beforeString+"--<InnerException>--");
      outLog(log_lv, beforeString+"Exception:"+ex.InnerException.GetType().ToString());
      outLog(log_lv, beforeString+"Message:"+ex.InnerException.Message);
      outLog(log_lv, beforeString+"StackTrace:"+ex.InnerException.StackTrace);
      // The indent-only line separates one inner exception's block from the next.
      outLog(log_lv, beforeString??"");
      if (ex.InnerException.InnerException!=null) {
        innerExceptionOut(log_lv, ex.InnerException, beforeString+"    ", nestCount+1);
      }
    }


    /// <summary>
    /// exceptionの内容を文字列で返す
    /// </summary>
    /// <param name="ex">Exception</param>
    public static string exceptionTrace(Exception ex) {
      StringBuilder sb=new StringBuilder();
      if (ex!=null) {
        sb.Append("Exception:"+ex.GetType().ToString()+"\r\n");
        sb.Append("Message:"+ex.Message+"\r\n");
        sb.Append("StackTrace:"+ex.StackTrace+"\r\n");
        // When there is no inner exception, innerExceptionTrace returns null. Concatenating null
        // adds nothing, so only the line break is appended.
        sb.Append(innerExceptionTrace(ex, "    ", 1)+"\r\n");
      }
      else {
        return "";
      }
      return sb.ToString();
    }


    /// <summary>
    /// ネストした例外を再起的に出力して文字列で返す
    /// </summary>
    /// <param name="ex">Exception</param>
    /// <param name="beforeString">先頭文字列（インデント）</param>
    /// <param name="nestCount">再帰的ネスト数</param>
    /// <returns>出力文字列</returns>
    private static string innerExceptionTrace(Exception ex, string beforeString, int nestCount) {
      if (ex==null) return null;
      if (ex.InnerException==null) return null;

      StringBuilder sb=new StringBuilder();
      if (nestCount > 5) {
        sb.Append(beforeString+"--<InnerException>--\r\n");
        sb.Append(beforeString+"...\r\n");
        return sb.ToString();
      }
      sb.Append(beforeString+"--<InnerException>--\r\n");
      sb.Append(beforeString+"Exception:"+ex.InnerException.GetType().ToString()+"\r\n");
      sb.Append(beforeString+"Message:"+ex.InnerException.Message+"\r\n");
      sb.Append(beforeString+"StackTrace:"+ex.InnerException.StackTrace+"\r\n");
      sb.Append(beforeString+"\r\n");
      if (ex.InnerException.InnerException!=null) {
        // This uses the same depth limit as innerExceptionOut, with four more spaces of indent per
        // level. A deeper chain ends in the "..." marker.
        sb.Append(innerExceptionTrace(ex.InnerException, beforeString+"    ", nestCount+1)+"\r\n");
      }
      return sb.ToString();
    }


  }
}
