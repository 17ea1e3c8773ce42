/*
 * Turns PL/SQL package source into the text of a C# wrapper class for Oracle's ODP.NET client by
 * filling placeholder tokens in templates the caller supplies. Generate parses the source into a
 * list of UnitComment entries and uses the first entry as the package, for the class name and
 * class comment. It then passes the whole list to GenerateMethods, which fills the method template
 * once per procedure or function. Each generated method builds an OracleCommand for the stored
 * procedure, binds its parameters, runs it and copies output values back. Private mapping helpers
 * turn PL/SQL type names, identifiers and parameter directions into C#, OracleDbType and Oracle
 * value-type spellings, and mark unrecognised types as a string guess.
 */
using System;
using System.Collections.Generic;
using System.Text;
using plsqlutils.plsqldoc.reader;

namespace PLSWrapperGenerator
{
    static class CSharpWrapperGenerator
    {
        /// <summary>
        /// Generates a C# client API from a PL/SQL source package (i.e. package spec and package body)
        /// </summary>
        /// <param name="plsSource">The PL/SQL source for the package</param>
        /// <param name="csNamespace">The desired C# namespace for the API</param>
        /// <param name="classTemplate">The template for the file output</param>
        /// <param name="methodTemplate">The template for each method in the package</param>
        /// <param name="packageMode">Generate package.function() names or function names ignoring the package?</param>
        /// <returns>A string containing the whole generated file</returns>
        static public string Generate(String plsSource, String csNamespace, 
                                String classTemplate, String methodTemplate, bool packageMode)
        {
            // Entry 0 is treated as the package itself, so an empty list makes the indexing below
            // throw.
            List<UnitComment> commentsAndHeaders = PLSQLCommentor.GenerateCommentsFromSource(plsSource);

            string s = classTemplate;

            s = s.Replace("$NAMESPACE$", csNamespace);
            // Line breaks are stripped so the package comment fits on the single template line
            // that holds the token; unlike method summaries, it is not HTML-encoded.
            s = s.Replace("$CLASSCOMMENT$", commentsAndHeaders[0].Comment.Replace("\n", "").Replace("\r", ""));
            // The class name comes from the package name, e.g. "pk$emp_api" becomes "EmpApi".
            s = s.Replace("$CLASSNAME$", PLSProcNameToCSMethod(commentsAndHeaders[0].Title));

            // Each Replace works on the text already filled in, so the $EXTRANAMESPACES$
            // replacement that follows would also hit that token if it appeared inside generated
            // method text.
            s = s.Replace("$METHODS$", GenerateMethods(methodTemplate, commentsAndHeaders, packageMode));

            // Adds the using directives that the generated method bodies need for CommandType,
            // ParameterDirection, OracleCommand, OracleParameter and the Oracle value types.
            s = s.Replace("$EXTRANAMESPACES$", "using System.Data;\r\nusing Oracle.DataAccess.Client;\r\nusing Oracle.DataAccess.Types;");
            
            return s;
        }

