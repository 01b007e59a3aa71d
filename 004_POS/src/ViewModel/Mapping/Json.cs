/*
 * Wraps Newtonsoft.Json to convert between objects and JSON text. Serialization leaves out
 * null-valued members, indents the output and writes dates in the year-month-day
 * hour:minute:second pattern. Deserialization also ignores nulls, and it turns empty input or a
 * parse failure into the type's default value after logging it.
 */
using Newtonsoft.Json;
using System;

namespace POS.ViewModel.Mapping
{
    /// <summary>
    /// Json操作类
    /// </summary>
    public class Json
    {
        /// <summary>
        /// 对象转Json字符串
        /// json模型定义的是不允许为空 如果不忽略空属性 的话 要解析的时候会报错
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToJson(object obj)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            return JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented, settings);
        }

        /// <summary>
        /// Json字符串转对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T JsonToObject<T>(string json)
        {
            try
            {
                // Null or empty input is logged as an error and returns default(T), which is null
                // for reference types and zero or false for value types. Callers cannot tell this
                // result from a parse failure.
                if (json == null || json == "")
                {
                    Log.WriteErrorLog("JSON不能为空");
                    return default(T);
                }
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.NullValueHandling = NullValueHandling.Ignore;
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (Exception ex)
            {
                // Parse failures go to the info log rather than the error log, and they also
                // return default(T).
                Log.WriteLog(ex.Message);
                return default(T);
            }
        }
    }
}
