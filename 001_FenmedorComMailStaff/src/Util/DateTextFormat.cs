/*
 * Holds a date display format as groups of flags that are meant to be exclusive within each group,
 * stores it as a five-field CSV string and renders a DateTime with it. inputData resets to the
 * defaults and then sets each group from one field; outputData writes a fallback value for a group
 * in which no flag is set. getText builds the date part, adds the optional weekday, then adds
 * hours and minutes only when boolDateTime is also set, which the stored string does not carry.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 日付・日付時間の出力フォーマットです。
    /// 各グループ(形式・区切り・月日数字・曜日・時間)はどれか一つが true です。
    /// </summary>
    public class DateTextFormat
    {
        // 形式
        public bool dateTypeYMD;
        public bool dateTypeYM;
        public bool dateTypeMD;
        // 区切り "/" か 漢字(年月日)
        public bool sepS;
        public bool sepK;
        // 月日数字 可変か2桁固定
        public bool numAuto;
        public bool numFix;
        // 曜日
        public bool daysLong;
        public bool daysShort;
        public bool daysNone;
        // 時間
        public bool dateTimeTypeHM;
        public bool dateTimeTypeNone;

        /// <summary>
        /// Not touched by setDefault, inputData or outputData; the time is shown only when this
        /// flag and dateTimeTypeHM are both true.
        /// </summary>
        public bool boolDateTime;

        /// <summary>
        /// Rendered by getSampleText to preview the current format.
        /// </summary>
        public DateTime sampleValue = new DateTime(2009, 1, 5, 15, 5, 0);

        /// <summary>
        /// Indexed by DayOfWeek, where Sunday is 0.
        /// </summary>
        private static readonly string[] youbi = { "日", "月", "火", "水", "木", "金", "土" };

        public DateTextFormat()
        {
            setDefault();
        }

        /// <summary>
        /// 標準(例 2009/01/05 15:05)に戻します。
        /// </summary>
        public void setDefault()
        {
            dateTypeYMD = true; dateTypeYM = false; dateTypeMD = false;
            sepS = true; sepK = false;
            numAuto = false; numFix = true;
            daysLong = false; daysShort = false; daysNone = true;
            dateTimeTypeHM = true; dateTimeTypeNone = false;
        }

        public bool isDefault()
        {
            // Only the flags that are true by default are checked.
            return dateTypeYMD && sepS && numFix && daysNone && dateTimeTypeHM;
        }

        /// <summary>
        /// 設定文字列を読み込みます。空や読めない文字列は標準のフォーマットになります。
        /// </summary>
        public void inputData(string data)
        {
            setDefault();
            string[] v = MstaCsvUtil.SplitCSVString(data);
            // Any field count other than five keeps the defaults.
            if (data == null || data.Length == 0 || v == null || v.Length != 5)
            {
                return;
            }
            // An unknown field value clears every flag in its group; for example v[0] = "X" leaves
            // all three false, so getText takes the YMD branch and outputData writes "YMD".
            dateTypeYMD = v[0] == "YMD"; dateTypeYM = v[0] == "YM"; dateTypeMD = v[0] == "MD";
            sepS = v[1] == "S"; sepK = v[1] == "K";
            numAuto = v[2] == "Auto"; numFix = v[2] == "Fix";
            daysLong = v[3] == "Long"; daysShort = v[3] == "Short"; daysNone = v[3] == "None";
            dateTimeTypeHM = v[4] == "HM"; dateTimeTypeNone = v[4] == "None";
        }

        public string outputData()
        {
            return MstaCsvUtil.CreateCSVString(new string[] {
                dateTypeYM ? "YM" : (dateTypeMD ? "MD" : "YMD"),
                sepK ? "K" : "S",
                numAuto ? "Auto" : "Fix",
                daysLong ? "Long" : (daysShort ? "Short" : "None"),
                dateTimeTypeNone ? "None" : "HM" });
        }

        public string getSampleText()
        {
            return getText(sampleValue);
        }

        /// <summary>
        /// 値をフォーマットに従って文字列にします。
        /// </summary>
        public string getText(DateTime value)
        {
            // With "00", month 1 becomes "01"; with "0" it stays "1". The year is never padded.
            string nf = numFix ? "00" : "0";
            string y = value.Year.ToString();
            string m = value.Month.ToString(nf);
            string d = value.Day.ToString(nf);
            string text;
            if (dateTypeYM)
            {
                text = sepK ? y + "年" + m + "月" : y + "/" + m;
            }
            else if (dateTypeMD)
            {
                text = sepK ? m + "月" + d + "日" : m + "/" + d;
            }
            else
            {
                text = sepK ? y + "年" + m + "月" + d + "日" : y + "/" + m + "/" + d;
            }
            string w = youbi[(int)value.DayOfWeek];
            if (daysLong)
            {
                text += "(" + w + "曜日)";
            }
            else if (daysShort)
            {
                text += "(" + w + ")";
            }
            if (boolDateTime && dateTimeTypeHM)
            {
                text += " " + value.Hour.ToString("00") + ":" + value.Minute.ToString("00");
            }
            return text;
        }
    }
}
