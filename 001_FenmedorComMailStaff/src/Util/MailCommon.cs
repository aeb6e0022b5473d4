/*
 * Manages the on-disk layout and caching of stored mail and the shared settings used around it.
 * Raw messages are kept as {guid}.eml under SrcMessage. CreateCacheMessage rewrites one into a
 * cache copy under Cache, moving attachments and auto-named bodies out to files named by a content
 * hash and linking them with X-Ast headers. GetSrcMessageCacheExists later checks that copy and
 * every part file it refers to. Other helpers patch a header in place, convert header dates to
 * local time and copy a parsed message into a row of the mail table, while the nested FileManager
 * reports most file failures as a return value instead of an exception.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

using Fenmedor.Com.MailStaff.Util;
using Fenmedor.Com.MailStaff.Util.Ast;
using Fenmedor.Com.MailStaff.Forms;

//############################################################################
//# Mail.Staff 通信ユーティリティ
//############################################################################
namespace Fenmedor.Com.MailStaff.Util
{
  /// <summary>
  /// Holds process-wide settings as mutable static fields shared by every caller. CurrentEncoding
  /// is the fallback GetSrcMessageCacheExists uses when a source message names no charset. Every
  /// path helper below joins MstaConst.DataPath, the maccDataID directory and a fixed subfolder
  /// with backslashes.
  /// </summary>
  public class MailCommon
  {
    //--------------------------------------------------------------
    // 定数定義
    //--------------------------------------------------------------
    #region 定数定義
    /// <summary>
    /// データバージョン
    /// </summary>
    public const string DATA_VERSION = "2.00";


    /// <summary>
    /// メール送受信アプリケーション名
    /// </summary>
    public const string Mailer_NAME = "MainStaff";


    /// <summary>
    /// iniファイルキーワード
    /// </summary>
    public class Ini
    {
      /// <summary>アドレス帳チェックボックス</summary>
      public const string AddressBookEntryStyle = "AddressBookEntryStyle";
      /// <summary>アドレスチェックボックス</summary>
      public const string AddressBookCol1       = "AddressBookCol1";
      /// <summary>名前チェックボックス</summary>
      public const string AddressBookCol2       = "AddressBookCol2";
    }


    /// <summary>
    /// ヘッダ名
    /// </summary>
    public class HeaderName
    {
      /// <summary>アプリケーション名</summary>
      public const string X_Mailer = "X-Mailer";

      /// <summary>キャッシュID</summary>
      public const string X_Ast_CacheId  = "X-Ast-CacheId";

      /// <summary>ファイル名</summary>
      public const string X_Ast_FileName = "X-Ast-FileName";

      /// <summary>エンコードタイプ</summary>
      public const string X_Ast_Transfer_Encoding = "X-Ast-Transfer-Encoding";
    }


    /// <summary>
    /// 最小日付
    /// </summary>
    public static DateTime MinDate = new DateTime(100, 01, 01);


    /// <summary>
    /// 最大日付
    /// </summary>
    public static DateTime MaxDate = DateTime.MaxValue;


    /// <summary>
    /// 現在の符号化方式
    /// </summary>
    public static Encoding CurrentEncoding = Encoding.GetEncoding(AstEncodingName_L.iso_2022_jp);


    /// <summary>
    /// 現在の転送エンコード方式
    /// </summary>
    public static AstTransferEncodingType CurrentTransferEncoding = AstTransferEncodingType._7bit;


    /// <summary>
    /// キャッシュ保持日数
    /// </summary>
    public static int CacheKeepDays = 1;


    /// <summary>
    /// ダイアルアップ接続
    /// </summary>
    public static AstDialup CnnDialup = new AstDialup();


    /// <summary>
    /// コントロール更新要否
    /// </summary>
    public static bool NeedControlsUpdate = false;


    /// <summary>
    /// 暗号化キー
    /// </summary>
    public static byte[] CryptogramKey = Encoding.ASCII.GetBytes("CRYPTOGRAM_KEY_PLACEHOLDER");


    /// <summary>
    /// アドレス帳フォーム
    /// </summary>
    public static formAddressBook frmAddressBook = null;


    /// <summary>
    /// ダイアルアップ接続を行うか
    /// </summary>
    public static bool ConnectDialup = false;
    #endregion


    //--------------------------------------------------------------
    // static
    //--------------------------------------------------------------
    #region static
    /// <summary>
    /// 指定したソースのメッセージファイルがキャッシュされているか(添付ファイルのキャッシュも確認)
    /// </summary>
    /// <param name="srcId"></param>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static bool GetSrcMessageCacheExists(Guid srcId, string maccDataID)
    {

      // メッセージファイルキャッシュ
      if (! File.Exists(GetSrcMessageCachePath(srcId, maccDataID)))
      {
        // Without the message cache copy there is nothing to inspect, so a missing copy alone
        // makes the cache count as absent.
        return false;
      }

      // 添付ファイルキャッシュ
      Encoding enc = GetMessageEncoding(GetSrcMessagePath(srcId, maccDataID));
      if (enc == null)
      {
        enc = CurrentEncoding; // 符号化方式の指定がない場合は、現在の設定を使用する。
      }
      // FileManager.Read returns an empty string rather than throwing when the file cannot be
      // read.
      string s = MailCommon.FileManager.Read(GetSrcMessageCachePath(srcId, maccDataID), enc);

      // 解析
      Fenmedor.Com.MailStaff.Util.Ast.AstMailMessageReader mr = new Fenmedor.Com.MailStaff.Util.Ast.AstMailMessageReader(s, enc);
      // When the parsed body has part readers, each part whose header carries a non-empty
      // X-Ast-CacheId refers to a content file written by CreateCacheMessage under Cache. A single
      // missing file makes the whole cache count as absent.
      if (mr.Body.PartMessageReaders != null)
      {
        for (int i = 0; i < mr.Body.PartMessageReaders.Length; i ++)
        {
          string cacheId = mr.Body.PartMessageReaders[ i ].Header.GetHeaderValue(HeaderName.X_Ast_CacheId);

          if ((cacheId != "") && (! File.Exists(GetSrcMessagePartCachePath(cacheId, maccDataID))))
          {
            return false;
          }
        }
      }

      // Reached when the message cache copy exists and every referenced part file exists,
      // including when there are no part readers at all.
      return true;
    }


    /// <summary>
    /// 指定されたメールソ－スファイルのキャッシュ用メッセージファイルを作成する。<BR>
    /// また、添付ファイルを個別のキャッシュファイルとして保存する。
    /// </summary>
    /// <param name="srcId"></param>
    /// <param name="enc"></param>
    /// <param name="maccDataID"></param>
    public static void CreateCacheMessage(Guid srcId, Encoding enc, string maccDataID)
    {
      // The source must already be saved under SrcMessage. The cache copy goes to Cache under the
      // same Guid with no extension, and an existing copy is overwritten.
      string srcPath   = GetSrcMessagePath(srcId, maccDataID);      // ファイル(作成済みであること)
      string cachePath = GetSrcMessageCachePath(srcId, maccDataID); // ファイル(作成先)

      ////////////////////////////////////////////////////////////////////////////
      // ファイルが存在しない場合は、関数終了
      if (! File.Exists(srcPath))
      {
        return;
      }

      ////////////////////////////////////////////////////////////////////////////
      // ファイル作成準備
      StreamReader srcReader   = new StreamReader(srcPath  , enc);  //   テキストとして開く
      // Both files use the caller's encoding, so text copied line by line from the source is
      // written back with the same characters.
      StreamWriter cacheWriter = new StreamWriter(cachePath, false, enc); //   常に新規とする
      cacheWriter.NewLine = "\r\n"; // メールの改行は実行環境によらず CRLF

      StringBuilder srcBuffer  = new StringBuilder();

      // One counter is shared by all auto-named parts of a message, so names are numbered in the
      // order the parts are met. For example, an unnamed plain body, an unnamed HTML part and a
      // second unnamed text part yield HTML_1.htm and text-plain_2.txt.
      int autoNumber = 0; // ファイル名を付加する。

      ////////////////////////////////////////////////////////////////////////////
      // ヘッダ部のコピー
      while (srcReader.Peek() >= 0)
      {
        string lineText = srcReader.ReadLine();

        // The blank separator is held back so X-Ast headers can still be appended to this header
        // block before it is closed.
        if (lineText == "")
        {
          break; // ヘッダとメッセージの境界。境界の空行はここでは出力しない。
        }

        // Header lines are copied verbatim and also buffered with CRLF, so AstHeader can parse the
        // boundary, type, file name, charset and transfer encoding.
        cacheWriter.WriteLine(lineText);
        srcBuffer.Append(lineText + "\r\n");
      }

      // Only these five values are kept. An empty boundary selects the single-part path below.
      AstMailMessageReader.AstHeader header = new AstMailMessageReader.AstHeader(srcBuffer.ToString(), enc);
      string boundary        = header.Boundary;
      string contentType     = header.Content_Type;
      string fileName        = header.FileName;
      string charSet         = header.CharSet;
      string transferEncoding= header.Content_Transfer_Encoding;

      // ヘッダオブジェクトはここで解放
      header = null;

      ////////////////////////////////////////////////////////////////////////////
      // 添付ファイルのヘッダ処理ここから［バインドなし（添付ファイルなし）］  
      ////////////////////////////////////////////////////////////////////////////
      string attFileName = fileName;
      string attTranferEncoding = transferEncoding;

      // Single-part message: the whole body is one unit. It is named by its own file name or, for
      // an unnamed text/html body, by GetAutoFileName. An unnamed non-HTML body is copied through
      // as it is.
      if (boundary == "")
      {
        // For example, Content-Type 'text/html; charset=x' with no file name becomes HTML_1.htm,
        // since autoNumber starts at 0 and this is its first use.
        if (contentType.Trim().ToLower().StartsWith("text/html") && attFileName == "")
        {
          autoNumber ++;
          attFileName = GetAutoFileName(contentType.Trim(), autoNumber);
        }

        ////////////////////////////////////////////////////////////////////////////
        // 添付ファイルがある場合（ファイル名がある場合）                          
        // 内容をキャッシュファイルに保存し、ヘッダにキャッシュID、ファイル名、    
        // 転送エンコード方式を書き込む。                                          
        ////////////////////////////////////////////////////////////////////////////

        if (attFileName != "")
        {
          StringBuilder buf = new StringBuilder( 1024 );

          while (srcReader.Peek() >= 0)
          {
            string readLine = srcReader.ReadLine();

            // Peek after ReadLine tells whether this was the last line. Only non-final lines get
            // CRLF back, so three lines a, b and c are stored as a CRLF b CRLF c with no trailing
            // break.
            if (srcReader.Peek() >= 0)
            {
              buf.Append(readLine + "\r\n");
            }
            else
            {
              buf.Append(readLine);
            }
          }

          string lineText = buf.ToString();

          // The cache ID is a hash of the body text, so identical content from any message of this
          // account maps to the same part file, which is rewritten each time.
          string attFileHash = AstMailMessageAnalyzeTool.GetHashString(lineText, enc);
          // Only an empty result triggers the second attempt.
          if (attFileHash == "")
          {
            attFileHash = AstMailMessageAnalyzeTool.GetHashString(lineText, Encoding.Default); // Shift_JIS で試行する。
          }

          string attFilePath = GetSrcMessagePartCachePath(attFileHash, maccDataID);
          // The part file is written in the part's declared charset when the platform knows it. An
          // unknown name falls back to the message encoding instead of failing the whole cache
          // build.
          if (charSet != "")
          {
            // 指定された文字セットで書出し。
            Encoding encNew;
            try
            {
              encNew = Encoding.GetEncoding(charSet);
            }
            catch
            {
              encNew = enc;
            }
            FileManager.Write(attFilePath, lineText, encNew);
          }
          else
          {
            // 文字セットの指定がなければ原文と同じで書出し。
            FileManager.Write(attFilePath, lineText, enc);
          }

          // An empty transfer encoding is recorded as '?' so the X-Ast-Transfer-Encoding header
          // written below is never empty.
          if(attTranferEncoding == "")
          {
            attTranferEncoding = "?";
          }

          // These three headers, written before the withheld blank line, link the cache copy to
          // its part file: the hash, the real or generated name, and the transfer encoding.
          cacheWriter.WriteLine(HeaderName.X_Ast_CacheId            + ": " + attFileHash);
          cacheWriter.WriteLine(HeaderName.X_Ast_FileName           + ": " + attFileName);
          cacheWriter.WriteLine(HeaderName.X_Ast_Transfer_Encoding  + ": " + attTranferEncoding);
          // This closes the header block whose blank line was held back above.
          cacheWriter.WriteLine("");

          // The test uses fileName, the name from the header, not attFileName. An auto-named HTML
          // body is therefore both cached and kept inline, while a real attachment is replaced by
          // an empty line.
          if (fileName == "")
          {
            // 添付ファイル不在
            cacheWriter.Write(lineText + "\r\n");
          }
          else
          {
            // 添付ファイル有り
            cacheWriter.WriteLine("");
          }
        }
        else
        {
          // Unnamed non-HTML single body: the held-back blank line is restored and the body is
          // copied line by line, so no part file is made.
          cacheWriter.WriteLine("");
          while (srcReader.Peek() >= 0)
          {
            string lineText = srcReader.ReadLine();
            cacheWriter.WriteLine(lineText);
          }
        }
      }
      ////////////////////////////////////////////////////////////////////////////
      // 添付ファイルのヘッダ処理ここまで［バインドなし（添付ファイルなし）］    
      ////////////////////////////////////////////////////////////////////////////
      else
      {
        // isBodyText becomes true once an unnamed non-HTML part has been copied through. From then
        // on, any further unnamed part is auto-named and cached instead.
        bool isBodyText = false;  // 本文テキスト
        string nextBoundary = "";

        //##########################################################################
        // 添付ファイルのヘッダ処理ここから［バインドあり（添付ファイルをさがす）］  
        //##########################################################################
        cacheWriter.WriteLine("");
        // The held-back separator is written, then the preamble is copied up to and including the
        // first line equal to --boundary.
        while (srcReader.Peek() >= 0)
        {
          string lineText = srcReader.ReadLine();
          cacheWriter.WriteLine(lineText);

          // Exact equality is required here. Part ends below instead match any line that starts
          // with --boundary, which also covers the closing --boundary--.
          if (lineText == ("--" + boundary))
          {
            break;
          }
        }

        //##########################################################################
        // 各パートの処理
        //##########################################################################
        while(srcReader.Peek() >= 0)
        {
          ////////////////////////////////////////////////////////////////////////////
          // 添付ファイルのヘッダ処理 ヘッダー項目から 
          ////////////////////////////////////////////////////////////////////////////
          srcBuffer.Length = 0;
          // Each part's header is copied and buffered the same way as the top-level one, with its
          // blank line held back for the X-Ast headers.
          while (srcReader.Peek() >= 0)
          {
            string lineText = srcReader.ReadLine();

            if (lineText == "")
            {
              break; // ヘッダとメッセージの境界。境界の空行はここでは出力しない。
            }

            cacheWriter.WriteLine(lineText);
            srcBuffer.Append(lineText + "\r\n");
          }

          // The top-level values are overwritten with the part's values, but boundary keeps its
          // top-level value. A part's own boundary is therefore never used, and nested parts are
          // not split further.
          header = new AstMailMessageReader.AstHeader(srcBuffer.ToString(), enc);
          contentType      = header.Content_Type;
          fileName         = header.FileName;
          charSet          = header.CharSet;
          transferEncoding = header.Content_Transfer_Encoding;
          header = null;

          attFileName      = fileName;
          attTranferEncoding = transferEncoding;
          
          // Same HTML rule as the single-part case, with the counter continuing across parts.
          if (contentType.Trim().ToLower().StartsWith("text/html") && attFileName == "")
          {
            autoNumber ++;
            attFileName = GetAutoFileName(contentType.Trim(), autoNumber);
          }

          // Suppose text/plain, text/html and text/plain arrive, all without names. The first
          // stays inline as the body, the HTML part becomes HTML_1.htm, and this rule turns the
          // last one into text-plain_2.txt.
          if (isBodyText && attFileName == "")
          {
            autoNumber ++;
            attFileName = GetAutoFileName(contentType.Trim(), autoNumber);
          }
          
          ////////////////////////////////////////////////////////////////////////////
          // 添付ファイルのヘッダ処理 添付ファイルの内容処理
          ////////////////////////////////////////////////////////////////////////////
          if (attFileName != "")
          {
            StringBuilder attFileBuffer = new StringBuilder( 1024 );  // 添付

            // Part content is collected up to the next boundary line. That line is remembered in
            // nextBoundary rather than copied, so it can be written after the X-Ast headers and
            // the replaced body.
            while (srcReader.Peek() >= 0)
            {
              string readLine = srcReader.ReadLine();

              if (readLine.StartsWith("--" + boundary))
              {
                nextBoundary = readLine;
                break;
              }
              attFileBuffer.Append(readLine + "\r\n");
            }

            string lineText = attFileBuffer.ToString();

            // This removes one trailing CRLF, the break before the boundary. For example, 'a' CRLF
            // CRLF becomes 'a' CRLF, because TrimEnd('\n') stops at the CR, so a blank last line
            // of the part survives.
            lineText = lineText.TrimEnd('\n').TrimEnd('\r');

            string attFileHash = AstMailMessageAnalyzeTool.GetHashString(lineText, enc);
            if (attFileHash == "")
            {
              attFileHash = AstMailMessageAnalyzeTool.GetHashString(lineText, Encoding.Default); // Shift_JIS で試行する。
            }

            string attFilePath = GetSrcMessagePartCachePath(attFileHash, maccDataID);
            if (charSet != "")
            {
              // 指定された文字セットで書出し。
              Encoding encNew;
              try
              {
                encNew = Encoding.GetEncoding(charSet);
              }
              catch
              {
                encNew = enc;
              }
              FileManager.Write(attFilePath, lineText, encNew);
            }
            else
            {
              // 文字セットの指定がなければ原文と同じで書出し。
              FileManager.Write(attFilePath, lineText, enc);
            }

            if(attTranferEncoding == "")
            {
              attTranferEncoding = "?";
            }
            cacheWriter.WriteLine(HeaderName.X_Ast_CacheId      + ": " + attFileHash);
            cacheWriter.WriteLine(HeaderName.X_Ast_FileName     + ": " + attFileName);
            cacheWriter.WriteLine(HeaderName.X_Ast_Transfer_Encoding + ": " + attTranferEncoding);
            cacheWriter.WriteLine("");

            // Unlike the single-part case, inline copy also requires that no plain body has been
            // seen yet. An unnamed HTML part before the body text stays inline as well as cached,
            // while later auto-named parts and every named attachment leave only an empty line.
            if (! isBodyText && fileName == "")
            {
              // 本文かつ添付ファイル不在
              cacheWriter.Write(lineText + "\r\n");
            }
            else
            {
              cacheWriter.WriteLine("");
            }

            // The remembered boundary line is written after the placeholder so the part structure
            // of the cache copy matches the source.
            cacheWriter.WriteLine(nextBoundary);

            // A closing --boundary-- ends processing, and any epilogue after it is not copied to
            // the cache.
            if (nextBoundary == ("--" + boundary + "--"))
            {
              break;
            }
          }
          ////////////////////////////////////////////////////////////////////////////
          // 添付ファイルのヘッダ処理ここから［バインドあり（添付ファイルでない）］ 
          ////////////////////////////////////////////////////////////////////////////
          else
          {
            // Non-attachment part: the blank separator is restored, and the content is copied
            // together with the boundary line that ends it.
            cacheWriter.WriteLine("");

            while (srcReader.Peek() >= 0)
            {
              string lineText = srcReader.ReadLine();
              cacheWriter.WriteLine(lineText);

              if (lineText.StartsWith("--" + boundary))
              {
                nextBoundary = lineText;
                break;
              }
            }
            // This is set after the first such part, so a second unnamed non-HTML part is
            // auto-named and cached rather than copied.
            isBodyText = true;
          }

          // Same stop for a non-attachment part whose copy ended on the closing boundary.
          if (nextBoundary == ("--" + boundary + "--"))
          {
            break;
          }
          
        }
        //#######################################################################
        // 添付ファイルのヘッダ処理ここまで［バインドあり（添付ファイルをさがす）］
        //#######################################################################
      }

      cacheWriter.Close();
      srcReader.Close();

      cacheWriter = null;
      srcReader   = null;

      GC.Collect();
    }


    /// <summary>
    /// メールソース保存ディレクトリパスを返す。
    /// </summary>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static string GetSrcMessageDirPath(string maccDataID)
    {
      return MstaConst.DataPath + "\\" + maccDataID + "\\SrcMessage";
    }


    /// <summary>
    /// メールソースメッセージファイルパスを返す。
    /// </summary>
    /// <returns></returns>
    public static string GetSrcMessagePath(Guid srcId, string maccDataID)
    {
      // Source file path: DataPath\maccDataID\SrcMessage\{guid}.eml, with the Guid in its default
      // hyphenated format.
      return MstaConst.DataPath + "\\" + maccDataID + "\\SrcMessage\\" + srcId.ToString() + ".eml";
    }


    /// <summary>
    /// メールソースメッセージファイル名を返す。
    /// </summary>
    /// <returns></returns>
    public static string GetSrcMessageFileName(Guid srcId)
    {
      // Matches the file part of GetSrcMessagePath, so callers can build the name without the
      // account directory.
      return srcId.ToString() + ".eml";
    }


    /// <summary>
    /// メールソースを削除する。
    /// </summary>
    /// <param name="srcId"></param>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static bool DeleteSrcMessage(Guid srcId, string maccDataID)
    {
      // Returns false rather than throwing when the source is already gone. Only the .eml is
      // removed, not its cache copy or part files.
      if (File.Exists(GetSrcMessagePath(srcId, maccDataID)))
      {
        File.Delete(GetSrcMessagePath(srcId, maccDataID));
        return true;
      }
      else
      {
        return false;
      }
    }


    /// <summary>
    /// ソースキャッシュ保存ディレクトリパスを返す。
    /// </summary>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static string GetSrcMessageCacheDirPath(string maccDataID)
    {
      // Message cache copies and part files share this directory. Copies are named by Guid and
      // part files by content hash.
      return MstaConst.DataPath + "\\" + maccDataID + "\\Cache";
    }

    /// <summary>
    /// すべてのソースキャッシュファイルを削除する
    /// </summary>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static bool DeleteSrcMessageCacheAllFile(string maccDataID)
    {
      // The pattern *.* removes both message cache copies and part files of the account.
      // DeleteWild reports any failure as false.
      return MailCommon.FileManager.DeleteWild(GetSrcMessageCacheDirPath(maccDataID), "*.*");
    }


    /// <summary>
    /// ソースキャッシュファイルパスを返す。
    /// </summary>
    /// <param name="srcId"></param>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static string GetSrcMessageCachePath(Guid srcId, string maccDataID)
    {
      // Named by the bare Guid string with no extension, in the same directory as the part files.
      return MstaConst.DataPath + "\\" + maccDataID + "\\Cache\\" + srcId.ToString();
    }


    /// <summary>
    /// ソースキャッシュファイルを削除する。
    /// </summary>
    /// <param name="srcId"></param>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static bool DeleteSrcMessageCache(Guid srcId, string maccDataID)
    {
      // Only the message cache copy is deleted. The part files it refers to stay in place and may
      // be shared with other messages that hashed to the same name.
      if (File.Exists(GetSrcMessageCachePath(srcId, maccDataID)))
      {
        File.Delete(GetSrcMessageCachePath(srcId, maccDataID));
        return true;
      }
      else
      {
        return false;
      }
    }


    /// <summary>
    /// 添付ファイルのキャッシュファイルパスを返す。
    /// </summary>
    /// <param name="hash"></param>
    /// <param name="maccDataID"></param>
    /// <returns></returns>
    public static string GetSrcMessagePartCachePath(string hash, string maccDataID)
    {
      // hash is the X-Ast-CacheId value and is used directly as the file name.
      return MstaConst.DataPath + "\\" + maccDataID + "\\Cache\\" + hash;
    }


    /// <summary>
    /// データワークスペースディレクトリパスを返す。
    /// </summary>
    /// <returns></returns>
    public static string GetWorkSpaceDirPath(string maccDataID)
    {
      // ReplaceSrcMessageHeaderValue builds its fixed temp file name inside this directory.
      return MstaConst.DataPath + "\\" + maccDataID + "\\WorkSpace";
    }


    /// <summary>
    /// マッカサーバルートをルートとしたデータディレクトリパスを返す。
    /// </summary>
    /// <returns></returns>
    public static string GetMessageRootDirPath(string maccDataID)
    {
      // Common prefix of every other path built here.
      return MstaConst.DataPath + "\\" + maccDataID;
    }


    /// <summary>
    /// メッセージファイルから符号化方式を返す。
    /// </summary>
    /// <returns></returns>
    public static Encoding GetMessageEncoding(string path)
    {
      // Returns null for a missing file, a header with no charset, or a charset name the platform
      // does not know; callers then choose their own default.
      if (! File.Exists(path))
      {
        return null;
      }

      Encoding enc = null;

      // 指定されたファイルを開く。
      StreamReader sw = new StreamReader(path, Encoding.ASCII);

      StringBuilder buf = new StringBuilder();
      try
      {
        // ヘッダバッファ作成
        while (sw.Peek() >= 0)
        {
          // The header is read as ASCII because only the charset parameter is needed. Reading
          // stops at the first blank line, so the body is never decoded.
          string lineText = sw.ReadLine();

          if (lineText == "")
          {
            break;
          }

          buf.Append(lineText + "\r\n"); 
        }
        
        // ヘッダの解析
        AstMailMessageReader.AstHeader ah = new AstMailMessageReader.AstHeader(buf.ToString(), Encoding.ASCII);

        // 符号化方式の有効性チェック
        if ((ah.CharSet != null) && (ah.CharSet.Length > 0))
        {
          // Encoding.GetEncoding throws for unknown names, and the catch turns that into null.
          try
          {
            enc = Encoding.GetEncoding(ah.CharSet);
          }
          catch
          {
            enc = null;
          }
        }
      }
      finally
      {
        // Dispose in finally closes the file even when header parsing throws; the exception itself
        // still propagates.
        sw.Dispose();
      }

      return enc;
    }


    /// <summary>
    /// メールソースファイル上のヘッダ値を置き換える。<BR>
    /// 該当ヘッダの折り返された継続行は削除し、新しい値を１行で記述する。
    /// </summary>
    /// <param name="path"></param>
    /// <param name="header"></param>
    /// <param name="newValue"></param>
    /// <param name="maccDataID"></param>
    public static void ReplaceSrcMessageHeaderValue(string path, string header, string newValue, string maccDataID)
    {
      // A missing file is silently ignored.
      if (! File.Exists(path))
      {
        return;
      }

      //////////////////////////////////////////////////////////////////////////////
      // 一時的にワークスペースファイルを利用して置き換え処理を行う。              
      //////////////////////////////////////////////////////////////////////////////
      string sLineText;

      // Fixed name under WorkSpace, overwritten on each call and moved over the source at the end.
      string temp = MailCommon.GetWorkSpaceDirPath(maccDataID) + "\\temp";

      // 8bit の本文も壊さないよう、バイトと文字が１対１の Latin-1 で読み書きする。
      Encoding raw = Encoding.GetEncoding(28591);
      StreamReader sw = new StreamReader(path, raw, false);
      StreamWriter ws = new StreamWriter(temp, false, raw);
      ws.NewLine = "\r\n"; // メールの改行は実行環境によらず CRLF

      while (sw.Peek() >= 0) 
      {
        sLineText = sw.ReadLine();

        // StartsWith compares the header name as a case-sensitive prefix, so 'Subject' matches a
        // line 'Subject: old'. Only the first match is replaced, because the rest of the file is
        // copied wholesale right after.
        if (sLineText.StartsWith(header))
        {
          ws.WriteLine(header + ": " + newValue);

          // Folded continuation lines of the old value, which start with a space or tab, are
          // skipped. The first other line is written, and ReadToEnd copies everything left, which
          // also ends both loops.
          while (sw.Peek() >= 0) 
          {
            sLineText = sw.ReadLine();
            if (! (sLineText.StartsWith(" ") || sLineText.StartsWith("\t")))
            {
              ws.WriteLine(sLineText);
              ws.Write(sw.ReadToEnd() );
            }
          }
        }
        else if (sLineText == "")
        {
          ws.WriteLine();
          // ReadToEnd keeps the body's own line breaks. Only header lines pass through WriteLine
          // and are normalized to CRLF.
          ws.Write(sw.ReadToEnd() );
        }
        else
        {
          ws.WriteLine(sLineText);
        }
      } 

      ws.Close();
      sw.Close();

      ws = null;
      sw = null;
      GC.Collect();

      // オリジナルファイルを削除して、正式なファイルとする。
      File.Delete(path);
      // The original is deleted before the move because File.Move throws when the destination
      // exists. Between the two calls, the message exists only as the temp file.
      File.Move(temp, path);
    }



    /// <summary>
    /// メールヘッダの日付文字列からタイムゾーンを反映したローカル日時を取得する。
    /// </summary>
    /// <param name="dateText"></param>
    /// <returns></returns>
    public static DateTime ConvertToLocalDateTime(string dateText)
    {
      string strRegex;
      Regex  reEx;
      Match  m;

      try
      {
        ///////////////////////////////////////////////////////////////
        // 日時部分を抽出

        strRegex = @"(?i)\d{1,2}\s+(Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)\s+(\d{4}|\d{2})\s+\d{2}:\d{2}(:\d{2})?";

        // The first pattern takes day, month abbreviation, a two- or four-digit year and hh:mm
        // with optional :ss, leaving out the weekday and the zone.
        reEx     = new Regex(strRegex);
        m        = reEx.Match(dateText);
        string dateNum = m.Value;

        // タイムゾーンを抽出

        strRegex = @"(\+|-)(\d{4}|\d{2})";

        reEx     = new Regex(strRegex);
        // The zone is the first sign followed by four or two digits anywhere in the text. Named
        // zones such as GMT give no match and leave the offset at zero.
        m        = reEx.Match(dateText);
        string timeZone = m.Value;


        ///////////////////////////////////////////////////////////////
        // 日付計算用
        double hour = 0.0;

        // タイムゾーンの符号を確認
        if (timeZone != "")
        {
          // タイムゾーンの符号
          string sign = timeZone.Substring(0, 1);

          // タイムゾーンの時間
          string num = timeZone.Substring(1, 2);

          // 日付計算用時間
          hour = Double.Parse(int.Parse(num).ToString());

          // タイムゾーンの時間が分までついている場合
          if (timeZone.Length == 5)
          {
            // タイムゾーンの分
            string min = timeZone.Substring(3, 2);

            // 分が30分の場合30分を加算
            if (min == "30")
            {
              // Only a minute value of 30 counts: +0530 gives 5.5 hours, while +0545 gives 5.
              hour = hour + 0.5;
            }
          }

          // プラスの場合反転
          if (sign == "+")
          {
            // The sign is inverted because subtracting the offset converts zone time to UTC. For
            // example, 10:00 +0900 becomes 01:00 UTC, and 10:00 -0500 becomes 15:00 UTC.
            hour *= (-1);
          }
        }


        ///////////////////////////////////////////////////////////////
        // 抽出した日付をDate型に変換
        DateTime dt = DateTime.Parse(dateNum);

        // ヘッダ上のタイムゾーンでの時間を、UTCでの時間になおす
        DateTime dateTimeHeader = dt.AddHours(hour);

        // ローカルのタイムゾーンの差分を取得
        TimeSpan zone = TimeZoneInfo.Local.GetUtcOffset(new DateTimeOffset(dateTimeHeader, TimeSpan.Zero));

        // 現在のタイムゾーンでの時間
        DateTime localDatetime = dateTimeHeader.Add(zone);

        // For example, 01:00 UTC on a machine at UTC+9 gives 10:00. The local offset is looked up
        // for that UTC instant, so daylight saving applies as it was at the message time.
        return localDatetime;
      }
      catch
      {
        // Parse failures reach the caller as exceptions, such as an empty date part when the first
        // pattern finds nothing.
        throw;
      }
    }


    /// <summary>
    /// メールソースに添付ファイルを保存する際、ファイルが見つからない時のファイル名を決める
    /// </summary>
    /// <param name="contentType"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    private static string GetAutoFileName(string contentType, int number)
    {
      string filename = "";

      // HTML
      if (contentType.IndexOf("text/html") >= 0)
      {
        // The test matches anywhere in the type string, so parameters do not change the result,
        // for example HTML_1.htm.
        filename = "HTML_" + number + ".htm";
      }
      else
      {
        string s = contentType.Trim();
        string ext = ".txt"; // 拡張子はテキスト
        // A message/ prefix is dropped first so message/rfc822 can be recognised; its name becomes
        // rfc822_n.eml.
        if (s.ToLower().StartsWith("message/"))
        {
          s = s.Substring("message/".Length);
        }

        if (s.ToLower().Split(new char[] { ' ', ';' }) [ 0 ] == "rfc822")
        {
          ext = ".eml"; // 拡張子をメールファイルとする
        }

        // " " で切断し、先頭を残す
        s = s.Split(new char[] { ' ' }) [ 0 ];

        // ";" で切断し、先頭を残す
        s = s.Split(new char[] { ';' }) [ 0 ];

        // The slash is replaced because the result is a file name. For example, 'text/plain;
        // charset=x' with number 2 becomes text-plain_2.txt.
        s = s.Replace( "/", "-" );

        /////////////////////////////////////////////////////
        // 念のため
        if (s == "")
        {
          // Covers a type string that is empty or starts with a separator; for example, '; x' with
          // number 3 gives file_3.txt.
          s = "file";
        }

        filename = s + "_" + number + ext;
      }

      return filename;
    }


    /// <summary>
    /// ソースをメールDBへセットアップ（新規登録または更新）する。<br>
    /// 戻り値はメールDBの該当レコードのDataRow
    /// </summary>
    public static System.Data.DataRow SetupMdbDataFromSrcMessage(System.Guid srcId, System.Guid assignNodeId, string mailTableID, MstaDBMailHead mdbHead, int flagValue, int mailKind, MstaMailReader p_mr, string UIDLstr)
    {
      // A reader passed in is used as given. Otherwise the source file is parsed here, and a
      // failed read aborts with an ApplicationException naming srcId and the table ID.
      MstaMailReader mr = p_mr;

      // ソースから情報を取得する
      if (mr == null)
      {
        mr = new MstaMailReader();
        if (! mr.readMail(srcId, mailTableID)) // データの取得に失敗
        {
          throw new ApplicationException("メールソースファイル読み込みに失敗しました。srcId=" + srcId.ToString() + " mailDataID=" + mailTableID);
        }
      }

      // 既に存在している場合は情報を更新、無かったら新規
      System.Data.DataRow r = mdbHead.getDataTable().Rows.Find(srcId);
      // Rows.Find looks up srcId by the table's primary key, so md1_id must be that key. A miss
      // creates a new row.
      if (r == null) // 新規登録  
      {
        r = mdbHead.getDataTable().NewRow();
        r.BeginEdit();
        r["md1_id"]          = srcId;
        r["md1_from"]        = mr.mail_from;
        r["md1_sender"]      = mr.mail_sender;
        r["md1_replyto"]     = mr.mail_replyto;
        r["md1_to"]          = mr.mail_to;
        r["md1_cc"]          = mr.mail_cc;
        r["md1_bcc"]         = mr.mail_bcc;
        r["md1_subject"]     = mr.mail_subject;
        r["md1_messageid"]   = mr.mail_messageid;
        r["md1_UIDL"]        = UIDLstr;
        r["md1_inreplyto"]   = mr.mail_inreplyto;
        r["md1_references"]  = mr.mail_references;
        // A date equal to MstaDateTime.MinValue is stored as DBNull, so the column is empty rather
        // than holding that sentinel.
        r["md1_date_1"]      = mr.mail_date_1 == MstaDateTime.MinValue ? (object)DBNull.Value : (object)mr.mail_date_1;
        r["md1_date_2"]      = mr.mail_date_2 == MstaDateTime.MinValue ? (object)DBNull.Value : (object)mr.mail_date_2;
        r["md1_date_3"]      = mr.mail_date_3 == MstaDateTime.MinValue ? (object)DBNull.Value : (object)mr.mail_date_3;
        r["md1_size"]        = mr.mail_size;
        r["md1_attachments"] = mr.mail_attachments;
        // New rows start unopened. The update branch leaves md1_opened, md1_editable, md1_flag and
        // md1_UIDL unchanged, so user state and the UIDL survive re-parsing.
        r["md1_opened"]      = false;
        
        // RECVは編集不可、SENDは編集可能にする
        if (mailKind == md1tbl.MKIND_RECV)
        {
          r["md1_editable"] = false;
        }
        else
        {
          r["md1_editable"] = true;
        }

        r["md1_node_id"]     = assignNodeId;
        r["md1_flag"]        = flagValue;
        r["md1_mail_kind"]   = mailKind;

        r.EndEdit();
        
        // The row is added only after EndEdit, so it enters the table complete.
        mdbHead.getDataTable().Rows.Add(r);
      }
      else // ソース情報更新
      {
        // The update path refreshes the parsed header fields, the node and the kind.
        r.BeginEdit();
        r["md1_from"]        = mr.mail_from;
        r["md1_sender"]      = mr.mail_sender;
        r["md1_replyto"]     = mr.mail_replyto;
        r["md1_to"]          = mr.mail_to;
        r["md1_cc"]          = mr.mail_cc;
        r["md1_bcc"]         = mr.mail_bcc;
        r["md1_subject"]     = mr.mail_subject;
        r["md1_messageid"]   = mr.mail_messageid;
        r["md1_inreplyto"]   = mr.mail_inreplyto;
        r["md1_references"]  = mr.mail_references;
        r["md1_date_1"]      = mr.mail_date_1 == MstaDateTime.MinValue ? (object)DBNull.Value : (object)mr.mail_date_1;
        r["md1_date_2"]      = mr.mail_date_2 == MstaDateTime.MinValue ? (object)DBNull.Value : (object)mr.mail_date_2;
        r["md1_date_3"]      = mr.mail_date_3 == MstaDateTime.MinValue ? (object)DBNull.Value : (object)mr.mail_date_3;
        r["md1_size"]        = mr.mail_size;
        r["md1_attachments"] = mr.mail_attachments;
        
        r["md1_node_id"]     = assignNodeId;
        r["md1_mail_kind"]   = mailKind;

        r.EndEdit();
      }

      // 情報を確実に保存
      mdbHead.saveData();

      // The returned row is the one now held by the table, new or updated; saveData has run on
      // both paths before the return.
      return r;
    }

    #endregion

  #region 拡張クラスら
  /// <summary>
  /// ファイルマネージャクラス
  /// </summary>
  public class FileManager
  {
    /// <summary>
    /// テキストファイル書き込みメソッド
    /// </summary>
    /// <param name="path"></param>
    /// <param name="text"></param>
    /// <param name="enc"></param>
    public static bool Write(string path, string text, Encoding enc)
    {
      bool ret = true;
      enc.GetBytes(text);

      // The writer is created outside the try, so a path that cannot be opened throws instead of
      // returning false. Only write failures give false.
      StreamWriter sw = new StreamWriter(path, false, enc);
      try
      {
        sw.Write(text);
        sw.Close();
      }
      catch
      {
        ret = false;
        try { sw.Close(); } catch { } // 書込みに失敗してもファイルは閉じる
      }

      sw       = null;
      GC.Collect();

      return ret;
    }


    /// <summary>
    /// バイナリファイル書き込みメソッド
    /// </summary>
    /// <param name="path"></param>
    /// <param name="binary"></param>
    public static bool Write(string path, byte[] binary)
    {
      bool ret = true;

      FileStream fs;
      try
      {
        // File.Create truncates an existing file, and a null array yields an empty file. Any
        // failure, including opening, returns false.
        fs = File.Create(path);

        if (binary != null)
        {
          fs.Write(binary, 0, binary.Length);
        }

        fs.Close();
      }
      catch
      {
        ret = false;
      }
      fs = null;
      GC.Collect();

      return ret;
    }


    /// <summary>
    /// 指定された文字コードで、テキストファイルを読み込むメソッド
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string Read(string path, Encoding enc)
    {
      if (! File.Exists(path))
      {
        // A missing file reads as an empty string. Read errors after opening are swallowed and
        // also give an empty string.
        return "";
      }

      string ret = "";

      ////////////////////////////////////////////////////////////////////
      // ファイルを開く
      StreamReader sr = new StreamReader(path, enc);

      try
      {
        ret = sr.ReadToEnd();
      }
      catch
      {
      }
      finally
      {
        sr.Close();
      }

      sr = null;
      GC.Collect();

      return ret;
    }

    /// <summary>
    /// 純粋なテキストファイルを読み込むメソッド
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string Read(string path)
    {
      Encoding enc;
      // The detected encoding is discarded; callers that need it use ReadAutoEncoding.
      return ReadAutoEncoding(path, out enc);
    }

    /// <summary>
    /// Reads the whole file as bytes, detects its encoding with MstaEncoding.GetCode and decodes
    /// with it. When detection gives null, the bytes are decoded as ASCII and enc stays null. Any
    /// exception yields an empty string.
    /// </summary>
    public static string ReadAutoEncoding(string path, out Encoding enc)
    {
      enc = null;
      if (! File.Exists(path))
      {
        return "";
      }

      string ret = "";

      try
      {
        // ファイルを開く
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);

        // The buffer is sized to the whole file, so the whole file is held in memory at once.
        byte[] buf = new byte[ fs.Length ];

        // 全て読み込む
        fs.Read(buf, 0 ,buf.Length);
        fs.Close();

        ////////////////////////////////////////////////////////////
        // 文字コードの判別
        enc = MstaEncoding.GetCode( buf );
        if (enc == null)
        {
          ret = Encoding.ASCII.GetString( buf );
        }
        else
        {
          ret = enc.GetString( buf );
        }
      }
      catch
      {
      }

      GC.Collect();

      return ret;
    }


    /// <summary>
    /// ファイルの符号化方式を取得する。
    /// 引数：path  取得するファイルパス
    /// 戻り値：符号化方式
    /// </summary>
    public static Encoding GetFileEncording(string path)
    {
      // Same detection as ReadAutoEncoding without decoding. Returns null for a missing file, an
      // undetected encoding or a read error.
      Encoding ret = null;
      if (! File.Exists(path))
      {
        return null;
      }

      try
      {
        // ファイルを開く
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);

        byte[] buf = new byte[ fs.Length ];

        // 全て読み込む
        fs.Read(buf, 0 ,buf.Length);
        fs.Close();

        ////////////////////////////////////////////////////////////
        // 文字コードの判別
        ret = MstaEncoding.GetCode( buf );
      }
      catch
      {
      }
      finally
      {
        GC.Collect();
      }

      return ret;
    }


    /// <summary>
    /// ファイルを変更するメソッド<BR>
    /// 移動先と移動元のファイル指定可
    /// </summary>
    /// <param name="srcPath"></param>
    /// <param name="dstPath"></param>
    public static bool Rename(string srcPath, string dstPath)
    {
      if (! File.Exists(srcPath))
      {
        return false;
      }

      bool ret = true;

      try
      {
        // File.Move throws when dstPath already exists, which is reported as false, and the source
        // is kept.
        File.Move(srcPath, dstPath);
      }
      catch
      {
        ret = false;
      }

      GC.Collect();

      return ret;
    }

    /// <summary>
    /// ファイルを複製するメソッド<BR>
    /// 複製先と複製元のファイル指定可
    /// </summary>
    /// <param name="srcPath"></param>
    /// <param name="dstPath"></param>
    /// <returns></returns>
    public static bool Copy(string srcPath, string dstPath)
    {
      if (! File.Exists(srcPath))
      {
        return false;
      }

      bool ret = true;

      try
      {
        // Overwrite is on, so an existing destination is replaced.
        File.Copy(srcPath, dstPath, true);
      }
      catch
      {
        ret = false;
      }

      GC.Collect();

      return ret;
    }


    /// <summary>
    /// ファイル消去メソッド
    /// </summary>
    /// <param name="path"></param>
    public static bool Delete(string path)
    {
      if (! File.Exists(path))
      {
        return false;
      }

      bool ret = true;

      try
      {
        // Returns false both when the file is absent and when deletion throws.
        File.Delete(path);
      }
      catch
      {
        ret = false;
      }

      return ret;
    }


    /// <summary>
    /// ワイルドファイルを消去メソッド
    /// </summary>
    /// <param name="dirPath"></param>
    /// <param name="wildFname"></param>
    public static bool DeleteWild(string dirPath, string wildFname)
    {

      bool ret = true;

      try
      {
        // The directory is passed with a trailing backslash. A missing directory makes
        // Directory.GetFiles throw, which is reported as false.
        if (! dirPath.EndsWith("\\"))
        {
          dirPath += "\\";
        }

        // Deletion continues after a failure so as many files as possible are removed; ret records
        // that at least one failed.
        foreach(string path in Directory.GetFiles(dirPath, wildFname))
        {
          if (! Delete(path))
          {
            ret = false;
          }
        }
      }
      catch
      {
        ret = false;
      }

      return ret;
    }


    /// <summary>
    /// ファイルの更新時刻を取得する。
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static DateTime GetLastWriteTime(string path)
    {
      return File.GetLastWriteTime(path);
    }


    /// <summary>
    /// ファイルのサイズを求める。
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static long GetSize(string path)
    {
      FileInfo fi = new FileInfo(path);
      // FileInfo.Length throws FileNotFoundException for a missing file, and there is no guard
      // here.
      return fi.Length;
    }
  }
  #endregion
  }
}
