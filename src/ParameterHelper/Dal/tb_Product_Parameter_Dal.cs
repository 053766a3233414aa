using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using LTSqlHelper.Db;
using System.Data;
using OfficeNpoiHelper;

namespace ParameterHelper.Dal
{
    /// <summary>
    /// 数据访问类:tb_Product_Parameter
    /// </summary>
    public  class tb_Product_Parameter_Dal
    {

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public virtual bool Add(DbConn PubConn, string ProductLineName, string StationName, string Productname, Parameter parameter, string rolename = null)
        {
            // Line, station and product model are passed as names, and the INSERT resolves them to
            // keys itself. ParmValue is turned into a string with ?. so a null value goes in as
            // null instead of throwing. @ID is a new GUID formatted as 32 hex digits without
            // hyphens.
            List<ProcedureParameter> ps = new List<ProcedureParameter> {
                new ProcedureParameter("@ProductLineName", ProductLineName),
                new ProcedureParameter("@ProductName", Productname),
                new ProcedureParameter("@WorkStationName", StationName),
                new ProcedureParameter("@ID", Guid.NewGuid().ToString("N")),
                new ProcedureParameter("@name",parameter.Name),
                new ProcedureParameter("@value",parameter.ParmValue?.ToString()),
                new ProcedureParameter("@unit",parameter.Unit),
                new ProcedureParameter("@describe",parameter.ShowName),
                new ProcedureParameter("@source",parameter.Source),
                new ProcedureParameter("@rolename",rolename),
                new ProcedureParameter("@ParmType",parameter.ParmType),
                new ProcedureParameter("@Index",parameter.Index),
                new ProcedureParameter("@Level",parameter.Level)
            };
            // The first two subqueries take Line_ID and Station_ID from the link row that joins
            // the named line to the named station. The third also walks
            // tb_Workstation_ProductModel, so the product model is found only when it is linked to
            // that station. Each subquery is used as a single scalar value.
            int result = PubConn.ExecuteSql(@"
                        INSERT INTO tb_Product_Parameter
                                  (parm_ID, Line_ID, WorkStation_ID, ProductModelName_ID, name, value, describe, unit, source, rolename, ParmType,IndexNo,LevelNo)
                        VALUES   (@ID,(SELECT  tb_Productline_WorkStation.Line_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
								 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
									   )
                                     ,(SELECT  tb_Productline_WorkStation.Station_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
								 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
									   )
                                     ,(	
										SELECT tb_ProductModel.ID
										  FROM tb_ProductLine
											   INNER JOIN
											   tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID
											   INNER JOIN
											   tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_Workstation_ProductModel ON tb_Workstation_ProductModel.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_ProductModel ON tb_ProductModel.ID = tb_Workstation_ProductModel.Model_ID
										WHERE   tb_ProductLine.Name = @ProductLineName AND tb_ProductModel.ProductName =@ProductName AND tb_WorkStation.Name=@WorkStationName),
                                     @name,@value,@describe,@unit,@source,@rolename,@ParmType,@Index,@Level)
						 ", ps);
            // Success means exactly one row was reported as inserted; any other count returns
            // false.
            return result == 1 ? true : false;
        }

        /// <summary>
        /// 编辑数据
        /// </summary>
        public bool Edit(DbConn PubConn, Parameter parameter, string rolename = null)
        {
            // Only the columns bound here change. IndexNo and LevelNo are not in the SET list and
            // keep their stored values, and an edit cannot move a parameter to another line,
            // station or model.
            List<ProcedureParameter> ps = new List<ProcedureParameter> {
                new ProcedureParameter("@ID", parameter.ID),
                new ProcedureParameter("@name",parameter.Name),
                new ProcedureParameter("@value",parameter.ParmValue),
                new ProcedureParameter("@describe",parameter.ShowName),
                new ProcedureParameter("@source",parameter.Source),
                new ProcedureParameter("@rolename",rolename),
                new ProcedureParameter("@ParmType",parameter.ParmType),
                 new ProcedureParameter("@unit",parameter.Unit),
            };
            // parm_ID is the key written by Add or BulkAddParameter and read back into
            // parameter.ID by CreateModel.
            int result = PubConn.ExecuteSql(@"
                      UPDATE  tb_Product_Parameter
					   SET         name =@name, value =@value, describe =@describe, unit =@unit, source =@source, rolename =@rolename, ParmType =@ParmType
					   WHERE   (parm_ID = @ID)", ps);
            // An ID that matches no row updates zero rows and yields false.
            return result == 1 ? true : false;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<Parameter> GetList(DbConn PubConn,string ProductLineName,string StationName,string ProductName)
        {
            // The list built inside the lambda is what the List<Parameter> result of Visit carries
            // back to the caller; ps is the parameter collection that Visit passes in.
            return LTSqlHelper.Db.SqlHelper.Visit<List<Parameter>>(ps =>
            {
                // The three names filter by station, product model and line, and a row is returned
                // only when all three match.
                ps.Add("@StationName", StationName);
                ps.Add("@ProductName", ProductName);
                ps.Add("@ProductLineName", ProductLineName);
                // Besides the keys stored on the parameter row, the joins require the line-station
                // link and the station-model link to exist, so parameters whose links are gone
                // drop out of the result. Rows come back newest CreateTime first.
                string sqlStr = @"
						SELECT   tb_Product_Parameter.parm_ID, tb_Product_Parameter.Line_ID, tb_Product_Parameter.WorkStation_ID, 
										tb_Product_Parameter.ProductModelName_ID, tb_Product_Parameter.name, tb_Product_Parameter.value, 
										tb_Product_Parameter.describe, tb_Product_Parameter.unit, tb_Product_Parameter.source, 
										tb_Product_Parameter.rolename, tb_Product_Parameter.CreateTime, tb_Product_Parameter.ParmType, 
										tb_Product_Parameter.ChangeTime,tb_Product_Parameter.IndexNo,tb_Product_Parameter.LevelNo
						FROM      tb_Product_Parameter INNER JOIN
										tb_ProductLine ON tb_Product_Parameter.Line_ID = tb_ProductLine.Id INNER JOIN
										tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
										tb_ProductModel ON tb_Product_Parameter.ProductModelName_ID = tb_ProductModel.ID INNER JOIN
										tb_WorkStation ON tb_Product_Parameter.WorkStation_ID = tb_WorkStation.id AND 
										tb_Productline_WorkStation.Station_ID = tb_WorkStation.id INNER JOIN
										tb_Workstation_ProductModel ON tb_ProductModel.ID = tb_Workstation_ProductModel.Model_ID AND 
										tb_WorkStation.id = tb_Workstation_ProductModel.Station_ID
						WHERE   (tb_ProductLine.Name = @ProductLineName) AND (tb_WorkStation.Name = @StationName) AND 
										(tb_ProductModel.ProductName = @ProductName)
                        ORDER BY tb_Product_Parameter.CreateTime DESC";
                DataSet ds = new DataSet();
                // Only the first table of the filled DataSet is read below.
                PubConn.SqlToDataSet(ds, sqlStr, ps.ToParameters());
                List<Parameter> parameters = new List<Parameter>();
                // A query with no matching rows yields an empty list, not null.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // CreateModel copies the columns it recognises; CreateTime and ChangeTime are
                    // selected but are not copied onto the model.
                    Parameter model = CreateModel(dr);
                    parameters.Add(model);
                }
                return parameters;
            });
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool DeleteParameter(DbConn PubConn, Parameter model)
        {
            // Removes one parameter by its parm_ID; the other fields of model play no part.
            List<ProcedureParameter> ps = new List<ProcedureParameter>();
            ps.Add(new ProcedureParameter("@ID", model.ID));
            string sqlStr = String.Empty;
            if (PubConn.DbType == LTSqlHelper.Db.DbType.SQLite)
            {
                sqlStr = @"
                        PRAGMA foreign_keys=ON;   
                        DELETE FROM tb_Product_Parameter
						WHERE   (parm_ID = @ID)
						";
            }
            else
            {
                sqlStr = @"
                        DELETE FROM tb_Product_Parameter
						WHERE   (parm_ID = @ID)
						";
            }

            int result = PubConn.ExecuteSql(sqlStr, ps);
            // True only when exactly one row was deleted; an unknown ID gives false.
            if (result == 1)
                return true;
            else
                return false;

        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteProductModelParameter(DbConn PubConn, string ProductLineName, string StationName, string ProductModelName)
        {
            // Deletes the parameters of one product model, which is found by the same name-based
            // join that Add uses.
            List<ProcedureParameter> ps = new List<ProcedureParameter>();
            ps.Add(new ProcedureParameter("@ProductName", ProductModelName));
            ps.Add(new ProcedureParameter("@ProductLineName", ProductLineName));
            ps.Add(new ProcedureParameter("@WorkStationName", StationName));

            string sqlStr = String.Empty;
            if (PubConn.DbType == LTSqlHelper.Db.DbType.SQLite)
            {
                // The DELETE filters on the resolved model ID only, not on Line_ID or
                // WorkStation_ID. If the names resolve to nothing, the subquery is NULL, the
                // comparison is never true, and no rows are deleted.
                sqlStr = @"
                        PRAGMA foreign_keys=ON;   
                        DELETE FROM tb_Product_Parameter
						WHERE   (ProductModelName_ID = (	
										SELECT tb_ProductModel.ID
										  FROM tb_ProductLine
											   INNER JOIN
											   tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID
											   INNER JOIN
											   tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_Workstation_ProductModel ON tb_Workstation_ProductModel.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_ProductModel ON tb_ProductModel.ID = tb_Workstation_ProductModel.Model_ID
										WHERE   tb_ProductLine.Name = @ProductLineName AND tb_ProductModel.ProductName =@ProductName AND tb_WorkStation.Name=@WorkStationName))
						";
            }
            else
            {
                sqlStr = @"
                        DELETE FROM tb_Product_Parameter
						WHERE   (ProductModelName_ID = (	
										SELECT tb_ProductModel.ID
										  FROM tb_ProductLine
											   INNER JOIN
											   tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID
											   INNER JOIN
											   tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_Workstation_ProductModel ON tb_Workstation_ProductModel.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_ProductModel ON tb_ProductModel.ID = tb_Workstation_ProductModel.Model_ID
										WHERE   tb_ProductLine.Name = @ProductLineName AND tb_ProductModel.ProductName =@ProductName AND tb_WorkStation.Name=@WorkStationName))
						";
            }

            // True when at least one row was removed; a model with no parameters gives false.
            int result = PubConn.ExecuteSql(sqlStr, ps);
            if (result > 0)
                return true;
            else
                return false;

        }


        /// <summary>
        /// Inserts a whole list of parameters for one line, station and product model through a
        /// single SqlBulkCopy call, reusing the INSERT text of Add.
        /// </summary>
        public void BulkAddParameter(DbConn PubConn, string ProductLineName, string StationName, string ProductName, List<Parameter> models, string rolename = null)
        {
            // These parameters are the same for every row; the values for each row come from the
            // DataTable columns built below.
            List<ProcedureParameter> ps = new List<ProcedureParameter> {
                new ProcedureParameter("@ProductLineName", ProductLineName),
                new ProcedureParameter("@ProductName", ProductName),
                new ProcedureParameter("@WorkStationName", StationName),
                new ProcedureParameter("@rolename", rolename)
            };
            string sqlStr = @"
            INSERT INTO tb_Product_Parameter
                                  (parm_ID, Line_ID, WorkStation_ID, ProductModelName_ID, name, value, describe, unit, source, rolename, ParmType,IndexNo,LevelNo)
                        VALUES   (@ID,(SELECT  tb_Productline_WorkStation.Line_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
								 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
									   )
                                     ,(SELECT  tb_Productline_WorkStation.Station_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
								 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
									   )
                                     ,(	
										SELECT tb_ProductModel.ID
										  FROM tb_ProductLine
											   INNER JOIN
											   tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID
											   INNER JOIN
											   tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_Workstation_ProductModel ON tb_Workstation_ProductModel.Station_ID = tb_WorkStation.id
											   INNER JOIN
											   tb_ProductModel ON tb_ProductModel.ID = tb_Workstation_ProductModel.Model_ID
										WHERE   tb_ProductLine.Name = @ProductLineName AND tb_ProductModel.ProductName =@ProductName AND tb_WorkStation.Name=@WorkStationName),
                                     @name,@value,@describe,@unit,@source,@rolename,@ParmType,@Index,@Level)
						";
            // Each model gets a new GUID key before conversion. The key is also written back into
            // the caller's objects, so they can later be edited or deleted by ID.
            models.ForEach(x => x.ID = Guid.NewGuid().ToString("N"));
            // The renames below look up columns by the Parameter property names, so the table must
            // contain a column for each of those properties.
            DataTable dt = OfferHelperExt.ListToDt(models);
            // Each column is renamed to the placeholder it fills in sqlStr, so a row's cells line
            // up with the INSERT parameters by name. For example, ParmValue becomes @value and
            // ShowName becomes @describe.
            dt.Columns["ID"].ColumnName = "@ID";
            dt.Columns["Name"].ColumnName = "@name";
            dt.Columns["ParmValue"].ColumnName = "@value";
            dt.Columns["ShowName"].ColumnName = "@describe";
            dt.Columns["Unit"].ColumnName = "@unit";
            dt.Columns["Source"].ColumnName = "@source";
            dt.Columns["ParmType"].ColumnName = "@ParmType";
            dt.Columns["Index"].ColumnName = "@Index";
            dt.Columns["Level"].ColumnName = "@Level";
            // Passes the renamed table, the target table name, the INSERT text and the shared
            // line, station, model and role parameters to the helper library's SqlBulkCopy.
            PubConn.SqlBulkCopy(dt, "tb_Product_Parameter", sqlStr, ps, 0);
        }

        /// <summary>
        /// 根据数据集得到实体模型
        /// </summary>
        public virtual Parameter CreateModel(DataRow dr)
        {
            // Works with any DataRow. Each field is copied only when the row's table has that
            // column, so a narrower SELECT leaves the other properties at their defaults.
            Parameter model = new Parameter();
            if (dr.Table.Columns.Contains("parm_ID"))
            {
                // ToString turns a DBNull cell into an empty string, so NULL text columns come
                // back as "" rather than null.
                model.ID = dr["parm_ID"].ToString();
            }
            if (dr.Table.Columns.Contains("name"))
            {
                model.Name = dr["name"].ToString();
            }
            if (dr.Table.Columns.Contains("value"))
            {
                model.ParmValue = dr["value"].ToString();
            }
            if (dr.Table.Columns.Contains("describe"))
            {
                model.ShowName = dr["describe"].ToString();
            }
            if (dr.Table.Columns.Contains("unit"))
            {
                model.Unit = dr["unit"].ToString();
            }
            if (dr.Table.Columns.Contains("source"))
            {
                model.Source = dr["source"].ToString();
            }
            if (dr.Table.Columns.Contains("ParmType"))
            {
                model.ParmType = dr["ParmType"].ToString();
            }
            if (dr.Table.Columns.Contains("IndexNo"))
            {
                // Convert.ToInt32 throws on DBNull, so IndexNo must hold a number whenever the
                // column is present; the same holds for LevelNo below.
                model.Index = Convert.ToInt32(dr["IndexNo"]);
            }
            if (dr.Table.Columns.Contains("LevelNo"))
            {
                model.Level = Convert.ToInt32(dr["LevelNo"]);
            }
            return model;
        }

    }
}
