/*
 * Loads one whole database table, named by its physical name, into the updatable data set
 * inherited from the base class and writes changes back through saveData. The metadata row for the
 * table names the data file, which is looked up under MstaConst.DataPath. readTableData has to run
 * first, since it sets the table name that getDataTable and saveData use.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    public class MstaDBTableData:MstaDBUpdatableData
    {
        public const string FLD_ID = "_ID";
        public const string FLD_SEQ = "_SEQ";

        public const string FLD_CreateDate = "_CreateDate";
        public const string FLD_LastUpdateDate = "_LastUpdateDate";

        private DataRow tableDr;

        public string phisicalTableName;

        public MstaDBTableData()
        {
        }

        public void readTableData(string p_phisicalTableName)
        {
            phisicalTableName = p_phisicalTableName;

            this.tableDr = MstaConfig.meta_table.getRow(phisicalTableName);

            // Doubling "]" keeps the name inside the brackets, so "a]b" becomes "[a]]b]", and null
            // becomes "[]".
            String sql = "SELECT * FROM [" + (phisicalTableName ?? "").Replace("]", "]]") + "]";

            loadDatabaseUpdatableData(MstaConst.DataPath + "\\" + this.tableDr["DataFileName"].ToString(), sql, phisicalTableName);

            foreach (DataColumn dc in this.getDataTable().Columns)
            {
                // Boolean columns default to false, so new rows get false instead of DBNull.
                if (dc.DataType == System.Type.GetType("System.Boolean"))
                {
                    dc.DefaultValue = false;
                }
                if (dc.ColumnName == FLD_ID)
                {
                    // Lets rows be added without an _ID value.
                    dc.AllowDBNull = true;
                }
            }
        }

        public void saveData()
        {
            this.saveUpdatableData(phisicalTableName);
        }

        public DataTable getDataTable()
        {
            return this.ds.Tables[phisicalTableName];
        }
    }
}
