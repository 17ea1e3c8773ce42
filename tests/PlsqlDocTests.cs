/*
 * Checks the PLSQLDoc pipeline end to end and in parts: the command-line test run that writes an
 * HTML page, PLSQLCommentor's reading of headers, modes, defaults and tags, and HTMLText's tag
 * nesting and escaping.
 */
using System;
using System.IO;
using System.Linq;
using HTMLExporter;
using plsqlutils.plsqldoc.cli;
using plsqlutils.plsqldoc.reader;
using Xunit;

namespace Tests
{
    public class PlsqlDocTests
    {
        const string Package = @"create or replace package pkg_people is
/** People in the system. */

  /**
   * Gets the name of a person.
   * @param p_id the person's id
   * @return the full name
   */
  function get_name(p_id in number) return varchar2;

  /** Renames a person. */
  procedure set_name(p_id number, p_name varchar2);
end pkg_people;
";

        [Fact]
        public void PlsqldocWritesTheHtmlOfEachUnit()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string before = Environment.CurrentDirectory;
            try
            {
                // The test expects PLSQLDoc.Test to read this name and to write plsdoc_test.html
                // beside it, relative to the current directory, which is why the current directory
                // is switched to dir.
                File.WriteAllText(Path.Combine(dir, "C:\\plsqldoc_test.sql"), Package);
                Environment.CurrentDirectory = dir;
                PLSQLDoc.Test();
            }
            finally
            {
                // Restored in finally, so a failing run does not leave the process working inside
                // the temporary folder.
                Environment.CurrentDirectory = before;
            }
            string html = File.ReadAllText(Path.Combine(dir, "C:\\plsdoc_test.html"));

            Assert.Contains("<h2>package header pkg_people</h2>", html);
            Assert.Contains("<h2>function get_name</h2>", html);
            Assert.Contains("function get_name ( p_id in number )", html);
            Assert.Contains("Gets the name of a person.", html);
            // Parameter labels are name, mode and type; the apostrophe in the description is
            // encoded as &#39;.
            Assert.Contains("<p><b>p_id in number: </b><i>the person&#39;s id</i></p>", html);
            Assert.Contains("<p><b>varchar2: </b><i>the full name</i></p>", html);
            Assert.Contains("<h2>procedure set_name</h2>", html);
            // Neither parameter has a mode in the source, and both are shown as in parameters.
            Assert.Contains("procedure set_name ( p_id in number, p_name in varchar2 )", html);
            Assert.Contains("Renames a person.", html);
        }

        [Fact]
        public void ParserReadsModesDefaultsAndTags()
        {
            var units = PLSQLCommentor.GenerateCommentsFromSource(@"create package body pkg_x as
  -- a line comment: procedure hidden(a number);
-- and the next line: procedure hidden_too(a number);
  /**
   * Counts rows.
   * @author Jane
   * @deprecated
   * @created 2020-03-01
   * @param P_A the first
   *        value
   * @param p_c the third
   * @return how many, with (commas)
   */
  function count_rows(p_a in out nocopy number := 1, p_b out varchar2, p_c varchar2 default 'a, b', p_d in date) return pls_integer is
  begin return 0; end;

  /** @created next week */
  procedure no_params;

  procedure no_comment(p number);
end;");

            // The two procedure headers inside line comments are not found, which leaves four
            // units.
            Assert.Equal(new[] { "pkg_x", "count_rows", "no_params", "no_comment" }, units.Select(u => u.Title));
            Assert.Equal(UnitComment.UnitType.pkgBody, units[0].ProgramUnitType);

            UnitComment f = units[1];
            Assert.Equal(UnitComment.UnitType.funct, f.ProgramUnitType);
            Assert.Equal(13, f.LineNumber);
            Assert.Equal("Counts rows.", f.Comment);
            Assert.Equal("Jane", f.Author);
            Assert.True(f.Deprecated);
            Assert.Equal(new DateTime(2020, 3, 1), f.CreatedDate);
            Assert.Equal("pls_integer", f.FunctionReturnType);
            Assert.Equal("how many, with (commas)", f.FunctionReturnDescription);
            // Modes are kept but nocopy is dropped, defaults after := or default are cut, and the
            // comma inside 'a, b' does not split the list.
            Assert.Equal("p_a in out number, p_b out varchar2, p_c in varchar2, p_d in date", f.ParametersToString(", "));
            // A @param text that goes on to the next line keeps the newline, P_A matches p_a
            // regardless of case, and undocumented parameters get an empty description.
            Assert.Equal(new[] { "the first\nvalue", "", "the third", "" }, f.Parameters.Select(p => p.Description));

            Assert.Equal(UnitComment.UnitType.proc, units[2].ProgramUnitType);
            // A @created text that does not parse as a date leaves CreatedDate null instead of
            // throwing.
            Assert.Null(units[2].CreatedDate);
            Assert.Empty(units[2].Parameters);
            Assert.Equal("", units[3].Comment);
            Assert.Equal("p in number", units[3].ParametersToString(", "));
        }

        [Fact]
        public void HtmlTextNestsItsTagsInsideTheFont()
        {
            HTMLText text = new HTMLText("a < b & c");
            text.setItalic();
            text.setBold();
            text.setSizeSmall();
            text.Colour = new HTMLColour(255, 8, 300);
            text.Font = "Arial";

            // The font tag is outermost, then small, bold and italic in that order; the channel
            // 300 is written as ff and 8 as 08.
            Assert.Equal("<font face=\"Arial\" color=\"#ff08ff\"><small><b><i>a &lt; b &amp; c</i></b></small></font>", text.ToHTML());
            // A level of 7 comes out as h4.
            Assert.Equal("<h4>x</h4>", new HTMLHeading("x", 7).ToHTML());
        }
    }
}
