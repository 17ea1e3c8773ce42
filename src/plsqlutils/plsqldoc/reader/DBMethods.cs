using System;
using System.Text;
using Oracle.DataAccess.Client;
using System.Data;



namespace plsqlutils.plsqldoc.reader
{
    /// <summary>
    /// The credentials are process-wide static fields. The one-argument overload uses whatever they
    /// hold at the time of the call.
    /// </summary>
    public static class DBMethods
    {
        /// <summary>
        /// Database username
        /// </summary>
        public static String DBUser;
        /// <summary>
        /// Database password
        /// </summary>
        public static String DBPass;
        /// <summary>
        /// Database SID
        /// </summary>
        public static String DBName;

        /// <summary>
        /// Convert a PL/SQL type %TYPE to a "real" PL/SQL type (i.e. number)
        /// </summary>
        /// <param name="autoType">i.e. foo_t.col%TYPE</param>
        /// <returns>i.e. number</returns>
        public static String PlSqlAutoTypeToActualType(String autoType)
        {
            return PlSqlAutoTypeToActualType(autoType, DBUser, DBPass, DBName);
        }

        /// <summary>
        /// Convert a PL/SQL type %TYPE to a "real" PL/SQL type (i.e. number)
        /// </summary>
        /// <param name="autoType">i.e. foo_t.col%TYPE</param>
        /// <param name="user">Database user</param>
        /// <param name="pass">Database pass</param>
        /// <param name="db">Database SID</param>
        /// <returns>i.e. number</returns>
        public static String PlSqlAutoTypeToActualType(String autoType, String user, String pass, String db)
        {
            // The type is returned unchanged only when all three are null. If just some are null,
            // a connection is still attempted.
            if (user == null && pass == null && db == null)
            {
                return autoType;
            }

            TableColumnPair? pair = GetTableColumnFromPlSqlAutoType(autoType.Trim());

            // An unparsable type gives null, not the original text, so callers can end up storing
            // null.
            if(!pair.HasValue)
            {
                return null;
            }

            // open the database connection
            OracleConnection con = new OracleConnection
                ("User Id=" + user + ";Password=" + pass + ";Data Source=" + db);
            con.Open();

            // run the query to get the pl/sql data type of the column
            // that the pl/sql auto type refers to
            OracleCommand cmd = new OracleCommand();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = con;
            // The names go in as bind variables and were upper-cased by TableColumnPair to match
            // how unquoted names are stored in the dictionary. all_tab_columns can list the same
            // table in several schemas; only the first row read is used.
            cmd.CommandText
                    = ("select\t\ta.data_type\n" + "from\t\tall_tab_columns a\n" + "where\t\ta.table_name = :tableName\n"
                            + "and\t\ta.column_name = :columnName");
            cmd.Parameters.Add(new OracleParameter("tableName", pair.Value.Table));
            cmd.Parameters.Add(new OracleParameter("columnName", pair.Value.Column));

            String actualType = null;
            try
            {
                OracleDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    actualType = dr.GetString(0);
                }
            }
            finally
            {
                con.Close();
            }

            // if the pl/sql data type was found return it
            if (actualType != null && actualType.Length > 0)
            {
                // Lower-cased to match the lower-case types used in the parsed output. No row, or
                // an empty type, gives null.
                return actualType.ToLower();
            }

            return null;
        }

        /// <summary>
        /// Get the table name and column name from a pl/sql auto type
        /// (i.e. Table_T.Id%TYPE = table name Table_T, column name Id)
        /// </summary>
        /// <param name="autoType">The pl/sql auto type value</param>
        /// <returns>Pair with the table and column name</returns>
        private static TableColumnPair? GetTableColumnFromPlSqlAutoType(String autoType)
        {
            autoType = autoType.ToLower();
            // "%type" is five characters, so at least one more character is needed.
            if (autoType.Length < 6)
            {
                // not long enough to be valid
                return null;
            }
            else if (!autoType.EndsWith("%type"))
            {
                // if it doesnt end with %type its not valid
                return null;
            }
            else
            {
                // Replace removes every "%type" in the text, not only the suffix.
                autoType = autoType.Replace("%type", "");
            }

            int lastDot = -1;
            int x;

            // find the last of dot
            for (x = autoType.Length - 1; x >= 0; x--)
            {
                if (autoType[x] == '.')
                {
                    lastDot = x;
                    break;
                }
            }

            // if no dot, return
            if (lastDot == -1)
            {
                return null;
            }

            // A schema prefix (schema.table.column%type) is left out of the table name.
            String tableName = autoType.Substring(0, lastDot);
            tableName = tableName.Substring(tableName.LastIndexOf('.') + 1);
            String colName = autoType.Substring(lastDot + 1);
            Console.WriteLine("Table: " + tableName + ", col: " + colName);
            
            // return the name pair
            return new TableColumnPair(tableName, colName);
        }

        private struct TableColumnPair
        {
            public String Table;
            public String Column;

            public TableColumnPair(String table, String column)
            {
                Table = table.ToUpper();
                Column = column.ToUpper();
            }
        }

    }
}
