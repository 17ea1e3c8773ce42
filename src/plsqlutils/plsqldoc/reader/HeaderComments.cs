/*
 * Keeps parallel lists of header and comment strings read from a PL/SQL file, with optional line
 * numbers, all reached through a shared index. Entries are appended in order, and afterwards only
 * their comments can be replaced.
 */
using System.Collections.Generic;

namespace plsqlutils.plsqldoc.reader
{
	public class HeaderComments
	{
		// Parts of the PLS file header stored line by line
		private List<string> comments;
        private List<string> headers;
        private List<int> lineNumbers;

        public HeaderComments()
		{
            comments = new List<string>();
			headers = new List<string>();
            lineNumbers = new List<int>();
		}

		public virtual void Add(string header, string comment)
		{
			headers.Add(header);
			comments.Add(comment);
		}

        /// <summary>
        /// Only this overload records a line number, so GetLineNumber(idx) lines up with the header
        /// at idx only while every entry was added this way.
        /// </summary>
        public virtual void Add(string header, string comment, int lineNum)
        {
            headers.Add(header);
            comments.Add(comment);
            lineNumbers.Add(lineNum);
        }

		public virtual string GetHeader(int idx)
		{
			return headers[idx];
		}

		public virtual string GetComment(int idx)
		{
			return comments[idx];
		}

        public virtual int GetLineNumber(int idx)
        {
            return lineNumbers[idx];
        }

        public virtual void SetComment(int idx, string newComment)
		{
			comments[idx] = newComment;
		}

		public virtual int Count()
		{
			return headers.Count;
		}		
	}
}
