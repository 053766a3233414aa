/*
 * Tests ProductManager and TestItemManager against the XML file store and the SQLite test
 * database. Products are loaded and changed per line and station, while test items belong to a
 * line, station and model. Further tests check two things: adding a model at a station that was
 * never linked throws and leaves no model row, and deleting a model clears its parameters and test
 * items while other models' links stay. Results are compared as sorted, comma-joined names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonHMI.Framework;
using ParameterHelper.Config;
using Xunit;

namespace ParameterHelper.Tests
{
    public class ProductAndTestItemTests
    {
        static string Names(IEnumerable<string> names)
        {
            // Sorting lets the assertions ignore the order the managers return.
            return string.Join(",", names.OrderBy(n => n));
        }

        [Fact]
        public void ProductsInXml()
        {
            using (TestDatabase folder = new TestDatabase())
            {
                string file = folder.File("product.setting");
                ProductManager manager = new ProductManager(file);
                // LoadProducts is called explicitly after construction; on a file not yet written
                // the list comes back empty.
                manager.LoadProducts();
                Assert.Empty(manager.Products);
                manager.AddProduct(new Product { Name = "M1" });
                manager.AddProduct(new Product { Name = "M2" });
                manager.SaveProducts();

                ProductManager reread = new ProductManager(file);
                reread.LoadProducts();
                // Index 0 is M1, the first product saved, so only M2 remains in the list.
                reread.DelProduct(0);
                Assert.Equal("M2", Names(reread.Products.Select(p => p.Name)));
            }
        }

        [Fact]
        public void ProductsInDatabase()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                TestDatabase.AddStation("L1", "S2");
                ProductManager manager = new ProductManager();
                // The manager is built while TestDatabase's XML setting is in force, and the type
                // is switched only afterwards, before any product call.
                ConfigCommon.dateType = SystemSetting.DateStoreType.MySQL;
                manager.AddProduct(new Product { Name = "M1" }, "L1", "S1");
                manager.AddProduct(new Product { Name = "M2" }, "L1", "S1");
                manager.AddProduct(new Product { Name = "M3" }, "L1", "S2");
                manager.LoadProducts("L1", "S1");
                Assert.Equal("M1,M2", Names(manager.Products.Select(p => p.Name)));

                Product renamed = manager.Products.First(p => p.Name == "M1");
                // Here EditTestItem renames a product: the replacement carries the same ID, and
                // afterwards the list holds M1b in place of M1.
                manager.EditTestItem(renamed, new Product { ID = renamed.ID, Name = "M1b" }, null, "L1", "S1");
                Assert.Equal("M1b,M2", Names(manager.Products.Select(p => p.Name)));

                manager.DelProduct(manager.Products.FindIndex(p => p.Name == "M2"), "L1", "S1");
                Assert.Equal("M1b", Names(manager.Products.Select(p => p.Name)));
                // Reloading for S2 gives that station's products, so M3, added through S2, appears
                // alone.
                manager.LoadProducts("L1", "S2");
                Assert.Equal("M3", Names(manager.Products.Select(p => p.Name)));
            }
        }

        [Fact]
        public void ModelAtAnUnlinkedStationIsNotKept()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                ProductManager manager = new ProductManager();
                ConfigCommon.dateType = SystemSetting.DateStoreType.MySQL;
                // S9 was never added, so the model has no workstation to link to. Assert.Throws
                // requires exactly Exception, not a subclass.
                Exception error = Assert.Throws<Exception>(() => manager.AddProduct(new Product { Name = "M1" }, "L1", "S9"));
                Assert.StartsWith("增加产品型号失败:", error.Message);
                // No model row remains, so the failed add did not leave its model insert behind.
                Assert.Equal(0, TestDatabase.Scalar<int>("SELECT COUNT(*) FROM tb_ProductModel"));
            }
        }

        [Fact]
        public void DeletingAModelRemovesItsParametersAndTestItems()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                TestDatabase.AddModel("L1", "S1", "M1");
                TestDatabase.AddModel("L1", "S1", "M2");
                ParameterManager parameters = new ParameterManager(string.Empty) { ProductLineName = "L1", WorkStationName = "S1", ProductModelName = "M1" };
                TestItemManager testItems = new TestItemManager(string.Empty) { ProductLineName = "L1", WorkStationName = "S1", ProductModelName = "M1" };
                ProductManager products = new ProductManager();
                ConfigCommon.dateType = SystemSetting.DateStoreType.MySQL;
                parameters.AddParm(new Parameter { Name = "a", ParmValue = "1" });
                testItems.AddTestItem(new TestItem { Name = "t" });
                // Loading fills the list that DelProduct indexes into, with both M1 and M2 in it.
                products.LoadProducts("L1", "S1");

                // Deleting M1 by list index removes its parameter and test item rows as well. The
                // one tb_Workstation_ProductModel row left is M2's link to S1.
                products.DelProduct(products.Products.FindIndex(p => p.Name == "M1"), "L1", "S1");
                Assert.Equal(0, TestDatabase.Scalar<int>("SELECT COUNT(*) FROM tb_Product_Parameter"));
                Assert.Equal(0, TestDatabase.Scalar<int>("SELECT COUNT(*) FROM tb_TestItem"));
                Assert.Equal(1, TestDatabase.Scalar<int>("SELECT COUNT(*) FROM tb_Workstation_ProductModel"));
            }
        }

        [Fact]
        public void TestItemsInXml()
        {
            using (TestDatabase folder = new TestDatabase())
            {
                string file = folder.File("testitems.xml");
                TestItemManager manager = new TestItemManager(file);
                manager.AddTestItem(new TestItem { Name = "a", LimitDn = 1, LimitUp = 2 });
                // b's Enable of false is checked again after the reread, which shows that a false
                // flag is written to the file.
                manager.AddBulkTestItem(new List<TestItem> { new TestItem { Name = "b", Enable = false }, new TestItem { Name = "c" } });
                TestItem original = manager.Find("a");
                TestItem old;
                // As with EditParm, the match is by Name and the replaced instance comes back;
                // LimitUp goes from 2 to 5.
                manager.EditTestItem(out old, new TestItem { Name = "a", LimitDn = 1, LimitUp = 5 });
                Assert.Same(original, old);
                // Index 2 is c, the last of the three items added, so only a and b are saved.
                manager.DelTestItem(2);
                manager.SaveTestItems();

                TestItemManager reread = new TestItemManager(file);
                Assert.Equal("a,b", Names(reread.TestItems.Select(t => t.Name)));
                Assert.Equal(5, reread.Find("a").LimitUp);
                Assert.False(reread.Find("b").Enable);
            }
        }

        [Fact]
        public void TestItemsInDatabase()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                TestDatabase.AddModel("L1", "S1", "M1");
                TestDatabase.AddModel("L1", "S1", "M2");
                TestItemManager manager = new TestItemManager(string.Empty) { ProductLineName = "L1", WorkStationName = "S1", ProductModelName = "M1" };
                TestItemManager other = new TestItemManager(string.Empty) { ProductLineName = "L1", WorkStationName = "S1", ProductModelName = "M2" };
                ConfigCommon.dateType = SystemSetting.DateStoreType.MySQL;
                manager.LoadTestItems();
                Assert.Empty(manager.TestItems);
                // The fractional limits and offset check that double values survive the database
                // round trip; Find reads 2.5 straight after the add.
                manager.AddTestItem(new TestItem { Name = "a", StrValue = "x", LimitDn = 1.5, LimitUp = 2.5, Offset = 0.1 });
                manager.AddBulkTestItem(new List<TestItem> { new TestItem { Name = "b", Enable = false }, new TestItem { Name = "c", TestItemType = "StringTest" } });
                other.AddTestItem(new TestItem { Name = "d" });

                TestItem edited = manager.Find("a");
                Assert.Equal(2.5, edited.LimitUp);
                // The change is made on the found object itself, and EditTestItem then stores it;
                // the reload below reads 3 back.
                edited.LimitUp = 3;
                TestItem old;
                manager.EditTestItem(out old, edited);
                manager.DelTestItem(manager.TestItems.FindIndex(t => t.Name == "b"));
                manager.SaveTestItems();
                // Reloading after the save means the checks below read what the store holds for
                // M1.
                manager.LoadTestItems();

                Assert.Equal("a,c", Names(manager.TestItems.Select(t => t.Name)));
                Assert.Equal(3, manager.Find("a").LimitUp);
                Assert.Equal(0.1, manager.Find("a").Offset);
                Assert.Equal("StringTest", manager.Find("c").TestItemType);
                // other was never loaded; its list holds d from its own AddTestItem and none of
                // M1's items.
                Assert.Equal("d", Names(other.TestItems.Select(t => t.Name)));
            }
        }
    }
}
