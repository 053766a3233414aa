// Stand-in for LTSqlHelper.Db's SqlHelper, an outside library that is not in this repository.
using System;

namespace LTSqlHelper.Db
{
    public static class SqlHelper
    {
        /// <summary>
        /// Runs the query with a new, empty parameter list to fill and returns its result.
        /// </summary>
        public static T Visit<T>(Func<ProcedureParameterList, T> query)
        {
            return query(new ProcedureParameterList());
        }

        /// <summary>
        /// Opens a connection on the connection string, runs the action on it and closes it.
        /// </summary>
        public static void ExcuteSql(string connectionString, Action<DbConn> action)
        {
            using (DbConn connection = new DbConn(connectionString))
                action(connection);
        }
    }
}
