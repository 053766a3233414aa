/*
 * Builds a database connection string from a setting stored in an INI file under the application's
 * root path. The string is built on first read of DBConnectString unless it has already been
 * assigned. The storage type property defaults to XML.
 */
using System;
using System.IO;
using CommonHMI.Framework;
using dalveLix.CommonLibs;

namespace ParameterHelper.Config
{
    [Serializable]
    public class ConfigCommon
    {
        private static string dBConnectString = null;

        public static string DBConnectString
        {
            get
            {
                // Builds lazily on first read; a value assigned through the setter is returned as
                // is and skips the INI read.
                if (dBConnectString == null)
                    DBConnectStringBuilder();
                return dBConnectString;
            }
            set { dBConnectString = value; }
        }

        /// <summary>
        /// 更新数据库连接字符串
        /// </summary>
        public static void DBConnectStringBuilder(string LThmiRootPath = null)
        {
            if (LThmiRootPath == null)
                LThmiRootPath = PathHelper.AppPath();
            IniHelper settingsIniManager = new IniHelper(Path.Combine(LThmiRootPath, settingPath));
            string res = settingsIniManager.Read("DataBase", "DBConnectString");
            // Each {0} in the INI value becomes the root path, so a value of "Data Source={0}\db"
            // yields a path under the application folder.
            dBConnectString = string.Format(res, LThmiRootPath);
        }

        public static SystemSetting.DateStoreType dateType { get; set; } = SystemSetting.DateStoreType.XML;

        const string settingPath = @"Config\ProductionSetting\DataBase\ProductionDataBase.ini";
    }
}