        /// <summary>
        /// Generates a C# method for each procedure and function in the package
        /// </summary>
        /// <param name="methodTemplate">The template for each method in the package</param>
        /// <param name="commentsAndHeaders">The source package's UnitComments</param>
        /// <param name="packageMode">Generate package.function() names or function names ignoring the package?</param>
        /// <returns>A string containing the generated source</returns>
        private static String GenerateMethods(String methodTemplate, List<UnitComment> commentsAndHeaders, bool packageMode)
        {
            // Collects every filled method template, each one followed by a blank line.
            StringBuilder procsSrc = new StringBuilder();
            int limit = 0;

            foreach (UnitComment uc in commentsAndHeaders)
            {
                // Without registration only the first three entries are examined: limit takes the
                // values 0, 1 and 2 and passes, then 3 > 2 breaks. Package entries and skipped
                // boolean functions also count toward the three.
                if (!SerialChecker.IsRegistered()) {
                    if (limit++ > 2) break;
                }

                // Only generate methods for procedures and functions
                if (uc.ProgramUnitType != UnitComment.UnitType.pkg)
                {
                    // Boolean returning functions are skipped
                    if (uc.FunctionReturnType == null || !uc.FunctionReturnType.ToLower().Equals("boolean"))
                    {
                        // ADD THE METHOD

                        string s = methodTemplate;

                        // Unit names lose their p$, f$ or pk$ prefix and become Pascal case, e.g.
                        // "f$get_name" becomes "GetName".
                        s = s.Replace("$METHODNAME$", PLSProcNameToCSMethod(uc.Title));

                        // Every generated signature starts with the OracleConnection, and each
                        // PL/SQL parameter follows in declaration order as "[ref|out] type
                        // camelName".
                        StringBuilder ps = new StringBuilder();
                        ps.Append("OracleConnection con");
                        foreach (UnitParameter up in uc.Parameters)
                        {
                            ps.Append(", ");
                            // Only parameters flagged Out get a modifier: in/out becomes ref and
                            // out-only becomes out, while in-only parameters are passed by value.
                            if (up.Out) ps.Append(PLSParamDirectionToCS(up.In, up.Out) + ' ');
                            ps.Append(PLSTypeToCSType(up.Type));
                            ps.Append(' ');
                            ps.Append(PLSVariableNameToCS(up.Name));
                        }
                        s = s.Replace("$PARAMETERS$", ps.ToString());

                        // A procedure has a null return type, which maps to void.
                        s = s.Replace("$RETURNTYPE$", PLSTypeToCSType(uc.FunctionReturnType));

                        // HTML-encoding keeps characters such as < and & from breaking the XML doc
                        // comment, and removing newlines keeps the summary on one line.
                        s = s.Replace("$METHODSUMMARY$", System.Web.HttpUtility.HtmlEncode(uc.Comment.Replace("\n", "").Replace("\r", "")));

                        s = s.Replace("$PARAMCOMMENTS$", BuildMethodParamComments(uc));

                        // Deprecated units get an [Obsolete] attribute; the line break and two
                        // tabs keep the method declaration indented beneath it.
                        s = s.Replace("$ATTRIBUTES$", uc.Deprecated ? "[Obsolete]\r\n\t\t" : "");

                        // The first body line has no leading tabs while later lines carry three,
                        // so the indent before $METHODBODY$ in the template sets where the first
                        // line starts.
                        StringBuilder mb = new StringBuilder();
                        mb.Append("OracleCommand cmd = new OracleCommand();\r\n");
                        // In package mode the raw PL/SQL names are joined, e.g. package "pk$emp"
                        // and unit "get_name" give "pk$emp.get_name"; otherwise only the unit name
                        // is called.
                        mb.Append(String.Format("\t\t\tcmd.CommandText = \"{0}\";\r\n", 
                            (packageMode ? commentsAndHeaders[0].Title + '.' : "") + uc.Title));
                        mb.Append("\t\t\tcmd.CommandType = CommandType.StoredProcedure;\r\n");
                        mb.Append("\t\t\tcmd.Connection = con;\r\n\r\n");

                        // For functions, the ReturnValue parameter is added before any of the
                        // declared parameters.
                        if (uc.ProgramUnitType == UnitComment.UnitType.funct)
                        {
                            mb.Append("\t\t\tOracleParameter returnVal = new OracleParameter();\r\n");
                            mb.Append(String.Format("\t\t\treturnVal.OracleDbType = OracleDbType.{0};\r\n",
                                PLSTypeToODPType(uc.FunctionReturnType)));
                            mb.Append("\t\t\treturnVal.Direction = ParameterDirection.ReturnValue;\r\n");
                            // The size comes from GuessSizeForOutType, the same guess used for
                            // output parameters.
                            mb.Append(String.Format("\t\t\treturnVal.Size = {0};\r\n",
                                GuessSizeForOutType(uc.FunctionReturnType)));
                            mb.Append("\t\t\tcmd.Parameters.Add(returnVal);\r\n\r\n");
                        }
                        
                        // Parameters are added in declaration order. Out and in/out parameters get
                        // a named local so their values can be read after execution, while in-only
                        // ones are added inline with the C# argument as their value.
                        foreach (UnitParameter up in uc.Parameters)
                        {
                            if (up.Out)
                            {
                                String paramVarName = PLSVariableNameToCS(up.Name) + "Param";

                                // The value argument is the caller's ref variable for in/out
                                // parameters; for out-only parameters it is the parameter name
                                // written as a quoted string literal.
                                mb.Append(
                                    String.Format("\t\t\tOracleParameter {0} = new OracleParameter(\"{1}\", OracleDbType.{2}, {3}, {4}, ParameterDirection.{5});\r\n",
                                    paramVarName,
                                    up.Name,
                                    PLSTypeToODPType(up.Type),
                                    GuessSizeForOutType(up.Type),
                                    up.In ? PLSVariableNameToCS(up.Name) : "\"" + up.Name + "\"",
                                    ODPParameterDirection(up.In, up.Out)
                                ));

                                mb.Append(
                                    String.Format("\t\t\tcmd.Parameters.Add({0});\r\n\r\n",
                                    paramVarName
                                ));
                            }
                            else
                            {
                                mb.Append(
                                    String.Format("\t\t\tcmd.Parameters.Add(new OracleParameter(\"{0}\", {1}));\r\n\r\n",
                                    up.Name,
                                    PLSVariableNameToCS(up.Name)
                                ));
                            }
                        }

                        mb.Append("\t\t\tcmd.ExecuteNonQuery();");

                        // The flag records whether the separator has been written, so exactly one
                        // extra line break goes between ExecuteNonQuery and the first out-value
                        // assignment.
                        bool first = false;
                        foreach (UnitParameter up in uc.Parameters)
                        {
                            if (up.Out)
                            {
                                if(!first) {
                                    first = true;
                                    mb.Append("\r\n");
                                }

                                // Copies each out value back through its Oracle type, e.g. a
                                // number parameter "p_total" yields "pTotal =
                                // (double)((OracleDecimal)pTotalParam.Value).Value;".
                                mb.Append(
                                    String.Format("\r\n\t\t\t{0} = ({1})(({2}){3}.Value).Value;",
                                    PLSVariableNameToCS(up.Name),
                                    PLSTypeToCSType(up.Type),
                                    PLSTypeToOracleType(up.Type),
                                    PLSVariableNameToCS(up.Name) + "Param"
                                ));
                            }
                        }
                        // Functions end by converting the return parameter's value the same way
                        // and returning it.
                        if (uc.ProgramUnitType == UnitComment.UnitType.funct)
                        {
                            mb.Append(
                                String.Format("\r\n\r\n\t\t\treturn ({0})(({1})returnVal.Value).Value;",
                                PLSTypeToCSType(uc.FunctionReturnType),
                                PLSTypeToOracleType(uc.FunctionReturnType)
                            ));
                        }

                        s = s.Replace("$METHODBODY$", mb.ToString());

                        procsSrc.Append(s);
                        procsSrc.Append("\r\n\r\n");
                    }
                }
            }
            // The result is empty when no procedure or function qualifies.
            return procsSrc.ToString();
        }

