/*
 * Holds which word pair a boolean is shown as, and converts that choice to and from its stored
 * string, the enum member name. TrueFalse is the default, and it is also used for an unknown
 * stored string.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// チェック(真偽値)の出力フォーマットです。
    /// </summary>
    public class CheckTextFormat
    {
        public enum CheckTextFormatType { OnOff, HaiIie, YesNo, TrueFalse };

        public CheckTextFormatType type;

        public CheckTextFormat()
        {
            setDefault();
        }

        public void setDefault()
        {
            type = CheckTextFormatType.TrueFalse;
        }

        public bool isDefault()
        {
            return type == CheckTextFormatType.TrueFalse;
        }

        /// <summary>
        /// 設定文字列(型名)を読み込みます。空や読めない文字列は標準のフォーマットになります。
        /// </summary>
        public void inputData(string data)
        {
            setDefault();
            // Matching is case-sensitive against the member names, so "yesno" or null leaves the
            // default TrueFalse.
            foreach (CheckTextFormatType t in Enum.GetValues(typeof(CheckTextFormatType)))
            {
                if (t.ToString() == data)
                {
                    type = t;
                }
            }
        }

        public string outputData()
        {
            return type.ToString();
        }

        /// <summary>
        /// 値をフォーマットに従って文字列にします。
        /// </summary>
        public string getText(bool value)
        {
            switch (type)
            {
                case CheckTextFormatType.OnOff:
                    return value ? "On" : "Off";
                case CheckTextFormatType.HaiIie:
                    return value ? "はい" : "いいえ";
                case CheckTextFormatType.YesNo:
                    return value ? "Yes" : "No";
                // TrueFalse, and any other value, ends up here.
                default:
                    return value ? "True" : "False";
            }
        }
    }
}
