// Stand-in for LTSqlHelper.Db's ProcedureParameter, an outside library that is not in this
// repository: a named value that a DbConn binds to the SQL.
using System.Collections.Generic;

namespace LTSqlHelper.Db
{
    public class ProcedureParameter
    {
        public ProcedureParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    /// <summary>
    /// The parameter list that SqlHelper.Visit hands to its callers.
    /// </summary>
    public class ProcedureParameterList : List<ProcedureParameter>
    {
        public void Add(string name, object value)
        {
            Add(new ProcedureParameter(name, value));
        }

        public List<ProcedureParameter> ToParameters()
        {
            return this;
        }
    }
}
