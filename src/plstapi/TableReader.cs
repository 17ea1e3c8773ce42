/*
 * Reads a table's column names, data types and primary key column from Oracle's data dictionary
 * over an ODP.NET connection. All querying happens in the constructor. GetTableColumns opens a
 * connection from the given user, password and data source, fills the column list, sets the
 * primaryKey field as a side effect, then closes the connection. The properties expose the results
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Oracle.DataAccess.Client;
using System.Data;

namespace plstapi
{
    public class TableReader
    {
        List<DBTableColumn> columns; // The list of DBTableColumns
        String tableName;           // The name of the table
        String primaryKey;          // The name of the primary key column in the table
        String user;
        String pass;
        String db;

        public String TableName
        {
            get
            {
                return tableName;
            }
        }

        
        public String PrimaryKey
        {
            get 
            { 
                return primaryKey; 
            }
        }
        

        public TableReader(string tableName, String user, String pass, String db)
        {
            this.user = user;
            this.pass = pass;
            this.db = db;
            // The name is kept lowercase for callers, while the dictionary lookups use upper case.
            this.tableName = tableName.ToLower();
            // GetTableColumns also sets primaryKey, so both are ready when the constructor
            // returns; any database failure propagates out of the constructor.
            this.columns = GetTableColumns(tableName.ToUpper());
        }
        
        private List<DBTableColumn> GetTableColumns(string tableName)
        {
            List<DBTableColumn> list = new List<DBTableColumn>();

            String connStr = "User Id=" + user + ";" +
                         "Password=" + pass + ";" +
                         "Data Source=" + db;

            OracleConnection conn = null;
            try
            {
                conn = new OracleConnection(connStr);
                conn.Open();
                OracleDataAdapter da = new OracleDataAdapter();
                // The query compares upper(table_name) with the upper-cased bind variable, so the
                // case of the table name does not matter; rows come back sorted by column name.
                da.SelectCommand = new OracleCommand("select distinct u.column_name, u.data_type from user_tab_columns u where upper(u.table_name) = :table_name order by u.column_name", conn);
                da.SelectCommand.Parameters.Add(new OracleParameter("table_name", tableName.ToUpper()));
                DataSet ds = new DataSet();
                da.Fill(ds);

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Names and types are stored lowercased, e.g. VARCHAR2 becomes varchar2.
                    list.Add(new DBTableColumn(((string)dr["column_name"]).ToLower(), ((string)dr["data_type"]).ToLower()));
                }

                da = new OracleDataAdapter();
                // Constraint type 'P' selects primary key constraints on the current user's
                // tables.
                da.SelectCommand = new OracleCommand("select ucc.column_name from user_cons_columns ucc, user_constraints uc where uc.constraint_name = ucc.constraint_name and uc.constraint_type = 'P' and upper(uc.table_name) = :table_name", conn);
                da.SelectCommand.Parameters.Add(new OracleParameter("table_name", tableName.ToUpper()));
                ds = new DataSet();
                da.Fill(ds);

                // Only the first primary key column returned is kept. A table with no primary key,
                // or one that is not found, is an error.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("The table " + tableName + " has no primary key");
                }
                // Unlike the column names, the key column name is stored exactly as the dictionary
                // returns it, without lowercasing.
                primaryKey = (string)ds.Tables[0].Rows[0]["column_name"];
                

            }
            catch (Exception ex)
            {
                // The message and stack trace are written to the console, then the bare throw
                // rethrows the original exception with its stack trace intact.
                Console.WriteLine(ex.Message + " - " + ex.StackTrace);
                throw;
            }
            finally
            {
                // The connection is closed on success and failure alike; conn stays null if the
                // OracleConnection constructor itself fails.
                if (conn != null) conn.Close();
            }
            return list;
        }
        
        public List<DBTableColumn> Columns
        {
            get { return columns; }
        }
    }
}
