/*
 * Maps the M_MACCOUNT mail account table: it holds the column-name constants and the table's
 * CREATE script, loads the rows not marked deleted into the inherited dataset, saves edits back,
 * issues the next ID and finds a row by ID. readTableDefData is expected to run first, because
 * getDataTable and getRow look up the table in the inherited ds under the same "M_MACCOUNT" name
 * that the load is given. getNewID queries the database directly, so its result does not depend on
 * which rows are loaded.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Fenmedor.Com.MailStaff.Util {
    public class MstaDBMailAcc : MstaDBUpdatableData {

        // 列情報.
	    public const string FLD_ID = "ID";
        public const string FLD_MailAccName = "MailAccName";
        public const string FLD_DataFileName = "DataFileName";
        public const string FLD_UserName = "UserName";
        public const string FLD_MailAddress = "MailAddress";

        public const string FLD_POPServerName = "POPServerName";
        public const string FLD_SMTPServerName = "SMTPServerName";
        public const string FLD_UserID = "UserID";
        public const string FLD_Password = "Password";

        public const string FLD_ConnectLAN = "ConnectLAN";
        public const string FLD_RecvAuthNormal = "RecvAuthNormal";
        public const string FLD_SendPopBerforeSMTP = "SendPopBerforeSMTP";
        public const string FLD_SendPopBerforeSMTPmsec = "SendPopBerforeSMTPmsec";

        public const string FLD_SMTPAuth = "SMTPAuth";
        public const string FLD_SMTPAuthCRAM = "SMTPAuthCRAM";
        public const string FLD_SMTPAuthLOGIN = "SMTPAuthLOGIN";
        public const string FLD_SMTPAuthPLAIN = "SMTPAuthPLAIN";

        public const string FLD_SMTPAuthUserUserID = "SMTPAuthUserUserID";
        public const string FLD_SMTPUserID = "SMTPUserID";
        public const string FLD_SMTPPassword = "SMTPPassword";
        public const string FLD_POPPort = "POPPort";

        public const string FLD_SMTPPort = "SMTPPort";
        public const string FLD_POPSsl = "POPSsl";
        public const string FLD_POPSslStartTls = "POPSslStartTls";
        public const string FLD_POPSslCriantCar = "POPSslCriantCar";

        public const string FLD_SMTPSsl = "SMTPSsl";
        public const string FLD_SMTPSslStartTls = "SMTPSslStartTls";
        public const string FLD_SMTPSslCriantCar = "SMTPSslCriantCar";

        public const string FLD_CreateDate = "CreateDate";
        public const string FLD_LastUpdateDate = "LastUpdateDate";
        public const string FLD_DeleteFlag = "DeleteFlag";

        /// <summary>
        /// The script also declares a DialUpName column, which has no FLD_ constant here. The SSL
        /// flags and DeleteFlag are NOT NULL with a default of 0.
        /// </summary>
        public const string SCR_CreateTable = "CREATE TABLE M_MACCOUNT\r\n" +
"(\r\n" +
" ID nvarchar(20) PRIMARY KEY NOT NULL\r\n" +
",MailAccName nvarchar(100)\r\n" +
",DataFileName nvarchar(50)\r\n" +
",UserName nvarchar(100)\r\n" +
",MailAddress  nvarchar(100)\r\n" +
",POPServerName  nvarchar(100)\r\n" +
",SMTPServerName  nvarchar(100)\r\n" +
",UserID  nvarchar(100)\r\n" +
",Password  nvarchar(100)\r\n" +
",ConnectLAN bit\r\n" +
",DialUpName nvarchar(255)\r\n" +
",RecvAuthNormal bit\r\n" +
",SendPopBerforeSMTP bit\r\n" +
",SendPopBerforeSMTPmsec bigint\r\n" +
",SMTPAuth bit\r\n" +
",SMTPAuthCRAM bit\r\n" +
",SMTPAuthLOGIN bit\r\n" +
",SMTPAuthPLAIN bit\r\n" +
",SMTPAuthUserUserID bit\r\n" +
",SMTPUserID nvarchar(100)\r\n" +
",SMTPPassword nvarchar(100)\r\n" +
",POPPort int\r\n" +
",SMTPPort int\r\n" +
",POPSsl bit default 0 NOT NULL\r\n" +
",POPSslStartTls bit default 0 NOT NULL\r\n" +
",POPSslCriantCar bit default 0 NOT NULL\r\n" +
",SMTPSsl bit default 0 NOT NULL\r\n" +
",SMTPSslStartTls bit default 0 NOT NULL\r\n" +
",SMTPSslCriantCar bit default 0 NOT NULL\r\n" +
",CreateDate datetime\r\n" +
",LastUpdateDate datetime\r\n" +
",DeleteFlag bit default 0 NOT NULL\r\n" +
")";

        public MstaDBMailAcc() {
        }
        public void readTableDefData() {
            // Only rows with DeleteFlag = 0 are loaded, so getRow never finds a soft-deleted
            // account.
            string strQuery = "SELECT * FROM M_MACCOUNT WHERE DeleteFlag = 0 ";
            loadDatabaseUpdatableData(MstaConst.mastarDbName, strQuery, "M_MACCOUNT");
            // Rows added to the loaded table start with DeleteFlag false, which matches the NOT
            // NULL default in the script, so they still pass the load filter next time.
            getDataTable().Columns[FLD_DeleteFlag].DefaultValue = false;
        }
        public void saveTableDefData() {
            saveUpdatableData("M_MACCOUNT");
        }
        public DataTable getDataTable() {
            return ds.Tables["M_MACCOUNT"];
        }

        public string getNewID()
        {
            // max(ID) reads every row, including soft-deleted ones, so a deleted account's ID is
            // not handed out again. The maximum is compared as text, which follows numeric order
            // only while every ID is "ml" followed by six zero-padded digits.
            string strQuery = "select max(ID) as d1 from M_MACCOUNT";
            object obj = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName, strQuery);
            string sResult = "";
            string str = obj.ToString();
            // An empty result text is taken to mean that no IDs exist yet, so numbering starts at
            // 1.
            if (str == null || str.Length == 0)
            {
                return "ml000001"; // 新規。１番目のID。
            }
            try
            {
                // Example: "ml000041" gives "000041", which parses to 41, is incremented to 42 and
                // is formatted as "ml000042".
                string s1 = str.Substring(2, 6) ; // 数値ではない場合は、例外に移ることを期待する。
                int iAt = int.Parse( s1 );
                iAt++;
                sResult = "ml" + iAt.ToString("000000");
            }
            catch (System.Exception ex)
            {
                // A short ID or a non-numeric part ends up here, and the original exception is
                // kept as the inner exception.
                throw new System.ApplicationException("項目IDの取得に失敗しました。", ex);
            }
            return sResult;
        }

        public DataRow getRow(string dataID)
        {
            // The scan is linear over the loaded rows. A null dataID never matches, so it returns
            // null, as does an ID that no loaded row has.
            DataTable dt = ds.Tables["M_MACCOUNT"];
            foreach (DataRow r in dt.Rows)
            {
                string idTmp = r[FLD_ID].ToString();
                if (dataID != null && idTmp == dataID)
                {
                    return r;
                }
            }
            return null;
        }

    }
}
