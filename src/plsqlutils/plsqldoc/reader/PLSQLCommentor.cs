using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace plsqlutils.plsqldoc.reader
{
    /// <summary>
    /// Turns the program unit headers and PLSQLDoc comments that CommentReader finds into
    /// UnitComments, one for each header and comment pair, in the order of the source.
    /// </summary>
    public class PLSQLCommentor
    {
        /// <summary>
        /// "package body " comes before "package ", which is a prefix of it.
        /// </summary>
        private static readonly String[] unitKeywords = { Tokens.PLS_PKG_BODY, Tokens.PLS_PKG, Tokens.PLS_FUNCT, Tokens.PLS_PROC };
        private static readonly UnitComment.UnitType[] unitTypes =
            { UnitComment.UnitType.pkgBody, UnitComment.UnitType.pkg, UnitComment.UnitType.funct, UnitComment.UnitType.proc };

        /// <summary>
        /// name [in] [out] [nocopy] type [default ... | := ...]
        /// </summary>
        private static readonly Regex parameterPattern = new Regex(
            @"^\s*(?<name>\S+)\s+(?<modes>(?:(?:in|out|nocopy)\s+)*)(?<type>.*?)\s*(?:(?:\bdefault\b|:=).*)?$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex returnPattern = new Regex(@"\b" + Tokens.PLS_RETURN + @"\s+(\S+)", RegexOptions.IgnoreCase);

        private static readonly Regex tagPattern = new Regex("(" + Tokens.PLSQLDOC_AUTHOR + "|" + Tokens.PLSQLDOC_DEPRECATED + "|"
            + Tokens.PLSQLDOC_CREATED + "|" + Tokens.PLSQLDOC_PARAMETER + "|" + Tokens.PLSQLDOC_RETURN + @")\b");

        /// <summary>
        /// Parse the program units of a PL/SQL source and their PLSQLDoc comments
        /// </summary>
        /// <param name="source">The PL/SQL source (i.e. a package spec)</param>
        /// <returns>One UnitComment for each program unit header</returns>
        public static List<UnitComment> GenerateCommentsFromSource(String source)
        {
            HeaderComments headerComments = new CommentReader(source).HeaderComments;
            List<UnitComment> units = new List<UnitComment>();

            for (int i = 0; i < headerComments.Count(); i++)
            {
                // A header that runs to the end of the source without a terminator is left null.
                if (headerComments.GetHeader(i) == null)
                {
                    continue;
                }
                UnitComment uc = ParseHeader(headerComments.GetHeader(i));
                uc.LineNumber = headerComments.GetLineNumber(i);
                ParseComment(uc, headerComments.GetComment(i));
                units.Add(uc);
            }
            return units;
        }

        private static UnitComment ParseHeader(String header)
        {
            int k = Array.FindIndex(unitKeywords, header.ToLower().StartsWith);
            String rest = header.Substring(unitKeywords[k].Length).TrimStart();
            int nameEnd = 0;
            while (nameEnd < rest.Length && !CommentReader.isCharWhiteSpace(rest[nameEnd]) && rest[nameEnd] != '(')
            {
                nameEnd++;
            }
            UnitComment uc = new UnitComment(unitTypes[k], rest.Substring(0, nameEnd));

            // The parameter list is split at the commas outside quotes and nested brackets.
            int afterParameters = CommentParser.skipWhiteSpace(rest, nameEnd);
            if (afterParameters < rest.Length && rest[afterParameters] == '(')
            {
                int depth = 0;
                bool quoted = false;
                int start = afterParameters + 1;
                for (int i = start; i < rest.Length; i++)
                {
                    char c = rest[i];
                    if (c == '\'')
                    {
                        quoted = !quoted;
                    }
                    else if (!quoted && c == '(')
                    {
                        depth++;
                    }
                    else if (!quoted && (c == ',' || c == ')') && depth == 0)
                    {
                        AddParameter(uc, rest.Substring(start, i - start));
                        start = i + 1;
                        if (c == ')')
                        {
                            break;
                        }
                    }
                    else if (!quoted && c == ')')
                    {
                        depth--;
                    }
                }
                afterParameters = start;
            }

            Match returnType = returnPattern.Match(rest, afterParameters);
            if (uc.ProgramUnitType == UnitComment.UnitType.funct && returnType.Success)
            {
                uc.FunctionReturnType = returnType.Groups[1].Value;
            }
            return uc;
        }

        private static void AddParameter(UnitComment uc, String declaration)
        {
            Match m = parameterPattern.Match(declaration);
            if (!m.Success || m.Groups["type"].Value.Length == 0)
            {
                return;
            }
            String modes = " " + m.Groups["modes"].Value.ToLower();
            bool outParam = modes.Contains(" out ");
            // A parameter with no mode is an in parameter.
            bool inParam = modes.Contains(" in ") || !outParam;
            uc.Parameters.Add(new UnitParameter(m.Groups["name"].Value, m.Groups["type"].Value, inParam, outParam));
        }

        private static void ParseComment(UnitComment uc, String comment)
        {
            // The comment's lines without their leading '*'s
            StringBuilder sb = new StringBuilder();
            foreach (String line in comment.Split('\n'))
            {
                sb.Append(line.Trim().TrimStart('*').Trim()).Append('\n');
            }
            String text = sb.ToString();

            // The text before the first tag is the body; a tag's text runs to the next tag.
            MatchCollection tags = tagPattern.Matches(text);
            uc.CommentBody = tags.Count > 0 ? text.Substring(0, tags[0].Index) : text;
            for (int i = 0; i < tags.Count; i++)
            {
                int start = tags[i].Index + tags[i].Length;
                int end = i + 1 < tags.Count ? tags[i + 1].Index : text.Length;
                ApplyTag(uc, tags[i].Value, text.Substring(start, end - start).Trim());
            }
        }

        private static void ApplyTag(UnitComment uc, String tag, String value)
        {
            switch (tag)
            {
                case Tokens.PLSQLDOC_AUTHOR:
                    uc.Author = value;
                    break;
                case Tokens.PLSQLDOC_DEPRECATED:
                    uc.Deprecated = true;
                    break;
                case Tokens.PLSQLDOC_CREATED:
                    DateTime created;
                    uc.CreatedDate = DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out created)
                        ? created : (DateTime?)null;
                    break;
                case Tokens.PLSQLDOC_PARAMETER:
                    String[] nameAndText = value.Split((char[])null, 2);
                    UnitParameter up = uc.Parameters.Find(p => p.Name.Equals(nameAndText[0], StringComparison.OrdinalIgnoreCase));
                    if (up != null)
                    {
                        up.Description = nameAndText.Length > 1 ? nameAndText[1].Trim() : "";
                    }
                    break;
                case Tokens.PLSQLDOC_RETURN:
                    uc.FunctionReturnDescription = value;
                    break;
            }
        }
    }
}
