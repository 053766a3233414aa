/*
 * Builds a new database from the shipped script with one product line and workstation, then adds a
 * product, parameters and a test item through the managers and prints what each lists back. The
 * storage kind is set in ConfigCommon.dateType before each group of managers is created: MySQL,
 * meaning the database behind ConfigCommon.DBConnectString, then XML for a ParameterManager on a
 * file, which a second manager reads back.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using CommonHMI.Framework;
using dalveLix.CommonLibs;
using LTSqlHelper.Db;
using ParameterHelper;
using ParameterHelper.Config;
using ParameterHelper.Dal;

namespace ParameterHelper.Example
{
    /// <summary>
    /// Keeps a product line's parameters and test items in a new SQLite database, and a parameter
    /// file in XML, printing what it reads back.
    /// </summary>
    static class Program
    {
        const string Line = "Line-1";
        const string Station = "Station-1";
        const string Model = "Model-A";

        static void Main()
        {
            // The connection string comes from the shipped ProductionDataBase.ini; each run starts
            // from a new database made from the shipped script.
            string dataSource = (string)new DbConnectionStringBuilder { ConnectionString = ConfigCommon.DBConnectString }["Data Source"];
            // File.Delete does not throw when the file is absent, so a first run with no database
            // gets past this line.
            File.Delete(dataSource);
            string script = File.ReadAllText(Path.Combine(PathHelper.AppPath(), "Config", "ProductionSetting", "DataBase", "ProductionDataBase.sql"));
            // The script and both inserts share this one connection, which SqlHelper disposes when
            // the lambda returns.
            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, c =>
            {
                // The whole script runs in a single ExecuteSql call with no parameters, so its
                // tables exist before the inserts below.
                c.ExecuteSql(script, null);
                tb_ProductLine_Dal lines = new tb_ProductLine_Dal();
                lines.Add(c, Line);
                tb_WorkStation_Dal stations = new tb_WorkStation_Dal();
                // The workstation is added under the line's name, the same Line and Station the
                // managers below carry.
                stations.Add(c, Line, Station);
                Console.WriteLine("Database: {0}, product lines: {1}, workstations: {2}", dataSource, lines.GetCount(c), stations.GetCount(c));
            });

            // The storage kind is shared by every manager in the process.
            ConfigCommon.dateType = SystemSetting.DateStoreType.MySQL;
            ProductManager products = new ProductManager();
            // An empty file name is passed here; only the XML manager further down is given a
            // path.
            ParameterManager parameters = new ParameterManager(string.Empty) { ProductLineName = Line, WorkStationName = Station, ProductModelName = Model };
            TestItemManager testItems = new TestItemManager(string.Empty) { ProductLineName = Line, WorkStationName = Station, ProductModelName = Model };

            // The product is added under the same Line, Station and Model names that the two
            // managers carry.
            products.AddProduct(new Product { Name = Model }, Line, Station);
            foreach (Product product in products.Products)
                Console.WriteLine("Model {0} at {1}/{2}", product.Name, Line, Station);
            parameters.AddParm(new Parameter { Name = "Voltage", ParmValue = "12", Unit = "V", Index = 1 });
            parameters.AddBulkParm(new List<Parameter>
            {
                new Parameter { Name = "Current", ParmValue = "1.5", Unit = "A", Index = 2 },
                new Parameter { Name = "Speed", ParmValue = "3000", Unit = "rpm", Index = 3 }
            });
            foreach (Parameter parameter in parameters.Parameters)
                Console.WriteLine("Parameter {0} = {1} {2}", parameter.Name, parameter.ParmValue, parameter.Unit);
            testItems.AddTestItem(new TestItem { Name = "Output voltage", LimitDn = 11.5, LimitUp = 12.5 });
            foreach (TestItem testItem in testItems.TestItems)
                Console.WriteLine("Test item {0}: {1} to {2}", testItem.Name, testItem.LimitDn, testItem.LimitUp);

            // A parameter file in XML, read back by a new manager.
            ConfigCommon.dateType = SystemSetting.DateStoreType.XML;
            string file = Path.Combine(PathHelper.AppPath(), "Parameters.xml");
            ParameterManager xmlParameters = new ParameterManager(file);
            // Unlike the database, this file is not deleted between runs, so the list is cleared
            // and Timeout is the only parameter saved.
            xmlParameters.Parameters.Clear();
            xmlParameters.AddParm(new Parameter { Name = "Timeout", ParmValue = "30", Unit = "s" });
            xmlParameters.SaveParameters();
            // A second manager on the same file, created while dateType is still XML, shows what
            // SaveParameters wrote rather than the first manager's list.
            foreach (Parameter parameter in new ParameterManager(file).Parameters)
                Console.WriteLine("{0}: {1} = {2} {3}", Path.GetFileName(file), parameter.Name, parameter.ParmValue, parameter.Unit);
        }
    }
}
