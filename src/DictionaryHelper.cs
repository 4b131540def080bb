/*
 * Turns an object's public properties into a name-to-value dictionary by reflecting on its runtime
 * type. One flag drops values that are not simple types; the other drops entries whose text form
 * is empty. A null object gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Common
{
    public static class DictionaryHelper
    {
        public static Dictionary<string, object> GetDictionary<T>(T obj, bool hasNullVal = true, bool includeComplexTypes = true)
        {
            var result = new Dictionary<string, object>();

            if (obj != null)
            {
                // 获取对象的所有属性
                PropertyInfo[] properties = obj.GetType().GetProperties();

                // 遍历每个属性，将其名称和值存入字典
                foreach (PropertyInfo property in properties)
                {
                    object value = property.GetValue(obj);

                    // Null property values are skipped in both branches, so the dictionary never
                    // holds a null value.
                    if (includeComplexTypes)
                    {
                        // 对于复杂类型的值，直接添加到字典中
                        if (value != null)
                        {
                            result[property.Name] = value;
                        }
                    }
                    else
                    {
                        // 对于非复杂类型的值，进行类型判断处理
                        if (value != null)
                        {
                            // 对于基本类型的值，直接添加到字典中
                            if (value.GetType().IsPrimitive || value is string || value is decimal || value is DateTime)
                            {
                                result[property.Name] = value;
                            }
                        }
                    }
                }
            }

            if (!hasNullVal)
            {
                // Nulls are already excluded above, so in effect this removes entries whose
                // ToString() is empty, such as an empty string property.
                result = result.Where(x => x.Value != null && !string.IsNullOrEmpty(x.Value.ToString())).ToDictionary(x => x.Key, x => x.Value);
            }

            return result;
        }

    }
}
