/*
 * heartResp holds the common status fields and a list of Datum entries. Each Datum has only a Time
 * string, which is left unparsed here.
 */
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class heartResp
    {
        public string code { get; set; }
        public List<Datum> data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }
    public class Datum
    {
        public string Time { get; set; }
    }
}
