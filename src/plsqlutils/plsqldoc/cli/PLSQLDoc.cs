/*
 * Reads a fixed sample PL/SQL file into a string and hands it to PLSDocToHTMLExporter, which
 * writes a fixed HTML output file.
 */
using System;
using System.Text;
using HTMLExporter;
using System.IO;

namespace plsqlutils.plsqldoc.cli
{
    public class PLSQLDoc
    {
        public static void Main(string[] args)
        {
            Test();
        }

        /// <summary>
        /// Run the command line tool on a sample source file
        /// </summary>
        public static void Test()
        {
            Console.Out.WriteLine("plsqldoc command line tool\n\n");
            try
            {
                StreamReader stream = new StreamReader("C:\\plsqldoc_test.sql", System.Text.Encoding.Default);
                StringBuilder sb = new StringBuilder();
                int c;
                // Reads one character at a time in the system default encoding until Read returns
                // -1 at end of stream.
                while ((c = stream.Read()) != -1)
                {
                    sb.Append((char) c);
                }
                stream.Close();

                PLSDocToHTMLExporter exporter = new PLSDocToHTMLExporter(sb.ToString());
                exporter.WriteToFile("C:\\plsdoc_test.html");
            }
            catch (Exception e) 
            {
                // Any failure in reading or exporting is only reported to standard error, and Main
                // still returns normally.
                SupportClass.WriteStackTrace(e, Console.Error);
            }
        }
    }
}
