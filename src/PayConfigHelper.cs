/*
 * Reads configuration files through Utils.FileEncrypt.DecryptFile, passing the value of
 * GetSystemInfo.GetMacAddress as its second argument, and maps the resulting XML onto objects.
 * LoadDecryptedXml returns the XML root, GetTrimmedValue reads one child element, GetConfig<T>
 * converts the XML to JSON and then to T, and CopyProperties overlays non-empty public properties
 * from one object onto another.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Common
{
        /// <summary>
        /// 配置文件辅助类
        /// </summary>
        public static class PayConfigHelper
        {
            /// <summary>
            /// 解密/读取支付配置文件
            /// </summary>
            /// <param name="filename">配置文件名，如 PayLogHelper.xml</param>
            /// <returns>XML 根节点</returns>
            public static XElement LoadDecryptedXml(string filename)
            {
                return Utils.FileEncrypt.DecryptFile(filename, GetSystemInfo.GetMacAddress());
            }

            /// <summary>读取并去空白的元素值（不存在返回 null）</summary>
            public static string GetTrimmedValue(XElement root, string elementName)
            {
                if (root == null)
                    return null;
                // A null root, a missing element or a null value all give null; otherwise
                // surrounding whitespace is removed.
                return root.Element(elementName)?.Value?.Trim();
            }

            /// <summary>
            /// 读取配置文件并反序列化为泛型类型 T
            /// - 先 DecryptFile 拿到 XML
            /// - XML → Newtonsoft.Json 转为 JObject
            /// - 处理「属性值是 JSON 字符串 而 T 期望对象」的情况：
            ///   若 JToken.Type == JTokenType.String 且目标属性类型不是 string，
            ///   则尝试 JToken.Parse 成结构化的 JToken 后再 ToObject
            /// </summary>
            public static T GetConfig<T>(string filename) where T : class, new()
            {
                try
                {
                    var root = Utils.FileEncrypt.DecryptFile(filename, GetSystemInfo.GetMacAddress());
                    if (root == null)
                        return null;

                    // The third argument omits the root element, so its children become top-level
                    // JSON properties, and XML text arrives as JSON strings.
                    var obj = JObject.Parse(JsonConvert.SerializeXNode(root, Newtonsoft.Json.Formatting.None, true));

                    // 处理值本身就是 JSON 的字符串属性
                    foreach (var prop in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    {
                        var jprop = obj.Properties().FirstOrDefault(p =>
                            p.Name.Equals(prop.Name, StringComparison.OrdinalIgnoreCase))?.Name;
                        // Example: an element holding {"x":1} that binds to a non-string Opts
                        // property is reparsed into an object. Text that fails to parse stays a
                        // string and is left for ToObject to convert or reject.
                        if (jprop != null &&
                            obj[jprop].Type == JTokenType.String &&
                            prop.PropertyType != typeof(string))
                        {
                            try { obj[jprop] = JToken.Parse(obj[jprop].ToString()); } catch { }
                        }
                    }

                    return obj.ToObject<T>();
                }
                catch (Exception)
                {
                    // Rethrows unchanged, so decode, parse and conversion errors all reach the
                    // caller; only a null root returns null.
                    throw;
                }
            }

        /// <summary>复制非空属性（源写入目标）</summary>
        public static void CopyProperties(object source, object target)
        {
            if (source == null || target == null)
            {
                return;
            }

            var sourceProps = source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var targetProps = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var sProp in sourceProps)
            {
                if (!sProp.CanRead) continue;

                var tProp = targetProps.FirstOrDefault(p => 
                    p.Name.Equals(sProp.Name, StringComparison.OrdinalIgnoreCase));

                // Names match case-insensitively and the target type must accept the source type;
                // e.g. an int source fills an object target property but not a long one.
                if (tProp != null && tProp.CanWrite && tProp.PropertyType.IsAssignableFrom(sProp.PropertyType))
                {
                    var value = sProp.GetValue(source, null);
                    // 字符串属性为空/null 时跳过，避免覆盖目标默认值
                    if (value != null && !(value is string sValue && string.IsNullOrEmpty(sValue)))
                    {
                        tProp.SetValue(target, value, null);
                    }
                }
            }
        }
    }
}
