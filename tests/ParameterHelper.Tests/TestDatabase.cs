using System;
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
            ConfigCommon.dateType = SystemSetting.DateStoreType.XML;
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
        /// Adds the line (unless it is there), then the workstation and its link through the Dal.
        /// </summary>
        public static void AddStation(string line, string station)
        {
            Run(c =>
            {
                tb_ProductLine_Dal lines = new tb_ProductLine_Dal();
                if (lines.GetCount(c, line) == 0)
                    lines.Add(c, line);
                Assert.True(new tb_WorkStation_Dal().Add(c, line, station));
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
