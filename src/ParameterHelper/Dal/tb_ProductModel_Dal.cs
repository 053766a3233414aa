/*
 * Manages product models, each linked to one workstation of one production line through
 * tb_Workstation_ProductModel. Add writes the model and its link in one ReadCommitted transaction
 * on the caller's DbConn and rolls back on any exception. Edit renames a model by ID and
 * DeleteProduct removes one by ID. GetList finds the models linked to a named station on a named
 * line and maps each row through CreateModel.
 */
using dalveLix.CommonLibs;
using LTSqlHelper.Db;
using System;
using System.Collections.Generic;
using System.Data;

namespace ParameterHelper.Dal
{
    public class tb_ProductModel_Dal
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public virtual bool Add(DbConn PubConn,string ProductLineName,string Productname,string StationName)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>() 
            {  
                new ProcedureParameter("@ProductName", Productname),
                new ProcedureParameter("@WorkStationName", StationName),
                new ProcedureParameter("@ProductLineName", ProductLineName),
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
                // The subquery resolves Station_ID from the line and station names through
                // tb_Productline_WorkStation; an unlinked pair yields NULL.
                count=PubConn.ExecuteSql("INSERT INTO tb_Workstation_ProductModel\r\n                                    (Station_ID, Model_ID)\r\n                                     VALUES   ((SELECT  tb_Productline_WorkStation.Station_ID\r\n                                                FROM      tb_ProductLine INNER JOIN\r\n                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN\r\n                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id\r\n\t\t\t\t\t\t\t\t\t\t\t\t WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t   )\r\n\t\t\t\t\t\t\t\t\t              ,\r\n\t\t\t\t\t\t\t\t\t            @ID)\r\n                       ", paras);
                PubConn.Commit();
            }
            catch (Exception)
            {
                // Rolling back before rethrowing keeps an error in the link insert or the commit
                // from leaving the model row stored on its own.
                PubConn.Rollback();
                throw;
            } 
            return count == 1;
        }
    
        /// <summary>
        /// Renames the model with model.ID and returns true only when exactly one row changed; its
        /// workstation link is untouched.
        /// </summary>
        public bool Edit(DbConn PubConn, Product model)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>() 
            {
                new ProcedureParameter("@ProductName", model.Name),
                new ProcedureParameter("@ID", model.ID)
            };
            int count = PubConn.ExecuteSql(@"
                        UPDATE  tb_ProductModel
						SET     ProductName = @ProductName
						WHERE   (ID = @ID)", paras);
            return count == 1;
        }
        /// <summary>
        /// Returns the models linked to the named station on the named line, newest CreateTime
        /// first, or an empty list when none match.
        /// </summary>
        public List<Product> GetList(DbConn PubConn, string ProductLineName,string WorkStationName)
        {
            return SqlHelper.Visit<List<Product>>((ps) =>
            {
                ps.Add("@ProductLineName", ProductLineName);
                ps.Add("@WorkStationName", WorkStationName);
                string sql = string.Empty;
                // The non-SQLite text nests "tb_ProductLine INNER JOIN ... ON ... ON" to attach
                // the station-to-model condition to the inner join group. The SQLite text joins
                // tb_ProductLine with no ON of its own and adds that condition as an AND in the
                // tb_WorkStation join. As all joins are inner, both select the same rows.
                if (PubConn.DbType==LTSqlHelper.Db.DbType.SQLite)
                {
                    sql = $@"
                        SELECT tb_ProductModel.ProductName,
                               tb_ProductModel.ID,
                               tb_ProductModel.CreateTime
                              FROM tb_Workstation_ProductModel
                                INNER JOIN
                                   tb_ProductModel ON tb_Workstation_ProductModel.Model_ID = tb_ProductModel.ID
                             INNER JOIN
                           tb_ProductLine
                            INNER JOIN
                             tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID
                               INNER JOIN
                               tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id 
                               and tb_Workstation_ProductModel.Station_ID = tb_WorkStation.id
                       WHERE   (tb_ProductLine.Name = @ProductLineName) AND (tb_WorkStation.Name = @WorkStationName)
                        ORDER BY tb_ProductModel.CreateTime DESC
						";
                }
                else
                {
                    sql = $@"
						SELECT   tb_ProductModel.ProductName, tb_ProductModel.ID, tb_ProductModel.CreateTime
						FROM      tb_Workstation_ProductModel INNER JOIN
										tb_ProductModel ON tb_Workstation_ProductModel.Model_ID = tb_ProductModel.ID INNER JOIN
										tb_ProductLine INNER JOIN
										tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
										tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id ON 
										tb_Workstation_ProductModel.Station_ID = tb_WorkStation.id
                        WHERE   (tb_ProductLine.Name = @ProductLineName) AND (tb_WorkStation.Name = @WorkStationName)
                     ORDER BY CreateTime DESC
                     ";
                }
             
                var ds = new DataSet();
                PubConn.SqlToDataSet(ds, sql, ps.ToParameters());
                var result = new List<Product>();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    var model = CreateModel(row);
                    result.Add(model);
                }
                return result;
            });
        }

        public bool DeleteProduct(DbConn PubConn, Product model)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>();
            paras.Add(new ProcedureParameter("@ID", model.ID));
            string sql = string.Empty;

            if (PubConn.DbType==LTSqlHelper.Db.DbType.SQLite)
            {
                sql = @"
                        PRAGMA foreign_keys=ON;   
                        DELETE FROM tb_ProductModel
						WHERE   (ID = @ID)
						";

            }
            else
            {
                sql = @"
                        DELETE FROM tb_ProductModel
						WHERE   (ID = @ID)
						";
            }
         
            int count = PubConn.ExecuteSql(sql, paras);
            if (count == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 从数据库中读取一条记录,只读取部分字段
        /// </summary>
        public virtual Product CreateModel(DataRow dr)
        {
            Product objModel = new Product();
            if (dr.Table.Columns.Contains("ProductName"))
            {
                objModel.Name = dr["ProductName"].ToString();
            }
            if (dr.Table.Columns.Contains("ID"))
            {
                objModel.ID = dr["ID"].ToString();
            }
            return objModel;
        }
    }
}
