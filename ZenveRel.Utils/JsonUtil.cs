/*
 * Wraps Newtonsoft.Json with a fixed "yyyy-MM-dd HH:mm:ss" date format in both directions. When
 * allowCircularRef is set, each call builds new settings that skip reference loops instead of
 * using the shared options.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenveRel.Utils
{
    public static class JsonUtil
    {
        /// <summary>
        /// Shared by calls that leave allowCircularRef false. These settings keep Newtonsoft's
        /// default loop handling, so serializing a self-referencing object with them throws a
        /// JsonSerializationException.
        /// </summary>
        private static JsonSerializerSettings options = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd HH:mm:ss"
        };
        public static string ToJson(this object obj, bool allowCircularRef = false)
        {
            string result = "{}";
            if (allowCircularRef)
            {
                var settings = new JsonSerializerSettings
                {
                    ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
                    DateFormatString = "yyyy-MM-dd HH:mm:ss",
                };
                result = JsonConvert.SerializeObject(obj, settings);
            }
            else
            {
                result = JsonConvert.SerializeObject(obj, options);
            }

            return result;
        }

        public static T JsonToObj<T>(this string json, bool allowCircularRef = false)
        {
            T result = default(T);
            if (allowCircularRef)
            { 
                var settings = new JsonSerializerSettings
                {
                    ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
                    DateFormatString = "yyyy-MM-dd HH:mm:ss",
                };
                // Reading the JSON text "null" returns default(T).
                result = JsonConvert.DeserializeObject<T>(json, settings);
            }
            else
            { 
                result = JsonConvert.DeserializeObject<T>(json, options);
            }

            return result;
        }
    }
}
