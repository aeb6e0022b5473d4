/*
 * Converts between delimited text and strings, quoting every value on output and, on input,
 * accepting quoted values that hold separators, doubled quotes and line breaks. SplitCSVString
 * parses with CsvToArrayList2 and keeps only the first record; CreateCSVString writes one record
 * and ArrayList2ToCsv writes many.
 */
using System;
using System.Collections;

namespace Fenmedor.Com.MailStaff.Util
{
    public class MstaCsvUtil
    {
        public MstaCsvUtil()
        {

        }
        public static String[] SplitCSVString(String str)
        {
            return SplitCSVString(str, ',');
        }


        public static String[] SplitCSVString(String str, char sepChr)
        {
            if (str == null)
            {
                return null;
            }

            ArrayList al = MstaCsvUtil.CsvToArrayList2(str, sepChr);
            if (al.Count < 1)
            {
                return null;
            }

            // Only the first record is returned; any later lines are dropped. An empty string
            // gives an array with one empty element.
            ArrayList parts = (ArrayList)al[0];

            return (String[])parts.ToArray(typeof(string));
        }


        public static String CreateCSVString(String[] str)
        {
            return CreateCSVString(str,",");
        }

        public static String CreateCSVString(String[] str , String sepChr)
        {
            string tmp = "";
            int cnt = 0;
            foreach (string str1 in str)
            {
                if (cnt > 0)
                {
                    tmp = tmp + sepChr;
                }
                // Every value is quoted and inner quotes doubled: {"a", "b\"c"} becomes
                // "a","b""c". An empty array gives an empty string.
                string wrkStr1 = str1.Replace("\"", "\"\"");
                tmp = tmp + "\"" + wrkStr1 + "\"";
                cnt++;
            }
            return tmp;
        }
        /// <summary>
        /// ArrayList２つで構成されたArrayListからCSVを生成する
        /// </summary>
        /// <param name="ar"></param>
        /// <param name="separetor">区切り文字(カンマは不可)。基本はTSV;HTSV;USVのどれか。</param>
        /// <returns></returns>
        public static String ArrayList2ToCsv(ArrayList ar, char separetor)
        {
            String retStr = "";

            foreach (ArrayList rowAr in ar)
            {
                int cnt1 = 0;
                foreach (String str1 in rowAr)
                {
                    if (cnt1 > 0)
                    {
                        retStr += separetor.ToString();
                    }
                    retStr += "\"" + str1.Replace("\"", "\"\"") + "\"";
                    cnt1 ++;
                }
                // Each row, the last one included, ends with \r\n.
                retStr += "\r\n";
            }
            return retStr;
        }



        /// <summary>
        /// 「複数行に渡る要素」にも対応したCSV取り込みメソッド
        /// </summary>
        /// <param name="csvText"></param>
        /// <param name="separetor"></param>
        /// <returns></returns>
        public static ArrayList CsvToArrayList2(String csvText, char separetor)
        {
            // Leading and trailing line breaks are trimmed so a final newline adds no empty
            // record, and \r\n becomes \n so only '\n' ends a row.
            csvText = csvText.Trim('\r', '\n');
            csvText = csvText.Replace("\r\n", "\n");

            ArrayList retAr = new ArrayList();
            ArrayList rowAr = new ArrayList();
            int textLen = csvText.Length;
            int idxFrom = 0;
            int idxTo = 0;
            String val = "";
            while (true)
            {
                if ((idxFrom < textLen) && (csvText[idxFrom] == '"'))
                {   // 値の先頭が「"」の場合
                    // Ｅｘｃｅｌ仕様に合わせ、文字列中の「"」は「""」の２つで表現される。
                    // そのため、単純に「"」を探すと途切れてしまう。
                    idxTo = idxFrom;
                    while (true)
                    {
                        // Looks for the closing quote, stepping over each doubled quote. For
                        // "a""b",c the quote at 2 is followed by another, so the search goes on
                        // and stops at 5, just before the comma.
                        idxTo = csvText.IndexOf('"', idxTo + 1);

                        // 値を閉じる「"」がない場合は、全体の終わりを設定
                        if (idxTo < 0)
                        {
                            // An unclosed quote makes the value run to the end of the text.
                            idxTo = textLen - 1;
                            break;
                        }

                        // Ｅｘｃｅｌ等省場合を除き、「"」の次は、「,」か「\n」のいずれか。
                        if ((idxTo + 1 == textLen) || (csvText[idxTo + 1] != '"'))
                        {
                            break;
                        }
                        idxTo++;
                    }

                    // ２つの「"」で挟まれた中を値とする。
                    // 続いて「"""」や「""""」で構成されている場合は「""」⇒「"」に戻す
                    val = csvText.Substring(idxFrom, idxTo - idxFrom + 1);
                    // Drops the outer quotes and turns each doubled quote into one, so "a""b"
                    // becomes a"b.
                    val = val.Substring(1, Math.Max(val.Length - 2, 0)).Replace("\"\"", "\"");

                    // 値を閉じる「"」の次に「,」や「\n」以外の
                    // 文字がある場合。
                    idxTo++;
                    // Any characters between the closing quote and the next separator or newline
                    // are skipped and lost.
                    while ((idxTo < textLen) && (csvText[idxTo] != separetor) && (csvText[idxTo] != '\n'))
                    {
                        idxTo++;
                    }
                }
                else
                {
                    // "で始まらない場合は、「,」か「\n」のいずれかが出てくるまでを値とする
                    idxTo = idxFrom;
                    while ((idxTo < textLen) && (csvText[idxTo] != separetor) && (csvText[idxTo] != '\n'))
                    {
                        idxTo++;
                    }
                    val = csvText.Substring(idxFrom, idxTo - idxFrom);

                    // Unquoted values lose trailing whitespace but keep leading whitespace.
                    val = val.TrimEnd();
                }

                // Line breaks inside quoted values are given back as \r\n.
                val = val.Replace("\n", "\r\n");
                rowAr.Add(val);
                // A row ends at a newline or at the end of the text; a trailing separator still
                // yields one more empty value, so "a," gives a and an empty string.
                if ((idxTo >= textLen) || (csvText[idxTo] == '\n'))
                {
                    rowAr.TrimToSize();
                    retAr.Add(rowAr);
                    rowAr = new ArrayList(rowAr.Count);
                    if (idxTo >= textLen)
                    {
                        break;
                    }
                }

                // ひとつ前の「,」や「\n」を次回検索開始位置
                idxFrom = idxTo + 1;
            }

            retAr.TrimToSize();
            return retAr;
        }
    }
}
