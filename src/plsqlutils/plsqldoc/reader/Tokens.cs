using System;

namespace plsqlutils.plsqldoc.reader
{
    /// <summary>
    /// CommentReader keeps its own private copies of several of these, so changing a value here
    /// does not change how it parses. "package " is a prefix of "package body ", so a check for the
    /// former also matches a body; test for a body first. The bare "is" and "as" need word-boundary
    /// checks by the caller.
    /// </summary>
    public class Tokens
    {
        /// <summary>
        /// Multi-line PLSQL comment token '/*'
        /// </summary>
        public const String COMMENT_OPEN = "/*";
        /// <summary>
        /// Single line PLSQL comment token '--'
        /// </summary>
        public const String COMMENT_SINGLE_LINE = "--";
        /// <summary>
        /// PLSQLDoc comment open token '/**'
        /// </summary>
        public const String PLSQLDOC_OPEN = "/**";
        /// <summary>
        /// PLSQLDoc comment close token '*/'
        /// </summary>
        public const String PLSQLDOC_CLOSE = "*/";
        /// <summary>
        /// PLSQLDoc comment author indicator
        /// </summary>
        public const String PLSQLDOC_AUTHOR = "@author";
        /// <summary>
        /// PLSQLDoc comment deprecated indicator
        /// </summary>
        public const String PLSQLDOC_DEPRECATED = "@deprecated";
        /// <summary>
        /// PLSQLDoc comment created date indicator
        /// </summary>
        public const String PLSQLDOC_CREATED = "@created";
        /// <summary>
        /// PLSQLDoc comment parameter indicator
        /// </summary>
        public const String PLSQLDOC_PARAMETER = "@param";
        /// <summary>
        /// PLSQLDoc comment return indicator
        /// </summary>
        public const String PLSQLDOC_RETURN = "@return";
        /// <summary>
        /// Procedure decleration token
        /// </summary>
        public const String PLS_PROC = "procedure ";
        /// <summary>
        /// Function decleration token
        /// </summary>
        public const String PLS_FUNCT = "function ";
        /// <summary>
        /// Package decleration token
        /// </summary>
        public const String PLS_PKG = "package ";
        /// <summary>
        /// Package body decleration token
        /// </summary>
        public const String PLS_PKG_BODY = "package body ";
        /// <summary>
        /// Package is token
        /// </summary>
        public const String PLS_PROG_UNIT_TERM1 = "is";
        /// <summary>
        /// Package delcaration end token
        /// </summary>
        public const String PLS_PROG_UNIT_TERM2 = ";";
        /// <summary>
        /// Package body 'as' token
        /// </summary>
        public const String PLS_PROG_UNIT_TERM3 = "as";
        /// <summary>
        /// Function return decleration token
        /// </summary>
        public const String PLS_RETURN = "return";
    }
}
