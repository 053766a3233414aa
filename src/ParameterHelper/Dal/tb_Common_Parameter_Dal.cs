/*
 * Stores, edits, lists and deletes parameter rows in tb_ParameterCommon, each tied to one
 * production line and workstation. Inserts take the line and station by name, and subqueries over
 * tb_ProductLine, tb_Productline_WorkStation and tb_WorkStation turn those names into Line_ID and
 * WorkStation_ID. Reads use the same joins and map each DataRow to a Parameter through
 * CreateModel, while Edit and DeleteParameter work by ID alone. Each database method runs on a
 * DbConn from the caller, and none here begins a transaction.
 */
using LTSqlHelper.Db;
using OfficeNpoiHelper;
using System.Collections.Generic;
using System.Data;

namespace ParameterHelper.Dal
{
    public class tb_Common_Parameter_Dal
    {
        /// <summary>
        /// Inserts one parameter under a new GUID in "N" format (32 hex digits, no hyphens) and
        /// returns true only when ExecuteSql reports exactly one row. parameter.ID is neither read
        /// nor set, so the object does not carry the stored key.
        /// </summary>
        public virtual bool Add(DbConn PubConn, string ProductLineName, string StationName, Parameter parameter, string rolename = null)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>() 
            {  
                new ProcedureParameter("@ProductLineName", ProductLineName),
                new ProcedureParameter("@WorkStationName", StationName),
                new ProcedureParameter("@ID", System.Guid.NewGuid().ToString("N")),
                new ProcedureParameter("@name", parameter.Name),
                new ProcedureParameter("@value", parameter.ParmValue),
                new ProcedureParameter("@unit", parameter.Unit),
                new ProcedureParameter("@describe", parameter.ShowName),
                new ProcedureParameter("@source",parameter.Source),
                new ProcedureParameter("@rolename",rolename),
                new ProcedureParameter("@ParmType", parameter.ParmType)
            };
            // Both subqueries repeat one join filtered by line and station name. If that pair is
            // not linked in tb_Productline_WorkStation, both yield NULL for Line_ID and
            // WorkStation_ID.
            int count = PubConn.ExecuteSql(@" 
                      INSERT INTO tb_ParameterCommon
                                    (ID, Line_ID, WorkStation_ID, name, value, describe, unit, source, rolename, ParmType)
                        VALUES   (@ID,
						            (SELECT  tb_Productline_WorkStation.Line_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
												 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
													   ),
									            (SELECT  tb_Productline_WorkStation.Station_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
												 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
													   ),
						          @name,@value,@describe,@unit,@source,@rolename,@ParmType)
                        ", paras);
            return count == 1;
        }
        /// <summary>
        /// Inserts many parameters for one line and station in a single SqlBulkCopy call and
        /// returns nothing, so failure shows only as an exception. Line, station and role name are
        /// shared parameters, and each row's own values come from the DataTable built from models.
        /// </summary>
        public void BulkAddParameter(DbConn PubConn, string ProductLineName, string StationName, List<Parameter> models, string rolename = null)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>() 
            {  
                new ProcedureParameter("@ProductLineName", ProductLineName),
                new ProcedureParameter("@WorkStationName", StationName),
                new ProcedureParameter("@rolename",rolename),
            };
            string sql = @"
                      INSERT INTO tb_ParameterCommon
                                    (ID, Line_ID, WorkStation_ID, name, value, describe, unit, source, rolename, ParmType)
                        VALUES   (@ID,
						            (SELECT  tb_Productline_WorkStation.Line_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
												 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
													   ),
									            (SELECT  tb_Productline_WorkStation.Station_ID
                                                FROM      tb_ProductLine INNER JOIN
                                                        tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
                                                       tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
												 WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)
													   ),
						          @name,@value,@describe,@unit,@source,@rolename,@ParmType)
						";
            // Each model gets a new GUID written into its ID before conversion, so the caller's
            // objects hold the keys that are stored.
            models.ForEach(x => x.ID = System.Guid.NewGuid().ToString("N")); 
            var dt = models.ListToDt();
            // The renames give the property-named columns the placeholder names used in sql; for
            // example, ParmValue becomes @value and ShowName becomes @describe. The string indexer
            // returns null for an absent column, so a missing name makes the assignment throw
            // NullReferenceException.
            dt.Columns["ID"].ColumnName = "@ID";
            dt.Columns["Name"].ColumnName = "@name";
            dt.Columns["ParmValue"].ColumnName = "@value";
            dt.Columns["ShowName"].ColumnName = "@describe";
            dt.Columns["Unit"].ColumnName = "@unit"; 
            dt.Columns["Source"].ColumnName = "@source";
            dt.Columns["ParmType"].ColumnName = "@ParmType";
            PubConn.SqlBulkCopy(dt, "tb_ParameterCommon",
                            sql, paras);
        }
        /// <summary>
        /// Overwrites every editable column, including rolename, of the row whose ID equals
        /// parameter.ID, and returns true only when exactly one row changed; an unknown ID gives
        /// false.
        /// </summary>
        public bool Edit(DbConn PubConn, Parameter parameter, string rolename = null)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>() 
            {   
                new ProcedureParameter("@ID", parameter.ID),
                new ProcedureParameter("@name", parameter.Name),
                new ProcedureParameter("@value", parameter.ParmValue),
                new ProcedureParameter("@describe", parameter.ShowName),
                new ProcedureParameter("@source",parameter.Source),
                new ProcedureParameter("@rolename",rolename),
                new ProcedureParameter("@ParmType", parameter.ParmType),
                new ProcedureParameter("@unit", parameter.Unit)
            };
            int count = PubConn.ExecuteSql(@"
                      UPDATE  tb_ParameterCommon
					   SET         name =@name, value =@value, describe =@describe, unit =@unit, source =@source, rolename =@rolename, ParmType =@ParmType
					   WHERE   (ID = @ID)", paras);
            return count == 1;
        }

        /// <summary>
        /// Runs inside SqlHelper.Visit, whose ps collection carries the two name parameters, and
        /// builds one Parameter per row through CreateModel; an unknown line or station gives an
        /// empty list.
        /// </summary>
        public List<Parameter> GetList(DbConn PubConn, string ProductLineName, string StationName)
        {
            return SqlHelper.Visit<List<Parameter>>((ps) =>
            {
                ps.Add("@WorkStationName", StationName);
                ps.Add("@ProductLineName", ProductLineName);

                // A row qualifies only when its own Line_ID and WorkStation_ID match the named
                // line and station and that station is linked to that line.
                string sql = $@"
						SELECT   tb_ParameterCommon.ID, tb_ParameterCommon.Line_ID, tb_ParameterCommon.WorkStation_ID, 
									tb_ParameterCommon.name, tb_ParameterCommon.value, tb_ParameterCommon.describe, tb_ParameterCommon.unit, 
									tb_ParameterCommon.source, tb_ParameterCommon.rolename, tb_ParameterCommon.CreateTime, 
									tb_ParameterCommon.ParmType, tb_ParameterCommon.ChangeTime
						FROM      tb_ParameterCommon INNER JOIN
									tb_ProductLine ON tb_ParameterCommon.Line_ID = tb_ProductLine.Id INNER JOIN
									tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
									tb_WorkStation ON tb_ParameterCommon.WorkStation_ID = tb_WorkStation.id AND 
									tb_Productline_WorkStation.Station_ID = tb_WorkStation.id
						WHERE   (tb_WorkStation.Name = @WorkStationName) AND (tb_ProductLine.Name = @ProductLineName)";
                var ds = new DataSet();

                PubConn.SqlToDataSet(ds, sql, ps.ToParameters());
                var result = new List<Parameter>();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    var model = CreateModel(row);
                    result.Add(model);
                }
                return result;
            });
        }

        /// <summary>
        /// Deletes by model.ID and returns true only when exactly one row was removed, so an
        /// unknown ID gives false.
        /// </summary>
        public bool DeleteParameter(DbConn PubConn, Parameter model)
        {
            List<ProcedureParameter> paras = new List<ProcedureParameter>();
            paras.Add(new ProcedureParameter("@ID", model.ID));
            string sql = string.Empty;

            if (PubConn.DbType == LTSqlHelper.Db.DbType.SQLite)
            {
                sql = @"
                        PRAGMA foreign_keys=ON;   
                        DELETE FROM tb_ParameterCommon
						WHERE   (ID = @ID)
						";

            }
            else
            {
                sql = @"
                        DELETE FROM tb_ParameterCommon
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
        public virtual Parameter CreateModel(DataRow dr)
        {
            Parameter objModel = new Parameter();
            if (dr.Table.Columns.Contains("ID"))
            {
                objModel.ID = dr["ID"].ToString();
            }
            if (dr.Table.Columns.Contains("name"))
            {
                objModel.Name = dr["name"].ToString();
            }
            if (dr.Table.Columns.Contains("value"))
            {
                objModel.ParmValue = dr["value"].ToString();
            }
            if (dr.Table.Columns.Contains("describe"))
            {
                objModel.ShowName = dr["describe"].ToString();
            }
            if (dr.Table.Columns.Contains("unit"))
            {
                objModel.Unit = dr["unit"].ToString();
            }
            if (dr.Table.Columns.Contains("source"))
            {
                objModel.Source = dr["source"].ToString();
            }

            if (dr.Table.Columns.Contains("ParmType"))
            {
                objModel.ParmType = dr["ParmType"].ToString();
            }
            return objModel;
        }
    }
}
