// Stand-in for ODP.NET (Oracle.DataAccess.Client): neither it nor an Oracle database can be had
// here. It holds only the members that the project calls and hands them on to SQLite through
// Mono.Data.Sqlite. "Data Source" names the SQLite database file, which must exist; User Id and
// Password are accepted and not checked. Opening a connection makes the data dictionary views that
// the project queries as temporary views over SQLite's own catalogue.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection
    {
        // Names upper-cased as Oracle keeps them; data_type is the declared type without its size.
        private const string DictionaryViews = @"
create temp view user_tab_columns as
    select upper(t.name) as table_name, upper(c.name) as column_name,
        upper(trim(case when instr(c.type, '(') > 0 then substr(c.type, 1, instr(c.type, '(') - 1) else c.type end)) as data_type
    from main.sqlite_master t, pragma_table_info(t.name, 'main') c where t.type = 'table';
create temp view all_tab_columns as select * from user_tab_columns;
create temp view user_cons_columns as
    select upper(t.name) || '_PK' as constraint_name, upper(t.name) as table_name, upper(c.name) as column_name, c.pk as position
    from main.sqlite_master t, pragma_table_info(t.name, 'main') c where t.type = 'table' and c.pk > 0;
create temp view user_constraints as
    select distinct constraint_name, 'P' as constraint_type, table_name from user_cons_columns;";

        internal SqliteConnection Sqlite;

        public OracleConnection(string connectionString)
        {
            DbConnectionStringBuilder oracle = new DbConnectionStringBuilder();
            oracle.ConnectionString = connectionString;
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = oracle.ContainsKey("Data Source") ? (string)oracle["Data Source"] : "";
            sqlite.FailIfMissing = true;
            Sqlite = new SqliteConnection(sqlite.ConnectionString);
        }

        public void Open()
        {
            Sqlite.Open();
            using (SqliteCommand cmd = new SqliteCommand(DictionaryViews, Sqlite))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    public class OracleParameter
    {
        internal string ParameterName;
        internal object Value;

        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }
    }

    public class OracleCommand
    {
        public OracleCommand()
        {
        }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        // Only text commands are used, the kind SQLite runs.
        public CommandType CommandType { get; set; }
        public OracleConnection Connection { get; set; }
        public List<OracleParameter> Parameters { get; } = new List<OracleParameter>();

        public OracleDataReader ExecuteReader()
        {
            return new OracleDataReader(ToSqlite().ExecuteReader());
        }

        // The :name binds stay as written; SQLite binds them by the same name.
        internal SqliteCommand ToSqlite()
        {
            SqliteCommand cmd = new SqliteCommand(CommandText, Connection.Sqlite);
            foreach (OracleParameter p in Parameters)
            {
                cmd.Parameters.Add(new SqliteParameter(":" + p.ParameterName, p.Value));
            }
            return cmd;
        }
    }

    public class OracleDataReader
    {
        private SqliteDataReader reader;

        internal OracleDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        public string GetString(int i)
        {
            return reader.GetString(i);
        }
    }

    public class OracleDataAdapter
    {
        public OracleCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            return new SqliteDataAdapter(SelectCommand.ToSqlite()).Fill(dataSet);
        }
    }
}
