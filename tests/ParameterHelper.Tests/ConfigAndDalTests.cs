/*
 * Checks the connection string setting and the Dal classes directly, with TestDatabase supplying a
 * temporary folder and a fresh database. One test reads the string after clearing it and then
 * after building it from an ini file in that folder. The others count product lines and
 * workstations, and check that parameter and model deletes return true only while matching rows
 * remain.
 */
using System.IO;
using dalveLix.CommonLibs;
using ParameterHelper.Config;
using ParameterHelper.Dal;
using Xunit;

namespace ParameterHelper.Tests
{
    public class ConfigAndDalTests
    {
        [Fact]
        public void ConnectionStringComesFromTheSettingsFile()
        {
            using (TestDatabase folder = new TestDatabase())
            {
                // Once the value is cleared, the test expects the getter to fall back to
                // ProductionDataBase.db in the application folder. This test never opens the
                // database, so dropping TestDatabase's test.db string does no harm before Dispose
                // clears it again.
                ConfigCommon.DBConnectString = null;
                Assert.Equal("Data Source=" + PathHelper.AppPath() + "/ProductionDataBase.db", ConfigCommon.DBConnectString);

                string settings = Path.Combine(folder.Folder, "Config", "ProductionSetting", "DataBase");
                Directory.CreateDirectory(settings);
                // The [Other] section holds a decoy key. The expected result shows that only the
                // [DataBase] section is read, the spaces around '=' are dropped, and {0} is filled
                // with the folder passed to the builder, giving Data Source=<temp folder>/a.db.
                File.WriteAllText(Path.Combine(settings, "ProductionDataBase.ini"), "[Other]\nDBConnectString=x\n[DataBase]\nDBConnectString = Data Source={0}/a.db\n");
                ConfigCommon.DBConnectStringBuilder(folder.Folder);
                Assert.Equal("Data Source=" + folder.Folder + "/a.db", ConfigCommon.DBConnectString);
            }
        }

        [Fact]
        public void ProductLinesAndWorkStationsAreCounted()
        {
            using (new TestDatabase())
            {
                TestDatabase.Run(c =>
                {
                    tb_ProductLine_Dal lines = new tb_ProductLine_Dal();
                    Assert.Equal(0, lines.GetCount(c));
                    Assert.True(lines.Add(c, "L1"));
                    Assert.True(lines.Add(c, "L2"));
                    Assert.Equal(2, lines.GetCount(c));
                    Assert.Equal(1, lines.GetCount(c, "L1"));
                    Assert.Equal(0, lines.GetCount(c, "L3"));
                });
                TestDatabase.AddStation("L1", "S1");
                TestDatabase.Run(c =>
                {
                    // With no name it counts all workstations; with a name, lines of that name.
                    tb_WorkStation_Dal stations = new tb_WorkStation_Dal();
                    Assert.Equal(1, stations.GetCount(c));
                    // L2 has no workstation yet the count is 1, so the named overload counts the
                    // line itself. The unnamed count of 1 above is S1 on L1.
                    Assert.Equal(1, stations.GetCount(c, "L2"));
                });
            }
        }

        [Fact]
        public void DeletesReportOneRowDespiteCascades()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                TestDatabase.AddModel("L1", "S1", "M1");
                ParameterManager parameters = new ParameterManager(string.Empty) { ProductLineName = "L1", WorkStationName = "S1", ProductModelName = "M1" };
                ConfigCommon.dateType = CommonHMI.Framework.SystemSetting.DateStoreType.MySQL;
                parameters.AddParm(new Parameter { Name = "a", ParmValue = "1" });
                parameters.AddParm(new Parameter { Name = "b", ParmValue = "2" });
                parameters.AddParm(new Parameter { Name = "c", ParmValue = "3" });
                TestDatabase.Run(c =>
                {
                    tb_ProductModel_Dal models = new tb_ProductModel_Dal();
                    Product model = models.GetList(c, "L1", "S1")[0];
                    Assert.True(new tb_Product_Parameter_Dal().DeleteParameter(c, parameters.Parameters[0]));
                    // Deleting the same parameter a second time returns false because its row is
                    // gone, so the result reflects rows removed. The manager's list still holds
                    // the parameter, because the Dal call goes around the manager.
                    Assert.False(new tb_Product_Parameter_Dal().DeleteParameter(c, parameters.Parameters[0]));
                    // The batch delete of the model's two other parameters succeeds.
                    Assert.True(new tb_Product_Parameter_Dal().DeleteProductModelParameter(c, "L1", "S1", "M1"));
                    Assert.False(new tb_Product_Parameter_Dal().DeleteProductModelParameter(c, "L1", "S1", "M1"));
                    Assert.True(models.DeleteProduct(c, model));
                    Assert.Empty(models.GetList(c, "L1", "S1"));
                });
            }
        }
    }
}
