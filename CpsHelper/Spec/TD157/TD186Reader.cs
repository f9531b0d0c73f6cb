/*
 * Reads settings for the TD157 spec. The public method hands back the shared TD157Cps.TD157_Table
 * hashtable. The private helpers read an integer or a raw string from a configuration section, or
 * pick one key's value out of a JSON array. The helpers share no state and can be called in any
 * order.
 */
using BlazorComponent;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;

namespace CpsHelper.Spec.TD157
{
    public class TD186Reader
    {
        /// <summary>
        /// 解析 TD157Cps
        /// </summary>
        public static Hashtable ReadJsonFile_TD157Cps(string path)
        {
            try
            {
                // The static table is returned directly; any exception thrown while reading it
                // gives null instead.
                return TD157Cps.TD157_Table;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static int ReadFromJson(IConfigurationRoot configuration, string name)
        {
            var section = configuration.GetSection(name);
            // Both a missing key and non-numeric text end up as 0, so "12" gives 12 while "abc"
            // gives 0.
            if (section != null && section.Value != null)
            {
                int result;
                if (int.TryParse(section.Value, out result))
                {
                    return result;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        private static object ReadObjectFromJson(IConfigurationRoot configuration, string name)
        {
            var section = configuration.GetSection(name);
            // A section that has child keys has a null Value, so only leaf settings return a
            // string.
            if (section != null && section.Value != null)
            {
                return section.Value;
            }
            else
            {
                return null;
            }
        }

        private string ReadInfor(string key, object value)
        {
            string result = string.Empty;
            // The value is turned into JSON text and parsed back so it can be cast to a JArray; if
            // it does not serialize to an array, the cast throws.
            var jo = (JArray)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(value));
            for (int i = 0; i < jo.Count; i++)
            {
                var item = jo[i];
                JObject parseInfo = JObject.Parse(item.ToString());
                // Each element overwrites the result, so the last element's value wins; an empty
                // array returns an empty string.
                result = parseInfo[key].ToString();

            }
            return result;
        }


    }
}
