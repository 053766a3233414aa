// Stand-in for OfficeNpoiHelper's OfferHelperExt, an outside library that is not in this
// repository: only the list-to-table conversion that the Dal's bulk inserts call.
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace OfficeNpoiHelper
{
    public static class OfferHelperExt
    {
        /// <summary>
        /// A table with a column for each public readable property of T, named after it, and a row
        /// for each item; null values become DBNull.
        /// </summary>
        public static DataTable ListToDt<T>(this List<T> items)
        {
            DataTable table = new DataTable(typeof(T).Name);
            List<PropertyInfo> properties = new List<PropertyInfo>();
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                properties.Add(property);
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            foreach (T item in items)
            {
                DataRow row = table.NewRow();
                foreach (PropertyInfo property in properties)
                    row[property.Name] = property.GetValue(item, null) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
