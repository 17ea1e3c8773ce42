using System;

namespace HTMLExporter
{
    public class HTMLParagraph : HTMLText
    {

        /// <summary>
        /// Create a HTML paragraph element
        /// </summary>
        /// <param name="paragraphText">A text element for the paragraph</param>
        public HTMLParagraph(String paragraphText) :
            base(paragraphText)
        {
        }

        public override string ToHTML()
        {
            // The paragraph wraps the fully styled text, font tags included, and ends with a
            // newline.
            return "<p>" + base.ToHTML() + "</p>\n";
        }

    }
}
