using System;

namespace plsqlutils.plsqldoc.reader
{
    /// <summary>
    /// Position helpers for the readers, white space being as CommentReader.isCharWhiteSpace has it.
    /// </summary>
    public class CommentParser
    {
        /// <summary>
        /// The first index at or after pos that is not white space; src.Length when there is none.
        /// </summary>
        public static int skipWhiteSpace(String src, int pos)
        {
            while (pos < src.Length && CommentReader.isCharWhiteSpace(src[pos]))
            {
                pos++;
            }
            return pos;
        }

        /// <summary>
        /// The last index at or before pos that is not white space; -1 when there is none.
        /// </summary>
        public static int skipWhiteSpaceReverse(String src, int pos)
        {
            while (pos >= 0 && CommentReader.isCharWhiteSpace(src[pos]))
            {
                pos--;
            }
            return pos;
        }
    }
}
