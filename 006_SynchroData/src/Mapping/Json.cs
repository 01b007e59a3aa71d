/*
 * Converts between objects and JSON with Newtonsoft.Json. The reading side never throws: empty
 * input and parse errors are logged through Log.WriteErrorLog and turned into default(T).
 */
using System;
using Newtonsoft.Json;
namespace SynchroData.Mapping
{
    class Json
    {
        /// <summary>
        /// Object转换Json
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToJson(object obj)
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            // Null properties are left out of the output rather than written as null.
            setting.NullValueHandling = NullValueHandling.Ignore;
            // Every DateTime value is written with this pattern, for example "yyyy-MM-dd
            // HH:mm:ss", instead of the ISO form.
            setting.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            return JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented, setting);
        }

        /// <summary>
        /// 反序列化JSON到给定的实体对象
        /// </summary>
        /// <typeparam name="T">实体类类型</typeparam>
        /// <param name="json">JSON字符串</param>
        /// <returns></returns>
        public static T JsonToObject<T>(string json)
        {
            try
            {
                // Only null and "" are caught here. Anything else, whitespace included, goes on to
                // the parser.
                if (json == null || json == "")
                { 
                    Log.WriteErrorLog("JSON不能为空");
                    // default(T) is null for reference types and zero for value types, so callers
                    // must check the result before use.
                    return default(T);
                }
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch(Exception ex)
            {
                // The raw input is logged with the exception, so the failing text can be seen in
                // the error log.
                Log.WriteErrorLog($"解析JSON失败：{json}",ex);
                return default(T);
            }
        }
    }
}
