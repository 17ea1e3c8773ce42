using System.Web;

namespace HTMLExporter
{
    /// <summary>
    /// The base of every element that the exporter writes into a HTML page.
    /// </summary>
    public abstract class HTMLEntity
    {
        /// <summary>
        /// Converts the element to a valid HTML string value
        /// </summary>
        public abstract string ToHTML();

        /// <summary>
        /// The text with the characters that HTML reserves (&lt; &gt; &amp; and quotes) encoded
        /// </summary>
        public static string HtmlSafeString(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }
}
