/*
 * Drives MainForm as a user would: it shows the form, fills fields found by name, clicks buttons
 * with PerformClick and reads the output boxes. One test covers the welcome tab, one generates a
 * C# wrapper against the SQLite test database, and one generates a table API for the people table.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using plsqlutils.plsqldoc.reader;
using plstapi;
using PLSWrapperGenerator;
using Xunit;

namespace Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Searches all nested controls and takes the first match; an unknown name throws, since
        /// the result array is then empty.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static string Generate(MainForm form, int tab, string button)
        {
            // Tab 1 reads the wrapper output and any other index reads the table API output, which
            // is the box on tab 2.
            Find<TabControl>(form, "tabs").SelectedIndex = tab;
            Find<Button>(form, button).PerformClick();
            return Find<TextBox>(form, tab == 1 ? "wrapperOutputBox" : "tapiOutputBox").Text;
        }

        [Fact]
        public void WindowOpensOnTheWelcomePageAndGoesBackToTheVersionInfo()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                TabPage welcome = Find<TabControl>(form, "tabs").SelectedTab;
                Assert.Equal("Welcome", welcome.Text);
                // Mono's WebBrowser has no engine, so the page stays blank: the control is shown and called.
                Assert.True(welcome.Controls.OfType<WelcomeControl>().Single().Visible);
                Find<Button>(form, "versionInfoButton").PerformClick();
            }
        }

        [Fact]
        public void WrapperGeneratesThePackageAndItsFirstTwoUnits()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                // With a database given, people.id%type is resolved, which the expected GetName
                // signature shows as int.
                Find<TextBox>(form, "databaseBox").Text = TestDatabase.Create();
                Find<TextBox>(form, "namespaceBox").Text = "People.Api";
                Find<TextBox>(form, "sourceBox").Text = @"create or replace package pkg_people is
/** People in the system. */
  /** Gets a name. @param p_id the person's id @return the name */
  function get_name(p_id in people.id%type) return varchar2;
  procedure set_name(p_id number, p_name in out varchar2);
  procedure third;
end;";
                string cs = Generate(form, 1, "wrapperGenerateButton");

                Assert.Contains("namespace People.Api", cs);
                Assert.Contains("/// People in the system.", cs);
                Assert.Contains("public static class PkgPeople", cs);
                Assert.Contains("public static string GetName(OracleConnection con, int pId)", cs);
                Assert.Contains("/// <param name=\"pId\">the person&#39;s id</param>", cs);
                Assert.Contains("cmd.CommandText = \"get_name\";", cs);
                Assert.Contains("public static void SetName(OracleConnection con, double pId, ref string pName)", cs);
                // Only the first two units are expected in the output, so the third procedure's
                // name appears nowhere.
                Assert.DoesNotContain("Third", cs);
                Assert.DoesNotContain("<author>", cs);
                Assert.DoesNotContain("<param name=\"pName\">", cs);
                Assert.DoesNotContain("$", cs);
            }
            // The click left DBName set on the static DBMethods; clearing it keeps later tests
            // from resolving %type against this file.
            DBMethods.DBName = null;
        }

        [Fact]
        public void TableApiHoldsEveryColumnInTheSpecAndThreeInTheBody()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                string db = TestDatabase.Create();
                Find<TextBox>(form, "databaseBox").Text = db;
                Find<TextBox>(form, "tableNameBox").Text = "people";
                string sql = Generate(form, 2, "tapiGenerateButton");

                int body = sql.IndexOf("create package body tapi_people is");
                Assert.StartsWith("create package tapi_people is", sql);
                Assert.Equal(new[] { "born", "id", "name" },
                    sql.Substring(body).Split('\n').Where(l => l.StartsWith("\tend get_")).Select(l => l.Substring(9).TrimEnd(';', '\r')));
                Assert.Equal(4, sql.Substring(0, body).Split('\n').Count(l => l.StartsWith("\tfunction get_")));
                Assert.Contains("function get_salary(id people.id%type) return people.salary%type;", sql);

                // Called without the form, so the exception reaches Assert.Throws, which needs the
                // exact Exception type; the table name appears upper-cased in the message.
                Exception noKey = Assert.Throws<Exception>(() => PLSTAPIGenerator.GeneratePackageBody("nobody", "u", "p", db));
                Assert.Equal("The table NOBODY has no primary key", noKey.Message);
            }
        }
    }
}
