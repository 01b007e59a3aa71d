/*
 * Response bodies from the sync service, deserialized with Json.JsonToObject. tableTask reads
 * tableResp: a code of "0000" means success, and data holds the page of rows to store locally. The
 * classes differ mainly in the type of data: a list of strings, a single string, or a list of
 * column-to-value rows.
 */
using System.Collections.Generic;

namespace SynchroData.Model.Response
{
    class inlineResp
    {
        /// <summary>
        /// tableTask treats only "0000" as success. Any other code makes it log msg.
        /// </summary>
        public string code { get; set; }
        public List<string> data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }


    /// <summary>
    /// Every field is a string, including result and status, which are bool and int in the other
    /// responses.
    /// </summary>
    public class MachineResp
    {
        public string result { get; set; }
        public string type { get; set; }
        public string msg { get; set; }
        public string data { get; set; }
        public string code { get; set; }
        public string status { get; set; }
    }
    /// <summary>
    /// 档口补传响应数据方法
    /// </summary>
    class selectResp
    {
        public string code { get; set; }
        public string data { get; set; }
        public string msg { get; set; }
        public string orderId { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }
    public class tableResp
    {
        public string code { get; set; }
        /// <summary>
        /// Each element is one row from column name to value. tableTask matches its keys against
        /// PRIMARYKEY, and an empty list tells it the table is finished.
        /// </summary>
        public List<Dictionary<string,string>> data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }
}
