/*
 * Wraps Newtonsoft.Json. Serialization writes indented text, leaves out null properties and
 * formats dates as yyyy-MM-dd HH:mm:ss. Deserialization shows a message box and returns
 * default(T), which is null for classes, when the input is null, empty or cannot be parsed.
 */
using System;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace AutoUpdate
{
    /// <summary>
    /// Json序列化工具
    /// </summary>
    public class Json
    {
        /// <summary>
        /// 将对象序列化成Json数据
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>Json格式数据</returns>
        public static string ObjectToJson(object obj)
        {
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            jsetting.NullValueHandling = NullValueHandling.Ignore;
            jsetting.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            return JsonConvert.SerializeObject(obj, Formatting.Indented, jsetting);
        }

        /// <summary>
        /// Json反序列化
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="json">Json格式数据</param>
        /// <returns>对象</returns>
        public static T JsonToObject<T>(string json)
        {
            try
            {
                if (json == null || json == "")
                {
                    MessageBox.Show("JSON不能为空");
                    return default(T);
                }
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                MessageBox.Show("解析JSON失败");
                return default(T);
            }

        }
    }
}
