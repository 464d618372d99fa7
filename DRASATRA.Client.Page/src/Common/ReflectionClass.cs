using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace DRASATRA.Client.Page.Common
{
    /// <summary>
    /// 将 DataTable 的行按列名（不分大小写）映射为实体；没有对应列的属性保持默认值
    /// </summary>
    public class ReflectionClass<T> where T : new()
    {
        public static IList<T> ConverToModel(DataTable dt)
        {
            List<T> list = new List<T>();
            if (dt == null)
            {
                return list;
            }
            foreach (DataRow dr in dt.Rows)
            {
                T model = new T();
                foreach (PropertyInfo pi in typeof(T).GetProperties())
                {
                    if (!pi.CanWrite || !dt.Columns.Contains(pi.Name) || dr[pi.Name] == DBNull.Value)
                    {
                        continue;
                    }
                    object value = dr[pi.Name];
                    Type type = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                    pi.SetValue(model, type == typeof(DateTime) && value is string ? DateTime.Parse((string)value) : Convert.ChangeType(value, type), null);
                }
                list.Add(model);
            }
            return list;
        }
    }
}
