/*
 * Adds production lines by name and counts them, each call running one statement on the caller's
 * DbConn.
 */
using LTSqlHelper.Db;
using System.Collections.Generic;

namespace ParameterHelper.Dal
{
    public class tb_ProductLine_Dal
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public virtual bool Add(DbConn PubConn,string ProductLineName)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>() 
            {  
                new ProcedureParameter("@ProductLineName", ProductLineName),
                new ProcedureParameter("@ID", System.Guid.NewGuid().ToString("N")),
            };
            int count = 0;
            try
            {
                count = PubConn.ExecuteSql(@"	
                      INSERT INTO tb_ProductLine (
                               Id,
                               Name
                           )
                           VALUES (
                               @Id,
                               @ProductLineName
                           );
						", paras);
            }
            catch (System.Exception)
            {
                throw;
            }
            return count == 1;
        }

        /// <summary>
        /// With no name it counts every line, and with a name it counts lines of exactly that name,
        /// so 0 means the name is unused.
        /// </summary>
        public int GetCount(DbConn PubConn, string ProductLineName = null)
        {
            return SqlHelper.Visit<int>((ps) =>
            {
                string sql = string.Empty;
                List<ProcedureParameter> paras = null;
                if (ProductLineName == null)
                {
                    sql = $@"
					 SELECT COUNT(*) FROM tb_ProductLine;
                    ";
                }
                else
                {
                    sql = @"
					 SELECT COUNT(*) FROM tb_ProductLine where Name = @ProductLineName;
                    ";
                    paras = new List<ProcedureParameter>() { new ProcedureParameter("@ProductLineName", ProductLineName) };
                }

                // paras stays null in the unfiltered case because that query has no placeholders.
                // A null scalar is reported as 0, and otherwise the COUNT is converted with
                // Convert.ToInt32.
                object obj = PubConn.ExecuteScalar(sql, paras);
                if (obj == null)
                {
                    return 0;
                }
                return System.Convert.ToInt32(obj);
            });
        }
    }
}
