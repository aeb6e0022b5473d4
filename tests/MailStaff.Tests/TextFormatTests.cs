/*
 * Tests for the text format classes and the filter conditions. NumTextFormat, DateTextFormat and
 * CheckTextFormat each turn a value into display text from their settings and serialize those
 * settings with outputData and inputData; TextFormatForm edits one such serialized string.
 * filterConditionFactory and the filterCondition subclasses parse CSV rows that refer to columns
 * by ID in a column table, then check cell values against a stored value and condition. Most tests
 * feed output back through input and compare strings, so any change to a serialized layout shows
 * up here.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;
using Xunit;

namespace MailStaff.Tests
{
    public class TextFormatTests
    {
        [Fact]
        public void DialogOpensOnStoredFormatShowsSampleResetsAndReturnsFormat()
        {
            // The stored format reaches the dialog only as its outputData string. formatType and
            // inputData are both set before Show, the point where the sample is expected to
            // reflect them.
            NumTextFormat stored = new NumTextFormat();
            stored.comma = true;
            stored.currency = true;
            TextFormatForm form = new TextFormatForm();
            form.formatType = TextFormatForm.FormatType.NUMBER;
            form.inputData = stored.outputData();
            form.Show();
            // With comma and currency on, the sample reads \123,456 in brackets, which shows the
            // stored format was applied when the dialog opened.
            Assert.Equal("[\\123,456]", TestUtil.Find<TextBox>(form, "tbxNumSample").Text);
            TestUtil.Find<TextBox>(form, "tbxNumSampleValue").Text = "12x";
            // A sample value that does not parse as a number gives a fixed message in the sample
            // box instead of an exception.
            Assert.Equal("(変換できません)", TestUtil.Find<TextBox>(form, "tbxNumSample").Text);
            TestUtil.Find<TextBox>(form, "tbxNumSampleValue").Text = "-5";
            Button def = TestUtil.Find<Button>(form, "btnDefault");
            Assert.True(def.Enabled);
            // btnDefault is enabled while the format differs from the default and disables itself
            // after resetting; the sample then shows -5 unformatted.
            def.PerformClick();
            Assert.Equal("[-5]", TestUtil.Find<TextBox>(form, "tbxNumSample").Text);
            Assert.False(def.Enabled);
            TestUtil.Find<CheckBox>(form, "cbxNumZero").Checked = true;
            TestUtil.Find<NumericUpDown>(form, "numNumKeta").Value = 4;
            // OK fills outputData, which NumTextFormat.inputData reads back. Zero padding to 4
            // digits turns -5 into -0005, with the sign ahead of the padding.
            TestUtil.Find<Button>(form, "btnOK").PerformClick();
            NumTextFormat back = new NumTextFormat();
            back.inputData(form.outputData);
            Assert.Equal("-0005", back.getText(-5));

            TextFormatForm date = new TextFormatForm();
            date.formatType = TextFormatForm.FormatType.DATETIME;
            // DATETIME settings are five quoted CSV fields. The preview uses a fixed sample
            // moment, and OK returns the string unchanged.
            date.inputData = "\"YMD\",\"K\",\"Auto\",\"Short\",\"HM\"";
            date.Show();
            Assert.Equal("[2009年1月5日(月) 15:05]", TestUtil.Find<TextBox>(date, "tbxDateOutput").Text);
            TestUtil.Find<Button>(date, "btnOK").PerformClick();
            Assert.Equal("\"YMD\",\"K\",\"Auto\",\"Short\",\"HM\"", date.outputData);
        }

        [Fact]
        public void NumberFormatsFollowTheirSettings()
        {
            NumTextFormat n = new NumTextFormat();
            // A new NumTextFormat is the default, printing plain digits with no separators.
            Assert.True(n.isDefault());
            Assert.Equal("1234567", n.getText(1234567));
            n.comma = true; n.currency = true; n.currencyStr = "$";
            Assert.Equal("$1,234,567", n.getText(1234567));
            // For a negative value the minus sign comes before the currency string, so -12 gives
            // -$12.
            Assert.Equal("-$12", n.getText(-12));
            n.comma = false; n.currency = false; n.zero = true; n.keta = 6;
            // zero pads with leading zeros to keta digits: 42 with keta 6 becomes 000042.
            Assert.Equal("000042", n.getText(42));
            n.zero = false; n.fixSize = true;
            // fixSize without zero pads with spaces to the same width, right-aligning 42 in six
            // characters.
            Assert.Equal("    42", n.getText(42));
            // With the constructor argument true, fixSize and keta have no effect, so 42 stays 42.
            Assert.Equal("42", new NumTextFormat(true) { fixSize = true, keta = 6 }.getText(42));

            NumTextFormat f = new NumTextFormat();
            f.boolFloat = true;
            // With boolFloat the fraction is kept as given. syosuFix then fixes the output at
            // syousuKeta decimals, so 1234.5 with a comma gives 1,234.50.
            Assert.Equal("1234.5", f.getText(1234.5));
            f.syosuFix = true; f.syousuKeta = 2; f.comma = true;
            Assert.Equal("1,234.50", f.getText(1234.5));
            // The added 1e-9 puts the value just above the midpoint, so the expected 0.13 does not
            // depend on how exact ties are rounded.
            Assert.Equal("0.13", f.getText(0.125 + 1e-9));

            NumTextFormat again = new NumTextFormat();
            // A currency string holding a comma and a quote checks that outputData quotes and
            // escapes its fields so that inputData splits them back the same way.
            f.currencyStr = "円,\"";
            again.inputData(f.outputData());
            Assert.Equal(f.outputData(), again.outputData());
            // Unparseable input leaves the format at its default rather than throwing.
            again.inputData("broken");
            Assert.True(again.isDefault());
        }

        [Fact]
        public void DateAndCheckFormatsFollowTheirSettings()
        {
            DateTime v = new DateTime(2009, 1, 5, 15, 5, 0);
            DateTextFormat d = new DateTextFormat();
            // The default date format is year, zero-padded month and day joined by slashes, with
            // no time.
            Assert.Equal("2009/01/05", d.getText(v));
            d.boolDateTime = true;
            Assert.Equal("2009/01/05 15:05", d.getText(v));
            // Options are groups of bool flags. Each step clears one flag and sets another in the
            // same group, so no group is ever left with none set.
            d.dateTimeTypeHM = false; d.dateTimeTypeNone = true;
            d.dateTypeYMD = false; d.dateTypeMD = true; d.numFix = false; d.numAuto = true; d.daysNone = false; d.daysLong = true;
            // Month-day order with unpadded numbers and the long weekday name in parentheses.
            Assert.Equal("1/5(月曜日)", d.getText(v));
            d.dateTypeMD = false; d.dateTypeYM = true; d.sepS = false; d.sepK = true; d.daysLong = false; d.daysNone = true;
            // Year-month with the kanji separators drops both the day and the weekday.
            Assert.Equal("2009年1月", d.getText(v));
            DateTextFormat again = new DateTextFormat();
            again.inputData(d.outputData());
            Assert.Equal(d.outputData(), again.outputData());
            Assert.False(again.isDefault());
            // setDefault restores every flag, so isDefault is true again.
            again.setDefault();
            Assert.True(again.isDefault());

            CheckTextFormat c = new CheckTextFormat();
            // With no word pair chosen, a check value prints as bool.ToString.
            Assert.Equal("True", c.getText(true));
            // Each entry holds a stored key followed by the text for true and the text for false;
            // outputData must return the key exactly as it was read.
            string[][] words = { new[] { "OnOff", "On", "Off" }, new[] { "HaiIie", "はい", "いいえ" }, new[] { "YesNo", "Yes", "No" } };
            foreach (string[] w in words)
            {
                c.inputData(w[0]);
                Assert.Equal(w[0], c.outputData());
                Assert.Equal(w[1], c.getText(true));
                Assert.Equal(w[2], c.getText(false));
            }
            // An empty string goes back to the default.
            c.inputData("");
            Assert.True(c.isDefault());
        }

        /// <summary>
        /// A column table shaped like the one the conditions look up. ID links a condition to its
        /// column, ColumnName is what columnName returns, and ColumnType names the kind of column.
        /// </summary>
        static DataTable columns()
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "ID", "ColumnName", "ColumnType", "SelList" }) dt.Columns.Add(c);
            dt.Rows.Add("c1", "金額", "Number", "");
            dt.Rows.Add("c2", "済", "Check", "");
            dt.Rows.Add("c3", "名前", "Str", "");
            return dt;
        }

        [Fact]
        public void FilterCsvReadsAndWritesTheSame()
        {
            // Each row holds the class name, column ID, value and condition text. The third row's
            // value has a comma inside quotes, which must stay a single field.
            string csv = "\"filterConditionNumber\",\"c1\",\"100\",\"以上の場合\"\r\n"
                + "\"filterConditionCheck\",\"c2\",\"True\",\"以外の場合\"\r\n"
                + "\"filterConditionString\",\"c3\",\"a,b\",\"で始まる場合\"\r\n";
            // The factory picks the subclass from the first field and resolves the column name
            // through columns().
            filterCondition[] list = filterConditionFactory.genFilterConditionList(csv, columns());
            Assert.IsType<filterConditionNumber>(list[0]);
            Assert.Equal("金額", list[0].columnName);
            // Writing the list back must reproduce the input exactly, including the quoting and
            // the trailing CRLF.
            Assert.Equal(csv, filterConditionFactory.FilterConditionListToCsv(list));
            Assert.Equal(list[1].getRowData(), list[1].Clone().getRowData());

            // 値の中の「"」は「""」にして書き出し、読むと元に戻る
            ArrayList rows = new ArrayList { new ArrayList { "a\"b", "c" } };
            // Uses tab as the separator in both directions.
            Assert.Equal("a\"b", ((ArrayList)MstaCsvUtil.CsvToArrayList2(MstaCsvUtil.ArrayList2ToCsv(rows, '\t'), '\t')[0])[0]);
        }

        [Fact]
        public void DateTimeConditionKeepsStoredOffsets()
        {
            DataTable cols = columns();
            cols.Rows.Add("c4", "日時", "Datetime", "");
            filterConditionDateTime d = new filterConditionDateTime(cols);
            // The DateTime condition's value is itself a quoted CSV pair of days and then hours,
            // here 1 and -2.
            d.setRowData(new[] { "filterConditionDateTime", "c4", "\"1\",\"-2\"", filterConditionDateTime.cond_before });
            string msg;
            Assert.True(d.validate(out msg));
            Assert.Equal(1, d.getValueDays());
            Assert.Equal(-2, d.getValueHour());
            // A value that is not such a pair fails validation.
            d.filterValue = "x";
            Assert.False(d.validate(out msg));
        }

        [Fact]
        public void NumberAndCheckConditionsCheckValues()
        {
            filterConditionNumber n = new filterConditionNumber(columns());
            n.setRowData(new[] { "filterConditionNumber", "c1", "100", filterConditionNumber.cond_more });
            // cond_more includes equality: 100 passes and 99.5 fails. DBNull never passes.
            Assert.True(n.valueCheck(100));
            Assert.False(n.valueCheck(99.5));
            Assert.False(n.valueCheck(DBNull.Value));
            n.condition = filterConditionNumber.cond_less;
            Assert.True(n.valueCheck(99.5));
            n.condition = filterConditionNumber.cond_eq;
            // Equality compares across numeric types, so a long 100 equals the stored 100.
            Assert.True(n.valueCheck(100L));
            n.condition = filterConditionNumber.cond_noteq;
            Assert.True(n.valueCheck(7));
            string msg;
            Assert.True(n.validate(out msg));
            n.filterValue = "abc";
            Assert.False(n.validate(out msg));
            // Once the stored value is not a number, every check fails, even under not-equal.
            Assert.False(n.valueCheck(7));

            filterConditionCheck c = new filterConditionCheck(columns());
            c.setRowData(new[] { "filterConditionCheck", "c2", "True", filterConditionCheck.cond_eq });
            // A stored True is shown through its display text.
            Assert.Equal("チェック有り", c.getValueString());
            Assert.True(c.valueCheck(true));
            Assert.False(c.valueCheck(false));
            Assert.False(c.valueCheck(DBNull.Value));
            c.condition = filterConditionCheck.cond_noteq;
            // DBNull passes not-equal, so a missing value counts as unchecked. A string value
            // fails.
            Assert.True(c.valueCheck(DBNull.Value));
            Assert.False(c.valueCheck("はい"));
        }
    }
}
