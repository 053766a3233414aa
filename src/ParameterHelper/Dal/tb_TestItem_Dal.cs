/*
 * Reads and writes test-item parameter rows in tb_TestItem through a DbConn that the caller
 * supplies. New rows are keyed by product line, workstation and product model names, which the SQL
 * itself turns into foreign-key IDs through the association tables. Single rows are added, edited
 * and deleted by parameterized SQL, and each of these reports success only when exactly one row
 * was affected. Bulk insert renames DataTable columns to parameter names, and reads map result
 * rows back to TestItem through CreateModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LTSqlHelper.Db;
using OfficeNpoiHelper;
using System.Data;

namespace ParameterHelper.Dal
{
    public class tb_TestItem_Dal
    {
        /// <summary>
        /// Each new item gets a fresh 32-digit hex GUID without hyphens as its ID, and any ID
        /// already on testItem is ignored. The describe column is always written as an empty
        /// string.
        /// </summary>
        public virtual bool Add(DbConn PubConn, string ProductLineName,string StationName,string Productname, TestItem testItem,string rolename = null)
        {
            List<ProcedureParameter> plist = new List<ProcedureParameter>
            {
                new ProcedureParameter("@ProductName",Productname),
                new ProcedureParameter("@WorkStationName",StationName),
                new ProcedureParameter("@ProductLineName",ProductLineName),
                new ProcedureParameter("@ID", Guid.NewGuid().ToString("N")),
                new ProcedureParameter("@name", testItem.Name),
                new ProcedureParameter("@StrValue", testItem.StrValue),
                new ProcedureParameter("@LimitDn", testItem.LimitDn),
                new ProcedureParameter("@LimitUp", testItem.LimitUp),
                new ProcedureParameter("@Enable", testItem.Enable),
                new ProcedureParameter("@Offset", testItem.Offset),
                new ProcedureParameter("@describe", ""),
                new ProcedureParameter("@source", testItem.Source),
                new ProcedureParameter("@rolename", rolename),
                new ProcedureParameter("@ParmType", testItem.TestItemType)
            };

            // The three scalar subqueries look up Line_ID, WorkStation_ID and ProductModelname_ID
            // from the names. A name that matches no row makes the subquery yield NULL for that
            // column, so the station must be linked to the line and the model must be linked to
            // the station.
            int res = PubConn.ExecuteSql(@"
                               INSERT INTO tb_TestItem
                                    (Line_ID,WorkStation_ID,ProductModelname_ID,ID, name, StrValue, LimitDn, LimitUp, Enable, Offset, describe, source, rolename, ParmType)
                                     VALUES   ((SELECT  tb_Productline_WorkStation.Line_ID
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
							             (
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
						WHERE   tb_ProductLine.Name = @ProductLineName AND tb_ProductModel.ProductName =@ProductName AND tb_WorkStation.Name=@WorkStationName
                                                 ),
							             @ID,@name,@StrValue,@LimitDn,@LimitUp,@Enable,@Offset, @describe, @source, @rolename, @ParmType)
									    ", plist);
            // True only for exactly one inserted row. Zero rows, or any other count, returns
            // false.
            return res == 1;
        }

        /// <summary>
        /// [不推荐使用]
        /// 需要大量添加参数时，优先使用此方法
        /// </summary>
        public void BulkAddTestItem(DbConn PubConn, string ProductLineName, string StationName, string ProductName,
            List<TestItem> models, string rolename = null)
        {
            // These parameters are the same for every row. The per-row values come from the
            // DataTable columns renamed below.
            List<ProcedureParameter> plist = new List<ProcedureParameter>
            {
                new ProcedureParameter("@ProductLineName",ProductLineName),
                new ProcedureParameter("@ProductName",ProductName),
                new ProcedureParameter("@WorkStationName",StationName),
                new ProcedureParameter("@rolename", rolename),
                new ProcedureParameter("@describe", "")
    
            };
            string sql = @"
                               INSERT INTO tb_TestItem
                                    (Line_ID,WorkStation_ID,ProductModelname_ID,ID, name, StrValue, LimitDn, LimitUp, Enable, Offset, describe, source, rolename, ParmType)
                                     VALUES   ((SELECT  tb_Productline_WorkStation.Line_ID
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
							             (	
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
							             @ID,@name,@StrValue,@LimitDn,@LimitUp,@Enable,@Offset, @describe, @source, @rolename, @ParmType)
						";


            // This overwrites the ID on the caller's own TestItem objects, so after the call the
            // list holds the IDs that were inserted.
            models.ForEach(x => x.ID = Guid.NewGuid().ToString("N"));
            var dt = models.ListToDt();
            // The renamed columns must match the per-row parameter names in sql, such as @ID and
            // @ParmType. If ListToDt does not produce a column of the source name, the indexer
            // returns null and the rename throws.
            dt.Columns["ID"].ColumnName = "@ID";
            dt.Columns["Name"].ColumnName = "@name";
            dt.Columns["StrValue"].ColumnName = "@StrValue";
            dt.Columns["LimitDn"].ColumnName = "@LimitDn";
            dt.Columns["LimitUp"].ColumnName = "@LimitUp";
            dt.Columns["Enable"].ColumnName = "@Enable";
            dt.Columns["Offset"].ColumnName = "@Offset";
            dt.Columns["Source"].ColumnName = "@source";
            dt.Columns["TestItemType"].ColumnName = "@ParmType";
            PubConn.SqlBulkCopy(dt, "tb_TestItem", sql, plist, 0);
        }


        /// <summary>
        /// Updates the row matched by testItem.ID. Every listed column is overwritten, so a null
        /// rolename replaces the stored one and describe is reset to an empty string.
        /// </summary>
        public bool Edit(DbConn PubConn, TestItem testItem, string rolename = null)
        {
            List<ProcedureParameter> plist = new List<ProcedureParameter>
            {
                new ProcedureParameter("@ID", testItem.ID),
                new ProcedureParameter("@name", testItem.Name),
                new ProcedureParameter("@StrValue", testItem.StrValue),
                new ProcedureParameter("@LimitDn", testItem.LimitDn),
                new ProcedureParameter("@LimitUp", testItem.LimitUp),
                new ProcedureParameter("@Enable", testItem.Enable),
                new ProcedureParameter("@Offset", testItem.Offset),
                new ProcedureParameter("@describe", ""),
                new ProcedureParameter("@source", testItem.Source),
                new ProcedureParameter("@rolename", rolename),
                new ProcedureParameter("@ParmType", testItem.TestItemType)
            };

            int res = PubConn.ExecuteSql(@"
                      UPDATE  tb_TestItem
						SET         name = @name, StrValue = @StrValue, LimitDn = @LimitDn, LimitUp = @LimitUp, Enable = @Enable, Offset = @Offset, 
												describe = @describe, source = @source, rolename = @rolename, ParmType = @ParmType
						WHERE   (ID = @ID)", plist);
            // An ID that matches no row returns false rather than throwing.
            return res == 1;
        }

        /// <summary>
        /// Returns the items whose line, workstation and product model all match the given names.
        /// No match gives an empty list.
        /// </summary>
        public List<TestItem> GetList(DbConn PubConn, string ProductLineName, string StationName, string ProductModel)
        {
            return SqlHelper.Visit(ps =>
            {
                ps.Add("@StationName", StationName);
                ps.Add("@ProductModelName", ProductModel);
                // The @ProducLineName spelling must stay the same as in the WHERE clause below, or
                // the parameter will not bind.
                ps.Add("@ProducLineName", ProductLineName);
                // The joins keep an item only if its station belongs to its line in
                // tb_Productline_WorkStation and its model is linked to that station in
                // tb_Workstation_ProductModel. Items whose links were removed drop out of the
                // result.
                string sql = @"
						SELECT   tb_TestItem.ID, tb_TestItem.Line_ID, tb_TestItem.WorkStation_ID, tb_TestItem.ProductModelname_ID, 
										tb_TestItem.name, tb_TestItem.StrValue, tb_TestItem.LimitDn, tb_TestItem.LimitUp, tb_TestItem.Enable, 
										tb_TestItem.Offset, tb_TestItem.describe, tb_TestItem.source, tb_TestItem.rolename, tb_TestItem.CreateTime, 
										tb_TestItem.ParmType, tb_TestItem.ChangeTime
						FROM      tb_ProductLine INNER JOIN
										tb_Productline_WorkStation ON tb_ProductLine.Id = tb_Productline_WorkStation.Line_ID INNER JOIN
										tb_TestItem ON tb_ProductLine.Id = tb_TestItem.Line_ID INNER JOIN
										tb_ProductModel ON tb_TestItem.ProductModelname_ID = tb_ProductModel.ID INNER JOIN
										tb_WorkStation ON tb_Productline_WorkStation.Station_ID = tb_WorkStation.id AND 
										tb_TestItem.WorkStation_ID = tb_WorkStation.id INNER JOIN
										tb_Workstation_ProductModel ON tb_ProductModel.ID = tb_Workstation_ProductModel.Model_ID AND 
										tb_WorkStation.id = tb_Workstation_ProductModel.Station_ID
						WHERE   (tb_ProductLine.Name = @ProducLineName) AND (tb_WorkStation.Name = @StationName) AND 
										(tb_ProductModel.ProductName = @ProductModelName)";
                DataSet ds = new DataSet();
                PubConn.SqlToDataSet(ds, sql, ps.ToParameters());
                List<TestItem> models = new List<TestItem>();
                // Only the first result table is read. Every row is mapped through the overridable
                // CreateModel.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    TestItem model = CreateModel(dr);
                    models.Add(model);
                }
                return models;
            });
        }

        /// <summary>
        /// Deletes the row whose ID is model.ID. It returns true only when exactly one row was
        /// removed.
        /// </summary>
        public bool DeleteTestItem(DbConn PubConn,TestItem model)
        {
            List<ProcedureParameter> plist = new List<ProcedureParameter>();
            plist.Add(new ProcedureParameter("@ID", model.ID));
            string sql = string.Empty;
            if(PubConn.DbType == LTSqlHelper.Db.DbType.SQLite)
            {
                sql = @"
                        PRAGMA foreign_keys=ON;   
                       DELETE FROM tb_TestItem
						WHERE   (ID = @ID)
						";
            }else
            {
                sql = @"
                      DELETE FROM tb_TestItem
						WHERE   (ID = @ID)
						";
            }
            
            int res = PubConn.ExecuteSql(sql, plist);
            if (res == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Each property is set only if its column exists in the row's table, so partial result
        /// sets leave the other properties at their defaults.
        /// </summary>
        public virtual TestItem CreateModel(DataRow dr)
        {
            TestItem model = new TestItem();
            if (dr.Table.Columns.Contains("ID"))
            {
                model.ID = dr["ID"].ToString();
            }
            if (dr.Table.Columns.Contains("name"))
            {
                model.Name = dr["name"].ToString();
            }
            if (dr.Table.Columns.Contains("StrValue"))
            {
                model.StrValue = dr["StrValue"].ToString();
            }
            if (dr.Table.Columns.Contains("LimitDn"))
            {
                // Parsing goes through the string form. A DBNull value gives "" and throws
                // FormatException, and the decimal separator follows the current culture.
                model.LimitDn = Double.Parse(dr["LimitDn"].ToString());
            }
            if (dr.Table.Columns.Contains("LimitUp"))
            {
                model.LimitUp = Double.Parse(dr["LimitUp"].ToString());
            }
            if (dr.Table.Columns.Contains("Enable"))
            {
                // The stored value is read as an integer, and any nonzero value maps to true: 1
                // gives true, 0 gives false. A DBNull value throws here.
                model.Enable = Convert.ToBoolean(Convert.ToInt16(dr["Enable"]));
            }
            if (dr.Table.Columns.Contains("Offset"))
            {
                model.Offset = Double.Parse(dr["Offset"].ToString());
            }
            if (dr.Table.Columns.Contains("source"))
            {
                model.Source = dr["source"].ToString();
            }
            if (dr.Table.Columns.Contains("ParmType"))
            {
                model.TestItemType = dr["ParmType"].ToString();
            }
            return model;
        }
    }
}
