using System;

namespace HTMLExporter
{
    /// <summary>
    /// Holds text escaped once at construction, plus formatting flags. The flags only decide which
    /// tags wrap the text, so they can be set in any order before ToHTML.
    /// </summary>
    public class HTMLText : HTMLEntity
    {

        /// <summary>
        /// The Html safe version of the original String
        /// </summary>
        protected internal string html;

        protected internal bool isBold = false;
        protected internal bool isItalic = false;
        protected internal bool isUnderline = false;
        protected internal bool isSmall = false;
        protected internal string fontFace = null;
        protected internal HTMLColour colour = null;

        public virtual string Font
        {
            set { fontFace = value; }
        }
        public virtual HTMLColour Colour
        {
            set { colour = value; }
        }

        /// <summary>
        /// Create a new HTMLText component
        /// </summary>
        /// <param name="textStr">The string of text</param>
        public HTMLText(string textStr)
        {
            this.html = HtmlSafeString(textStr);
        }

        /// <summary>
        /// Make the text bold
        /// </summary>
        public virtual void setBold()
        {
            isBold = true;
        }

        /// <summary>
        /// Make the text italic
        /// </summary>
        public virtual void setItalic()
        {
            isItalic = true;
        }

        /// <summary>
        /// Make the text underlined
        /// </summary>
        public virtual void setUnderline()
        {
            isUnderline = true;
        }

        /// <summary>
        /// Make the text small
        /// </summary>
        public virtual void setSizeSmall()
        {
            isSmall = true;
        }

        /// <summary>
        /// Make the text a default size
        /// </summary>
        public virtual void setSizeDefault()
        {
            // Only clears the small flag; bold, italic and underline stay as they were.
            isSmall = false;
        }

        /// <summary>
        /// Convert the current HTMLText and associated HTML tags to a String
        /// representation
        /// </summary>
        /// <returns>A String version of this component</returns>
        public override string ToHTML()
        {
            String beforeTags = (isSmall ? "<small>" : "") + (isBold ? "<b>" : "")
                    + (isItalic ? "<i>" : "") + (isUnderline ? "<u>" : "");
            // Closing tags come in the reverse order of the opening ones so the nesting stays
            // well-formed, e.g. "<small><b>x</b></small>".
            String afterTags = (isUnderline ? "</u>" : "") + (isItalic ? "</i>" : "")
                    + (isBold ? "</b>" : "") + (isSmall ? "</small>" : "");

            String fontStart = "";
            String fontEnd = "";
            // The font element appears only when a face or a colour is set. The colour string
            // already carries its own quotes.
            if (fontFace != null || colour != null)
            {
                fontStart = "<font" + (fontFace != null ? " face=\"" + fontFace + "\"" : "")
                        + (colour != null ? " color=" + colour.ToHTML() : "") + ">";
                fontEnd = "</font>";
            }

            return fontStart + beforeTags + this.html + afterTags + fontEnd;
        }
    }
}
