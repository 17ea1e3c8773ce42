namespace HTMLExporter
{
    public class HTMLHeading : HTMLEntity
    {
        /// <summary>
        /// Heading level one
        /// </summary>
        public static int H1 = 1;
        /// <summary>
        /// Heading level two
        /// </summary>
        public static int H2 = 2;
        /// <summary>
        /// Heading level three
        /// </summary>
        public static int H3 = 3;
        /// <summary>
        /// Heading level four
        /// </summary>
        public static int H4 = 4;

        protected internal string text;
        protected internal int size;

        /// <summary>
        /// Create a new HTML heading with heading text and a heading size 1-4
        /// </summary>
        /// <param name="headingStr">Heading string value</param>
        /// <param name="hSize">Heading size value between 1-4</param>
        public HTMLHeading(string headingStr, int hSize)
        {
            this.text = HtmlSafeString(headingStr);
            // Out-of-range sizes are clamped, not rejected: 0 or -3 gives h1 and 7 gives h4, so
            // ToHTML only ever emits h1 to h4.
            hSize = hSize > 4 ? 4 : hSize;
            hSize = hSize < 1 ? 1 : hSize;
            this.size = hSize;
        }

        /// <summary>
        /// Converts the HTMLHeading component to a valid HTML string value
        /// </summary>
        /// <returns>A string representation of a heading html tag</returns>
        public override string ToHTML()
        {
            // The opening and closing tags share one size value, so they always match.
            return "<h" + size + ">" + text + "</h" + size + ">";
        }
    }
}
