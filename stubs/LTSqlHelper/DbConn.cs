// Stand-in for LTSqlHelper.Db's DbConn, an outside library that is not in this repository: runs
// the given SQL on a SQLite database through Mono.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace LTSqlHelper.Db
{
    /// <summary>
    /// Which database a connection is.
    /// </summary>
    public enum DbType
    {
        SQLite
    }

    public class DbConn : IDisposable
    {
        private readonly SqliteConnection connection;
        private SqliteTransaction transaction;

        /// <summary>
        /// Opens the connection string, e.g. "Data Source=/path/to/file.db".
        /// </summary>
        public DbConn(string connectionString)
        {
            connection = new SqliteConnection(connectionString);
            connection.Open();
        }

        public DbType DbType
        {
            get { return DbType.SQLite; }
        }

        /// <summary>
        /// Runs the SQL and returns how many rows it inserted, updated or deleted itself; rows that
        /// foreign key actions change are not counted.
        /// </summary>
        public int ExecuteSql(string sql, List<ProcedureParameter> paras)
        {
            // SQLite reports a stale count for a PRAGMA in a batch, so the count is taken from the
            // connection's totals instead.
            long before = Changes("total_changes()");
            using (SqliteCommand command = CreateCommand(sql, paras))
                command.ExecuteNonQuery();
            return Changes("total_changes()") == before ? 0 : (int)Changes("changes()");
        }

        public object ExecuteScalar(string sql, List<ProcedureParameter> paras)
        {
            using (SqliteCommand command = CreateCommand(sql, paras))
                return command.ExecuteScalar();
        }

        /// <summary>
        /// Fills ds with a table of the rows that the query returns.
        /// </summary>
        public void SqlToDataSet(DataSet ds, string sql, List<ProcedureParameter> paras)
        {
            using (SqliteCommand command = CreateCommand(sql, paras))
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
                adapter.Fill(ds);
        }

        /// <summary>
        /// Starts the transaction that the commands run after it join until Commit or Rollback.
        /// </summary>
        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            transaction = connection.BeginTransaction(isolationLevel);
        }

        public void Commit()
        {
            transaction.Commit();
            transaction = null;
        }

        public void Rollback()
        {
            if (transaction == null)
                return;
            transaction.Rollback();
            transaction = null;
        }

        /// <summary>
        /// Runs sql once for each row of dt in one transaction, binding the shared paras and each
        /// column whose name starts with '@' (the column names are the SQL's parameter names).
        /// tableName and timeout are taken for the callers' sake; the SQL names the table.
        /// </summary>
        public void SqlBulkCopy(DataTable dt, string tableName, string sql, List<ProcedureParameter> paras, int timeout = 0)
        {
            BeginTransaction(IsolationLevel.Serializable);
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    List<ProcedureParameter> rowParas = new List<ProcedureParameter>(paras);
                    foreach (DataColumn column in dt.Columns)
                        if (column.ColumnName.StartsWith("@"))
                            rowParas.Add(new ProcedureParameter(column.ColumnName, row[column]));
                    using (SqliteCommand command = CreateCommand(sql, rowParas))
                        command.ExecuteNonQuery();
                }
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
        }

        public void Dispose()
        {
            Rollback();
            connection.Dispose();
        }

        private SqliteCommand CreateCommand(string sql, List<ProcedureParameter> paras)
        {
            SqliteCommand command = new SqliteCommand(sql, connection, transaction);
            if (paras != null)
                foreach (ProcedureParameter para in paras)
                    command.Parameters.AddWithValue(para.Name, para.Value ?? DBNull.Value);
            return command;
        }

        private long Changes(string function)
        {
            using (SqliteCommand command = CreateCommand("SELECT " + function, null))
                return (long)command.ExecuteScalar();
        }
    }
}