        /// <summary>
        /// Util method which collects the comments and outputs them in a format suitable for C# XML comments
        /// </summary>
        /// <param name="uc">The source package's UnitComments</param>
        private static String BuildMethodParamComments(UnitComment uc)
        {
            // Each entry starts with its own line break, so the result can sit directly after the
            // summary line in the method template.
            StringBuilder comments = new StringBuilder();

            // The author tag is emitted only when an author is present.
            if (!String.IsNullOrEmpty(uc.Author))
            {
                comments.Append(String.Format("\r\n\t\t/// <author>{0}</author>", uc.Author));
            }

            // The connection parameter is always documented because every generated signature
            // starts with it.
            comments.Append("\r\n\t\t/// <param name=\"con\">An Oracle connection</param>");
            foreach (UnitParameter up in uc.Parameters)
            {
                // Parameters without a description get no param tag.
                if (!String.IsNullOrEmpty(up.Description))
                {
                    comments.Append(
                        String.Format("\r\n\t\t/// <param name=\"{0}\">{1}</param>",
                        PLSVariableNameToCS(up.Name),
                        System.Web.HttpUtility.HtmlEncode(up.Description.Trim())
                    ));
                }
            }

            // For functions, FunctionReturnDescription must be non-null because it is trimmed
            // without a check.
            if (uc.ProgramUnitType == UnitComment.UnitType.funct)
            {
                comments.Append(
                    String.Format("\r\n\t\t/// <returns>{0}</returns>",
                    System.Web.HttpUtility.HtmlEncode(uc.FunctionReturnDescription.Trim().Replace("\n", "").Replace("\r", ""))
                ));
            }

            return comments.ToString();
        }

