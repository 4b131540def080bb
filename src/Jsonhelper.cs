using System;

namespace Common
{
    public class Jsonhelper
    {
        public static string JSONTrim(Object custData)
        {

            // Compact JSON without null properties; Formatting.None already leaves no spaces
            // between tokens, and string values are kept as they are.
            return Newtonsoft.Json.JsonConvert.SerializeObject(custData, new Newtonsoft.Json.JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            });
        }
    }
}
