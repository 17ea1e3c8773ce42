using System;
using System.Collections.Generic;

namespace plsqlutils.plsqldoc.reader
{
    /// <summary>
    /// A UnitComment object contains a parsed PLSQLDoc comment block. Title, Description etc. all contained in one object.
    /// </summary>
    public class UnitComment
    {
        /// <summary>
        /// Utilises a program unit type enum to store the type of program unit
        /// </summary>
        public enum UnitType
        {
            proc,
            funct,
            pkg,
            pkgBody
        }

        public UnitType ProgramUnitType
        {
            get { return unitType; }
        }
        private UnitType unitType;

        public String ProgramUnitTypeAsText
        {
            get
            {
                if (this.unitType == UnitType.funct)
                {
                    return "function";
                }
                else if (this.unitType == UnitType.proc)
                {
                    return "procedure";
                }
                else if (this.unitType == UnitType.pkg)
                {
                    return "package header";
                }
                else if (this.unitType == UnitType.pkgBody)
                {
                    return "package body";
                }
                // Reached only for values outside the four named members, such as an int cast to
                // UnitType.
                return null;
            }
        }
        public String Title
        {
            get { return title; }
        }
        private String title;

        public int LineNumber
        {
            get { return headerLineNumber; }
            set { headerLineNumber = value; }
        }
        private int headerLineNumber;

        public String Comment
        {
            get { return comment; }
        }
        private String comment;
        public String Author
        {
            get { return author; }
            set { author = value; }
        }
        private String author;
        public bool Deprecated
        {
            get { return deprecated; }
            set { deprecated = value; }
        }
        private bool deprecated;

        public String FunctionReturnType
        {
            get { return functReturnType; }
            set {
                // EndsWith is case-sensitive here, so only a lower-case "%type" suffix is resolved
                // through the database, and that lookup can store null. A null value throws.
                if (value.EndsWith("%type"))
                {
                    this.functReturnType = DBMethods.PlSqlAutoTypeToActualType(value);
                }
                else
                {
                    this.functReturnType = value;
                }                
            }
        }
        private String functReturnType;

        public String FunctionReturnDescription
        {
            // Never returns null. ToString reads the field directly, so it can still tell a
            // missing description apart.
            get { return returnDescription == null ? "" : returnDescription; }
            set { returnDescription = value; }
        }
        private String returnDescription;

        public DateTime? CreatedDate
        {
            get { return createdDate; }
            set { createdDate = value; }
        }
        private DateTime? createdDate;

        public String CommentBody
        {
            // Strips every '*', including ones inside the text: "a * b" becomes "a  b".
            set { comment = value.Replace("*", "").Trim(); }
        }

        /// <summary>
        /// Construct a new UnitComment object for PLSQLDoc comment
        /// </summary>
        /// <param name="cUnitType">The type of PLSQL program unit</param>
        /// <param name="uTitle">The name of the PLSQL program unit</param>
        public UnitComment(UnitType cUnitType, String uTitle)
        {
            this.unitType = cUnitType;
            // The title is lower-cased and all spaces are removed: "My Proc" becomes "myproc". A
            // null name is stored as "ERROR".
            this.title = uTitle == null ? null : uTitle.ToLower();
            
            if(this.title == null)
            {
                this.title = "ERROR";
            }
            else
            {                
                this.title = this.title.Replace(" ", "");
            }

            // -1 means no line number has been set yet.
            this.headerLineNumber = -1;
            this.deprecated = false;
            this.author = "";
            this.comment = "";
            this.parameters = new List<UnitParameter>();
        }

        /// <summary>
        /// Access the parameters list. List with each valid parameter.
        /// </summary>
        public List<UnitParameter> Parameters
        {
            get { return parameters; }
        } 
        private List<UnitParameter> parameters;

        /// <summary>
        /// Returns a string with each parameter seperated by the specified
        /// seperator string.
        /// </summary>
        /// <param name="seperator">A literal string to seperate the parameters by (i.e. ,)</param>
        /// <returns>A literal string of the parameters</returns>
        public String ParametersToString(String seperator)
        {
            String param = "";
            for (int i = 0; i < parameters.Count; i++)
            {
                // The separator goes between items only; an empty list gives "".
                param += parameters[i].ToString()+(i != parameters.Count - 1 ? seperator : "");
            }
            return param;
        }

        /// <summary>
        /// Get a string representation of this UnitComment object
        /// </summary>
        public override string ToString()
        {            
            return "Title: " + title + "\nLine: " + headerLineNumber + "\nType: " + this.ProgramUnitTypeAsText + "\nAuthor: "
                    + author + "\nDeprecated: " + deprecated + "\nComment: " + comment + 
                    (this.unitType == UnitType.funct ? "\nReturns: " + this.functReturnType+(returnDescription != null ? " - "+returnDescription : "") : "") + 
                    "\nParameters:\n" + ParametersToString("\n");
        }

        /// <summary>
        /// Get how the program unit is used
        /// (i.e. procedure addition(x number, y number) )
        /// </summary>
        /// <returns>The usage string of the program unit</returns>
        public String ToUseageString()
        {
            // The parentheses are left out entirely when there are no parameters, e.g. "procedure
            // p".
            return ProgramUnitTypeAsText +" "+ title + (parameters.Count > 0 ? " ( "+ParametersToString(", ")+" )" : "");
        }
    }
}
