/*
 * Formats numbers as text under a set of options, which inputData and outputData read and write as
 * an eight-field CSV string in one fixed order. getText builds a .NET custom format from the
 * options, formats the absolute value with the invariant culture, then adds the currency string,
 * the sign and, when asked, padding. boolFloat and displayMode are not saved, loaded or reset by
 * setDefault.
 */
using System;
using System.Globalization;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 数値（整数・実数）の出力フォーマットです。
    /// inputData / outputData で設定文字列(CSV)と相互に変換します。
    /// </summary>
    public class NumTextFormat
    {
        public bool comma;
        public bool currency;
        public string currencyStr;
        public bool zero;
        public bool fixSize;
        /// <summary>
        /// keta is both the zero-fill width and, with fixSize, the padded width of the whole text.
        /// </summary>
        public int keta;
        public bool syosuFix;
        public int syousuKeta;
        public bool boolFloat;

        // 表示用(右寄せは表示側で行うため、文字列は桁埋めしない)
        public bool displayMode;

        // サンプル値
        public long sampleValueLong = 123456789;
        public double sampleValueDouble = 123456.7;

        public NumTextFormat()
        {
            setDefault();
        }

        public NumTextFormat(bool p_displayMode) : this()
        {
            displayMode = p_displayMode;
        }

        /// <summary>
        /// 標準のフォーマットに戻します。
        /// </summary>
        public void setDefault()
        {
            comma = false;
            currency = false;
            currencyStr = "\\";
            zero = false;
            fixSize = false;
            keta = 0;
            syosuFix = false;
            syousuKeta = 0;
        }

        public bool isDefault()
        {
            return !comma && !currency && currencyStr == "\\" && !zero && !fixSize
                && keta == 0 && !syosuFix && syousuKeta == 0;
        }

        /// <summary>
        /// 設定文字列を読み込みます。空や読めない文字列は標準のフォーマットになります。
        /// </summary>
        public void inputData(string data)
        {
            setDefault();
            string[] v = MstaCsvUtil.SplitCSVString(data);
            // Anything but exactly eight fields keeps the defaults just set.
            if (data == null || data.Length == 0 || v == null || v.Length != 8)
            {
                return;
            }
            comma = v[0] == "1";
            currency = v[1] == "1";
            currencyStr = v[2];
            zero = v[3] == "1";
            fixSize = v[4] == "1";
            // A field that is not an integer leaves keta at 0, as TryParse sets its out value to 0
            // on failure.
            int.TryParse(v[5], out keta);
            syosuFix = v[6] == "1";
            int.TryParse(v[7], out syousuKeta);
        }

        public string outputData()
        {
            return MstaCsvUtil.CreateCSVString(new string[] {
                comma ? "1" : "0", currency ? "1" : "0", currencyStr, zero ? "1" : "0",
                fixSize ? "1" : "0", keta.ToString(), syosuFix ? "1" : "0", syousuKeta.ToString() });
        }

        public string getSampleText()
        {
            if (boolFloat)
            {
                return getText(sampleValueDouble);
            }
            return getText(sampleValueLong);
        }

        /// <summary>
        /// 値をフォーマットに従って文字列にします。
        /// </summary>
        public string getText(double value)
        {
            // 整数部: ゼロ埋めは keta 桁、カンマ区切りは桁区切り
            string fmt = zero && keta > 0 ? new string('0', keta) : "0";
            // Example: zero with keta 5 plus comma gives "#,00000", so 1234 becomes "01,234".
            if (comma)
            {
                fmt = "#," + fmt;
            }
            // 小数部: 固定なら syousuKeta 桁、可変なら必要な桁のみ
            if (boolFloat)
            {
                if (syosuFix)
                {
                    // With syousuKeta 0 no decimal point is added, so the format rounds the value
                    // to a whole number.
                    fmt += syousuKeta > 0 ? "." + new string('0', syousuKeta) : "";
                }
                else
                {
                    // Up to fifteen decimals with trailing zeros dropped; a whole value shows no
                    // point.
                    fmt += ".###############";
                }
            }
            else
            {
                // Math.Round rounds halves to even, so 2.5 gives "2".
                value = Math.Round(value);
            }
            string text = Math.Abs(value).ToString(fmt, CultureInfo.InvariantCulture);
            if (currency)
            {
                text = currencyStr + text;
            }
            // The minus sign goes before the currency string; -0.4 rounds to -0, which is not
            // below 0, so it prints "0".
            if (value < 0)
            {
                text = "-" + text;
            }
            // 桁数固定(右寄せ)は表示モードでは表示側で行う
            if (fixSize && !displayMode)
            {
                // PadLeft pads with spaces and never cuts text longer than keta.
                text = text.PadLeft(keta);
            }
            return text;
        }
    }
}
