using System;
using System.Text;

namespace plsqlutils.plsqldoc.reader
{
    /// <summary>
    /// CommentReader reads the source code of a plsql program and returns a list of
    /// UnitComment object. The UnitComment object is an abstract representation of the
    /// header comment (/** etc) above a parsed program unit.
    /// </summary>
    public class CommentReader
    {
        /// <summary>
        /// Single line PLSQL comment token '--'
        /// </summary>
        private const string PLS_COMMENT_SINGLE_LINE = "--";
        /// <summary>
        /// Multi-line PLSQL comment token '/*'
        /// </summary>
        private const string PLS_COMMENT_OPEN = "/*";
        /// <summary>
        /// PLSQLDoc comment open token '/**'
        /// </summary>
        private const string PLSQLDOC_COMMENT_OPEN = "/**";
        /// <summary>
        /// PLSQLDoc comment close token '*/'
        /// </summary>
        private const string PLSQLDOC_COMMENT_CLOSE = "*/";
        /// <summary>
        /// Procedure decleration token
        /// </summary>
        private const string PLS_PROC = "procedure ";
        /// <summary>
        /// Function decleration token
        /// </summary>
        private const string PLS_FUNCT = "function ";
        /// <summary>
        /// Package decleration token
        /// </summary>
        private const string PLS_PKG = "package ";
        /// <summary>
        /// Package is token
        /// </summary>
        private const string PLS_PROG_UNIT_TERM1 = "is";
        /// <summary>
        /// Package delcaration end token
        /// </summary>
        private const string PLS_PROG_UNIT_TERM2 = ";";
        /// <summary>
        /// Package body 'as' token
        /// </summary>
        private const string PLS_PROG_UNIT_TERM3 = "as";

        /// <summary>
        /// Created before parsing starts, so it is not null even when buildProgramUnitList throws.
        /// </summary>
        private HeaderComments comments;

        public virtual HeaderComments HeaderComments
        {
            get { return comments; }
        }
        /// <summary>
        /// Holds the input with "--" comments removed; every index the scanner computes refers to
        /// this text.
        /// </summary>
        private String source = null;

        public CommentReader(String sourceCode)
        {
            // Stripping keeps every newline, so line numbers counted in the stripped text still
            // match the input.
            source = eliminateSingleLineComments(sourceCode);
            comments = new HeaderComments();

            try
            {
                buildProgramUnitList();
            }
            catch (Exception e)
            {
                SupportClass.WriteStackTrace(e, Console.Error);
            }
        }

        /// <summary>
        /// Removes each "--" comment through the end of its line but keeps the line break, so "x :=
        /// 1; -- set\ny" becomes "x := 1; \ny"; a comment with no newline after it runs to the end
        /// of the input.
        /// </summary>
        public static String eliminateSingleLineComments(String src)
        {
            StringBuilder sb = new StringBuilder();
            int lastLinePosition = 0;
            for (int i = 0; i < src.Length - 2; i++)
            {
                String tmp = src.Substring(i, PLS_COMMENT_SINGLE_LINE.Length);

                if (tmp.Equals(PLS_COMMENT_SINGLE_LINE))
                {
                    int startCommentPos = i;
                    int endCommentPos = src.Length;
                    for (int y = i + 1; y < src.Length; y++)
                    {
                        if (src[y] == '\n' || src[y] == '\r')
                        {
                            endCommentPos = y;
                            break;
                        }
                    }
                    // Copies the text before the comment; resuming at the newline keeps it, and
                    // the loop's i++ then steps past it.
                    sb.Append(src.Substring(lastLinePosition, startCommentPos - lastLinePosition));
                    lastLinePosition = endCommentPos;
                    i = endCommentPos;
                }
            }
            sb.Append(src.Substring(lastLinePosition, src.Length - lastLinePosition));
            return sb.ToString();
        }

        /// <summary>
        /// Compares case-insensitively, so "PROCEDURE " matches "procedure ". The match must
        /// satisfy pos + cmp.Length &lt; maxSize: with maxSize 10 and a two-character cmp, pos 8
        /// returns false, which lets callers read str[pos + cmp.Length] after a match.
        /// </summary>
        public static bool substrEqualsInRange(String str, int pos, int maxSize, String cmp)
        {
            int cmpLen = cmp.Length;
            if ((pos + cmpLen) >= maxSize || pos < 0)
            {
                return false;
            }
            String val = str.Substring(pos, cmpLen);
            return val.ToUpper().Equals(cmp.ToUpper());
        }

        public static bool isCharWhiteSpace(char c)
        {
            return (c == '\n' || c == '\r' || c == '\t' || c == ' ');
        }

