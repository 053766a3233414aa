using System;
using System.Collections.Generic;
using System.IO;
using CommonHMI.Framework;
using dalveLix.CommonLibs;
using LTSqlHelper.Db;
using ParameterHelper.Config;
using ParameterHelper.Dal;
using Xunit;

// The managers share ConfigCommon's static storage settings, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ParameterHelper.Tests
{
    /// <summary>
    /// A temporary folder with a new SQLite database made from the shipped script, which
    /// ConfigCommon.DBConnectString points at.
    /// </summary>
    public class TestDatabase : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ParameterHelper.Tests." + Guid.NewGuid().ToString("N"));

        public TestDatabase()
        {
            Directory.CreateDirectory(Folder);
            ConfigCommon.DBConnectString = "Data Source=" + Path.Combine(Folder, "test.db");
            string script = System.IO.File.ReadAllText(Path.Combine(PathHelper.AppPath(), "Config", "ProductionSetting", "DataBase", "ProductionDataBase.sql"));
            Run(c => c.ExecuteSql(script, null));
        }

        public string File(string name)
        {
            return Path.Combine(Folder, name);
        }

        public static void Run(Action<DbConn> action)
        {
            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, action);
        }

        public static T Scalar<T>(string sql)
        {
            T result = default(T);
            Run(c => result = (T)Convert.ChangeType(c.ExecuteScalar(sql, null), typeof(T)));
            return result;
        }

        /// <summary>
        /// Adds the line (unless it is there), a workstation and their link.
        /// </summary>
        public static void AddStation(string line, string station)
        {
            Run(c =>
            {
                tb_ProductLine_Dal lines = new tb_ProductLine_Dal();
                if (lines.GetCount(c, line) == 0)
                    lines.Add(c, line);
                string id = Guid.NewGuid().ToString("N");
                c.ExecuteSql("INSERT INTO tb_WorkStation (id, Name) VALUES (@ID, @Name)", new List<ProcedureParameter> { new ProcedureParameter("@ID", id), new ProcedureParameter("@Name", station) });
                c.ExecuteSql("INSERT INTO tb_Productline_WorkStation (Line_ID, Station_ID) SELECT Id, @ID FROM tb_ProductLine WHERE Name = @Name", new List<ProcedureParameter> { new ProcedureParameter("@ID", id), new ProcedureParameter("@Name", line) });
            });
        }

        /// <summary>
        /// Adds a model at the station through ProductManager, as a caller does.
        /// </summary>
        public static void AddModel(string line, string station, string model)
        {
            ProductManager products = new ProductManager();
            ConfigCommon.dateType = SystemSetting.DateStoreType.MySQL;
            products.AddProduct(new Product { Name = model }, line, station);
        }

        public void Dispose()
        {
            ConfigCommon.DBConnectString = null;
            Directory.Delete(Folder, true);
        }
    }
}
