using System;
using System.Collections.Generic;
using LTSqlHelper.Db;
using System.Data;

namespace ParameterHelper.Dal
{
    /// <summary>
    /// Data access for workstations.
    /// </summary>
    public  class tb_WorkStation_Dal
    {
        /// <summary>
        /// Runs two inserts in one ReadCommitted transaction, so both happen or neither does. The
        /// result reflects only the second insert.
        /// </summary>
        public virtual bool Add(DbConn PubConn, string ProductLineName, string WorkStationnName)
        {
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
                      INSERT INTO tb_ProductModel
								(ID, ProductName)
						VALUES   (@ID,@ProductName)
						", paras);
                count = PubConn.ExecuteSql("INSERT INTO tb_Workstation_ProductModel\r\n                                    (Station_ID, Model_ID)\r\n                                     VALUES   ((SELECT  tb_Productline_WorkStation.Station_ID\r\n                                                FROM      tb_ProductLine INNER JOIN\r\n                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN\r\n                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id\r\n\t\t\t\t\t\t\t\t\t\t\t\t WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t   )\r\n\t\t\t\t\t\t\t\t\t              ,\r\n\t\t\t\t\t\t\t\t\t            @ID)\r\n                       ", paras);
                PubConn.Commit();
            }
            catch (Exception)
            {
                // Undo the first insert if the second one fails, then pass the original exception
                // on.
                PubConn.Rollback();
                throw;
            }
            return count == 1;
        }

        /// <summary>
        /// Counts rows; with a name it counts tb_ProductLine rows of that name. With null it takes
        /// the other query.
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
					 SELECT COUNT(*) FROM tb_WorkStation where Name ='{ProductLineName}' ;
                    ";
                }
                else
                {
                    sql = @"
					 SELECT COUNT(*) FROM tb_ProductLine where Name = @ProductLineName;
                    ";
                    paras = new List<ProcedureParameter>() { new ProcedureParameter("@ProductLineName", ProductLineName) };
                }

                // A null scalar is treated as a count of zero.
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