        private void buildProgramUnitList()
        {
            int maxLength = source.Length;
            bool inComment = false;

            for (int idx = 0; idx < maxLength; idx++)
            {

                if (inComment)
                {
                    if (substrEqualsInRange(source, idx, maxLength, PLSQLDOC_COMMENT_CLOSE))
                    {
                        inComment = false;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (substrEqualsInRange(source, idx, maxLength, PLS_COMMENT_OPEN))
                {
                    inComment = true;
                }

                // Each keyword includes a trailing space and is compared case-insensitively;
                // "package " also matches the start of "package body ".
                if ((substrEqualsInRange(source, idx, maxLength, PLS_FUNCT))
                        || (substrEqualsInRange(source, idx, maxLength, PLS_PKG))
                        || (substrEqualsInRange(source, idx, maxLength, PLS_PROC)))
                {

                    String programComment = "";
                    String programHeader = null;

                    int cmtStartPos = CommentParser.skipWhiteSpaceReverse(source, idx - 1) + 1;
                    if ((cmtStartPos - PLSQLDOC_COMMENT_CLOSE.Length) > 0
                            && source.Substring(cmtStartPos - PLSQLDOC_COMMENT_CLOSE.Length, PLSQLDOC_COMMENT_CLOSE.Length)
                                    .Equals(PLSQLDOC_COMMENT_CLOSE))
                    {

                        cmtStartPos = cmtStartPos - PLSQLDOC_COMMENT_CLOSE.Length;

                        for (int t = cmtStartPos; t >= 0; t--)
                        {
                            if (source.Substring(t, PLS_COMMENT_OPEN.Length).Equals(PLS_COMMENT_OPEN))
                            {
                                // "/**/" is an empty comment, not a doc comment.
                                if (t + PLSQLDOC_COMMENT_OPEN.Length <= cmtStartPos
                                        && source.Substring(t, PLSQLDOC_COMMENT_OPEN.Length).Equals(
                                        PLSQLDOC_COMMENT_OPEN))
                                {
                                    programComment = source.Substring(t + PLSQLDOC_COMMENT_OPEN.Length, cmtStartPos
                                            - (t + PLSQLDOC_COMMENT_OPEN.Length));
                                    break;
                                }
                                else
                                {
                                    programComment = "";
                                    break;
                                }
                            }
                        }
                    }

                    int endPos = idx;
                    for (int t = idx + 1; t < maxLength; t++)
                    {
                        // A terminator is the first ";", or the first "is" or "as" preceded by
                        // whitespace or ")" and followed by whitespace, so words such as "this" or
                        // "was" are not taken.
                        if ((substrEqualsInRange(source, t, maxLength, PLS_PROG_UNIT_TERM1)
                                && ((isCharWhiteSpace(source[t - 1]) || source[t - 1] == ')') && isCharWhiteSpace(source[t
                                        + PLS_PROG_UNIT_TERM1.Length])))
                                || (substrEqualsInRange(source, t, maxLength, PLS_PROG_UNIT_TERM3)
                                && ((isCharWhiteSpace(source[t - 1]) || source[t - 1] == ')') && isCharWhiteSpace(source[t
                                        + PLS_PROG_UNIT_TERM3.Length])))
                                || substrEqualsInRange(source, t, maxLength, PLS_PROG_UNIT_TERM2))
                        {

                            if (substrEqualsInRange(source, t, maxLength, PLS_PROG_UNIT_TERM1))
                            {
                                endPos = t + PLS_PROG_UNIT_TERM1.Length;
                            }
                            else if (substrEqualsInRange(source, t, maxLength, PLS_PROG_UNIT_TERM2))
                            {
                                endPos = t + PLS_PROG_UNIT_TERM2.Length;
                            }
                            if (substrEqualsInRange(source, t, maxLength, PLS_PROG_UNIT_TERM3))
                            {
                                endPos = t + PLS_PROG_UNIT_TERM3.Length;
                            }

                            // The header excludes the terminator: "procedure add(x number) is"
                            // gives "procedure add(x number) ", while endPos points just past
                            // "is".
                            programHeader = source.Substring(idx, t - idx);

                            // A unit with a preceding comment is added here, and not at all if no
                            // terminator follows it; other units are added after the forward
                            // search below.
                            if (programComment.Equals(""))
                            {
                                break;
                            }

                            comments.Add(programHeader, programComment, getLineNumberOfIndex(source, idx));
                            break;
                        }
                    }

                    if (programComment.Equals(""))
                    {
                        int futureComment = CommentParser.skipWhiteSpace(source, endPos);
                        if (substrEqualsInRange(source, futureComment, source.Length, PLSQLDOC_COMMENT_OPEN))
                        {
                            for (int y = futureComment + PLSQLDOC_COMMENT_OPEN.Length; y < maxLength
                                    - PLSQLDOC_COMMENT_CLOSE.Length; y++)
                            {
                                if (substrEqualsInRange(source, y, maxLength, PLSQLDOC_COMMENT_CLOSE))
                                {
                                    programComment = source.Substring(futureComment + PLSQLDOC_COMMENT_OPEN.Length, y
                                            - (futureComment + PLSQLDOC_COMMENT_OPEN.Length));
                                    break;
                                }
                            }
                        }
                        // The unit is added even when both searches find nothing, with an empty
                        // comment, and with a null header if no terminator was found.
                        comments.Add(programHeader, programComment, getLineNumberOfIndex(source, idx));
                    }
                }
            }
        }

        /// <summary>
        /// Counts newlines from idx back to the start, so the result is zero-based: a keyword on
        /// the third line returns 2.
        /// </summary>
        private int getLineNumberOfIndex(String src, int idx)
        {
            int line = 0;

            for (int i = idx; i >= 0; i--)
            {
                if (src[i] == '\n')
                {
                    line++;
                }
            }
            return line;
        }

        public HeaderComments getHeaderComments()
        {
            return comments;
        }

        /// <summary>
        /// Writes each entry as its header and then its comment, each followed by a newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < comments.Count(); i++)
            {
                sb.Append(comments.GetHeader(i));
                sb.Append('\n');
                sb.Append(comments.GetComment(i));
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
