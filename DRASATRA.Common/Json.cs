using System;
using Newtonsoft.Json;

namespace DRASATRA.Common
{
    /// <summary>
    /// JSON text to and from objects.
    /// </summary>
    public class Json
    {
        public static string GetJSON<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T ParseFormByJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
