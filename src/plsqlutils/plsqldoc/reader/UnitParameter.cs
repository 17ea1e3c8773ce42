using System;

namespace plsqlutils.plsqldoc.reader
{
    /// <summary>
    /// UnitParameter holds an abstract representation of the PLSQL program unit
    /// (procedure/function/package) parameters.
    /// </summary>
    public class UnitParameter
    {        
        public String Name
        {
            get { return name; }
        }
        private String name;
        public String Type
        {
            get { return type; }
            private set {
                // The constructor lower-cases the type before this setter runs, so "%TYPE" in the
                // source is resolved too. The lookup may store null, which ToString prints as
                // nothing.
                if (value.EndsWith("%type"))
                {
                    this.type = DBMethods.PlSqlAutoTypeToActualType(value);
                }
                else
                {
                    this.type = value;
                }                
            }
        }
        private String type;
        public bool In
        {
            get { return inParam; }
        }
        private bool inParam;
        public bool Out
        {
            get { return outParam; }
        }
        private bool outParam;
        public String Description
        {
            get { return description; }
            set { description = value; }
        }
        private String description;

        /// <summary>
        /// Create a new UnitParameter object
        /// </summary>
        /// <param name="pName">Name of the parameter (i.e. in_id)</param>
        /// <param name="pType">Type of the parameter (i.e. number)</param>
        /// <param name="pIn">Is the parameter specified as 'in'</param>
        /// <param name="pOut">Is the paramter specified as 'out'</param>
        public UnitParameter(String pName, String pType, bool pIn, bool pOut)
        {
            this.description = "";
            // Any failure here, such as a null name or type or a database error during lookup, is
            // caught so one bad parameter doesn't stop parsing. The message is kept as the name
            // and the type becomes "Exception".
            try
            {
                this.name = pName.ToLower();
                this.Type = pType.ToLower();
                this.inParam = pIn;
                this.outParam = pOut;
            }
            catch (Exception e)
            {
                this.name = e.Message;
                this.type = "Exception";
                this.inParam = false;
                this.outParam = false;
            }
        }

        public override string ToString()
        {
            // Example: "in_id in out number".
            return name + (inParam ? " in" : "") + (outParam ? " out" : "") + " " + type;
        }
    }
}