        /// <summary>
        /// Converts a PL/SQL type to C#'s version of that type
        /// </summary>
        /// <param name="plsType">The PL/SQL type</param>
        private static String PLSTypeToCSType(String plsType)
        {
            if (plsType == null)
            {
                return "void";
            }

            // Matching ignores case. Unrecognised types such as "timestamp" become string, with a
            // GUESS marker comment in the generated code.
            plsType = plsType.ToLower();
            switch (plsType)
            {
                case "varchar2":
                    return "string";
                case "char":
                    return "string";
                case "pls_integer":
                    return "int";
                case "integer":
                    return "int";
                case "number":
                    return "double";
                case "boolean":
                    return "bool";
                case "date":
                    return "DateTime";
                case "clob":
                    return "string";
                case "blob":
                    return "byte[]";

                default:
                    return "string /* GUESS! */";
            }
        }

        /// <summary>
        /// Determines whether a PL/SQL type is a number type
        /// </summary>
        /// <param name="plsType">The PL/SQL type</param>
        private static bool IsPLSTypeNumber(String plsType)
        {
            // Returns true only for pls_integer, integer and number; every other name, including
            // clob and blob, falls through to false. A null type throws on ToLower.
            plsType = plsType.ToLower();
            switch (plsType)
            {
                case "varchar2":
                    return false;
                case "char":
                    return false;
                case "pls_integer":
                    return true;
                case "integer":
                    return true;
                case "number":
                    return true;
                case "boolean":
                    return false;
                case "date":
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Converts a PL/SQL type into ODP's OracleDbType enumerand
        /// </summary>
        /// <param name="plsType">The PL/SQL type</param>
        private static String PLSTypeToODPType(String plsType)
        {
            // Gives the member name written after "OracleDbType." in the generated code. The
            // default still names Varchar2, so the generated code compiles, and it carries a
            // marker comment. A null type throws.
            plsType = plsType.ToLower();
            switch (plsType)
            {
                case "varchar2":
                    return "Varchar2";
                case "char":
                    return "Char";
                case "pls_integer":
                    return "Int32";
                case "integer":
                    return "Int32";
                case "number":
                    return "Double";
                case "boolean":
                    return "Boolean";
                case "date":
                    return "Date";
                case "clob":
                    return "Clob";
                case "blob":
                    return "Blob";

                default:
                    return "Varchar2 /* GUESS! */";
            }
        }

        /// <summary>
        /// Convert a PL/SQL type into its ODP equivalent
        /// </summary>
        /// <param name="plsType">The PL/SQL type</param>
        private static String PLSTypeToOracleType(String plsType)
        {
            // Names the Oracle value type that the generated code casts a parameter's Value to
            // before reading its own Value. All three integer-like PL/SQL types go through
            // OracleDecimal.
            plsType = plsType.ToLower();
            switch (plsType)
            {
                case "varchar2":
                    return "OracleString";
                case "char":
                    return "OracleString";
                case "pls_integer":
                    return "OracleDecimal";
                case "integer":
                    return "OracleDecimal";
                case "number":
                    return "OracleDecimal";
                case "boolean":
                    return "OracleBoolean /* Oracle forgot to implement this one! */";
                case "date":
                    return "OracleDate";
                case "clob":
                    return "OracleClob";
                case "blob":
                    return "OracleBlob";

                default:
                    return "OracleString /* GUESS! */";
            }
        }

        /// <summary>
        /// Converts a PL/SQL style variable name into a C# mangled-case type variable name
        /// </summary>
        /// <param name="name">The PL/SQL style variable name</param>
        private static String PLSVariableNameToCS(String name)
        {
            // Lowercases the name, upper-cases any a–z letter that follows an underscore, then
            // drops every underscore: "P_USER_ID" becomes "pUserId", "a_1" becomes "a1", and "_x"
            // becomes "X".
            char[] ch = name.ToLower().ToCharArray();

            for (int i = 0; i < ch.Length; i++)
            {
                // The bounds check stops a trailing underscore from reading past the array; that
                // underscore is simply removed later.
                if (ch[i] == '_' && (i + 1) < ch.Length)
                {
                    if (ch[i + 1] >= 'a' && ch[i + 1] <= 'z')
                    {
                        // Subtracting 32 turns an ASCII lower-case letter into its upper-case
                        // form.
                        ch[i + 1] -= (char)32;
                    }
                }
            }

            return new String(ch).Replace("_", "");
        }

        /// <summary>
        /// Used for both output and return parameters: 1 for char, 36 for the three numeric types,
        /// and 32512 for every other type, including varchar2 and the lob types. A null type
        /// throws.
        /// </summary>
        private static int GuessSizeForOutType(String type)
        {
            type = type.ToLower();
            switch (type)
            {
                case "char":
                    return 1;
                case "pls_integer":
                    return 36;
                case "integer":
                    return 36;
                case "number":
                    return 36;
                default:
                    return 32512;
            }
        }

        /// <summary>
        /// Converts a PL/SQL procedure or function name into a C# equivalent method name
        /// </summary>
        /// <param name="name">The PL/SQL name</param>
        private static String PLSProcNameToCSMethod(String name)
        {
            // The snake-case conversion runs first and the prefixes are then stripped wherever
            // they occur, so "p$set_name" becomes "p$setName", then "setName", then "SetName".
            String s = PLSVariableNameToCS(name);
            s = s.Replace("p$", "");
            s = s.Replace("f$", "");
            // After "p$" is removed, "pk$" is still intact because its "p" is followed by "k"; any
            // "$" left after that is dropped.
            s = s.Replace("pk$", "");
            s = s.Replace("$", "");

            char[] ch = s.ToCharArray();
            // A result that starts with a lower-case letter is capitalised. Anything else, such as
            // a digit or a letter already upper-cased after a leading underscore, gets a leading
            // underscore instead. An empty result throws on ch[0].
            if (ch[0] >= 'a' && ch[0] <= 'z')
            {
                ch[0] -= (char)32;
                return new String(ch);
            } else
            {
                return '_' + new String(ch);
            }
        }

        /// <summary>
        /// Converts a PL/SQL procedure or function parameter direction into a C# equivalent
        /// </summary>
        private static String PLSParamDirectionToCS(bool inParam, bool outParam)
        {
            // GenerateMethods calls this only for parameters flagged Out, where it yields ref or
            // out; the in-only case returns an empty string.
            if (inParam && outParam)
            {
                return "ref";
            }
            else if (outParam)
            {
                return "out";
            }
            else
            {
                return ""; // Nothing required for in
            }
        }

        /// <summary>
        /// Converts a PL/SQL procedure or function parameter direction into an ODP equivalent
        /// </summary>
        private static String ODPParameterDirection(bool inParam, bool outParam)
        {
            // Maps the flags to the ParameterDirection member name written into the generated
            // constructor call; with neither flag set it returns a marker comment instead of a
            // member name.
            if (inParam && outParam)
            {
                return "InputOutput";
            }
            else if (inParam)
            {
                return "Input";
            }
            else if (outParam)
            {
                return "Output";
            }
            else
            {
                return "/* Error */";
            }
        }
    }
}
