/*
 * Writes the text of a PL/SQL table API package for one table: a getter function and a setter
 * procedure per column, all keyed by the single primary key column. The header builders are shared
 * by spec and body so their signatures match. generatePackageHeader emits the spec and
 * generatePackageBody the implementations. Both begin with a doc comment stamped with the current
 * time in RFC1123 form.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace plstapi
{
    public class PLSSourceBuilder
    {
        List<DBTableColumn> columns;
        String tableName;
        String primaryKey;

        public PLSSourceBuilder(String tableName, String primaryKey, List<DBTableColumn> columns)
        {
            this.tableName = tableName;
            this.primaryKey = primaryKey;
            this.columns = columns;
            
        }

        /// <summary>
        /// For column "name" of table "emp" keyed by "id" this gives "function get_name(id
        /// emp.id%type) return emp.name%type", with no terminator, so callers add ";" for the spec
        /// or " is" for the body.
        /// </summary>
        private StringBuilder generateGetterFunctionHeader(String columnName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("\t/**\n\t* Gets " + columnName + " from " + tableName + "\n\t*/\n");
            sb.Append("\t");
            sb.Append("function get_" + columnName + "(");
            sb.Append(primaryKey + " " + tableName + "." + primaryKey + "%type)");
            sb.Append(" return " + tableName + "." + columnName + "%type");

            return sb;
        }

        private StringBuilder generateGetterFunction(String columnName)
        {
            StringBuilder sb = new StringBuilder();
            
            String cursorName = "c_" + columnName;
            String returnVarName = "ret_" + columnName;

            sb.Append(generateGetterFunctionHeader(columnName));
            sb.Append(" is\n\t\t");

            sb.Append("cursor " + cursorName + "(");
            // The cursor parameter takes a cp_ prefix because a parameter named like the key
            // column would resolve to the column itself inside the query's where clause.
            sb.Append("cp_" + primaryKey + " " + tableName + "." + primaryKey + "%type)");
            sb.Append(" is\n\t\t\tselect " + columnName + "\n\t\t\tfrom " + tableName + "\n\t\t\twhere " + primaryKey + " = cp_" + primaryKey + ";\n\n");

            sb.Append("\t\t" + returnVarName + " " + tableName + "." + columnName + "%type;\n");

            // The fetch reads at most one row; when no row matches, the return variable keeps its
            // initial null.
            sb.Append("\tbegin\n\t\topen " + cursorName + "(" + primaryKey + ");\n\t\tfetch " + cursorName + " into " + returnVarName + ";\n\t\tclose " + cursorName + ";\n\t\t\n\t\treturn " + returnVarName + ";\n");
            sb.Append("\tend get_" + columnName + ";\n\t\n\t\n");

            return sb;
        }

        private StringBuilder generateSetterProcedureHeader(String columnName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("\t/**\n\t* Sets " + columnName + " in " + tableName + "\n\t*/\n");
            sb.Append("\t");
            sb.Append("procedure set_" + columnName + "(");
            // The key parameter takes a p_ prefix so the where clause compares the column with the
            // argument rather than with itself.
            sb.Append("p_" + primaryKey + " " + tableName + "." + primaryKey + "%type, ");
            sb.Append("new_val " + tableName + "." + columnName + "%type)");

            return sb;
        }

        private StringBuilder generateSetterProcedure(String columnName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(generateSetterProcedureHeader(columnName));

            sb.Append(" is\n\tbegin\n\t\t");

            sb.Append("update " + tableName + "\n\t\tset " + columnName + " = new_val\n\t\twhere " + primaryKey + " = p_" + primaryKey + ";\n\tend set_" + columnName + ";\n\t\n\t\n");

            return sb;
        }

        public String generatePackageHeader()
        {
            // The spec declares a getter and a setter for every column, whether or not the product
            // is registered.
            StringBuilder srcSB = new StringBuilder("create package tapi_" + tableName + " is\n/**\n* Table API for " + tableName + ". Generated " + DateTime.Now.ToString("r") + "\n* @author PLSTools" + "\n*/\n\n");

            foreach (DBTableColumn dbc in columns)
            {
                srcSB.Append(generateGetterFunctionHeader(dbc.Name) + ";\n\t\n\t\n");
                srcSB.Append(generateSetterProcedureHeader(dbc.Name) + ";\n\t\n\t\n");
            }

            srcSB.Append("end;");
            return srcSB.ToString();
        }

        public String generatePackageBody()
        {
            StringBuilder srcSB = new StringBuilder("create package body tapi_" + tableName + " is\n/**\n* Table API for " + tableName + ". Generated " + DateTime.Now.ToString("r") + "\n* @author PLSTools" + "\n*/\n\n");
            int limit = 0;
            foreach (DBTableColumn dbc in columns)
            {
                // Without registration only three columns get bodies: limit 0, 1 and 2 pass, then
                // 3 >= 3 breaks, while the spec still declares every column.
                if (!PLSWrapperGenerator.SerialChecker.IsRegistered()) {
                    if (limit++ >= 3) break;
                }

                srcSB.Append(generateGetterFunction(dbc.Name));
                srcSB.Append(generateSetterProcedure(dbc.Name));
            }

            srcSB.Append("end;");
            return srcSB.ToString();
        }
    }
}
