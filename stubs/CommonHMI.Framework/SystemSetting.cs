// Stand-in for CommonHMI.Framework's SystemSetting, an outside library that is not in this
// repository: only the storage kinds that ParameterHelper switches on.
namespace CommonHMI.Framework
{
    public class SystemSetting
    {
        /// <summary>
        /// Where the managers keep their data: MySQL means the database behind
        /// ConfigCommon.DBConnectString, XML means a file.
        /// </summary>
        public enum DateStoreType
        {
            MySQL,
            XML
        }
    }
}
