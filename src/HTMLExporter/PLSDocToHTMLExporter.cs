/*
 * Parses a PL/SQL source once, when constructed, into its program units and their documentation
 * comments, and writes them as one HTML page. WriteToFile walks the units in source order. Each
 * unit gets a second-level heading, its usage line in a monospace font, an optional red bold
 * deprecation notice, the comment text, author and creation lines when present, a parameter list,
 * and for functions the return type. The page is built whole in memory and written in one call,
 * which replaces any file already at the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using plsqlutils.plsqldoc.reader;

namespace HTMLExporter
{
    /// <summary>
    /// Writes the PLSQLDoc comments of a PL/SQL source as one HTML page.
    /// </summary>
    public class PLSDocToHTMLExporter
    {
        /// <summary>
        /// Filled by the constructor and only read afterwards, so WriteToFile can be called more
        /// than once for the same parse.
        /// </summary>
        private List<UnitComment> units;

        /// <summary>
        /// Parse the PL/SQL source for its program units and their comments
        /// </summary>
        /// <param name="source">The PL/SQL source</param>
        public PLSDocToHTMLExporter(String source)
        {
            units = PLSQLCommentor.GenerateCommentsFromSource(source);
        }

        /// <summary>
        /// Write the documentation page
        /// </summary>
        /// <param name="path">The HTML file to write</param>
        public void WriteToFile(String path)
        {
            StringBuilder page = new StringBuilder("<html>\n<head><title>PL/SQL documentation</title></head>\n<body>\n");
            foreach (UnitComment uc in units)
            {
                page.Append(new HTMLHeading(uc.ProgramUnitTypeAsText + " " + uc.Title, HTMLHeading.H2).ToHTML() + "\n");

                HTMLParagraph usage = new HTMLParagraph(uc.ToUseageString());
                usage.Font = "Courier New";
                page.Append(usage.ToHTML());

                if (uc.Deprecated)
                {
                    HTMLParagraph deprecated = new HTMLParagraph("Deprecated");
                    deprecated.setBold();
                    deprecated.Colour = new HTMLColour(255, 0, 0);
                    page.Append(deprecated.ToHTML());
                }
                page.Append(new HTMLParagraph(uc.Comment).ToHTML());
                // An empty author writes no line at all; a given one goes through Labelled, where
                // HTMLText encodes characters such as & and <.
                if (uc.Author.Length > 0)
                {
                    page.Append(Labelled("Author", uc.Author));
                }
                if (uc.CreatedDate.HasValue)
                {
                    // The pattern is fixed, so the date always reads as four-digit year, two-digit
                    // month and day, joined by hyphens.
                    page.Append(Labelled("Created", uc.CreatedDate.Value.ToString("yyyy-MM-dd")));
                }

                if (uc.Parameters.Count > 0)
                {
                    page.Append(new HTMLHeading("Parameters", HTMLHeading.H4).ToHTML() + "\n");
                    foreach (UnitParameter up in uc.Parameters)
                    {
                        page.Append(Labelled(up.ToString(), up.Description));
                    }
                }
                // Functions always get a Returns section, even when the comment has no @return
                // text; the label is then the return type followed by an empty italic part.
                if (uc.ProgramUnitType == UnitComment.UnitType.funct)
                {
                    page.Append(new HTMLHeading("Returns", HTMLHeading.H4).ToHTML() + "\n");
                    page.Append(Labelled(uc.FunctionReturnType, uc.FunctionReturnDescription));
                }
            }
            page.Append("</body>\n</html>\n");
            File.WriteAllText(path, page.ToString());
        }

        /// <summary>
        /// A paragraph of the label in bold and the text in italic
        /// </summary>
        private static String Labelled(String label, String text)
        {
            HTMLText labelText = new HTMLText(label + ": ");
            labelText.setBold();
            HTMLText valueText = new HTMLText(text);
            valueText.setItalic();
            return "<p>" + labelText.ToHTML() + valueText.ToHTML() + "</p>\n";
        }
    }
}
