using System;

namespace plstapi
{
    /// <summary>
    /// Each method builds its own TableReader, so asking for the body and the header separately
    /// reads the table definition twice. GeneratePackageBodyAndHeader reads it once.
    /// </summary>
    public static class PLSTAPIGenerator
    {
        /// <summary>
        /// Generate the table API that includes the body and the header.
        /// </summary>
        /// <param name="tableName">the name of the table to generate the API for</param>
        /// <param name="user">user</param>
        /// <param name="pass">pass</param>
        /// <param name="db">db name</param>
        /// <returns>A valid source string</returns>
        public static String GeneratePackageBodyAndHeader(String tableName, String user, String pass, String db)
        {
            // The table name is upper-cased before the lookup, and the primary key is lower-cased
            // for the generated source. A null table name throws.
            TableReader reader = new TableReader(tableName.ToUpper(), user, pass, db);
            PLSSourceBuilder builder = new PLSSourceBuilder(reader.TableName, reader.PrimaryKey.ToLower(), reader.Columns);
            // The specification comes first, then the body that needs it, separated by one blank line.
            return builder.generatePackageHeader() + "\n\n" + builder.generatePackageBody();
        }

        /// <summary>
        /// Generate the table API that includes the body only
        /// </summary>
        /// <param name="tableName">the name of the table to generate the API for</param>
        /// <param name="user">user</param>
        /// <param name="pass">pass</param>
        /// <param name="db">db name</param>
        /// <returns>A valid source string</returns>
        public static String GeneratePackageBody(String tableName, String user, String pass, String db)
        {
            TableReader reader = new TableReader(tableName.ToUpper(), user, pass, db);
            PLSSourceBuilder builder = new PLSSourceBuilder(reader.TableName, reader.PrimaryKey.ToLower(), reader.Columns);
            return builder.generatePackageBody();
        }

        /// <summary>
        /// Generate the table API that includes the header only.
        /// </summary>
        /// <param name="tableName">the name of the table to generate the API for</param>
        /// <param name="user">user</param>
        /// <param name="pass">pass</param>
        /// <param name="db">db name</param>
        /// <returns>A valid source string</returns>
        public static String GeneratePackageHeader(String tableName, String user, String pass, String db)
        {
            TableReader reader = new TableReader(tableName.ToUpper(), user, pass, db);
            PLSSourceBuilder builder = new PLSSourceBuilder(reader.TableName, reader.PrimaryKey.ToLower(), reader.Columns);
            return builder.generatePackageHeader();
        }
    }
}
