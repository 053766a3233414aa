/*
 * Manages the test items of one product line, workstation and product model, storing them in an
 * XML file or in MySQL through tb_TestItem_Dal, as chosen on each call by the shared
 * ConfigCommon.dateType. TestItem is a serializable record with a name, type, value, limits,
 * enable flag and offset. In MySQL mode every change goes through SqlHelper.ExcuteSql and is
 * followed by a reload that replaces the list. In XML mode changes stay in memory until
 * SaveTestItems writes the file. Failures are rethrown as plain exceptions carrying a Chinese
 * label and the caught message.
 */
using CommonHMI.Framework;
using dalveLix.CommonLibs;
using LTSqlHelper.Db;
using ParameterHelper.Config;
using ParameterHelper.Dal;
using System;
using System.Collections.Generic;

namespace ParameterHelper
{

    /// <summary>
    /// A new item defaults to type "NumberTest", enabled, with both limits and the offset at 0 and
    /// an empty StrValue. No code here compares a value with the limits, checks that LimitDn is not
    /// above LimitUp, or applies Offset.
    /// </summary>
    public class TestItem
    {
        //
        // 参数名称
        // 
        private String name = String.Empty;
        public String Name { get => name; set => name = value; }

        //
        // 参数类型确定其在UI上显示的控件
        //
        private String type = "NumberTest";
        public String TestItemType
        {
            get => this.type;
            set
            {
                this.type = value;
            }
        }

        //
        // 参数值
        // 
        private String strValue = String.Empty;
        public String StrValue { get => this.strValue; set => this.strValue = value; }

        //
        // 测试项下限
        //
        private Double limitDn = 0;
        public Double LimitDn { get => this.limitDn; set => this.limitDn = value; }

        //
        // 测试项上限
        //
        private Double limitUp = 0;
        public Double LimitUp { get => this.limitUp; set => this.limitUp = value; }

        //
        // 参数介绍
        // 
        public string Describe { get; set; } = String.Empty;


        //
        // ID
        // 
        public string ID { get; set; } = String.Empty;

        //
        // 来源
        // 
        public String Source
        {
            get; set;
        } = String.Empty;

        //
        // 测试项使能
        // 
        private Boolean enable = true;
        public Boolean Enable
        {
            get => enable;
            set => enable = value;
        }

        //
        // 测试项偏移修正
        // 
        private Double offset = 0;

        public Double Offset { get => offset; set => offset = value; }

        public TestItem()
        { }

    }

    /// <summary>
    /// There is no common scope here: every MySQL call uses all three name properties, which hold
    /// their values at the moment of the call. filePath is read only in XML mode.
    /// </summary>
    public class TestItemManager
    {
        private String filePath = String.Empty;

        public string ProductLineName { get; set; } = String.Empty;
        public string WorkStationName { get; set; } = String.Empty;
        public string ProductModelName { get; set; } = String.Empty;

        /// <summary>
        /// Loads only when the file exists, with the shared dateType in force; a missing file leaves
        /// the list empty.
        /// </summary>
        public TestItemManager(String ItemPath)
        {
            // The path is stored first because both the existence check and LoadTestItems read it.
            filePath = ItemPath;
            if (System.IO.File.Exists(filePath))
            {
                LoadTestItems();
            }
        }

        /// <summary>
        /// MySQL writes and every load reassign this field to a new list, while XML-mode changes
        /// edit it in place, so a list obtained earlier can go stale after a MySQL change.
        /// </summary>
        private List<TestItem> testItems = new List<TestItem>();
        public List<TestItem> TestItems
        {
            get => testItems;
            set => testItems = value;
        }
        //
        // 按名称查找测试项
        // 
        public TestItem Find(String Name)
        {
            TestItem ret;
            try
            {
                // First item whose Name equals the argument under ordinal ==, or null when none
                // matches.
                ret = testItems.Find(item => item.Name == Name);
            }
            catch (Exception e)
            {
                throw new Exception("查找测试项失败:" + e.Message);
            }
            return ret;
        }

        //
        // 添加测试项
        // 
        public void AddTestItem(TestItem testItem)
        {
            try
            {

                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        // Add and reload share one callback; if Add throws, the reload is skipped
                        // and the list keeps its old contents.
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_TestItem_Dal dal = new tb_TestItem_Dal();
                            dal.Add(c, ProductLineName, WorkStationName, ProductModelName, testItem);
                            testItems = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // Stores the caller's object itself; duplicate names are not rejected.
                        testItems.Add(testItem);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("增加测试项失败:" + e.Message);
            }
        }

        //
        // 删除测试项
        // 
        public void DelTestItem(int index)
        {
            // index is a position in the current list. In MySQL mode it picks the item sent to
            // DeleteTestItem before the reload; in XML mode later items shift down by one.
            // Out-of-range values throw ArgumentOutOfRangeException, rethrown with the delete
            // label.
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_TestItem_Dal dal = new tb_TestItem_Dal();
                            dal.DeleteTestItem(c, testItems[index]);
                            testItems = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        testItems.RemoveAt(index);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("删除测试项失败:" + e.Message);
            }
        }

        public void AddBulkTestItem(List<TestItem> parameters)
        {
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_TestItem_Dal dal = new tb_TestItem_Dal();
                            dal.BulkAddTestItem(c, ProductLineName, WorkStationName, ProductModelName, parameters);
                            // Goes through the TestItems property, which only wraps testItems, so
                            // the effect matches assigning the field.
                            TestItems = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // Appends in order; a null list throws ArgumentNullException, which is
                        // rethrown.
                        TestItems.AddRange(parameters);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("增加参数项失败:" + e.Message);
            }
        }
        //
        // 编辑测试项
        // 
        public void EditTestItem(out TestItem oldTestItem, TestItem newTestItem)
        {
            try
            {
                // Assigned first because an out parameter needs a value on every path; the MySQL
                // branch leaves it null.
                oldTestItem = null;
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_TestItem_Dal dal = new tb_TestItem_Dal();
                            dal.Edit(c, newTestItem);
                           testItems = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // The item of the same name is replaced; one edited in place stays.
                        oldTestItem = testItems.Contains(newTestItem) ? newTestItem : Find(newTestItem.Name);
                        // Contains compares by reference, as TestItem does not override Equals.
                        // With no reference or name match, IndexOf(null) is -1 and the indexer
                        // throws, rethrown with the edit label.
                        testItems[testItems.IndexOf(oldTestItem)] = newTestItem;
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("编辑测试项失败:" + e.Message);
            }
        }

        //
        // 保存配置文件
        // 
        public void SaveTestItems()
        {
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        // MySQL changes are already written, so saving has nothing to do.
                        break;

                    case SystemSetting.DateStoreType.XML:
                        Xml_Serializer.serialize_to_xml(filePath, testItems);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("保存测试项失败:" + e.Message);
            }
        }

        //
        //加载配置文件
        // 
        public void LoadTestItems()
        {
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_TestItem_Dal dal = new tb_TestItem_Dal();
                            testItems = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // A missing file returns early and keeps the current list as it is.
                        if (!System.IO.File.Exists(filePath))
                            return;
                        testItems = (List<TestItem>)Xml_Serializer.deserialize_from_xml(filePath, typeof(List<TestItem>));
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("加载测试项失败:" + e.Message);
            }
        }
    }

}
