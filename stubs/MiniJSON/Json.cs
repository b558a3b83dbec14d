// Stand-in for MiniJSON's Json (MiniJSON): parses with Newtonsoft.Json into MiniJSON's plain values (string, long, double, bool, null, List<object>, Dictionary<string, object>).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return Plain(JsonConvert.DeserializeObject<JToken>(json, settings));
        }

        private static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a: return a.Select(Plain).ToList();
                case JValue v: return v.Value;
                default: return null;
            }
        }
    }
}
