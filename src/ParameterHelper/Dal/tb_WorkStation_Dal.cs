/*
 * Creates workstations attached to a named production line and counts rows. Add inserts the
 * station and its tb_Productline_WorkStation link on the caller's DbConn, and GetCount runs one
 * scalar COUNT.
 */
using System;
using System.Collections.Generic;
using LTSqlHelper.Db;
using System.Data;

namespace ParameterHelper.Dal
{
    public  class tb_WorkStation_Dal
    {
        /// <summary>
        /// Adds the workstation and links it to the named line, in one ReadCommitted transaction, so
        /// both happen or neither does. The result reflects only the second insert.
        /// </summary>
        public virtual bool Add(DbConn PubConn, string ProductLineName, string WorkStationnName)
        {
            // The one GUID in @ID becomes both tb_WorkStation.id and the link's Station_ID, so
            // both inserts must share this list.
            List<ProcedureParameter> paras = new List<ProcedureParameter>() 
            {  
                new ProcedureParameter("@ProductLineName", ProductLineName),
                new ProcedureParameter("@WorkStationName", WorkStationnName),
                new ProcedureParameter("@ID", System.Guid.NewGuid().ToString("N")),
            };
            int count = 0;
            try
            {
                PubConn.BeginTransaction(IsolationLevel.ReadCommitted);
                count = PubConn.ExecuteSql(@"	
                      INSERT INTO tb_WorkStation
								(id, Name)
						VALUES   (@ID,@WorkStationName)
						", paras);
                // Line_ID comes from a subquery on the line name; when no line has that name it is
                // NULL.
                count = PubConn.ExecuteSql("INSERT INTO tb_Productline_WorkStation\r\n                                    (Line_ID, Station_ID)\r\n                                     VALUES   ((SELECT  tb_ProductLine.Id\r\n                                                FROM      tb_ProductLine\r\n\t\t\t\t\t\t\t\t\t\t\t\t WHERE   (tb_ProductLine.Name = @ProductLineName)\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t   )\r\n\t\t\t\t\t\t\t\t\t              ,\r\n\t\t\t\t\t\t\t\t\t            @ID)\r\n                       ", paras);
                PubConn.Commit();
            }
            catch (Exception)
            {
                // Rolling back before rethrowing keeps a station from being stored without its
                // line link when either insert or the commit fails.
                PubConn.Rollback();
                throw;
            }
            return count == 1;
        }

        /// <summary>
        /// Counts rows; with a name it counts tb_ProductLine rows of that name. With null it counts
        /// all workstations.
        /// </summary>
        public int GetCount(DbConn PubConn, string ProductLineName=null)
        {
            return SqlHelper.Visit<int>((ps) =>
            {
                string sql = string.Empty;
                List<ProcedureParameter> paras = null;
                if (ProductLineName==null)
                {
                    sql = $@"
					 SELECT COUNT(*) FROM tb_WorkStation;
                    ";
                }
                else
                {
                    sql = @"
					 SELECT COUNT(*) FROM tb_ProductLine where Name = @ProductLineName;
                    ";
                    paras = new List<ProcedureParameter>() { new ProcedureParameter("@ProductLineName", ProductLineName) };
                }

                // paras stays null for the unfiltered query because it has no placeholders. A null
                // scalar is reported as 0, and otherwise the count is converted with
                // Convert.ToInt32.
                object obj = PubConn.ExecuteScalar(sql, paras);
                if (obj == null)
                {
                    return 0;
                }
                return Convert.ToInt32(obj);
            });
        }
    }
}
