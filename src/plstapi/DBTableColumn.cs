using System;

namespace plstapi
{
    /// <summary>
    /// A column of a table, as TableReader reads it from the data dictionary
    /// </summary>
    public class DBTableColumn
    {
        private String name;
        private String type;

        public DBTableColumn(String name, String type)
        {
            this.name = name;
            this.type = type;
        }

        public String Name
        {
            get { return name; }
        }
    }
}
