// Stand-in for Microsoft SQL Server Compact's ADO.NET provider (System.Data.SqlServerCe), which cannot
// be had here. It holds only the members that the project's data layer (MstaDB, MstaDBUpdatableData)
// calls and hands every statement to SQLite through Mono.Data.Sqlite. The file comes from the
// connection string's Data Source; LCID, encryption mode and password are ignored.
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection inner;

        public SqlCeConnection(string connectionString)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = connectionString;
            string file = b["Data Source"].ToString().Trim().Replace('\\', Path.DirectorySeparatorChar);
            DataSource = file;
            // GUIDs are kept as text, so they compare with quoted literals in the SQL.
            inner = new SqliteConnection("Data Source=" + file + ";BinaryGUID=False");
        }

        public string DataSource { get; private set; }

        public void Open() { inner.Open(); }
        public void Dispose() { inner.Dispose(); }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        internal readonly SqliteCommand inner;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            inner = new SqliteCommand(Translate(commandText), connection.inner);
            Parameters = new SqlCeParameterCollection(inner);
        }

        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
        public object ExecuteScalar() { return inner.ExecuteScalar(); }
        public void Dispose() { inner.Dispose(); }

        /// <summary>
        /// The two SQL Server CE forms that SQLite lacks: "SELECT TOP(n) ..." becomes "... LIMIT n",
        /// and ROWGUIDCOL is left out of a column definition.
        /// </summary>
        internal static string Translate(string sql)
        {
            Match m = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                sql = m.Groups[1].Value + sql.Substring(m.Length) + " LIMIT " + m.Groups[2].Value;
            }
            return Regex.Replace(sql, @"\s+ROWGUIDCOL\b", "", RegexOptions.IgnoreCase);
        }
    }

    public sealed class SqlCeParameterCollection
    {
        private readonly SqliteCommand command;

        internal SqlCeParameterCollection(SqliteCommand command)
        {
            this.command = command;
        }

        public void AddWithValue(string parameterName, object value)
        {
            command.Parameters.AddWithValue(parameterName, value);
        }
    }

    public sealed class SqlCeDataAdapter : IDisposable
    {
        internal readonly SqliteDataAdapter inner;

        public SqlCeDataAdapter(SqlCeCommand selectCommand)
        {
            inner = new SqliteDataAdapter(selectCommand.inner);
        }

        public MissingSchemaAction MissingSchemaAction
        {
            set { inner.MissingSchemaAction = value; }
        }

        public int Fill(DataSet dataSet, string srcTable) { return inner.Fill(dataSet, srcTable); }
        public int Update(DataSet dataSet, string srcTable) { return inner.Update(dataSet, srcTable); }
        public void Dispose() { inner.Dispose(); }
    }

    public sealed class SqlCeCommandBuilder : IDisposable
    {
        private readonly SqliteCommandBuilder inner;

        public SqlCeCommandBuilder(SqlCeDataAdapter adapter)
        {
            inner = new SqliteCommandBuilder(adapter.inner);
            // Rows are found by their key alone: SQLite keeps dates as text, so comparing every
            // original value would not find a row again.
            inner.ConflictOption = ConflictOption.OverwriteChanges;
        }

        public void Dispose() { inner.Dispose(); }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>Creates the empty database file; an existing file is an error.</summary>
        public void CreateDatabase()
        {
            using (SqlCeConnection conn = new SqlCeConnection(connectionString))
            {
                if (File.Exists(conn.DataSource))
                {
                    throw new IOException("The database file already exists: " + conn.DataSource);
                }
                conn.Open();
                new SqliteCommand("PRAGMA user_version = 1", conn.inner).ExecuteNonQuery();
            }
        }

        public void Dispose() { }
    }
}
