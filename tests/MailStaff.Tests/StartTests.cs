/*
 * Smoke tests for startup and the data layer. Constructing MainForm is expected to register the
 * form, write the two settings XML files and leave every master and address-book table queryable.
 * The data-layer tests round-trip rows through MstaDBReceiveJOB and MstaDBJobLog. Both classes
 * work on process-wide state in MstaConst and MstaConfig and on the real database files under
 * MstaConst.DataPath, not on per-test copies.
 */
using System;
using System.Data;
using System.IO;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;
using Xunit;

namespace MailStaff.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartWritesSettingsAndCreatesDatabases()
        {
            using (MainForm form = new MainForm())
            {
                // The constructor is expected to publish itself through the static
                // MstaConst.ApplicationForm. meta_receiveJob having a table shows the
                // configuration tables were loaded during construction.
                Assert.Same(form, MstaConst.ApplicationForm);
                Assert.NotNull(MstaConfig.meta_receiveJob.getDataTable());
            }
            // The file checks run after the form is disposed, so the settings files only have to
            // exist by then, whether they were written at construction or at close.
            Assert.True(File.Exists(MstaConst.MstaAppDataRoot + "\\MstaApplicationSetting.xml"));
            Assert.True(File.Exists(MstaConst.MstaAppDataRoot + "\\MstaDisplaySetting.xml"));
            // a missing table makes the query throw
            foreach (string table in new[] { "M_MACCOUNT", "M_RJOB", "M_RJOB_DETAIL", "M_SJOB_DETAIL", "M_SJOB_DT_DETAIL",
                "M_TABLE", "M_TABLE_COLUMN", "M_MFORMAT_DETAIL", "M_MFORMAT", "M_SJOB" })
            {
                // The filter matches no row, so 0 is the only possible result once the table
                // exists. Convert.ToInt64 accepts whatever integer type the provider returns.
                Assert.Equal(0L, Convert.ToInt64(MstaDB.sqlCommandOneResult(MstaConst.mastarDbName, "SELECT count(*) FROM " + table + " WHERE 1 = 0")));
            }
            // The address book is a separate database, checked the same way through its adrtbl
            // table.
            Assert.Equal(0L, Convert.ToInt64(MstaDB.sqlCommandOneResult(MstaConst.addressBookDbName, "SELECT count(*) FROM adrtbl WHERE 1 = 0")));
            // The data and mail databases are only checked as files under DataPath; they are not
            // queried.
            Assert.True(File.Exists(MstaConst.DataPath + "\\" + MstaConst.dataDbName));
            Assert.True(File.Exists(MstaConst.DataPath + "\\" + MstaConst.mailDbName));
        }
    }

    public class DataLayerTests
    {
        [Fact]
        public void SavedRowReadsBackWithItsKey()
        {
            // readTableData runs first so the table is filled before getNewID and NewRow.
            // Rows.Find further down needs a primary key on the DataTable.
            MstaDBReceiveJOB job = new MstaDBReceiveJOB();
            job.readTableData();
            string id = job.getNewID();
            DataRow dr = job.getDataTable().NewRow();
            dr[MstaDBReceiveJOB.FLD_ID] = id;
            dr[MstaDBReceiveJOB.FLD_JobName] = "受信テスト";
            dr[MstaDBReceiveJOB.FLD_LastAutoTime] = new DateTime(2026, 1, 2, 3, 4, 5);
            // Every flag column is filled before Rows.Add, so the new row is saved with no nulls
            // in them.
            foreach (string bit in new[] { "FillterOneTime", "InserKeyCheck", "RecvMailNonDelete", "RecvAuto", "RecvAutoInterval", "RecvAutoTime" })
            {
                dr[bit] = false;
            }
            job.getDataTable().Rows.Add(dr);
            job.saveTableData();

            // A fresh instance reads the saved row back from storage rather than from job's
            // in-memory table.
            MstaDBReceiveJOB again = new MstaDBReceiveJOB();
            again.readTableData();
            DataRow found = again.getDataTable().Rows.Find(id);
            Assert.Equal("受信テスト", found[MstaDBReceiveJOB.FLD_JobName]);
            // The DateTime comes back equal to the second, so the stored value keeps its seconds.
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), found[MstaDBReceiveJOB.FLD_LastAutoTime]);
            // Once the row is saved its id is taken, so getNewID has to yield a different one.
            Assert.NotEqual(id, again.getNewID());

            // an edit of the same row is saved by its key
            found[MstaDBReceiveJOB.FLD_JobName] = "変更";
            again.saveTableData();
            // job rereads its table, so getRow sees the edit that was saved through the other
            // instance.
            job.readTableData();
            Assert.Equal("変更", job.getRow(id)[MstaDBReceiveJOB.FLD_JobName]);
        }

        [Fact]
        public void JobLogTopKeepsNewestAndGuidLiteralFindsRow()
        {
            string file = MstaConst.dataDbName;
            // The DDL addresses the database by full path, while the MstaDBJobLog calls take the
            // table name and the bare file name.
            MstaDB.sqlExecuteNonQuery(MstaConst.DataPath + "\\" + file, MstaDBJobLog.getCreateTableSql("rjtop"));
            MstaDBJobLog log = new MstaDBJobLog();
            // readNullDataTable is used only to get a table whose NewRow is filled below.
            log.readNullDataTable("rjtop", file);
            Guid[] ids = new Guid[5];
            for (int i = 0; i < 5; i++)
            {
                ids[i] = Guid.NewGuid();
                DataRow dr = log.getDataTable().NewRow();
                dr[MstaDBJobLog.FLD_JobActionID] = ids[i];
                // Start dates rise by one day with i, so the highest SuccessCount also has the
                // newest date.
                dr[MstaDBJobLog.FLD_StartDate] = new DateTime(2026, 5, 1).AddDays(i);
                dr[MstaDBJobLog.FLD_SuccessCount] = i;
                log.getDataTable().Rows.Add(dr);
            }
            log.saveData();

            MstaDBJobLog top = new MstaDBJobLog();
            // The third argument limits the read to 2 rows. With five rows holding SuccessCount 0
            // to 4, the newest two come back first: 4, then 3.
            top.readTableData("rjtop", file, 2);
            Assert.Equal(2, top.getDataTable().Rows.Count);
            Assert.Equal(4, top.getDataTable().Rows[0][MstaDBJobLog.FLD_SuccessCount]);
            Assert.Equal(3, top.getDataTable().Rows[1][MstaDBJobLog.FLD_SuccessCount]);

            // Lookup by a Guid key returns that single row, or null when no row has the id.
            DataRow one = new MstaDBJobLog().readTableDataByJobActionID("rjtop", file, ids[1]);
            Assert.Equal(ids[1], one[MstaDBJobLog.FLD_JobActionID]);
            Assert.Null(new MstaDBJobLog().readTableDataByJobActionID("rjtop", file, Guid.NewGuid()));
        }
    }
}
