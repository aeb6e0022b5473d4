/*
 * Recognizes boolean words from a fixed table of true/false pairs, ignoring case and surrounding
 * spaces. The one-argument TryParse only reports whether the text matches any entry. The overload
 * also returns the value: true for a match in the first column, false for the second.
 */
namespace Fenmedor.Com.MailStaff.Util {
  public class MstaBoolean {
    //無効な文字列での処理を定義しておく
    public static string valueExample="例：「Yes」/「No」,「はい」/「いいえ」,「True」/「False」,「On」/「Off」";

    /// <summary>boolでの表現できる文字列（日本語含む）の２次元配列</summary>
    public static string[][] strList=new string[][] {
      new string[] { "True", "False" },
      new string[] { "Yes", "No" },
      new string[] { "はい", "いいえ" },
      new string[] { "Y", "N" },
      new string[] { "On", "Off" }
    };



    //.netのTyepParseはtrueかfalseしか変換できないのでそれにプラスしてはいやいいえでのTryParseを用意
    /// <summary>「Yes」/「No」や「はい」/「いいえ」の文字列がbool型に変換可能か判定するTryParse</summary>
    /// <param name="str">はいOR、いいえの文字列、大文字小文字は区別しません</param>
    /// <returns>「はい」or「いいえ」合致(true) / 不正文字 or Null(false)</returns>
    public static bool TryParse(string str) {
      // Null becomes an empty string, which matches no entry, so the method returns false instead
      // of throwing. For example, " yes " becomes "YES" and matches "Yes".
      string modStr=(str??"").ToUpper().Trim();
      for (int i=0; i < strList.Length; i++) {
        for (int j=0; j < strList[i].Length; j++) {
          if (modStr==strList[i][j].ToUpper()) return true; //変換可能
        }
      }
      return false;                 //不正文字 or Null
    }






    /// <summary>「Yes」/「No」や「はい」/「いいえ」を文字列からbool型に変換してくれるTryParse</summary>
    /// <param name="str">はいOR、いいえの文字列、大文字小文字は区別しません</param>
    /// <param name="bl">変換結果（「はい」合致でtrue、それ以外はfalse）</param>
    /// <returns>「はい」or「いいえ」合致(true) / 不正文字 or Null(false)</returns>
    public static bool TryParse(string str,out bool bl) {
      string modStr=(str??"").ToUpper().Trim();
      bl=false;
      for (int i=0; i < strList.Length; i++) {
        for (int j=0; j < strList[i].Length; j++) {
          if (modStr==strList[i][j].ToUpper()) {
            // The column gives the value: column 0 holds the true words. For example, "off"
            // matches strList[4][1], so bl is false but the method still returns true.
            if (j==0) {
              bl=true;     //「はい」合致(true)
            }
            else {
              bl=false;
            }
            return true;
          }
        }
      }
      return false;                 //不正文字 or Null(false)
    }


  }
}
