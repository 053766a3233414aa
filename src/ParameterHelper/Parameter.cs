/*
 * Keeps product parameters and product models in memory and stores them either in an XML file or
 * in MySQL, chosen on each call by the shared ConfigCommon.dateType. Parameter and Product are
 * plain serializable records, and ParameterManager and ProductManager each hold one list of them.
 * In MySQL mode every change goes through a DAL object inside SqlHelper.ExcuteSql, and the list is
 * then reloaded from that DAL, so the database decides what the list holds. In XML mode changes
 * touch only the list until SaveParameters or SaveProducts writes the file. Every failure is
 * rethrown as a plain Exception whose message is a Chinese operation label followed by the caught
 * message.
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
    /// One named parameter as held in a ParameterManager list. It has only a public parameterless
    /// constructor, so every value is set through properties after creation, and all string members
    /// start as empty strings rather than null.
    /// </summary>
    [Serializable()]
    public class Parameter
    {
        //
        // 参数名称
        // 
        private String name = String.Empty;
        public String Name { get => name; set => name = value; }

        //
        // 显示名称
        //
        private String showName = String.Empty;
        public String ShowName { get => showName; set => showName = value; }

        /// <summary>
        /// ID, Level and Index are carried as they are; neither ParameterManager nor this class
        /// reads them, and lookups go by Name only.
        /// </summary>
        public string ID { get; set; } = String.Empty;
        public int Level { get; set; } = 0;
        public int Index { get; set; } = 0;


        //
        // 参数类型确定其在UI上显示的控件
        //
        private String type = "string";
        /// <summary>
        /// Defaults to "string" when never set; the setter stores any value, null included, without
        /// checking it.
        /// </summary>
        public String ParmType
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
        private object value = null;
        /// <summary>
        /// Untyped and null until set, so readers must check and cast it themselves.
        /// </summary>
        public object ParmValue { get => this.value; set => this.value = value;}

        //
        // 参数介绍
        // 
        public string Describe { get; set; } = String.Empty;

        //
        // 单位
        // 
        private String unit = String.Empty;
        public String Unit { get => unit; set => unit = value; }

        //
        // 来源
        // 
        private String source = String.Empty;
        public String Source
        {
            get => source;
            set => source = value;
        }

        public Parameter()
        {
        }
    }

    /// <summary>
    /// Holds the parameters of one scope. With isCommonParms true the scope is line plus
    /// workstation through tb_Common_Parameter_Dal; otherwise it is line, workstation and product
    /// model through tb_Product_Parameter_Dal. The three name properties and isCommonParms are read
    /// only in MySQL mode, and each MySQL call builds its DAL call from their values at that
    /// moment.
    /// </summary>
    public class ParameterManager
    {
        /// <summary>
        /// Read only in XML mode, by LoadParameters and SaveParameters.
        /// </summary>
        private String filePath = String.Empty;

        public string ProductLineName { get; set; } = String.Empty;
        public string WorkStationName { get; set; } = String.Empty;
        public string ProductModelName { get; set; } = String.Empty;

        /// <summary>
        /// Read on every MySQL call, so changing it moves all later writes and reloads to the other
        /// DAL and its scope.
        /// </summary>
        public bool isCommonParms { get; set; } = false;

        /// <summary>
        /// Loads with the shared ConfigCommon.dateType in force, which no constructor changes.
        /// </summary>
        public ParameterManager(String ParamFile)
        {
            // Stored before loading because LoadParameters reads it in XML mode.
            filePath = ParamFile;
            // With XML a missing file leaves the list empty.
            LoadParameters();
        }

        /// <summary>
        /// MySQL writes and every load reassign this field to a new list, so a list obtained
        /// earlier from Parameters no longer reflects later MySQL changes. XML-mode Add, Del and
        /// Edit change the same list in place instead.
        /// </summary>
        private List<Parameter> parms = new List<Parameter>();
        public List<Parameter> Parameters
        {
            get => parms;
            set => parms = value;
        }

        //
        // 按名称查找参数
        // 
        public Parameter Find(String Name)
        {
            // Returns the first parameter whose Name equals the argument under ordinal string ==,
            // or null when none matches; with duplicate names, the later ones are never found
            // here.
            Parameter ret;
            try
            {
                ret = parms.Find(item => item.Name == Name);
            }
            catch (Exception e)
            {
                throw new Exception("参数查找失败:" + e.Message);
            }
            return ret;
        }

        //
        // 添加参数项
        // 
        public void AddParm(Parameter parameter)
        {
            try
            {
                
                // A dateType that is neither MySQL nor XML matches no case, so the call does
                // nothing and raises no error; every method in this file behaves this way.
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        if (isCommonParms)
                        {
                            // Add and reload run in the same callback on the same c. If Add
                            // throws, the reload is skipped and parms keeps its previous contents.
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Common_Parameter_Dal dal = new tb_Common_Parameter_Dal();
                                dal.Add(c, ProductLineName, WorkStationName, parameter);
                                parms = dal.GetList(c, ProductLineName, WorkStationName);
                            });
                        }
                        else
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Product_Parameter_Dal dal = new tb_Product_Parameter_Dal();
                                dal.Add(c, ProductLineName, WorkStationName, ProductModelName, parameter);
                                parms = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                            });
                        }
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // The caller's object itself goes into the list, so later changes the
                        // caller makes to it show up here too; no check for a duplicate Name is
                        // made.
                        parms.Add(parameter);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("增加参数项失败:" + e.Message);
            }
        }

        public void AddBulkParm(List<Parameter> parameters)
        {
            // Same flow as AddParm, but the whole list goes to BulkAddParameter in one callback
            // with a single reload afterwards.
            try
            {

                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        if (isCommonParms)
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Common_Parameter_Dal dal = new tb_Common_Parameter_Dal();
                                dal.BulkAddParameter(c, ProductLineName, WorkStationName, parameters);
                                parms = dal.GetList(c, ProductLineName, WorkStationName);
                            });
                        }
                        else
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Product_Parameter_Dal dal = new tb_Product_Parameter_Dal();
                                dal.BulkAddParameter(c, ProductLineName, WorkStationName, ProductModelName, parameters);
                                parms = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                            });
                        }
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // Appends in the given order; an empty list changes nothing, and a null
                        // list throws ArgumentNullException, which is rethrown with the add label.
                        parms.AddRange(parameters);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("增加参数项失败:" + e.Message);
            }
        }
        //
        // 删除项目
        // 
        public void DelParm(int index)
        {
            // index is a position in the current parms list, so it must come from the list the
            // caller is showing. In MySQL mode parms[index] is read to tell the DAL which row to
            // delete, so an invalid index fails before the database is touched.
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        if(isCommonParms)
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Common_Parameter_Dal dal = new tb_Common_Parameter_Dal();
                                dal.DeleteParameter(c, parms[index]);
                                parms = dal.GetList(c, ProductLineName, WorkStationName);
                            });
                        }
                        else
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Product_Parameter_Dal dal = new tb_Product_Parameter_Dal();
                                dal.DeleteParameter(c, parms[index]);
                                parms = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                            });
                        }
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // Later entries shift down: with three entries and index 1, the entry at
                        // index 2 moves to index 1. An index below 0 or not less than Count throws
                        // ArgumentOutOfRangeException, rethrown with the delete label.
                        parms.RemoveAt(index);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("删除参数项失败:" + e.Message);
            }
        }

        public void DelProductModelParm(String ProductName)
        {
            // Asks DeleteProductModelParameter to remove the product parameters of the model named
            // ProductName for the current line and workstation. The list is then reloaded for
            // ProductModelName, which need not be the same model.
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        // The common-parameter DAL is not keyed by model, so in that scope the
                        // call returns without touching the database.
                        if (isCommonParms) return;

                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_Product_Parameter_Dal dal = new tb_Product_Parameter_Dal();
                            dal.DeleteProductModelParameter(c, ProductLineName, WorkStationName, ProductName);
                            parms = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                        });
                        break;

                    // XML mode leaves both the list and the file untouched.
                    case SystemSetting.DateStoreType.XML:
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("删除参数项失败:" + e.Message);
            }
        }

        //
        // 编辑项目
        // 
        public void EditParm(out Parameter oldParameter, Parameter newParameter)
        {
            try
            {
                // An out parameter must be assigned on every path, hence the null first. The MySQL
                // branches leave it null, so callers get back the replaced object only in XML
                // mode.
                oldParameter = null;
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        if (isCommonParms)
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Common_Parameter_Dal dal = new tb_Common_Parameter_Dal();
                                // The DAL's Edit receives only newParameter, so how it picks the
                                // row to change depends on that object's own values.
                                dal.Edit(c, newParameter);
                                parms = dal.GetList(c, ProductLineName, WorkStationName);
                            });
                        }
                        else
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Product_Parameter_Dal dal = new tb_Product_Parameter_Dal();
                                dal.Edit(c, newParameter);
                                parms = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                            });
                        }
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // The parameter of the same name is replaced; one edited in place stays.
                        oldParameter = parms.Contains(newParameter) ? newParameter : Find(newParameter.Name);
                        // Contains compares by reference because Parameter does not override
                        // Equals. If newParameter is not in the list and no name matches, Find
                        // returns null, IndexOf gives -1 and the indexer throws
                        // ArgumentOutOfRangeException, which is rethrown with the edit label.
                        parms[parms.IndexOf(oldParameter)] = newParameter;
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("编辑参数项失败:" + e.Message);
            }
        }

        //
        // 保存参数项
        // 
        public void SaveParameters()
        {
            try
            {

                switch (ConfigCommon.dateType)
                {
                    // Nothing to save here, because every MySQL change was already written when it
                    // was made.
                    case SystemSetting.DateStoreType.MySQL:
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // The whole current list, including entries added by callers through the
                        // Parameters setter, is written to filePath.
                        Xml_Serializer.serialize_to_xml(filePath, parms);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("保存参数项失败:" + e.Message);
            }
        }

        //
        // 加载配置文件
        // 
        public void LoadParameters()
        {
            // Each branch replaces parms as a whole instead of merging into it.
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        if (isCommonParms)
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Common_Parameter_Dal dal = new tb_Common_Parameter_Dal();
                                parms = dal.GetList(c, ProductLineName, WorkStationName);
                            });
                        }
                        else
                        {
                            SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                            {
                                tb_Product_Parameter_Dal dal = new tb_Product_Parameter_Dal();
                                parms = dal.GetList(c, ProductLineName, WorkStationName, ProductModelName);
                            });
                        }
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // A missing file returns early and keeps whatever the list held, which is
                        // the empty initial list only when called from the constructor.
                        if (!System.IO.File.Exists(filePath))
                            return;
                        // The cast requires the deserialized object to be a List<Parameter>; any
                        // other type throws InvalidCastException, rethrown with the load label.
                        parms = (List<Parameter>)Xml_Serializer.deserialize_from_xml(filePath, typeof(List<Parameter>));
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("加载参数项失败:" + e.Message);
            }
        }
    }

    /// <summary>
    /// Product model record with only ID and Name; ProductManager keeps a list of these.
    /// </summary>
    [Serializable()]
    public class Product
    {
        private String name = String.Empty;

        public string ID { get; set; } = String.Empty;
        public Product() { }
        public String Name
        {
            get => name;
            set => name = value;
        }
    }

    /// <summary>
    /// Unlike ParameterManager it stores no scope. Each MySQL call takes line and workstation as
    /// optional arguments, defaulting to null, and passes them straight to tb_ProductModel_Dal, so
    /// callers must pass the same pair every time to stay in one scope. Neither constructor loads,
    /// so Products stays empty until LoadProducts runs.
    /// </summary>
    public class ProductManager
    {
        /// <summary>
        /// Relative path, resolved against the process working directory when loading or saving;
        /// used only in XML mode.
        /// </summary>
        private String settingFile = ".\\Config\\ProductionSetting\\product.setting";
        private List<Product> products = new List<Product>();

        public ProductManager()
        {
        }

        public ProductManager(String ProductFile)
        {
            settingFile = ProductFile;
        }

        public List<Product> Products
        {
            get => products;
            set => products = value;
        }

        //
        // 添加型号
        // 
        public void AddProduct(Product ProductModelName, String ProductLineName = null, String WorkStationName = null)
        {
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_ProductModel_Dal dal = new tb_ProductModel_Dal();
                            // Only the Product's Name reaches the database, not its ID; the
                            // reloaded list then replaces products.
                            dal.Add(c, ProductLineName, ProductModelName.Name, WorkStationName);
                            products = dal.GetList(c, ProductLineName, WorkStationName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // Stores the caller's object itself, with no duplicate-name check.
                        products.Add(ProductModelName);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("增加产品型号失败:" + e.Message);
            }
        }

        //
        // 删除型号
        // 
        public void DelProduct(int index, String ProductLineName = null, String WorkStationName = null)
        {
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_ProductModel_Dal dal = new tb_ProductModel_Dal();
                            // products[index] is read before the delete, so an invalid index
                            // throws before any database change, with the same shifting and range
                            // rules as DelParm.
                            dal.DeleteProduct(c, products[index]);
                            products = dal.GetList(c, ProductLineName, WorkStationName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        products.RemoveAt(index);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("删除产品型号失败:" + e.Message);
            }
        }

        //
        // 编辑型号
        // 
        public void EditTestItem(Product oldProduct, Product newProduct, Action action, String ProductLineName = null, String WorkStationName = null)
        {
            // In MySQL mode only newProduct is sent to the DAL's Edit and action is not run. In
            // XML mode the caller's action makes the change and products is not touched here, so
            // SaveProducts is still needed to write the file. A null action throws
            // NullReferenceException, rethrown with the edit label.
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_ProductModel_Dal dal = new tb_ProductModel_Dal();
                            dal.Edit(c, newProduct);
                            products = dal.GetList(c, ProductLineName, WorkStationName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        action.Invoke();
                        oldProduct = newProduct;
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("编辑测试项失败:" + e.Message);
            }
        }

        //
        // 加载配置文件
        // 
        public void LoadProducts(String ProductLineName = null, String WorkStationName = null)
        {
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        SqlHelper.ExcuteSql(ConfigCommon.DBConnectString, (c) =>
                        {
                            tb_ProductModel_Dal dal = new tb_ProductModel_Dal();
                            products = dal.GetList(c, ProductLineName, WorkStationName);
                        });
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // A missing file leaves the current list unchanged instead of clearing it.
                        if (System.IO.File.Exists(settingFile))
                        {
                            products = (List<Product>)Xml_Serializer.deserialize_from_xml(settingFile, typeof(List<Product>));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("加载产品型号失败:" + e.Message);
            }
            return;
        }

        //
        // 保存
        // 
        public void SaveProducts()
        {
            try
            {
                switch (ConfigCommon.dateType)
                {
                    case SystemSetting.DateStoreType.MySQL:
                        // MySQL changes are written when made, so saving has nothing to do.
                        break;

                    case SystemSetting.DateStoreType.XML:
                        // The whole in-memory list is written to settingFile.
                        Xml_Serializer.serialize_to_xml(settingFile, products);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("保存产品型号失败:" + e.Message);
            }
        }
    }

}
