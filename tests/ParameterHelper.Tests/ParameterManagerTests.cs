/*
 * Exercises ParameterManager against both stores. It uses an XML file while the storage type stays
 * at the XML value TestDatabase sets, and the SQLite test database once InDatabase switches it.
 * The tests add, bulk-add, edit, delete and reload parameters, then compare sorted name=value
 * strings, so list order does not matter. The database tests also check that parameters stay with
 * their line, station and model, and that common parameters are kept apart from model ones.
 */
using System.Collections.Generic;
using System.Linq;
using CommonHMI.Framework;
using ParameterHelper.Config;
using Xunit;

namespace ParameterHelper.Tests
{
    public class ParameterManagerTests
    {
        /// <summary>
        /// A manager made after the process chose the database, as a caller configured for it does.
        /// </summary>
        static ParameterManager InDatabase(string line, string station, string model, bool common)
        {
            // The TestDatabase constructor has just reset the type to XML, so it is switched here
            // before the manager is constructed.
            ConfigCommon.dateType = SystemSetting.DateStoreType.MySQL;
            return new ParameterManager(string.Empty) { ProductLineName = line, WorkStationName = station, ProductModelName = model, isCommonParms = common };
        }

        static string Names(ParameterManager manager)
        {
            // Sorting makes the comparison independent of order. A parameter with a null ParmValue
            // concatenates as empty, so a with no value gives "a=", as in the check after the bulk
            // add.
            return string.Join(",", manager.Parameters.Select(p => p.Name + "=" + p.ParmValue).OrderBy(n => n));
        }

        [Fact]
        public void XmlFileKeepsWhatTheListHeld()
        {
            using (TestDatabase folder = new TestDatabase())
            {
                string file = folder.File("parameters.xml");
                // The file does not exist yet, and the test expects an empty list rather than an
                // error.
                ParameterManager manager = new ParameterManager(file);
                Assert.Empty(manager.Parameters);
                manager.AddParm(new Parameter { Name = "a", ParmValue = "1", Unit = "V" });
                manager.AddBulkParm(new List<Parameter> { new Parameter { Name = "b", ParmValue = "2" }, new Parameter { Name = "c", ParmValue = "3" } });
                Parameter original = manager.Find("b");
                Parameter old;
                // EditParm matches by Name, puts the new object in the list and hands back the
                // instance it replaced, which Assert.Same confirms is the one Find returned.
                manager.EditParm(out old, new Parameter { Name = "b", ParmValue = "20" });
                Assert.Same(original, old);
                // Index 2 is c: a was added first and the bulk add then gave b and c, and
                // Find("c") returning null confirms it.
                manager.DelParm(2);
                Assert.Null(manager.Find("c"));
                manager.SaveParameters();

                // Constructing from the saved file is enough to read it back, with no
                // LoadParameters call, and Unit survives the round trip.
                ParameterManager reread = new ParameterManager(file);
                Assert.Equal("a=1,b=20", Names(reread));
                Assert.Equal("V", reread.Find("a").Unit);
            }
        }

        [Fact]
        public void ModelParametersInDatabase()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                TestDatabase.AddModel("L1", "S1", "M1");
                ParameterManager manager = InDatabase("L1", "S1", "M1", false);
                manager.LoadParameters();
                Assert.Empty(manager.Parameters);

                // A parameter may be added before it has a value.
                manager.AddParm(new Parameter { Name = "a", Index = 4, Level = 2 });
                manager.AddBulkParm(new List<Parameter> { new Parameter { Name = "b", ParmValue = "2", Index = 5, Level = 3 }, new Parameter { Name = "c", ParmValue = "3" } });
                Assert.Equal("a=,b=2,c=3", Names(manager));
                Assert.Equal(4, manager.Find("a").Index);
                Assert.Equal(3, manager.Find("b").Level);

                // The found object is changed in place before EditParm is called, so the call has
                // to persist the change; Index 4 still reads back afterwards.
                Parameter edited = manager.Find("a");
                edited.ParmValue = "10";
                Parameter old;
                manager.EditParm(out old, edited);
                manager.DelParm(manager.Parameters.FindIndex(p => p.Name == "c"));
                Assert.Equal("a=10,b=2", Names(manager));
                Assert.Equal(4, manager.Find("a").Index);

                // Removing M1's parameters through this M1 manager empties both its list and the
                // tb_Product_Parameter table.
                manager.DelProductModelParm("M1");
                Assert.Empty(manager.Parameters);
                Assert.Equal(0, TestDatabase.Scalar<int>("SELECT COUNT(*) FROM tb_Product_Parameter"));
            }
        }

        [Fact]
        public void CommonParametersInDatabase()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                ParameterManager manager = InDatabase("L1", "S1", null, true);
                manager.AddParm(new Parameter { Name = "a", ParmValue = "1" });
                manager.AddBulkParm(new List<Parameter> { new Parameter { Name = "b", ParmValue = "2" }, new Parameter { Name = "c", ParmValue = "3" } });
                Parameter edited = manager.Find("b");
                edited.ParmValue = "20";
                Parameter old;
                // Reading b=20 after the LoadParameters below shows the edit reached the database
                // and not only the shared object.
                manager.EditParm(out old, edited);
                manager.DelParm(manager.Parameters.FindIndex(p => p.Name == "a"));
                Assert.Equal("b=20,c=3", Names(manager));

                // Common parameters are never model parameters.
                manager.DelProductModelParm("M1");
                manager.LoadParameters();
                Assert.Equal("b=20,c=3", Names(manager));
            }
        }

        [Fact]
        public void ParametersStayWithTheirLineStationAndModel()
        {
            using (new TestDatabase())
            {
                TestDatabase.AddStation("L1", "S1");
                TestDatabase.AddStation("L2", "S1");
                TestDatabase.AddModel("L1", "S1", "M1");
                TestDatabase.AddModel("L1", "S1", "M2");
                // m1 and m2 share a line and station but differ by model; common1 and common2 both
                // use station name S1 but on different lines.
                ParameterManager m1 = InDatabase("L1", "S1", "M1", false);
                ParameterManager m2 = InDatabase("L1", "S1", "M2", false);
                ParameterManager common1 = InDatabase("L1", "S1", null, true);
                ParameterManager common2 = InDatabase("L2", "S1", null, true);
                m1.AddParm(new Parameter { Name = "a", ParmValue = "1" });
                m2.AddBulkParm(new List<Parameter> { new Parameter { Name = "b", ParmValue = "2" } });
                common1.AddParm(new Parameter { Name = "c", ParmValue = "3" });
                common2.AddBulkParm(new List<Parameter> { new Parameter { Name = "d", ParmValue = "4" } });

                // DelProductModelParm removes the named model's parameters and reloads the manager's own.
                m2.DelProductModelParm("M1");
                Assert.Equal("b=2", Names(m2));
                // m2's call did not touch m1's list, so reloading is what shows that a is gone
                // from the database.
                m1.LoadParameters();
                Assert.Empty(m1.Parameters);

                common1.LoadParameters();
                common2.LoadParameters();
                // Each common manager reloads only its own line's parameter, even though both
                // stations are named S1.
                Assert.Equal("c=3", Names(common1));
                Assert.Equal("d=4", Names(common2));
            }
        }
    }
}
