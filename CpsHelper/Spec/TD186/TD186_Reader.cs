/*
 * Three reader classes, one per radio model namespace (TD186, TD157 and TD037), each expose a
 * static method that returns the model's parameter Hashtable. That table is held as a static field
 * on the matching Cps class. The method returns null if reading the table throws. Each class also
 * carries the same three private helpers: two read a named configuration section as an integer or
 * as raw text, and one turns an object into a JSON array and pulls one key out of its elements.
 * The classes keep no state of their own, so the table they return is the Cps class's shared
 * static instance.
 */
using CpsHelper.Spec.TD186;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;

namespace CpsHelper.Spec.TD186
{
    /// <summary>
    /// Groups the TD186 lookups; every member is static except ReadInfor, which needs an instance.
    /// </summary>
    public class TD186Reader
    {
        /// <summary>
        /// 读取json文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Hashtable? ReadJsonFile_TD186Cps(string path)
        {
            try
            {
                // The Hashtable returned is the same object as TD186Cps.TD186_Table, not a copy,
                // so changes made through it show up in that static field.
                return TD186Cps.TD186_Table;
            }
            catch (Exception)
            {
                // Null is the failure signal that TD186Cps.Open checks before it reports false and
                // keeps its current table.
                return null;
            }
        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static int ReadFromJson(IConfigurationRoot configuration, string name)
        {
            // Looks the section up by its key path; only a section that holds a scalar value has a
            // non-null Value.
            IConfigurationSection section = configuration.GetSection(name);
            if (section != null && section.Value != null)
            {
                // Text such as "abc", a missing section and an object-valued section all come back
                // as 0, so callers see 0 in every one of these cases.
                if (int.TryParse(section.Value, out int value))
                    return value;
                else
                    return 0x00;
            }
            else
            {
                return 0x00;
            }

        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static object? ReadObjectFromJson(IConfigurationRoot configuration, string name)
        {
            IConfigurationSection section = configuration.GetSection(name);
            if (section != null && section.Value != null)
            {
                // Returns the raw text without parsing; absence is signalled with null here, not
                // with 0.
                return section.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ReadInfor(string key, object value)
        {
            // Stays empty when the array has no elements.
            string jsonresult = string.Empty;
            //转换成数组
            JArray obj = (JArray)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(value));
            //循环每个对象
            for (int i = 0; i < obj.Count; i++)
            {
                // Each element is turned back into text and parsed into a JObject before the key
                // lookup.
                JObject o = JObject.Parse(obj[i].ToString()); //获取每个Object对象
                // Overwritten on every pass, so only the last element's value survives: for
                // [{"k":"a"},{"k":"b"}] and key "k" the result is "b".
                jsonresult = o[key].ToString();
            }
            return jsonresult;
        }
    }
}
namespace CpsHelper.Spec.TD157
{
    /// <summary>
    /// Same shape as TD186Reader, bound to TD157Cps's static table.
    /// </summary>
    public class TD157Reader
    {
        public static Hashtable? ReadJsonFile_TD157Cps(string path)
        {
            try
            {
                // Hands back TD157Cps.TD157_Table by reference.
                return TD157Cps.TD157_Table;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static int ReadFromJson(IConfigurationRoot configuration, string name)
        {
            IConfigurationSection section = configuration.GetSection(name);
            if (section != null && section.Value != null)
            {
                // Same fallback as the TD186 copy: missing, non-scalar or non-numeric sections
                // give 0.
                if (int.TryParse(section.Value, out int value))
                    return value;
                else
                    return 0x00;
            }
            else
            {
                return 0x00;
            }

        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static object? ReadObjectFromJson(IConfigurationRoot configuration, string name)
        {
            IConfigurationSection section = configuration.GetSection(name);
            if (section != null && section.Value != null)
            {
                return section.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ReadInfor(string key, object value)
        {
            string jsonresult = string.Empty;
            //转换成数组
            JArray obj = (JArray)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(value));
            //循环每个对象
            for (int i = 0; i < obj.Count; i++)
            {
                JObject o = JObject.Parse(obj[i].ToString()); //获取每个Object对象
                // As in TD186Reader.ReadInfor, the last array element wins.
                jsonresult = o[key].ToString();
            }
            return jsonresult;
        }
    }
}

namespace CpsHelper.Spec.TD037
{
    /// <summary>
    /// Same shape again for TD037, returning TD037Cps.TD037_Table.
    /// </summary>
    public class TD037Reader
    {
        public static Hashtable? ReadJsonFile_TD037Cps(string path)
        {
            try
            {
                return TD037Cps.TD037_Table;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static int ReadFromJson(IConfigurationRoot configuration, string name)
        {
            IConfigurationSection section = configuration.GetSection(name);
            if (section != null && section.Value != null)
            {
                // Missing, non-scalar or non-numeric sections give 0, as in the other two readers.
                if (int.TryParse(section.Value, out int value))
                    return value;
                else
                    return 0x00;
            }
            else
            {
                return 0x00;
            }

        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static object? ReadObjectFromJson(IConfigurationRoot configuration, string name)
        {
            IConfigurationSection section = configuration.GetSection(name);
            if (section != null && section.Value != null)
            {
                return section.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 读取字面量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ReadInfor(string key, object value)
        {
            string jsonresult = string.Empty;
            //转换成数组
            JArray obj = (JArray)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(value));
            //循环每个对象
            for (int i = 0; i < obj.Count; i++)
            {
                JObject o = JObject.Parse(obj[i].ToString()); //获取每个Object对象
                jsonresult = o[key].ToString();
            }
            return jsonresult;
        }
    }
}
