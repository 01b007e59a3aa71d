/*
 * autoUpdateResp carries the code, msg, result, status and type fields plus a list of Data
 * entries. Each entry holds a version string, a download URL string and an integer product id.
 */
using POS.Model.MySQL;
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class autoUpdateResp
    {
        public string code { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }

        public int type { get; set; }

        public List<Data> data { get; set; }
    }

    public class Data
    {
        public string VERSION_NO { get; set; }
        public string DOWNLOAD_URL { get; set; }
        public int PRODUCT_ID { get; set; }
    }
}
