using System;

namespace Common
{
    public class Jsonhelper
    {
        public static string JSONTrim(Object custData)
        {

            // Compact JSON without null properties; the replacements also change ": " and ", "
            // inside string values.
            var result = Newtonsoft.Json.JsonConvert.SerializeObject(custData, new Newtonsoft.Json.JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            }).Replace(": ", ":").Replace(", ", ",");

            return result;
        }
    }
}
