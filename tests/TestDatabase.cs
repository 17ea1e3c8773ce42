using System.IO;
using Mono.Data.Sqlite;
using Xunit;

// The tests share the working directory, DBMethods' credentials and the display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class TestDatabase
    {
        /// <summary>
        /// A new SQLite database file holding the table people, with four columns and a primary key
        /// </summary>
        public static string Create()
        {
            string file = Path.GetTempFileName();
            using (SqliteConnection con = new SqliteConnection("Data Source=" + file))
            {
                con.Open();
                new SqliteCommand("create table people (id integer primary key, name varchar2(30), born date, salary number(10, 2))", con)
                    .ExecuteNonQuery();
            }
            return file;
        }
    }
}
