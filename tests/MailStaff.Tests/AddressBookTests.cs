/*
 * Drives the address book window end to end: contacts are added, edited and deleted through
 * scripted dialogs, checked in the database, then entered into an open mail's To and Cc.
 * TestUtil.Drive answers each dialog raised inside its using block with the function from Answer.
 * Dispose empties the address table after the test.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;
using Xunit;

namespace MailStaff.Tests
{
    public class AddressBookTests : IDisposable
    {
        /// <summary>アドレス帳を起動直後と同じ空にする</summary>
        public void Dispose()
        {
            MstaDB.sqlExecuteNonQuery(MstaConst.addressBookDbName, "DELETE FROM adrtbl");
        }

        /// <summary>連絡先の入力ダイアログに値を入れて OK、確認メッセージには「はい」</summary>
        static Func<Form, string> Answer(string fn, string email, Action<formDlgAddressEdit> check = null)
        {
            // Edit dialogs get fn, email and OK; message boxes get "Yes"; any other form gets
            // null.
            return dlg =>
            {
                formDlgAddressEdit edit = dlg as formDlgAddressEdit;
                if (edit == null)
                {
                    return TestUtil.IsMessageBox(dlg) ? "Yes" : null;
                }
                // check runs before the fields are overwritten, so it sees the values the dialog
                // was opened with.
                if (check != null) check(edit);
                edit.Fn = fn;
                edit.Email = email;
                return "OK";
            };
        }

        static void Select(ListView list, string name)
        {
            foreach (ListViewItem item in list.Items)
            {
                // Selects only the rows whose second column matches and clears every other
                // selection.
                item.Selected = item.SubItems[1].Text == name;
            }
        }

        [Fact]
        public void ContactsAreSavedEditedDeletedAndPutIntoTheMail()
        {
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(MailTests.AddJob("", "me@example.com"));
            formMailEdit mail = new formMailEdit(Guid.Empty, ctrl.jobId, Guid.Empty, ctrl, formMailEdit.AstMessageType.Normal,
                true, ctrl.sendNodeTag.NodeId, ctrl.sendWaitNodeTag.NodeId);
            mail.Show();
            // The display name holds a comma, so it is quoted; the final To assert shows it kept
            // whole.
            mail.To = "\"Old, One\" <old@example.com>";

            formAddressBook book = new formAddressBook();
            // EntryTargetForm tells the book which mail receives its entries.
            book.EntryTargetForm = mail;
            book.To = mail.To;
            book.Show();
            // Showing the book registers it as MailCommon.frmAddressBook.
            Assert.Same(book, MailCommon.frmAddressBook);
            ListView list = TestUtil.Find<ListView>(book, "listViewAddress");

            using (TestUtil.Drive(Answer("山田 太郎", "taro@example.com"))) MailTests.Click(book, "toolStrip1", "toolStripButtonNew");
            using (TestUtil.Drive(Answer("Aoki", "aoki@example.com"))) MailTests.Click(book, "toolStrip1", "toolStripButtonNew");
            using (TestUtil.Drive(Answer("Zeta", "zeta@example.com"))) MailTests.Click(book, "toolStrip1", "toolStripButtonNew");
            // 名前順
            Assert.Equal(new[] { "Aoki", "Zeta", "山田 太郎" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

            Select(list, "Zeta");
            string shownEmail = null;
            using (TestUtil.Drive(Answer("Zeta2", "zeta2@example.com", e => shownEmail = e.Email))) MailTests.Click(book, "toolStrip1", "toolStripButtonMod");
            // The edit dialog was filled from the selected row.
            Assert.Equal("zeta@example.com", shownEmail);
            Select(list, "Aoki");
            using (TestUtil.Drive(Answer(null, null))) MailTests.Click(book, "toolStrip1", "toolStripButtonDelete");

            // 再起動後もアドレス帳DBに残っている
            MstaDBAddress db = new MstaDBAddress();
            // A new MstaDBAddress reads the table afresh, and ordinal sorting keeps the assert
            // free of row order.
            db.readTableData();
            Assert.Equal(new[] { "Zeta2 zeta2@example.com", "山田 太郎 taro@example.com" },
                db.getDataTable().Rows.Cast<DataRow>().Select(r => r["adr_name"] + " " + r["adr_mail"]).OrderBy(s => s, StringComparer.Ordinal));

            // 宛先は「名前 <アドレス>」、Cc はアドレスのみの形式で、メールに入力する
            Select(list, "山田 太郎");
            TestUtil.Find<Button>(book, "buttonTo").PerformClick();
            // radioStyle2 is set between the To and Cc entries, and the asserts expect the name
            // only in To.
            TestUtil.Find<RadioButton>(book, "radioStyle2").Checked = true;
            Select(list, "Zeta2");
            TestUtil.Find<Button>(book, "buttonCc").PerformClick();
            // Mail input appends after the existing To entry with ", ", then closes the book and
            // clears MailCommon.frmAddressBook.
            MailTests.Click(book, "toolStrip1", "toolStripButtonMailInput");
            Assert.Equal("\"Old, One\" <old@example.com>, \"山田 太郎\" <taro@example.com>", mail.To);
            Assert.Equal("zeta2@example.com", mail.Cc);
            Assert.True(book.IsDisposed);
            Assert.Null(MailCommon.frmAddressBook);

            mail.To = mail.Cc = "";
            mail.Close();
        }
    }
}
