/*
 * Shape of the JSON returned by the version query, as read by Newtonsoft.Json in Form1.AutoUpdate.
 */
using System.Collections.Generic;

namespace AutoUpdate
{
    public class autoUpdateResp
    {
        public string code { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        /// <summary>
        /// Form1 treats code 0000 as success and installs every entry of this list in order,
        /// comparing only the first entry's VERSION_NO.
        /// </summary>
        public List<Data> data { get; set; }

    }
    public class Data
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public string VERSION_NO { get; set; }
        /// <summary>
        /// 下载地址
        /// </summary>
        public string DOWNLOAD_URL { get; set; }
        /// <summary>
        /// 云端程序编号
        /// </summary>
        public int PRODUCT_ID { get; set; }
    }
}
